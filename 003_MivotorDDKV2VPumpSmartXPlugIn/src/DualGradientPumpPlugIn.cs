using System;
using System.Collections.Generic;
using System.Linq;
using Mivotor.Chromeleon.DDK.V2.Driver;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.SmartX;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.SmartX.StartupComponents;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;
using Mivotor.Chromeleon.DDK.V2.Symbols.DeviceHelper;
using Mivotor.Chromeleon.DDK.V2.Symbols.TypeHelper;
using Mivotor.DDK.V2.VPump.SmartXPlugIn.Properties;
using static Mivotor.DDK.V2.VPump.SmartXPlugIn.PlugInCommon;

namespace Mivotor.DDK.V2.VPump.SmartXPlugIn
{
    [DriverID("Brimerel.Vanquish.BinaryPump")]
    public class PlugIn : IInitSmartXPlugIn
    {
        /// <summary>
        /// Flow devices are listed once and shared, so startup and shutdown handling cover the same
        /// units in the same order.
        /// </summary>
        public void Initialize(ISmartXPlugIn plugIn)
        {
            // Retrieve the physical flow devices of the pump module
            IEnumerable<IDevice> flowDevices = GetFlowDevicesFromPumpModule(plugIn.Symbol).ToList();
            // Create the startup flow devices.
            IList<SmartStartupFlowDevice> startupFlowDevices = CreateStartupFlowDevices(plugIn, flowDevices);
            // The module is not kept; only its construction matters here.
            new SmartStartupModule(plugIn, plugIn.Symbol, startupFlowDevices);
            // The returned list is discarded as well.
            CreateShutdownFlowDevices(plugIn, flowDevices);
        }

    }

    internal static class PlugInCommon
    {
        /// <summary>
        /// IsDualGradientPump compares against the numeric position of DGP, so reordering these
        /// members changes which devices count as dual gradient.
        /// </summary>
        internal enum PumpModelVariants
        {
            Unknown,
            Isocratic,
            LPG,
            HPG,
            DGP
        }

        public static string[] s_SynchronizablePumps = new string[0];

        /// <summary>
        /// Retrieve the model numbers of the flow unit(s) that are part of the micro pump system.
        /// </summary>
        /// <returns>The model numbers of all micro-pump flow units</returns>
        public static IEnumerable<string> GetMicropumpFlowUnitModelNumbers()
        {
            yield break;
        }

        /// <summary>
        /// Determine if the provided flow device symbol represents a micro-pump.
        /// </summary>
        /// <param name="plugIn">The PlugIn base. Must not be null</param>
        /// <param name="flowUnitSymbol">A physical flow device</param>
        /// <returns>True if the provided flow unit is micro pump capable, false otherwise.</returns>
        public static bool IsMicropump(IPlugInBase plugIn, ISymbol flowUnitSymbol)
        {
            string modelNumber = GenericDevice.GetModelNo(flowUnitSymbol);
            // A device without a model number is never treated as a micro pump.
            if (modelNumber == null)
            {
                return false;
            }

            //if the model number of the unit is found to be micro flow then this is the micro-pump.
            return GetMicropumpFlowUnitModelNumbers().Contains(modelNumber);
        }

        public static IEnumerable<IDevice> GetFlowDevicesFromPumpModule(ISymbol symbol)
        {
            // Lazy: the children are filtered again on each enumeration, which is why Initialize
            // materializes the result.
            return symbol.Children.Where(GenericPump.IsFlowDevice).Select(child => child as IDevice);
        }

        public static IList<SmartStartupFlowDevice> CreateStartupFlowDevices(ISmartXPlugIn plugIn,
            IEnumerable<IDevice> flowDevices)
        {
            return (from flowDevice in flowDevices
                    select new SmartStartupFlowDevice(plugIn, flowDevice,
                        node => new StartupPumpFlowDeviceComponent(plugIn.SmartStartup, flowDevice, node))).ToList();
        }

        public static IList<ShutdownFlowDevice> CreateShutdownFlowDevices(ISmartXPlugIn plugIn,
            IEnumerable<IDevice> flowDevices)
        {
            return (from flowDevice in flowDevices select new ShutdownFlowDevice(plugIn, flowDevice, (shutdownNode, standbyNode) =>
                new ShutdownStandbyPumpFlowDeviceComponent(plugIn, flowDevice, shutdownNode, standbyNode))).ToList();
        }
        /// <summary>
        /// Expects a numeric ModelVariant child with a value, otherwise this throws. Rounding
        /// absorbs floating error, e.g. 3.9999 becomes 4 and matches DGP.
        /// </summary>
        internal  static bool IsDualGradientPump(ISymbol device)
        {
            //model variant must have same value as PumpModelVariants.DGP = 4
            return (int)Math.Round((device.Child("ModelVariant") as INumericProperty).Value.Value) ==
                   ((int)PumpModelVariants.DGP);
        }
        /// <summary>
        /// Determines whether the provided flow device has been used within an instrument method.
        /// </summary>
        internal static bool IsFlowDeviceUsed(ISymbol flowDevice, IBaseMethod baseMethod)
        {
            if (flowDevice == null)
            {
                throw new ArgumentNullException(nameof(flowDevice));
            }

            if (baseMethod == null)
            {
                throw new ArgumentNullException(nameof(baseMethod));
            }

            INumericProperty flowProperty = GenericPump.GetFlowSymbol(flowDevice);
            if (flowProperty == null)
            {
                throw new ArgumentException(Resources.DeviceMustHaveAFlowProperty, nameof(flowDevice));
            }

            // Only a step that sets the flow to a valid constant above zero counts; a zero flow or
            // a non-constant expression leaves the device unused.
            return baseMethod.GetAllSymbolSteps().OfType<IPropertyStep>().Any(step =>
            {
                return step.Symbol == flowProperty && step.ValueExpression.IsValid &&
                        step.ValueExpression.ValueAsConstantDouble.HasValue &&
                        step.ValueExpression.ValueAsConstantDouble.Value > 0;
            });
        }

    }
}
