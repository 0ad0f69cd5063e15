/*
 * Shows the vehicle speed as text. Once the telemetry service is ready, CheckTelemetry destroys
 * the game object if no telemetry info exists. Otherwise it sets up mph for an en-us language and
 * marks the component initialized. On each frame Update then writes the rounded speed while the
 * motor status reads 1. When it stops reading 1, it writes once either an empty string or, with
 * setZero, the current speed.
 */
using System;
using TellaDor.Configuration;
using TellaDor.Services;
using TellaDor.Services.Telemetry;
using UnityEngine;
using Zenject;

namespace TellaDor.HUD
{
	public class HCOM_PI_SpeedNumbers : AbstractHComponent
	{
		public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
		{
			base.InitializeComponent(screen, descriptor);
			this.speedNumbersDescr = (descriptor as HDES_GP_SpeedNumbers);
			if (this._telemetryService.IsServiceReady)
			{
				this.CheckTelemetry();
				return;
			}
			this._telemetryService.OnServiceReady += this.OnServiceReady;
		}

		private void OnServiceReady(IService service)
		{
			this._telemetryService.OnServiceReady -= this.OnServiceReady;
			this.CheckTelemetry();
		}

		private void CheckTelemetry()
		{
			if (!this._telemetryService.ExistsTelemetryInfo())
			{
				this._enabled = false;
				UnityEngine.Object.Destroy(base.gameObject);
				return;
			}
			this._configuration.TryGetValue<string>("Configuration_Language", out string language);
			if (language != null && language.ToLower().Equals("en-us"))
			{
				this._isUSA = true;
				if (this.speedNumbersDescr.speedUnits != null)
				{
					this.speedNumbersDescr.speedUnits.text = "mph";
				}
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
				// Rounding happens before the mph conversion: a velocity of 100.4 rounds to 100,
				// becomes 62.14 after the 0.6214 factor for en-us, and shows as "62".
				float speed = Mathf.RoundToInt(this._telemetryService.GetValue(TelemetryId.Velocity));
				if (this._isUSA)
				{
					speed *= 0.6214f;
				}
				this.speedNumbersDescr.speedNumbers.text = speed.ToString("F0");
				this._isShutoff = false;
				return;
			}
			// _isShutoff limits the off-state write to the first frame after the motor status
			// stops reading 1.
			if (!this._isShutoff)
			{
				if (!this.speedNumbersDescr.setZero)
				{
					this.speedNumbersDescr.speedNumbers.text = string.Empty;
				}
				else
				{
					float speed = Mathf.RoundToInt(this._telemetryService.GetValue(TelemetryId.Velocity));
					if (this._isUSA)
					{
						speed *= 0.6214f;
					}
					this.speedNumbersDescr.speedNumbers.text = speed.ToString("F0");
				}
				this._isShutoff = true;
			}
		}

		[Inject]
		private ITelemetryService _telemetryService;

		private HDES_GP_SpeedNumbers speedNumbersDescr;

		private bool _initialized;

		private bool _enabled;

		private bool _isShutoff;

		[Inject]
		private IConfiguration _configuration;

		private bool _isUSA;
	}
}
