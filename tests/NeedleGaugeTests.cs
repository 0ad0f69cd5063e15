/*
 * Checks the needle gauges, most placed twice, fed by the bus and by telemetry, through host
 * scripts cut into shows. It covers the sweep and telltales after the key, needles following their
 * values once the engine runs, the return near 0 when the key is taken out, and the end angle when
 * a value changes mid-turn. The last test builds a scene by hand to check that the oil gauges
 * ignore bus writes while inactive. Shows cuts the printout and AssertBoth checks both twins.
 */
using TellaDor.HUD;
using Xunit;

namespace HudTests
{
    public class NeedleGaugeTests
    {
        [Fact]
        public void AirPressureNeedlesFollowTheBrakePressureAndTheTelltalesTheSelfTestAndTheStartKey()
        {
            // The set lines follow each widget, so the same range and offsets are applied to both
            // twins.
            string layout = "set AirPressureMainNeedle.MaxValue 10\nset AirPressureSecondaryNeedle.MaxValue 10\n"
                + "set MainNeedleOffset 0.5\nset SecondaryNeedleOffset -1\n";
            // Shows: 1 s after the key; 3 s after the engine runs with pressure 8; 1 s after the
            // key moves to 1; 3 s after the key is taken out.
            string[] shows = Shows(HostScript.Run(
                "widget HCOM_AirPressure HDES_TP_AirPressure\n" + layout
                + "widget HCOM_PI_AirPressure HDES_TP_AirPressure\n" + layout
                + "start\nbus IgnitionKey 0\ntelemetry IgnitionKey 0\nwait 1\nshow\nwait 1.5\n"
                + "bus EngineRunning true\nbus BrakePressure 8.0\ntelemetry MotorStatus 1\ntelemetry BrakePressure 8\nwait 3\nshow\n"
                + "bus IgnitionKey 1\ntelemetry IgnitionKey 1\nwait 1\nshow\n"
                + "bus IgnitionKey -1\ntelemetry IgnitionKey -1\nwait 3\nshow\n"), "HCOM_AirPressure");

            Assert.Equal(4, shows.Length);
            AssertBoth(shows[0], "MainPressureTelltale: on", "SecondaryPressureTelltale: on");
            // With offsets, 8 becomes 8.5 and 7 of 10, and the angles are 85% and 70% of -180 to
            // within a tenth of a degree.
            AssertBoth(shows[1], "AirPressureMainNeedle: -152.9deg", "AirPressureSecondaryNeedle: -125.9deg", "MainPressureTelltale: off");
            AssertBoth(shows[2], "AirPressureMainNeedle: -152.9deg", "MainPressureTelltale: on", "SecondaryPressureTelltale: on");
            // With the key out both needles come back to within a tenth of 0 and the main telltale
            // goes off.
            AssertBoth(shows[3], "AirPressureMainNeedle: -0.1deg", "AirPressureSecondaryNeedle: -0.1deg", "MainPressureTelltale: off");
        }

        [Fact]
        public void FakeNeedlesShowTheKeyPositionsAndTheBrakePedalWhileTheEngineRuns()
        {
            // Shows come 3 s after each step: start, key 0, key 1, engine running with key 0 and
            // the brake pedal at 0.5, and key out.
            string[] shows = Shows(HostScript.Run(
                "widget HCOM_FakeNeedles HDES_TP_FakeNeedles\nwidget HCOM_PI_FakeNeedles HDES_TP_FakeNeedles\nstart\nwait 3\nshow\n"
                + "bus IgnitionKey 0\ntelemetry IgnitionKey 0\nwait 3\nshow\n"
                + "bus IgnitionKey 1\ntelemetry IgnitionKey 1\nwait 3\nshow\n"
                + "bus EngineRunning true\ntelemetry MotorStatus 1\nbus IgnitionKey 0\ntelemetry IgnitionKey 0\n"
                + "bus BrakePedal 0.5\ntelemetry BrakePedal 0.5\nwait 3\nshow\n"
                + "bus IgnitionKey -1\ntelemetry IgnitionKey -1\nwait 3\nshow\n"), "HCOM_FakeNeedles");

            Assert.Equal(5, shows.Length);
            AssertBoth(shows[0], "AmmeterNeedle: 0deg", "BrakePressureNeedle: 0deg", "DieselExhaustNeedle: 0deg");
            AssertBoth(shows[1], "AmmeterNeedle: -59.3deg", "BrakePressureNeedle: 0deg", "DieselExhaustNeedle: 0deg");
            // On key 1 the ammeter, brake and diesel needles move away from 0; the brake needle
            // then follows the pedal once the engine runs.
            AssertBoth(shows[2], "AmmeterNeedle: -89.9deg", "BrakePressureNeedle: -8.9deg", "DieselExhaustNeedle: -152.9deg");
            AssertBoth(shows[3], "AmmeterNeedle: -89.9deg", "BrakePressureNeedle: -71.9deg", "DieselExhaustNeedle: -152.9deg");
            AssertBoth(shows[4], "AmmeterNeedle: -0.1deg", "BrakePressureNeedle: -0.1deg", "DieselExhaustNeedle: -0.1deg");
        }

