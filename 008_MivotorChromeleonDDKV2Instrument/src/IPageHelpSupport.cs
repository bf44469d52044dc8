using Mivotor.Chromeleon.Help;

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Extensions
{
    /// <summary>
    /// Implemented by the editor's pages: a plug-in sets the help topic that the page's help button opens.
    /// </summary>
    public interface IPageHelpSupport
    {
        /// <summary>
        /// The help topic of the page.
        /// </summary>
        HelpTopicId TopicId { get; set; }
    }
}
