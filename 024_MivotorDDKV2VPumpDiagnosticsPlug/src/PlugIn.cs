/*
 * Decides, for a pump driver's diagnostics plug-in, whether the basic tightness test may run on
 * each of the pump's flow units. Initialize subscribes two handlers. The end-of-initialization
 * handler finds the flow-unit devices and the diagnostics symbol prefix of each, and keeps them in
 * two parallel lists. The availability query handler then writes, under each prefix, an enabled or
 * disabled value and a reason text. The test is disabled when a VH-D10-A device with driver ID
 * Brimerel.Vanquish.DAD is fluidically connected to the flow unit, or when any device carries an
 * ID outside the accepted set. Current property values come only from the snapshot the query event
 * supplies.
 */
using Mivotor.Chromeleon.DDK.V2.Driver;
using Mivotor.Chromeleon.DDK.V2.InstrumentController.Diagnostics;
using Mivotor.Chromeleon.DDK.V2.Symbols;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;
using Mivotor.Common.Utilities.FluidicsAnalyzer;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Prop = Mivotor.DDK.V2.VPump.DiagnosticsPlugIn.Properties.Resources;

namespace Mivotor.DDK.V2.VPump.DiagnosticsPlugIn
{
    /// <summary>
    /// Binds this plug-in to the four pump driver IDs defined in DriverID.
    /// </summary>
    [DriverID(DriverID.VPUMP_BINARY)]
    [DriverID(DriverID.VPUMP_QUATERNARY)]
    [DriverID(DriverID.VPUMP_DUAL)]
    [DriverID(DriverID.VPUMP_ISOCRATIC)]
    public class PlugIn : IInitDiagnosticsPlugIn
    {
        /// <summary>
        /// Host plug-in set in Initialize; it supplies the symbol tree, the device list and both
        /// events.
        /// </summary>
        IDiagnosticsPlugIn m_plugIn;

        /// <summary>
        /// Maps property path to current value. It is non-null only while
        /// m_plugIn_OnQueryTestAvailability runs, so GetOnlineValue(IProperty) may only be called
        /// from inside that handler.
        /// </summary>
        IReadOnlyDictionary<string, string> m_SymbolsAndCurrentValues = null;

        /// <summary>
        /// List of devices on the Pump flow path.
        /// </summary>
        List<IDevice> m_FlowUnits = null;

        /// <summary>
        /// List of Diagnostic Device Prefixes where each element corresponds one of the m_FlowUnits
        /// </summary>
        List<string> m_DiagnosticDevicePrefixList = null;

        /// <summary>
        /// Driver IDs starting with this prefix, in any letter case, are never reported as
        /// third-party.
        /// </summary>
        const string BrimerelVanquishDriverIDPrefix = "Brimerel.Vanquish.";
        /// <summary>
        /// Names of the child properties read on each device to identify its driver and model.
        /// </summary>
        const string DriverId = "DriverID";
        const string ModelNo = "ModelNo";

        /// <summary>
        /// IDs accepted as supported. List.Contains compares them exactly, so letter case matters
        /// here, unlike the prefix checks.
        /// </summary>
        List<string> m_SupportedIds;

        /// <summary>
        /// Values written to the availability symbol: "0" blocks the test, "1" allows it.
        /// </summary>
        const string Disabled = "0";
        const string Enabled = "1";

        public void Initialize(IDiagnosticsPlugIn plugIn)
        {
            m_plugIn = plugIn;

            // Both lists start empty here and are filled only in plugIn_OnEndInitialize. A query
            // that arrives before that handler runs writes no values at all.
            m_FlowUnits = new List<IDevice>();
            m_DiagnosticDevicePrefixList = new List<string>();

            m_SupportedIds = new List<string>
            {
                "Mivotor.ExternalMSV",
                "Mivotor.Gilson.Valve",
                "Rheodyne.LabPROValve",
                "Rheodyne.MXIIValve",
                "Valco.MultiPositionValve",
                "Valco.ViciValve",
                "Brimerel.Gen.Vici.MultiPos",
                "Brimerel.Gen.Vici.TwoPos",
                "ViciUea",
                "Brimerel.MassSpectrometer",
                "Brimerel.LegacyMSDriver",
                "Brimerel.LCSQ.LC",
                "Brimerel.LCSQ.IC",
                "Brimerel.LCTSQ.LC",
                "Brimerel.LCTSQ.IC",
                "Brimerel.ISQEC.IC",
                "Brimerel.ISQEC.LC",
                "RemoteInject",
                "Mivotor.RS232InputPort",
                "Brimerel.A2D",
                "Analyzer",
                "Brimerel.EmpowerLink",
                "FCA_Multi",
                "Brimerel.ASX280FC",
                "Mivotor.AFC3000",
                "Mivotor.ShareableProperties"
            };

            m_plugIn.OnEndInitialize += new EventHandler(plugIn_OnEndInitialize);
            m_plugIn.OnQueryTestAvailability += new EventHandler<DiagnosticsQueryTestAvailabilityEventArgs>(m_plugIn_OnQueryTestAvailability);
        }

