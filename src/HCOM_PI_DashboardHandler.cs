/*
 * Dashboard base over GenericPanelHandlerPI: after base initialization it registers
 * OnVehicleServiceReady with the vehicle service, and every subclass must implement that callback.
 */
using VehicleDatabase;
using VehicleDynamics;
using Zenject;

namespace TellaDor.HUD
{
    public abstract class HCOM_PI_DashboardHandler : GenericPanelHandlerPI
    {
        [Inject] protected IVehicleService _vehicleService;

        protected UserVehicleHelper userVehicleHelper;
        protected DashboardHandler _dashboardHandler;

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            base.InitializeComponent(screen, descriptor);
            _vehicleService.SubscribeVehicleReady(OnVehicleServiceReady);
        }

        protected abstract void OnVehicleServiceReady();
    }
}
