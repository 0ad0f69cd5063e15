/*
 * Moves two needle gauges, fuel level and engine temperature, from polled telemetry. Each
 * InitializeComponent call creates a NeedleHandler that is shared with GasolineHandler.
 * GasolineHandler is built only once the vehicle's static info is available; until then the screen
 * is stored and a ready callback repeats initialization and shows the component. When vehicle info
 * is present and a temperature needle pivot is set, that needle's range comes from the vehicle's
 * engine temperature settings. Update polls both values, caches each one separately, and moves a
 * needle only on change while the engine runs with key state 0 or above.
 */
using TellaDor.Services.Telemetry;
using UnityEngine;
using Zenject;

namespace TellaDor.HUD
{
	public class HCOM_PI_GasolineHandler : GenericPanelHandlerPI
	{
		[Inject]
		private VehicleDynamics.IVehicleService _vehicleService;

		private HDES_TP_Gasoline _descriptor;

		protected NeedleHandler _needleHandler;

		private VehicleDatabase.UserVehicleHelper _userVehicleHelper;

		private GasolineHandler _gasolineHandler;

		private float _engineTemperature;

		private float _fillRate;

		public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
		{
			_descriptor = (HDES_TP_Gasoline)descriptor;
			_needleHandler = new NeedleHandler(5f, _telemetryService, coroutineService);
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
				_gasolineHandler = new GasolineHandler(_descriptor, coroutineService, _userVehicleHelper, _needleHandler);
				base.InitializeComponent(screen, descriptor);
				base.Initialized = true;
			}
			if (_userVehicleHelper != null && !ObjectUtil.IsNull(_descriptor.EngineTemperatureNeedle.Pivot))
			{
				SetDefaultTempValues();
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

		private void SetDefaultTempValues()
		{
			// Writes into the shared descriptor, so the needle's range runs from the vehicle's
			// minTemp up to its breakdownTemp.
			_descriptor.EngineTemperatureNeedle.MinValue = _userVehicleHelper.MotorVehicle.SerializedSettings.engineTempSettings.minTemp;
			_descriptor.EngineTemperatureNeedle.MaxValue = _userVehicleHelper.MotorVehicle.SerializedSettings.engineTempSettings.breakdownTemp;
		}

		protected override void SetInitialValues()
		{
			base.SetInitialValues();
			_gasolineHandler.SetInitialValues();
		}

		private void OnEngineTemperature(float value)
		{
			if (ObjectUtil.IsNull(_descriptor.EngineTemperatureNeedle.Pivot))
			{
				return;
			}
			if (IsEngineRunning && base.KeyState >= 0)
			{
				_gasolineHandler.SetEngineTemperatureNeedle(value);
			}
		}

		private void OnFillRate(float value)
		{
			if (ObjectUtil.IsNull(_descriptor.FuelNeedle.Pivot))
			{
				return;
			}
			if (IsEngineRunning && base.KeyState >= 0)
			{
				_gasolineHandler.SetFuelNeedle(value);
			}
		}

		protected override void OnIgnitionKey(int keyState)
		{
			base.KeyState = keyState;
			if (base.KeyState >= 0)
			{
				// On key 0 or above, each needle that has a pivot is set straight from current
				// telemetry, without waiting for a change to show up in Update.
				if (_descriptor.FuelNeedle.Pivot)
				{
					_gasolineHandler.SetFuelNeedle(NeedleValueFor(TelemetryId.FillRate));
				}
				if (_descriptor.EngineTemperatureNeedle.Pivot)
				{
					_gasolineHandler.SetEngineTemperatureNeedle(NeedleValueFor(TelemetryId.EngineTemperature));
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
			// The two readings are checked independently, so a change in one never moves the other
			// needle.
			if (_descriptor.EngineTemperatureNeedle.Pivot && _telemetryService.TryGetValue(TelemetryId.EngineTemperature, out var engineTemperature) && _engineTemperature != engineTemperature)
			{
				_engineTemperature = engineTemperature;
				OnEngineTemperature(engineTemperature);
			}
			if (_descriptor.FuelNeedle.Pivot && _telemetryService.TryGetValue(TelemetryId.FillRate, out var fillRate) && _fillRate != fillRate)
			{
				_fillRate = fillRate;
				OnFillRate(fillRate);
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