        void plugIn_OnEndInitialize(object sender, EventArgs e)
        {
            // The returned sequence is lazy; AddRange enumerates it once, at this point.
            m_FlowUnits.AddRange(GetFlowUnitSymbolsFromPumpModule(m_plugIn));

            if (m_FlowUnits.Count > 0)
            {
                foreach (var fuSym in m_FlowUnits)
                {
                    // One prefix is added per flow unit, in the same order, so index i in both
                    // lists names the same device. A flow unit without a diagnostics struct gets
                    // an empty prefix, and its keys become the bare symbol names.
                    m_DiagnosticDevicePrefixList.Add(GetDiagnosticDevicePrefix(fuSym));
                }
            }
        }

        void m_plugIn_OnQueryTestAvailability(object sender, DiagnosticsQueryTestAvailabilityEventArgs e)
        {
            // Stored so that the helper methods can read current values through
            // GetOnlineValue(IProperty).
            m_SymbolsAndCurrentValues = e.PropertyValues;
            string unsupportedModuleName = string.Empty;

            // FoundUnsupportedThirdPartyDevice scans every device, not only this flow unit's path,
            // so it gives the same result for every i. The detector check runs first, so its
            // reason wins when both apply.
            for (int i = 0; i < m_FlowUnits.Count; i++)
            {
                if (Found_VDADH_Downstream(m_FlowUnits[i]))
                {
                    e.TestAvailabilityValues.Add(m_DiagnosticDevicePrefixList[i] + SymbolName.Basic_Tightness_Test_AvailabilityInstrumentController, Disabled);
                    e.TestAvailabilityValues.Add(m_DiagnosticDevicePrefixList[i] + SymbolName.Basic_Tightness_Test_NotAvailableReasonsInstrumentController, Prop.VDAD_H_found_downstream);
                }
                //Check if there are unsupported 3rd party devices on the flow path
                else if (FoundUnsupportedThirdPartyDevice(out unsupportedModuleName))
                {
                    e.TestAvailabilityValues.Add(m_DiagnosticDevicePrefixList[i] + SymbolName.Basic_Tightness_Test_AvailabilityInstrumentController, Disabled);
                    e.TestAvailabilityValues.Add(m_DiagnosticDevicePrefixList[i] + SymbolName.Basic_Tightness_Test_NotAvailableReasonsInstrumentController, string.Format(CultureInfo.CurrentCulture, Prop.FoundUnsupportedThirdPartyDevice, unsupportedModuleName));
                }
                else
                {
                    e.TestAvailabilityValues.Add(m_DiagnosticDevicePrefixList[i] + SymbolName.Basic_Tightness_Test_AvailabilityInstrumentController, Enabled);
                    // An empty reason accompanies an enabled test.
                    e.TestAvailabilityValues.Add(m_DiagnosticDevicePrefixList[i] + SymbolName.Basic_Tightness_Test_NotAvailableReasonsInstrumentController, string.Empty);
                }
            }

            // Cleared so that no call outside this handler reads values from a query that has
            // finished.
            m_SymbolsAndCurrentValues = null;
        }

