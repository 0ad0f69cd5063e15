/*
 * Holds fake gauge panels for the ammeter, brake pressure and diesel exhaust, in slider and needle
 * forms, whose readings follow the ignition key, the engine-running flag and the brake pedal.
 * HCOM_FakeNeedles and HCOM_FakeSliders get these from the databus: they subscribe to BrakePedal
 * and override the key and engine callbacks. The PI variants receive the same callbacks as plain
 * values and poll the telemetry service for the brake pedal on every Update. Needle panels hand
 * the work to FakeNeedles with a NeedleHandler built with 5, and slider panels hand it to
 * FakeSliders, which sets slider values directly.
 */
using TellaDor.Services;
using TellaDor.Services.Telemetry;
using UnityEngine;
using Zenject;

namespace TellaDor.HUD
{
    /// <summary>
    /// Slider counterpart of FakeNeedles: it follows the same key-state rules, but values are
    /// assigned at once instead of animated.
    /// </summary>
    public class FakeSliders
    {
        private readonly HDES_TP_FakeSliders _descriptor;

        /// <summary>
        /// Set by InitialState from CalculatePercentageValue(50) and CalculatePercentageValue(85);
        /// both stay 0 until InitialState has run.
        /// </summary>
        private float AmmeterMidValue = 0;
        private float DieselExhaustMidValue = 0;

        public FakeSliders(HDES_TP_FakeSliders descriptor)
        {
            _descriptor = descriptor;
        }
       
        /// <summary>
        /// Zeroes each present slider and caches the mid values; IndicatorsAnimation also uses this
        /// as the reset for key -1.
        /// </summary>
        internal void InitialState()
        {
            if (ObjectUtil.IsNotNull(_descriptor.AmmeterSlider))
            {
                _descriptor.AmmeterSlider.value = 0;

                AmmeterMidValue = CalculatePercentageValue(50);
            }
            if (ObjectUtil.IsNotNull(_descriptor.BrakePressureSlider))
            {
                _descriptor.BrakePressureSlider.value = 0;
            }
            if (ObjectUtil.IsNotNull(_descriptor.DieselExhaustSlider))
            {
                _descriptor.DieselExhaustSlider.value = 0;

                DieselExhaustMidValue = CalculatePercentageValue(85);
            }
        }

        /// <summary>
        /// While the engine runs, a pedal input of 0.5 gives 0.6. With the engine off, the slider
        /// drops to 0.
        /// </summary>
        internal void SetBrakeSlider(float value, bool isEngineRunning)
        {
            if (ObjectUtil.IsNotNull(_descriptor.BrakePressureSlider) && isEngineRunning)
            {
                _descriptor.BrakePressureSlider.value = value + 0.1f; //0.1f == brake always has a little working value

                return;
            }
            if (ObjectUtil.IsNotNull(_descriptor.BrakePressureSlider) && !isEngineRunning)
            {
                _descriptor.BrakePressureSlider.value = 0;
            }
        }

        /// <summary>
        /// A key above 0 sets the ammeter and exhaust to their cached values and the brake to 0.1.
        /// Key 0 with the engine off sets only the ammeter, and -1 resets everything. Key 0 with
        /// the engine running, or any key below -1, changes nothing.
        /// </summary>
        internal void IndicatorsAnimation(int keyState, bool isEngineRunning)
        {
            if (keyState > 0)
            {
                if (ObjectUtil.IsNotNull(_descriptor.AmmeterSlider))
                {
                    _descriptor.AmmeterSlider.value = AmmeterMidValue;
                }
                if (ObjectUtil.IsNotNull(_descriptor.BrakePressureSlider))
                {
                    _descriptor.BrakePressureSlider.value = 0.1f;
                }
                if (ObjectUtil.IsNotNull(_descriptor.DieselExhaustSlider))
                {
                    _descriptor.DieselExhaustSlider.value = DieselExhaustMidValue;
                }
            }
            else if (keyState == 0 && !isEngineRunning)
            {
                if (ObjectUtil.IsNotNull(_descriptor.AmmeterSlider))
                {
                    _descriptor.AmmeterSlider.value = CalculatePercentageValue(33);
                }
            }
            else if (keyState == -1)
            {
                InitialState();
            }
        }

