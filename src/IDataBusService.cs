/*
 * Contract of the keyed data bus: write, read and check values by key, and subscribe or
 * unsubscribe per-key callbacks for every write or only for changes.
 */
using System;

namespace TellaDor.Services
{
    public interface IDataBusService
    {
        void Write(DataBusKey key, object value);

        T Read<T>(DataBusKey key);

        bool Contains(DataBusKey key);

        void SubscribeOnChangeValue(DataBusKey key, Action<DataBusObject> callback);

        void UnsubscribeOnChangeValue(DataBusKey key, Action<DataBusObject> callback);

        void SubscribeOnWriteValue(DataBusKey key, Action<DataBusObject> callback);

        void UnsubscribeOnWriteValue(DataBusKey key, Action<DataBusObject> callback);
    }
}
