// Stand-in for UnityEngine.Behaviour (Unity engine; not this program's code).
namespace UnityEngine
{
    public class Behaviour : Component
    {
        private bool isEnabled = true;

        // Set by the frame loop once Start has been called.
        internal bool started;

        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (value == isEnabled)
                {
                    return;
                }
                isEnabled = value;
                if (!destroyed && (object)gameObject != null && gameObject.activeInHierarchy)
                {
                    Messages.Send(this, value ? "OnEnable" : "OnDisable");
                }
            }
        }
    }
}
