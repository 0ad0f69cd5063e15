/*
 * Builds the speedometer gauge once the base has stored the vehicle info, passes it the bus,
 * coroutine and driver-target services, then marks the panel initialized.
 */
using TellaDor.Configuration;
using Zenject;

namespace TellaDor.HUD
{
    public class HCOM_SpeedometerHandler : HCOM_DashboardHandler
    {
        SpeedometerHandler _speedometerHandler;

        [Inject] private IConfiguration _configuration;

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            base.InitializeComponent(screen, descriptor);

            _speedometerHandler = new SpeedometerHandler((HDES_Speedometer)descriptor, userVehicleHelper, _configuration);
            _dashboardHandler = _speedometerHandler;

            _speedometerHandler.InitializeComponent(databus, coroutineService, _driverTargetService);

            Initialized = true;
        }
        public override void ShowComponent(object screenData)
        {
        }
    }
}
