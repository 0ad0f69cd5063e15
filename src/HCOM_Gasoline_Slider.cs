/*
 * Shows the fuel level on a HUD slider, driven by FillRate changes on the data bus. Initialization
 * needs the vehicle's static info. If the vehicle service is not ready yet, the screen is stored
 * and a ready callback is registered, and that callback repeats initialization and shows the
 * component. The base panel, the slider handler and Initialized are set up only once that info
 * exists. The slider moves only while the engine runs with key state 0 or above, and key state -1
 * resets it.
 */
using TellaDor.Services.Telemetry;
using UnityEngine;

namespace TellaDor.HUD
{
	public class HCOM_Gasoline_Slider : GenericPanelHandler
	{
		private HDES_TP_Gasoline_Slider _descriptor;

		private VehicleDatabase.UserVehicleHelper _userVehicleHelper;

		private GasolineHandler_Slider _gasolineHandler;

		public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
		{
			_descriptor = (HDES_TP_Gasoline_Slider)descriptor;
			if (vehicleService.IsServiceReady)
			{
				_userVehicleHelper = vehicleService.StaticInfo;
			}
			else
			{
				Screen = screen;
				vehicleService.OnServiceReady += VehicleServiceOnServiceReady;
			}
			if (_userVehicleHelper != null)
			{
				base.InitializeComponent(screen, descriptor);
				_gasolineHandler = new GasolineHandler_Slider(_descriptor);
				base.Initialized = true;
			}
		}

		private void VehicleServiceOnServiceReady(TellaDor.Services.IService service)
		{
			// Detached before re-initializing so this callback runs only once per registration.
			vehicleService.OnServiceReady -= VehicleServiceOnServiceReady;
			_userVehicleHelper = vehicleService.StaticInfo;
			InitializeComponent(Screen, _descriptor);
			ShowComponent(null);
		}

		private void OnDestroy()
		{
			vehicleService.OnServiceReady -= VehicleServiceOnServiceReady;
		}

		protected override void SetInitialValues()
		{
			base.SetInitialValues();
			_gasolineHandler.SetInitialValues();
		}

		protected override void SubscribeToBus()
		{
			base.SubscribeToBus();
			if (_descriptor.gasolineSlider)
			{
				databus.SubscribeOnChangeValue(DataBusKey.FillRate, OnFillRate);
			}
		}

		protected override void UnsubscribeToBus()
		{
			base.UnsubscribeToBus();
			if (_descriptor.gasolineSlider)
			{
				databus.UnsubscribeOnChangeValue(DataBusKey.FillRate, OnFillRate);
			}
		}

		private void OnFillRate(DataBusObject obj)
		{
			if (ObjectUtil.IsNull(_descriptor.gasolineSlider))
			{
				return;
			}
			if (IsEngineRunning && base.KeyState >= 0)
			{
				_gasolineHandler.SetFuelSlider(GetValue(DataBusKey.FillRate, 0f));
			}
		}

		protected override void OnIgnitionKey(DataBusObject dataBusObject)
		{
			base.KeyState = (int)dataBusObject.Value;
			if (base.KeyState >= 0)
			{
				if (_descriptor.gasolineSlider)
				{
					_gasolineHandler.SetFuelSlider(GetValue(DataBusKey.FillRate, 0f));
				}
			}
			else if (base.KeyState == -1)
			{
				_gasolineHandler.SetInitialValues();
			}
		}

		protected override void OnEngineRunning(DataBusObject dataBusObject)
		{
			IsEngineRunning = (bool)dataBusObject.Value;
			if (IsEngineRunning)
			{
				// Replays the current ignition key value so the slider shows the fill rate as soon
				// as the engine starts, without waiting for the next FillRate change.
				OnIgnitionKey(new DataBusObject(DataBusKey.IgnitionKey, GetValue(DataBusKey.IgnitionKey, 0)));
			}
		}
	}
}
