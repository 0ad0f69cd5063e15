/*
 * Bus-driven panel component that shows brake air pressure on UI sliders plus telltales. It uses
 * the same engine and key gating as the needle version, but writes values directly through
 * AirPressure_Slider. Each pressure read takes the bus value with 0 as the fallback.
 */
using UnityEngine;

namespace TellaDor.HUD
{
    public class HCOM_AirPressure_Slider : GenericPanelHandler
    {
        private HDES_TP_AirPressure_Slider _descriptor;
        private AirPressure_Slider _airPressure;

        /// <summary>
        /// _airPressure is built before base.InitializeComponent because the overrides below use
        /// it; the sliders are zeroed after Initialized is set.
        /// </summary>
        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            _descriptor = (HDES_TP_AirPressure_Slider)descriptor;
            _airPressure = new AirPressure_Slider(_descriptor);

            base.InitializeComponent(screen, descriptor);
            Initialized = true;
            _airPressure.SetInitialValues();
        }

        protected override void SubscribeToBus()
        {
            base.SubscribeToBus();
            databus.SubscribeOnChangeValue(DataBusKey.BrakePressure, OnBrakePressure);
        }

        private void OnBrakePressure(DataBusObject obj)
        {
            // Changes are ignored while the engine is off or KeyState is below 0; later ignition
            // or display calls read the bus again.
            if (IsEngineRunning && KeyState >= 0)
                _airPressure.SetAirPressureNeedles(this.GetValue(DataBusKey.BrakePressure, 0f));
        }

        protected override void SetInitialValues()
        {
            _airPressure.SetInitialValues();
            base.SetInitialValues();
        }

        protected override void OnEngineRunning(DataBusObject obj)
        {
            base.OnEngineRunning(obj);
            if (IsEngineRunning)
                OnIgnitionKey(new DataBusObject(DataBusKey.IgnitionKey, this.GetValue<int>(DataBusKey.IgnitionKey, 0)));
        }

        protected override void OnIgnitionKey(DataBusObject obj)
        {
            base.OnIgnitionKey(obj);
            if (KeyState > 0)
            {
                _airPressure.SetAirPressureNeedles(this.GetValue(DataBusKey.BrakePressure, 0f));
                ForceDisplayIndicators(true);
            }
        }

        protected override void DisplayIndicators(bool state)
        {
            SetTelltales(state);
            // While the initial animation runs, a false state hides only the telltales and keeps
            // the sliders as they are.
            if (IsInitialAnimation && !state) return;
            _airPressure.SetAirPressureNeedles(this.GetValue(DataBusKey.BrakePressure, 0f));
        }

        protected override void ForceDisplayIndicators(bool state)
        {
            SetTelltales(state);
            if (IsInitialAnimation)
            {
                if (state)
                {
                    _airPressure.SetAirPressureNeedles(this.GetValue(DataBusKey.BrakePressure, 0f));
                    return;
                }
            }
            // Sliders return to 0 only with the key at -1 and a false state; in other cases with a
            // false state only the telltales change.
            if (KeyState == -1 && !state)
            {
                _airPressure.SetInitialValues();
            }
        }

        private void SetTelltales(bool state)
        {
            if (_descriptor.MainPressureTelltale.IsNotNull())
                SetActive(_descriptor.MainPressureTelltale, state);

            if (_descriptor.SecondaryPressureTelltale.IsNotNull())
                SetActive(_descriptor.SecondaryPressureTelltale, state);
        }
    }
}
