/*
 * Descriptor for a trip display: a brand logo object and text labels for odometer, autonomy,
 * distance traveled, average distance, travel time and fuel consumption.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HDES_TP_DriverDisplay : AbstractHComponentDescriptor
    {
        public GameObject BrandLogo;
        public Text OdometerText;
        public Text AutonomyText;
        public Text DistanceTraveledText;
        public Text AverageDistanceText;
        public Text TimeTravelText;
        public Text CurrentFuelConsumptionText;
        public Text AverageFuelConsumptionText;
    }
}
