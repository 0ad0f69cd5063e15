/*
 * Drives a driver-information panel that shows odometer, range, trip distance, average speed, trip
 * time and current and average fuel consumption from data-bus values. Bus change callbacks each
 * format one text field, and two stored flags, sufficient speed and sufficient mean speed, decide
 * whether range and current consumption are shown at all. Fuel figures are not pushed by the bus:
 * repeating coroutines poll the main vehicle's fuel tank while the engine runs or the initial
 * animation plays. Whenever a text is blanked because the key is in a non-zero state with the
 * engine off, all of this component's coroutines are stopped. Under the en-us language, distances
 * and speeds are multiplied by 0.6214 before display.
 */
using System.Collections.Generic;
using TellaDor.Configuration;
using TellaDor.Core.UI;
using TellaDor.Services;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace TellaDor.HUD
{
    public class HCOM_DriverDisplay : GenericPanelHandler
    {
        /// <summary>
        /// Fuel tank interior component of the main vehicle, fetched once at init; its Consumption
        /// and MeanConsumption are read on every coroutine tick.
        /// </summary>
        private VehicleDynamics.IFuelTank _fuelTank;
        private HDES_TP_DriverDisplay _descriptor;
        private DriverDisplay _driverDisplay;

        /// <summary>
        /// Stored from the bus; when false, the range text is blanked whatever the engine state.
        /// </summary>
        private bool _sufficientMeanSpeed;
        /// <summary>
        /// When false, current consumption shows the no-check text instead of a live value.
        /// </summary>
        private bool _sufficientSpeed;

        /// <summary>
        /// Handle of the 1-second current-consumption loop, kept so the running loop can be stopped
        /// before a new one starts.
        /// </summary>
        private IEnumerator<float> _fuelCoroutine;
        /// <summary>
        /// Handle of the 5-second average-consumption loop.
        /// </summary>
        private IEnumerator<float> _avgFuelCoroutine;
        /// <summary>
        /// A raw range above this is shown as empty text rather than a number; the test is made
        /// before any unit conversion.
        /// </summary>
        const float VISUAL_LIMIT_AUTONOMY = 999.0f;
        const float DEFAULT_ZERO = 0.0f;
        [Inject] private IConfiguration _configuration;
        /// <summary>
        /// True only when Configuration_Language equals en-us ignoring case ("EN-US" matches,
        /// "en-GB" or a missing key does not); it switches distances and speeds to the 0.6214 scale
        /// and is passed to the fuel formatter.
        /// </summary>
        private bool _isUSA = false;
        /// <summary>
        /// The language is read once here, so a later configuration change has no effect until the
        /// component is initialised again.
        /// </summary>
        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            _descriptor = (HDES_TP_DriverDisplay)descriptor;
            _driverDisplay = new DriverDisplay();
            base.InitializeComponent(screen, descriptor);
            _fuelTank = vehicleService.MainVehicle.Dynamics.GetInteriorComponent<VehicleDynamics.IFuelTank>();

            _configuration.TryGetValue("Configuration_Language", out string language);
            if (language != null && language.ToLower().Equals("en-us"))
                _isUSA = true;

            Initialized = true;
        }

        protected override void SubscribeToBus()
        {
            // Each subscription has a matching unsubscribe with the same handler in
            // UnsubscribeToBus, so the two lists must be edited together.
            base.SubscribeToBus();
            databus.SubscribeOnChangeValue(DataBusKey.Odometer, OnOdometer);
            databus.SubscribeOnChangeValue(DataBusKey.Autonomy, OnAutonomy);
            databus.SubscribeOnChangeValue(DataBusKey.DistanceTraveled, OnDistanceTraveled);
            databus.SubscribeOnChangeValue(DataBusKey.AverageVelocity, OnAverageVelocity);
            databus.SubscribeOnChangeValue(DataBusKey.TimeTravelInSeconds, OnTimeTravelInSeconds);
            databus.SubscribeOnChangeValue(DataBusKey.SufficientMeanSpeed, OnSufficientMeanSpeed);
            databus.SubscribeOnChangeValue(DataBusKey.SufficientSpeed, OnSufficientSpeed);
        }

        protected override void UnsubscribeToBus()
        {
            base.UnsubscribeToBus();
            databus.UnsubscribeOnChangeValue(DataBusKey.Odometer, OnOdometer);
            databus.UnsubscribeOnChangeValue(DataBusKey.Autonomy, OnAutonomy);
            databus.UnsubscribeOnChangeValue(DataBusKey.DistanceTraveled, OnDistanceTraveled);
            databus.UnsubscribeOnChangeValue(DataBusKey.AverageVelocity, OnAverageVelocity);
            databus.UnsubscribeOnChangeValue(DataBusKey.TimeTravelInSeconds, OnTimeTravelInSeconds);
            databus.UnsubscribeOnChangeValue(DataBusKey.SufficientMeanSpeed, OnSufficientMeanSpeed);
            databus.UnsubscribeOnChangeValue(DataBusKey.SufficientSpeed, OnSufficientSpeed);
        }

        protected override void DisplayIndicators(bool state)
        {
            SetDatabusValues(state);
        }

        protected override void ForceDisplayIndicators(bool state)
        {
            // During the initial animation, when a logo exists, only the logo images are toggled
            // and the method returns, so no text value is refreshed.
            if (ObjectUtil.IsNotNull(_descriptor.BrandLogo) && IsInitialAnimation)
            {
                var images = _descriptor.BrandLogo.GetComponentsInChildren<Image>();
                foreach (var image in images)
                {
                    SetActive(image, state);
                }
                return;
            }
            SetDatabusValues(state);
        }

        void SetDatabusValues(bool state)
        {
            // The flags are read before the handlers are replayed because OnAutonomy and
            // SetFuelConsumption branch on them; reading them afterwards would use stale values.
            _sufficientSpeed = GetValue(DataBusKey.SufficientSpeed, false);
            _sufficientMeanSpeed = GetValue(DataBusKey.SufficientMeanSpeed, false);

            // state only toggles the logo images; each text field decides its own visibility from
            // the engine and key state.
            if (ObjectUtil.IsNotNull(_descriptor.BrandLogo))
            {
                var images = _descriptor.BrandLogo.GetComponentsInChildren<Image>();
                foreach (var image in images)
                {
                    SetActive(image, state);
                }
            }

            // Replays each handler with the current bus value, 0 when unset, so the panel matches
            // the bus without waiting for the next change; the float default keeps data.Value a
            // boxed float for the casts in the handlers.
            OnOdometer(new DataBusObject(DataBusKey.Odometer, GetValue(DataBusKey.Odometer, DEFAULT_ZERO)));
            OnAutonomy(new DataBusObject(DataBusKey.Autonomy, GetValue(DataBusKey.Autonomy, DEFAULT_ZERO)));
            OnDistanceTraveled(new DataBusObject(DataBusKey.DistanceTraveled, GetValue(DataBusKey.DistanceTraveled, DEFAULT_ZERO)));
            OnAverageVelocity(new DataBusObject(DataBusKey.AverageVelocity, GetValue(DataBusKey.AverageVelocity, DEFAULT_ZERO)));
            OnTimeTravelInSeconds(new DataBusObject(DataBusKey.TimeTravelInSeconds, GetValue(DataBusKey.TimeTravelInSeconds, DEFAULT_ZERO)));

            if (ObjectUtil.IsNotNull(_descriptor.CurrentFuelConsumptionText))
            {
                SetFuelConsumption();
            }
            if (ObjectUtil.IsNotNull(_descriptor.AverageFuelConsumptionText))
            {
                SetAverageFuelConsumption();
            }
        }


        private void SetTextValue(Text text, float value)
        {
            if (ObjectUtil.IsNull(text))
                return;
            // Text is shown while the engine runs, during the initial animation, or with the key
            // at 0; any other key state with the engine off blanks it, e.g. KeyState 1 with the
            // engine off.
            if (IsEngineRunning || IsInitialAnimation || (KeyState == 0 && !IsEngineRunning))
            {
                _driverDisplay.SetKilometersTextValue(text, value);
            }
            else
            {
                // Stops both fuel loops at once instead of leaving them to notice on their next
                // tick that the engine is off.
                CheckCoroutines();
                _driverDisplay.ShutOffDisplay(text);
            }
        }

        /// <summary>
        /// Same visibility rule as SetTextValue, but formats the value as a trip time.
        /// </summary>
        private void SetTimeTextValue(Text text, float value)
        {
            if (ObjectUtil.IsNull(text))
                return;
            if (IsEngineRunning || IsInitialAnimation || (KeyState == 0 && !IsEngineRunning))
            {
                _driverDisplay.SetTimeTextValue(text, value);
            }
            else
            {
                CheckCoroutines();
                _driverDisplay.ShutOffDisplay(text);
            }
        }

        private void OnOdometer(DataBusObject data)
        {
            float odometer = (float)data.Value;
            // 0.6214 is the kilometre-to-mile factor, e.g. 1000 becomes 621.4; SetTextValue skips
            // a null text field.
            if (_isUSA)
                odometer *= 0.6214f;
            SetTextValue(_descriptor.OdometerText,odometer);
        }

        private void OnAutonomy(DataBusObject data)
        {
            if (ObjectUtil.IsNull(_descriptor.AutonomyText))
                return;
            float autonomy = (float)data.Value;
            
            if (_sufficientMeanSpeed)
            {
                // Example: a raw 1200 exceeds 999 and shows empty text; a raw 800 under en-us
                // becomes 497.12 and is shown.
                if (autonomy > VISUAL_LIMIT_AUTONOMY)
                {
                    // The empty placeholder follows the same visibility rule as SetTextValue, but
                    // this branch stops no coroutines.
                    if (IsEngineRunning || IsInitialAnimation || (KeyState == 0 && !IsEngineRunning))
                        _driverDisplay.SetEmptyAutonomyText(_descriptor.AutonomyText);
                    else
                        _driverDisplay.ShutOffDisplay(_descriptor.AutonomyText);
                }
                else
                {
                    if (_isUSA)
                        autonomy *= 0.6214f;
                    SetTextValue(_descriptor.AutonomyText, autonomy);
                }

            }
            else
            {
                // Without sufficient mean speed the range is blanked even while the engine runs.
                _driverDisplay.ShutOffDisplay(_descriptor.AutonomyText);
            }
        }

        private void OnDistanceTraveled(DataBusObject data)
        {
            float distanceTraveled = (float)data.Value;
            if (_isUSA)
                distanceTraveled *= 0.6214f;
            SetTextValue(_descriptor.DistanceTraveledText, distanceTraveled);
        }

        private void OnAverageVelocity(DataBusObject data)
        {
            float velocity = (float)data.Value;
            // Average speed uses the same factor, e.g. 50 becomes 31.07.
            if (_isUSA)
                velocity *= 0.6214f;
            SetTextValue(_descriptor.AverageDistanceText, velocity);
        }

        private void OnTimeTravelInSeconds(DataBusObject data)
        {
            // Trip time is passed unscaled; the cast needs a boxed float.
            SetTimeTextValue(_descriptor.TimeTravelText, (float)data.Value);
        }

        IEnumerator<float> SetFuelCoroutine(float seconds)
        {
            // The loop writes at once and then once per period, and ends by itself when the engine
            // is off and no initial animation runs.
            while (IsEngineRunning || IsInitialAnimation)
            {
                var value = _fuelTank.Consumption;
                _driverDisplay.SetFuelTextValue(_descriptor.CurrentFuelConsumptionText, value, _isUSA);
                yield return CoroutineUtils.WaitForSeconds(seconds);
            }
        }

        void SetFuelConsumption()
        {
            if (IsEngineRunning || IsInitialAnimation)
            {
                // The running loop is stopped before a new one starts, so repeated calls leave a
                // single tracked loop writing current consumption.
                if (_sufficientSpeed)
                {
                    coroutineService.StopCoroutine(this, _fuelCoroutine);
                    _fuelCoroutine = coroutineService.StartCoroutine(this, SetFuelCoroutine(1.0f));
                }
                else
                {
                    // Below sufficient speed the live loop is stopped and the placeholder is
                    // written once.
                    coroutineService.StopCoroutine(this, _fuelCoroutine);
                    _driverDisplay.SetNoCheckFuelText(_descriptor.CurrentFuelConsumptionText);
                }
            }
            else
            {
                _driverDisplay.ShutOffDisplay(_descriptor.CurrentFuelConsumptionText);
            }
        }

        private void OnSufficientSpeed(DataBusObject data)
        {
            // Payloads that are not bool are ignored, leaving the flag and both fuel texts
            // unchanged.
            if (data.Value is bool)
            {
                _sufficientSpeed = (bool)data.Value;

                if (ObjectUtil.IsNotNull(_descriptor.CurrentFuelConsumptionText))
                {
                    SetFuelConsumption();
                }
                if (ObjectUtil.IsNotNull(_descriptor.AverageFuelConsumptionText))
                {
                    SetAverageFuelConsumption();
                }
            }
        }

        IEnumerator<float> SetAvgFuelCoroutine(float seconds)
        {
            while (IsEngineRunning || IsInitialAnimation)
            {
                // A mean of 0 or less shows the no-check text instead of a number.
                if (_fuelTank.MeanConsumption > 0.0f)
                {
                    float value = _fuelTank.MeanConsumption;
                    _driverDisplay.SetFuelTextValue(_descriptor.AverageFuelConsumptionText, value, _isUSA);
                }
                else
                {
                    _driverDisplay.SetNoCheckFuelText(_descriptor.AverageFuelConsumptionText);
                }
                yield return CoroutineUtils.WaitForSeconds(seconds);
            }
        }

        void SetAverageFuelConsumption()
        {
            // The average loop is restarted on every call regardless of sufficient speed, so each
            // speed-flag change writes a value at once and resets the 5-second cadence.
            if (IsEngineRunning || IsInitialAnimation)
            {
                coroutineService.StopCoroutine(this, _avgFuelCoroutine);
                _avgFuelCoroutine = coroutineService.StartCoroutine(this, SetAvgFuelCoroutine(5.0f));
            }
            else
            {
                _driverDisplay.ShutOffDisplay(_descriptor.AverageFuelConsumptionText);
            }
        }

        private void OnSufficientMeanSpeed(DataBusObject data)
        {
            if (data.Value is bool)
            {
                // Only stores the flag; the range text picks it up on the next Autonomy change or
                // display refresh.
                _sufficientMeanSpeed = (bool)data.Value;
            }
        }

        public void CheckCoroutines()
        {
            // StopAllCoroutines stops every coroutine this component runs through the service,
            // both fuel loops included, once either handle has been set.
            if (ObjectUtil.IsNotNull(_fuelCoroutine) || ObjectUtil.IsNotNull(_avgFuelCoroutine))
            {
                coroutineService.StopAllCoroutines(this);
                _fuelCoroutine = default(IEnumerator<float>);
            }
        }

        void OnDestroy()
        {
            // Stops all loops on destroy so none keeps reading the fuel tank or writing to the
            // texts afterwards.
            coroutineService.StopAllCoroutines(this);
        }
    }
}