        [Fact]
        public void FuelAndEngineTemperatureNeedlesTurnInBoundsOrInReverseAsHudDataSays()
        {
            // Fill 50 and temperature 85 both show as -90 after the key. The fuel needle is kept
            // in bounds before the engine runs with 70 and 103. After the engine stops, fill 20 is
            // written and the needles hold their angle; they are last shown after the key is taken
            // out.
            string[] shows = Shows(HostScript.Run(
                "widget HCOM_GasolineHandler HDES_TP_Gasoline\nwidget HCOM_PI_GasolineHandler HDES_TP_Gasoline\nstart\n"
                + "bus FillRate 50.0\nbus EngineTemperature 85.0\ntelemetry FillRate 50\ntelemetry EngineTemperature 85\n"
                + "bus IgnitionKey 0\ntelemetry IgnitionKey 0\nwait 3\nshow\n"
                + "vehicle HudData.keepGasolineAngleInBounds true\nbus EngineRunning true\ntelemetry MotorStatus 1\n"
                + "bus FillRate 70.0\nbus EngineTemperature 103.0\ntelemetry FillRate 70\ntelemetry EngineTemperature 103\nwait 0.25\nshow\n"
                + "bus EngineRunning false\ntelemetry MotorStatus 0\nbus FillRate 20.0\ntelemetry FillRate 20\nwait 3\nshow\n"
                + "bus IgnitionKey -1\ntelemetry IgnitionKey -1\nwait 3\nshow\n"), "HCOM_GasolineHandler");

            Assert.Equal(4, shows.Length);
            AssertBoth(shows[0], "FuelNeedle: -89.9deg", "EngineTemperatureNeedle: -89.9deg");
            // From -90 to -126: the fuel needle turns the short way, the temperature needle the long way round.
            Assert.Contains("FuelNeedle: -116.2deg\n  EngineTemperatureNeedle: -18.6deg", shows[1]);
            // The two twins print different angles mid-turn, so each is matched by its own line
            // rather than with AssertBoth.
            Assert.Contains("FuelNeedle: -115.3deg\n  EngineTemperatureNeedle: -8.8deg", shows[1]);
            AssertBoth(shows[2], "FuelNeedle: -125.9deg", "EngineTemperatureNeedle: -125.9deg");
            // At rest the temperature needle stops at +0.1 while the fuel needle stops at -0.1.
            AssertBoth(shows[3], "FuelNeedle: -0.1deg", "EngineTemperatureNeedle: 0.1deg");
        }

        [Fact]
        public void OilNeedlesTurnWhileTheEngineRunsAndTheLevelsLightThatManyImages()
        {
            // Only the bus widget is placed, so each show has one copy. Shows come before the key,
            // 1 s and 2.5 s after it, 2 s after the levels are written, 3 s after the engine
            // starts and 3 s after it stops.
            string[] shows = Shows(HostScript.Run(
                "widget HCOM_PressionHeatBatteryOthers HDES_TP_PressionHeatBatteryOthers\nstart\nshow\n"
                + "bus IgnitionKey 0\nwait 1\nshow\nwait 1.5\nshow\n"
                + "bus OilLevel 3\nbus BatteryLevel 2\nbus MotorOilTem 60.0\nbus MotorOilPressure 25.0\nwait 2\nshow\n"
                + "bus EngineRunning true\nwait 3\nshow\n"
                + "bus EngineRunning false\nwait 3\nshow\n"), "HCOM_PressionHeatBatteryOthers");

            Assert.Equal(6, shows.Length);
            Assert.Contains("OilOkLogo: off\n  OilOKLevel: [off, off, off, off, off]\n  BatteryOkLogo: off", shows[0]);
            // One second after the key both logos are on and all five level images are lit.
            Assert.Contains("OilOkLogo: on\n  OilOKLevel: [on, on, on, on, on]\n  BatteryOkLogo: on\n  BatteryOkLevel: [on, on, on, on, on]", shows[1]);
            Assert.Contains("OilOKLevel: [on, on, on, on, off]\n  BatteryOkLogo: on\n  BatteryOkLevel: [on, on, on, on, on]", shows[2]);
            Assert.Contains("HeatNeedle: 0deg\n  BarNeedle: 0deg", shows[3]);
            // OilLevel 3 and BatteryLevel 2 light that many of the five images, while the needles
            // stay at 0 because the engine is not running yet.
            Assert.Contains("OilOKLevel: [on, on, on, off, off]\n  BatteryOkLogo: on\n  BatteryOkLevel: [on, on, off, off, off]", shows[3]);
            // Once the engine runs, temperature 60 and pressure 25 give about -108 and -45, that
            // is 60% and 25% of -180.
            Assert.Contains("HeatNeedle: -107.9deg\n  BarNeedle: -44.9deg", shows[4]);
            Assert.Contains("HeatNeedle: 0.1deg\n  BarNeedle: -0.1deg", shows[5]);
        }

