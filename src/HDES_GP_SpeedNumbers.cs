/*
 * Descriptor with text fields for a speed value and its units, plus a setZero flag.
 */
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HDES_GP_SpeedNumbers : AbstractHComponentDescriptor
    {
        public Text speedNumbers;
        public Text speedUnits;
        public bool setZero;
    }
}
