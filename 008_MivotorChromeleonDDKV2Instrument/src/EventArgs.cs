using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Mivotor.Chromeleon.DDK.V2.Symbols;
using System;

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Extensions
{
    /// <summary>
    /// Sent with StageListChanged. Stage is the stage that was inserted or removed, as
    /// ListChangeType tells.
    /// </summary>
    public class StageListChangedArgs : EventArgs
    {
        public StageListChangedArgs(StageListChangeType listChangeType, SeparationMethodStage stage)
        {
            Stage = stage;
            ListChangeType = listChangeType;
        }

        public StageListChangeType ListChangeType { get; private set; }
        public SeparationMethodStage Stage { get; private set; }
    }

    /// <summary>
    /// Sent with StageTimePropertyChanged. Property tells whether StartTime or StageDuration
    /// changed, and the two values hold it before and after.
    /// </summary>
    public class StageTimePropertyChangedArgs : EventArgs
    {
        public StageTimePropertyChangedArgs(StageTimeProperty property, SeparationMethodStage stage, MethodTime oldValue, MethodTime newValue)
        {
            Property = property;
            Stage = stage;
            OldValue = oldValue;
            NewValue = newValue;
        }

        public StageTimeProperty Property { get; private set; }

        public SeparationMethodStage Stage { get; private set; }

        /// <summary>
        /// Unlike Property and Stage, both values have public setters, so one handler can change
        /// what handlers after it see.
        /// </summary>
        public Mivotor.Chromeleon.DDK.V2.Symbols.MethodTime OldValue { get; set; }

        public Mivotor.Chromeleon.DDK.V2.Symbols.MethodTime NewValue { get; set; }
    }

    /// <summary>
    /// The kind of change made to the stage list
    /// </summary>
    public enum StageListChangeType
    {
        /// <summary>
        /// A stage has been inserted
        /// </summary>
        Inserted = 0,

        /// <summary>
        /// A stage has been removed
        /// </summary>
        Removed = 1
    }

    /// <summary>
    /// The time property of a stage that has changed
    /// </summary>
    public enum StageTimeProperty
    {
        /// <summary>
        /// The start time of the stage
        /// </summary>
        StartTime = 1,

        /// <summary>
        /// The duration of the stage
        /// </summary>
        StageDuration = 2
    }
}
