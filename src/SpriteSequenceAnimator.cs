/*
 * Plays a frame-by-frame sprite animation on the UI Image attached to the same GameObject,
 * switching between four states. Start loads each state's sprites from Resources, sorts them by
 * name and stores them in a dictionary keyed by state. ChangeIdle swaps the active frame array,
 * and Update advances through it at fps. Awake caches the Image, so it must run before ChangeIdle
 * is called.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class SpriteSequenceAnimator : MonoBehaviour
{
    [Header("Base Resource Folder")]
    public string basePath = "Characters/";

    [Header("Animation")]
    public float fps = 12f;
    public bool loop = true;

    private Image image;
    private Sprite[] currentFrames;
    private WolfIdleState currentState;
    private int currentFrame;
    private float timer;

    // Diccionario interno de animaciones cargadas por estado
    private Dictionary<WolfIdleState, Sprite[]> animations = new Dictionary<WolfIdleState, Sprite[]>();

    public enum WolfIdleState
    {
        Normal = 0,
        Attack = 1,
        Defense = 2,
        Utility = 3
    }

    void Awake()
    {
        image = GetComponent<Image>();
    }

    void Start()
    {
        // Carga las animaciones de cada estado
        LoadAnimation(WolfIdleState.Normal, "WolfNormal");
        LoadAnimation(WolfIdleState.Attack, "WolfAttack");
        LoadAnimation(WolfIdleState.Defense, "WolfDefense");
        LoadAnimation(WolfIdleState.Utility, "WolfUtility");

        ChangeIdle(WolfIdleState.Normal);
    }

    // 🔥 CARGA Y ORDENACIÓN DE SPRITES POR NOMBRE
    void LoadAnimation(WolfIdleState state, string folderName)
    {
        // With the default basePath, the Normal state reads "Characters/WolfNormal".
        Sprite[] frames = Resources.LoadAll<Sprite>(basePath + folderName);

        if (frames == null || frames.Length == 0)
        {
            Debug.LogWarning("No sprites found at " + basePath + folderName);
            return;
        }

        // Ordenar por nombre (Frame_0, Frame_1, etc.)
        System.Array.Sort(frames, (a, b) => a.name.CompareTo(b.name));

        animations[state] = frames;
    }

    // 🔥 CAMBIA LA ANIMACIÓN SEGÚN EL ESTADO
    public void ChangeIdle(WolfIdleState newState)
    {
        // A state whose folder had no sprites never enters the dictionary, so this call is ignored
        // and the current animation keeps playing.
        if (!animations.ContainsKey(newState))
        {
            return;
        }

        currentState = newState;
        currentFrames = animations[newState];

        // Reiniciamos el frame actual y el temporizador
        currentFrame = 0;
        timer = 0f;

        // Mostramos el primer frame de la nueva animación inmediatamente
        image.sprite = currentFrames[currentFrame];
    }

    void Update()
    {
        // Nothing plays until a ChangeIdle call succeeds, for example when the Normal folder is
        // empty.
        if (currentFrames == null || currentFrames.Length == 0)
            return;

        timer += Time.deltaTime;

        float frameTime = 1f / fps;

        if (timer >= frameTime)
        {
            // At most one frame advances per Update, and the overshoot carries into the next
            // frame. At 12 fps a frame lasts about 0.0833s, so a 0.1s deltaTime leaves about
            // 0.0167s in timer.
            timer -= frameTime;

            currentFrame++;

            if (currentFrame >= currentFrames.Length)
            {
                if (loop)
                {
                    currentFrame = 0;
                }
                else
                {
                    // Without looping, playback holds on the last frame.
                    currentFrame = currentFrames.Length - 1;
                }
            }

            image.sprite = currentFrames[currentFrame];
        }
    }
}