        /// <summary>
        /// Searches struct children depth-first for the struct holding the availability symbol and
        /// returns that struct's path plus a dot. For example, a matching child at path "A.B" gives
        /// "A.B.", so the keys become "A.B.Basic_Tightness_Test_...". If no struct is found at any
        /// depth, the result is empty.
        /// </summary>
        private string GetDiagnosticDevicePrefix(ISymbol sym)
        {
            string diagnosticDevicePrefix = string.Empty;

            var children = sym.ChildrenOfType(SymbolType.Struct).ToList();
            if (!children.Any())
            {
                return string.Empty;
            }

            // Only the first direct child that carries the symbol is used. Deeper levels are
            // searched only when no direct child matches.
            var childContainsBasicTestAvailabilityProperty = children.FirstOrDefault(d => d.Child(SymbolName.Basic_Tightness_Test_AvailabilityInstrumentController) != null);

            if (childContainsBasicTestAvailabilityProperty == null)
            {
                foreach (var child in children)
                {
                    // Each child subtree is tried in order, and the first non-empty result ends
                    // the search.
                    diagnosticDevicePrefix = GetDiagnosticDevicePrefix(child);
                    if (!string.IsNullOrEmpty(diagnosticDevicePrefix))
                    {
                        break;
                    }
                }
            }
            else
            {
                diagnosticDevicePrefix = childContainsBasicTestAvailabilityProperty.Path + ".";
            }

            return diagnosticDevicePrefix;
        }

        /// <summary>
        /// Collects the non-empty current "Fluidics" strings of all devices into one fluidic
        /// description, applies the current valve positions, and asks the analyzer whether a path
        /// leads from the flow unit to the detector. Devices and flow units are matched by symbol
        /// path.
        /// </summary>
        private bool IsDetectorConnectedToFlowUnit(ISymbol detectorDeviceSymbol, ISymbol flowUnitSymbol)
        {
            var devicesWithFluidicsSymbol = m_plugIn.GetAllDevices().
                                            Where(d => d.Child("Fluidics") != null);

            List<string> fluidicDescriptions = new List<string>();
            foreach (var aDevice in devicesWithFluidicsSymbol)
            {
                var prop = aDevice.Child("Fluidics") as IStringProperty;
                if (prop != null)
                {
                    string val = GetOnlineValue(prop);
                    if (!string.IsNullOrEmpty(val))
                    {
                        fluidicDescriptions.Add(val);
                    }
                }
            }
            var fluidicDesc = new FluidicDescription(fluidicDescriptions);
            // With zero or one flow units described, the detector counts as connected without any
            // path analysis.
            if (!fluidicDesc.FlowUnits.Any())
            {
                return true;
            }
            else if (fluidicDesc.FlowUnits.Count() == 1)
            {
                // Only one flow unit, so the detector is connected to it.
                return true;
            }
            var flowUnit = fluidicDesc.FlowUnits.FirstOrDefault(fu => fu.DevicePath == flowUnitSymbol.Path);
            var detector = fluidicDesc.Detectors.FirstOrDefault(fu => fu.DevicePath == detectorDeviceSymbol.Path);

            FluidicsAnalyzer fa = new FluidicsAnalyzer(fluidicDesc);

            // Update Fluidic Analyzer with current position of valves from symbols
            var allDevices = m_plugIn.GetAllDevices();
            // Positions are read with named values, so a numeric valve property that has discrete
            // values is passed on by its name, not by its number.
            foreach (var valve in fluidicDesc.Valves)
            {
                var valveDevice = allDevices.FirstOrDefault(d => d.Path == valve.DevicePath);
                string propertyValue = GetOnlineValue(valveDevice, valve.PropertyName, true);
                fa.SetValvePosition(valve, propertyValue);
            }

            // No flow unit along the flow path, no connection possible.
            if (flowUnit == null)
            {
                // This detector is not connected by the same flow unit
                return false;
            }

            return fa.HasPathBetween(flowUnit, detector);
        }

        private string GetOnlineValue(ISymbol device, string stringPropertyName)
        {
            return GetOnlineValue(device, stringPropertyName, false);
        }

        /// <summary>
        /// A string property is preferred. A numeric property is used only when no string property
        /// has that name. If neither exists, the result is an empty string.
        /// </summary>
        private string GetOnlineValue(ISymbol device, string stringPropertyName, bool provideNamedValue)
        {
            var stringProp = device.Child(stringPropertyName) as IStringProperty;
            if (stringProp != null)
            {
                return GetOnlineValue(stringProp);
            }
            else
            {
                var numericProp = device.Child(stringPropertyName) as INumericProperty;
                if (numericProp != null)
                {
                    var valString = GetOnlineValue(numericProp);
                    if (provideNamedValue)
                    {
                        valString = GetNamedValue(numericProp, valString);
                    }
                    return valString;
                }
            }
            return string.Empty;
        }

