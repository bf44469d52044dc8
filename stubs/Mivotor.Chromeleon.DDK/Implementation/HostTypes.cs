// Stand-in for the host system's DDK V1 data types (the controller's side of ITypeInt, ITypeDouble, ITypeString): range, named values, units, parsing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Mivotor.Chromeleon.Symbols;

namespace Mivotor.Chromeleon.DDK.Implementation
{
    public partial class HostNamedInt : INamedInt
    {
        public HostNamedInt(string name, int value) { Name = name; Value = value; }
        public string Name { get; private set; }
        public int Value { get; private set; }
    }

    public partial class HostNamedIntList : INamedIntList
    {
        private readonly List<INamedInt> m_Items = new List<INamedInt>();
        public int Count { get { return m_Items.Count; } }
        internal void Add(INamedInt item) { m_Items.Add(item); }
        public IEnumerator<INamedInt> GetEnumerator() { return m_Items.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return m_Items.GetEnumerator(); }
    }

    /// <summary>Reads and checks values of one data type; null text means "no value".</summary>
    public abstract partial class HostType
    {
        public abstract bool TryParse(string text, out object value, out string error);
        public abstract string Format(object value);
    }

    public partial class HostTypeInt : HostType, ITypeInt
    {
        private readonly HostNamedIntList m_Named = new HostNamedIntList();
        public HostTypeInt(int minimum, int maximum) { Minimum = minimum; Maximum = maximum; }
        public int Minimum { get; private set; }
        public int Maximum { get; private set; }
        public string Unit { get; set; }
        public INamedIntList NamedValues { get { return m_Named.Count == 0 ? null : m_Named; } }
        public void AddNamedValue(string name, int value) { m_Named.Add(new HostNamedInt(name, value)); }

        public override bool TryParse(string text, out object value, out string error)
        {
            value = null; error = null;
            INamedInt named = m_Named.FirstOrDefault(n => string.Equals(n.Name, text, StringComparison.OrdinalIgnoreCase));
            int v;
            if (named != null) v = named.Value;
            else if (!int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out v))
            {
                error = string.Format("'{0}' is not an integer{1}", text, m_Named.Count > 0 ? " nor one of " + string.Join(", ", m_Named.Select(n => n.Name)) : "");
                return false;
            }
            if (v < Minimum || v > Maximum)
            {
                error = string.Format("{0} is out of the range {1} to {2}", v, Minimum, Maximum);
                return false;
            }
            value = v;
            return true;
        }

        public override string Format(object value)
        {
            if (value == null) return "(no value)";
            int v = (int)value;
            INamedInt named = m_Named.FirstOrDefault(n => n.Value == v);
            string text = named != null ? named.Name + " (" + v + ")" : v.ToString(CultureInfo.InvariantCulture);
            return string.IsNullOrEmpty(Unit) ? text : text + " " + Unit;
        }
    }

    public partial class HostTypeDouble : HostType, ITypeDouble
    {
        private readonly List<KeyValuePair<string, double>> m_Named = new List<KeyValuePair<string, double>>();
        public HostTypeDouble(double minimum, double maximum, int precision) { Minimum = minimum; Maximum = maximum; Precision = precision; }
        public double Minimum { get; private set; }
        public double Maximum { get; private set; }
        public int Precision { get; private set; }
        public string Unit { get; set; }
        public void AddNamedValue(string name, double value) { m_Named.Add(new KeyValuePair<string, double>(name, value)); }

        public override bool TryParse(string text, out object value, out string error)
        {
            value = null; error = null;
            double v;
            int named = m_Named.FindIndex(n => string.Equals(n.Key, text, StringComparison.OrdinalIgnoreCase));
            if (named >= 0) v = m_Named[named].Value;
            else if (!double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out v))
            {
                error = string.Format("'{0}' is not a number", text);
                return false;
            }
            else v = Math.Round(v, Math.Max(0, Math.Min(15, Precision)));
            if (v < Minimum || v > Maximum)
            {
                error = string.Format(CultureInfo.InvariantCulture, "{0} is out of the range {1} to {2}", v, Minimum, Maximum);
                return false;
            }
            value = v;
            return true;
        }

        public override string Format(object value)
        {
            if (value == null) return "(no value)";
            double v = (double)value;
            int named = m_Named.FindIndex(n => n.Value == v);
            string text = v.ToString("F" + Math.Max(0, Math.Min(15, Precision)), CultureInfo.InvariantCulture);
            if (named >= 0) text = m_Named[named].Key + " (" + text + ")";
            return string.IsNullOrEmpty(Unit) ? text : text + " " + Unit;
        }
    }

    public partial class HostTypeString : HostType, ITypeString
    {
        public HostTypeString(int maxLength) { MaxLength = maxLength; }
        public int MaxLength { get; private set; }

        public override bool TryParse(string text, out object value, out string error)
        {
            value = null; error = null;
            if (text != null && text.Length > MaxLength)
            {
                error = string.Format("the text is longer than {0} characters", MaxLength);
                return false;
            }
            value = text ?? string.Empty;
            return true;
        }

        public override string Format(object value) { return value == null ? "(no value)" : "\"" + ((string)value).TrimEnd((char)0) + "\""; }
    }
}
