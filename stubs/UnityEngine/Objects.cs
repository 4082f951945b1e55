// A stand-in for the Unity engine: the scene's objects, their components and the frames that run their scripts.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        // No rotation: the copy is moved by the same offset as its children.
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation) =>
            original.Copy(position - original.transform.position, null);

        /// <summary>
        /// Removes at once and leaves references non-null; Unity destroys after the current Update
        /// loop and makes them compare equal to null.
        /// </summary>
        public static void Destroy(GameObject obj)
        {
            GameObject.scene.Remove(obj);
            foreach (var child in obj.transform.children) Destroy(child.gameObject);
        }

        // The active objects in the scene of type T, or the components of type T on them.
        public static T[] FindObjectsOfType<T>() =>
            GameObject.Active.SelectMany(g => g.components.Cast<object>().Prepend(g)).OfType<T>().ToArray();
    }

    public class GameObject : Object
    {
        internal static List<GameObject> scene = new();
        internal static IEnumerable<GameObject> Active => scene.Where(g => g.active);
        internal List<Component> components = new();
        bool self = true;
        public string tag = "Untagged";
        public Transform transform;

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            var place = components.FirstOrDefault(typeof(Transform).IsAssignableFrom) ?? typeof(Transform);
            foreach (var type in components.Where(t => t != place).Prepend(place)) Add((Component)Activator.CreateInstance(type));
            scene.Add(this);
        }

        // Active in the scene: it and all its parents.
        public bool active
        {
            get => self && (transform.parent == null || transform.parent.gameObject.active);
            set => self = value;
        }

        void Add(Component component)
        {
            component.gameObject = this;
            components.Add(component);
            if (component is Transform t) transform = t;
        }

        internal GameObject Copy(Vector3 offset, Transform parent)
        {
            var copy = (GameObject)MemberwiseClone();
            copy.components = new();
            foreach (var c in components) copy.Add(c.Copy());
            copy.transform.position += offset;
            copy.transform.children = new();
            copy.transform.parent = parent;
            scene.Add(copy);
            foreach (var child in transform.children) child.gameObject.Copy(offset, copy.transform);
            return copy;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public Component GetComponent(string type) => components.FirstOrDefault(c => c.GetType().Name == type);

        // The newest of that name, so that a ritual finds its own pieces.
        public static GameObject Find(string name) => Active.LastOrDefault(g => g.name == name);
        public static GameObject FindGameObjectWithTag(string tag) => Active.FirstOrDefault(g => g.tag == tag);
        public static GameObject[] FindGameObjectsWithTag(string tag) => Active.Where(g => g.tag == tag).ToArray();
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        public new string name => gameObject.name;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public Component GetComponent(string type) => gameObject.GetComponent(type);
        internal Component Copy() => (Component)MemberwiseClone();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        // Calls the script's method of that name, where it has one.
        internal void Send(string message, params object[] args) => GetType().GetMethod(message)?.Invoke(this, args);
    }

    public class Transform : Component
    {
        /// <summary>
        /// Not tied to the parent's: moving a transform leaves its children in place, unlike Unity.
        /// </summary>
        public Vector3 position;
        public Vector3 localScale = new Vector3(1, 1, 1);
        public Quaternion rotation;
        internal List<Transform> children = new();
        Transform parentTransform;

        public Transform parent
        {
            get => parentTransform;
            set { parentTransform = value; value?.children.Add(this); }
        }

        /// <summary>
        /// Always world up, where Unity's turns with the rotation.
        /// </summary>
        public Vector3 up => Vector3.up;
        public Transform GetChild(int index) => children[index];
    }

    public class RectTransform : Transform { }

    // The frames, as the engine runs them.
    public static class Engine
    {
        // Runs that many frames of 0.02 s with the keys held, pressed at the first of them.
        public static void Run(IEnumerable<KeyCode> keys, int frames)
        {
            var held = new HashSet<KeyCode>(keys.Where(k => k != KeyCode.None));
            for (int i = 0; i < frames; i++)
            {
                Input.last = i == 0 ? new() : held;
                Input.held = held;
                foreach (var script in Scripts().Where(s => !s.started && Live(s)))
                {
                    script.started = true;
                    script.Send("Start");
                }
                foreach (var script in Scripts().Where(Live)) script.Send("Update");
                Physics.Step();
            }
        }

        static MonoBehaviour[] Scripts() => Object.FindObjectsOfType<MonoBehaviour>();

        // Still enabled, active and in the scene after what ran before it.
        static bool Live(MonoBehaviour script) =>
            script.enabled && script.gameObject.active && GameObject.scene.Contains(script.gameObject);
    }
}
