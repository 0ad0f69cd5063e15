/*
 * Base for gauges on the simulator's own vehicle: it stores the vehicle's static info before base
 * initialization subscribes to the bus.
 */
using TellaDor.Services;
using VehicleDatabase;
using Zenject;

namespace TellaDor.HUD
{
    public abstract class HCOM_DashboardHandler : GenericPanelHandler
    {
        [Inject] protected IDriverTargetService _driverTargetService;

        protected UserVehicleHelper userVehicleHelper;
        protected DashboardHandler _dashboardHandler;

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            userVehicleHelper = vehicleService.StaticInfo;
            base.InitializeComponent(screen, descriptor);
        }
    }
}
