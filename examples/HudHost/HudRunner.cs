/*
 * Drives HUD widgets from a text script without the real engine. The constructor resets the
 * PlayerLoop, builds a services object and a screen object, loads a fixed test vehicle and binds
 * the services into a Zenject container. Run reads one command per line and Execute dispatches it.
 * 'widget' commands must come before 'start', which injects both objects and advances one frame,
 * and 'wait' then advances whole 60 Hz frames. Widget layouts are filled by reflection with child
 * objects, and 'show' walks the same fields to print their state; a failing line prints an error
 * and the script goes on.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using SceneReplay;
using TellaDor.Configuration;
using TellaDor.HUD;
using TellaDor.Services;
using TellaDor.Services.Telemetry;
using UnityEngine;
using VehicleDatabase;
using VehicleDynamics;
using Zenject;

namespace HudHost
{
    /// <summary>
    /// Does the host's part of the HUD, as Unity and the simulator would: builds the scene, loads the vehicle, binds the
    /// services, runs frames, feeds the data bus and the telemetry, clicks, and prints what the panel shows.
    /// </summary>
    public class HudRunner
    {
        /// <summary>
        /// One simulated frame at 60 frames a second; Wait turns seconds into a count of these
        /// frames.
        /// </summary>
        private const float FrameSeconds = 1f / 60f;

        private readonly TextWriter _output;
        private readonly DataBusService _dataBus = new DataBusService();
        private readonly TelemetryService _telemetry = new TelemetryService();
        /// <summary>
        /// The configuration file next to the built program is read whole when the runner is
        /// created, so a missing file makes construction fail.
        /// </summary>
        private readonly Configuration _configuration = new Configuration(Path.Combine(AppContext.BaseDirectory, Configuration.FileName));
        private readonly VehicleService _vehicleService = new VehicleService();
        /// <summary>
        /// Field initializers run before the constructor body, so the test vehicle already exists
        /// when the constructor hands it to the vehicle service.
        /// </summary>
        private readonly UserVehicleHelper _vehicle = LoadedVehicle();
        /// <summary>
        /// Receives the loaded vehicle; 'vehicle' paths starting with FuelTank. are set on its
        /// Dynamics.
        /// </summary>
        private readonly Vehicle _mainVehicle = new Vehicle();
        private readonly DiContainer _container = new DiContainer();
        private readonly GameObject _services;
        private readonly GameObject _screen;
        /// <summary>
        /// Widgets in the order they were added; 'set', 'click' and 'slide' act on the last one,
        /// and 'show' prints them in this order.
        /// </summary>
        private readonly List<GameObject> _widgets = new List<GameObject>();
        /// <summary>
        /// Guards the one-time start: widgets can only be added before it, and 'wait' only works
        /// after it.
        /// </summary>
        private bool _started;

        public HudRunner(TextWriter output)
        {
            _output = output;
            PlayerLoop.Reset();

            _services = new GameObject("Services");
            var replay = _services.AddComponent<SceneReplayService>();
            replay.LastReplayTime = 90f;
            // The vehicle is loaded here in the constructor, well before 'start' injects any
            // component.
            _vehicleService.Load(_vehicle, _mainVehicle);

            // Each service is bound as one instance under its interface; Start later injects these
            // into the components on the services and screen objects and their children.
            _container.BindInstance<IDataBusService>(_dataBus);
            _container.BindInstance<ITelemetryService>(_telemetry);
            _container.BindInstance<IConfiguration>(_configuration);
            _container.BindInstance<IVehicleService>(_vehicleService);
            _container.BindInstance<ICoroutineService>(_services.AddComponent<CoroutineService>());
            _container.BindInstance<ISceneReplayService>(replay);
            _container.BindInstance<IDriverTargetService>(new DriverTargetService());

            // Every widget becomes a child of this screen object, so injecting the screen in Start
            // reaches all of them.
            _screen = new GameObject("Screen");
            _screen.AddComponent<HScreen>();
        }

        /// <summary>The vehicle the simulator loads: a speed dial of 0..120 km/h (0..75 mph), 0..3000 rpm, 40..130 degrees.</summary>
        private static UserVehicleHelper LoadedVehicle()
        {
            var vehicle = new UserVehicleHelper();
            // The serialized settings are changed in place on the helper that is returned.
            var settings = vehicle.MotorVehicle.SerializedSettings;
            vehicle.HudData.multiplier = 1;
            settings.engineTempSettings.minTemp = 40f;
            settings.engineTempSettings.breakdownTemp = 130f;
            // The km/h dial tops out at 120 and the mph dial at 75, both with a text percentage of
            // 1.
            SetDial(settings.SpeedSettings, 120f, 1f);
            SetDial(settings.MilesSpeedSettings, 75f, 1f);
            // The RPM dial uses a text percentage of 1000 and range marks at 800, 2200 and 2600.
            SetDial(settings.RPMSettings, 3000f, 1000f);
            settings.RPMSettings.OriginGreenRange = 800f;
            settings.RPMSettings.OriginOrangeRange = 2200f;
            settings.RPMSettings.OriginRedRange = 2600f;
            return vehicle;
        }

        /// <summary>
        /// Every dial sweeps from 120 degrees at zero to -120 at its maximum, a 240 degree arc;
        /// DashboardHandler.GetSerializedSetting turns that into (120 - (-120)) / 100 = 2.4 degrees
        /// per percent.
        /// </summary>
        private static void SetDial(DashboardSettings dial, float valueMax, float textPercentage)
        {
            dial.ValueMax = valueMax;
            dial.ZeroValueAngle = 120f;
            dial.MaxValueAngle = -120f;
            dial.TextPercentage = textPercentage;
        }

        public void Run(TextReader input)
        {
            string line;
            int number = 0;
            // The line number counts every line read, blank and comment lines included, so error
            // messages point at the right script line.
            while ((line = input.ReadLine()) != null)
            {
                number++;
                // Everything from the first # on is a comment; splitting with a null separator
                // splits on any whitespace and drops empty entries, so 'set  a   b # x' gives
                // three words.
                int comment = line.IndexOf('#');
                string[] words = (comment >= 0 ? line.Substring(0, comment) : line)
                    .Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0) continue;
                try
                {
                    // Any exception from a command is caught here, so one bad line does not stop
                    // the rest of the script.
                    Execute(words);
                }
                catch (Exception e)
                {
                    // Calls made through reflection (AddComponent, member getters and setters)
                    // wrap errors in TargetInvocationException; unwrapping reaches the message of
                    // the real cause.
                    while (e is TargetInvocationException && e.InnerException != null)
                        e = e.InnerException;
                    _output.WriteLine("line {0}: '{1}' not done: {2}", number, string.Join(" ", words), e.Message);
                }
            }
        }

        private void Execute(string[] words)
        {
            // Each command checks its argument count first and then parses its words; an unknown
            // first word throws, and Run reports it.
            switch (words[0])
            {
                case "widget":
                    Arguments(words, 2);
                    AddWidget(words[1], words[2]);
                    break;
                case "set":
                    Arguments(words, 2);
                    SetPath(LastDescriptor(), words[1], words[2]);
                    break;
                case "vehicle":
                    Arguments(words, 2);
                    // Paths starting with FuelTank. are resolved from the main vehicle's Dynamics,
                    // every other path from the test vehicle helper, e.g. 'vehicle
                    // HudData.multiplier 2'.
                    SetPath(words[1].StartsWith("FuelTank.") ? (object)_mainVehicle.Dynamics : _vehicle, words[1], words[2]);
                    break;
                case "config":
                    Arguments(words, 2);
                    // Values are stored as text and converted only when a component reads them
                    // through TryGetValue.
                    _configuration.SetValue(words[1], words[2]);
                    break;
                case "bus":
                    Arguments(words, 2);
                    // The key must name a defined DataBusKey exactly, case included; ParseBusValue
                    // picks the value's type.
                    _dataBus.Write(ParseEnum<TellaDor.DataBusKey>(words[1], "data bus key"), ParseBusValue(words[2]));
                    break;
                case "telemetry":
                    Arguments(words, 2);
                    _telemetry.SetValue(ParseEnum<TelemetryId>(words[1], "telemetry id"), ParseFloat(words[2]));
                    break;
                case "start":
                    Arguments(words, 0);
                    Start();
                    break;
                case "wait":
                    Arguments(words, 1);
                    Wait(ParseFloat(words[1]));
                    break;
                case "click":
                    Arguments(words, 1);
                    // The path is resolved on the last widget's descriptor, and the object found
                    // must be a CustomButton or a CustomSlider.
                    Click(Resolve(LastDescriptor(), words[1]));
                    break;
                case "slide":
                    Arguments(words, 2);
                    // Sets the slider's value and raises OnChangeValue, as a user drag would.
                    CustomSlider(words[1]).MoveByUser(ParseFloat(words[2]));
                    break;
                case "show":
                    Arguments(words, 0);
                    Show();
                    break;
                default:
                    throw new InvalidOperationException("unknown command '" + words[0] + "'");
            }
        }

        private static void Arguments(string[] words, int count)
        {
            // count excludes the command word, so 'wait 2' has two words and passes a count of 1.
            if (words.Length != count + 1)
                throw new InvalidOperationException("'" + words[0] + "' takes " + count + " argument(s)");
        }

        /// <summary>
        /// Injection happens only here, after all widgets exist, so every widget's component
        /// receives its services in a single pass; one frame of FrameSeconds is then advanced.
        /// </summary>
        private void Start()
        {
            if (_started)
                throw new InvalidOperationException("the screen has already started");
            _started = true;
            // The services object is injected before the screen.
            _container.InjectGameObject(_services);
            _container.InjectGameObject(_screen);
            PlayerLoop.Frame(FrameSeconds);
        }

        private void Wait(float seconds)
        {
            if (!_started)
                throw new InvalidOperationException("the screen has not started");
            // Seconds are rounded to whole frames: 'wait 2' runs round(2 / (1/60)) = 120 frames,
            // and anything up to half a frame (about 0.0083 s) runs none.
            for (int frames = (int)Math.Round(seconds / FrameSeconds); frames > 0; frames--)
                PlayerLoop.Frame(FrameSeconds);
        }

        private void AddWidget(string componentName, string descriptorName)
        {
            if (_started)
                throw new InvalidOperationException("widgets are added before 'start'");
            // Both names are looked up in the TellaDor.HUD namespace of the assembly that holds
            // HScreen.
            Type component = HudType(componentName, typeof(AbstractHComponent));
            Type descriptor = HudType(descriptorName, typeof(AbstractHComponentDescriptor));

            var widget = new GameObject(componentName);
            widget.transform.SetParent(_screen.transform);
            // The descriptor is added and its layout built before the component, so the layout is
            // complete by the time the component is on the object.
            object layout = AddComponent(widget, descriptor);
            BuildLayout(widget, layout, string.Empty);
            AddComponent(widget, component);
            _widgets.Add(widget);
        }

        private static Type HudType(string name, Type baseType)
        {
            Type type = typeof(HScreen).Assembly.GetType("TellaDor.HUD." + name);
            // Missing types, abstract types and types not derived from the expected base are all
            // refused with the same message.
            if (type == null || type.IsAbstract || !baseType.IsAssignableFrom(type))
                throw new InvalidOperationException("unknown " + baseType.Name + " type '" + name + "'");
            return type;
        }

        private static object AddComponent(GameObject gameObject, Type type)
        {
            // AddComponent<T> is called through reflection because the type is only known at run
            // time.
            return typeof(GameObject).GetMethod(nameof(GameObject.AddComponent)).MakeGenericMethod(type).Invoke(gameObject, null);
        }

        /// <summary>Fills the layout's fields as a prefab would: a child object for each UI field, nested classes filled alike.</summary>
        private void BuildLayout(GameObject widget, object layout, string prefix)
        {
            foreach (FieldInfo field in LayoutFields(layout))
            {
                string name = prefix + field.Name;
                Type type = field.FieldType;
                // Transform fields get a child with an Image, so Describe can print both its angle
                // and its image.
                if (type == typeof(Transform))
                    field.SetValue(layout, Child(widget, name, typeof(UnityEngine.UI.Image)).transform);
                else if (type == typeof(GameObject))
                    field.SetValue(layout, ImagesObject(widget, name));
                else if (type.IsArray && typeof(Component).IsAssignableFrom(type.GetElementType()))
                    field.SetValue(layout, ChildArray(widget, name, type.GetElementType(), 5));
                else if (typeof(Component).IsAssignableFrom(type))
                    field.SetValue(layout, Child(widget, name, type == typeof(UnityEngine.UI.Graphic) ? typeof(UnityEngine.UI.Image) : type));
                else if (type.IsClass && type != typeof(string))
                {
                    object nested = Activator.CreateInstance(type);
                    BuildLayout(widget, nested, name + ".");
                    // A nested Needle gets MaxValue 100 and MaxAngle -180 with the other two left
                    // at 0, so 0..100 maps to 0..-180 degrees; DashboardHandler.SetUpNeedle
                    // replaces all four from the dial settings.
                    if (nested is AbstractHComponentDescriptor.Needle needle)
                    {
                        needle.MaxValue = 100f;
                        needle.MaxAngle = -180f;
                    }
                    field.SetValue(layout, nested);
                }
            }
        }

        private static IEnumerable<FieldInfo> LayoutFields(object layout)
        {
            // Only public instance fields count, and those declared in UnityEngine are left out,
            // so only the layout's own fields are built and shown.
            return layout.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance)
                .Where(field => field.DeclaringType.Namespace != "UnityEngine");
        }

        private static Component Child(GameObject parent, string name, Type type)
        {
            var child = new GameObject(name);
            child.transform.SetParent(parent.transform);
            return (Component)AddComponent(child, type);
        }

        private static GameObject ImagesObject(GameObject parent, string name)
        {
            // The holder and its images share the field's name, the images adding [0] and [1].
            var images = new GameObject(name);
            images.transform.SetParent(parent.transform);
            ChildArray(images, name, typeof(UnityEngine.UI.Image), 2);
            return images;
        }

        private static Array ChildArray(GameObject parent, string name, Type type, int count)
        {
            // A typed array is created so that it can be assigned to a field of that element type.
            Array array = Array.CreateInstance(type, count);
            for (int i = 0; i < count; i++)
                array.SetValue(Child(parent, name + "[" + i + "]", type), i);
            return array;
        }

        private object LastDescriptor()
        {
            if (_widgets.Count == 0)
                throw new InvalidOperationException("there is no widget yet");
            // GetComponent finds the descriptor by its base class; the result is returned as
            // object so that Resolve and SetPath can walk it by reflection.
            return _widgets[_widgets.Count - 1].GetComponent<AbstractHComponentDescriptor>();
        }

        /// <summary>Sets the member at the end of a dotted path; an array of images takes the number of images it holds.</summary>
        private void SetPath(object root, string path, string value)
        {
            // Everything before the last dot is resolved to the object that owns the member, and a
            // path with no dot sets a member of root itself; 'set needle.MaxValue 50' resolves
            // needle and sets its float MaxValue to 50.
            int last = path.LastIndexOf('.');
            object target = last < 0 ? root : Resolve(root, path.Substring(0, last));
            string name = path.Substring(last + 1);
            MemberInfo member = Member(target, name);
            Type type = member is FieldInfo field ? field.FieldType : ((PropertyInfo)member).PropertyType;

            object converted;
            // For an array member the value is a count: 'set icons 3' replaces the array with
            // three new children of the last widget, named from the full path.
            if (type.IsArray)
                converted = ChildArray(_widgets[_widgets.Count - 1], path, type.GetElementType(), (int)ParseFloat(value));
            else
                converted = Convert.ChangeType(value, type, CultureInfo.InvariantCulture);

            if (member is FieldInfo f)
                f.SetValue(target, converted);
            else
                ((PropertyInfo)member).SetValue(target, converted);
        }

        private static object Resolve(object root, string path)
        {
            object current = root;
            // Each dotted name goes through a public field or property; a null at any step stops
            // with a message naming the path.
            foreach (string name in path.Split('.'))
            {
                MemberInfo member = Member(current, name);
                current = member is FieldInfo field ? field.GetValue(current) : ((PropertyInfo)member).GetValue(current);
                if (current == null)
                    throw new InvalidOperationException("'" + path + "' is empty");
            }
            return current;
        }

        private static MemberInfo Member(object target, string name)
        {
            Type type = target.GetType();
            // A field wins over a property of the same name; only public instance members are
            // found.
            MemberInfo member = (MemberInfo)type.GetField(name, BindingFlags.Public | BindingFlags.Instance)
                ?? type.GetProperty(name, BindingFlags.Public | BindingFlags.Instance);
            if (member == null)
                throw new InvalidOperationException("unknown path: " + type.Name + " has no '" + name + "'");
            return member;
        }

        private TellaDor.Core.UI.CustomSlider CustomSlider(string path)
        {
            return Resolve(LastDescriptor(), path) as TellaDor.Core.UI.CustomSlider
                ?? throw new InvalidOperationException("'" + path + "' is not a CustomSlider");
        }

        private static void Click(object target)
        {
            // A button raises its click event; a slider raises its press event, not a value
            // change.
            if (target is TellaDor.Core.UI.CustomButton button)
                button.OnPointerClick();
            else if (target is TellaDor.Core.UI.CustomSlider slider)
                slider.OnPointerDown();
            else
                throw new InvalidOperationException("only a CustomButton or a CustomSlider can be clicked");
        }

        private static T ParseEnum<T>(string text, string what) where T : struct
        {
            // IsDefined is checked because Enum.TryParse also accepts numbers such as 42 that name
            // no member; names are matched case-sensitively.
            if (!Enum.TryParse(text, false, out T value) || !Enum.IsDefined(typeof(T), value))
                throw new InvalidOperationException("unknown " + what + " '" + text + "'");
            return value;
        }

        private static float ParseFloat(string text)
        {
            if (!float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out float value))
                throw new InvalidOperationException("'" + text + "' is not a number");
            return value;
        }

        /// <summary>true/false a bool, 3 an int, 3.5 a float, a TransferState by its name.</summary>
        private static object ParseBusValue(string text)
        {
            // The order picks the type: 'true' is a bool, '3' is an int, so the float 3 must be
            // written '3.0'; a TransferState name is tried before the float fallback.
            if (bool.TryParse(text, out bool flag))
                return flag;
            if (int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out int number))
                return number;
            if (Enum.TryParse(text, false, out TransferState transfer) && Enum.IsDefined(typeof(TransferState), transfer))
                return transfer;
            return ParseFloat(text);
        }

        private void Show()
        {
            foreach (GameObject widget in _widgets)
            {
                if (!widget)
                {
                    _output.WriteLine("{0}: destroyed", widget.name);
                    continue;
                }
                // An inactive widget is marked, but its fields are still printed.
                _output.WriteLine("{0}:{1}", widget.name, widget.activeSelf ? string.Empty : " inactive");
                ShowLayout(widget.GetComponent<AbstractHComponentDescriptor>(), string.Empty);
            }
        }

        private void ShowLayout(object layout, string prefix)
        {
            // Walks the same fields with the same prefixes as BuildLayout, so the printed names
            // match the paths that 'set' and 'click' take.
            foreach (FieldInfo field in LayoutFields(layout))
            {
                object value = field.GetValue(layout);
                string name = prefix + field.Name;
                // A needle prints only its pivot's angle, nested layouts recurse, and null and
                // value fields print nothing.
                if (value is AbstractHComponentDescriptor.Needle needle)
                    _output.WriteLine("  {0}: {1}", name, Angle(needle.Pivot));
                else if (value is Component || value is GameObject || value is Array)
                    _output.WriteLine("  {0}: {1}", name, Describe(value));
                else if (value != null && field.FieldType.IsClass && field.FieldType != typeof(string))
                    ShowLayout(value, name + ".");
            }
        }

        private static string Describe(object value)
        {
            // Cases are tried in order, and CustomSlider derives from Slider, so a custom slider
            // prints its value.
            switch (value)
            {
                case Array array:
                    return "[" + string.Join(", ", array.Cast<object>().Select(Describe)) + "]";
                case GameObject gameObject:
                    return (gameObject.activeSelf ? "active " : "inactive ") + Describe(gameObject.GetComponentsInChildren<UnityEngine.UI.Image>());
                case Transform transform:
                    return Angle(transform) + " " + Describe(transform.GetComponent<UnityEngine.UI.Image>());
                case UnityEngine.UI.Slider slider:
                    return Number(slider.value);
                case TellaDor.Core.UI.CustomButton button:
                    return button.gameObject.activeSelf ? "active" : "inactive";
                case UnityEngine.UI.Text text:
                    // A text with zero alpha, which is how GenericPanelBase.SetActive hides a
                    // graphic, is marked off.
                    return "\"" + text.text + "\"" + (text.color.a == 0f ? " off" : string.Empty);
                case UnityEngine.UI.Image image:
                    Color color = image.color;
                    // Alpha 0 reads off and anything else on; a non-white colour adds e.g.
                    // rgb(1,0.5,0), and a partial fill adds e.g. 'fill 0.25'.
                    string state = color.a == 0f ? "off" : "on";
                    if (color.r != 1f || color.g != 1f || color.b != 1f)
                        state += string.Format(CultureInfo.InvariantCulture, " rgb({0:0.##},{1:0.##},{2:0.##})", color.r, color.g, color.b);
                    if (image.fillAmount < 1f)
                        state += " fill " + Number(image.fillAmount);
                    return state;
                default:
                    return value == null ? "none" : value.ToString();
            }
        }

        private static string Angle(Transform pivot)
        {
            // Euler angles come in 0..360; values above 180 are shown as negative, so 300 prints
            // as -60deg.
            float angle = pivot.localEulerAngles.z;
            return (angle > 180f ? angle - 360f : angle).ToString("0.#", CultureInfo.InvariantCulture) + "deg";
        }

        private static string Number(float value)
        {
            // At most two decimals, with trailing zeros dropped: 0.5 prints as 0.5 and one third
            // as 0.33.
            return value.ToString("0.##", CultureInfo.InvariantCulture);
        }
    }
}
