// Stand-in for the Unity engine (not the engine itself): game objects, the transform hierarchy
// and the components that the game's scripts use, each doing only what the scripts rely on.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        /// <summary>
        /// Clones a game object with its children and components: each component is a new instance
        /// of its type, with the public fields copied and references into the cloned hierarchy
        /// pointing at the clones.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            var clones = new Dictionary<Object, Object>();
            GameObject clone = cloneTree((GameObject)(Object)original, null, clones);
            foreach (var pair in clones.Where(p => p.Key is Component && !(p.Key is Transform)))
            {
                foreach (FieldInfo field in pair.Key.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
                {
                    object value = field.GetValue(pair.Key);
                    if (value is Object o && clones.ContainsKey(o))
                    {
                        value = clones[o];
                    }
                    field.SetValue(pair.Value, value);
                }
            }
            return (T)(Object)clone;
        }

        private static GameObject cloneTree(GameObject original, Transform parent, Dictionary<Object, Object> clones)
        {
            GameObject clone = new GameObject(original.name);
            clone.m_active = original.m_active;
            clone.transform.attach(parent);
            clone.transform.localPosition = original.transform.localPosition;
            clone.transform.localScale = original.transform.localScale;
            clones[original] = clone;
            clones[original.transform] = clone.transform;
            foreach (Component component in original.m_components.Where(c => !(c is Transform)))
            {
                clones[component] = clone.add((Component)Activator.CreateInstance(component.GetType()));
            }
            foreach (Transform child in original.transform.m_children)
            {
                cloneTree(child.gameObject, clone.transform, clones);
            }
            return clone;
        }

        // A game object leaves the scene with its children; anything else is left alone.
        public static void Destroy(Object obj)
        {
            if (obj is GameObject gameObject)
            {
                Engine.remove(gameObject);
            }
        }
    }

    public class GameObject : Object
    {
        public Transform transform;
        internal List<Component> m_components = new List<Component>();
        internal bool m_active = true;
        internal bool m_inScene;

        // A new game object comes into the scene.
        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.add(this);
        }

        public bool activeInHierarchy => m_active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            m_active = value;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            return (T)add(new T());
        }

        internal Component add(Component component)
        {
            component.gameObject = this;
            m_components.Add(component);
            return component;
        }

        public T GetComponent<T>() where T : class
        {
            return m_components.OfType<T>().FirstOrDefault();
        }

        // Itself first, then its children, depth first.
        public T GetComponentInChildren<T>() where T : class
        {
            T found = GetComponent<T>();
            foreach (Transform child in transform.m_children)
            {
                found = found ?? child.gameObject.GetComponentInChildren<T>();
            }
            return found;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;

        public Transform transform => gameObject.transform;

        public T GetComponent<T>() where T : class => gameObject.GetComponent<T>();

        public T GetComponentInChildren<T>() where T : class => gameObject.GetComponentInChildren<T>();
    }

    /// <summary>
    /// Position and scale in a hierarchy with no rotation: the local position is scaled by the
    /// parent's scale.
    /// </summary>
    public class Transform : Component
    {
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        private Transform m_parent;
        internal List<Transform> m_children = new List<Transform>();

        public Vector3 lossyScale => m_parent == null ? localScale : Vector3.Scale(m_parent.lossyScale, localScale);

        public Vector3 position
        {
            get
            {
                return m_parent == null ? localPosition : m_parent.position + Vector3.Scale(m_parent.lossyScale, localPosition);
            }
            set
            {
                if (m_parent == null)
                {
                    localPosition = value;
                    return;
                }
                Vector3 offset = value - m_parent.position;
                Vector3 scale = m_parent.lossyScale;
                localPosition = new Vector3(offset.x / scale.x, offset.y / scale.y, offset.z / scale.z);
            }
        }

        // A new parent keeps the world position.
        public Transform parent
        {
            get
            {
                return m_parent;
            }
            set
            {
                Vector3 worldPosition = position;
                attach(value);
                position = worldPosition;
            }
        }

        internal void attach(Transform parent)
        {
            m_parent?.m_children.Remove(this);
            m_parent = parent;
            parent?.m_children.Add(this);
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool m_started;
    }

    public class Material : Object
    {
        public Color color = Color.white;
    }

    public class Renderer : Component
    {
        public bool enabled = true;

        // Each renderer has a material of its own, a clone's too.
        public Material material { get; } = new Material();
    }

    public class SpriteRenderer : Renderer
    {
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Component
    {
        public AudioClip clip;
        public float volume = 1.0f;

        // Recorded for the screen.
        public void Play()
        {
            Engine.m_sounds.Add((clip, volume));
        }
    }

    public class Camera : Component
    {
        public float orthographicSize;

        public static Camera main => Engine.m_objects.Select(o => o.GetComponent<Camera>()).First(c => c != null);
    }

    /// <summary>
    /// Plays named states; the one-shot states given a clip length go back to idle once it has
    /// passed, as the game's animator controller would.
    /// </summary>
    public class Animator : Component
    {
        public Dictionary<string, float> m_clipLengths = new Dictionary<string, float>();
        private string m_state = "idle";
        private float m_age;

        // For the screen.
        public string state => m_state;

        public void Play(string state)
        {
            if (state != m_state)
            {
                m_state = state;
                m_age = 0.0f;
            }
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer)
        {
            return new AnimatorStateInfo(m_state);
        }

        internal void step()
        {
            m_age += Time.deltaTime;
            if (m_clipLengths.TryGetValue(m_state, out float length) && m_age >= length)
            {
                Play("idle");
            }
        }
    }

    public struct AnimatorStateInfo
    {
        private string m_state;

        public AnimatorStateInfo(string state)
        {
            m_state = state;
        }

        public bool IsName(string name) => name == m_state;
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public bool enabled = true;
    }
}
