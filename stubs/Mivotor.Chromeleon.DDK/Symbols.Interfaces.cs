// Stand-in for the host system's DDK V1 symbol model (Mivotor.Chromeleon.Symbols): symbols, types, properties, commands, parameters.
using System.Collections.Generic;

namespace Mivotor.Chromeleon.Symbols
{
    public partial interface ISymbol
    {
        string Name { get; }
        void StoreAdditionalInformation(string information);
    }

    public partial interface IDataType { }

    public partial interface INamedInt
    {
        string Name { get; }
        int Value { get; }
    }

    public partial interface INamedIntList : IEnumerable<INamedInt>
    {
        int Count { get; }
    }

    public partial interface ITypeInt : IDataType
    {
        int Minimum { get; }
        int Maximum { get; }
        string Unit { get; set; }
        INamedIntList NamedValues { get; }
        void AddNamedValue(string name, int value);
    }

    public partial interface ITypeDouble : IDataType
    {
        double Minimum { get; }
        double Maximum { get; }
        int Precision { get; }
        string Unit { get; set; }
        void AddNamedValue(string name, double value);
    }

    public partial interface ITypeString : IDataType
    {
        int MaxLength { get; }
    }

    /// <summary>Extra attributes of a symbol.</summary>
    public partial interface IAttributeDefinition
    {
        void AddString(int attributeId, string value);
    }

    public partial interface IProperty : ISymbol
    {
        AuditLevel AuditLevel { get; set; }
        bool Writeable { get; set; }
        event SetPropertyEventHandler OnSetProperty;
        event SetPropertyEventHandler OnPreflightSetProperty;
        void LogValue();
    }

    public partial interface IIntProperty : IProperty
    {
        int? Value { get; }
        ITypeInt DataType { get; }
        void Update(int? value);
    }

    public partial interface IDoubleProperty : IProperty
    {
        double? Value { get; }
        ITypeDouble DataType { get; }
        void Update(double? value);
    }

    public partial interface IStringProperty : IProperty
    {
        string Value { get; }
        ITypeString DataType { get; }
        void Update(string value);
    }

    public partial interface IParameter : ISymbol
    {
        AuditLevel AuditLevel { get; set; }
        bool Required { get; set; }
    }

    public partial interface IIntParameter : IParameter { ITypeInt DataType { get; } }
    public partial interface IDoubleParameter : IParameter { ITypeDouble DataType { get; } }
    public partial interface IStringParameter : IParameter { ITypeString DataType { get; } }

    public partial interface IParameterValue
    {
        IParameter Parameter { get; }
    }

    public partial interface IIntParameterValue : IParameterValue { int? Value { get; } }
    public partial interface IDoubleParameterValue : IParameterValue { double? Value { get; } }
    public partial interface IStringParameterValue : IParameterValue { string Value { get; } }

    public partial interface ICommand : ISymbol
    {
        AuditLevel AuditLevel { get; set; }
        IStruct Owner { get; }
        event CommandEventHandler OnCommand;
        event CommandEventHandler OnPreflightCommand;
        IIntParameter AddParameter(string name, string helpText, ITypeInt type);
        IDoubleParameter AddParameter(string name, string helpText, ITypeDouble type);
        IStringParameter AddParameter(string name, string helpText, ITypeString type);
        IParameter FindParameter(string name);
    }

    /// <summary>A group of symbols; a device is one too.</summary>
    public partial interface IStruct : ISymbol
    {
        IProperty DefaultGetProperty { get; set; }
        IProperty DefaultSetProperty { get; set; }
        IIntProperty CreateProperty(string name, string helpText, ITypeInt type);
        IDoubleProperty CreateProperty(string name, string helpText, ITypeDouble type);
        IStringProperty CreateProperty(string name, string helpText, ITypeString type);
        ICommand CreateCommand(string name, string helpText);
    }

    /// <summary>The sampler part of a device: Volume, Position and the Inject command.</summary>
    public partial interface IInjectHandler
    {
        IDoubleProperty VolumeProperty { get; }
        IIntProperty PositionProperty { get; }
        ICommand InjectCommand { get; }
        /// <summary>The sampler reports that the sample is injected.</summary>
        void NotifyInjectResponse();
    }

    /// <summary>A key of method data stored with a program.</summary>
    public partial interface IBlobDataID
    {
        string Key { get; }
    }

    /// <summary>Raw data files of a mass spectrometer run.</summary>
    public partial interface IMsRawDataSupportHandler
    {
        void RequestRawFilePath(IRunContext runContext);
        string RetrieveRawFilePath(IRunContext runContext);
        void RawFileAcqHasStarted(string rawFilePath);
        void RawFileAcqHasStopped(string rawFilePath);
    }

    public partial interface IDevice : IStruct
    {
        AuditLevel AuditLevel { get; set; }
        bool ImmediateNotReady { get; set; }
        int ImmediateNotReadyHysteresis { get; set; }
        bool DelayTermination { get; set; }
        int TerminationTimeout { get; set; }

        void SetOwner(IDevice owner);
        void AuditMessage(AuditLevel level, string text);
        IStruct CreateStruct(string name, string helpText);
        IIntProperty CreateStandardProperty(StandardPropertyID id, ITypeInt type);
        IDoubleProperty CreateStandardProperty(StandardPropertyID id, ITypeDouble type);
        IStringProperty CreateStandardProperty(StandardPropertyID id, ITypeString type);
        IInjectHandler CreateInjectHandler(ITypeDouble volumeType, ITypeInt positionType);
        IBlobDataID CreateBlobId(string key);
        IMsRawDataSupportHandler CreateMsRawDataSupportHandler();
        /// <summary>The device needs the licence feature (count: how many); false when the host has it not.</summary>
        bool RegisterLicenseFeatureEx(LicenseFeature feature, int count);

        event BroadcastEventHandler OnBroadcast;
        event BroadcastEventHandler OnPreflightBroadcast;
        event RuntimeEventHandler OnLatch;
        event RuntimeEventHandler OnSync;
        event PreflightEventHandler OnPreflightLatch;
        event PreflightEventHandler OnPreflightSync;
        event PreflightEventHandler OnPreflightBegin;
        event PreflightEventHandler OnPreflightEnd;
        event PreflightEventHandler OnTransferPreflightToRun;
        event SequencePreflightEventHandler OnSequenceStart;
        event SequenceChangeEventHandler OnSequenceChange;
        event SequencePreflightEventHandler OnSequenceEnd;
        event BatchPreflightEventHandler OnBatchPreflightBegin;
        event SamplePreflightEventHandler OnBatchPreflightSample;
        event BatchEntryPreflightEventHandler OnBatchPreflightStandAloneProgram;
        event BatchEntryPreflightEventHandler OnBatchPreflightEmergencyProgram;
        event BatchEntryPreflightEventHandler OnBatchPreflightPowerFailureProgram;
        event BatchPreflightEventHandler OnBatchPreflightEnd;
    }
}
