/*
 * Drives the fuel slider from polled FillRate telemetry. Initialization waits for the vehicle
 * service's remote static info; when the service is not ready, it registers a ready callback that
 * re-initializes and shows the component. Update runs only after initialization and forwards
 * fill-rate changes. These move the slider only while the engine runs with key state 0 or above,
 * and key state -1 resets it.
 */
using TellaDor.Services.Telemetry;
using UnityEngine;
using Zenject;

namespace TellaDor.HUD
{
	public class HCOM_PI_Gasoline_Slider : GenericPanelHandlerPI
	{
		[Inject]
		private VehicleDynamics.IVehicleService _vehicleService;

		private HDES_TP_Gasoline_Slider _descriptor;

		private VehicleDatabase.UserVehicleHelper _userVehicleHelper;

		private GasolineHandler_Slider _gasolineHandler;

		private float _fillRate;

		public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
		{
			_descriptor = (HDES_TP_Gasoline_Slider)descriptor;
			if (_vehicleService.IsServiceReady)
			{
				_userVehicleHelper = _vehicleService.RemoteStaticInfo;
			}
			else
			{
				Screen = screen;
				_vehicleService.OnServiceReady += VehicleServiceOnServiceReady;
			}
			if (_userVehicleHelper != null)
			{
				_gasolineHandler = new GasolineHandler_Slider(_descriptor);
				base.InitializeComponent(screen, descriptor);
				base.Initialized = true;
			}
		}

		private void VehicleServiceOnServiceReady(TellaDor.Services.IService service)
		{
			_vehicleService.OnServiceReady -= VehicleServiceOnServiceReady;
			_userVehicleHelper = _vehicleService.RemoteStaticInfo;
			InitializeComponent(Screen, _descriptor);
			ShowComponent(null);
		}

		private void OnDestroy()
		{
			_vehicleService.OnServiceReady -= VehicleServiceOnServiceReady;
		}

		protected override void SetInitialValues()
		{
			base.SetInitialValues();
			_gasolineHandler.SetInitialValues();
		}

		private void OnFillRate(float value)
		{
			if (ObjectUtil.IsNull(_descriptor.gasolineSlider))
			{
				return;
			}
			if (IsEngineRunning && base.KeyState >= 0)
			{
				_gasolineHandler.SetFuelSlider(value);
			}
		}

		protected override void OnIgnitionKey(int keyState)
		{
			base.KeyState = keyState;
			if (base.KeyState >= 0)
			{
				// TryGetValue must succeed; with no FillRate reading, the slider keeps its current
				// position.
				if (_descriptor.gasolineSlider && _telemetryService.TryGetValue(TelemetryId.FillRate, out var result))
				{
					_gasolineHandler.SetFuelSlider(result);
				}
			}
			else if (base.KeyState == -1)
			{
				_gasolineHandler.SetInitialValues();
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
			// _fillRate starts at 0, so a first reading of exactly 0 is not forwarded until it
			// changes.
			if (_descriptor.gasolineSlider && _telemetryService.TryGetValue(TelemetryId.FillRate, out var result) && _fillRate != result)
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
