/*
 * Animates a fuel needle and an engine temperature needle toward values computed through a shared
 * NeedleHandler, with one coroutine per needle. Each setter stops that needle's running coroutine
 * before starting a new one. It then picks one of two frame-by-frame easing loops according to a
 * per-vehicle HudData flag. Both loops recompute the target, wait one frame, move the angle part
 * of the way with Mathf.Lerp and stop once they are within 0.1 of the target.
 */
using System.Collections.Generic;
using UnityEngine;
using VehicleDatabase;

namespace TellaDor.HUD
{
    public class GasolineHandler
    {
        private HDES_TP_Gasoline _descriptor;
        private TellaDor.Services.ICoroutineService _coroutineService;
        private UserVehicleHelper _userVehicleHelper;
        private NeedleHandler _needleHandler;
        private IEnumerator<float> _engineTemperatureCoroutine;
        private IEnumerator<float> _fuelCoroutine;

        public GasolineHandler(HDES_TP_Gasoline descriptor, TellaDor.Services.ICoroutineService coroutineService, UserVehicleHelper userVehicleHelper, NeedleHandler needleHandler)
        {
            _descriptor = descriptor;
            _coroutineService = coroutineService;
            _userVehicleHelper = userVehicleHelper;
            _needleHandler = needleHandler;
        }

        /// <summary>
        /// Drives each needle that has a Pivot toward input 0. SetFuelNeedle and
        /// SetEngineTemperatureNeedle do not check the Pivot themselves, so this method does.
        /// </summary>
        internal void SetInitialValues()
        {
            if (ObjectUtil.IsNotNull(_descriptor.FuelNeedle.Pivot))
            {
                SetFuelNeedle(0f);
            }
            if (ObjectUtil.IsNotNull(_descriptor.EngineTemperatureNeedle.Pivot))
            {
                SetEngineTemperatureNeedle(0f);
            }
        }

        internal void SetEngineTemperatureNeedle(float value)
        {
            _coroutineService.StopCoroutine(this, _engineTemperatureCoroutine);
            // When keepHeatAngleInBounds is set, the loop that normalizes angles through
            // KeepAngleInBounds is used; otherwise the raw-angle loop runs.
            if (_userVehicleHelper.HudData.keepHeatAngleInBounds)
                _engineTemperatureCoroutine = _coroutineService.StartCoroutine(this, SimulatedRotation(_descriptor.EngineTemperatureNeedle, () => value));
            else
                _engineTemperatureCoroutine = _coroutineService.StartCoroutine(this, SimulatedReverseRotation(_descriptor.EngineTemperatureNeedle, () => value));
        }

        internal void SetFuelNeedle(float value)
        {
            _coroutineService.StopCoroutine(this, _fuelCoroutine);
            if (_userVehicleHelper.HudData.keepGasolineAngleInBounds)
                _fuelCoroutine = _coroutineService.StartCoroutine(this, SimulatedRotation(_descriptor.FuelNeedle, () => value));
            else
                _fuelCoroutine = _coroutineService.StartCoroutine(this, SimulatedReverseRotation(_descriptor.FuelNeedle, () => value));
        }

        /// <summary>
        /// Raw-angle variant: it starts from the pivot's localEulerAngles.z, which Unity reports in
        /// 0..360, and compares it unnormalized with the computed rotation.
        /// </summary>
        private IEnumerator<float> SimulatedReverseRotation(AbstractHComponentDescriptor.Needle needle, System.Func<float> value)
        {
            float currentValue = needle.Pivot.localEulerAngles.z;
            float destinationValue = _needleHandler.CalculateRotation(needle, _needleHandler.CalculateNeedleValue(needle, value));

            // If the start is already within 0.1 of the target, the loop body never runs and
            // SetRotation is never called.
            while (System.Math.Abs(destinationValue - currentValue) > 0.1f)
            {
                destinationValue = _needleHandler.CalculateRotation(needle, _needleHandler.CalculateNeedleValue(needle, value));

                yield return TellaDor.Services.CoroutineUtils.WaitForTheNextFrame();

                // Lerp with t = NeedleVelocity × deltaTime closes that fraction of the remaining
                // gap each frame; with t = 0.1, a gap of 40 shrinks to 36 and then to 32.4.
                // Mathf.Lerp clamps t to 1, so a long frame jumps straight to the target.
                currentValue = Mathf.Lerp(currentValue, destinationValue, _needleHandler.NeedleVelocity * Time.deltaTime);

                _needleHandler.SetRotation(needle.Pivot, currentValue);
            }
        }

        /// <summary>
        /// Bounded variant: the start angle, the target and every interpolated angle all pass
        /// through KeepAngleInBounds, so the 0.1 comparison and the Lerp work in that single range.
        /// </summary>
        private IEnumerator<float> SimulatedRotation(AbstractHComponentDescriptor.Needle needle, System.Func<float> value)
        {
            float currentValue = _needleHandler.KeepAngleInBounds(needle.Pivot.localEulerAngles.z);
            float destinationValue = _needleHandler.CalculateRotation(needle, _needleHandler.CalculateNeedleValue(needle, value));

            while (System.Math.Abs(destinationValue - currentValue) > 0.1f)
            {
                destinationValue = _needleHandler.KeepAngleInBounds(_needleHandler.CalculateRotation(needle, _needleHandler.CalculateNeedleValue(needle, value)));

                yield return TellaDor.Services.CoroutineUtils.WaitForTheNextFrame();

                currentValue = _needleHandler.KeepAngleInBounds(Mathf.Lerp(currentValue, destinationValue, _needleHandler.NeedleVelocity * Time.deltaTime));

                _needleHandler.SetRotation(needle.Pivot, currentValue);
            }
        }
    }
}
