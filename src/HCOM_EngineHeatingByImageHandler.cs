/*
 * Lights one image in a row according to engine temperature: the plain handler class greys every
 * image and turns a single one white at an index scaled from a 0 to 150 range, and the panel
 * component feeds it temperatures from the data bus. Temperature changes are applied only while
 * the engine runs and the key state is non-negative. Ignition changes redraw from the current
 * needle value or, at key state -1, reset the whole row to grey.
 */
using TellaDor.Services;
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{

	public class EngineHeatingByImageHandler
    {
		private HDES_GP_EngineHeatingByImage _descriptor;
		private Image[] _images;

		/// <summary>
		/// Temperature mapped onto the full row; values at or above it select the last image.
		/// </summary>
		float maxEngineTempValue = 150.0f;
        Color darkGrey = new Color(0.2f, 0.2f, 0.2f);

        public EngineHeatingByImageHandler(HDES_GP_EngineHeatingByImage descriptor, Image[] images)
        {
            _descriptor = descriptor;
            _images = images;
        }

		internal void SetInitialValues()
		{
			foreach (Image img in _descriptor.engineHeatingImages.totalImages)
			{
                img.color = darkGrey;
			}
		}

		internal void SetEngineHeatingValue(float value)
		{
			// Every image is greyed first so exactly one is white after the call.
			foreach (Image img in _descriptor.engineHeatingImages.totalImages)
			{
                img.color = darkGrey;
			}
            _descriptor.engineHeatingImages.totalImages[CalculatePercentage(value)].color = Color.white;
		}

        private int CalculatePercentage(float value)
        {
            // Each image covers 150 / Length degrees. With 10 images that is 15: value 90 gives
            // round(6) - 1 = index 5, value 0 clamps -1 up to 0, value 200 gives 12 which clamps
            // down to 9. The array must not be empty; the callers check Length first.
            float percent = maxEngineTempValue / _descriptor.engineHeatingImages.totalImages.Length;
            return Mathf.Clamp(Mathf.RoundToInt(value / percent) - 1, 0, _descriptor.engineHeatingImages.totalImages.Length - 1);
        }

	}

	public class HCOM_EngineHeatingByImageHandler : GenericPanelHandler
    {

		private HDES_GP_EngineHeatingByImage _descriptor;
        private EngineHeatingByImageHandler _engineHeatingByImageHandler;

		public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
		{
			_descriptor = (HDES_GP_EngineHeatingByImage)descriptor;
            base.InitializeComponent(screen, descriptor);
            _engineHeatingByImageHandler = new EngineHeatingByImageHandler(_descriptor, _descriptor.engineHeatingImages.totalImages);
            Initialized = true;
		}

        protected override void SetInitialValues()
		{
			base.SetInitialValues();
			_engineHeatingByImageHandler.SetInitialValues();
		}

		protected override void SubscribeToBus()
		{
			base.SubscribeToBus();
			// With no images nothing is subscribed; UnsubscribeToBus uses the same test so the
			// pair stays balanced.
			if (_descriptor.engineHeatingImages.totalImages.Length == 0)
				return;
			databus.SubscribeOnChangeValue(DataBusKey.EngineTemperature, OnEngineTemperature);
		}

		protected override void UnsubscribeToBus()
		{
			base.UnsubscribeToBus();
			if (_descriptor.engineHeatingImages.totalImages.Length == 0)
				return;
			databus.UnsubscribeOnChangeValue(DataBusKey.EngineTemperature, OnEngineTemperature);
		}

        private void OnEngineTemperature(DataBusObject obj)
        {
			if (_descriptor.engineHeatingImages.totalImages.Length == 0)
				return;
            if (IsEngineRunning && KeyState >= 0)
            {
                float engineTemperature = NeedleValueFor(DataBusKey.EngineTemperature);

                _engineHeatingByImageHandler.SetEngineHeatingValue(engineTemperature);
            }
        }

        protected override void OnIgnitionKey(DataBusObject dataBusObject)
        {
            // The cast needs a boxed int. A key state of 0 or more redraws even with the engine
            // off, -1 resets to grey, and lower values leave the row as it is.
            KeyState = (int)dataBusObject.Value;
			if (KeyState >= 0)
			{
                if (_descriptor.engineHeatingImages.totalImages.Length == 0)
                    return;
				float engineTemperature = NeedleValueFor(DataBusKey.EngineTemperature);

                _engineHeatingByImageHandler.SetEngineHeatingValue(engineTemperature);
			}
			else if (KeyState == -1)
			{
                _engineHeatingByImageHandler.SetInitialValues();
			}
		}

        protected override void OnEngineRunning(DataBusObject dataBusObject)
        {
            IsEngineRunning = (bool)dataBusObject.Value;
            if (IsEngineRunning)
            {
                // Replays the stored ignition key (0 when unset) so the row is redrawn as soon as
                // the engine starts; turning the engine off changes nothing here.
                OnIgnitionKey(new DataBusObject(DataBusKey.IgnitionKey, GetValue<int>(DataBusKey.IgnitionKey, 0)));
            }
        }
	}

}
