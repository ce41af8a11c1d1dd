// Stand-in for FullSerializer's fsData: a JSON value (null, bool, double, Int64, string, list, dictionary).
using System;
using System.Collections.Generic;

namespace ParadoxNotion.Serialization.FullSerializer
{
    public enum fsDataType
    {
        Array,
        Object,
        Double,
        Int64,
        Boolean,
        String,
        Null
    }

    public sealed class fsData
    {
        private object m_value;

        public static readonly fsData True = new fsData(true);
        public static readonly fsData False = new fsData(false);
        public static readonly fsData Null = new fsData();

        public fsData()
        {
            m_value = null;
        }

        public fsData(bool a_boolean)
        {
            m_value = a_boolean;
        }

        public fsData(double a_f)
        {
            m_value = a_f;
        }

        public fsData(long a_i)
        {
            m_value = a_i;
        }

        public fsData(string a_str)
        {
            m_value = a_str;
        }

        public fsData(Dictionary<string, fsData> a_dict)
        {
            m_value = a_dict;
        }

        public fsData(List<fsData> a_list)
        {
            m_value = a_list;
        }

        public static fsData CreateDictionary()
        {
            return new fsData(new Dictionary<string, fsData>(StringComparer.Ordinal));
        }

        public static fsData CreateList()
        {
            return new fsData(new List<fsData>());
        }

        public static fsData CreateList(int a_capacity)
        {
            return new fsData(new List<fsData>(a_capacity));
        }

        public fsDataType Type
        {
            get
            {
                if (m_value == null) { return fsDataType.Null; }
                if (m_value is double) { return fsDataType.Double; }
                if (m_value is long) { return fsDataType.Int64; }
                if (m_value is bool) { return fsDataType.Boolean; }
                if (m_value is string) { return fsDataType.String; }
                if (m_value is Dictionary<string, fsData>) { return fsDataType.Object; }
                return fsDataType.Array;
            }
        }

        public bool IsNull { get { return m_value == null; } }
        public bool IsDouble { get { return m_value is double; } }
        public bool IsInt64 { get { return m_value is long; } }
        public bool IsBool { get { return m_value is bool; } }
        public bool IsString { get { return m_value is string; } }
        public bool IsDictionary { get { return m_value is Dictionary<string, fsData>; } }
        public bool IsList { get { return m_value is List<fsData>; } }

        public double AsDouble { get { return Cast<double>(); } }
        public long AsInt64 { get { return Cast<long>(); } }
        public bool AsBool { get { return Cast<bool>(); } }
        public string AsString { get { return Cast<string>(); } }
        public Dictionary<string, fsData> AsDictionary { get { return Cast<Dictionary<string, fsData>>(); } }
        public List<fsData> AsList { get { return Cast<List<fsData>>(); } }

        private T Cast<T>()
        {
            if (m_value is T) { return (T)m_value; }
            throw new InvalidCastException("Unable to cast <" + this + "> (with type = " + Type + ") to type " + typeof(T));
        }

        public override string ToString()
        {
            return fsJsonPrinter.CompressedJson(this);
        }

        public override bool Equals(object a_obj)
        {
            var other = a_obj as fsData;
            if (other == null || other.Type != Type) { return false; }

            switch (Type)
            {
                case fsDataType.Null: return true;
                case fsDataType.Object:
                    {
                        var a = AsDictionary;
                        var b = other.AsDictionary;
                        if (a.Count != b.Count) { return false; }
                        foreach (var pair in a)
                        {
                            fsData value;
                            if (!b.TryGetValue(pair.Key, out value) || !pair.Value.Equals(value)) { return false; }
                        }
                        return true;
                    }
                case fsDataType.Array:
                    {
                        var a = AsList;
                        var b = other.AsList;
                        if (a.Count != b.Count) { return false; }
                        for (int i = 0; i < a.Count; i++)
                        {
                            if (!a[i].Equals(b[i])) { return false; }
                        }
                        return true;
                    }
                default: return m_value.Equals(other.m_value);
            }
        }

        public override int GetHashCode()
        {
            return m_value == null ? 0 : m_value.GetHashCode();
        }
    }
}
