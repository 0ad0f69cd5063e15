/*
 * Covers widgets starting in several orders relative to the vehicle state. Some are built by hand
 * with Scene and checked on their UI objects; others run through host scripts, including the
 * repository's example dashboard, and are checked on the printed panels. The state is written
 * before start, after start, or with the vehicle loaded late. The last test checks that a line the
 * host cannot carry out is reported while the rest of the script still runs.
 */
using System.IO;
using TellaDor;
using TellaDor.Configuration;
using TellaDor.HUD;
using TellaDor.Services.Telemetry;
using VehicleDatabase;
using VehicleDynamics;
using Xunit;

namespace HudTests
{
    public class StartTests
    {
        [Fact]
        public void HScreenStartsAnAirPressureGaugeThatFollowsTheBus()
        {
            var scene = new Scene();
            // The vehicle is loaded before the widget is built and before Start.
            scene.VehicleService.Load(new UserVehicleHelper(), new Vehicle());
            var layout = scene.Widget<HCOM_AirPressure, HDES_TP_AirPressure>();
            // On the scene's 0..-180 sweep with a MaxValue of 10, a pressure of 5 maps to 5 / 10 ×
            // -180 = -90 degrees.
            layout.AirPressureMainNeedle.MaxValue = 10f;
            scene.Start();
            scene.DataBus.Write(DataBusKey.IgnitionKey, 0);
            scene.DataBus.Write(DataBusKey.EngineRunning, true);
            scene.DataBus.Write(DataBusKey.BrakePressure, 5f);
            // Three seconds is 180 frames for the needle to turn.
            Scene.Wait(3f);

            // A second handler on the scene's bus computes the target angle for the same needle.
            var needleHandler = new NeedleHandler(5f, scene.DataBus, null);
            float expected = needleHandler.CalculateRotation(layout.AirPressureMainNeedle, 5f);
            Assert.Equal(-90f, expected);
            // The pivot is read through KeepAngleInBounds, so a raw 270 compares as -90.
            Assert.InRange(needleHandler.KeepAngleInBounds(layout.AirPressureMainNeedle.Pivot.localEulerAngles.z), expected - 0.1f, expected + 0.1f);
        }

        [Fact]
        public void TheExampleDashboardFollowsItsScript()
        {
            // The script is examples/dashboard.txt under the repository root.
            string output = HostScript.Run(File.ReadAllText(Path.Combine(RepositoryRoot(), "examples", "dashboard.txt")));

            Assert.DoesNotContain("not done", output);
            // The text before the first header plus one piece per show: 5 pieces means four shows,
            // and panels[2] to panels[4] are the second to fourth shows.
            string[] panels = output.Split("HCOM_AirPressure:");
            Assert.Equal(5, panels.Length);
            Assert.Contains("MainPressureTelltale: on", panels[2]);
            Assert.Contains("RetarderLevels: [on, on, on, on, on]", panels[2]);
            Assert.Contains("AirPressureMainNeedle: -143.9deg", panels[3]);
            Assert.Contains("AirPressureSecondaryNeedle: -125.9deg", panels[3]);
            Assert.Contains("RetarderLevels: [on, on, on, off, off]", panels[3]);
            Assert.Contains("RetarderTextLevel: \"3\"", panels[3]);
            Assert.Contains("RetarderTorque: on", panels[3]);
            Assert.Contains("AirPressureMainNeedle: -0.1deg", panels[4]);
            Assert.Contains("RetarderTorque: off", panels[4]);
        }

        [Fact]
        public void PanelsShownWhileTheVehicleRunsComeUpInItsState()
        {
            // All vehicle state goes to the bus before start and is never changed; the widgets are
            // shown once, after 5 s.
            string output = HostScript.Run("widget HCOM_PressionHeatBatteryOthers HDES_TP_PressionHeatBatteryOthers\n"
                + "widget HCOM_PressionHeatBattery_Sliders HDES_TP_PressionHeatBattery_Sliders\nset heatSlider.maxValue 150\nset barSlider.maxValue 10\n"
                + "widget HCOM_Yutong_Gear HDES_Yutong_Gear\nwidget HCOM_PP_IndicatorsHandler HDES_PP_Indicators\nwidget HCOM_DriverDisplay HDES_TP_DriverDisplay\n"
                + "bus IgnitionKey 1\nbus EngineRunning true\nbus MotorOilTem 90.0\nbus MotorOilPressure 4.5\nbus AutomaticGear 4\n"
                + "bus Transfer FourH\nbus DifferentialLock true\nbus SufficientMeanSpeed true\nbus SufficientSpeed true\nbus Autonomy 450.0\n"
                + "vehicle FuelTank.Consumption 24.5\nstart\nwait 5\nshow\n");

            Assert.Contains("HeatNeedle: -161.9deg\n  BarNeedle: -8deg", output);
            Assert.Contains("heatSlider: 90\n  barSlider: 4.5", output);
            Assert.Contains("gears: [on, off, off, off, off]", output);
            Assert.Contains("WheelFL: on\n  WheelFR: on\n  WheelBL: on\n  WheelBR: on\n  Transfer2H: off\n  Transfer4H: on\n"
                + "  Transfer4L: off\n  Block1: on\n  Block2: off\n  Differential: on", output);
            Assert.Contains("AutonomyText: \"450\"", output);
            Assert.Contains("CurrentFuelConsumptionText: \"24.5\"", output);
        }

