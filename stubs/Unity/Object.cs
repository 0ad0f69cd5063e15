// Stand-in for UnityEngine.Object (Unity engine; not this program's code).
namespace UnityEngine
{
    /// <summary>
    /// Object defines no == operator, so a destroyed Object still compares unequal to null, unlike
    /// Unity, whose == treats it as null.
    /// </summary>
    public class Object
    {
        private string objectName;

        internal bool destroyed;
        internal bool destroying;

        public string name
        {
            get { return GetName(); }
            set { SetName(value); }
        }

        internal virtual string GetName()
        {
            return objectName;
        }

        internal virtual void SetName(string value)
        {
            objectName = value;
        }

        public static implicit operator bool(Object o)
        {
            return (object)o != null && !o.destroyed;
        }

        public static void Destroy(Object obj)
        {
            if ((object)obj == null || obj.destroyed || obj.destroying)
            {
                return;
            }

            GameObject go = obj as GameObject;
            if ((object)go != null)
            {
                go.DestroyHierarchy();
                return;
            }

            Component component = obj as Component;
            if ((object)component != null)
            {
                component.gameObject.DestroyComponent(component);
            }
        }
    }
}
