/*
 * Checks the gear readouts: the gear text widget and its PI twin across key, engine and gearbox
 * states; the observed vehicle's basic dashboard and speed numbers with their mph conversion and
 * engine-off behaviour; and the hiding or removal of observer panels. Two pure helpers of
 * TP_GearHandler, the manual gear label and the automatic gear letter, are tested case by case.
 */
using TellaDor.HUD;
using Xunit;

namespace HudTests
{
    public class GearTests
    {
        /// <summary>
        /// The bus widget is placed before its PI twin, so each show prints them in that order.
        /// </summary>
        private const string Gears = "widget HCOM_TP_GearHandler HDES_TP_Gear\nwidget HCOM_PI_TP_GearHandler HDES_TP_Gear\n";

        [Fact]
        public void GearDisplayShowsNothingWithKeyAndEngineOffThenTheGearboxState()
        {
            string[] shows = HostScript.Run(
                "vehicle HudData.lo2Gear true\nvehicle HudData.multiplier 2\n" + Gears +
                "bus IsManual true\nbus Gear 3\ntelemetry IsManual 1\ntelemetry GearShift 7\nstart\nshow\n" +
                "bus IgnitionKey 0\ntelemetry IgnitionKey 0\nwait 0.1\nshow\n" +
                "bus EngineRunning true\nbus Gear -1\nbus IsGearboxShifting true\n" +
                "telemetry MotorStatus 1\ntelemetry GearShift 0\nwait 0.1\nshow\n" +
                "bus IsGearboxShifting false\nbus IsAutomatic true\nbus AutomaticGear 4\n" +
                "telemetry IsAutomatic 1\ntelemetry AutomaticGear 2\nwait 0.1\nshow\n" +
                "bus IsTemporalMode true\nbus GearInSecuencial 1\ntelemetry IsAutomatic 0\n" +
                "telemetry IsPreselectedGear 1\ntelemetry GearInSecuencial 6\nwait 0.1\nshow\n" +
                "bus IgnitionKey -1\nbus EngineRunning false\ntelemetry IgnitionKey -1\ntelemetry MotorStatus 0\nwait 0.1\nshow\n")
                .Split("HCOM_TP_GearHandler:\n");

            // Splitting on the bus widget header leaves the text before the first show in part 0,
            // so six shows give seven parts.
            Assert.Equal(7, shows.Length);
            Assert.Equal("  GearText: \"\"\nHCOM_PI_TP_GearHandler:\n  GearText: \"\"\n", shows[1]);
            // With two low gears and multiplier 2, bus gear 3 shows 1 and telemetry gear 7 shows
            // 3, as in the GearLabel cases below.
            Assert.Equal("  GearText: \"1\"\nHCOM_PI_TP_GearHandler:\n  GearText: \"3\"\n", shows[2]);
            // While the bus gearbox is shifting it shows a dash; telemetry gear 0 shows N.
            Assert.Equal("  GearText: \"-\"\nHCOM_PI_TP_GearHandler:\n  GearText: \"N\"\n", shows[3]);
            // Automatic gears are letters: bus 4 is D and telemetry 2 is R, matching
            // AutomaticGearLetter.
            Assert.Equal("  GearText: \"D\"\nHCOM_PI_TP_GearHandler:\n  GearText: \"R\"\n", shows[4]);
            // In temporal mode the bus shows sequential gear 1 as L1; the preselected telemetry
            // gear 6 shows 2.
            Assert.Equal("  GearText: \"L1\"\nHCOM_PI_TP_GearHandler:\n  GearText: \"2\"\n", shows[5]);
            Assert.Equal("  GearText: \"\"\nHCOM_PI_TP_GearHandler:\n  GearText: \"\"\n", shows[6]);
        }

        [Fact]
        public void BasicDashboardShowsTheObservedVehicleInMphThenShutsOffWithTheEngine()
        {
            // 100.4 km/h is about 62.4 mph and shows 62; RPM 1499.6 rounds to 1500; automatic gear
            // 4 gives D and, with logear, gear 1 gives L.
            string output = HostScript.Run(
                "config Configuration_Language en-us\nvehicle HudData.logear true\n" +
                "widget HCOM_PI_BasicDashboard HDES_IG_BasicDashboard\n" +
                "telemetry MotorStatus 1\ntelemetry Velocity 100.4\ntelemetry RPM 1499.6\ntelemetry GearShift 1\n" +
                "telemetry IsAutomatic 1\ntelemetry AutomaticGear 4\ntelemetry Retarder 3\nstart\nwait 0.1\nshow\n" +
                "telemetry MotorStatus 0\nwait 0.1\nshow\n");

            // With the engine off every value text and both gear texts are empty, but the MPH
            // units text stays.
            Assert.Equal(
                "HCOM_PI_BasicDashboard:\n  velocity.ValueText: \"62\"\n  velocity.UnitsText: \"MPH\"\n" +
                "  rpm.ValueText: \"1500\"\n  rpm.UnitsText: \"\"\n  retarder.ValueText: \"3\"\n  retarder.UnitsText: \"\"\n" +
                "  gears: \"D\"\n  littleGear: \"L\"\n" +
                "HCOM_PI_BasicDashboard:\n  velocity.ValueText: \"\"\n  velocity.UnitsText: \"MPH\"\n" +
                "  rpm.ValueText: \"\"\n  rpm.UnitsText: \"\"\n  retarder.ValueText: \"\"\n  retarder.UnitsText: \"\"\n" +
                "  gears: \"\"\n  littleGear: \"\"\n",
                output);
        }

