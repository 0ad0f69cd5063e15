/*
 * Shows the retarder level and retarder torque indicators from data bus change events and passes
 * each value to RetarderHandler. Values are applied only while the engine runs or the key state is
 * 0. Otherwise the retarder display is shut down and the torque image hidden.
 */
using VehicleDynamics;
using Zenject;

namespace TellaDor.HUD
{
    public class HCOM_Retarder : GenericPanelHandler
    {
        private HDES_TP_Retarder _descriptor;
        private RetarderHandler _handler;

        [Inject]
        private IVehicleWiperManager _vehicleWiperManager;

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            _descriptor = (HDES_TP_Retarder)descriptor;
            _handler = new RetarderHandler(_descriptor);

            base.InitializeComponent(screen, descriptor);
            Initialized = true;
        }

        protected override void InitDict()
        {
            if (_descriptor.RetarderTorque.IsNotNull())
            {
                AddSprite(DataBusKey.RetarderTorque, _descriptor.RetarderTorque);
            }
        }

        protected override void SubscribeToBus()
        {
            base.SubscribeToBus();
            databus.SubscribeOnChangeValue(DataBusKey.Retarder, OnRetarder);
            databus.SubscribeOnChangeValue(DataBusKey.RetarderTorque, OnRetarderTorque);
        }

        protected override void UnsubscribeToBus()
        {
            base.UnsubscribeToBus();
            databus.UnsubscribeOnChangeValue(DataBusKey.Retarder, OnRetarder);
            databus.UnsubscribeOnChangeValue(DataBusKey.RetarderTorque, OnRetarderTorque);
        }

        protected override void DisplayIndicators(bool state)
        {
            // Sends the current bus values, defaulting to 0, through the same handlers as bus
            // events; state is not used and the base is not called.
            OnRetarder(new DataBusObject(DataBusKey.Retarder, GetValue(DataBusKey.Retarder, 0)));
            OnRetarderTorque(new DataBusObject(DataBusKey.RetarderTorque, GetValue(DataBusKey.RetarderTorque, 0)));
        }

        protected override void ForceDisplayIndicators(bool state)
        {
            OnRetarder(new DataBusObject(DataBusKey.Retarder, state ? 5 : 0));
            OnRetarderTorque(new DataBusObject(DataBusKey.RetarderTorque, state ? 1 : 0));
        }

        private void OnRetarder(DataBusObject obj)
        {
            if (IsEngineRunning || KeyState == 0 && !IsEngineRunning)
            {
                // The bus value must be a boxed int, because an unboxing cast throws for a boxed
                // float. Level 3 lights the first three level images.
                _handler.SetRetarder((int)obj.Value);
                return;
            }
            _handler.ShutDownRetarder();
        }

        private void OnRetarderTorque(DataBusObject obj)
        {
            if (IsEngineRunning || KeyState == 0 && !IsEngineRunning)
            {
                // Any positive torque level shows the image; 0 or a negative level hides it.
                _handler.SetRetarderTorque((int)obj.Value > 0);
                return;
            }
            _handler.SetRetarderTorque(false);
        }
    }
}
