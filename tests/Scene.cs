/*
 * Builds a HUD screen by hand. The data bus, telemetry, vehicle, configuration and coroutine
 * services are bound into a Zenject container. Widget adds a component under the screen, with a
 * layout whose UI fields are filled by reflection. Start injects the services object and then the
 * screen, and runs one frame. Constructing a Scene resets PlayerLoop, so each test begins from a
 * fresh loop.
 */
using System.IO;
using System.Reflection;
using TellaDor.Configuration;
using TellaDor.HUD;
using TellaDor.Services;
using TellaDor.Services.Telemetry;
using UnityEngine;
using UnityEngine.UI;
using VehicleDynamics;
using Zenject;

namespace HudTests
{
    /// <summary>
    /// A screen built by hand, for what the host's script does not do: a vehicle that is loaded after the screen
    /// starts, settings of one's own, a widget turned off and on.
    /// </summary>
    public class Scene
    {
        /// <summary>
        /// Public so tests can write bus values, set telemetry and load vehicles directly.
        /// </summary>
        public readonly DataBusService DataBus = new DataBusService();
        public readonly TelemetryService Telemetry = new TelemetryService();
        public readonly VehicleService VehicleService = new VehicleService();
        private readonly DiContainer _container = new DiContainer();
        private readonly GameObject _services;
        private readonly GameObject _screen;

        public Scene(IConfiguration configuration = null)
        {
            PlayerLoop.Reset();
            _services = new GameObject("Services");
            _screen = new GameObject("Screen");
            _container.BindInstance<IDataBusService>(DataBus);
            _container.BindInstance<ITelemetryService>(Telemetry);
            _container.BindInstance<IVehicleService>(VehicleService);
            // With no configuration given, settings are read from the Configuration.FileName file
            // in the test binaries' folder.
            _container.BindInstance(configuration ?? new Configuration(Path.Combine(System.AppContext.BaseDirectory, Configuration.FileName)));
            // The coroutine service is a component on the Services object, which Start injects
            // before the screen.
            _container.BindInstance<ICoroutineService>(_services.AddComponent<CoroutineService>());
            _screen.AddComponent<HScreen>();
        }

        /// <summary>A widget under the screen: each slider spans 0..100, each needle 0..100 over 0..-180 degrees.</summary>
        public TLayout Widget<TComponent, TLayout>() where TComponent : AbstractHComponent, new() where TLayout : AbstractHComponentDescriptor, new()
        {
            var widget = new GameObject(typeof(TComponent).Name);
            widget.transform.SetParent(_screen.transform);
            var layout = widget.AddComponent<TLayout>();
            // Only fields declared on TLayout itself are filled; any inherited from a base
            // descriptor keep their defaults.
            foreach (FieldInfo field in typeof(TLayout).GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
            {
                if (field.FieldType == typeof(Slider))
                {
                    var slider = Child<Slider>(widget);
                    // A 0..100 span means a written 40 reads back as 40.
                    slider.maxValue = 100f;
                    field.SetValue(layout, slider);
                }
                else if (field.FieldType == typeof(Text))
                    field.SetValue(layout, Child<Text>(widget));
                else if (field.FieldType == typeof(Image))
                    field.SetValue(layout, Child<Image>(widget));
                else if (field.FieldType == typeof(Image[]))
                    field.SetValue(layout, new[] { Child<Image>(widget), Child<Image>(widget), Child<Image>(widget) });
                else if (field.FieldType == typeof(AbstractHComponentDescriptor.Needle))
                    field.SetValue(layout, new AbstractHComponentDescriptor.Needle { Pivot = Child<Image>(widget).transform, MaxValue = 100f, MaxAngle = -180f });
            }
            // The component is added only after every field is set, so it is never put beside a
            // half-filled layout.
            widget.AddComponent<TComponent>();
            return layout;
        }

        private static T Child<T>(GameObject parent) where T : Component, new()
        {
            var child = new GameObject(typeof(T).Name);
            child.transform.SetParent(parent.transform);
            return child.AddComponent<T>();
        }

        /// <summary>Injects the services and runs the first frame, in which the screen starts its widgets.</summary>
        public void Start()
        {
            _container.InjectGameObject(_services);
            _container.InjectGameObject(_screen);
            // This first 1/60 s frame is the one in which the screen starts its widgets.
            PlayerLoop.Frame(1f / 60f);
        }

        public static void Wait(float seconds)
        {
            // The frame count is found by a float comparison, so 3 s runs 180 frames, 0.1 s runs
            // 6, and a fraction of a frame rounds up to a whole one.
            for (int frame = 0; frame < seconds * 60f; frame++)
                PlayerLoop.Frame(1f / 60f);
        }

        /// <summary>The needle's angle in -180..180.</summary>
        public static float Angle(AbstractHComponentDescriptor.Needle needle)
        {
            float angle = needle.Pivot.localEulerAngles.z;
            // localEulerAngles.z comes in 0..360 and is folded, so 350 gives -10, while exactly
            // 180 stays 180.
            return angle > 180f ? angle - 360f : angle;
        }
    }
}
