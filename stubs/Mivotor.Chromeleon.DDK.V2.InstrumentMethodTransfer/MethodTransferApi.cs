// Stand-in for the host system's DDK V2 method transfer API (namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodTransfer):
// what a plug-in gets when the host translates a method written for another device onto the plug-in's device.
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Mivotor.Chromeleon.DDK.V2.Symbols;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodTransfer
{
    /// <summary>How well a plug-in can translate methods of a source driver.</summary>
    public enum TranslationCapability
    {
        Incompatible,
        Partly,
        Compatible,
    }

    /// <summary>How well a target device fits a source device; the higher, the better.</summary>
    public enum ModuleMatchLevel
    {
        Unmatched,
        PartialMatch,
        ReasonableMatch,
        BestMatch,
    }

    /// <summary>A change of the translated method that the host carries out when the user accepts the transfer.</summary>
    public partial interface IMethodTransferAction
    {
        /// <summary>The text shown to the user; empty hides the action.</summary>
        string Description { get; }
    }

    /// <summary>The messages of a transfer page.</summary>
    public partial interface IMethodTransferMessages
    {
        void AddMessage(AuditLevel level, string text);
    }

    /// <summary>The actions of a transfer page, carried out after the symbols were translated.</summary>
    public partial interface IMethodTransferActions
    {
        /// <summary>An action of the plug-in's own; the host raises OnExecuteTransferAction for it.</summary>
        void AddAction(IMethodTransferAction action);
        /// <summary>Sets symbol to value at time of the stage (named as SeparationMethodStage); description null: the host's own text, empty: hidden.</summary>
        void AddPropertyStepAction(string stageName, MethodTime time, INumericProperty symbol, double value, string description);
    }

    /// <summary>What the transfer dialog gives a plug-in's transfer page.</summary>
    public partial interface IMethodTransferPage
    {
        IMethodTransferMessages Messages { get; }
        IMethodTransferActions StoredActions { get; }
        /// <summary>The path of the target device that the source device is mapped to; empty when none.</summary>
        string DefaultTargetDevicePath(string sourceDevicePath);
        /// <summary>The target device that the source device is mapped to; null when none.</summary>
        IDevice DefaultTargetDevice(string sourceDevicePath);
    }

    /// <summary>Implemented by the control of a transfer page.</summary>
    public partial interface IInitTransferDevicePage
    {
        void Initialize(IMethodTransferPage page, ISymbol plugInSymbol, IEditMethod editMethod, ISymbol sourceSymbol);
    }

    public partial class QueryTranslationCapabilitiesEventArgs : EventArgs
    {
        public QueryTranslationCapabilitiesEventArgs(string sourceDriverId) { SourceDriverID = sourceDriverId; }
        public string SourceDriverID { get; private set; }
        public TranslationCapability Result { get; set; }
    }

    public partial class QueryTargetDeviceEventArgs : EventArgs
    {
        public QueryTargetDeviceEventArgs(IDevice sourceDevice, string sourceDriverId)
        {
            SourceDevice = sourceDevice;
            SourceDriverID = sourceDriverId;
            DefaultTargetDevicePath = string.Empty;
            MatchingTargetDevicePaths = new List<string>();
        }

        public IDevice SourceDevice { get; private set; }
        public string SourceDriverID { get; private set; }
        public string DefaultTargetDevicePath { get; set; }
        /// <summary>The target devices the user may choose from.</summary>
        public IList<string> MatchingTargetDevicePaths { get; private set; }
        public ModuleMatchLevel MatchLevel { get; set; }
        public string IncompatibilityWarning { get; set; }
    }

    public partial class TranslateSymbolEventArgs : EventArgs
    {
        public TranslateSymbolEventArgs(ISymbol sourceSymbol, string sourceDriverId, string mappedTargetDevicePath, string targetSymbolPath)
        {
            SourceSymbol = sourceSymbol;
            SourceDriverID = sourceDriverId;
            MappedTargetDevicePath = mappedTargetDevicePath;
            TargetSymbolPath = targetSymbolPath;
        }

        public ISymbol SourceSymbol { get; private set; }
        public string SourceDriverID { get; private set; }
        public string MappedTargetDevicePath { get; private set; }
        /// <summary>The target symbol the source symbol's steps go to; empty drops them.</summary>
        public string TargetSymbolPath { get; set; }
    }

    public partial class CreateDevicePageEventArgs : EventArgs
    {
        public CreateDevicePageEventArgs(string sourceDriverId) { SourceDriverID = sourceDriverId; }
        public string SourceDriverID { get; private set; }
        public Control PageControl { get; set; }
    }

    public partial class ExecuteActionEventArgs : EventArgs
    {
        public ExecuteActionEventArgs(IMethodTransferAction action, IEditorComponent component)
        {
            Action = action;
            Component = component;
        }

        public IMethodTransferAction Action { get; private set; }
        /// <summary>The target device's component in the translated method.</summary>
        public IEditorComponent Component { get; private set; }
    }

    /// <summary>The transfer events a plug-in handles.</summary>
    public partial interface IMethodTransferInfo
    {
        event EventHandler<QueryTranslationCapabilitiesEventArgs> OnQueryTranslationCapabilities;
        event EventHandler<QueryTargetDeviceEventArgs> OnQueryTargetDevice;
        event EventHandler<TranslateSymbolEventArgs> OnTranslateSymbol;
        event EventHandler<CreateDevicePageEventArgs> OnCreateDevicePage;
        event EventHandler<ExecuteActionEventArgs> OnExecuteTransferAction;
    }

    /// <summary>Plug-in information of a host that supports method transfer.</summary>
    public partial interface ITransferPlugInInfo : IEditorPlugInInfo
    {
        IMethodTransferInfo MethodTransferInfo { get; }
    }
}
