using UnityEngine;

namespace TellaDor.HUD
{
    /// <summary>A HUD screen: when it starts, it initializes every component under it with its descriptor, then shows them.</summary>
    public class HScreen : MonoBehaviour, IHScreen
    {
        private void Start()
        {
            var components = GetComponentsInChildren<AbstractHComponent>();
            foreach (var component in components)
            {
                component.InitializeComponent(this, component.GetComponent<IHComponentDescriptor>());
            }
            foreach (var component in components)
            {
                component.ShowComponent(null);
            }
        }
    }
}
