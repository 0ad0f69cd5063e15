/*
 * Connects a HUD panel to the data bus. InitializeComponent subscribes the ignition-key and
 * engine-running handlers, and OnDisable and OnEnable remove and restore those subscriptions when
 * the object is toggled. ShowCurrentState pushes the present bus values through the same handlers,
 * so a freshly shown panel matches the bus before any change event arrives. Subclasses that add
 * keys override SubscribeToBus and UnsubscribeToBus as a pair, calling base in each.
 */
using TellaDor.Services;
using VehicleDynamics;
using Zenject;

namespace TellaDor.HUD
{
    /// <summary>A panel that shows the simulator's own vehicle through the data bus.</summary>
    public abstract class GenericPanelHandler : GenericPanelBase<DataBusKey>
    {
        [Inject] protected IDataBusService databus;
        [Inject] protected IVehicleService vehicleService;

        /// <summary>
        /// Null until InitializeComponent runs, so an OnEnable before initialization subscribes
        /// nothing; after that, true means the handlers are on the bus and false means OnDisable
        /// removed them.
        /// </summary>
        private bool? _subscribed;

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            base.InitializeComponent(screen, descriptor);
            SubscribeToBus();
            _subscribed = true;
        }

        protected override void ShowCurrentState()
        {
            bool isEngineRunning = GetValue(DataBusKey.EngineRunning, false);
            int keyState = GetValue(DataBusKey.IgnitionKey, -1);
            // KeyState is updated only while the engine runs; with the engine off it keeps its
            // earlier value, and -1 is the key-off value other panels compare against.
            if (isEngineRunning)
                KeyState = keyState;
            OnEngineRunning(new DataBusObject(DataBusKey.EngineRunning, isEngineRunning));
            OnIgnitionKey(new DataBusObject(DataBusKey.IgnitionKey, keyState));
        }

        protected virtual void SubscribeToBus()
        {
            databus.SubscribeOnChangeValue(DataBusKey.IgnitionKey, OnIgnitionKey);
            databus.SubscribeOnChangeValue(DataBusKey.EngineRunning, OnEngineRunning);
        }

        protected virtual void UnsubscribeToBus()
        {
            databus.UnsubscribeOnChangeValue(DataBusKey.IgnitionKey, OnIgnitionKey);
            databus.UnsubscribeOnChangeValue(DataBusKey.EngineRunning, OnEngineRunning);
        }

        protected virtual void OnIgnitionKey(DataBusObject obj)
        {
            // The unboxing cast requires the bus to hold this key as an int; any other stored type
            // throws here.
            ApplyIgnitionKey((int)obj.Value);
        }

        protected virtual void OnEngineRunning(DataBusObject obj)
        {
            ApplyEngineRunning((bool)obj.Value);
        }

        protected void ApplyOnPanel(DataBusObject obj)
        {
            // Goes through ValueConverter, so a stored float or int counts as true whenever it is
            // not zero.
            ApplyOnPanel(obj.Id, ValueConverter.To<bool>(obj.Value));
        }

        protected override T GetValue<T>(DataBusKey key, T defaultValue)
        {
            return databus.Contains(key) ? databus.Read<T>(key) : defaultValue;
        }

        private void OnEnable()
        {
            if (_subscribed == false)
            {
                SubscribeToBus();
                _subscribed = true;
            }
        }

        private void OnDisable()
        {
            if (_subscribed == true)
            {
                UnsubscribeToBus();
                _subscribed = false;
            }
        }
    }
}
