/*
 * Drives three decorative dashboard needles (ammeter, brake pressure and diesel exhaust) whose
 * targets are fixed fractions of each needle's range, not measured values. Every move stops that
 * needle's current coroutine and starts a new NeedleHandler.SimulatedRotation toward the value
 * returned by a lambda, so each needle keeps one coroutine field that is replaced on every move.
 * InitialState must run before IndicatorsAnimation, because it computes the ammeter and exhaust
 * resting values that the key-on branch uses; until then those stay 0. Needles whose Pivot is null
 * are skipped in every method.
 */
using System.Collections.Generic;
using TellaDor.Services;
using TellaDor.Services.Telemetry;
using UnityEngine;
using Zenject;

namespace TellaDor.HUD
{
    public class FakeNeedles
    {
        private readonly HDES_TP_FakeNeedles _descriptor;
        protected IInputService _inputService;
        protected ICoroutineService _coroutineService;
        /// <summary>
        /// One animation handle per needle; each is passed to StopCoroutine before it is replaced,
        /// so a needle's old target does not keep running.
        /// </summary>
        private IEnumerator<float> _ammeterCoroutine;
        private IEnumerator<float> _brakePressureCoroutine;
        private IEnumerator<float> _dieselExhaustCoroutine;

        /// <summary>
        /// Cached by InitialState at 50% of the ammeter range and 85% of the exhaust range; they
        /// stay 0 until InitialState runs with that needle's Pivot set.
        /// </summary>
        private float AmmeterMidValue = 0;
        private float DieselExhaustMidValue = 0;

        public FakeNeedles(HDES_TP_FakeNeedles descriptor, IInputService inputService, ICoroutineService coroutineService)
        {
            _descriptor = descriptor;
            _inputService = inputService;
            _coroutineService = coroutineService;
        }
        
        /// <summary>
        /// Sends every present needle toward the value 0 and caches the two mid values.
        /// IndicatorsAnimation also calls this as its reset when the key reaches -1.
        /// </summary>
        internal void InitialState(NeedleHandler needleHandler)
        {
            if (ObjectUtil.IsNotNull(_descriptor.AmmeterNeedle.Pivot))
            {
                _coroutineService.StopCoroutine(this, _ammeterCoroutine);
                _ammeterCoroutine = _coroutineService.StartCoroutine(this, needleHandler.SimulatedRotation(_descriptor.AmmeterNeedle, () => 0));

                // Example: MinValue 0 and MaxValue 200 give a cached 100.
                AmmeterMidValue = CalculatePercentageValue(_descriptor.AmmeterNeedle, 50);
            }
            if (ObjectUtil.IsNotNull(_descriptor.BrakePressureNeedle.Pivot))
            {
                _coroutineService.StopCoroutine(this, _brakePressureCoroutine);
                _brakePressureCoroutine = _coroutineService.StartCoroutine(this, needleHandler.SimulatedRotation(_descriptor.BrakePressureNeedle, () => 0));
            }
            if (ObjectUtil.IsNotNull(_descriptor.DieselExhaustNeedle.Pivot))
            {
                _coroutineService.StopCoroutine(this, _dieselExhaustCoroutine);
                _dieselExhaustCoroutine = _coroutineService.StartCoroutine(this, needleHandler.SimulatedRotation(_descriptor.DieselExhaustNeedle, () => 0));

                DieselExhaustMidValue = CalculatePercentageValue(_descriptor.DieselExhaustNeedle, 85);
            }
        }

