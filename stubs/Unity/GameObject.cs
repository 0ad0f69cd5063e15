// Stand-in for UnityEngine.GameObject (Unity engine; not this program's code).
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        // Every live GameObject, in creation order; the frame loop walks it.
        internal static readonly List<GameObject> live = new List<GameObject>();

        internal readonly List<Component> components = new List<Component>();
        private readonly Transform ownTransform;
        private bool isActiveSelf = true;

        public GameObject(string name)
        {
            this.name = name;
            ownTransform = new Transform();
            Attach(ownTransform);
            live.Add(this);
        }

        public Transform transform
        {
            get { return ownTransform; }
        }

        public bool activeSelf
        {
            get { return isActiveSelf; }
        }

        public bool activeInHierarchy
        {
            get
            {
                if (!isActiveSelf)
                {
                    return false;
                }
                Transform parent = ownTransform.parent;
                return (object)parent == null || parent.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (value == isActiveSelf)
            {
                return;
            }
            bool wasActive = activeInHierarchy;
            isActiveSelf = value;
            bool isActive = activeInHierarchy;
            if (wasActive != isActive && !destroyed)
            {
                SendActivation(isActive);
            }
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            Attach(component);
            Behaviour behaviour = component as Behaviour;
            if ((object)behaviour != null)
            {
                // This stub sends Awake even when the object is inactive; Unity holds Awake back
                // until the object becomes active.
                Messages.Send(behaviour, "Awake");
                if (!behaviour.destroyed && behaviour.enabled && activeInHierarchy)
                {
                    Messages.Send(behaviour, "OnEnable");
                }
            }
            return component;
        }

        public T GetComponent<T>()
        {
            foreach (Component component in components)
            {
                if (!component.destroyed && component is T found)
                {
                    return found;
                }
            }
            return default(T);
        }

        public T[] GetComponentsInChildren<T>()
        {
            List<T> found = new List<T>();
            CollectInChildren(found);
            return found.ToArray();
        }

        /// <summary>
        /// Inactive objects are collected here too, unlike Unity's GetComponentsInChildren, whose
        /// default call skips components on inactive objects.
        /// </summary>
        private void CollectInChildren<T>(List<T> found)
        {
            if (destroyed)
            {
                return;
            }
            foreach (Component component in components)
            {
                if (!component.destroyed && component is T match)
                {
                    found.Add(match);
                }
            }
            foreach (Transform child in ownTransform.children)
            {
                child.gameObject.CollectInChildren(found);
            }
        }

        private void Attach(Component component)
        {
            component.owner = this;
            components.Add(component);
        }

        // OnEnable/OnDisable to the enabled behaviours of this object and of the descendants whose
        // active-in-hierarchy state follows it.
        internal void SendActivation(bool active)
        {
            foreach (Component component in components.ToArray())
            {
                Behaviour behaviour = component as Behaviour;
                if ((object)behaviour != null && !behaviour.destroyed && behaviour.enabled)
                {
                    Messages.Send(behaviour, active ? "OnEnable" : "OnDisable");
                }
            }
            foreach (Transform child in ownTransform.children.ToArray())
            {
                GameObject childObject = child.gameObject;
                if (childObject.isActiveSelf && !childObject.destroyed)
                {
                    childObject.SendActivation(active);
                }
            }
        }

        internal void DestroyComponent(Component component)
        {
            if (component is Transform)
            {
                return; // Unity does not allow destroying a Transform.
            }
            Behaviour behaviour = component as Behaviour;
            component.destroying = true;
            if ((object)behaviour != null)
            {
                if (behaviour.enabled && activeInHierarchy)
                {
                    Messages.Send(behaviour, "OnDisable");
                }
                Messages.Send(behaviour, "OnDestroy");
            }
            component.destroyed = true;
            components.Remove(component);
        }

        internal void DestroyHierarchy()
        {
            List<GameObject> hierarchy = new List<GameObject>();
            CollectHierarchy(hierarchy);
            foreach (GameObject go in hierarchy)
            {
                go.destroying = true;
            }

            foreach (GameObject go in hierarchy)
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component component in go.components.ToArray())
                {
                    Behaviour behaviour = component as Behaviour;
                    if ((object)behaviour != null && !behaviour.destroyed && behaviour.enabled)
                    {
                        Messages.Send(behaviour, "OnDisable");
                    }
                }
            }

            foreach (GameObject go in hierarchy)
            {
                foreach (Component component in go.components.ToArray())
                {
                    Behaviour behaviour = component as Behaviour;
                    if ((object)behaviour != null && !behaviour.destroyed)
                    {
                        Messages.Send(behaviour, "OnDestroy");
                    }
                }
            }

            foreach (GameObject go in hierarchy)
            {
                go.MarkDestroyed();
            }
            ownTransform.Detach();
        }

        private void CollectHierarchy(List<GameObject> hierarchy)
        {
            if (destroyed)
            {
                return;
            }
            hierarchy.Add(this);
            foreach (Transform child in ownTransform.children)
            {
                child.gameObject.CollectHierarchy(hierarchy);
            }
        }

        // Destroyed without any message (also used by PlayerLoop.Reset).
        internal void MarkDestroyed()
        {
            foreach (Component component in components)
            {
                component.destroyed = true;
            }
            destroyed = true;
            live.Remove(this);
        }
    }
}
