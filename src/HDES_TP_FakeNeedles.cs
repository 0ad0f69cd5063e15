/*
 * Descriptor with needles for the ammeter, brake-pressure and diesel-exhaust gauges.
 */
namespace TellaDor.HUD
{
    public class HDES_TP_FakeNeedles : AbstractHComponentDescriptor
    {
        public Needle AmmeterNeedle;
        public Needle BrakePressureNeedle;
        public Needle DieselExhaustNeedle;
    }
}
