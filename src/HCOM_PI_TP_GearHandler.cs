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
			SetAutomaticGear(GetValue(TelemetryId.AutomaticGear, 3));
			SetGearboxShifting(GetValue(TelemetryId.IsGearboxShifting, false));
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

		protected override void Update()
		{
			base.Update();
			if (_telemetryService.TryGetValue(TellaDor.Services.Telemetry.TelemetryId.IsManual, out var result))
			{
				bool flag = result == 1f;
				if (IsManual != flag)
				{
					SetManual(flag);
				}
			}
			if (_telemetryService.TryGetValue(TellaDor.Services.Telemetry.TelemetryId.IsAutomatic, out var result2))
			{
				bool flag2 = result2 == 1f;
				if (IsAutomatic != flag2)
				{
					SetAutomatic(flag2);
				}
			}
			if (_telemetryService.TryGetValue(TellaDor.Services.Telemetry.TelemetryId.GearShift, out var result3))
			{
				int num = (int)result3;
				if (Gear != num)
				{
					SetGear(num);
				}
			}
			if (_telemetryService.TryGetValue(TellaDor.Services.Telemetry.TelemetryId.GearInSecuencial, out var result4))
			{
				int num2 = (int)result4;
				if (GearInSecuencial != num2)
				{
					SetGearInSecuencial(num2);
				}
			}
			if (_telemetryService.TryGetValue(TellaDor.Services.Telemetry.TelemetryId.IsPreselectedGear, out var result5))
			{
				bool flag3 = result5 == 1f;
				if (IsPreselectedGear != flag3)
				{
					SetPreselectedGear(flag3);
				}
			}
			if (_telemetryService.TryGetValue(TellaDor.Services.Telemetry.TelemetryId.AutomaticGear, out var result6))
			{
				int num3 = (int)result6;
				if (AutomaticGear != num3)
				{
					SetAutomaticGear(num3);
				}
			}
			if (_telemetryService.TryGetValue(TellaDor.Services.Telemetry.TelemetryId.IsGearboxShifting, out var result7))
			{
				bool flag4 = result7 == 1f;
				if (IsGearboxShifting != flag4)
				{
					SetGearboxShifting(flag4);
				}
			}
			if (!_telemetryService.TryGetValue(TellaDor.Services.Telemetry.TelemetryId.IsTemporalMode, out var result8))
			{
				return;
			}
			bool flag5 = result8 == 1f;
			if (IsTemporalMode != flag5)
			{
				IsTemporalMode = flag5;
			}
		}
	}
}
