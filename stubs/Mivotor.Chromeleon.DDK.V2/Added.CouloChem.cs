// Stand-in for what the electrochemical detector editor plug-in (021) uses of the host system and it lacks here:
// help topic numbers of the editor views and the namespace of the host's driver helpers.
namespace Mivotor.Chromeleon.Help
{
    /// <summary>Help topics of the editor's device views.</summary>
    public static partial class HelpTopicIdEditorView
    {
        public const HelpTopicId GeneralAndOther_ModuleChannelModeDetectorHardwareSetup_Channel = (HelpTopicId)15800100;
    }

    /// <summary>Help topics by their chapter number.</summary>
    public static partial class HelpTopicIds
    {
        public const HelpTopicId T_15800500 = (HelpTopicId)15800500;
    }

    /// <summary>Help topics shared by the detector editor plug-ins.</summary>
    public static partial class EditorPluginCommon
    {
        public static partial class DECDHelpID
        {
            public const HelpTopicId DECD_EDITOR_DETECTOR_PAGE = (HelpTopicId)15800200;
        }
    }
}

namespace Mivotor.DDK.V2.Driver
{
    internal static partial class NamespacePlaceholder { }
}

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor
{
    public partial interface IMethodQueries
    {
        /// <summary>True when the method switches acquisition on for the channel of the description.</summary>
        bool IsChannelActivated(IChannelDescription channel);
    }
}