        /// <summary>
        /// Computes percentage plus 100: 50 gives 100/(1/0.5) + 100 = 150, 85 gives 185 and 33
        /// gives about 133. Unity's Slider clamps these values to its own maxValue. A percentage of
        /// 0 returns 0 before 1/0 is formed.
        /// </summary>
        private float CalculatePercentageValue(float percentage)
        {
            if (percentage == 0)
                return 0;

            float fim = 100 / (1 / (percentage / 100));

            return fim + 100;
        }
    }

    public class HCOM_FakeNeedles : GenericPanelHandler
    {
        private HDES_TP_FakeNeedles _descriptor;
        private FakeNeedles _fakeNeedles;
        protected NeedleHandler _needleHandler;
        [Inject] private IInputService _inputService;

        /// <summary>
        /// Creates the NeedleHandler before InitialState, because InitialState uses it to start
        /// every needle's animation. Initialized is set last.
        /// </summary>
        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            _descriptor = (HDES_TP_FakeNeedles)descriptor;
            base.InitializeComponent(screen, descriptor);

            _fakeNeedles = new FakeNeedles(_descriptor, _inputService, coroutineService);
            _needleHandler = new NeedleHandler(5, databus, coroutineService);
            
            _fakeNeedles.InitialState(_needleHandler);
            Initialized = true;
        }

        protected override void SubscribeToBus()
        {
            base.SubscribeToBus();

            // Brake pedal changes drive the brake needle; the key and engine flags arrive through
            // the overridden base callbacks.
            databus.SubscribeOnChangeValue(DataBusKey.BrakePedal, SetBrakeNeedle);
        }

        protected override void OnEngineRunning(DataBusObject obj)
        {
            base.OnEngineRunning(obj);

            // When IsEngineRunning is true after the base call, replays the current ignition key
            // (default 0) so the indicators match it.
            if (IsEngineRunning)
                OnIgnitionKey(new DataBusObject(DataBusKey.IgnitionKey, GetValue<int>(DataBusKey.IgnitionKey, 0)));
        }

        protected override void OnIgnitionKey(DataBusObject obj)
        {
            base.OnIgnitionKey(obj);

            // Uses KeyState and IsEngineRunning as the base call leaves them.
            _fakeNeedles.IndicatorsAnimation(KeyState, IsEngineRunning, _needleHandler);
        }

        private void SetBrakeNeedle(DataBusObject obj)
        {
            // This is an unboxing cast: the bus value must be a boxed float, and any other type
            // throws InvalidCastException.
            float value = (float)obj.Value;

            _fakeNeedles.SetBrakeNeedle(value, IsEngineRunning, _needleHandler);
        }

        protected override void UnsubscribeToBus()
        {
            base.UnsubscribeToBus();

            databus.UnsubscribeOnChangeValue(DataBusKey.BrakePedal, SetBrakeNeedle);
        }

