/*
 * Databus panel that shows the fill rate as lit images through GasolineByImageHandler. It
 * subscribes to FillRate only when the descriptor has images, and it updates them live while the
 * engine runs with the key at 0 or above. It handles key and engine changes itself instead of
 * through the base class.
 */
using UnityEngine;
using UnityEngine.UI;
using VehicleDatabase;

namespace TellaDor.HUD
{
    public class HCOM_GasolineByImageHandler : GenericPanelHandler
    {
        private HDES_GP_GasolineByImage _descriptor;
        private GasolineByImageHandler _gasolineByImageHandler;

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            _descriptor = (HDES_GP_GasolineByImage)descriptor;
            base.InitializeComponent(screen, descriptor);

            _gasolineByImageHandler = new GasolineByImageHandler(_descriptor, _descriptor.gasolineImages.totalImages);

            Initialized = true;
        }

        /// <summary>
        /// Runs after the base's own initial values and dims all images.
        /// </summary>
        protected override void SetInitialValues()
        {
            base.SetInitialValues();

            _gasolineByImageHandler.SetInitialValues();
        }

        protected override void SubscribeToBus()
        {
            base.SubscribeToBus();

            if (_descriptor.gasolineImages.totalImages.Length > 0)
                databus.SubscribeOnChangeValue(DataBusKey.FillRate, OnFillRate);
        }

        protected override void UnsubscribeToBus()
        {
            base.UnsubscribeToBus();

            if (_descriptor.gasolineImages.totalImages.Length > 0)
                databus.UnsubscribeOnChangeValue(DataBusKey.FillRate, OnFillRate);
        }

        private void OnFillRate(DataBusObject obj)
        {
            if (_descriptor.gasolineImages.totalImages.Length == 0) return;

            // Live updates need both a running engine and a key of 0 or above. NeedleValueFor
            // supplies the value that the handler multiplies by the image count.
            if (IsEngineRunning && KeyState >= 0)
            {
                var value = NeedleValueFor(DataBusKey.FillRate);

                _gasolineByImageHandler.SetGasolineQuantity(value);
            }
        }

        protected override void OnIgnitionKey(DataBusObject dataBusObject)
        {
            KeyState = (int)dataBusObject.Value;

            // A key of 0 or above refreshes the images even with the engine off. Key -1 dims them
            // all, and lower values change nothing.
            if (KeyState >= 0)
            {
                var value = NeedleValueFor(DataBusKey.FillRate);

                _gasolineByImageHandler.SetGasolineQuantity(value);
            }
            else if (KeyState == -1)
            {
                _gasolineByImageHandler.SetInitialValues();
            }
        }

        protected override void OnEngineRunning(DataBusObject dataBusObject)
        {
            IsEngineRunning = (bool)dataBusObject.Value;

            // An engine start replays the current ignition key (default 0) to refresh the images;
            // a stop changes nothing.
            if (IsEngineRunning)
                OnIgnitionKey(new DataBusObject(DataBusKey.IgnitionKey, GetValue<int>(DataBusKey.IgnitionKey, 0)));
        }
        
    }
}
