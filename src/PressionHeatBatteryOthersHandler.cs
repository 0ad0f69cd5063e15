/*
 * Animates the heat and pressure needles and shows or hides oil and battery level images for a
 * needle-based panel. Each new needle target first stops that needle's previous coroutine, then
 * starts a new one on the shared coroutine service. So at most one animation per needle runs at a
 * time. The coroutine eases the pivot's z rotation toward the angle NeedleHandler computes for the
 * value and ends once it is within 0.1 of it. The vehicle's HUD data decides whether the heat
 * needle keeps its angles in bounds.
 */
using System;
using System.Collections.Generic;
using TellaDor.Services;
using UnityEngine;
using UnityEngine.UI;
using VehicleDatabase;

namespace TellaDor.HUD
{
    public class PressionHeatBatteryOthersHandler
    {
        private HDES_TP_PressionHeatBatteryOthers _descriptor;
        private ICoroutineService _coroutineService;
        private UserVehicleHelper _userVehicleHelper;
        private NeedleHandler _needleHandler;
        /// <summary>
        /// Handles of the running coroutines, kept so that the next target can stop the current
        /// animation.
        /// </summary>
        private IEnumerator<float> _heatCoroutine;
        private IEnumerator<float> _barCoroutine;

        public PressionHeatBatteryOthersHandler(HDES_TP_PressionHeatBatteryOthers descriptor,
            ICoroutineService coroutineService, UserVehicleHelper userVehicleHelper, NeedleHandler needleHandler)
        {
            _descriptor = descriptor;
            _coroutineService = coroutineService;
            _userVehicleHelper = userVehicleHelper;
            _needleHandler = needleHandler;
        }

        internal void SetInitialValues()
        {
            if (_descriptor.HeatNeedle.Pivot.IsNotNull())
            {
                SetHeatNeedle(0.0f);
            }

            if (_descriptor.BarNeedle.Pivot.IsNotNull())
            {
                SetBarNeedle(0.0f);
            }
        }

        internal void SetHeatNeedle(float value)
        {
            _coroutineService.StopCoroutine(this, _heatCoroutine);
            // When keepHeatAngleInBounds is false, the heat needle uses the unbounded animation,
            // which works on the raw euler angle.
            if (_userVehicleHelper.HudData.keepHeatAngleInBounds)
            {
                _heatCoroutine = _coroutineService.StartCoroutine(this, SimulatedRotation(_descriptor.HeatNeedle, () => value));
            }
            else
            {
                _heatCoroutine = _coroutineService.StartCoroutine(this, SimulatedReverseRotation(_descriptor.HeatNeedle, () => value));
            }
        }

        internal void SetBarNeedle(float value)
        {
            _coroutineService.StopCoroutine(this, _barCoroutine);
            _barCoroutine = _coroutineService.StartCoroutine(this, SimulatedRotation(_descriptor.BarNeedle, () => value));
        }

        /// <summary>
        /// The logo shows for any positive value, and image k shows for a value above k: with 3,
        /// indices 0 to 2 show and the rest are hidden.
        /// </summary>
        internal void SetLevels(Image logo, Image[] levels, int value)
        {
            if (logo.IsNotNull())
            {
                SetActive(logo, value > 0);
            }

            for (int k = 0; k < levels.Length; k++)
            {
                SetActive(levels[k], value > k);
            }
        }

        internal void OnOilLevel(int value)
        {
            SetLevels(_descriptor.OilOkLogo, _descriptor.OilOKLevel, value);
        }

        internal void OnBatteryLevel(int value)
        {
            SetLevels(_descriptor.BatteryOkLogo, _descriptor.BatteryOkLevel, value);
        }

        private IEnumerator<float> SimulatedReverseRotation(AbstractHComponentDescriptor.Needle needle,
            Func<float> value)
        {
            float currentValue = needle.Pivot.localEulerAngles.z;
            float destinationValue =
                _needleHandler.CalculateRotation(needle, _needleHandler.CalculateNeedleValue(needle, value));

            // The destination is computed again every frame through NeedleHandler, and the first
            // move happens only after one frame has passed.
            while (Math.Abs(destinationValue - currentValue) > 0.1f)
            {
                destinationValue =
                    _needleHandler.CalculateRotation(needle, _needleHandler.CalculateNeedleValue(needle, value));

                yield return CoroutineUtils.WaitForTheNextFrame();

                // Each frame, Lerp covers the fraction NeedleVelocity times deltaTime of the
                // remaining gap. With a factor of 0.1, going from 0 toward 90, the first step
                // lands at 9, so the needle slows as it nears the target.
                currentValue = Mathf.Lerp(currentValue, destinationValue,
                    _needleHandler.NeedleVelocity * Time.deltaTime);

                _needleHandler.SetRotation(needle.Pivot, currentValue);
            }
        }

        private IEnumerator<float> SimulatedRotation(AbstractHComponentDescriptor.Needle needle, Func<float> value)
        {
            // The current angle, the destination and every step pass through KeepAngleInBounds, so
            // they are in the same angle range before they are compared.
            float currentValue = _needleHandler.KeepAngleInBounds(needle.Pivot.localEulerAngles.z);
            float destinationValue =
                _needleHandler.CalculateRotation(needle, _needleHandler.CalculateNeedleValue(needle, value));

            while (Math.Abs(destinationValue - currentValue) > 0.1f)
            {
                destinationValue = _needleHandler.KeepAngleInBounds(
                    _needleHandler.CalculateRotation(needle, _needleHandler.CalculateNeedleValue(needle, value)));

                yield return CoroutineUtils.WaitForTheNextFrame();

                currentValue = _needleHandler.KeepAngleInBounds(Mathf.Lerp(currentValue, destinationValue,
                    _needleHandler.NeedleVelocity * Time.deltaTime));
                _needleHandler.SetRotation(needle.Pivot, currentValue);
            }
        }

        public void SetActive(Image sprite, bool set)
        {
            var color = sprite.color;
            color.a = set ? 1.0f : 0.0f;
            sprite.color = color;
        }
    }
}
