/*
 * Descriptor holding an array of gear images.
 */
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HDES_Yutong_Gear : AbstractHComponentDescriptor
    {
        public Image[] gears;
    }
}
