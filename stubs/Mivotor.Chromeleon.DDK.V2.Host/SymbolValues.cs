// Stand-in for the host system's symbol values: the value of a property or parameter in a step, as text for
// binding (BindingValue) and typed (Value), checked against its type, the OnValidation handlers and the range.
using System;
using System.ComponentModel;
using Mivotor.Chromeleon.DDK.V2.Symbols;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;

namespace Mivotor.Chromeleon.DDK.V2.Host
{
    public partial class ConstraintError : IConstraintError
    {
        public bool HasError { get { return Message != null; } }
        public string Message { get; private set; }
        public event EventHandler ErrorChanged;

        public void SetError(string message)
        {
            Message = message ?? string.Empty;
            var handler = ErrorChanged;
            if (handler != null) handler(this, EventArgs.Empty);
        }

        public void ResetError()
        {
            if (Message == null) return;
            Message = null;
            var handler = ErrorChanged;
            if (handler != null) handler(this, EventArgs.Empty);
        }
    }

    public abstract partial class SymbolValueBase : ISymbolValue
    {
        protected SymbolValueBase(ISymbol symbol, ValueExpression expression)
        {
            Symbol = symbol;
            Expression = expression;
            ValidationState = ValidationState.Succeeded;
            ConstraintError = new ConstraintError();
            expression.Changed += (s, e) =>
            {
                // A constant outside the range (a parsed expression may hold one) is a constraint error.
                var type = expression.NumericType;
                var number = expression.ValueAsConstantDouble;
                string rangeError = type != null && number.HasValue ? type.CheckRange(number.Value) : null;
                if (rangeError != null) ((ConstraintError)ConstraintError).SetError(rangeError);
                else ((ConstraintError)ConstraintError).ResetError();
                OnPropertyChanged("BindingValue");
                OnPropertyChanged("Value");
                var handler = BindingValueChanged;
                if (handler != null) handler(this, EventArgs.Empty);
            };
        }

        public static SymbolValueBase Create(ISymbol symbol, ValueExpression expression)
        {
            if (symbol is INumericProperty || symbol is INumericParameter) return new NumericSymbolValue(symbol, expression);
            return new StringSymbolValue(symbol, expression);
        }

        public ISymbol Symbol { get; private set; }
        public ValueExpression Expression { get; private set; }
        public ValidationState ValidationState { get; private set; }
        public IConstraintError ConstraintError { get; private set; }
        public event PropertyChangedEventHandler PropertyChanged;
        public event EventHandler<ValidationEventArgs> OnValidation;

        /// <summary>Fires when the value changes (WinForms data binding, under Mono too, listens to "(Property)Changed").</summary>
        public event EventHandler BindingValueChanged;

        public string BindingValue
        {
            get { return Expression.Format(false); }
            set { SetFromText(value ?? string.Empty); }
        }

        protected abstract void SetFromText(string text);

        /// <summary>Applies the value when its type accepts it, else keeps the old value and records why; then
        /// raises OnValidation, whose handlers see the new state and may still fail it.</summary>
        protected bool Validate(object value, string typeError, Action apply)
        {
            if (typeError == null) apply();
            ValidationState = typeError == null ? ValidationState.Succeeded : new ValidationState(typeError);
            var args = new ValidationEventArgs(value);
            var handler = OnValidation;
            if (handler != null) handler(this, args);
            if (typeError == null && args.Failed) ValidationState = new ValidationState(args.ErrorMessage);
            OnPropertyChanged("ValidationState");
            return !ValidationState.Failed;
        }

        protected void OnPropertyChanged(string name)
        {
            var handler = PropertyChanged;
            if (handler != null) handler(this, new PropertyChangedEventArgs(name));
        }

        public override string ToString() { return Symbol.Name + " = " + BindingValue; }
    }

    public partial class NumericSymbolValue : SymbolValueBase, INumericSymbolValue
    {
        public NumericSymbolValue(ISymbol symbol, ValueExpression expression) : base(symbol, expression) { }

        public double? Value
        {
            get { return Expression.ValueAsConstantDouble; }
            set
            {
                var type = Expression.NumericType;
                string error = value.HasValue && type != null ? type.CheckRange(value.Value) : null;
                Validate(value, error, () => Expression.SetNumber(value));
            }
        }

        protected override void SetFromText(string text)
        {
            if (text.Trim().Length == 0)
            {
                Validate(null, null, () => Expression.SetNumber(null));
                return;
            }
            var type = Expression.NumericType;
            double number = 0;
            string error = null;
            if (type != null)
            {
                var result = type.TryParse(text, out number, null, false);
                if (result.Failed) error = result.ErrorMessage;
            }
            else if (!double.TryParse(text, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out number))
            {
                error = "'" + text + "' is not a number.";
            }
            Validate(number, error, () => Expression.SetNumber(number));
        }
    }

    public partial class StringSymbolValue : SymbolValueBase, IStringSymbolValue
    {
        public StringSymbolValue(ISymbol symbol, ValueExpression expression) : base(symbol, expression) { }

        public string Value
        {
            get { return Expression.ValueAsConstantString ?? (Expression.IsEmpty ? null : Expression.Text); }
            set { SetFromText(value ?? string.Empty); }
        }

        protected override void SetFromText(string text)
        {
            var type = (Symbol is IStringProperty ? ((IStringProperty)Symbol).DataType : Symbol is IStringParameter ? ((IStringParameter)Symbol).DataType : null) as StringType;
            string error = type != null ? type.CheckValue(text) : null;
            Validate(text, error, () => Expression.SetText(text));
        }
    }
}
