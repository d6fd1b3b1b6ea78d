// Stands in for the Unity engine: objects, components, the running scene and the frame loop that
// the host calls. It is not a rebuild of Unity; there is no rendering and no physics.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        /// <summary>
        /// Takes effect at once in this stub, and a destroyed object still compares unequal to
        /// null. Unity destroys after the current Update loop, and its == treats a destroyed object
        /// as null.
        /// </summary>
        public static void Destroy(Object obj)
        {
            // A destroyed component is gone from its GameObject; a destroyed GameObject leaves the scene.
            if (obj is Component component)
            {
                component.gameObject.components.Remove(component);
            }
            else if (obj is GameObject gameObject)
            {
                gameObject.transform.SetParent(null);
                gameObject.Leave();
            }
        }

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation, Transform parent)
        {
            // The copy keeps the original's name, while Unity's Instantiate appends "(Clone)".
            GameObject copy = original.Copy(parent);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return copy;
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public Transform transform;
        internal List<Component> components = new List<Component>();
        internal bool inScene;
        bool active = true;

        // The host builds prefabs with inScene false: they run only once Instantiate copies them.
        public GameObject(string name, bool inScene = true)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            if (inScene)
            {
                this.inScene = true;
                Engine.objects.Add(this);
            }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return active; }
        }

        internal bool activeInHierarchy
        {
            get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            // Only sets the flag; Unity also sends OnEnable or OnDisable to the scripts.
            active = value;
        }

        public T GetComponent<T>() where T : Component
        {
            foreach (Component component in components)
            {
                if (component is T found)
                {
                    return found;
                }
            }
            return null;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        internal GameObject Copy(Transform parent)
        {
            GameObject copy = new GameObject(name);
            copy.tag = tag;
            copy.active = active;
            copy.transform.position = transform.position;
            copy.transform.rotation = transform.rotation;
            copy.transform.SetParent(parent);
            foreach (Component component in components)
            {
                if (!(component is Transform))
                {
                    copy.components.Add(component.Clone(copy));
                }
            }
            foreach (Transform child in transform)
            {
                child.gameObject.Copy(copy.transform);
            }
            return copy;
        }

        internal void Leave()
        {
            inScene = false;
            Engine.objects.Remove(this);
            foreach (Transform child in transform)
            {
                child.gameObject.Leave();
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public string tag
        {
            get { return gameObject.tag; }
        }

        public T GetComponent<T>() where T : Component
        {
            return gameObject.GetComponent<T>();
        }

        internal Component Clone(GameObject owner)
        {
            Component copy = (Component)MemberwiseClone();
            copy.gameObject = owner;
            // Lists and dictionaries are copied, not shared, as a copy of serialized fields is.
            for (Type type = GetType(); type != typeof(Component); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (field.GetValue(this) is ICollection collection)
                    {
                        field.SetValue(copy, Activator.CreateInstance(collection.GetType(), collection));
                    }
                }
            }
            return copy;
        }
    }

    public class MonoBehaviour : Component
    {
    }

    public class Transform : Component, IEnumerable
    {
        /// <summary>
        /// A plain field with no local space: in this stub, moving a parent leaves its children
        /// where they are, whereas Unity moves them with it.
        /// </summary>
        public Vector3 position;
        public Quaternion rotation;
        internal Transform parent;
        List<Transform> children = new List<Transform>();

        public void SetParent(Transform newParent)
        {
            if (parent != null)
            {
                parent.children.Remove(this);
            }
            parent = newParent;
            if (parent != null)
            {
                parent.children.Add(this);
            }
        }

        public IEnumerator GetEnumerator()
        {
            return new List<Transform>(children).GetEnumerator();
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute
    {
    }

    public static class Application
    {
        // The host reads this after each frame; quitting never ends the process itself.
        public static bool isQuitting;

        public static void Quit()
        {
            isQuitting = true;
        }
    }

    // The running scene and the frame loop; the host calls Frame once a frame.
    public static class Engine
    {
        public const float deltaTime = 0.02f;
        public static List<GameObject> objects = new List<GameObject>();
        static HashSet<Component> started = new HashSet<Component>();

        public static void Clear()
        {
            foreach (GameObject gameObject in objects)
            {
                gameObject.inScene = false;
            }
            objects.Clear();
            started.Clear();
        }

        // Start once before the first update, then one fixed step and one update, then the
        // Animators and AudioSources run on by one frame; a press or release lasts this frame.
        public static void Frame()
        {
            List<MonoBehaviour> behaviours = Running<MonoBehaviour>();
            foreach (MonoBehaviour behaviour in behaviours)
            {
                if (started.Add(behaviour))
                {
                    Call(behaviour, "Start");
                }
            }
            foreach (MonoBehaviour behaviour in behaviours)
            {
                Call(behaviour, "FixedUpdate");
            }
            foreach (MonoBehaviour behaviour in behaviours)
            {
                Call(behaviour, "Update");
            }
            foreach (Animator animator in Running<Animator>())
            {
                animator.Step(deltaTime);
            }
            foreach (AudioSource audioSource in Running<AudioSource>())
            {
                audioSource.Step(deltaTime);
            }
            Input.EndFrame();
        }

        // The host delivers a trigger to every script on the object that was touched.
        public static void Trigger(GameObject gameObject, Collider other)
        {
            foreach (MonoBehaviour behaviour in Running<MonoBehaviour>())
            {
                if (behaviour.gameObject == gameObject)
                {
                    Call(behaviour, "OnTriggerEnter", other);
                }
            }
        }

        static List<T> Running<T>() where T : Component
        {
            List<T> found = new List<T>();
            foreach (GameObject gameObject in objects.ToArray())
            {
                foreach (Component component in gameObject.components)
                {
                    if (component is T match && gameObject.activeInHierarchy)
                    {
                        found.Add(match);
                    }
                }
            }
            return found;
        }

        // Engine messages are found by name, private or not, and skipped once the script has left.
        static void Call(Component component, string message, params object[] args)
        {
            MethodInfo method = component.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            GameObject owner = component.gameObject;
            if (method != null && owner.inScene && owner.activeInHierarchy && owner.components.Contains(component))
            {
                method.Invoke(component, BindingFlags.DoNotWrapExceptions, null, args, null);
            }
        }
    }
}
