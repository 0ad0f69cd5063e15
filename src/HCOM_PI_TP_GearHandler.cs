/*
 * Shows the gearbox state on the HUD from polled telemetry and hands the display work to
 * TP_GearHandler. Each public property setter stores the value locally and copies it into the
 * handler, so both hold the same state when SetGear redraws. Setting any of them before
 * InitializeComponent has created the handler would throw. The vehicle's static info arrives later
 * through SubscribeVehicleReady and is passed to the handler then. Each frame, Update reads every
 * gearbox value, converts it, and calls the matching setter only when it differs from the stored
 * state.
 */
using TellaDor.Services.Telemetry;
using UnityEngine;
using Zenject;

namespace TellaDor.HUD
{
	public class HCOM_PI_TP_GearHandler : GenericPanelHandlerPI
	{
		[Inject]
		private VehicleDynamics.IVehicleService _vehicleService;

		private HDES_TP_Gear _descriptor;

		private TP_GearHandler _gearHandler;

		private VehicleDatabase.UserVehicleHelper _userVehicleHelper;

		private bool _isAutomatic;

		private bool _isManual;

		private bool _isPreselectedGear;

		private bool _isGearboxShifting;

		private int _gear;

		private int _gearInSecuencial;

		private int _automaticGear;

		private bool _isTemporalMode;

		private bool _isStartPositionKey;

		public bool IsAutomatic
		{
			get
			{
				return _isAutomatic;
			}
			set
			{
				_isAutomatic = value;
				_gearHandler.IsAutomatic = value;
			}
		}

		public bool IsManual
		{
			get
			{
				return _isManual;
			}
			set
			{
				_isManual = value;
				_gearHandler.IsManual = value;
			}
		}

		public bool IsPreselectedGear
		{
			get
			{
				return _isPreselectedGear;
			}
			set
			{
				_isPreselectedGear = value;
				_gearHandler.IsPreselectedGear = value;
			}
		}

		public bool IsGearboxShifting
		{
			get
			{
				return _isGearboxShifting;
			}
			set
			{
				_isGearboxShifting = value;
				_gearHandler.IsGearboxShifting = value;
			}
		}

		public int Gear
		{
			get
			{
				return _gear;
			}
			set
			{
				_gear = value;
				_gearHandler.Gear = value;
			}
		}

		public int GearInSecuencial
		{
			get
			{
				return _gearInSecuencial;
			}
			set
			{
				_gearInSecuencial = value;
				_gearHandler.GearInSecuencial = value;
			}
		}

		public int AutomaticGear
		{
			get
			{
				return _automaticGear;
			}
			set
			{
				_automaticGear = value;
				_gearHandler.AutomaticGear = value;
			}
		}

		public bool IsTemporalMode
		{
			get
			{
				return _isTemporalMode;
			}
			set
			{
				_isTemporalMode = value;
				_gearHandler.IsTemporalMode = value;
			}
		}

		public bool IsStartPositionKey
		{
			get
			{
				return _isStartPositionKey;
			}
			set
			{
				_isStartPositionKey = value;
				_gearHandler.IsStartPositionKey = value;
			}
		}

		/// <summary>
		/// Writes through to the base flag as well as the handler, so the base panel and the gear
		/// display agree on whether the engine runs.
		/// </summary>
		public bool IsEngineRunning
		{
			get
			{
				return base.IsEngineRunning;
			}
			set
			{
				base.IsEngineRunning = value;
				_gearHandler.IsEngineRunning = value;
			}
		}

		/// <summary>
		/// If SubscribeVehicleReady calls OnServiceReady straight away, the helper is already set
		/// when the handler is built. Otherwise the handler starts with a null helper and receives
		/// it later.
		/// </summary>
		public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
		{
			_descriptor = (HDES_TP_Gear)descriptor;
			base.InitializeComponent(screen, descriptor);
			_vehicleService.SubscribeVehicleReady(OnServiceReady);
			_gearHandler = new TP_GearHandler(_descriptor, _userVehicleHelper, coroutineService);
			base.Initialized = true;
		}

		private void OnServiceReady()
		{
			_userVehicleHelper = _vehicleService.RemoteStaticInfo;
			// Covers the callback running before _gearHandler exists; in that case the helper
			// stays in the field and goes to the constructor instead.
			if (_gearHandler != null)
			{
				_gearHandler.UserVehicleHelper = _userVehicleHelper;
				_gearHandler.SetGear();
			}
		}

		protected override void SetInitialValues()
		{
			base.SetInitialValues();
			SetManual(GetValue(TelemetryId.IsManual, false));
			SetAutomatic(GetValue(TelemetryId.IsAutomatic, false));
			SetGear(GetValue(TelemetryId.GearShift, 0));
			SetGearInSecuencial(GetValue(TelemetryId.GearInSecuencial, 0));
			SetPreselectedGear(GetValue(TelemetryId.IsPreselectedGear, false));
			// AutomaticGear defaults to 3 when no reading is available, while the other integers
			// default to 0.
			SetAutomaticGear(GetValue(TelemetryId.AutomaticGear, 3));
			SetGearboxShifting(GetValue(TelemetryId.IsGearboxShifting, false));
			// Temporal mode only updates state; unlike the other setters, it does not call
			// SetGear.
			OnTemporalMode(GetValue(TelemetryId.IsTemporalMode, false));
		}

