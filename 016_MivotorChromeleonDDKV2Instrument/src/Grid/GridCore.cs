using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Mivotor.Chromeleon.DDK.V2.Symbols;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.Grid
{
    /// <summary>Tells which data cell of a grid got a new value.</summary>
    internal class GridCellValueChangedEventArgsCore : EventArgs
    {
        public GridCellValueChangedEventArgsCore(int rowIndex, int columnIndex)
        {
            RowIndex = rowIndex;
            ColumnIndex = columnIndex;
        }

        public int RowIndex { get; private set; }
        public int ColumnIndex { get; private set; }
    }

    /// <summary>Asks for the default value of a property in one grid row; Cancel keeps the value as it is.</summary>
    internal class RequestPropertyDefaultValueArgsCore : CancelEventArgs
    {
        public RequestPropertyDefaultValueArgsCore(IProperty property, double defaultValue, int rowIndex)
        {
            Property = property;
            NumericDefaultValue = defaultValue;
            RowIndex = rowIndex;
        }

        public IProperty Property { get; private set; }
        public double NumericDefaultValue { get; private set; }
        public int RowIndex { get; private set; }

        public void SetDefaultValue(double value)
        {
            NumericDefaultValue = value;
        }
    }

    /// <summary>One row of a channel grid: a channel, with the editor of its activation and acquisition times.</summary>
    internal struct ChannelGridRowInfoCore
    {
        public ChannelGridRowInfoCore(IChannelDescription channelDescription, IChannelEditor channelEditor)
            : this()
        {
            ChannelDescription = channelDescription;
            ChannelEditor = channelEditor;
        }

        public ChannelGridRowInfoCore(IChannelEditor channelEditor)
            : this(channelEditor == null ? null : channelEditor.ChannelDescription, channelEditor)
        {
        }

        public IChannelDescription ChannelDescription { get; private set; }
        /// <summary>The editor of the channel; null lets the grid create one.</summary>
        public IChannelEditor ChannelEditor { get; private set; }

        public bool IsValid
        {
            get { return ChannelDescription != null && ChannelDescription.Symbol != null; }
        }
    }

    /// <summary>Tells which property of which channel got a new value.</summary>
    internal class ChannelGridPropertyChangedArgsCore : EventArgs
    {
        public ChannelGridPropertyChangedArgsCore(string propertyName, int channelIndex)
        {
            PropertyName = propertyName;
            ChannelIndex = channelIndex;
        }

        public string PropertyName { get; private set; }
        public int ChannelIndex { get; private set; }
    }

    /// <summary>The values of one row of a channel time grid.</summary>
    internal struct ChannelTimeGridRowValuesCore
    {
        public ChannelTimeGridRowValuesCore(bool isValid, IChannelDescription channel, ICollection<ISymbolValue> values, MethodTime time)
            : this()
        {
            IsValid = isValid;
            Channel = channel;
            Values = values;
            Time = time;
        }

        public bool IsValid { get; private set; }
        public IChannelDescription Channel { get; private set; }
        public ICollection<ISymbolValue> Values { get; private set; }
        public MethodTime Time { get; private set; }
    }

    /// <summary>One column of a time grid: a property, or a command when no property is given.</summary>
    internal class TimeGridColumnInfoCore
    {
        public TimeGridColumnInfoCore(IProperty property, string displayName)
        {
            Symbol = property;
            DisplayName = displayName;
        }

        public TimeGridColumnInfoCore(ICommand command, string displayName)
        {
            Symbol = command;
            DisplayName = displayName;
        }

        public ISymbol Symbol { get; private set; }
        public string DisplayName { get; private set; }

        internal string Header
        {
            get { return DisplayName ?? (Symbol == null ? string.Empty : Symbol.Name); }
        }
    }

    /// <summary>Finds, creates and reads the steps that the grids edit.</summary>
    internal static class GridSteps
    {
        /// <summary>The property's step in the initial conditions; created there when missing.</summary>
        public static IPropertyStep GetInitialStep(IEditorComponent component, IProperty property)
        {
            ITimeStep timeStep = component.EditMethod.Stages.GetFirstTimeStepOfStage(SeparationMethodStage.InitialConditions, true);
            IPropertyStep step = timeStep.SymbolSteps.OfType<IPropertyStep>().FirstOrDefault(s => s.Symbol == property);
            if (step == null)
            {
                step = (IPropertyStep)component.CreateStep(property);
                // A new step starts with the value the instrument has now.
                INumericProperty numeric = property as INumericProperty;
                IStringProperty text = property as IStringProperty;
                if (numeric != null && numeric.Value.HasValue && step.SymbolValue is INumericSymbolValue)
                    ((INumericSymbolValue)step.SymbolValue).Value = numeric.Value;
                else if (text != null && text.Value != null)
                    step.SymbolValue.BindingValue = text.Value;
                timeStep.SymbolSteps.Add(step);
            }
            return step;
        }

        /// <summary>The text a cell shows for a step.</summary>
        public static string GetText(ISymbolStep step)
        {
            IPropertyStep propertyStep = step as IPropertyStep;
            if (propertyStep != null)
                return propertyStep.SymbolValue.BindingValue ?? string.Empty;
            ICommandStep commandStep = step as ICommandStep;
            if (commandStep != null)
            {
                string parameters = commandStep.ParameterListExpression.Format(true);
                return string.IsNullOrEmpty(parameters) ? commandStep.Symbol.Name : parameters;
            }
            return string.Empty;
        }

        /// <summary>Writes text into a property step; returns the error message, or null when the value is valid.</summary>
        public static string SetText(ISymbolValue value, string text)
        {
            try
            {
                value.BindingValue = text;
            }
            catch (FormatException ex)
            {
                return ex.Message;
            }
            return value.ValidationState.Failed ? (value.ValidationState.ErrorMessage ?? string.Empty) : null;
        }

        /// <summary>The default of a numeric property: its present value, else 0 put into its range.</summary>
        public static double GetDefaultValue(INumericProperty property)
        {
            if (property.Value.HasValue)
                return property.Value.Value;
            double value = 0;
            IRange<double> range = property.DataType == null ? null : property.DataType.Range;
            if (range != null)
                value = Math.Min(Math.Max(value, range.Minimum), range.Maximum);
            return value;
        }
    }
}

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components
{
    /// <summary>One column of a channel grid: a property of the channels' symbols.</summary>
    internal struct ChannelGridColumnInfoCore
    {
        public ChannelGridColumnInfoCore(string propertyName, string displayName)
            : this(propertyName, displayName, true)
        {
        }

        public ChannelGridColumnInfoCore(string propertyName, string displayName, bool addPhysicalUnitName)
            : this()
        {
            PropertyName = propertyName;
            DisplayName = displayName;
            DisplayPhysicalUnit = addPhysicalUnitName;
        }

        public string PropertyName { get; private set; }
        /// <summary>The heading; null takes the property name.</summary>
        public string DisplayName { get; private set; }
        public bool DisplayPhysicalUnit { get; private set; }

        /// <summary>The heading, with the unit of the first channel that has the property.</summary>
        internal string GetHeader(IEnumerable<IChannelDescription> channels)
        {
            string propertyName = PropertyName;
            ISymbol property = channels.Select(c => c.Symbol.Child(propertyName)).FirstOrDefault(s => s != null);
            string header = DisplayName ?? PropertyName;
            INumericProperty numeric = property as INumericProperty;
            if (DisplayPhysicalUnit && numeric != null && numeric.DataType != null && !string.IsNullOrEmpty(numeric.DataType.DefaultUnit))
                header += " [" + numeric.DataType.DefaultUnit + "]";
            return header;
        }
    }
}
