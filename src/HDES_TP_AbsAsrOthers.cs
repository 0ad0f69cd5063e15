/*
 * Descriptor holding the single wiper graphic that HCOM_AbsAsrOthers hands to its handler.
 */
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HDES_TP_AbsAsrOthers : AbstractHComponentDescriptor
    {
        public Graphic Wiper;
    }
}
