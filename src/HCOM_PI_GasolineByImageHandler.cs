/*
 * Shows the fuel level as a set of images that GasolineByImageHandler picks from the fill rate. It
 * initializes at once, without waiting for vehicle data. Each frame it polls FillRate, forwards
 * only changed values, and applies them while the engine runs with key state 0 or above. An empty
 * totalImages array turns every update off.
 */
using TellaDor.Services.Telemetry;

namespace TellaDor.HUD
{
	public class HCOM_PI_GasolineByImageHandler : GenericPanelHandlerPI
	{
		private HDES_GP_GasolineByImage _descriptor;

		private GasolineByImageHandler _gasolineByImageHandler;

		private float _fillRate;

		public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
		{
			_descriptor = (HDES_GP_GasolineByImage)descriptor;
			_gasolineByImageHandler = new GasolineByImageHandler(_descriptor, _descriptor.gasolineImages.totalImages);
			base.InitializeComponent(screen, descriptor);
			base.Initialized = true;
		}

		protected override void SetInitialValues()
		{
			base.SetInitialValues();
			_gasolineByImageHandler.SetInitialValues();
		}

		private void OnFillRate(float value)
		{
			if (_descriptor.gasolineImages.totalImages.Length == 0)
			{
				return;
			}
			if (IsEngineRunning && base.KeyState >= 0)
			{
				_gasolineByImageHandler.SetGasolineQuantity(value);
			}
		}

		protected override void OnIgnitionKey(int keyState)
		{
			base.KeyState = keyState;
			if (base.KeyState >= 0)
			{
				if (_descriptor.gasolineImages.totalImages.Length != 0)
				{
					float value = NeedleValueFor(TelemetryId.FillRate);
					_gasolineByImageHandler.SetGasolineQuantity(value);
				}
			}
			else if (base.KeyState == -1)
			{
				_gasolineByImageHandler.SetInitialValues();
			}
		}

		protected override void OnEngineRunning(bool isEngineRunning)
		{
			IsEngineRunning = isEngineRunning;
			if (IsEngineRunning)
			{
				OnIgnitionKey(GetValue(TelemetryId.IgnitionKey, 0));
			}
		}

		private void CheckValues()
		{
			// A first fill rate of exactly 0 matches the initial _fillRate and is not forwarded
			// until the reading changes.
			if (_descriptor.gasolineImages.totalImages.Length != 0 && _telemetryService.TryGetValue(TelemetryId.FillRate, out var result) && _fillRate != result)
			{
				_fillRate = result;
				OnFillRate(result);
			}
		}

		protected override void Update()
		{
			if (base.Initialized)
			{
				base.Update();
				CheckValues();
			}
		}
	}
}
