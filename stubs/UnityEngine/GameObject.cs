// Stand-in for the Unity engine: not Unity's code, only what this game calls, written for it.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool inScene;
        internal bool kept;
        private bool active = true;

        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public Transform transform { get; private set; }

        public GameObject(string name) : this(name, true)
        {
        }

        internal GameObject(string name, bool register)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            if (register)
            {
                Engine.Register(this);
            }
        }

        public bool activeSelf => active;

        public bool activeInHierarchy => active && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (active == value)
            {
                return;
            }
            active = value;
            if (value)
            {
                Engine.Activated(this);
            }
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            Engine.Added(component);
            return component;
        }

        public T GetComponent<T>()
        {
            foreach (Component component in components)
            {
                if (component is T found && !component.destroyed)
                {
                    return found;
                }
            }
            return default;
        }

        public T GetComponentInChildren<T>() => transform.GetComponentInChildren<T>();

        public T[] GetComponentsInChildren<T>() => transform.GetComponentsInChildren<T>();

        public bool CompareTag(string tag) => this.tag == tag;

        /// <summary>Active objects only, as in Unity.</summary>
        public static GameObject Find(string name) => Engine.Find(gameObject => gameObject.name == name);

        public static GameObject FindGameObjectWithTag(string tag) => Engine.Find(gameObject => gameObject.tag == tag);
    }
}
