/*
 * Descriptor for a retarder display: a logo, level images, a level text and a torque image.
 */
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HDES_TP_Retarder : AbstractHComponentDescriptor
    {
        public Image RetarderLogo;
        public Image[] RetarderLevels;
        public Text RetarderTextLevel;
        public Image RetarderTorque;
    }
}
