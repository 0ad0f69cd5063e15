/*
 * Shows the gearbox state on the HUD from data-bus change events, storing each value locally and
 * mirroring it into TP_GearHandler, which redraws on SetGear. Several bus keys share one callback:
 * SetGear serves Gear, GearInSecuencial, AutomaticGear and IsGearboxShifting, and SetTransmission
 * serves IsAutomatic and IsManual. Each callback checks the object's Id to decide which field to
 * replace. SetInitialValues wraps the current bus values in DataBusObjects and pushes them through
 * the same callbacks, so startup and later changes share one path. Subscribe and unsubscribe must
 * use the same key and delegate pairs for the callbacks to detach.
 */
using UnityEngine;

namespace TellaDor.HUD
{
	public class HCOM_TP_GearHandler : GenericPanelHandler
	{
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
		/// Overrides the base flag so every engine-state change also reaches the handler.
		/// </summary>
		protected override bool IsEngineRunning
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
			vehicleService.SubscribeVehicleReady(OnServiceReady);
			_gearHandler = new TP_GearHandler(_descriptor, _userVehicleHelper, coroutineService);
			base.Initialized = true;
		}

		/// <summary>
		/// Skips the handler when this callback arrives before InitializeComponent has built it;
		/// the helper then goes to the constructor instead.
		/// </summary>
		private void OnServiceReady()
		{
			_userVehicleHelper = vehicleService.StaticInfo;
			if (_gearHandler != null)
			{
				_gearHandler.UserVehicleHelper = _userVehicleHelper;
				_gearHandler.SetGear();
			}
		}

		protected override void SetInitialValues()
		{
			base.SetInitialValues();
			// Each value is replayed through the same callback a bus change would use, with
			// IsManual before IsAutomatic and IsGearboxShifting after the other gear values.
			SetTransmission(new DataBusObject(DataBusKey.IsManual, GetValue(DataBusKey.IsManual, false)));
			SetTransmission(new DataBusObject(DataBusKey.IsAutomatic, GetValue(DataBusKey.IsAutomatic, false)));
			SetGear(new DataBusObject(DataBusKey.Gear, GetValue(DataBusKey.Gear, 0)));
			SetGear(new DataBusObject(DataBusKey.GearInSecuencial, GetValue(DataBusKey.GearInSecuencial, 0)));
			SetPreselectedGear(new DataBusObject(DataBusKey.IsPreselectedGear, GetValue(DataBusKey.IsPreselectedGear, false)));
			// AutomaticGear falls back to 3 when the bus has no value.
			SetGear(new DataBusObject(DataBusKey.AutomaticGear, GetValue(DataBusKey.AutomaticGear, 3)));
			SetGear(new DataBusObject(DataBusKey.IsGearboxShifting, GetValue(DataBusKey.IsGearboxShifting, false)));
			OnTemporalMode(new DataBusObject(DataBusKey.IsTemporalMode, GetValue(DataBusKey.IsTemporalMode, false)));
		}

		/// <summary>
		/// These subscriptions, and the matching removals in UnsubscribeToBus, run after the base
		/// class's own.
		/// </summary>
		protected override void SubscribeToBus()
		{
			base.SubscribeToBus();
			databus.SubscribeOnChangeValue(DataBusKey.IsAutomatic, SetTransmission);
			databus.SubscribeOnChangeValue(DataBusKey.IsManual, SetTransmission);
			databus.SubscribeOnChangeValue(DataBusKey.Gear, SetGear);
			databus.SubscribeOnChangeValue(DataBusKey.GearInSecuencial, SetGear);
			databus.SubscribeOnChangeValue(DataBusKey.IsPreselectedGear, SetPreselectedGear);
			databus.SubscribeOnChangeValue(DataBusKey.AutomaticGear, SetGear);
			databus.SubscribeOnChangeValue(DataBusKey.IsGearboxShifting, SetGear);
			databus.SubscribeOnChangeValue(DataBusKey.IsTemporalMode, OnTemporalMode);
		}

		private void OnTemporalMode(DataBusObject obj)
		{
			// Only stores the flag; no redraw is requested here.
			IsTemporalMode = (bool)obj.Value;
		}

		protected override void UnsubscribeToBus()
		{
			base.UnsubscribeToBus();
			databus.UnsubscribeOnChangeValue(DataBusKey.IsAutomatic, SetTransmission);
			databus.UnsubscribeOnChangeValue(DataBusKey.IsManual, SetTransmission);
			databus.UnsubscribeOnChangeValue(DataBusKey.Gear, SetGear);
			databus.UnsubscribeOnChangeValue(DataBusKey.GearInSecuencial, SetGear);
			databus.UnsubscribeOnChangeValue(DataBusKey.IsPreselectedGear, SetPreselectedGear);
			databus.UnsubscribeOnChangeValue(DataBusKey.AutomaticGear, SetGear);
			databus.UnsubscribeOnChangeValue(DataBusKey.IsGearboxShifting, SetGear);
			databus.UnsubscribeOnChangeValue(DataBusKey.IsTemporalMode, OnTemporalMode);
		}

		/// <summary>
		/// Key 0 or 1 with the engine off sets IsStartPositionKey, key -1 clears it, and any other
		/// value leaves it as it was. The display is redrawn in all cases.
		/// </summary>
		protected override void OnIgnitionKey(DataBusObject dataBusObject)
		{
			// The unboxing casts require Value to hold exactly an int here, and exactly a bool in
			// the bool handlers; any other boxed type throws InvalidCastException.
			int keyState = (int)dataBusObject.Value;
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

		protected override void OnEngineRunning(DataBusObject dataBusObject)
		{
			IsEngineRunning = (bool)dataBusObject.Value;
			_gearHandler.SetGear();
		}

		private void SetPreselectedGear(DataBusObject data)
		{
			IsPreselectedGear = (data.Id.Equals(DataBusKey.IsPreselectedGear) ? ((bool)data.Value) : IsPreselectedGear);
		}

		private void SetGear(DataBusObject data)
		{
			// Example: an AutomaticGear event with value 4 sets AutomaticGear to 4 and gives the
			// other three their own values back. That still writes all four into the handler
			// before the single redraw.
			Gear = (data.Id.Equals(DataBusKey.Gear) ? ((int)data.Value) : Gear);
			GearInSecuencial = (data.Id.Equals(DataBusKey.GearInSecuencial) ? ((int)data.Value) : GearInSecuencial);
			AutomaticGear = (data.Id.Equals(DataBusKey.AutomaticGear) ? ((int)data.Value) : AutomaticGear);
			IsGearboxShifting = (data.Id.Equals(DataBusKey.IsGearboxShifting) ? ((bool)data.Value) : IsGearboxShifting);
			_gearHandler.SetGear();
		}

		private void SetTransmission(DataBusObject data)
		{
			// Only stores the transmission type; this method itself makes no SetGear call.
			IsAutomatic = (data.Id.Equals(DataBusKey.IsAutomatic) ? ((bool)data.Value) : IsAutomatic);
			IsManual = (data.Id.Equals(DataBusKey.IsManual) ? ((bool)data.Value) : IsManual);
		}
	}
}
