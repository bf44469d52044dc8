/*
 * Static helpers for method translation: walking the symbol tree to a device, checking that a
 * transfer page offers a target, and reading or writing the numeric value of a property step. The
 * step helpers give null or false when the step is not a property step with a numeric value.
 */
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodTransfer;
using Mivotor.Chromeleon.DDK.V2.Symbols;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;

namespace Mivotor.DDK.V2.VPump.EditorPlugIn.MethodTransfer
{
    internal class MethodTranslationHelper
    {
        /// <summary>
        /// Climbs parents until the next one is the root symbol, so for root &gt; pump &gt; flow,
        /// passing flow returns pump; a symbol whose parent is null or the root comes back
        /// unchanged.
        /// </summary>
        internal static ISymbol GetMainDevice(ISymbol child)
        {
            // invalid constellation?
            if (child == null)
                return null;

            // search for the highest device
            var device = child;
            while (device != null && device.Parent != null && device.Parent.Type != SymbolType.Root)
            {
                device = device.Parent;
            }

            return device;
        }

        /// <summary>
        /// The path is resolved among the children of root's parent, so it is relative to that
        /// parent, not to root itself.
        /// </summary>
        internal static ISymbol GetSubDevice(ISymbol root, string path)
        {
            // invalid constellation?
            if (root == null || string.IsNullOrEmpty(path))
                return null;

            return root.Parent.Child(path);
        }

        /// <summary>
        /// True only when the source device exists and the page gives a non-empty default target
        /// path for it.
        /// </summary>
        internal static bool HasTargetDevice(IMethodTransferPage page, IDevice sourceDevice)
        {
            if ((sourceDevice == null) || (string.IsNullOrEmpty(page.DefaultTargetDevicePath(sourceDevice.Path))))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// The cast truncates toward zero, so 2.7 gives 2 and -2.7 gives -2; a missing value or an
        /// exception while reading gives null.
        /// </summary>
        internal static int? ExtractInt32Value(IStep step)
        {
            var propertyStep = step as IPropertyStep;
            if (propertyStep != null)
            {
                var symbolValue = propertyStep.SymbolValue as INumericSymbolValue;
                if (symbolValue != null)
                {
                    try
                    {
                        var doubleValue = symbolValue.Value;
                        return doubleValue.HasValue ? (int?)doubleValue : null;
                    }
                    catch (System.Exception)
                    { return null; }
                }
            }

            return null;
        }

        internal static double? ExtractDoubleValue(IStep step)
        {
            var propertyStep = step as IPropertyStep;
            if (propertyStep != null)
            {
                var symbolValue = propertyStep.SymbolValue as INumericSymbolValue;
                if (symbolValue != null)
                {
                    return symbolValue.Value;
                }
            }

            return null;
        }

        /// <summary>
        /// A null value is written as is; false means nothing was changed.
        /// </summary>
        internal static bool SetDoubleValue(IStep step, double? numericValue)
        {
            var propertyStep = step as IPropertyStep;
            if (propertyStep != null)
            {
                var symbolValue = propertyStep.SymbolValue as INumericSymbolValue;
                if (symbolValue != null)
                {
                    symbolValue.Value = numericValue;
                    return true;
                }
            }

            return false;
        }
    }
}
