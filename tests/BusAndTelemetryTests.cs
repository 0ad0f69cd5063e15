/*
 * Checks the data bus and the telemetry service that feed the HUD panels, and two image gauges run
 * through the host. The bus tests subscribe, write and read directly. The GetValue tests reach the
 * panel base classes through small subclasses that Panel builds, injecting only the service the
 * test passes in. The image tests run a script that places a widget, writes a bus value, starts,
 * turns the key and prints, then compare the printout with the image row built by
 * SliderGaugeTests.Images.
 */
using System.Collections.Generic;
using TellaDor;
using TellaDor.HUD;
using TellaDor.Services;
using TellaDor.Services.Telemetry;
using UnityEngine;
using Xunit;
using Zenject;

namespace HudTests
{
    public class BusAndTelemetryTests
    {
        [Fact]
        public void TheBusCallsOnChangeOnlyWhenTheValueChangesAndOnWriteOnEveryWrite()
        {
            var dataBus = new DataBusService();
            var changes = new List<object>();
            var writes = new List<object>();
            // The handler is kept in a variable so the very same delegate can be handed to
            // UnsubscribeOnChangeValue later.
            System.Action<DataBusObject> onChange = data => changes.Add(data.Value);
            dataBus.SubscribeOnChangeValue(DataBusKey.MotorOilPressure, onChange);
            dataBus.SubscribeOnWriteValue(DataBusKey.MotorOilPressure, data => writes.Add(data.Value));

            // The second write of 3.5 is not a change, so changes receives 3.5 and 4 while writes
            // receives all three writes.
            dataBus.Write(DataBusKey.MotorOilPressure, 3.5f);
            dataBus.Write(DataBusKey.MotorOilPressure, 3.5f);
            dataBus.Write(DataBusKey.MotorOilPressure, 4f);
            dataBus.UnsubscribeOnChangeValue(DataBusKey.MotorOilPressure, onChange);
            // After unsubscribing, 5 reaches only the write handler, and Read still returns it as
            // the stored value.
            dataBus.Write(DataBusKey.MotorOilPressure, 5f);

            Assert.Equal(new object[] { 3.5f, 4f }, changes);
            Assert.Equal(new object[] { 3.5f, 3.5f, 4f, 5f }, writes);
            Assert.Equal(5f, dataBus.Read<float>(DataBusKey.MotorOilPressure));
        }

        [Fact]
        public void BusGetValueConvertsTheStoredValueAndGivesTheDefaultWhenAbsent()
        {
            var dataBus = new DataBusService();
            // Only the bus is bound; the telemetry argument is null and is not bound.
            var panel = Panel<BusPanel>(dataBus, null);

            // Keys never written return the caller's default, here an int and a float.
            Assert.Equal(-1, panel.Value(DataBusKey.IgnitionKey, -1));
            Assert.Equal(4f, panel.Value(DataBusKey.OilLevel, 4f));
            // An int stored on the bus comes back as the float 5 because the default is a float:
            // the default's type chooses the conversion.
            dataBus.Write(DataBusKey.BrakePressure, 5);
            Assert.Equal(5f, panel.Value(DataBusKey.BrakePressure, 0f));
            // 2.7 read as an int gives 2, so the fraction is dropped rather than rounded.
            dataBus.Write(DataBusKey.Gear, 2.7f);
            Assert.Equal(2, panel.Value(DataBusKey.Gear, 0));
            // Any nonzero number reads as true (0.5 here) and 0 as false; each default is the
            // opposite of the expected result, so the default cannot pass the assert.
            dataBus.Write(DataBusKey.EngineRunning, 0.5f);
            Assert.True(panel.Value(DataBusKey.EngineRunning, false));
            dataBus.Write(DataBusKey.EngineRunning, 0);
            Assert.False(panel.Value(DataBusKey.EngineRunning, true));
        }

