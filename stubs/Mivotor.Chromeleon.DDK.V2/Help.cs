// Stand-in for the host system's help topic numbers (namespace Mivotor.Chromeleon.Help). Plug-ins also cast their own numbers to HelpTopicId.
namespace Mivotor.Chromeleon.Help
{
    public enum HelpTopicId
    {
        None = 0,
        ASAPGeneralPage,
        Ctrl_ConfigureConductivityControl,
        DetectorTimetableGridPage,
        MelraRex_DetectorSetup,
        MelraRex_InletMaster,
        MelraRex_PTV_PassiveInlet,
        Mivotor_ChromeleonOffline_DDK_MelraRex_GC_Auxiliary,
        Mivotor_ChromeleonOffline_DDK_MelraRex_GC_Column,
        Pump_Gen,
        Pump_General,
        SAMPLE_PREP_EDITOR,
        SplitInletPage,
        TransferMethodTargetPumpDevice,
        DDKECDwithIntegrCellTimeTable,
        DDKEcdPulseModeTimeTable,
        GCDetector,
        Valve,
    }
}
