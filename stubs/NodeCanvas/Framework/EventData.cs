// Stand-in for NodeCanvas's EventData/EventData<T>: a named event, optionally with a value.
namespace NodeCanvas.Framework
{
    public class EventData
    {
        public string name { get; private set; }

        public object value { get { return GetValue(); } }

        public EventData(string a_name)
        {
            name = a_name;
        }

        protected virtual object GetValue()
        {
            return null;
        }
    }

    public class EventData<T> : EventData
    {
        public new T value { get; private set; }

        public EventData(string a_name, T a_value) : base(a_name)
        {
            value = a_value;
        }

        protected override object GetValue()
        {
            return value;
        }
    }
}