        [Fact]
        public void NeedlesEndOnTheLastValueWhenItChangesWhileTheyTurn()
        {
            // Both keep-in-bounds flags are set for the heat and fuel needles. Values jump high
            // and, 0.05 s later, low; after 5 s each needle must rest on the low value, for
            // example 5 of 100 near -9.
            string output = HostScript.Run("vehicle HudData.keepHeatAngleInBounds true\nvehicle HudData.keepGasolineAngleInBounds true\n"
                + "widget HCOM_PressionHeatBatteryOthers HDES_TP_PressionHeatBatteryOthers\nwidget HCOM_GasolineHandler HDES_TP_Gasoline\n"
                + "widget HCOM_AirPressure HDES_TP_AirPressure\nwidget HCOM_FakeNeedles HDES_TP_FakeNeedles\nstart\nbus IgnitionKey 0\nbus EngineRunning true\nwait 3\n"
                + "bus MotorOilTem 100.0\nbus MotorOilPressure 100.0\nbus FillRate 100.0\nbus EngineTemperature 130.0\nbus BrakePressure 100.0\nbus BrakePedal 1.0\nwait 0.05\n"
                + "bus MotorOilTem 5.0\nbus MotorOilPressure 5.0\nbus FillRate 5.0\nbus EngineTemperature 44.5\nbus BrakePressure 5.0\nbus BrakePedal 0.05\nwait 5\nshow\n");

            Assert.DoesNotContain("not done", output);
            Assert.Contains("HeatNeedle: -9.1deg\n  BarNeedle: -9.1deg", output);
            Assert.Contains("FuelNeedle: -9.1deg\n  EngineTemperatureNeedle: -9.1deg", output);
            Assert.Contains("AirPressureMainNeedle: -9.1deg\n  AirPressureSecondaryNeedle: -9.1deg", output);
            Assert.Contains("BrakePressureNeedle: -15.4deg", output);
        }

        [Fact]
        public void OilGaugesHearTheOilTemperatureOnlyWhileTheyAreOn()
        {
            // Two oil gauges share one scene: the needle widget and the slider widget. Both hear
            // the oil temperature written after Start.
            var scene = new Scene();
            scene.VehicleService.Load(new VehicleDatabase.UserVehicleHelper(), new VehicleDynamics.Vehicle());
            var needles = scene.Widget<HCOM_PressionHeatBatteryOthers, HDES_TP_PressionHeatBatteryOthers>();
            var sliders = scene.Widget<HCOM_PressionHeatBattery_Sliders, HDES_TP_PressionHeatBattery_Sliders>();
            scene.Start();
            scene.DataBus.Write(TellaDor.DataBusKey.IgnitionKey, 0);
            scene.DataBus.Write(TellaDor.DataBusKey.EngineRunning, true);
            scene.DataBus.Write(TellaDor.DataBusKey.MotorOilTem, 40f);
            Scene.Wait(3f);
            needles.gameObject.SetActive(false);
            sliders.gameObject.SetActive(false);
            scene.DataBus.Write(TellaDor.DataBusKey.MotorOilTem, 80f);
            Scene.Wait(3f);

            // While inactive neither widget took the 80: the needle still sits near -72 (40% of
            // -180) and the slider at 40.
            Assert.InRange(Scene.Angle(needles.HeatNeedle), -72.1f, -71.9f);
            Assert.Equal(40f, sliders.heatSlider.value);

            needles.gameObject.SetActive(true);
            sliders.gameObject.SetActive(true);
            // 80 is written again after reactivation; then the needle reaches about -144 (80% of
            // -180) and the slider 80.
            scene.DataBus.Write(TellaDor.DataBusKey.MotorOilTem, 80f);
            Scene.Wait(3f);

            Assert.InRange(Scene.Angle(needles.HeatNeedle), -144.1f, -143.9f);
            Assert.Equal(80f, sliders.heatSlider.value);
        }

        /// <summary>What each `show` printed, from the first widget's name on.</summary>
        private static string[] Shows(string output, string firstWidget)
        {
            // Part 0 is what was printed before the first show and is dropped; each remaining part
            // runs from one show's first header to the next.
            Assert.DoesNotContain("not done", output);
            string[] parts = output.Split(firstWidget + ":\n");
            return parts[1..];
        }

        /// <summary>Both widgets of the show, the bus one and its telemetry twin, print every line.</summary>
        private static void AssertBoth(string show, params string[] lines)
        {
            foreach (string line in lines)
                Assert.True(show.Split("  " + line + "\n").Length == 3, "expected twice: " + line + "\n" + show);
        }
    }
}
