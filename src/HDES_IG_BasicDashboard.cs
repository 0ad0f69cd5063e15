/*
 * Descriptor for a text dashboard with a value label and a units label each for velocity, rpm and
 * retarder, plus two gear labels.
 */
using System;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HDES_IG_BasicDashboard : AbstractHComponentDescriptor
    {
        /// <summary>
        /// Serializable, so Unity can edit the nested fields in the inspector.
        /// </summary>
        [Serializable]
        public class ValueField
        {
            public Text ValueText;
            public Text UnitsText;
        }

        public ValueField velocity;
        public ValueField rpm;
        public ValueField retarder;
        public Text gears;
        public Text littleGear;
    }
}
