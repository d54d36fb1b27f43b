using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class SpriteSequenceAnimatorEnemy : MonoBehaviour
{
    [Header("Base Resource Folder (ej: Characters/ o Enemy/)")]
    public string basePath = "Characters/";

    [Header("States Configuration")]
    public List<AnimationEntry> animationsConfig = new List<AnimationEntry>();

    [Header("Playback")]
    public float fps = 12f;
    public bool loop = true;

    private Image image;
    private Sprite[] currentFrames;
    private int currentFrame;
    private float timer;

    // Diccionario interno de animaciones cargadas
    private Dictionary<string, Sprite[]> animations = new Dictionary<string, Sprite[]>();

    [System.Serializable]
    public class AnimationEntry
    {
        public string stateName;    // Ej: "Idle", "Attack", "Poison"
        public string folderName;   // Ej: "BrigandIdle"
    }

    void Awake()
    {
        image = GetComponent<Image>();
    }

    void Start()
    {
        // Carga todos los estados definidos en el Inspector
        foreach (var entry in animationsConfig)
        {
            LoadAnimation(entry.stateName, entry.folderName);
        }

        // Inicia con la primera animación por defecto si existe alguna
        if (animationsConfig.Count > 0)
        {
            // If the first entry's folder had no sprites, nothing plays until ChangeState gets a
            // loaded name.
            ChangeState(animationsConfig[0].stateName);
        }
    }

    // 🔥 CARGA Y ORDENACIÓN DE SPRITES POR NOMBRE
    void LoadAnimation(string stateName, string folderName)
    {
        // basePath must end with "/" because the folder name is appended directly: "Characters/"
        // plus "BrigandIdle" gives "Characters/BrigandIdle". Names sort as text, so "Frame_10"
        // comes before "Frame_2" unless the numbers have the same digit count.
        Sprite[] frames = Resources.LoadAll<Sprite>(basePath + folderName);

        if (frames == null || frames.Length == 0)
        {
            Debug.LogWarning("No sprites found at " + basePath + folderName);
            return;
        }

        // Ordenar por nombre (Frame_0, Frame_1, etc.)
        System.Array.Sort(frames, (a, b) => a.name.CompareTo(b.name));

        // A later entry with the same stateName replaces this one.
        animations[stateName] = frames;
    }

    // 🔥 CAMBIA LA ANIMACIÓN POR NOMBRE DE ESTADO (Dinámico)
    public void ChangeState(string stateName)
    {
        // Unknown names are ignored and the running animation continues. A known name, even the
        // current one, restarts at frame 0.
        if (!animations.ContainsKey(stateName))
        {
            return;
        }

        currentFrames = animations[stateName];

        // Reiniciamos el frame actual y el temporizador
        currentFrame = 0;
        timer = 0f;

        // Mostramos el primer frame de la nueva animación inmediatamente
        image.sprite = currentFrames[currentFrame];
    }

    void Update()
    {
        if (currentFrames == null || currentFrames.Length == 0)
            return;

        timer += Time.deltaTime;

        float frameTime = 1f / fps;

        // At most one frame advances per Update, and the leftover time carries over. At 12 fps a
        // frame lasts about 0.083 s. An fps of 0 makes frameTime infinite, so playback stops
        // advancing.
        if (timer >= frameTime)
        {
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
                    // Without looping, the last frame stays on screen.
                    currentFrame = currentFrames.Length - 1;
                }
            }

            image.sprite = currentFrames[currentFrame];
        }
    }
}
