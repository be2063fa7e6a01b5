// Stand-in for the Unity engine (not the engine itself): the scene, the frame step, input,
// application requests and gizmos, doing only what the game's scripts rely on.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// The engine's side: the objects in the scene and what a frame leaves for the screen.
    /// </summary>
    public static class Engine
    {
        // In the order they came into the scene; a prefab is taken out.
        public static List<GameObject> m_objects = new List<GameObject>();
        public static List<(AudioClip clip, float volume)> m_sounds = new List<(AudioClip, float)>();
        public static List<(Color color, Vector3 center, Vector3 size)> m_boxes = new List<(Color, Vector3, Vector3)>();

        internal static void add(GameObject gameObject)
        {
            gameObject.m_inScene = true;
            m_objects.Add(gameObject);
        }

        // Takes an object with its children out of the scene.
        public static void remove(GameObject gameObject)
        {
            gameObject.m_inScene = false;
            m_objects.Remove(gameObject);
            foreach (Transform child in gameObject.transform.m_children)
            {
                remove(child.gameObject);
            }
        }

        /// <summary>
        /// One frame: each active behaviour gets Start once, then Update; what a frame creates
        /// starts in the next one. Then the animators advance.
        /// </summary>
        public static void frame()
        {
            List<MonoBehaviour> behaviours = active<MonoBehaviour>();
            foreach (MonoBehaviour behaviour in behaviours.Where(b => !b.m_started))
            {
                behaviour.m_started = call(behaviour, "Start");
            }
            foreach (MonoBehaviour behaviour in behaviours)
            {
                call(behaviour, "Update");
            }
            active<Animator>().ForEach(a => a.step());
        }

        // As the editor's scene view does.
        public static void drawGizmos()
        {
            active<MonoBehaviour>().ForEach(b => call(b, "OnDrawGizmos"));
        }

        private static List<T> active<T>()
        {
            return m_objects.Where(o => o.activeInHierarchy).SelectMany(o => o.m_components.OfType<T>()).ToList();
        }

        // Found by name, as the engine does, and only while the object is still in the scene and active.
        private static bool call(MonoBehaviour behaviour, string method)
        {
            if (!behaviour.gameObject.m_inScene || !behaviour.gameObject.activeInHierarchy)
            {
                return false;
            }
            behaviour.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                ?.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, null, null);
            return true;
        }
    }

    public enum KeyCode
    {
        Escape
    }

    public static class Input
    {
        private static HashSet<string> m_held = new HashSet<string>();
        private static HashSet<string> m_heldBefore = new HashSet<string>();
        private static Dictionary<string, float> m_axes = new Dictionary<string, float>();

        // Said by the frame loop before each frame.
        public static void hold(IEnumerable<string> held, Dictionary<string, float> axes)
        {
            m_heldBefore = m_held;
            m_held = new HashSet<string>(held);
            m_axes = axes;
        }

        public static bool GetButton(string name) => m_held.Contains(name);

        public static bool GetButtonDown(string name) => m_held.Contains(name) && !m_heldBefore.Contains(name);

        public static bool GetKey(KeyCode key) => m_held.Contains(key.ToString());

        public static float GetAxisRaw(string name) => m_axes.TryGetValue(name, out float value) ? value : 0.0f;
    }

    // Requests that the frame loop carries out at the end of the frame.
    public static class Application
    {
        public static bool m_quitRequested;
        public static bool m_loadRequested;

        public static void Quit()
        {
            m_quitRequested = true;
        }

        public static void LoadLevel(int index)
        {
            m_loadRequested = true;
        }
    }

    // Boxes are recorded for the screen.
    public static class Gizmos
    {
        public static Color color;

        public static void DrawWireCube(Vector3 center, Vector3 size)
        {
            Engine.m_boxes.Add((color, center, size));
        }
    }
}
