/*
 * Shows engine temperature on a slider while the engine runs and the ignition key state is
 * non-negative. Update runs the base class update and then polls telemetry, forwarding a
 * temperature only when it differs from the last one seen. The ignition-key and engine-running
 * overrides keep KeyState and IsEngineRunning current and refresh the slider from the latest
 * telemetry.
 */
using TellaDor.Services.Telemetry;

namespace TellaDor.HUD
{
	public class HCOM_PI_HeatingSlider : GenericPanelHandlerPI
	{
		public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
		{
			this._descriptor = (HDES_GP_HeatingSlider)descriptor;
			base.InitializeComponent(screen, descriptor);
			this.Initialized = true;
		}

		protected override void SetInitialValues()
		{
			base.SetInitialValues();
			this._descriptor.heatingSlider.value = 0f;
		}

		private void OnEngineTemperature(float value)
		{
			if (this._descriptor.heatingSlider == null)
			{
				return;
			}
			if (this.IsEngineRunning && this.KeyState >= 0)
			{
				this.SetEngineHeatingValue(value);
			}
		}

		protected override void OnIgnitionKey(int keyState)
		{
			this.KeyState = keyState;
			if (this.KeyState < 0)
			{
				// Only state -1 resets the slider to 0; any other negative state leaves it as it
				// is.
				if (this.KeyState == -1)
				{
					this.SetInitialValues();
					return;
				}
			}
			else if (this._descriptor.heatingSlider != null)
			{
				this.SetEngineHeatingValue(this._telemetryService.GetValue(TelemetryId.EngineTemperature));
			}
		}

		private void SetEngineHeatingValue(float value)
		{
			this._descriptor.heatingSlider.value = value;
		}

		protected override void OnEngineRunning(bool isEngineRunning)
		{
			this.IsEngineRunning = isEngineRunning;
			if (this.IsEngineRunning)
			{
				// Re-reads the key state, defaulting to 0, so the slider picks up the current
				// temperature as soon as the engine starts.
				this.OnIgnitionKey(this.GetValue<int>(TelemetryId.IgnitionKey, 0));
			}
		}

		private void CheckValues()
		{
			if (this._descriptor.heatingSlider != null && this._telemetryService.TryGetValue(TelemetryId.EngineTemperature, out float engineTemperature) && this._engineTemperature != engineTemperature)
			{
				this._engineTemperature = engineTemperature;
				this.OnEngineTemperature(engineTemperature);
			}
		}

		protected override void Update()
		{
			if (!this.Initialized)
			{
				return;
			}
			base.Update();
			this.CheckValues();
		}

		public override void ShowComponent(object screenData)
		{
		}

		private HDES_GP_HeatingSlider _descriptor;

		private float _engineTemperature;
	}
}