        /// <summary>
        /// Only the second widget has setZero. Running, 100.6 shows 101, or 63 in mph; with the
        /// engine off the first shows nothing, while the setZero one shows the last speed, 50.4 as
        /// 50 or 31 mph.
        /// </summary>
        [Theory]
        [InlineData("es-es", "\"101\"\n  speedUnits: \"\"", "\"\"\n  speedUnits: \"\"", "\"50\"\n  speedUnits: \"\"")]
        [InlineData("en-us", "\"63\"\n  speedUnits: \"mph\"", "\"\"\n  speedUnits: \"mph\"", "\"31\"\n  speedUnits: \"mph\"")]
        public void SpeedNumbersShowTheRoundedSpeedThenEmptyOrTheLastSpeedWithTheEngineOff(string language, string running,
            string stopped, string stoppedSetZero)
        {
            string output = HostScript.Run(
                "config Configuration_Language " + language + "\n" +
                "widget HCOM_PI_SpeedNumbers HDES_GP_SpeedNumbers\nwidget HCOM_PI_SpeedNumbers HDES_GP_SpeedNumbers\nset setZero true\n" +
                "telemetry MotorStatus 1\ntelemetry Velocity 100.6\nstart\nwait 0.1\nshow\n" +
                "telemetry MotorStatus 0\ntelemetry Velocity 50.4\nwait 0.1\nshow\n");

            string speedNumbers = "HCOM_PI_SpeedNumbers:\n  speedNumbers: ";
            Assert.Equal(
                speedNumbers + running + "\n" + speedNumbers + running + "\n" +
                speedNumbers + stopped + "\n" + speedNumbers + stoppedSetZero + "\n",
                output);
        }

        [Fact]
        public void ObserverPanelIsRemovedWithoutTelemetryOrWithoutTheProduct()
        {
            string observer = "widget HCOM_PI_BasicDashboard HDES_IG_BasicDashboard\nwidget HCOM_PI_SpeedNumbers HDES_GP_SpeedNumbers\n";

            string withoutTelemetry = HostScript.Run(observer + "start\nwait 0.1\nshow\n");
            string withoutProduct = HostScript.Run(
                "config Product_Has_ObserverPanel false\n" + observer + "telemetry MotorStatus 1\ntelemetry Velocity 80\nstart\nwait 0.1\nshow\n");

            // Without any telemetry the dashboard is inactive and the speed numbers are destroyed;
            // with the product flag off only the dashboard is inactive and the speed numbers still
            // show 80.
            Assert.Contains("HCOM_PI_BasicDashboard: inactive\n  velocity.ValueText: \"\"\n", withoutTelemetry);
            Assert.Contains("HCOM_PI_SpeedNumbers: destroyed\n", withoutTelemetry);
            Assert.Contains("HCOM_PI_BasicDashboard: inactive\n  velocity.ValueText: \"\"\n", withoutProduct);
            Assert.Contains("HCOM_PI_SpeedNumbers:\n  speedNumbers: \"80\"\n", withoutProduct);
        }

        /// <summary>
        /// The cases expect low gears to be labelled first (L, or L1 and L2), then the remaining
        /// gears counted up and shared by the multiplier, rounded up: gear 7 with two low gears and
        /// multiplier 2 gives 3, and gear 4 with multiplier 3 gives 2. Without a vehicle the raw
        /// number is shown.
        /// </summary>
        [Theory]
        [InlineData(-1, true, 1, true, true, "R")]
        [InlineData(0, true, 1, true, false, "N")]
        [InlineData(5, false, 3, true, true, "5")]
        [InlineData(5, true, 1, false, false, "5")]
        [InlineData(1, true, 1, true, false, "L")]
        [InlineData(2, true, 1, true, false, "1")]
        [InlineData(2, true, 1, true, true, "L2")]
        [InlineData(3, true, 1, false, true, "1")]
        [InlineData(7, true, 2, false, true, "3")]
        [InlineData(4, true, 3, false, false, "2")]
        public void GearLabelCountsLowGearsAndSharesNumbersByTheMultiplier(int gear, bool hasVehicle, int multiplier, bool logear,
            bool lo2Gear, string expected)
        {
            Assert.Equal(expected, TP_GearHandler.GearLabel(gear, hasVehicle, multiplier, logear, lo2Gear));
        }

        [Theory]
        [InlineData(2, "R")]
        [InlineData(3, "N")]
        [InlineData(4, "D")]
        [InlineData(1, "")]
        public void AutomaticGearLetter(int automaticGear, string expected)
        {
            // Only 2, 3 and 4 have letters (R, N, D); any other value gives an empty text.
            Assert.Equal(expected, TP_GearHandler.AutomaticGearLetter(automaticGear));
        }
    }
}
