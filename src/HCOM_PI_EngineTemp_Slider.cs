/*
 * Drives an engine-temperature slider by polling telemetry each frame instead of subscribing to a
 * bus. It waits for the vehicle service's remote static info: if the service is not ready, it
 * stores the screen and registers a ready callback that re-initializes and shows the component.
 * After initialization, Update reads EngineTemperature, compares it with the last value seen and
 * forwards only changes. Those changes reach the slider only while the engine runs with key state
 * 0 or above, and key state -1 resets the slider.
 */
using TellaDor.Services.Telemetry;
using UnityEngine;
using Zenject;

namespace TellaDor.HUD
{
	public class HCOM_PI_EngineTemp_Slider : GenericPanelHandlerPI
	{
		[Inject]
		private VehicleDynamics.IVehicleService _vehicleService;

		private HDES_TP_EngineTemp_Slider _descriptor;

		private VehicleDatabase.UserVehicleHelper _userVehicleHelper;

		private EngineTemp_Slider _engineTempHandler;

		private float _engineTemp;

		public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
		{
			_descriptor = (HDES_TP_EngineTemp_Slider)descriptor;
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
				_engineTempHandler = new EngineTemp_Slider(_descriptor);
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
			_engineTempHandler.SetInitialValues();
		}

		private void OnEngineTemp(float value)
		{
			if (ObjectUtil.IsNull(_descriptor.engineTempSlider))
			{
				return;
			}
			if (IsEngineRunning && base.KeyState >= 0)
			{
				_engineTempHandler.SetEngineTempSlider(value);
			}
		}

		protected override void OnIgnitionKey(int keyState)
		{
			base.KeyState = keyState;
			if (base.KeyState >= 0)
			{
				if (_descriptor.engineTempSlider && _telemetryService.TryGetValue(TelemetryId.EngineTemperature, out var result))
				{
					_engineTempHandler.SetEngineTempSlider(result);
				}
			}
			else if (base.KeyState == -1)
			{
				_engineTempHandler.SetInitialValues();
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
			// _engineTemp starts at 0, so a first reading of exactly 0 is not forwarded until the
			// value changes.
			if (_descriptor.engineTempSlider && _telemetryService.TryGetValue(TelemetryId.EngineTemperature, out var result) && _engineTemp != result)
			{
				_engineTemp = result;
				OnEngineTemp(result);
			}
		}

		protected override void Update()
		{
			// Before the vehicle info arrives, neither base.Update nor the polling runs.
			if (base.Initialized)
			{
				base.Update();
				CheckValues();
			}
		}
	}
}
