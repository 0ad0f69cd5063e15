/*
 * Drives an observer-panel dashboard from telemetry. Setup removes the controller unless the
 * Product_Has_ObserverPanel flag is true, and switches to miles per hour for an en-us language
 * setting. It then waits for the telemetry service to be ready before CheckTelemetry caches the
 * vehicle's static info and sets _initialized. From then on, Update pushes gear, retarder, RPM and
 * speed into BasicDashboardHandler on each frame where the motor status reads 1, and otherwise
 * shuts the display off.
 */
using System;
using TellaDor.Configuration;
using TellaDor.Services;
using TellaDor.Services.Telemetry;
using UnityEngine;
using VehicleDatabase;
using VehicleDynamics;
using Zenject;

namespace TellaDor.HUD
{
	public class HCOM_PI_BasicDashboard : AbstractHComponent
	{
		public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
		{
			base.InitializeComponent(screen, descriptor);
			this.basicDashboardDescriptor = (descriptor as HDES_IG_BasicDashboard);
			this.basicDashboardHandler = new BasicDashboardHandler(this.basicDashboardDescriptor);
			bool flag;
			if (!this._configuration.TryGetValue<bool>("Product_Has_ObserverPanel", out flag) || !flag)
			{
				this.basicDashboardHandler.RemoveController(false, base.gameObject);
				return;
			}
			this._configuration.TryGetValue<string>("Configuration_Language", out string language);
			if (language != null && language.ToLower().Equals("en-us"))
			{
				this.basicDashboardDescriptor.velocity.UnitsText.text = "MPH";
				this._isUSA = true;
			}
			if (this._telemetryService.IsServiceReady)
			{
				this.CheckTelemetry();
				return;
			}
			this._telemetryService.OnServiceReady += this.OnServiceReady;
		}

		private void OnServiceReady(IService service)
		{
			// Unsubscribing first makes this a one-shot handler.
			this._telemetryService.OnServiceReady -= this.OnServiceReady;
			this.CheckTelemetry();
		}

		private void CheckTelemetry()
		{
			this._userVehicleHelper = this._vehicleService.RemoteStaticInfo;
			if (!this._telemetryService.ExistsTelemetryInfo())
			{
				this.basicDashboardHandler.RemoveController(false, base.gameObject);
			}
			this._initialized = true;
		}

		public override void ShowComponent(object screenData)
		{
		}

		private void Update()
		{
			if (!this._initialized)
			{
				return;
			}
			this.SetTelemetry();
		}

		private void SetTelemetry()
		{
			if (this._telemetryService.GetValue(TelemetryId.MotorStatus) == 1f)
			{
				// NO_GEAR is passed when telemetry has no IsAutomatic id; otherwise the value
				// shown comes from AutomaticGear.
				int automaticGear = this._telemetryService.ContainsId(TelemetryId.IsAutomatic) ? ((int)this._telemetryService.GetValue(TelemetryId.AutomaticGear)) : NO_GEAR;
				this.basicDashboardHandler.SetAutomaticGear(this.basicDashboardDescriptor.gears, automaticGear);
				this.SetGear();
				this.SetRetarder();
				this.basicDashboardHandler.SetRPM(this._telemetryService.GetValue(TelemetryId.RPM));
				this.basicDashboardHandler.SetVelocity(this._telemetryService.GetValue(TelemetryId.Velocity), this._isUSA);
				this.basicDashboardHandler._isShutoff = false;
				return;
			}
			// ShutOffDisplay is skipped while the handler's _isShutoff flag is set; the flag is
			// cleared on any frame where the motor status reads 1.
			if (!this.basicDashboardHandler._isShutoff)
			{
				this.basicDashboardHandler.ShutOffDisplay();
			}
		}

		private void SetRetarder()
		{
			if (this._telemetryService.ContainsId(TelemetryId.Retarder))
			{
				this.basicDashboardHandler.SetRetarder(true, this._telemetryService.GetValue(TelemetryId.Retarder).ToString());
				return;
			}
			this.basicDashboardHandler.SetRetarder(false, string.Empty);
		}

		private void SetGear()
		{
			// Without cached vehicle info the gear is drawn with the HUD extras off: multiplier 0
			// and both low-gear flags false.
			if (ObjectUtil.IsNotNull(this._userVehicleHelper))
			{
				this.basicDashboardHandler.SetGear(this.basicDashboardDescriptor.littleGear, (int)this._telemetryService.GetValue(TelemetryId.GearShift), true, this._userVehicleHelper.HudData.multiplier, this._userVehicleHelper.HudData.logear, this._userVehicleHelper.HudData.lo2Gear);
				return;
			}
			this.basicDashboardHandler.SetGear(this.basicDashboardDescriptor.littleGear, (int)this._telemetryService.GetValue(TelemetryId.GearShift), false, 0, false, false);
		}

		[Inject]
		private IConfiguration _configuration;

		[Inject]
		private ITelemetryService _telemetryService;

		[Inject]
		private IVehicleService _vehicleService;

		private HDES_IG_BasicDashboard basicDashboardDescriptor;

		private BasicDashboardHandler basicDashboardHandler;

		private VehicleDatabase.UserVehicleHelper _userVehicleHelper;

		private const int NO_GEAR = -99;

		private bool _initialized;

		private bool _isUSA;
	}
}
