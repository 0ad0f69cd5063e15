/*
 * Animates the oil temperature and oil pressure needles and lights the oil and battery level
 * images of a panel from data bus values. Initialization is deferred until the vehicle service is
 * ready and has static info. Then a NeedleHandler and a PressionHeatBatteryOthersHandler are built
 * over the descriptor. Bus callbacks pass level values straight to the handler. Needle callbacks
 * read their value again through NeedleValueFor and move a needle only while the engine runs with
 * a non-negative key state. Engine changes reset the needles to zero or refresh them from the
 * current bus values.
 */
using VehicleDatabase;
using Zenject;

namespace TellaDor.HUD
{
    public class HCOM_PressionHeatBatteryOthers : GenericPanelHandler
    {
        private HDES_TP_PressionHeatBatteryOthers _descriptor;
        protected NeedleHandler _needleHandler;
        private PressionHeatBatteryOthersHandler _pressionHeatBatteryOthersHandler;
        private UserVehicleHelper _userVehicleHelper;

        private bool _isNoFuel;
        private bool _isEngineFailure;
        private bool _isOverheating;

        /// <summary>
        /// If the service is ready but StaticInfo is null, nothing is created and Initialized stays
        /// false.
        /// </summary>
        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            _descriptor = (HDES_TP_PressionHeatBatteryOthers)descriptor;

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
                _needleHandler = new NeedleHandler(5f, databus, coroutineService);
                _pressionHeatBatteryOthersHandler = new PressionHeatBatteryOthersHandler(_descriptor, coroutineService,
                    _userVehicleHelper, _needleHandler);
                Initialized = true;
            }
        }

        /// <summary>
        /// Unsubscribes before retrying so the callback cannot run twice, then runs initialization
        /// again with the stored screen and shows the component.
        /// </summary>
        private void VehicleServiceOnServiceReady(TellaDor.Services.IService service)
        {
            vehicleService.OnServiceReady -= VehicleServiceOnServiceReady;
            _userVehicleHelper = vehicleService.StaticInfo;
            InitializeComponent(Screen, _descriptor);
            ShowComponent(null);
        }

        private void OnDestroy()
        {
            vehicleService.OnServiceReady -= VehicleServiceOnServiceReady;
        }

        protected override void SubscribeToBus()
        {
            base.SubscribeToBus();
            databus.SubscribeOnChangeValue(DataBusKey.OilLevel, OnOilLevel);
            databus.SubscribeOnChangeValue(DataBusKey.BatteryLevel, OnBatteryLevel);
            // Temperature uses the write subscription while the others use change subscriptions.
            // UnsubscribeToBus must mirror each pair, or the handler stays registered.
            databus.SubscribeOnWriteValue(DataBusKey.MotorOilTem, OnMotorOilTem);
            databus.SubscribeOnChangeValue(DataBusKey.MotorOilPressure, OnMotorOilPressure);
        }

        protected override void UnsubscribeToBus()
        {
            base.UnsubscribeToBus();
            databus.UnsubscribeOnChangeValue(DataBusKey.OilLevel, OnOilLevel);
            databus.UnsubscribeOnChangeValue(DataBusKey.BatteryLevel, OnBatteryLevel);
            databus.UnsubscribeOnWriteValue(DataBusKey.MotorOilTem, OnMotorOilTem);
            databus.UnsubscribeOnChangeValue(DataBusKey.MotorOilPressure, OnMotorOilPressure);
        }

        protected override void SetInitialValues()
        {
            base.SetInitialValues();
            _pressionHeatBatteryOthersHandler.SetInitialValues();
        }

        protected override void DisplayIndicators(bool state)
        {
            base.DisplayIndicators(state);
            // The int defaults here and the int literals in ForceDisplayIndicators keep each boxed
            // value an int. OnOilLevel needs this, because unboxing with (int) throws for any
            // other boxed type.
            OnOilLevel(new DataBusObject(DataBusKey.OilLevel, GetValue(DataBusKey.OilLevel, 4)));
            OnBatteryLevel(new DataBusObject(DataBusKey.BatteryLevel, GetValue(DataBusKey.BatteryLevel, 5)));
        }

        protected override void ForceDisplayIndicators(bool state)
        {
            base.ForceDisplayIndicators(state);
            OnOilLevel(new DataBusObject(DataBusKey.OilLevel, state ? 6 : 0));
            OnBatteryLevel(new DataBusObject(DataBusKey.BatteryLevel, state ? 6 : 0));
        }

        protected override void OnEngineRunning(DataBusObject dataBusObject)
        {
            IsEngineRunning = (bool)dataBusObject.Value;

            // With the key at -1 and the engine off, the needles go to zero and every level image
            // is forced hidden; this branch skips DisplayIndicators.
            if (KeyState == -1 && !IsEngineRunning)
            {
                _pressionHeatBatteryOthersHandler.SetInitialValues();
                ForceDisplayIndicators(false);
                return;
            }

            if (!IsEngineRunning)
            {
                _pressionHeatBatteryOthersHandler.SetInitialValues();
            }
            else
            {
                // These handlers do not use the null argument; they read the current bus value
                // themselves.
                OnMotorOilTem(null);
                OnMotorOilPressure(null);
            }

            DisplayIndicators(false);
        }

        private void OnOilLevel(DataBusObject obj)
        {
            var value = (int)obj.Value;
            _pressionHeatBatteryOthersHandler.OnOilLevel(value);
        }

        private void OnBatteryLevel(DataBusObject obj)
        {
            var value = (int)obj.Value;
            _pressionHeatBatteryOthersHandler.OnBatteryLevel(value);
        }

        private void OnMotorOilTem(DataBusObject obj)
        {
            if (_descriptor.HeatNeedle.Pivot.IsNull()) return;

            if (IsEngineRunning && KeyState >= 0)
            {
                var value = NeedleValueFor(DataBusKey.MotorOilTem);
                _pressionHeatBatteryOthersHandler.SetHeatNeedle(value);
            }
        }

        private void OnMotorOilPressure(DataBusObject obj)
        {
            if (_descriptor.BarNeedle.Pivot.IsNull()) return;

            if (IsEngineRunning && KeyState >= 0)
            {
                var value = NeedleValueFor(DataBusKey.MotorOilPressure);
                _pressionHeatBatteryOthersHandler.SetBarNeedle(value);
            }
        }
    }
}
