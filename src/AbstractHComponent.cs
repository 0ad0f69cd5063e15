/*
 * Base for HUD components: HScreen passes each component itself and the descriptor found on the
 * same object through InitializeComponent, then calls ShowComponent, and subclasses keep both
 * references.
 */
using UnityEngine;

namespace TellaDor.HUD
{
    public abstract class AbstractHComponent : MonoBehaviour
    {
        public IHScreen Screen { get; protected set; }
        public IHComponentDescriptor Descriptor { get; private set; }

        /// <summary>
        /// Defaults to the runtime class name, so each subclass has its own ID unless it overrides
        /// this.
        /// </summary>
        public virtual string ComponentID
        {
            get { return GetType().Name; }
        }

        public virtual void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            Screen = screen;
            Descriptor = descriptor;
        }

        public abstract void ShowComponent(object screenData);
    }
}
