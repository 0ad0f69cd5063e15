/*
 * Shared descriptor fields for needle gauges: a needle, a units label and a target flag.
 */
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public abstract class HDES_Dashboard : AbstractHComponentDescriptor
    {
        public Needle _needle;
        public Text _unitsText;
        public bool _hasTarget;
    }
}
