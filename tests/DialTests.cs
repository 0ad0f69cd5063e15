/*
 * Checks the speedometer and tachometer, each placed once fed by the data bus and once by
 * telemetry (the PI twin), by running host scripts and comparing the printed needle angles and
 * unit labels. The last test builds a speedometer layout directly and checks how
 * InitializeComponent takes the needle range from the vehicle's speed settings, including the cap
 * at 140 when the layout has a target.
 */
using System;
using System.IO;
using TellaDor.Configuration;
using TellaDor.HUD;
using TellaDor.Services;
using TellaDor.Services.Telemetry;
using UnityEngine;
using VehicleDatabase;
using Xunit;

namespace HudTests
{
    public class DialTests
    {
        [Theory]
        [InlineData("es-es", "km/h", "0deg")]
        [InlineData("en-us", "mph", "45.4deg")]
        public void SpeedometerFollowsVelocityInTheLanguageUnitsAndStopsAt140WithATarget(string language, string units, string observerAngle)
        {
            // A set line applies to the widget placed just before it, so only the bus speedometer
            // has a target. Both speed settings get ValueMax 200, so the range is the same in
            // either language; bus speed 250 lies past the target cap, so the bus needle rests at
            // -48 in both rows.
            string output = HostScript.Run(
                "config Configuration_Language " + language + "\n" +
                "vehicle MotorVehicle.SerializedSettings.SpeedSettings.ValueMax 200\n" +
                "vehicle MotorVehicle.SerializedSettings.MilesSpeedSettings.ValueMax 200\n" +
                "widget HCOM_SpeedometerHandler HDES_Speedometer\nset _hasTarget true\n" +
                "widget HCOM_PI_SpeedometerHandler HDES_Speedometer\n" +
                "start\nbus Velocity 250.0\ntelemetry Velocity 100\nwait 3\nshow\n");

            Assert.Equal(
                "HCOM_SpeedometerHandler:\n  _needle: -48deg\n  _unitsText: \"" + units + "\"\n" +
                "HCOM_PI_SpeedometerHandler:\n  _needle: " + observerAngle + "\n  _unitsText: \"" + units + "\"\n",
                output);
        }

        [Fact]
        public void TachometerFollowsRpmPrintsItsFactorAndTurnsItsCircles()
        {
            // Only the bus tachometer has circles; the PI twin prints each circle at 0 degrees
            // with no fill. Bus RPM 1500 leaves its needle at 0 degrees, while telemetry 750 turns
            // the twin's to 60.
            string output = HostScript.Run(
                "widget HCOM_TachometerHandler HDES_Tachometer\nset _hasCircles true\n" +
                "widget HCOM_PI_TachometerHandler HDES_Tachometer\n" +
                "start\nbus RPM 1500.0\ntelemetry RPM 750\nwait 3\nshow\n");

            Assert.Equal(
                "HCOM_TachometerHandler:\n" +
                "  _circleGTransform: 146deg on fill 0.31\n" +
                "  _circleOTransform: 34deg on fill 0.09\n" +
                "  _circleRTransform: 2deg on fill 0.09\n" +
                "  _needle: 0deg\n  _unitsText: \"rpm\nx1000\"\n" +
                "HCOM_PI_TachometerHandler:\n" +
                "  _circleGTransform: 0deg on\n  _circleOTransform: 0deg on\n  _circleRTransform: 0deg on\n" +
                "  _needle: 60deg\n  _unitsText: \"rpm\nx1000\"\n",
                output);
        }

        /// <summary>
        /// With a target the top value is capped at 140 and the end angle interpolated: 120 + (-120
        /// - 120) × 140 / 200 = -48. Without one, 300 and -90 pass through unchanged.
        /// </summary>
        [Theory]
        [InlineData(300f, 90f, -90f, false, 300f, -90f)]
        [InlineData(200f, 120f, -120f, true, 140f, -48f)]
        public void DashboardNeedleRangeComesFromTheSettings(float valueMax, float zeroAngle, float maxAngle, bool hasTarget,
            float expectedMaxValue, float expectedMaxAngle)
        {
            PlayerLoop.Reset();
            var widget = new GameObject("Speedometer");
            var layout = widget.AddComponent<HDES_Speedometer>();
            layout._needle = new AbstractHComponentDescriptor.Needle();
            layout._hasTarget = hasTarget;
            var vehicle = new UserVehicleHelper();
            var settings = vehicle.MotorVehicle.SerializedSettings.SpeedSettings;
            settings.ValueMax = valueMax;
            settings.ZeroValueAngle = zeroAngle;
            settings.MaxValueAngle = maxAngle;
            // The configuration is read from its file in the test output folder.
            var configuration = new Configuration(Path.Combine(AppContext.BaseDirectory, Configuration.FileName));

            // The range asserted below is set during InitializeComponent, which is given a fresh
            // telemetry service and a coroutine service component.
            new SpeedometerHandler(layout, vehicle, configuration)
                .InitializeComponent(new TelemetryService(), new GameObject("Services").AddComponent<CoroutineService>());

            Assert.Equal(0f, layout._needle.MinValue);
            Assert.Equal(expectedMaxValue, layout._needle.MaxValue);
            Assert.Equal(zeroAngle, layout._needle.MinAngle);
            // Precision of three decimal places absorbs float rounding in the interpolated end
            // angle.
            Assert.Equal(expectedMaxAngle, layout._needle.MaxAngle, 3);
        }
    }
}
