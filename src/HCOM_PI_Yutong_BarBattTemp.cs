/*
 * Drives the battery level and battery temperature squares from telemetry through a
 * Yutong_BarBattTemp_Handler. Ignition and engine events light the bar frames or blank every
 * indicator. Update polls telemetry each frame while the key is not negative, and passes a reading
 * on only when it differs from the cached value. The two cached floats are the only state shared
 * between the event handlers and Update.
 */
using TellaDor.Services.Telemetry;
using UnityEngine;
using VehicleDatabase;

namespace TellaDor.HUD
{
    public class HCOM_PI_Yutong_BarBattTemp : GenericPanelHandlerPI
    {
        HDES_Yutong_BarBattTemp _descriptor;
        Yutong_BarBattTemp_Handler _handler;

        /// <summary>
        /// Last battery level passed to the handler. Update compares new readings against it to
        /// skip unchanged values.
        /// </summary>
        float battLevelValue;
        /// <summary>
        /// Last EngineTemperature reading passed to the handler as the battery temperature, with
        /// the same change check as the level.
        /// </summary>
        float battTempValue;
        /// <summary>
        /// Initialized is set only at the end, so the guards in OnEngineRunning and OnIgnitionKey
        /// ignore events until both _handler and the base class are set up.
        /// </summary>
        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            _descriptor = (HDES_Yutong_BarBattTemp)descriptor;
            _handler = new Yutong_BarBattTemp_Handler(_descriptor);
            
            base.InitializeComponent(screen, descriptor);
            
            Initialized = true;
        }

        protected override void SetInitialValues()
        {
            // Blanks every indicator before the base class applies its own initial values.
            _handler.SetInitialValues();
           

            base.SetInitialValues();

           
        }


        protected override void OnEngineRunning(bool isEngineRunning)
        {
            if (!Initialized)
                return;

            base.OnEngineRunning(isEngineRunning);

            
            // When the engine starts, the current ignition key is read from telemetry and passed
            // through OnIgnitionKey, so the bars light without waiting for a key event.
            if (IsEngineRunning)
            {
                int keyState = (int)_telemetryService.GetValue(TelemetryId.IgnitionKey);

                OnIgnitionKey(keyState);
            }
        }

        protected override void OnIgnitionKey(int keyState)
        {
            if (!Initialized)
                return;

            base.OnIgnitionKey(keyState);

            // KeyState is read after base.OnIgnitionKey has run. A negative key clears the caches
            // and hides the frames, squares, slider and text.
            if (KeyState >= 0)
            {
                _handler.SetBarLevel();
            }
            else
            {
                // Zeroing the caches means the first readings after the key comes back are
                // compared against 0.
                battLevelValue = 0f;
                battTempValue = 0f;
                _handler.ShutOffIndicators();
            }
        }

        

        protected override void Update()
        {
            base.Update();

            if (KeyState >= 0)
            {
                float value;

                // Each reading is skipped when its descriptor has no squares. The handler would
                // ignore it in that case anyway.
                if (_descriptor.battSquares.Length > 0)
                {
                    if (_telemetryService.TryGetValue(TelemetryId.BatteryLevel, out value))
                    {
                        if (value != battLevelValue)
                        {
                            battLevelValue = value;
                            _handler.SetBattLevel(battLevelValue);
                        }
                    }
                }

                if (_descriptor.battTempSquares.Length > 0)
                {
                    if (_telemetryService.TryGetValue(TelemetryId.EngineTemperature, out value))
                    {
                        if (value != battTempValue)
                        {
                            battTempValue = value;
                            _handler.SetBattTemp(battTempValue);
                        }
                    }
                }
            }
        }
    }
}
