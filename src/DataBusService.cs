/*
 * Keeps one value per key and a per-key delegate chain for each kind of subscriber. Read converts
 * the stored value through ValueConverter, so a reader may ask for another type than the one
 * written, for example a float read as bool.
 */
using System;
using System.Collections.Generic;

namespace TellaDor.Services
{
    /// <summary>
    /// The simulator's data bus: the last value written under each key. OnWrite subscribers hear every write,
    /// OnChange subscribers only a write that changes the stored value.
    /// </summary>
    public class DataBusService : IDataBusService
    {
        private readonly Dictionary<DataBusKey, object> _values = new Dictionary<DataBusKey, object>();
        private readonly Dictionary<DataBusKey, Action<DataBusObject>> _onChange = new Dictionary<DataBusKey, Action<DataBusObject>>();
        private readonly Dictionary<DataBusKey, Action<DataBusObject>> _onWrite = new Dictionary<DataBusKey, Action<DataBusObject>>();

        public void Write(DataBusKey key, object value)
        {
            // A key's first write always counts as a change, even a null one. Later writes compare
            // with object.Equals, so a boxed int 3 replaced by a float 3f counts as a change.
            bool changed = !_values.TryGetValue(key, out object previous) || !Equals(previous, value);
            _values[key] = value;

            var data = new DataBusObject(key, value);
            // The value is stored before any listener runs, so a listener that reads the key sees
            // the new value. Write listeners run before change listeners.
            if (_onWrite.TryGetValue(key, out var onWrite))
                onWrite?.Invoke(data);
            if (changed && _onChange.TryGetValue(key, out var onChange))
                onChange?.Invoke(data);
        }

        public T Read<T>(DataBusKey key)
        {
            // A key that was never written gives default(T), so Read<bool> and Read<float> cannot
            // tell an unset key from false or 0; Contains tells them apart.
            return _values.TryGetValue(key, out object value) ? ValueConverter.To<T>(value) : default(T);
        }

        public bool Contains(DataBusKey key)
        {
            return _values.ContainsKey(key);
        }

        public void SubscribeOnChangeValue(DataBusKey key, Action<DataBusObject> callback)
        {
            _onChange.TryGetValue(key, out var callbacks);
            // With no entry the lookup leaves null, and combining null with the callback gives the
            // callback alone. Subscribing the same callback twice makes it run twice on each
            // notification.
            _onChange[key] = callbacks + callback;
        }

        public void UnsubscribeOnChangeValue(DataBusKey key, Action<DataBusObject> callback)
        {
            if (_onChange.TryGetValue(key, out var callbacks))
                _onChange[key] = callbacks - callback;
        }

        public void SubscribeOnWriteValue(DataBusKey key, Action<DataBusObject> callback)
        {
            _onWrite.TryGetValue(key, out var callbacks);
            _onWrite[key] = callbacks + callback;
        }

        public void UnsubscribeOnWriteValue(DataBusKey key, Action<DataBusObject> callback)
        {
            if (_onWrite.TryGetValue(key, out var callbacks))
                _onWrite[key] = callbacks - callback;
        }
    }
}
