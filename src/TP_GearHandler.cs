using System;
using TellaDor.Services;
using VehicleDatabase;

namespace TellaDor.HUD
{
    /// <summary>Writes the gear that the gearbox is in, as the driver reads it, into HDES_TP_Gear.GearText.</summary>
    public class TP_GearHandler
    {
        private readonly HDES_TP_Gear _descriptor;
        private readonly ICoroutineService _coroutineService;

        public bool IsAutomatic { get; set; }
        public bool IsManual { get; set; }
        public bool IsPreselectedGear { get; set; }
        public bool IsGearboxShifting { get; set; }
        public int Gear { get; set; }
        public int GearInSecuencial { get; set; }
        public int AutomaticGear { get; set; }
        public bool IsTemporalMode { get; set; }
        public bool IsStartPositionKey { get; set; }
        public bool IsEngineRunning { get; set; }
        public UserVehicleHelper UserVehicleHelper { get; set; }

        public TP_GearHandler(HDES_TP_Gear descriptor, UserVehicleHelper userVehicleHelper, ICoroutineService coroutineService)
        {
            _descriptor = descriptor;
            UserVehicleHelper = userVehicleHelper;
            _coroutineService = coroutineService;
        }

        /// <summary>
        /// Reads only this object's properties, so set them before each call.
        /// </summary>
        public void SetGear()
        {
            // Order matters: the label is blank unless the engine runs or the key is at start.
            // Next comes "-" while shifting, then the automatic letter (unless in temporal mode),
            // and otherwise the manual label.
            if (!IsEngineRunning && !IsStartPositionKey)
                _descriptor.GearText.text = string.Empty;
            else if (IsGearboxShifting)
                _descriptor.GearText.text = "-";
            else if (IsAutomatic && !IsTemporalMode)
                _descriptor.GearText.text = AutomaticGearLetter(AutomaticGear);
            else
                _descriptor.GearText.text = GearLabel(IsPreselectedGear || IsTemporalMode ? GearInSecuencial : Gear, UserVehicleHelper != null,
                    UserVehicleHelper?.HudData.multiplier ?? 0, UserVehicleHelper?.HudData.logear ?? false, UserVehicleHelper?.HudData.lo2Gear ?? false);
        }

        /// <summary>
        /// The label of a manual gear: R below 0, N at 0; the vehicle's low gears (L, or L1 and L2) come first and
        /// the gears after them count from 1; with a multiplier above 1, that many gears share a number.
        /// </summary>
        public static string GearLabel(int gear, bool hasVehicle, int multiplier, bool logear, bool lo2Gear)
        {
            if (gear < 0)
                return "R";
            if (gear == 0)
                return "N";
            // Without a vehicle, no low gears or multiplier apply, so gear 3 shows "3".
            if (!hasVehicle)
                return gear.ToString();

            // lo2Gear takes precedence over logear. Example: with lo2Gear, gear 2 shows "L2" and
            // gear 4 shows "2". With logear only, gear 1 shows "L" and gear 2 shows "1".
            if (lo2Gear)
            {
                if (gear <= 2)
                    return "L" + gear;
                gear -= 2;
            }
            else if (logear)
            {
                if (gear == 1)
                    return "L";
                gear -= 1;
            }

            // Example: with multiplier 2, gears 1 to 4 show 1, 1, 2, 2 (gear 3 gives ceil(1.5) =
            // 2). A multiplier of 0 or 1 leaves the number unchanged.
            if (multiplier > 1)
                gear = (int)Math.Ceiling(gear / (double)multiplier);
            return gear.ToString();
        }

        /// <summary>The letter of an automatic gearbox's position: 2 R, 3 N, 4 D.</summary>
        public static string AutomaticGearLetter(int automaticGear)
        {
            // Every other value, including 0 and 1, gives an empty label.
            switch (automaticGear)
            {
                case 2: return "R";
                case 3: return "N";
                case 4: return "D";
                default: return string.Empty;
            }
        }
    }
}
