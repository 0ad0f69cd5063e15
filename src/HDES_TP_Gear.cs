/*
 * Descriptor holding the text label that shows the gear.
 */
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HDES_TP_Gear : AbstractHComponentDescriptor
    {
        public Text GearText;
    }
}