		private void SetManual(bool value)
		{
			IsManual = value;
			_gearHandler.SetGear();
		}

		private void SetAutomatic(bool value)
		{
			IsAutomatic = value;
			_gearHandler.SetGear();
		}

		private void SetGear(int value)
		{
			Gear = value;
			_gearHandler.SetGear();
		}

		private void SetGearInSecuencial(int value)
		{
			GearInSecuencial = value;
			_gearHandler.SetGear();
		}

		private void SetPreselectedGear(bool value)
		{
			IsPreselectedGear = value;
			_gearHandler.SetGear();
		}

		private void SetAutomaticGear(int value)
		{
			AutomaticGear = value;
			_gearHandler.SetGear();
		}

		private void SetGearboxShifting(bool value)
		{
			IsGearboxShifting = value;
			_gearHandler.SetGear();
		}

		private void OnTemporalMode(bool value)
		{
			IsTemporalMode = value;
		}

		protected override void OnIgnitionKey(int keyState)
		{
			base.KeyState = keyState;
			// Example: key 1 with the engine off sets IsStartPositionKey, while with the engine
			// running the flag stays as it was. Key -1 clears it, any other value leaves it
			// unchanged, and the display is redrawn in every case.
			if (keyState == 0 || keyState == 1)
			{
				if (!IsEngineRunning)
				{
					IsStartPositionKey = true;
				}
			}
			else if (keyState == -1)
			{
				IsStartPositionKey = false;
			}
			_gearHandler.SetGear();
		}

		protected override void OnEngineRunning(bool isEngineRunning)
		{
			IsEngineRunning = isEngineRunning;
			_gearHandler.SetGear();
		}

		/// <summary>
		/// Runs every frame without checking Initialized, so it relies on the handler already
		/// existing.
		/// </summary>
		protected override void Update()
		{
			base.Update();
			if (_telemetryService.TryGetValue(TelemetryId.IsManual, out var isManualValue))
			{
				// Flags arrive as floats and only exactly 1 counts as true, so 0.5 or 2 read as
				// false.
				bool isManual = isManualValue == 1f;
				if (IsManual != isManual)
				{
					SetManual(isManual);
				}
			}
			if (_telemetryService.TryGetValue(TelemetryId.IsAutomatic, out var isAutomaticValue))
			{
				bool isAutomatic = isAutomaticValue == 1f;
				if (IsAutomatic != isAutomatic)
				{
					SetAutomatic(isAutomatic);
				}
			}
			if (_telemetryService.TryGetValue(TelemetryId.GearShift, out var gearValue))
			{
				// The float is truncated toward zero, so 2.9 gives gear 2 and -1.5 gives -1.
				int gear = (int)gearValue;
				if (Gear != gear)
				{
					SetGear(gear);
				}
			}
			if (_telemetryService.TryGetValue(TelemetryId.GearInSecuencial, out var gearInSecuencialValue))
			{
				int gearInSecuencial = (int)gearInSecuencialValue;
				if (GearInSecuencial != gearInSecuencial)
				{
					SetGearInSecuencial(gearInSecuencial);
				}
			}
			if (_telemetryService.TryGetValue(TelemetryId.IsPreselectedGear, out var isPreselectedGearValue))
			{
				bool isPreselectedGear = isPreselectedGearValue == 1f;
				if (IsPreselectedGear != isPreselectedGear)
				{
					SetPreselectedGear(isPreselectedGear);
				}
			}
			if (_telemetryService.TryGetValue(TelemetryId.AutomaticGear, out var automaticGearValue))
			{
				int automaticGear = (int)automaticGearValue;
				if (AutomaticGear != automaticGear)
				{
					SetAutomaticGear(automaticGear);
				}
			}
			if (_telemetryService.TryGetValue(TelemetryId.IsGearboxShifting, out var isGearboxShiftingValue))
			{
				bool isGearboxShifting = isGearboxShiftingValue == 1f;
				if (IsGearboxShifting != isGearboxShifting)
				{
					SetGearboxShifting(isGearboxShifting);
				}
			}
			// A missing temporal-mode reading ends the frame. It is the last value checked, so
			// nothing else is skipped.
			if (!_telemetryService.TryGetValue(TelemetryId.IsTemporalMode, out var isTemporalModeValue))
			{
				return;
			}
			bool isTemporalMode = isTemporalModeValue == 1f;
			if (IsTemporalMode != isTemporalMode)
			{
				IsTemporalMode = isTemporalMode;
			}
		}
	}
}
