using System.Collections.Generic;
using System.Linq;

using Mivotor.Chromeleon.DDK.V2.Symbols.Client;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.InternalComponents.PumpComponents;

namespace Mivotor.DDK.V2.VPump.EditorPlugIn
{
	/// <summary> The general part of plugin. </summary>
	/// <remarks>
	/// This include operations with symbols, creating pump flow unit.
	/// </remarks>
	internal static class PlugInCommon
	{
        /// <summary> A create flow units. </summary>
        /// <param name="plugIn">  The plugin. </param>
        /// <param name="systemSupport"> The system supporgt. </param>
        /// <returns> The new flow units. </returns>
        public static IEnumerable<FlowUnit> CreateFlowUnits(this IEditorPlugIn plugIn, PumpSystemSolutionSupport systemSupport)
		{
			// Lazy: each FlowUnit, with its registrations in the editor, is built only when the
			// result is enumerated, and anew on every enumeration.
			return GetFlowUnitSymbols(plugIn, systemSupport).Select(dev => new FlowUnit(plugIn, systemSupport, dev));
		}

		/// <summary> Gets flow unit symbols. </summary>
		/// <param name="plugIn"> The plugin. </param>
		/// <param name="systemSupport"> The system supporgt. </param>
		/// <returns> The flow unit symbols. </returns>
		private static IEnumerable<IDevice> GetFlowUnitSymbols(this IEditorPlugIn plugIn, PumpSystemSolutionSupport systemSupport)
		{
			IEnumerable<IDevice> symbols = GetFlowUnitSymbolsFromPumpModule(plugIn);

			// Units are built in the order the system support returns.
			return systemSupport.AdjustFlowUnitDeviceOrder(symbols);
		}

		/// <summary> Gets a flow unit symbols from pump module. </summary>
        /// <param name="plugIn"> The plugin. </param>
        /// <returns> The flow unit symbols from pump module. </returns>
		private static IEnumerable<IDevice> GetFlowUnitSymbolsFromPumpModule(IEditorPlugIn plugIn)
		{
			foreach (IDevice device in plugIn.Symbol.ChildrenOfType(SymbolType.Device))
			{
				if (device != null)
				{
					// A device counts as a flow unit when Flow is numeric or is a struct whose
					// Value child is numeric.
					var flowSymbol = device.Child("Flow");
					if (flowSymbol is INumericProperty)
					{
						yield return device;
					}
					if (flowSymbol is IStruct && flowSymbol.Child("Value") is INumericProperty)
					{
						yield return device;
					}
				}
			}
		}
	}
}
