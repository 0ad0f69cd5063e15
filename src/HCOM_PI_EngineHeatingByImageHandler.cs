/*
 * Polls the telemetry engine temperature and hands it to the shared image-row handler, which
 * lights one image scaled to that temperature. Each Update after initialisation compares the
 * reading with the last one and redraws only on a change, and only while the engine runs with a
 * non-negative key state. Ignition and engine-running callbacks redraw or reset the row in the
 * same way as the data-bus component.
 */
using TellaDor.Services.Telemetry;
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
	public class HCOM_PI_EngineHeatingByImageHandler : GenericPanelHandlerPI
    {
		private HDES_GP_EngineHeatingByImage _descriptor;
        private EngineHeatingByImageHandler _engineHeatingByImageHandler;

		/// <summary>
		/// Last polled temperature; it starts at 0, so a reading of exactly 0 causes no redraw
		/// until it changes.
		/// </summary>
		float _engineTemperature;
        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
		{
			_descriptor = (HDES_GP_EngineHeatingByImage)descriptor;
			_engineHeatingByImageHandler = new EngineHeatingByImageHandler(_descriptor, _descriptor.engineHeatingImages.totalImages);
			base.InitializeComponent(screen, descriptor);
			Initialized = true;
		}

		protected override void SetInitialValues()
		{
			base.SetInitialValues();
			_engineHeatingByImageHandler.SetInitialValues();
		}

        private void OnEngineTemperature(float value)
        {
            if (_descriptor.engineHeatingImages.totalImages.Length == 0)
                return;

            if (IsEngineRunning && KeyState >= 0)
            {
                _engineHeatingByImageHandler.SetEngineHeatingValue(value);
            }
        }


        protected override void OnIgnitionKey(int keyState)
        {
            // A key state of 0 or more redraws from the needle value even with the engine off, -1
            // resets the row to grey, and lower values leave it unchanged.
            KeyState = keyState;
			if (KeyState >= 0)
			{
                if (_descriptor.engineHeatingImages.totalImages.Length == 0)
                    return;

                float engineTemperature = NeedleValueFor(TelemetryId.EngineTemperature);

                _engineHeatingByImageHandler.SetEngineHeatingValue(engineTemperature);
			}
			else if (KeyState == -1)
			{
                _engineHeatingByImageHandler.SetInitialValues();
			}
		}

        protected override void OnEngineRunning(bool isEngineRunning)
        {
            IsEngineRunning = isEngineRunning;
            if (IsEngineRunning)
            {
                // Replays the current ignition value (0 when missing) so the row is drawn as soon
                // as the engine starts.
                OnIgnitionKey(GetValue(TelemetryId.IgnitionKey, 0));
            }
        }

        void CheckValues()
        {
            // With no images nothing is polled, which also keeps the handler from indexing an
            // empty array.
            if (_descriptor.engineHeatingImages.totalImages.Length != 0)
            {
                if (_telemetryService.TryGetValue(TelemetryId.EngineTemperature, out float value))
                {
                    if (_engineTemperature != value)
                    {
                        _engineTemperature = value;
                        OnEngineTemperature(value);
                    }
                }
            }
        }

        protected override void Update()
        {
            // Nothing is polled before InitializeComponent has set the descriptor and the handler.
            if (!Initialized)
                return;
            base.Update();
            CheckValues();
        }
    }
}
