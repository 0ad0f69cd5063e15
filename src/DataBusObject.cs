/*
 * Pairs a data bus key with its value, both fixed at construction.
 */
namespace TellaDor
{
    public class DataBusObject
    {
        public DataBusKey Id { get; private set; }
        public object Value { get; private set; }

        public DataBusObject(DataBusKey id, object value)
        {
            Id = id;
            Value = value;
        }
    }
}
