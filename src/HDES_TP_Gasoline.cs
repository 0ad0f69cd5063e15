/*
 * Descriptor with needles for the fuel and engine-temperature gauges.
 */
namespace TellaDor.HUD
{
    public class HDES_TP_Gasoline : AbstractHComponentDescriptor
    {
        public Needle FuelNeedle;
        public Needle EngineTemperatureNeedle;
    }
}
