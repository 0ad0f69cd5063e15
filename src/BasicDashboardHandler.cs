/*
 * Writes the speed, RPM, retarder and gear texts into a basic dashboard layout that is held from
 * construction. Gear labels and letters come from TP_GearHandler, and ShutOffDisplay blanks every
 * text.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    /// <summary>The observer's text dashboard: speed, RPM, gear and retarder.</summary>
    public class BasicDashboardHandler
    {
        /// <summary>
        /// Gear value that means no automatic gear; it is shown as an empty text.
        /// </summary>
        private const int NO_GEAR = -99;

        private readonly HDES_IG_BasicDashboard _descriptor;

        public bool _isShutoff;

        public BasicDashboardHandler(HDES_IG_BasicDashboard descriptor)
        {
            _descriptor = descriptor;
        }

        public void SetVelocity(float velocity, bool isUSA)
        {
            // Speed is rounded to a whole number after any conversion: 100 with isUSA gives 62.14,
            // which shows as 62.
            _descriptor.velocity.ValueText.text = Mathf.RoundToInt(isUSA ? velocity * 0.6214f : velocity).ToString();
        }

        public void SetRPM(float rpm)
        {
            _descriptor.rpm.ValueText.text = Mathf.RoundToInt(rpm).ToString();
        }

        public void SetRetarder(bool hasRetarder, string level)
        {
            _descriptor.retarder.ValueText.text = hasRetarder ? level : string.Empty;
        }

        public void SetAutomaticGear(Text text, int automaticGear)
        {
            text.text = automaticGear == NO_GEAR ? string.Empty : TP_GearHandler.AutomaticGearLetter(automaticGear);
        }

        public void SetGear(Text text, int gear, bool hasVehicle, int multiplier, bool logear, bool lo2Gear)
        {
            text.text = TP_GearHandler.GearLabel(gear, hasVehicle, multiplier, logear, lo2Gear);
        }

        public void ShutOffDisplay()
        {
            _descriptor.velocity.ValueText.text = string.Empty;
            _descriptor.rpm.ValueText.text = string.Empty;
            _descriptor.retarder.ValueText.text = string.Empty;
            _descriptor.gears.text = string.Empty;
            _descriptor.littleGear.text = string.Empty;
            // _isShutoff is set only here; nothing in this class clears it.
            _isShutoff = true;
        }

        public void RemoveController(bool active, GameObject controller)
        {
            controller.SetActive(active);
        }
    }
}
