// Stand-in for UnityEngine.Transform (Unity engine; not this program's code).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        private Transform parentTransform;
        private Vector3 storedPosition;
        private Vector3 storedEulerAngles;

        public Transform parent
        {
            get { return parentTransform; }
            set { SetParent(value); }
        }

        public void SetParent(Transform parent)
        {
            if ((object)parent == (object)parentTransform)
            {
                return;
            }
            bool wasActive = gameObject.activeInHierarchy;
            Detach();
            parentTransform = parent;
            if ((object)parent != null)
            {
                parent.children.Add(this);
            }
            bool isActive = gameObject.activeInHierarchy;
            if (wasActive != isActive && !gameObject.destroyed)
            {
                gameObject.SendActivation(isActive);
            }
        }

        internal void Detach()
        {
            if ((object)parentTransform != null)
            {
                parentTransform.children.Remove(this);
                parentTransform = null;
            }
        }

        public Vector3 localEulerAngles
        {
            get { return Quaternion.NormalizeAngles(storedEulerAngles); }
            set { storedEulerAngles = value; }
        }

        /// <summary>
        /// This returns the same stored angles as localEulerAngles and ignores any parent, unlike
        /// Unity, where eulerAngles is in world space.
        /// </summary>
        public Vector3 eulerAngles
        {
            get { return Quaternion.NormalizeAngles(storedEulerAngles); }
            set { storedEulerAngles = value; }
        }

        /// <summary>
        /// The stored value ignores the parent chain, unlike Unity, which derives the world
        /// position through the parents.
        /// </summary>
        public Vector3 position
        {
            get { return storedPosition; }
            set { storedPosition = value; }
        }

        public void SetPositionAndRotation(Vector3 position, Quaternion rotation)
        {
            storedPosition = position;
            storedEulerAngles = rotation.eulerAngles;
        }
    }
}
