/*
 * Lights panel that extends MSPLightsHandler with beam, fog, warning, full-beam and position lamps
 * read from an HDES_PP_Lights on the same GameObject. It registers those lamps under their databus
 * keys in InitDict and routes their changes to the inherited ApplyOnPanel. It also passes the
 * blinker images each frame to the inherited CheckBlinkers. The display hooks cover the six lamps
 * plus both blinkers, either from bus values or forced to one state.
 */
namespace TellaDor.HUD
{
    public class PPLightsHandler : MSPLightsHandler
    {
        private HDES_PP_Lights _descLights;

        /// <summary>
        /// _descLights comes from GetComponent, not the descriptor argument, and is set before
        /// base.InitializeComponent so it is available to InitDict and the other overrides if the
        /// base calls them.
        /// </summary>
        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            _descLights = GetComponent<HDES_PP_Lights>();
            base.InitializeComponent(screen, descriptor);
            Initialized = true;
        }

        protected override void InitDict()
        {
            // The base registrations are kept; the blinkers are not added here and are passed to
            // CheckBlinkers in Update instead.
            base.InitDict();
            AddSprite(DataBusKey.BeamLights, _descLights.BeamLights);
            AddSprite(DataBusKey.FrontFogLights, _descLights.FrontFogLights);
            AddSprite(DataBusKey.RearFogLights, _descLights.RearFogLights);
            AddSprite(DataBusKey.WarningLights, _descLights.Warning);
            AddSprite(DataBusKey.FullBeamLights, _descLights.FullBeamLights);
            AddSprite(DataBusKey.PositionLights, _descLights.PositionLights);
        }

        protected override void SubscribeToBus()
        {
            base.SubscribeToBus();

            // Every key subscribed here must be removed with the same ApplyOnPanel delegate in
            // UnsubscribeToBus, or the handler stays attached to the bus.
            databus.SubscribeOnChangeValue(DataBusKey.BeamLights, ApplyOnPanel);
            databus.SubscribeOnChangeValue(DataBusKey.FrontFogLights, ApplyOnPanel);
            databus.SubscribeOnChangeValue(DataBusKey.RearFogLights, ApplyOnPanel);
            databus.SubscribeOnChangeValue(DataBusKey.WarningLights, ApplyOnPanel);
            databus.SubscribeOnChangeValue(DataBusKey.FullBeamLights, ApplyOnPanel);
            databus.SubscribeOnChangeValue(DataBusKey.PositionLights, ApplyOnPanel);
        }

        protected override void UnsubscribeToBus()
        {
            base.UnsubscribeToBus();

            databus.UnsubscribeOnChangeValue(DataBusKey.BeamLights, ApplyOnPanel);
            databus.UnsubscribeOnChangeValue(DataBusKey.FrontFogLights, ApplyOnPanel);
            databus.UnsubscribeOnChangeValue(DataBusKey.RearFogLights, ApplyOnPanel);
            databus.UnsubscribeOnChangeValue(DataBusKey.WarningLights, ApplyOnPanel);
            databus.UnsubscribeOnChangeValue(DataBusKey.FullBeamLights, ApplyOnPanel);
            databus.UnsubscribeOnChangeValue(DataBusKey.PositionLights, ApplyOnPanel);
        }

        protected override void DisplayIndicators(bool state)
        {
            // Each lamp follows its bus value with state as the fallback, including the two
            // blinker keys that this class does not subscribe to.
            SetActive(_descLights.BeamLights, GetValue(DataBusKey.BeamLights, state));
            SetActive(_descLights.FrontFogLights, GetValue(DataBusKey.FrontFogLights, state));
            SetActive(_descLights.RearFogLights, GetValue(DataBusKey.RearFogLights, state));
            SetActive(_descLights.FullBeamLights, GetValue(DataBusKey.FullBeamLights, state));
            SetActive(_descLights.PositionLights, GetValue(DataBusKey.PositionLights, state));
            SetActive(_descLights.LeftBlinker, GetValue(DataBusKey.LeftBlinkerLights, state));
            SetActive(_descLights.RightBlinker, GetValue(DataBusKey.RightBlinkerLights, state));
            SetActive(_descLights.Warning, GetValue(DataBusKey.WarningLights, state));
        }

        protected override void ForceDisplayIndicators(bool state)
        {
            // Forcing ignores bus values and sets all eight lamps, blinkers included, to the same
            // state.
            SetActive(_descLights.BeamLights, state);
            SetActive(_descLights.FrontFogLights, state);
            SetActive(_descLights.RearFogLights, state);
            SetActive(_descLights.FullBeamLights, state);
            SetActive(_descLights.PositionLights, state);
            SetActive(_descLights.LeftBlinker, state);
            SetActive(_descLights.RightBlinker, state);
            SetActive(_descLights.Warning, state);
        }

        void Update()
        {
            // Runs every frame as Unity's Update message while the component is enabled,
            // independent of the display hooks.
            CheckBlinkers(_descLights.LeftBlinker, _descLights.RightBlinker);
        }
    }
}
