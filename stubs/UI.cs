// Stand-in for the Unity engine and its UI, TextMesh Pro, VFX Graph, scene and event-system
// packages, not the engines: only the members that the game, the example and the tests call.
// Nothing is drawn; a VisualEffect remembers the last event it was sent.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
        public Material material;

        public RectTransform rectTransform => (RectTransform)transform;
    }
}

namespace TMPro
{
    public class TMP_Text : UnityEngine.Behaviour
    {
        public string text;
    }
}

namespace UnityEngine.VFX
{
    public class VisualEffect : Behaviour
    {
        /// <summary>
        /// Stand-in only: the last event sent; Play sends OnPlay and Stop sends OnStop.
        /// </summary>
        public string lastEvent;

        public void Play() => SendEvent("OnPlay");
        public void Stop() => SendEvent("OnStop");
        public void SendEvent(string eventName) => lastEvent = eventName;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>
        /// Stand-in only: the host's scene list; each entry builds its scene's objects.
        /// </summary>
        public static List<Action> scenes = new List<Action>();

        public static int sceneCountInBuildSettings => scenes.Count;

        /// <summary>
        /// The scene is swapped at the end of the frame.
        /// </summary>
        public static void LoadScene(int sceneBuildIndex)
        {
            Engine.sceneToLoad = sceneBuildIndex;
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public Vector2 delta;
    }

    public interface IPointerDownHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IDragHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    public interface IPointerUpHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }
}
