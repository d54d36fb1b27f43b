// Stand-in for the Unity engine, not the engine: the host's side of it. It keeps the loaded
// scene's objects, runs Awake, Start, Update and coroutines frame by frame, destroys objects at the
// end of the frame and swaps scenes. The host steps frames of simulated time; nothing sleeps.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<GameObject> toDestroy = new List<GameObject>();
        static readonly HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();
        static bool loading;
        static int frame;
        static double scaledTime, realTime;
        internal static int? sceneToLoad;

        public static IEnumerable<GameObject> Objects => objects.ToArray();

        /// <summary>
        /// True while a coroutine runs, a scene waits to load or a component waits for its Start.
        /// </summary>
        public static bool Busy => coroutines.Count > 0 || sceneToLoad != null || Pending().Any();

        /// <summary>
        /// Takes a hierarchy out of the scene: a prefab is never awoken, started or updated.
        /// </summary>
        public static GameObject MakePrefab(GameObject root)
        {
            objects.Remove(root);
            foreach (Transform child in root.transform.children)
                MakePrefab(child.gameObject);
            return root;
        }

        public static void Step(float seconds)
        {
            frame++;
            Time.deltaTime = seconds * Time.timeScale;
            scaledTime += Time.deltaTime;
            realTime += seconds;

            List<MonoBehaviour> pending;
            while ((pending = Pending().ToList()).Count > 0)
            {
                foreach (MonoBehaviour behaviour in pending)
                {
                    started.Add(behaviour);
                    Call(behaviour, "Start");
                }
            }
            foreach (MonoBehaviour behaviour in Running().ToList())
            {
                if (started.Contains(behaviour) && behaviour.enabled && !behaviour.gameObject.destroyed)
                    Call(behaviour, "Update");
            }
            foreach (Coroutine coroutine in coroutines.ToList())
            {
                // A coroutine here ends only when its object is destroyed and keeps running while
                // the object is inactive, whereas Unity stops coroutines when their GameObject is
                // deactivated.
                if (coroutine.owner.gameObject.destroyed)
                    coroutine.done = true;
                else if (!coroutine.done && Ready(coroutine))
                    Advance(coroutine);
            }
            coroutines.RemoveAll(c => c.done);

            foreach (GameObject gameObject in toDestroy)
                Remove(gameObject);
            toDestroy.Clear();
            if (sceneToLoad != null)
                Load(sceneToLoad.Value);
        }

        internal static void Register(GameObject gameObject)
        {
            objects.Add(gameObject);
        }

        internal static void Added(Component component)
        {
            if (!loading && component is MonoBehaviour behaviour && objects.Contains(component.gameObject))
                Call(behaviour, "Awake");
        }

        internal static IEnumerable<Component> Components()
        {
            return objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components);
        }

        internal static void Destroy(GameObject gameObject)
        {
            toDestroy.Add(gameObject);
        }

        internal static GameObject Clone(GameObject original, Transform parent)
        {
            var map = new Dictionary<Object, Object>();
            GameObject root = CloneTree(original, parent, map);
            root.name = original.name + "(Clone)";
            foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)))
            {
                // Only public instance fields are copied, with references into the copied
                // hierarchy pointed at the copies; Unity's Instantiate also copies private fields
                // marked SerializeField.
                foreach (FieldInfo field in pair.Key.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
                {
                    object value = field.GetValue(pair.Key);
                    field.SetValue(pair.Value, value is Object o && map.ContainsKey(o) ? map[o] : value);
                }
            }
            foreach (Object clone in map.Values)
            {
                // Every cloned behaviour gets Awake, even on an inactive object, where Unity waits
                // until the object is first active.
                if (clone is MonoBehaviour behaviour)
                    Call(behaviour, "Awake");
            }
            return root;
        }

        static GameObject CloneTree(GameObject original, Transform parent, Dictionary<Object, Object> map)
        {
            var clone = new GameObject(original.name);
            clone.SetActive(original.activeSelf);
            map[original] = clone;
            Transform from = original.transform, to = clone.transform;
            map[from] = to;
            to.SetParent(parent, false);
            to.localPosition = from.localPosition;
            to.localRotation = from.localRotation;
            to.localScale = from.localScale;
            foreach (Component component in original.components.Where(c => !(c is Transform)))
            {
                var copy = (Component)Activator.CreateInstance(component.GetType());
                copy.gameObject = clone;
                clone.components.Add(copy);
                map[component] = copy;
            }
            foreach (Transform child in from.children)
                CloneTree(child.gameObject, to, map);
            return clone;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var coroutine = new Coroutine { owner = owner };
            coroutine.stack.Push(routine);
            coroutines.Add(coroutine);
            Advance(coroutine);
            return coroutine;
        }

        /// <summary>
        /// Runs the routine until it yields something to wait for; a yielded IEnumerator runs
        /// nested, at once.
        /// </summary>
        static void Advance(Coroutine coroutine)
        {
            while (coroutine.stack.Count > 0)
            {
                IEnumerator top = coroutine.stack.Peek();
                if (!top.MoveNext())
                {
                    coroutine.stack.Pop();
                    continue;
                }
                if (top.Current is IEnumerator nested)
                {
                    coroutine.stack.Push(nested);
                    continue;
                }
                coroutine.waitFor = top.Current;
                coroutine.waitFrame = frame;
                coroutine.waitScaled = scaledTime;
                coroutine.waitReal = realTime;
                return;
            }
            coroutine.done = true;
        }

        static bool Ready(Coroutine coroutine)
        {
            switch (coroutine.waitFor)
            {
                case WaitForSeconds wait:
                    return scaledTime - coroutine.waitScaled >= wait.seconds - 1e-6;
                case WaitForSecondsRealtime wait:
                    return realTime - coroutine.waitReal >= wait.seconds - 1e-6;
                case Coroutine other:
                    return other.done;
                default:
                    return frame > coroutine.waitFrame;
            }
        }

        static IEnumerable<MonoBehaviour> Running()
        {
            return Components().OfType<MonoBehaviour>();
        }

        static IEnumerable<MonoBehaviour> Pending()
        {
            return Running().Where(b => b.enabled && !started.Contains(b));
        }

        static void Call(MonoBehaviour behaviour, string method)
        {
            for (Type type = behaviour.GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
            {
                MethodInfo found = type.GetMethod(method,
                    BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly,
                    Type.EmptyTypes);
                if (found != null)
                {
                    found.Invoke(behaviour, null);
                    return;
                }
            }
        }

        static void Remove(GameObject gameObject)
        {
            gameObject.destroyed = true;
            objects.Remove(gameObject);
            foreach (Transform child in gameObject.transform.children.ToList())
                Remove(child.gameObject);
            gameObject.transform.SetParent(null, false);
        }

        /// <summary>
        /// Builds the scene as its file would: every object and field first, then every Awake.
        /// </summary>
        static void Load(int index)
        {
            sceneToLoad = null;
            foreach (GameObject gameObject in objects.ToList())
                gameObject.destroyed = true;
            objects.Clear();
            coroutines.Clear();
            started.Clear();

            loading = true;
            SceneManager.scenes[index]();
            loading = false;
            // Awake runs for every component, including those on inactive objects, while Unity
            // defers Awake until an object is first active; Start and Update still go only to
            // active ones.
            foreach (MonoBehaviour behaviour in objects.SelectMany(o => o.components).OfType<MonoBehaviour>().ToList())
                Call(behaviour, "Awake");
        }
    }
}
