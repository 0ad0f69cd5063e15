/*
 * Drives the main and secondary air-pressure needles of an HDES_TP_AirPressure. It runs one
 * NeedleHandler.SimulatedRotation coroutine per needle through the shared ICoroutineService. Both
 * methods stop a needle's previous coroutine before starting its replacement, so each field tracks
 * at most one animation per needle. SetInitialValues aims both needles at 0, and
 * SetAirPressureNeedles aims them at a pressure plus a per-needle offset. A needle whose Pivot is
 * null is skipped.
 */
using System.Collections.Generic;
using TellaDor.Services;

namespace TellaDor.HUD
{
    public class AirPressure
    {
        private HDES_TP_AirPressure _descriptor;
        protected ICoroutineService _coroutineService;
        /// <summary>
        /// Handle of the running main-needle animation, kept so the next call can stop it before
        /// starting another; the secondary field works the same way for its needle.
        /// </summary>
        private IEnumerator<float> _mainNeedleCoroutine;
        private IEnumerator<float> _secondaryNeedleCoroutine;

        public AirPressure(HDES_TP_AirPressure descriptor, ICoroutineService coroutineService)
        {
            _descriptor = descriptor;
            _coroutineService = coroutineService;
        }

        internal void SetInitialValues(NeedleHandler needleHandler)
        {
            if (_descriptor.AirPressureMainNeedle.Pivot.IsNotNull())
            {
                _coroutineService.StopCoroutine(this, _mainNeedleCoroutine);
                // The initial target is a flat 0 with no offset applied.
                _mainNeedleCoroutine = _coroutineService.StartCoroutine(this, needleHandler.SimulatedRotation(_descriptor.AirPressureMainNeedle, () => { return 0; }));
            }

            if (_descriptor.AirPressureSecondaryNeedle.Pivot.IsNotNull())
            {
                _coroutineService.StopCoroutine(this, _secondaryNeedleCoroutine);
                _secondaryNeedleCoroutine = _coroutineService.StartCoroutine(this, needleHandler.SimulatedRotation(_descriptor.AirPressureSecondaryNeedle, () => { return 0; }));
            }
        }

        internal void SetAirPressureNeedles(NeedleHandler needleHandler, float value)
        {
            if (_descriptor.AirPressureMainNeedle.Pivot.IsNotNull())
            {
                _coroutineService.StopCoroutine(this, _mainNeedleCoroutine);
                // The lambda captures value, so each animation keeps a fixed target; e.g. value 30
                // with MainNeedleOffset 2 aims the main needle at 32.
                _mainNeedleCoroutine = _coroutineService.StartCoroutine(this, needleHandler.SimulatedRotation(_descriptor.AirPressureMainNeedle, () => { return value + _descriptor.MainNeedleOffset; }));
            }

            if (_descriptor.AirPressureSecondaryNeedle.Pivot.IsNotNull())
            {
                _coroutineService.StopCoroutine(this, _secondaryNeedleCoroutine);
                _secondaryNeedleCoroutine = _coroutineService.StartCoroutine(this, needleHandler.SimulatedRotation(_descriptor.AirPressureSecondaryNeedle, () => { return value + _descriptor.SecondaryNeedleOffset; }));
            }
        }
    }
}
