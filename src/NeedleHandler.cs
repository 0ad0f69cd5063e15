/*
 * Turns a reading into a needle angle in three steps: clamp it to the needle's value range,
 * interpolate between MinAngle and MaxAngle, then wrap the result to [-180, 180]. The constructor
 * used picks the source, and the other service stays null, so only the matching NeedleValueFor
 * overload can be called. SimulatedRotation eases toward the target until it is within 0.1 degree;
 * FollowValue, started by RegisterNeedleInBounds, eases every frame until the pivot is destroyed.
 */
using System;
using System.Collections.Generic;
using TellaDor.Services;
using TellaDor.Services.Telemetry;
using UnityEngine;

namespace TellaDor.HUD
{
    /// <summary>Turns a needle's pivot toward the angle of a value read from the data bus or the telemetry.</summary>
    public class NeedleHandler
    {
        private readonly IDataBusService _dataBusService;
        private readonly ITelemetryService _telemetryService;
        private readonly ICoroutineService _coroutineService;

        /// <summary>
        /// Lerp factor per second, scaled by Time.deltaTime: a value of 5 at 60 fps closes about 8%
        /// of the remaining gap each frame.
        /// </summary>
        public float NeedleVelocity { get; private set; }

        public NeedleHandler(float needleVelocity, IDataBusService dataBusService, ICoroutineService coroutineService)
        {
            NeedleVelocity = needleVelocity;
            _dataBusService = dataBusService;
            _coroutineService = coroutineService;
        }

        public NeedleHandler(float needleVelocity, ITelemetryService telemetryService, ICoroutineService coroutineService)
        {
            NeedleVelocity = needleVelocity;
            _telemetryService = telemetryService;
            _coroutineService = coroutineService;
        }

        public float NeedleValueFor(DataBusKey key)
        {
            return _dataBusService.Read<float>(key);
        }

        public float NeedleValueFor(TelemetryId id)
        {
            return _telemetryService.GetValue(id);
        }

        public float CalculateNeedleValue(AbstractHComponentDescriptor.Needle needle, Func<float> value)
        {
            // Example: a reading of 130 on a 0–120 needle is treated as 120.
            return Mathf.Clamp(value(), needle.MinValue, needle.MaxValue);
        }

        public float CalculateRotation(AbstractHComponentDescriptor.Needle needle, float value)
        {
            // Example: range 0–200 over angles 120 to -120 with value 50 gives ratio 0.25, so 120
            // + 0.25 × -240 = 60 degrees. MaxValue must differ from MinValue.
            float ratio = (value - needle.MinValue) / (needle.MaxValue - needle.MinValue);
            return needle.MinAngle + ratio * (needle.MaxAngle - needle.MinAngle);
        }

        /// <summary>
        /// Example: 350 becomes -10 and -190 becomes 170, so easing from 350 to 10 crosses 20
        /// degrees rather than 340.
        /// </summary>
        public float KeepAngleInBounds(float angle)
        {
            angle %= 360f;
            if (angle > 180f)
                angle -= 360f;
            else if (angle < -180f)
                angle += 360f;
            return angle;
        }

        public void SetRotation(Transform pivot, float angle)
        {
            // localEulerAngles returns a copy, so only writing the whole vector back changes the
            // pivot; X and Y keep their values.
            Vector3 angles = pivot.localEulerAngles;
            angles.z = angle;
            pivot.localEulerAngles = angles;
        }

        public IEnumerator<float> SimulatedRotation(AbstractHComponentDescriptor.Needle needle, Func<float> value)
        {
            float currentValue = KeepAngleInBounds(needle.Pivot.localEulerAngles.z);
            float destinationValue = KeepAngleInBounds(CalculateRotation(needle, CalculateNeedleValue(needle, value)));

            while (Math.Abs(destinationValue - currentValue) > 0.1f)
            {
                destinationValue = KeepAngleInBounds(CalculateRotation(needle, CalculateNeedleValue(needle, value)));

                yield return CoroutineUtils.WaitForTheNextFrame();

                // Mathf.Lerp clamps its factor to 1, so a large step snaps straight onto the
                // target.
                currentValue = KeepAngleInBounds(Mathf.Lerp(currentValue, destinationValue, NeedleVelocity * Time.deltaTime));
                SetRotation(needle.Pivot, currentValue);
            }
        }

        /// <summary>Keeps the needle on its value every frame for as long as its pivot lives.</summary>
        public void RegisterNeedleInBounds(AbstractHComponentDescriptor.Needle needle, Func<float> value)
        {
            _coroutineService.StartCoroutine(this, FollowValue(needle, value));
        }

        private IEnumerator<float> FollowValue(AbstractHComponentDescriptor.Needle needle, Func<float> value)
        {
            // A destroyed Transform converts to false, which ends the loop.
            while (needle.Pivot)
            {
                float currentValue = KeepAngleInBounds(needle.Pivot.localEulerAngles.z);
                float destinationValue = KeepAngleInBounds(CalculateRotation(needle, CalculateNeedleValue(needle, value)));

                // Moves before waiting, unlike SimulatedRotation, and never finishes while the
                // pivot exists.
                SetRotation(needle.Pivot, KeepAngleInBounds(Mathf.Lerp(currentValue, destinationValue, NeedleVelocity * Time.deltaTime)));

                yield return CoroutineUtils.WaitForTheNextFrame();
            }
        }
    }
}
