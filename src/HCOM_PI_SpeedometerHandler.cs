/*
 * Speedometer for the remote vehicle. Once the vehicle service is ready, it builds a
 * SpeedometerHandler from the descriptor, the remote vehicle's data and the configuration, makes
 * it the dashboard handler and marks the panel initialized.
 */
using TellaDor.Configuration;
using Zenject;

namespace TellaDor.HUD
{
    public class HCOM_PI_SpeedometerHandler : HCOM_PI_DashboardHandler
    {
        SpeedometerHandler _speedometerHandler;

        HDES_Speedometer _descriptor;

        [Inject] private IConfiguration _configuration;

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            _descriptor = (HDES_Speedometer)descriptor;
            base.InitializeComponent(screen, descriptor);
        }

        protected override void OnVehicleServiceReady()
        {
            userVehicleHelper = _vehicleService.RemoteStaticInfo;

            _speedometerHandler = new SpeedometerHandler(_descriptor, userVehicleHelper, _configuration);
            _dashboardHandler = _speedometerHandler;
            _speedometerHandler.InitializeComponent(_telemetryService, coroutineService);

            Initialized = true;
        }
        /// <summary>
        /// The empty body means nothing is drawn when the screen shows its components.
        /// </summary>
        public override void ShowComponent(object screenData)
        {
        }
    }
}
