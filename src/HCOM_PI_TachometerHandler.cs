/*
 * Waits for the vehicle service before building anything. Once it reports ready, a
 * TachometerHandler is built from the stored descriptor and the remote static vehicle info, and
 * then initialized with the telemetry and coroutine services.
 */
using VehicleDatabase;

namespace TellaDor.HUD
{
    public class HCOM_PI_TachometerHandler: HCOM_PI_DashboardHandler
    {
        TachometerHandler _tachometerHandler;

        HDES_Tachometer _descriptor;

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            _descriptor = (HDES_Tachometer)descriptor;
            base.InitializeComponent(screen, descriptor);
        }

        protected override void OnVehicleServiceReady()
        {
            userVehicleHelper = _vehicleService.RemoteStaticInfo;

            _tachometerHandler = new TachometerHandler(_descriptor, userVehicleHelper);
            // The same instance is stored in the base class's _dashboardHandler field, so base
            // class code reaches this tachometer.
            _dashboardHandler = _tachometerHandler;
            _tachometerHandler.InitializeComponent(_telemetryService, coroutineService);

            // Set last, after the tachometer exists and is initialized.
            Initialized = true;
        }
        public override void ShowComponent(object screenData)
        {
        }
    }
}
