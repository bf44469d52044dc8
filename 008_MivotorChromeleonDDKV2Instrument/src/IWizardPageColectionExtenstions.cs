using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Extensions
{
    /// <summary>
    /// Passed to IWizardPageCollectionExtensions.Add to put a page in its system-defined group. The
    /// values have no explicit numbers, so they run 0 to 4 in declaration order. Reordering members
    /// changes them.
    /// </summary>
    public enum SystemWizardPageOrder
    {
        /// <summary>
        /// The pages that should be at the beginning of the wizard
        /// </summary>
        WizardStartPages,

        /// <summary>
        /// The data acquisition
        /// </summary>
        DataAcquisitionPages,

        /// <summary>
        /// The sampler selection
        /// </summary>
        SamplerSelectionPages,

        /// <summary>
        /// The inverse gradient
        /// </summary>
        InverseGradientPages,

        /// <summary>
        /// The tandem gradient
        /// </summary>
        TandemGradientPages
    }

    /// <summary>
    /// Adds the page to the collection following system defined order
    /// </summary>
    public interface IWizardPageCollectionExtensions : IWizardPageCollection
    {
        /// <summary>
        /// Adds the specified page and place it at it's system defined location
        /// </summary>
        /// <param name="page">The page.</param>
        /// <param name="order">The order.</param>
        void Add(IPage page, SystemWizardPageOrder order);        
    }
}
