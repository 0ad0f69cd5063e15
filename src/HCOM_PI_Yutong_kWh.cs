/*
 * Drives the kW slider from EnginePower telemetry polled in Update through a Yutong_kWh_Handler.
 * kwslider caches the last value sent, so the slider is written only when the value changes.
 */
using TellaDor.Services.Telemetry;

namespace TellaDor.HUD
{
    public class HCOM_PI_Yutong_kWh : GenericPanelHandlerPI
    {
        HDES_Yutong_kWh _descriptor;
        Yutong_kWh_Handler _handler;

        float kWh_hValue;
        float kWh_kmValue;
        float kwslider;

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            _descriptor = (HDES_Yutong_kWh)descriptor;
            _handler = new Yutong_kWh_Handler(_descriptor);

            base.InitializeComponent(screen, descriptor);

            Initialized = true;
        }

        protected override void Update()
        {
            base.Update();

            if (KeyState >= 0)
            {
                float value;

                // Telemetry is not read at all when the descriptor has no kW slider.
                if (_descriptor.kwSlider != null)
                {
                    if (_telemetryService.TryGetValue(TelemetryId.EnginePower, out value))
                    {
                        if (value != kwslider)
                        {
                            kwslider = value;
                            _handler.SetkWValue(kwslider);
                        }
                    }
                }
            }
            else
            {
                // While the key is negative, the slider is parked at -110 once; the cache check
                // stops it being rewritten every frame. After the key returns, the first real
                // reading differs from -110 and goes through.
                if (kwslider != -110f)
                {
                    kwslider = -110;
                    _handler.SetkWValue(kwslider);
                }
            }
        }

    }
}
