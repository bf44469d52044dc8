using System;
using System.Linq;
using Mivotor.Chromeleon.DDK.V2.Symbols;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodTransfer;

namespace Mivotor.DDK.V2.VPump.EditorPlugIn.MethodTransfer
{
    /// <summary>
    /// Specialized method translation for source VanquishPump (binary mixing)
    /// </summary>
    class VanquishBinaryTranslation : MethodTranslationBase
    {
        internal VanquishBinaryTranslation(ISymbol target)
            : base(target)
        {
        }

        /// <summary>
        /// Returns true if source is ok for this derived class
        /// </summary>
        /// <param name="sourceDriverId"></param>
        /// <returns></returns>
        internal static bool ResponsibleFor(string sourceDriverId)
        {
            // Only the binary pump driver id matches, by exact, case-sensitive string comparison.
            bool ok = false;
            if (sourceDriverId == DriverId.VanquishBinaryPump)
            {
                ok = true;
            }
            return ok;
        }

        internal override void TranslateSymbol(TranslateSymbolEventArgs args)
        {
            // Only device children that contain a struct named exactly "Flow" are considered. The
            // source symbol must be a direct child of such a device.
            foreach (IDevice device in GetMainDevice(args.SourceSymbol).Children.OfType<IDevice>().Where(device => device.Children.Any(symbol => symbol is IStruct && symbol.Name.Equals("Flow", StringComparison.InvariantCulture))))        // For each pump device containing a flow structure...
            {
                if (args.SourceSymbol.Parent == device)
                {
                    // ... we drop the smart stroke commands of this device
                    string commandName = args.SourceSymbol.Name;
                    if (commandName == "SmartStroke" || commandName == "SmartStrokeOutsideQueueRun")
                    {
                        // An empty target path drops the command from the translated method.
                        args.TargetSymbolPath = string.Empty;
                    }
                }
            }
        }

        /// <summary>
        /// Returns an empty list rather than null, so the page skips both solvent checks for this
        /// source.
        /// </summary>
        internal override ListTrackedProperties CollectRampSteps(Chromeleon.DDK.V2.InstrumentMethodTransfer.IMethodTransferPage page, IEditMethod editMethod, ISymbol sourceSymbolPumpModule, ISymbol sourceSymbolPumpDevice)
        {
            // Binary pump does not support GPir solvent mixing
            return new ListTrackedProperties();
        }

        /// <summary>
        /// Binary pump does not support GPir solvent mixing, so there is no solvent combination to check.
        /// </summary>
        /// <param name="page"></param>
        /// <param name="listTrackedProperties"></param>
        /// <returns>always ErrorIdsCheckSolvents.None</returns>
        internal override ErrorIdsCheckSolvents CheckNumberOfEluents(IMethodTransferPage page, ListTrackedProperties listTrackedProperties)
        {
            return ErrorIdsCheckSolvents.None;
        }

        /// <summary>
        /// Instance form of ResponsibleFor, so the page can ask through the base type.
        /// </summary>
        internal override bool IsResponsibleFor(string sourceDriverId)
        {
            return ResponsibleFor(sourceDriverId);
        }

        /// <summary>
        /// For VanquishBinary, we assume that the default values (identical settings) is copied during the post translation phase
        /// </summary>
        /// <param name="page"></param>
        /// <param name="targetDevice"></param>
        /// <param name="trackedProperties"></param>
        /// <param name="countSourceConfiguredSolvents"></param>
        /// <param name="bShowUiDescription"></param>
        internal override void TranslateGradientSteps(IMethodTransferPage page, ISymbol targetDevice,
            ListTrackedProperties trackedProperties,
            int countSourceConfiguredSolvents,
            bool bShowUiDescription)
        {
            // Binary pump does not support GPir solvent mixing
        }

    } //class
} //namespace
