/*
 * Draws the drivetrain indicator sprites of one HDES_PP_Indicators: four wheel images, the 4H, 4L
 * and 2H transfer labels, Block2, and the lock-related Block1 and Differential. TransferPosition
 * and SetLock record the latest values even while the engine is off. With the engine running, a
 * transfer change starts a blink coroutine that calls SetTransfer, and every SetTransfer reapplies
 * the stored lock state. Visibility changes only through alpha, so the images stay enabled.
 */
using TellaDor.Services;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class PPIndicatorsHandler
    {
        private ICoroutineService _coroutineService;
        private HDES_PP_Indicators _descriptor;
        /// <summary>
        /// Set from outside; when true, SetLock keeps the Differential sprite lit whatever the lock
        /// state.
        /// </summary>
        public bool IsTransmissionBroken;
        private VehicleDynamics.TransferState _transferState;
        private bool _differentialLock;
        /// <summary>
        /// Blink coroutine for the latest transfer change, kept so a new change can stop it before
        /// restarting.
        /// </summary>
        private IEnumerator<float> _coroutine;

        public PPIndicatorsHandler(HDES_PP_Indicators descriptor, ICoroutineService coroutineService)
        {
            _descriptor = descriptor;
            _coroutineService = coroutineService;
        }

        public bool IsEngineRunning { get; set; }

        public void TransferPosition(VehicleDynamics.TransferState transferState)
        {
            _transferState = transferState;
            // The state is stored before this check, so a change made with the engine off appears
            // on the next SetTransfer(true) without blinking.
            if (!IsEngineRunning) return;

            if (_coroutine.IsNotNull())
                _coroutineService.StopCoroutine(this, _coroutine);

            _coroutine = _coroutineService.StartCoroutine(this, Co_Transfer());
        }

        private IEnumerator<float> Co_Transfer()
        {
            SetTransfer(true);
            // Pattern on, off, on, off, on, separated by four WaitForSeconds(1f) yields, so it
            // ends lit unless a newer change stops it.
            yield return CoroutineUtils.WaitForSeconds(1f);

            SetTransfer(false);
            yield return CoroutineUtils.WaitForSeconds(1f);

            SetTransfer(true);
            yield return CoroutineUtils.WaitForSeconds(1f);

            SetTransfer(false);
            yield return CoroutineUtils.WaitForSeconds(1f);

            SetTransfer(true);
        }

        public void SetTransfer(bool state)
        {
            if (state)
            {
                // FourH shows all wheels with 4H and TwoH shows only the rear wheels with 2H; any
                // other value, including an undefined cast number, draws the 4L layout with
                // Block2.
                if (_transferState == VehicleDynamics.TransferState.FourH)
                {
                    SetActive(_descriptor.WheelFL, true);
                    SetActive(_descriptor.WheelFR, true);
                    SetActive(_descriptor.WheelBL, true);
                    SetActive(_descriptor.WheelBR, true);
                    SetActive(_descriptor.Transfer4H, true);
                    SetActive(_descriptor.Transfer4L, false);
                    SetActive(_descriptor.Transfer2H, false);
                    SetActive(_descriptor.Block2, false);
                }
                else if (_transferState == VehicleDynamics.TransferState.TwoH)
                {
                    SetActive(_descriptor.WheelFL, false);
                    SetActive(_descriptor.WheelFR, false);
                    SetActive(_descriptor.WheelBL, true);
                    SetActive(_descriptor.WheelBR, true);
                    SetActive(_descriptor.Transfer4H, false);
                    SetActive(_descriptor.Transfer4L, false);
                    SetActive(_descriptor.Transfer2H, true);
                    SetActive(_descriptor.Block2, false);
                }
                else
                {
                    SetActive(_descriptor.WheelFL, true);
                    SetActive(_descriptor.WheelFR, true);
                    SetActive(_descriptor.WheelBL, true);
                    SetActive(_descriptor.WheelBR, true);
                    SetActive(_descriptor.Transfer4H, false);
                    SetActive(_descriptor.Transfer4L, true);
                    SetActive(_descriptor.Transfer2H, false);
                    SetActive(_descriptor.Block2, true);
                }
            }
            else
            {
                // The off branch hides all eight transfer sprites but not Block1 or Differential,
                // which SetLock decides below.
                SetActive(_descriptor.WheelFL, false);
                SetActive(_descriptor.WheelFR, false);
                SetActive(_descriptor.WheelBL, false);
                SetActive(_descriptor.WheelBR, false);
                SetActive(_descriptor.Transfer4H, false);
                SetActive(_descriptor.Transfer4L, false);
                SetActive(_descriptor.Transfer2H, false);
                SetActive(_descriptor.Block2, false);
            }

            // Reapplied on every call so a lock change recorded while the engine was off shows
            // once the layout is drawn with the engine running.
            SetLock(_differentialLock);
        }

        public void SetLock(bool differentialLock)
        {
            _differentialLock = differentialLock;
            // With the engine off only the value is stored, and Block1 and Differential keep their
            // current alpha.
            if (!IsEngineRunning) return;

            SetActive(_descriptor.Block1, _differentialLock);
            SetActive(_descriptor.Differential, IsTransmissionBroken || _differentialLock);
        }

        public void SetActive(Image sprite, bool set)
        {
            Color color = sprite.color;
            // Only alpha changes, to 1 or 0; the RGB channels are kept.
            color.a = set ? 1 : 0;
            sprite.color = color;
        }
    }
}