        private void OnDestroy()
        {
            coroutineService.StopAllCoroutines(this);
        }
    }

    public class HCOM_FakeSliders : GenericPanelHandler
    {
        private HDES_TP_FakeSliders _descriptor;
        private FakeSliders _fakeSliders;

        /// <summary>
        /// Builds FakeSliders and zeroes the sliders before marking the panel initialized.
        /// </summary>
        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            _descriptor = (HDES_TP_FakeSliders)descriptor;
            base.InitializeComponent(screen, descriptor);
            
            _fakeSliders = new FakeSliders(_descriptor);
            
            _fakeSliders.InitialState();
            Initialized = true;
        }

        protected override void SubscribeToBus()
        {
            base.SubscribeToBus();

            databus.SubscribeOnChangeValue(DataBusKey.BrakePedal, SetBrakeSlider);
        }

        protected override void OnEngineRunning(DataBusObject obj)
        {
            base.OnEngineRunning(obj);

            if (IsEngineRunning)
                OnIgnitionKey(new DataBusObject(DataBusKey.IgnitionKey, GetValue<int>(DataBusKey.IgnitionKey, 0)));
        }

        protected override void OnIgnitionKey(DataBusObject obj)
        {
            base.OnIgnitionKey(obj);

            _fakeSliders.IndicatorsAnimation(KeyState, IsEngineRunning);
        }

        private void SetBrakeSlider(DataBusObject obj)
        {
            // The same unboxing rule applies: only a boxed float is accepted.
            float value = (float)obj.Value;

            _fakeSliders.SetBrakeSlider(value, IsEngineRunning);
        }

        protected override void UnsubscribeToBus()
        {
            base.UnsubscribeToBus();

            databus.UnsubscribeOnChangeValue(DataBusKey.BrakePedal, SetBrakeSlider);
        }

        private void OnDestroy()
        {
            coroutineService.StopAllCoroutines(this);
        }
    }

    /// <summary>
    /// Telemetry-driven needle panel. Its descriptor comes from GetComponent on this object, not
    /// from the descriptor argument.
    /// </summary>
    public class HCOM_PI_FakeNeedles : GenericPanelHandlerPI
    {
        private HDES_TP_FakeNeedles _descriptor;
        private FakeNeedles _fakeNeedles;
        private NeedleHandler _needleHandler;
        [Inject] private IInputService _inputService;

        /// <summary>
        /// Last brake value forwarded. It starts at 0, so a first reading of exactly 0 is not
        /// forwarded.
        /// </summary>
        private float _brakePedal;

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            _descriptor = GetComponent<HDES_TP_FakeNeedles>();
            base.InitializeComponent(screen, descriptor);

            _fakeNeedles = new FakeNeedles(_descriptor, _inputService, coroutineService);
            _needleHandler = new NeedleHandler(5f, _telemetryService, coroutineService);

            _fakeNeedles.InitialState(_needleHandler);
            
            Initialized = true;
        }

        protected override void OnEngineRunning(bool isEngineRunning)
        {
            // Callbacks can arrive before InitializeComponent has created FakeNeedles, so each one
            // returns until Initialized is set.
            if (!Initialized) return;
            base.OnEngineRunning(isEngineRunning);

            // Reads the ignition key from telemetry and replays it on every engine change, whether
            // the engine started or stopped.
            int keyState = (int) _telemetryService.GetValue(TelemetryId.IgnitionKey);
            OnIgnitionKey(keyState);
        }

        protected override void OnIgnitionKey(int keyState)
        {
            if (!Initialized) return;
            base.OnIgnitionKey(keyState);
            
            _fakeNeedles.IndicatorsAnimation(KeyState, IsEngineRunning, _needleHandler);
        }

        protected override void Update()
        {
            if (!Initialized) return;

            base.Update();

            // Polled every frame because this variant has no brake-pedal subscription.
            CheckBrakePedal();
        }

        private void CheckBrakePedal()
        {
            if (_telemetryService.TryGetValue(TelemetryId.BrakePedal, out float result))
            {
                // Exact float comparison: any change is forwarded, and an unchanged reading does
                // not restart the brake needle's coroutine every frame.
                if (result != _brakePedal)
                {
                    _brakePedal = result;
                    _fakeNeedles.SetBrakeNeedle(result, IsEngineRunning, _needleHandler);
                }
            }
        }
    }

    /// <summary>
    /// Telemetry-driven slider panel that follows the same flow as HCOM_PI_FakeNeedles, without a
    /// NeedleHandler.
    /// </summary>
    public class HCOM_PI_FakeSliders : GenericPanelHandlerPI
    {
        private HDES_TP_FakeSliders _descriptor;
        private FakeSliders _fakeSliders;

        private float _brakePedal;

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            _descriptor = GetComponent<HDES_TP_FakeSliders>();
            base.InitializeComponent(screen, descriptor);
            
            _fakeSliders = new FakeSliders(_descriptor);
            
            _fakeSliders.InitialState();
            
            Initialized = true;
        }
        
        protected override void OnEngineRunning(bool isEngineRunning)
        {
            if (!Initialized) return;
            base.OnEngineRunning(isEngineRunning);

            // Unlike the databus panels, this replays the key whether the engine started or
            // stopped.
            int keyState = (int) _telemetryService.GetValue(TelemetryId.IgnitionKey);
            OnIgnitionKey(keyState);
        }

        protected override void OnIgnitionKey(int keyState)
        {
            if (!Initialized) return;
            base.OnIgnitionKey(keyState);

            _fakeSliders.IndicatorsAnimation(KeyState, IsEngineRunning );
        }
        
        protected override void Update()
        {
            if (!Initialized) return;
            
            base.Update();

            CheckBrakePedal();
        }

        private void CheckBrakePedal()
        {
            if (_telemetryService.TryGetValue(TelemetryId.BrakePedal, out float result))
            {
                // Forwards only changed readings; if telemetry never has a value, the slider is
                // left untouched.
                if (result != _brakePedal)
                {
                    _brakePedal = result;
                    _fakeSliders.SetBrakeSlider(result, IsEngineRunning);
                }
            }
        }
    }
}
