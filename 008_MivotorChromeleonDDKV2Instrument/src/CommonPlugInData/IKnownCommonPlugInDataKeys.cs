using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Extensions.CommonPlugInData;

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Extensions.CommonPlugInData
{
    /// <summary>
    /// Known keys to use in the DDK
    /// </summary>
    public interface IKnownCommonPlugInDataKeys
    {
        /// <summary>
        /// Gets the tandem context data
        /// </summary>
        /// <value>
        /// The tandem data
        /// </value>
        CommonPlugInDataKey TandemContext { get; }

        /// <summary>
        /// Gets the inverse gradient data
        /// </summary>
        /// <value>
        /// The inverse gradient data
        /// </value>
        CommonPlugInDataKey InverseGradient { get; }

        /// <summary>
        /// Get the page created context
        /// </summary>
        CommonPlugInDataKey WizardPageCreationContext { get; }

    }
}