        [Fact]
        public void PanelsStartedBeforeTheVehicleIsLoadedComeUpWhenItIs()
        {
            var scene = new Scene();
            var sliders = new[]
            {
                scene.Widget<HCOM_EngineTemp_Slider, HDES_TP_EngineTemp_Slider>().engineTempSlider,
                scene.Widget<HCOM_PI_EngineTemp_Slider, HDES_TP_EngineTemp_Slider>().engineTempSlider,
                scene.Widget<HCOM_Gasoline_Slider, HDES_TP_Gasoline_Slider>().gasolineSlider,
                scene.Widget<HCOM_PI_Gasoline_Slider, HDES_TP_Gasoline_Slider>().gasolineSlider,
                scene.Widget<HCOM_PressionHeatBattery_Sliders, HDES_TP_PressionHeatBattery_Sliders>().heatSlider,
                scene.Widget<HCOM_PI_PressionHeatBattery_Sliders, HDES_TP_PressionHeatBattery_Sliders>().barSlider,
            };
            var gasoline = scene.Widget<HCOM_GasolineHandler, HDES_TP_Gasoline>();
            var remoteGasoline = scene.Widget<HCOM_PI_GasolineHandler, HDES_TP_Gasoline>();
            var oil = scene.Widget<HCOM_PressionHeatBatteryOthers, HDES_TP_PressionHeatBatteryOthers>();
            var gears = new[] { scene.Widget<HCOM_TP_GearHandler, HDES_TP_Gear>().GearText, scene.Widget<HCOM_PI_TP_GearHandler, HDES_TP_Gear>().GearText };
            scene.Start();
            // Values of 40 go to both the bus and telemetry, so the widgets and their PI twins
            // both receive them.
            foreach (DataBusKey key in new[] { DataBusKey.EngineTemperature, DataBusKey.FillRate, DataBusKey.MotorOilTem, DataBusKey.MotorOilPressure })
                scene.DataBus.Write(key, 40f);
            foreach (TelemetryId id in new[] { TelemetryId.EngineTemperature, TelemetryId.FillRate, TelemetryId.MotorOilTem, TelemetryId.MotorOilPressure })
                scene.Telemetry.SetValue(id, 40f);
            scene.DataBus.Write(DataBusKey.Gear, 1);
            scene.Telemetry.SetValue(TelemetryId.GearShift, 1f);
            scene.DataBus.Write(DataBusKey.IgnitionKey, 0);
            scene.DataBus.Write(DataBusKey.EngineRunning, true);
            scene.Telemetry.SetValue(TelemetryId.IgnitionKey, 0f);
            scene.Telemetry.SetValue(TelemetryId.MotorStatus, 1f);
            // The widgets run for half a second with no vehicle loaded.
            Scene.Wait(0.5f);

            var vehicle = new UserVehicleHelper();
            // With logear set, gear 1 is expected to read "L", as the last assertion checks.
            vehicle.HudData.logear = true;
            vehicle.MotorVehicle.SerializedSettings.engineTempSettings.breakdownTemp = 100f;
            scene.VehicleService.Load(vehicle, new Vehicle());
            Scene.Wait(3f);

            Assert.All(sliders, slider => Assert.Equal(40f, slider.value));
            // On the 0..100 over 0..-180 needles, 40 gives 40 / 100 × -180 = -72.
            Assert.All(new[] { gasoline.FuelNeedle, gasoline.EngineTemperatureNeedle, remoteGasoline.FuelNeedle, remoteGasoline.EngineTemperatureNeedle, oil.HeatNeedle, oil.BarNeedle },
                needle => Assert.InRange(Scene.Angle(needle), -72.1f, -71.9f));
            Assert.All(gears, text => Assert.Equal("L", text.text));
        }

        [Fact]
        public void TheDriverDisplayStartsWithoutALanguageSetting()
        {
            string settings = Path.GetTempFileName();
            // The settings hold only the observer panel flag and no language entry.
            File.WriteAllText(settings, "Product_Has_ObserverPanel=true\n");
            var scene = new Scene(new Configuration(settings));
            var display = scene.Widget<HCOM_DriverDisplay, HDES_TP_DriverDisplay>();
            scene.VehicleService.Load(new UserVehicleHelper(), new Vehicle());
            scene.DataBus.Write(DataBusKey.Odometer, 1234f);
            scene.Start();
            scene.DataBus.Write(DataBusKey.IgnitionKey, 0);
            scene.DataBus.Write(DataBusKey.EngineRunning, true);
            File.Delete(settings);

            // The odometer written to the bus before Start shows as "1234".
            Assert.Equal("1234", display.OdometerText.text);
        }

        [Fact]
        public void ALineThatCannotBeDoneIsNamedAndTheScriptGoesOn()
        {
            // HCOM_Nothing is not a component type and Speed is not a bus key; both lines are
            // reported, and the rest of the script still runs.
            string output = HostScript.Run("widget HCOM_Nothing HDES_TP_Retarder\nwidget HCOM_Retarder HDES_TP_Retarder\nstart\nbus Speed 3\nbus Retarder 2\nbus IgnitionKey 0\nbus EngineRunning true\nwait 3\nshow\n");

            // Messages count script lines from 1 and quote the line in full.
            Assert.Contains("line 1: 'widget HCOM_Nothing HDES_TP_Retarder' not done: unknown AbstractHComponent type 'HCOM_Nothing'", output);
            Assert.Contains("line 4: 'bus Speed 3' not done: unknown data bus key 'Speed'", output);
            // Retarder 2 lights two of the five levels after 3 s.
            Assert.Contains("RetarderLevels: [on, on, off, off, off]", output);
        }

        internal static string RepositoryRoot()
        {
            // Walks up from the test binaries' folder to the first folder holding README.md.
            string directory = System.AppContext.BaseDirectory;
            while (!File.Exists(Path.Combine(directory, "README.md")))
                directory = Path.GetDirectoryName(directory);
            return directory;
        }
    }
}