        private string GetNamedValue(INumericProperty property, string onlineValue)
        {
            double realValue;
            // Converts a numeric value to its discrete name. For example, "2" parses invariantly
            // to 2.0; if a discrete value equals 2.0, its name is returned. Otherwise, or when
            // parsing fails or the type has no discrete values, the text is returned unchanged.
            if (property.DataType.DiscreteValues != null)
            {
                if (double.TryParse(onlineValue, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out realValue))
                {
                    IDiscreteValue<double> matchValue = property.DataType.DiscreteValues.Find(realValue);
                    if (matchValue != null)
                    {
                        return matchValue.Name;
                    }
                }
            }
            return onlineValue;
        }

        private string GetOnlineValue(IProperty property)
        {
            // Returns an empty string for a null property or a path missing from the snapshot.
            if (property != null && m_SymbolsAndCurrentValues.ContainsKey(property.Path))
            {
                return m_SymbolsAndCurrentValues[property.Path];
            }
            return string.Empty;
        }

        /// <summary>
        /// Function to check if VD-D+H unit is present further down in the fluidic path
        /// </summary>
        private bool Found_VDADH_Downstream(ISymbol flowUnitSymbol)
        {
            // Because IsDetectorConnectedToFlowUnit returns true when at most one flow unit is
            // described, any such detector then disables the test for every flow unit.
            return m_plugIn.GetAllDevices()
                    .Where(d => GetOnlineValue(d, DriverId) == "Brimerel.Vanquish.DAD"
                        && GetOnlineValue(d, ModelNo) == "VH-D10-A")
                    .Any(elem => IsDetectorConnectedToFlowUnit(elem, flowUnitSymbol));
        }

        /// <summary>
        /// Method to check if the Pump's flowpath has an unsupported third party device
        /// </summary>
        private bool FoundUnsupportedThirdPartyDevice(out string moduleName)
        {
            // Returns the name of the first device whose identifying ID is neither empty, nor
            // starting with "System" or the Vanquish prefix, nor in m_SupportedIds. The out value
            // stays empty when the result is false.
            var allDevices = m_plugIn.GetAllDevices();
            moduleName = string.Empty;

            foreach (var device in allDevices)
            {
                var driverID = GetOnlineValue(device, DriverId);

                if (string.IsNullOrEmpty(driverID))
                {
                    bool parentHasDriverId = false;
                    // A device without its own DriverID that sits under an ancestor which has one
                    // counts as part of that module and is left unflagged.
                    for (ISymbol parent = device.Parent; parent != null; parent = parent.Parent)
                    {
                        if (!string.IsNullOrEmpty(GetOnlineValue(parent, DriverId)))
                        {
                            parentHasDriverId = true;
                        }
                    }

                    if (!parentHasDriverId)
                    {
                        // ModelNo stands in for the ID only on devices with no DriverID anywhere
                        // up their ancestor chain.
                        driverID = GetOnlineValue(device, ModelNo);
                    }
                }

                if (!string.IsNullOrEmpty(driverID) && !driverID.StartsWith("System", StringComparison.OrdinalIgnoreCase) &&
                    !m_SupportedIds.Contains(driverID) && !driverID.StartsWith(BrimerelVanquishDriverIDPrefix, StringComparison.OrdinalIgnoreCase))
                {
                    moduleName = device.Name;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Lists the pump's direct device children that report flow, returned lazily through yield.
        /// </summary>
        private static IEnumerable<IDevice> GetFlowUnitSymbolsFromPumpModule(IDiagnosticsPlugIn plugIn)
        {
            // A flow unit is a device child whose "Flow" is either a numeric property or a struct
            // with a numeric "Value".
            foreach (IDevice device in plugIn.Symbol.ChildrenOfType(SymbolType.Device))
            {
                if (device != null)
                {
                    ISymbol child = device.Child("Flow");
                    if (child is INumericProperty)
                    {
                        yield return device;
                    }
                    if (child is IStruct && child.Child("Value") is INumericProperty)
                    {
                        yield return device;
                    }
                }
            }
        }
    }
}
