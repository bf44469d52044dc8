// Stand-in for the host system's DDK V2 symbol value types (namespace Mivotor.Chromeleon.DDK.V2.Symbols):
// method times, audit levels, number formats and the symbol values that method steps carry.
using System;
using System.ComponentModel;
using System.Globalization;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;

namespace Mivotor.Chromeleon.DDK.V2.Symbols
{
    /// <summary>Audit level of a symbol; ordered from the most to the least hidden.</summary>
    public enum AuditLevel
    {
        None = 0,
        Disabled,
        DisabledPermanently,
        ReadOnly,
        ServiceLevelData,
        OperationalStatus,
        Information,
        Warning,
        Error,
    }

    /// <summary>A time in a method, in minutes. Initial is the time of the initial conditions, before Zero.</summary>
    [Serializable]
    public partial struct MethodTime : IComparable<MethodTime>, IEquatable<MethodTime>
    {
        private readonly double m_Minutes;
        private readonly bool m_IsInitial;

        private MethodTime(double minutes, bool isInitial)
        {
            m_Minutes = minutes;
            m_IsInitial = isInitial;
        }

        public static readonly MethodTime Zero = new MethodTime(0, false);
        public static readonly MethodTime Initial = new MethodTime(double.NegativeInfinity, true);
        public static readonly MethodTime Minimum = new MethodTime(-10000, false);
        public static readonly MethodTime Maximum = new MethodTime(10000, false);

        public static MethodTime FromMinutes(double minutes) { return new MethodTime(minutes, false); }
        public static MethodTime FromSeconds(double seconds) { return new MethodTime(seconds / 60.0, false); }

        public double Minutes { get { return m_Minutes; } }
        public double Seconds { get { return m_Minutes * 60.0; } }
        public bool IsInitial { get { return m_IsInitial; } }

        public int CompareTo(MethodTime other) { return m_Minutes.CompareTo(other.m_Minutes); }
        public bool Equals(MethodTime other) { return m_IsInitial == other.m_IsInitial && m_Minutes.Equals(other.m_Minutes); }
        public override bool Equals(object obj) { return obj is MethodTime && Equals((MethodTime)obj); }
        public override int GetHashCode() { return m_Minutes.GetHashCode(); }
        public static bool operator ==(MethodTime a, MethodTime b) { return a.Equals(b); }
        public static bool operator !=(MethodTime a, MethodTime b) { return !a.Equals(b); }
        public static bool operator <(MethodTime a, MethodTime b) { return a.m_Minutes < b.m_Minutes; }
        public static bool operator >(MethodTime a, MethodTime b) { return a.m_Minutes > b.m_Minutes; }
        public static bool operator <=(MethodTime a, MethodTime b) { return a.m_Minutes <= b.m_Minutes; }
        public static bool operator >=(MethodTime a, MethodTime b) { return a.m_Minutes >= b.m_Minutes; }
        public static MethodTime operator +(MethodTime a, MethodTime b) { return FromMinutes((a.m_IsInitial ? 0 : a.m_Minutes) + (b.m_IsInitial ? 0 : b.m_Minutes)); }
        public static MethodTime operator -(MethodTime a, MethodTime b) { return FromMinutes((a.m_IsInitial ? 0 : a.m_Minutes) - (b.m_IsInitial ? 0 : b.m_Minutes)); }

        public override string ToString()
        {
            return m_IsInitial ? "Initial" : m_Minutes.ToString("0.000", CultureInfo.InvariantCulture);
        }
    }

    /// <summary>A span of method time from Start to End.</summary>
    public partial class MethodTimeRange
    {
        public MethodTimeRange(MethodTime start, MethodTime end)
        {
            Start = start;
            End = end;
        }

        public MethodTime Start { get; private set; }
        public MethodTime End { get; private set; }
        public MethodTime Duration { get { return End - Start; } }
        public bool Contains(MethodTime time) { return time >= Start && time <= End; }
    }

    public partial interface IRange<T>
    {
        T Minimum { get; }
        T Maximum { get; }
    }

    /// <summary>How numbers are turned into text.</summary>
    public partial class NumericFormatInfo
    {
        public NumericFormatInfo() { DecimalPlaces = -1; }

        public static NumericFormatInfo DefaultFormat { get { return new NumericFormatInfo(); } }

        /// <summary>Appends the physical unit of the type.</summary>
        public bool UseUnits { get; set; }

        /// <summary>Fixed number of decimals; negative uses the type's own precision.</summary>
        public int DecimalPlaces { get; set; }
    }

    /// <summary>How symbol values are turned into text.</summary>
    public partial class FormatInfo
    {
        public FormatInfo() : this(true) { }
        public FormatInfo(bool useUnits) { UseUnits = useUnits; }
        public static FormatInfo DefaultFormat { get { return new FormatInfo(); } }
        public bool UseUnits { get; set; }
    }

    /// <summary>Result of the last check of a value: Success, or Failed with a message.</summary>
    public partial class ValidationState
    {
        public ValidationState(string errorMessage)
        {
            ErrorMessage = errorMessage;
        }

        public static readonly ValidationState Succeeded = new ValidationState(null);

        public bool Success { get { return ErrorMessage == null; } }
        public bool Failed { get { return ErrorMessage != null; } }
        public string ErrorMessage { get; private set; }
    }

    /// <summary>Sent when a symbol value is checked; a handler calls Fail to reject the value.</summary>
    public partial class ValidationEventArgs : EventArgs
    {
        public ValidationEventArgs(object value) { Value = value; }
        public object Value { get; private set; }
        public bool Failed { get { return ErrorMessage != null; } }
        public string ErrorMessage { get; private set; }
        public void Fail(string message) { ErrorMessage = message ?? string.Empty; }
    }

    /// <summary>Error that a constraint check (outside the value's own range check) put on a value.</summary>
    public partial interface IConstraintError
    {
        bool HasError { get; }
        string Message { get; }
        void SetError(string message);
        void ResetError();
        event EventHandler ErrorChanged;
    }

    public partial interface ISupportConstraintError
    {
        IConstraintError ConstraintError { get; }
    }

    /// <summary>The value that a step gives one symbol (a property or a command parameter).</summary>
    public partial interface ISymbolValue : INotifyPropertyChanged, ISupportConstraintError
    {
        ISymbol Symbol { get; }

        /// <summary>The value as text, in the form the user edits it ("" when unset).</summary>
        string BindingValue { get; set; }

        /// <summary>Fires when a new value is checked.</summary>
        event EventHandler<ValidationEventArgs> OnValidation;

        /// <summary>Result of the last check.</summary>
        ValidationState ValidationState { get; }
    }

    public partial interface INumericSymbolValue : ISymbolValue
    {
        double? Value { get; set; }
    }

    public partial interface IStringSymbolValue : ISymbolValue
    {
        string Value { get; set; }
    }
}
