/*
 * Drives the same driver-information panel as the data-bus component, but fed by polling a
 * telemetry service. Each Update calls CheckValues, which reads every value, compares it with the
 * last value cached and calls the matching handler only on a change. Handlers format odometer,
 * range, trip distance, average speed and trip time into text fields, scaled by 0.6214 under
 * en-us. Current and average fuel consumption are refreshed by coroutines that read telemetry
 * every 1 and 5 seconds while the engine runs or the initial animation plays. Blanking a text
 * because the key is in a non-zero state with the engine off stops all of this component's
 * coroutines.
 */
using System.Collections.Generic;
using TellaDor.Configuration;
using TellaDor.Core.UI;
using TellaDor.Services;
using TellaDor.Services.Telemetry;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace TellaDor.HUD
{
    public class HCOM_PI_DriverDisplay : GenericPanelHandlerPI
    {
        private HDES_TP_DriverDisplay _descriptor;
        private DriverDisplay _driverDisplay;

        /// <summary>
        /// Last values seen by CheckValues; they start at 0, so a telemetry value of exactly 0
        /// triggers no handler until it first changes.
        /// </summary>
        private float _odometer;
        private float _autonomy;
        private float _distanceTraveled;
        private float _averageVelocity;
        private float _timeTravelInSeconds;
        /// <summary>
        /// Flags converted from telemetry floats, where any non-zero reading counts as true.
        /// </summary>
        private bool _sufficientMeanSpeed;
        private bool _sufficientSpeed;

        private IEnumerator<float> _fuelCoroutine;
        private IEnumerator<float> _avgFuelCoroutine;
        /// <summary>
        /// A raw range above this shows empty text; it is compared before unit conversion.
        /// </summary>
        const float VISUAL_LIMIT_AUTONOMY = 999.0f;
        const float DEFAULT_ZERO = 0.0f;
        [Inject] private IConfiguration _configuration;
        /// <summary>
        /// Set at init only when the language equals en-us ignoring case; it drives the 0.6214
        /// scaling and the fuel formatter's unit flag.
        /// </summary>
        private bool _isUSA = false;
        /// <summary>
        /// No fuel tank is fetched here: both fuel figures come from telemetry.
        /// </summary>
        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            _descriptor = (HDES_TP_DriverDisplay)descriptor;
            _driverDisplay = new DriverDisplay();
            base.InitializeComponent(screen, descriptor);

            _configuration.TryGetValue("Configuration_Language", out string language);
            if (language != null && language.ToLower().Equals("en-us"))
                _isUSA = true;

            Initialized = true;
        }

        protected override void DisplayIndicators(bool state)
        {
            SetDatabusValues(state);
        }

        protected override void ForceDisplayIndicators(bool state)
        {
            // During the initial animation, when a logo exists, only the logo images toggle and no
            // text is refreshed.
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
            // The speed flags are not re-read here; the values last stored by CheckValues decide
            // range and fuel display.
            if (ObjectUtil.IsNotNull(_descriptor.BrandLogo))
            {
                var images = _descriptor.BrandLogo.GetComponentsInChildren<Image>();
                foreach (var image in images)
                {
                    SetActive(image, state);
                }
            }

            // Replays each handler from current telemetry, 0 when missing, so the panel fills at
            // once instead of waiting for CheckValues to see a change; the cached fields are left
            // as they are.
            OnOdometer(GetValue(TelemetryId.Odometer, DEFAULT_ZERO));
            OnAutonomy(GetValue(TelemetryId.Autonomy, DEFAULT_ZERO));
            OnDistanceTraveled(GetValue(TelemetryId.DistanceTraveled, DEFAULT_ZERO));
            OnAverageVelocity(GetValue(TelemetryId.AverageVelocity, DEFAULT_ZERO));
            OnTimeTravelInSeconds(GetValue(TelemetryId.TimeTravelInSeconds, DEFAULT_ZERO));
            // Both fuel setters return early on a null text field, so they are called
            // unconditionally.
            SetFuelConsumption();
            SetAverageFuelConsumption();
        }


        private void SetTextValue(Text text, float value)
        {
            if (ObjectUtil.IsNull(text))
                return;
            // Text is shown while the engine runs, during the initial animation, or with the key
            // at 0; any other key state with the engine off blanks it.
            if (IsEngineRunning || IsInitialAnimation || (KeyState == 0 && !IsEngineRunning))
            {
                _driverDisplay.SetKilometersTextValue(text, value);
            }
            else
            {
                // Stops both fuel loops at once rather than waiting for them to see the engine is
                // off.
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

        private void OnOdometer(float data)
        {
            float odometer = data;
            // Kilometre-to-mile factor, e.g. 1000 becomes 621.4.
            if (_isUSA)
                odometer *= 0.6214f;
            if (ObjectUtil.IsNotNull(_descriptor.OdometerText))
                SetTextValue(_descriptor.OdometerText, odometer);
        }

        private void OnAutonomy(float autonomy)
        {
            if (ObjectUtil.IsNull(_descriptor.AutonomyText))
                return;

            if (_sufficientMeanSpeed)
            {
                // Example: 1200 exceeds 999 and shows empty text; 800 under en-us becomes 497.12
                // and is shown.
                if (autonomy > VISUAL_LIMIT_AUTONOMY)
                {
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

        private void OnDistanceTraveled(float data)
        {
            float distanceTraveled = data;
            if (_isUSA)
                distanceTraveled *= 0.6214f;
            if (ObjectUtil.IsNotNull(_descriptor.DistanceTraveledText))
                SetTextValue(_descriptor.DistanceTraveledText, distanceTraveled);
        }

        private void OnAverageVelocity(float data)
        {
            float velocity = data;
            // Same factor for speed, e.g. 50 becomes 31.07.
            if (_isUSA)
                velocity *= 0.6214f;
            if (ObjectUtil.IsNotNull(_descriptor.AverageDistanceText))
                SetTextValue(_descriptor.AverageDistanceText, velocity);
        }

        private void OnTimeTravelInSeconds(float data)
        {
            if (ObjectUtil.IsNotNull(_descriptor.TimeTravelText))
                SetTimeTextValue(_descriptor.TimeTravelText, data);
        }

        IEnumerator<float> SetFuelCoroutine(float seconds)
        {
            // The loop writes at once and then once per period, and ends by itself when the engine
            // stops and no initial animation runs.
            while (IsEngineRunning || IsInitialAnimation)
            {
                // Reads telemetry afresh on each tick, 0 when there is no value.
                float consumption = GetValue(TelemetryId.FuelConsumption, DEFAULT_ZERO);

                _driverDisplay.SetFuelTextValue(_descriptor.CurrentFuelConsumptionText, consumption, _isUSA);
                yield return CoroutineUtils.WaitForSeconds(seconds);
            }
        }

        void SetFuelConsumption()
        {
            if (ObjectUtil.IsNull(_descriptor.CurrentFuelConsumptionText))
                return;
            if (IsEngineRunning || IsInitialAnimation)
            {
                // The running loop is stopped before a new one starts, so only one tracked loop
                // writes current consumption.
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

        private void OnSufficientSpeed(bool data)
        {
            // Stored before the setters run because SetFuelConsumption branches on it; CheckValues
            // also compares its next reading against this field.
            _sufficientSpeed = data;

            if (ObjectUtil.IsNotNull(_descriptor.CurrentFuelConsumptionText))
            {
                SetFuelConsumption();
            }
            if (ObjectUtil.IsNotNull(_descriptor.AverageFuelConsumptionText))
            {
                SetAverageFuelConsumption();
            }
        }

        IEnumerator<float> SetAvgFuelCoroutine(float seconds)
        {
            while (IsEngineRunning || IsInitialAnimation)
            {
                // A zero or negative average shows the no-check text; otherwise the value is read
                // a second time for display.
                if (GetValue(TelemetryId.AverageFuelConsumption, DEFAULT_ZERO) > DEFAULT_ZERO)
                {
                    float avgConsumption = GetValue(TelemetryId.AverageFuelConsumption, DEFAULT_ZERO);
                    _driverDisplay.SetFuelTextValue(_descriptor.AverageFuelConsumptionText, avgConsumption, _isUSA);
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
            if (ObjectUtil.IsNull(_descriptor.AverageFuelConsumptionText))
                return;
            if (IsEngineRunning || IsInitialAnimation)
            {
                // Restarted on every call regardless of sufficient speed, so each speed-flag
                // change writes at once and resets the 5-second cadence.
                coroutineService.StopCoroutine(this, _avgFuelCoroutine);
                _avgFuelCoroutine = coroutineService.StartCoroutine(this, SetAvgFuelCoroutine(5.0f));
            }
            else
            {
                _driverDisplay.ShutOffDisplay(_descriptor.AverageFuelConsumptionText);
            }
        }

        private void OnSufficientMeanSpeed(bool data)
        {
            // Only stores the flag; the range picks it up on the next Autonomy change or display
            // refresh.
            _sufficientMeanSpeed = data;
        }

        public void CheckCoroutines()
        {
            // StopAllCoroutines stops every coroutine this component runs through the service,
            // once either handle has been set.
            if (ObjectUtil.IsNotNull(_fuelCoroutine) || ObjectUtil.IsNotNull(_avgFuelCoroutine))
            {
                coroutineService.StopAllCoroutines(this);
                _fuelCoroutine = default(IEnumerator<float>);
            }
        }

        void CheckValues()
        {
            // Values missing from telemetry are skipped and keep their cache, and exact float
            // comparison means any change, however small, redraws. Range is handled before the
            // mean-speed flag, so a flag flip in the same frame reaches the range text only at its
            // next change.
            if (_telemetryService.TryGetValue(TelemetryId.Odometer, out float odometer))
            {
                if (odometer != _odometer)
                {
                    _odometer = odometer;
                    OnOdometer(odometer);
                }
            }

            if (_telemetryService.TryGetValue(TelemetryId.Autonomy, out float autonomy))
            {
                if (autonomy != _autonomy)
                {
                    _autonomy = autonomy;
                    OnAutonomy(autonomy);
                }
            }

            if (_telemetryService.TryGetValue(TelemetryId.DistanceTraveled, out float distanceTraveled))
            {
                if (distanceTraveled != _distanceTraveled)
                {
                    _distanceTraveled = distanceTraveled;
                    OnDistanceTraveled(distanceTraveled);
                }
            }

            if (_telemetryService.TryGetValue(TelemetryId.AverageVelocity, out float averageVelocity))
            {
                if (averageVelocity != _averageVelocity)
                {
                    _averageVelocity = averageVelocity;
                    OnAverageVelocity(averageVelocity);
                }
            }

            if (_telemetryService.TryGetValue(TelemetryId.TimeTravelInSeconds, out float timeTravelInSeconds))
            {
                if (timeTravelInSeconds != _timeTravelInSeconds)
                {
                    _timeTravelInSeconds = timeTravelInSeconds;
                    OnTimeTravelInSeconds(timeTravelInSeconds);
                }
            }

            if (_telemetryService.TryGetValue(TelemetryId.SufficientSpeed, out float sufficientSpeed))
            {
                // The reading is compared with the stored flag, which OnSufficientSpeed updates,
                // so the handler runs once per flip rather than every frame.
                bool value = sufficientSpeed != 0.0f;
                if (value != _sufficientSpeed)
                {
                    OnSufficientSpeed(value);
                }
            }

            if (_telemetryService.TryGetValue(TelemetryId.SufficientMeanSpeed, out float sufficientMeanSpeed))
            {
                bool value = sufficientMeanSpeed != 0.0f;
                if (value != _sufficientMeanSpeed)
                {
                    OnSufficientMeanSpeed(value);
                }
            }

        }

        protected override void Update()
        {
            // Polls every frame after the base update, so text follows telemetry changes within
            // one frame.
            base.Update();
            CheckValues();
        }
    }
}