        [Fact]
        public void TelemetryGetValueConvertsTheFloatAndGivesTheDefaultWhenAbsent()
        {
            var telemetry = new TelemetryService();
            var panel = Panel<TelemetryPanel>(null, telemetry);

            // Telemetry gives 0 for an id never set, yet the panel helper still returns the
            // default -1, so the helper distinguishes an unset id from a stored 0.
            Assert.Equal(0f, telemetry.GetValue(TelemetryId.IgnitionKey));
            Assert.Equal(-1, panel.Value(TelemetryId.IgnitionKey, -1));
            telemetry.SetValue(TelemetryId.IgnitionKey, 1f);
            Assert.Equal(1, panel.Value(TelemetryId.IgnitionKey, -1));
            telemetry.SetValue(TelemetryId.MotorOilPressure, 3.5f);
            Assert.Equal(3.5f, panel.Value(TelemetryId.MotorOilPressure, 0f));
            // 3.5 read as an int gives 3, the same dropping of the fraction as on the bus.
            Assert.Equal(3, panel.Value(TelemetryId.MotorOilPressure, 0));
            telemetry.SetValue(TelemetryId.MotorStatus, 0.5f);
            Assert.True(panel.Value(TelemetryId.MotorStatus, false));
            telemetry.SetValue(TelemetryId.MotorStatus, 0f);
            Assert.False(panel.Value(TelemetryId.MotorStatus, true));
        }

        [Theory]
        [InlineData("0.0", 0)]
        [InlineData("0.5", 2)]
        [InlineData("0.7", 4)]
        [InlineData("1.0", 5)]
        public void FuelImagesLightTheRoundedShareOfTheImages(string fillRate, int lit)
        {
            // FillRate is a share from 0 to 1 here; the first `lit` images are on, so 0.0 lights
            // none and 1.0 lights five.
            string output = HostScript.Run("widget HCOM_GasolineByImageHandler HDES_GP_GasolineByImage\nbus FillRate " + fillRate + "\nstart\nbus IgnitionKey 0\nshow\n");

            Assert.Equal("HCOM_GasolineByImageHandler:\n  gasolineImages.totalImages: " + SliderGaugeTests.Images(i => i < lit) + "\n", output);
        }

        [Theory]
        [InlineData("-30.0", 0)]
        [InlineData("0.0", 0)]
        [InlineData("45.0", 1)]
        [InlineData("75.0", 1)]
        [InlineData("105.0", 3)]
        [InlineData("150.0", 4)]
        [InlineData("300.0", 4)]
        public void EngineHeatingLightsTheImageOfItsShareOf150Degrees(string temperature, int index)
        {
            // Exactly one image is lit. Temperatures below 0 and above 150 light the same image as
            // 0 and 150, indices 0 and 4.
            string output = HostScript.Run("widget HCOM_EngineHeatingByImageHandler HDES_GP_EngineHeatingByImage\nbus EngineTemperature " + temperature + "\nstart\nbus IgnitionKey 0\nshow\n");

            Assert.Equal("HCOM_EngineHeatingByImageHandler:\n  engineHeatingImages.totalImages: " + SliderGaugeTests.Images(i => i == index) + "\n", output);
        }

        /// <summary>
        /// Builds a bare panel of type T on a new game object after PlayerLoop.Reset, then injects
        /// it from a container that holds only the non-null services.
        /// </summary>
        private static T Panel<T>(IDataBusService dataBus, ITelemetryService telemetry) where T : MonoBehaviour, new()
        {
            PlayerLoop.Reset();
            var panel = new GameObject(typeof(T).Name).AddComponent<T>();
            var container = new DiContainer();
            if (dataBus != null)
                container.BindInstance(dataBus);
            if (telemetry != null)
                container.BindInstance(telemetry);
            container.Inject(panel);
            return panel;
        }

        /// <summary>
        /// Public wrapper so the test can call the base class's GetValue with any key and default.
        /// </summary>
        private class BusPanel : GenericPanelHandler
        {
            public T Value<T>(DataBusKey key, T defaultValue)
            {
                return GetValue(key, defaultValue);
            }
        }

        /// <summary>
        /// The same wrapper for the telemetry-fed base class, keyed by TelemetryId.
        /// </summary>
        private class TelemetryPanel : GenericPanelHandlerPI
        {
            public T Value<T>(TelemetryId id, T defaultValue)
            {
                return GetValue(id, defaultValue);
            }
        }
    }
}