        /// <summary>
        /// While the engine runs, maps a brake input into 5%..75% of the needle range. With the
        /// engine off, it parks the needle at 5%.
        /// </summary>
        internal void SetBrakeNeedle(float value, bool isEngineRunning, NeedleHandler needleHandler)
        {
            if (ObjectUtil.IsNotNull(_descriptor.BrakePressureNeedle.Pivot) && isEngineRunning)
            {
                AbstractHComponentDescriptor.Needle needle = _descriptor.BrakePressureNeedle;

                float max = CalculatePercentageValue(needle, 75);

                float min = CalculatePercentageValue(needle, 5);

                // Linear map: with MinValue 0 and MaxValue 100, min is 5 and max is 75, so an
                // input of 0.5 becomes 0.5*70+5 = 40. An input of 0 gives 5 and an input of 1
                // gives 75.
                value = value * (max - min) + min;
                
                _coroutineService.StopCoroutine(this, _brakePressureCoroutine);
                // The lambda captures this scaled value, so the target stays fixed for the whole
                // animation.
                _brakePressureCoroutine = _coroutineService.StartCoroutine(this, needleHandler.SimulatedRotation(_descriptor.BrakePressureNeedle, () => value));

                // Returns so that the engine-off branch below is not also evaluated.
                return;
            }
            if (ObjectUtil.IsNotNull(_descriptor.BrakePressureNeedle.Pivot) && !isEngineRunning)
            {
                _coroutineService.StopCoroutine(this, _brakePressureCoroutine);
                _brakePressureCoroutine = _coroutineService.StartCoroutine(this, needleHandler.SimulatedRotation(_descriptor.BrakePressureNeedle, () => CalculatePercentageValue(_descriptor.BrakePressureNeedle, 5)));
            }
        }

        /// <summary>
        /// Chooses targets by key state. Above 0, the ammeter and exhaust go to their cached mid
        /// values and the brake goes to 5%. Key 0 with the engine off moves only the ammeter, to
        /// 33%. Key -1 resets through InitialState. Key 0 with the engine running, or any key below
        /// -1, leaves the needles where they are.
        /// </summary>
        internal void IndicatorsAnimation(int keyState, bool isEngineRunning, NeedleHandler needleHandler)
        {
            if (keyState > 0)
            {
                if (ObjectUtil.IsNotNull(_descriptor.AmmeterNeedle.Pivot))
                {
                    _coroutineService.StopCoroutine(this, _ammeterCoroutine);
                    _ammeterCoroutine = _coroutineService.StartCoroutine(this, needleHandler.SimulatedRotation(_descriptor.AmmeterNeedle, () => AmmeterMidValue));
                }
                if (ObjectUtil.IsNotNull(_descriptor.BrakePressureNeedle.Pivot))
                {
                    _coroutineService.StopCoroutine(this, _brakePressureCoroutine);
                    _brakePressureCoroutine = _coroutineService.StartCoroutine(this, needleHandler.SimulatedRotation(_descriptor.BrakePressureNeedle, () => CalculatePercentageValue(_descriptor.BrakePressureNeedle, 5)));
                }
                if (ObjectUtil.IsNotNull(_descriptor.DieselExhaustNeedle.Pivot))
                {
                    _coroutineService.StopCoroutine(this, _dieselExhaustCoroutine);
                    _dieselExhaustCoroutine = _coroutineService.StartCoroutine(this, needleHandler.SimulatedRotation(_descriptor.DieselExhaustNeedle, () => DieselExhaustMidValue));
                }
            }
            else if(keyState == 0 && !isEngineRunning)
            {
                if (ObjectUtil.IsNotNull(_descriptor.AmmeterNeedle.Pivot))
                {
                    _coroutineService.StopCoroutine(this, _ammeterCoroutine);
                    _ammeterCoroutine = _coroutineService.StartCoroutine(this, needleHandler.SimulatedRotation(_descriptor.AmmeterNeedle, () => CalculatePercentageValue(_descriptor.AmmeterNeedle, 33)));
                }
            }
            else if (keyState == -1)
            {
                InitialState(needleHandler);
            }
        }

        /// <summary>
        /// Returns MinValue plus percentage hundredths of the range, since dividing by 1/(p/100) is
        /// the same as multiplying by p/100. Example: MinValue 20, MaxValue 120 and 33 give 20 + 33
        /// = 53. A percentage of 0 returns MinValue before 1/0 is formed.
        /// </summary>
        private float CalculatePercentageValue(AbstractHComponentDescriptor.Needle needle, float percentage)
        {
            if (percentage == 0)
                return needle.MinValue;

            float fim = (needle.MaxValue - needle.MinValue) / (1 / (percentage/100));

            return fim + needle.MinValue;
        }
    }
}
