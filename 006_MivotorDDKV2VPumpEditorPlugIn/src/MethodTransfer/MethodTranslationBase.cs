/*
 * Translates pump instrument methods from source pump drivers onto one target pump module's symbol
 * tree. The constructor scans the target main device once and caches its pump, pressure channel,
 * relays and inputs. GetTranslateTarget and GetMatchingTargetDevice then map each source device to
 * a target path, and rate it by lists of source driver IDs. TranslateSymbol rewrites or clears
 * individual symbol paths using the eluent tables from GetSpecialTranslationsEluents.
 * CollectRampSteps gathers gradient ramp steps into a ListTrackedProperties, which the solvent
 * checks validate and AssignGradientStep writes back as target steps with selector switching.
 * CheckPressureLimits, CheckMaximumFlowRamps and CheckFlowExceedingMax clamp or flag values
 * against target ranges, and several virtual members throw here, so a derived translator supplies
 * the driver-specific parts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodTransfer;
using Mivotor.Chromeleon.DDK.V2.Symbols;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;
using Mivotor.Common;
using Mivotor.DDK.V2.VPump.EditorPlugIn.Properties;

namespace Mivotor.DDK.V2.VPump.EditorPlugIn.MethodTransfer
{
    /// <summary>
    /// Holds the target-side snapshot taken in the constructor plus the shared mapping, collection,
    /// checking and writing steps; derived translators override the virtual members for their
    /// driver family.
    /// </summary>
    internal class MethodTranslationBase
    {
        #region Constants
        /// <summary>
        /// Suffixes appended to a device name to form its service and wellness sub-device names;
        /// e.g. main device "M" owns "M_Service". GetMatchingTargetDevice rebuilds target paths
        /// from these.
        /// </summary>
        protected const string Service = "_Service";
        protected const string Service_LeftBlock = "_Service_LeftBlock";
        protected const string Service_RightBlock = "_Service_RightBlock";
        protected const string Wellness = "_Wellness";
        protected const string Wellness_LeftBlock = "_Wellness_LeftBlock";
        protected const string Wellness_RightBlock = "_Wellness_RightBlock";
        /// <summary>
        /// Separator between path segments when target paths are assembled by string concatenation.
        /// </summary>
        protected const string Dot = ".";
        /// <summary>
        /// Command names: a device with a State child plus both On and Off counts as a relay, and
        /// one with State but neither counts as an input.
        /// </summary>
        protected const string On = "On";
        protected const string Off = "Off";
        #endregion

        #region Properties
        /// <summary>
        /// When false, TranslateSymbol skips the eluent table lookup, so gradient and solvent-level
        /// symbols keep the target path the caller proposed.
        /// </summary>
        internal bool AllowTranslateSolventGradients { get; set; }

        /// <summary>
        /// Chooses the solvent layout: true sends source C and D to A2 and B2, false sends B and C
        /// to A2 and B1. Read by AssignGradientStep and, through TranslateSymbol, by
        /// GetSpecialTranslationsEluents, so one value governs both values and levels.
        /// </summary>
        internal bool IsDefaultMappingSolventGradients { get; set; }

        /// <summary>
        /// When false, TranslateSymbol returns without touching its arguments.
        /// </summary>
        internal bool AllowTranslateSymbols { get; set; }

        /// <summary>
        /// Looks the pump up again on every read, as a direct child of the target main device,
        /// using the name cached by the constructor.
        /// </summary>
        internal ISymbol SymbolPumpDevice
        {
            get
            {
                return SymboTargetMainDevice.Child(TargetPumpDeviceName);
            }

            set { }
        }

        /// <summary>
        /// Returns the same dictionary instance the constructor filled, so a caller that edits it
        /// changes the table for this translator.
        /// </summary>
        internal Dictionary<string, string> SpecialTranslations
        {
            get
            {
                return m_SpecialTranslations;
            }

            set { }
        }

        #endregion

        #region Fields
        #region Target
        /// <summary>
        /// Name of the target main device; GetMatchingTargetDevice uses it as the main device's
        /// target path and as the prefix of its service and wellness sub-devices.
        /// </summary>
        protected readonly string TargetMainDeviceName;

        /// <summary>
        /// Root of the target symbol tree from which every target lookup in this class starts.
        /// </summary>
        protected readonly ISymbol SymboTargetMainDevice;

        // can be set only if module supports gradients
        protected readonly string TargetPumpDevicePath = string.Empty;

        /// <summary>
        /// Name of the target pump, combined with the suffix constants to build pump sub-device
        /// paths; stays empty when the constructor finds no pump.
        /// </summary>
        protected string TargetPumpDeviceName = string.Empty;

        /// <summary>
        /// Symbol of the target pump chosen by the constructor; null when no child has a Flow
        /// member.
        /// </summary>
        protected ISymbol SymbolTargetPumpDevice;

        // can be set only if module supports gradients
        protected readonly string TargetPressureChannel;

        /// <summary>
        /// Paths of target relay devices in child order, filled once by the constructor.
        /// </summary>
        protected readonly List<string> TargetRelays = new List<string>();

        /// <summary>
        /// Paths of target input devices, meaning a State child but neither On nor Off, filled once
        /// by the constructor.
        /// </summary>
        protected readonly List<string> TargetInputs = new List<string>();


        #endregion
        #region Special handling of some properties
        /// <summary>
        /// Maps old relative property names to new ones; several sources can share a target, e.g.
        /// both MixerFritWorkload and MixerWorkload become InlineFilterWorkload.
        /// </summary>
        protected readonly Dictionary<string, string> m_SpecialTranslations;
        #endregion

        #endregion

        #region constructor and destructor
        /// <summary>
        /// Scans only the direct device children of target and classifies each by the first branch
        /// that fits: relay, then input, then pump. A device with both State and Flow is therefore
        /// never taken as the pump. target must not be null, because its Name is read immediately.
        /// </summary>
        internal MethodTranslationBase(ISymbol target)
        {
            // Symbol and gradient translation start enabled with the default solvent layout;
            // callers can change the three flags before translating.
            AllowTranslateSolventGradients = true;
            AllowTranslateSymbols = true;
            IsDefaultMappingSolventGradients = true;

            SymboTargetMainDevice = target;

            TargetMainDeviceName = SymboTargetMainDevice.Name;

            // The filtered children are copied into a list, so the loop runs over a fixed snapshot
            // of the tree.
            var childrenMainDevice = new List<ISymbol>(from d in target.Children where d is IDevice select d);
            foreach (var deviceOrStruct in childrenMainDevice)
            {
                // Only tests that the named children exist, whatever their symbol type;
                // FindTargetRelayDevices and FindTargetInputDevices additionally require a numeric
                // State and command-typed On and Off.
                if ((deviceOrStruct.Child("State") != null) &&
                    (deviceOrStruct.Child(On) != null) &&
                    (deviceOrStruct.Child(Off) != null)) // Relay
                {
                    TargetRelays.Add(deviceOrStruct.Path);
                }
                else if ((deviceOrStruct.Child("State") != null) &&
                    (deviceOrStruct.Child(On) == null) &&
                    (deviceOrStruct.Child(Off) == null)) // Relay input cartridge
                {
                    TargetInputs.Add(deviceOrStruct.Path);
                }
                else if (deviceOrStruct.Child("Flow") != null) // Pump device Flow
                {
                    // Overwritten for each child with a Flow member, so with several pumps the
                    // last one in child order is kept for symbol, path and name.
                    SymbolTargetPumpDevice = deviceOrStruct;
                    TargetPumpDevicePath = deviceOrStruct.Path;
                    TargetPumpDeviceName = deviceOrStruct.Name;
                    // Only channels directly under the pump count, and the first of them becomes
                    // the pressure channel; a later pump without channels leaves an earlier pump's
                    // channel in place, and with no channel at all the field stays null.
                    var ChannelsPumpDevice = new List<ISymbol>(from d in deviceOrStruct.Children where d is IChannel select d);
                    if (ChannelsPumpDevice.Count > 0)
                    {
                        TargetPressureChannel = ChannelsPumpDevice[0].Path;
                    }
                }
            }

            #region Special handling of some properties
            // Keys and values are property names relative to a device, e.g. "PistonWorkload.Limit"
            // becomes "PistonsWorkload.Limit" and "SupportRingWorkload" becomes "PistonsStrokes".
            m_SpecialTranslations = new Dictionary<string, string>();
            // _Service
            m_SpecialTranslations["SupportRingWorkload"] = "PistonsStrokes";
            m_SpecialTranslations["SupportRingWorkload.Warning"] = "PistonsStrokes.Warning";
            m_SpecialTranslations["SupportRingWorkload.Limit"] = "PistonsStrokes.Limit";
            m_SpecialTranslations["MixerFritWorkload"] = "InlineFilterWorkload";
            m_SpecialTranslations["MixerFritWorkload.Warning"] = "InlineFilterWorkload.Warning";
            m_SpecialTranslations["MixerFritWorkload.Limit"] = "InlineFilterWorkload.Limit";
            m_SpecialTranslations["MixerFritChanged"] = "InlineFilterChanged";
            m_SpecialTranslations["MixerWorkload"] = "InlineFilterWorkload";
            m_SpecialTranslations["MixerWorkload.Warning"] = "InlineFilterWorkload.Warning";
            m_SpecialTranslations["MixerWorkload.Limit"] = "InlineFilterWorkload.Limit";
            m_SpecialTranslations["MixerChanged"] = "InlineFilterChanged";
            m_SpecialTranslations["PistonWorkload"] = "PistonsWorkload";
            m_SpecialTranslations["PistonWorkload.Limit"] = "PistonsWorkload.Limit";
            m_SpecialTranslations["PistonWorkload.Warning"] = "PistonsWorkload.Warning";
            m_SpecialTranslations["PistonStrokes"] = "PistonsStrokes";
            m_SpecialTranslations["PistonStrokes.Limit"] = "PistonsStrokes.Limit";
            m_SpecialTranslations["PistonStrokes.Warning"] = "PistonsStrokes.Warning";
            m_SpecialTranslations["SealWorkload"] = "SealsWorkload";
            m_SpecialTranslations["SealWorkload.Limit"] = "SealsWorkload.Limit";
            m_SpecialTranslations["SealWorkload.Warning"] = "SealsWorkload.Warning";
            m_SpecialTranslations["CheckValveService"] = "CheckValvesService";
            m_SpecialTranslations["CheckValveService.Interval"] = "CheckValvesService.Interval";
            m_SpecialTranslations["CheckValveService.WarningPeriod"] = "CheckValvesService.WarningPeriod";
            m_SpecialTranslations["CheckValveServiceDone"] = "CheckValvesServiceDone";
            m_SpecialTranslations["SealChanged"] = "SealsChanged";

            #endregion Special handling of some properties
        } // constructor
        #endregion

        #region general
        /// <summary>
        /// Entry point for the device-mapping query. It starts at Unmatched and lets the virtual
        /// GetMatchingTargetDevice propose a path. When a path comes back, it rates that path by
        /// the source driver ID. Only if the result is still Unmatched does the fallback name
        /// search run, and then only for one binary-pump driver ID.
        /// </summary>
        internal void GetTranslateTarget(QueryTargetDeviceEventArgs queryArgs)
        {
            // Reset first so every early return reports Unmatched unless a later step raises it.
            queryArgs.MatchLevel = ModuleMatchLevel.Unmatched;
            if (null == queryArgs.SourceDevice)
            {
                return;
            }

            // Handle match level for LPG, ISO, and source API more specific
            GetMatchingTargetDevice(queryArgs);
            // A path alone does not make a match: a driver ID in none of the four lists keeps
            // Unmatched here. The relay and input branches may set MatchLevel while leaving the
            // path empty, and skipping this block keeps that level.
            if (!string.IsNullOrEmpty(queryArgs.DefaultTargetDevicePath))
            {
                queryArgs.MatchLevel = GetModuleMatchLevel(queryArgs.SourceDriverID);
            }

            // Any rated result, including a relay or input left with an empty default path, ends
            // the query here.
            if (queryArgs.MatchLevel != ModuleMatchLevel.Unmatched)
            {
                return;
            }

            // No special device matching
            if (queryArgs.SourceDriverID.Equals("Brimerel.Vanquish.BinaryPump"))
            {
                ISymbol targetDeviceByName;
                targetDeviceByName = FindTargetDeviceByName((queryArgs.SourceDevice as ISymbol).Name, SymboTargetMainDevice);
                if (targetDeviceByName != null)
                {
                    queryArgs.MatchLevel = GetModuleMatchLevel(queryArgs.SourceDriverID);
                    queryArgs.DefaultTargetDevicePath = targetDeviceByName.Path;
                }
            }
        }

        /// <summary>
        /// Climbs through parents while the parent is a struct or device, then returns the topmost
        /// symbol reached as an IDevice, or null when that symbol is not a device. E.g.
        /// "M.P.P_Service" climbs to "M" when P and M are devices.
        /// </summary>
        protected IDevice GetMainDevice(ISymbol sourceDevice)
        {
            if ((sourceDevice.Parent is IStruct) || (sourceDevice.Parent is IDevice))
            {
                return GetMainDevice(sourceDevice.Parent);
            }
            return sourceDevice as IDevice;
        }

        /// <summary>
        /// Depth-first search returning the first device or channel named deviceName below
        /// parentDevice, comparing names case-sensitively. Only device and channel children are
        /// descended into, so a match nested under a struct is not found. parentDevice itself is
        /// never returned, and the result is null when nothing matches.
        /// </summary>
        protected ISymbol FindTargetDeviceByName(string deviceName, ISymbol parentDevice)
        {
            foreach (var child in parentDevice.Children)
            {
                if (child.Type == SymbolType.Device || child.Type == SymbolType.Channel)
                {
                    if (child.Name.Equals(deviceName, StringComparison.InvariantCulture))
                    {
                        return child;
                    }

                    var searchResult = FindTargetDeviceByName(deviceName, child);
                    if (searchResult != null)
                    {
                        return searchResult;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Rates a driver ID by its list: LPG and ISO give PartialMatch, HPG gives BestMatch, DGP
        /// gives ReasonableMatch, and anything else gives Unmatched. No ID appears in two of the
        /// lists, so the order of the tests does not change the result.
        /// </summary>
        protected static ModuleMatchLevel GetModuleMatchLevel(string sourceDriverId)
        {
            var matchLevel = ModuleMatchLevel.Unmatched;
            if (SourceIsLPG(sourceDriverId))
            {
                matchLevel = ModuleMatchLevel.PartialMatch;
            }
            else if (SourceIsHPG(sourceDriverId))
            {
                matchLevel = ModuleMatchLevel.BestMatch;
            }
            else if (SourceIsISO(sourceDriverId))
            {
                matchLevel = ModuleMatchLevel.PartialMatch;
            }
            else if (SourceIsDGP(sourceDriverId))
            {
                matchLevel = ModuleMatchLevel.ReasonableMatch;
            }
            return matchLevel;
        }

        /// <summary>
        /// Exact, case-sensitive membership test against a fixed list of driver IDs, returning
        /// false for any unknown ID; the three sibling tests below follow the same pattern.
        /// </summary>
        protected internal static bool SourceIsLPG(string sourceDriverId)
        {
            var result = false;
            switch (sourceDriverId)
            {
                case "Mivotor.PumpLPG3X00SD":
                case "Mivotor.PumpLPG3X00RS":
                case "Mivotor.PumpLPG3X00BM":
                case "LPG-3400A":
                case "Brimerel.PumpLPG3400XRS":
                case "LPG-3x00":
                case "Brimerel.Vanquish.QuaternaryPump":
                    result = true;
                    break;
                default:
                    break;
            }
            return result;
        }

        /// <summary>
        /// Protected internal like SourceIsLPG, so other code in the assembly can test these two
        /// families directly; the ISO and DGP tests are protected only.
        /// </summary>
        protected internal static bool SourceIsHPG(string sourceDriverId)
        {
            var result = false;
            switch (sourceDriverId)
            {
                case "Mivotor.PumpHPG3X00SD":
                case "Mivotor.PumpHPG3X00RS":
                case "Mivotor.PumpHPG3200BX":
                case "HPG-3200":
                case "HPG-3200P":
                case "HPG-3400":
                case "Brimerel.Vanquish.BinaryPump":
                    result = true;
                    break;
                default:
                    break;
            }
            return result;
        }

        protected static bool SourceIsISO(string sourceDriverId)
        {
            var result = false;
            switch (sourceDriverId)
            {
                case "Mivotor.PumpISO3100SD":
                case "Mivotor.PumpISO3100BM":
                case "ISO-3100A":
                case "Brimerel.Vanquish.IsocraticPump":
                    result = true;
                    break;
                default:
                    break;
            }
            return result;
        }

        protected static bool SourceIsDGP(string sourceDriverId)
        {
            var result = false;
            switch (sourceDriverId)
            {
                case "Mivotor.PumpDGP3X00SD":
                case "Mivotor.PumpDGP3X00BM":
                case "Mivotor.PumpDGP3X00RS":
                case "DGP-3600A":
                case "Brimerel.Vanquish.DualPump":
                    result = true;
                    break;
                default:
                    break;
            }
            return result;
        }


        /// <summary>
        /// Uses the same Flow-child test the constructor uses to spot the pump, and also requires
        /// the symbol to be a device.
        /// </summary>
        internal bool IsPumpDevice(ISymbol symbol)
        {
            if ((symbol is IDevice) &&
                (null != symbol.Child("Flow")))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Collects the direct device children of mainDeviceSymbol that own a struct or numeric
        /// property named Flow; deeper pumps are not found. Returns an empty list for null.
        /// GetSourceSymbolPump applies the identical test, and both are virtual so a derived
        /// translator can change either side alone.
        /// </summary>
        internal virtual List<ISymbol> GetTargetSymbolPump(ISymbol mainDeviceSymbol)
        {
            var listSymbolPump = new List<ISymbol>();
            if (null != mainDeviceSymbol)
            {
                foreach (var device in mainDeviceSymbol.Children.OfType<IDevice>().Where(device => device.Children.Any(symbol => (symbol is IStruct || symbol is INumericProperty) && symbol.Name.Equals("Flow", StringComparison.InvariantCulture))))
                {
                    listSymbolPump.Add(device);
                }
            }
            return listSymbolPump;
        }

        internal virtual List<ISymbol> GetSourceSymbolPump(ISymbol mainDeviceSymbol)
        {
            var listSymbolPump = new List<ISymbol>();
            var sourceDevice = mainDeviceSymbol;
            if (null != sourceDevice)
            {
                foreach (var device in sourceDevice.Children.OfType<IDevice>().Where(device => device.Children.Any(symbol => (symbol is IStruct || symbol is INumericProperty) && symbol.Name.Equals("Flow", StringComparison.InvariantCulture))))
                {
                    listSymbolPump.Add(device);
                }
            }
            return listSymbolPump;
        }

        /// <summary>
        /// Counts which of the six A1..B3 equate symbols exist on the first pump returned by
        /// GetTargetSymbolPump, giving 0 to 6, and 0 when the target has no pump. E.g. a pump
        /// exposing only %A1_Equate and %B1_Equate yields 2.
        /// </summary>
        internal int GetTargetNumberOfSolventsConfigured()
        {
            int countSolventsConfigured = 0;
            var listSymbolPump = GetTargetSymbolPump(SymboTargetMainDevice);
            if (listSymbolPump.Count > 0)
            {
                if (null != listSymbolPump[0].Child("%A1_Equate"))
                {
                    countSolventsConfigured++;
                }
                if (null != listSymbolPump[0].Child("%B1_Equate"))
                {
                    countSolventsConfigured++;
                }
                if (null != listSymbolPump[0].Child("%A2_Equate"))
                {
                    countSolventsConfigured++;
                }
                if (null != listSymbolPump[0].Child("%B2_Equate"))
                {
                    countSolventsConfigured++;
                }
                if (null != listSymbolPump[0].Child("%A3_Equate"))
                {
                    countSolventsConfigured++;
                }
                if (null != listSymbolPump[0].Child("%B3_Equate"))
                {
                    countSolventsConfigured++;
                }
            }
            return countSolventsConfigured;
        }

        /// <summary>
        /// Counts which of %A.Equate through %D.Equate exist on the given pump, giving 0 to 4, and
        /// 0 for null.
        /// </summary>
        internal int GetNumberOfSolventsABCDConfigured(ISymbol symbolPumpDeviceABCD)
        {
            int countSolventsConfigured = 0;
            if (null != symbolPumpDeviceABCD)
            {
                if (null != symbolPumpDeviceABCD.Child("%A.Equate"))
                {
                    countSolventsConfigured++;
                }
                if (null != symbolPumpDeviceABCD.Child("%B.Equate"))
                {
                    countSolventsConfigured++;
                }
                if (null != symbolPumpDeviceABCD.Child("%C.Equate"))
                {
                    countSolventsConfigured++;
                }
                if (null != symbolPumpDeviceABCD.Child("%D.Equate"))
                {
                    countSolventsConfigured++;
                }
            }
            return countSolventsConfigured;
        }

        /// <summary>
        /// Takes the count from the highest letter used in any ramp step, not from how many letters
        /// are used. E.g. A and D give 4, A alone gives 1, and no percentages give 0. The one
        /// exception is A with C and no B or D: the chain first rates that 3, and the check below
        /// lowers it to 2.
        /// </summary>
        internal int GetSourceNumberOfABCDSolventsUsedMax(ListTrackedProperties listTrackedProperties)
        {
            int countSolventsUsed = 0;
            if (listTrackedProperties.Count > 0)
            {
                if (listTrackedProperties.UsesPercentDValue())
                {
                    countSolventsUsed = 4;
                }
                else if (listTrackedProperties.UsesPercentCValue())
                {
                    countSolventsUsed = 3;
                }
                else if (listTrackedProperties.UsesPercentBValue())
                {
                    countSolventsUsed = 2;
                }
                else if (listTrackedProperties.UsesPercentAValue())
                {
                    countSolventsUsed = 1;
                }

                if (listTrackedProperties.UsesPercentAValue() && listTrackedProperties.UsesPercentCValue() && !listTrackedProperties.UsesPercentBValue() && !listTrackedProperties.UsesPercentDValue())
                {   // solvents AC mapped to solvents CA
                    countSolventsUsed = 2;
                }
            }
            return countSolventsUsed;
        }

        /// <summary>
        /// Maps any source device straight to the cached target pump and rates it by driver ID;
        /// when the constructor found no pump it leaves the query untouched.
        /// </summary>
        protected void GetTargetForPump(QueryTargetDeviceEventArgs queryArgs)
        {
            // A pump can support both binary or quaternary mode in its firmware,
            // so we cannot rely on the type property only to figure the number of solvents used.
            // As this operation needs to be synchronous we cannot query the device at this point.
            // An option would be to post-process the method during translation devices based on gradients so that
            // unused "rubbish" symbolsteps are removed.
            if (!string.IsNullOrEmpty(TargetPumpDevicePath))
            {
                queryArgs.MatchLevel = GetModuleMatchLevel(queryArgs.SourceDriverID);
                queryArgs.DefaultTargetDevicePath = TargetPumpDevicePath;
            }
        }

        /// <summary>
        /// Proposes a default target path for one source device in a fixed order: the main device,
        /// its wellness or service sub-device, the source pump, its pressure channel and its six
        /// wellness and service sub-devices, then relays, then inputs. Each hit returns at once.
        /// MatchLevel is set here only by the relay and input branches. Nothing is set when no case
        /// fits.
        /// </summary>
        internal virtual void GetMatchingTargetDevice(QueryTargetDeviceEventArgs queryArgs)
        {
            // Here the additional pump name part in symbol names must added which isn't present on source properties.
            IDevice sourceDevice = queryArgs.SourceDevice;
            // Calls the helper's GetMainDevice, not the method of the same name on this class.
            ISymbol sourceMainDevice = MethodTranslationHelper.GetMainDevice(sourceDevice);
            if (null != sourceMainDevice)
            {
                // Reference comparison: the source device is itself the top of its tree.
                if (sourceDevice == sourceMainDevice) // Main devices
                {
                    queryArgs.DefaultTargetDevicePath = TargetMainDeviceName;
                    return;
                }
                else if (sourceDevice.Name == sourceMainDevice.Name + Wellness)
                {
                    queryArgs.DefaultTargetDevicePath = TargetMainDeviceName + Dot + TargetMainDeviceName + Wellness;
                    return;
                }
                else if (sourceDevice.Name == sourceMainDevice.Name + Service)
                {
                    queryArgs.DefaultTargetDevicePath = TargetMainDeviceName + Dot + TargetMainDeviceName + Service;
                    return;
                }

                // Only the first child with a Flow member becomes the source pump; countPumpsUsed
                // counts all of them but only guards that first capture. If there is none, the
                // pump path, name and channel stay empty strings.
                var sourceSymbolPumpModules = new List<ISymbol>(from d in sourceMainDevice.Children where d is IDevice select d);
                var symbolSourcePump = string.Empty;
                var symbolSourcePumpName = string.Empty;
                var symbolSourcePressureChannel = string.Empty;
                var countPumpsUsed = 0;
                foreach (var symbol in sourceSymbolPumpModules)
                {
                    if (null != symbol.Child("Flow")) // Pump device Flow (e.g. HP_Gradient, I_HP_Gradient, LP_Gradient, I_LP_Gradient)
                    {
                        if (countPumpsUsed == 0)
                        {
                            symbolSourcePump = symbol.Path;
                            symbolSourcePumpName = symbol.Name;
                            var ChannelsPumpDevice = new List<ISymbol>(from d in symbol.Children where d is IChannel select d);
                            if (ChannelsPumpDevice.Count > 0)
                            {
                                symbolSourcePressureChannel = ChannelsPumpDevice[0].Path;
                            }
                        }
                        countPumpsUsed++;
                    }
                }
                // Maps to the target pump path; when the target has no pump this is an empty
                // string, which GetTranslateTarget treats as no path.
                if (sourceDevice.Path == symbolSourcePump) // Pump device Flow, e.g. HP_Gradient, I_HP_Gradient, LP_Gradient, I_LP_Gradient
                {
                    // because target method might not have all 6 pumps, but method shuffle on target device expects
                    // successor name of pump device you are mapping on.
                    queryArgs.DefaultTargetDevicePath = TargetPumpDevicePath;
                    return;
                }
                else if (sourceDevice.Path == symbolSourcePressureChannel) // Pump device pressure channel _PressureA
                {
                    queryArgs.DefaultTargetDevicePath = TargetPressureChannel; // HP_Gradient.HP_Gradient_PressureA
                    return;
                }
                else if (sourceDevice.Path == symbolSourcePump + Dot + symbolSourcePumpName + Wellness) // Pump device Wellness _WellnessA
                {
                    queryArgs.DefaultTargetDevicePath = TargetPumpDevicePath + Dot + TargetPumpDeviceName + Wellness; // HP_Gradient.HP_Gradient_Wellness
                    return;
                }
                else if (sourceDevice.Path == symbolSourcePump + Dot + symbolSourcePumpName + Wellness_LeftBlock) // Pump device Wellness_LeftBlock _WellnessA_LeftBlock
                {
                    queryArgs.DefaultTargetDevicePath = TargetPumpDevicePath + Dot + TargetPumpDeviceName + Wellness_LeftBlock; // HP_Gradient.HP_Gradient_Wellness_LeftBlock
                    return;
                }
                else if (sourceDevice.Path == symbolSourcePump + Dot + symbolSourcePumpName + Wellness_RightBlock) // Pump device Wellness_RightBlock _WellnessA_RightBlock
                {
                    queryArgs.DefaultTargetDevicePath = TargetPumpDevicePath + Dot + TargetPumpDeviceName + Wellness_RightBlock; // HP_Gradient.HP_Gradient_Wellness_RightBlock
                    return;
                }
                else if (sourceDevice.Path == symbolSourcePump + Dot + symbolSourcePumpName + Service) // Pump device Service _ServiceA
                {
                    queryArgs.DefaultTargetDevicePath = TargetPumpDevicePath + Dot + TargetPumpDeviceName + Service; // HP_Gradient.HP_Gradient_Service
                    return;
                }
                else if (sourceDevice.Path == symbolSourcePump + Dot + symbolSourcePumpName + Service_LeftBlock) // Pump device Service_LeftBlock _ServiceA_LeftBlock
                {
                    queryArgs.DefaultTargetDevicePath = TargetPumpDevicePath + Dot + TargetPumpDeviceName + Service_LeftBlock; // HP_Gradient.HP_Gradient_Service_LeftBlock
                    return;
                }
                else if (sourceDevice.Path == symbolSourcePump + Dot + symbolSourcePumpName + Service_RightBlock) // Pump device Service_RightBlock _ServiceA_RightBlock
                {
                    queryArgs.DefaultTargetDevicePath = TargetPumpDevicePath + Dot + TargetPumpDeviceName + Service_RightBlock; // HP_Gradient.HP_Gradient_Service_RightBlock
                    return;
                }

                // Is it a relay member we are searching?
                var sourceRelayDeviceIndex = GetSourceRelayDeviceIndex(sourceMainDevice as IDevice, queryArgs.SourceDevice);
                if (0 <= sourceRelayDeviceIndex)
                {
                    // Every target relay is offered as a candidate, whether or not one is chosen
                    // as the default.
                    foreach (var targetRelayDevices in FindTargetRelayDevices())
                    {
                        queryArgs.MatchingTargetDevicePaths.Add(targetRelayDevices.Path);
                    }
                    // Relays pair up by position, so source index 2 takes the third target relay.
                    // If the target has only two, the default is emptied but MatchLevel is still
                    // set, and GetTranslateTarget then stops with the choice left open. With no
                    // target relays at all, nothing is set.
                    if (queryArgs.MatchingTargetDevicePaths.Count > sourceRelayDeviceIndex)
                    {
                        queryArgs.DefaultTargetDevicePath = queryArgs.MatchingTargetDevicePaths[sourceRelayDeviceIndex];
                        queryArgs.MatchLevel = GetModuleMatchLevel(queryArgs.SourceDriverID);
                    }
                    else if (queryArgs.MatchingTargetDevicePaths.Count > 0) //If source has more relays than available for target, mark ambigous
                    {
                        queryArgs.DefaultTargetDevicePath = string.Empty;
                        queryArgs.MatchLevel = GetModuleMatchLevel(queryArgs.SourceDriverID);
                    }
                    queryArgs.DefaultTargetDevicePath = queryArgs.DefaultTargetDevicePath;
                    return;
                }

                // Is it a input cartridge member we are searching?
                var sourceInputDeviceIndex = GetSourceInputDeviceIndex(sourceMainDevice as IDevice, queryArgs.SourceDevice);
                if (0 <= sourceInputDeviceIndex)
                {
                    foreach (var targetInputDevices in FindTargetInputDevices())
                    {
                        queryArgs.MatchingTargetDevicePaths.Add(targetInputDevices.Path);
                    }
                    if (queryArgs.MatchingTargetDevicePaths.Count > sourceInputDeviceIndex)
                    {
                        queryArgs.DefaultTargetDevicePath = queryArgs.MatchingTargetDevicePaths[sourceInputDeviceIndex];
                        queryArgs.MatchLevel = GetModuleMatchLevel(queryArgs.SourceDriverID);
                    }
                    else if (queryArgs.MatchingTargetDevicePaths.Count > 0) //If source has more devices than available for target, mark ambigous
                    {
                        queryArgs.DefaultTargetDevicePath = string.Empty;
                        queryArgs.MatchLevel = GetModuleMatchLevel(queryArgs.SourceDriverID);
                    }
                    queryArgs.DefaultTargetDevicePath = queryArgs.DefaultTargetDevicePath;
                    return;
                }
            }
        }

        /// <summary>
        /// Returns the zero-based position of sourceDevice among the input devices of
        /// sourceMainDevice, meaning children with a numeric State and neither an On nor an Off
        /// command; -1 if it is not one of them. E.g. children X (relay), Y (input), Z (input): Z
        /// gets 1. The tests match FindTargetInputDevices, so the positions line up.
        /// </summary>
        protected int GetSourceInputDeviceIndex(IDevice sourceMainDevice, ISymbol sourceDevice)
        {
            var deviceIndex = 0;
            foreach (var sourceInputDevice in sourceMainDevice.ChildrenOfType(SymbolType.Device))
            {
                if (sourceInputDevice.Children.Any(s => (s is INumericProperty && s.Name.Equals("State", StringComparison.InvariantCulture))))
                {
                    if (!sourceInputDevice.Children.Any(s => (s is ICommand && (s.Name.Equals(On, StringComparison.InvariantCulture) || s.Name.Equals(Off, StringComparison.InvariantCulture)))))
                    {
                        if (sourceInputDevice == sourceDevice)
                        {
                            return deviceIndex;
                        }
                        deviceIndex++;
                    }
                }
            }
            return -1;
        }

        /// <summary>
        /// Same as GetSourceInputDeviceIndex but counts relays, which need a numeric State plus
        /// both an On and an Off command. A device with only one of the two commands counts as
        /// neither relay nor input.
        /// </summary>
        protected int GetSourceRelayDeviceIndex(IDevice sourceMainDevice, ISymbol sourceDevice)
        {
            var deviceIndex = 0;
            foreach (var sourceRelayDevice in sourceMainDevice.ChildrenOfType(SymbolType.Device))
            {
                if (sourceRelayDevice.Children.Any(s => (s is INumericProperty && s.Name.Equals("State", StringComparison.InvariantCulture))))
                {
                    if (sourceRelayDevice.Children.Any(s => (s is ICommand && s.Name.Equals(On, StringComparison.InvariantCulture))))
                    {
                        if (sourceRelayDevice.Children.Any(s => (s is ICommand && s.Name.Equals(Off, StringComparison.InvariantCulture))))
                        {
                            if (sourceRelayDevice == sourceDevice)
                            {
                                return deviceIndex;
                            }
                            deviceIndex++;
                        }
                    }
                }
            }
            return -1;
        }

        /// <summary>
        /// Lazily yields the target main device's direct device children that pass the input test,
        /// in child order; each call enumerates afresh.
        /// </summary>
        protected IEnumerable<IDevice> FindTargetInputDevices()
        {
            foreach (var sourceInputDevice in SymboTargetMainDevice.Children.OfType<IDevice>())
            {
                if (sourceInputDevice.Children.Any(s => (s is INumericProperty && s.Name.Equals("State", StringComparison.InvariantCulture))))
                {
                    if (!sourceInputDevice.Children.Any(s => (s is ICommand && (s.Name.Equals(On, StringComparison.InvariantCulture) || s.Name.Equals(Off, StringComparison.InvariantCulture)))))
                    {
                        yield return sourceInputDevice;
                    }
                }
            }
        }

        /// <summary>
        /// Lazily yields target relays using the same tests as GetSourceRelayDeviceIndex, so source
        /// index n addresses the n-th item here.
        /// </summary>
        protected IEnumerable<IDevice> FindTargetRelayDevices()
        {
            foreach (var sourceRelayDevice in SymboTargetMainDevice.Children.OfType<IDevice>())
            {
                if (sourceRelayDevice.Children.Any(s => (s is INumericProperty && s.Name.Equals("State", StringComparison.InvariantCulture))))
                {
                    if (sourceRelayDevice.Children.Any(s => (s is ICommand && s.Name.Equals(On, StringComparison.InvariantCulture))))
                    {
                        if (sourceRelayDevice.Children.Any(s => (s is ICommand && s.Name.Equals(Off, StringComparison.InvariantCulture))))
                        {
                            yield return sourceRelayDevice;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Turns the gradient steps of one source pump into a list of ramp steps. One
        /// TrackedProperties object accumulates Curve, %B, %C, %D and Flow.Nominal. When a property
        /// repeats within a time step, a copy is appended and the seen-flags reset, and every time
        /// step that touched any of them appends another copy. Values are never cleared, so a ramp
        /// step inherits earlier values unless it overwrites them.
        /// </summary>
        internal virtual ListTrackedProperties CollectRampSteps(IMethodTransferPage page, IEditMethod editMethod, ISymbol sourceSymbolPumpModule, ISymbol sourceSymbolPumpDevice)
        {
            var listTrackedProperties = new ListTrackedProperties();
            var trackedProperties = new TrackedProperties();
            if (sourceSymbolPumpDevice == null || string.IsNullOrEmpty(page.DefaultTargetDevicePath(sourceSymbolPumpDevice.Path)))
            {
                // UnsupportedEluents cannot be used as the number of eluents is allways smaller than the max.
                return listTrackedProperties;
            }
            // Records which of the five properties were already seen in the current ramp step;
            // reset at each time step and after each split.
            var stepsPerRampStep = new StateDetectionTrackedPropertiesPerRampStep();

            foreach (var stage in editMethod.Stages)
            {
                foreach (var timeStep in stage.TimeSteps)
                {
                    // Every ramp step copied from this time step carries the same TimeStep, which
                    // CheckUsageUnsupportedSolvents_AC_BD uses to tell neighbouring time steps
                    // apart from ramp steps within one.
                    trackedProperties.TimeStep = timeStep;
                    stepsPerRampStep.ResetAll();
                    foreach (var sourceSymbolStep in timeStep.SymbolSteps)
                    {
                        if (sourceSymbolStep != null && sourceSymbolStep.Symbol != null)
                        {
                            // The owning device is the parent, or the grandparent when the parent
                            // is a struct; e.g. if Flow is a struct, "M.P.Flow.Nominal" has owner
                            // "M.P".
                            var sourceSymbol = sourceSymbolStep.Symbol.Parent.Type == SymbolType.Struct ? sourceSymbolStep.Symbol.Parent.Parent : sourceSymbolStep.Symbol.Parent;
                            // _Wellness_RightBlock
                            var r = new Regex("^" + sourceSymbol.Path + @"\.");
                            // Strips the owner path and one dot from the front, leaving the
                            // relative name the switch tests, e.g. "Flow.Nominal".
                            var lastSymbolName = r.Replace(sourceSymbolStep.Symbol.Path, "", 1);
                            // if source module matches pumpModule then try to handle it
                            // only properties of the pump device will be translated in case there are more than one pump in a module
                            if (MethodTranslationHelper.GetMainDevice(sourceSymbol) == sourceSymbolPumpModule &&
                                !string.IsNullOrEmpty(page.DefaultTargetDevicePath(sourceSymbol.Path)) &&
                                (string.IsNullOrEmpty(page.DefaultTargetDevicePath(sourceSymbol.Path)) || sourceSymbol.Path.Equals(sourceSymbolPumpDevice.Path)))
                            {
                                switch (lastSymbolName)
                                {
                                    // E.g. a time step holding %B.Value 20, Flow.Nominal 1,
                                    // %B.Value 80: the second %B appends {B 20, flow 1}, and the
                                    // end of the time step appends {B 80, flow 1}. The other four
                                    // cases split in the same way.
                                    case "Curve": // only a pump device has
                                        if (stepsPerRampStep.FoundCurveAlready)
                                        {
                                            // add tracked properties as an additional ramp step has been found
                                            listTrackedProperties.Add(new TrackedProperties(trackedProperties));
                                            stepsPerRampStep.ResetAll();
                                        }
                                        stepsPerRampStep.FoundCurveAlready = true;
                                        // A value that cannot be read as an integer still marks
                                        // Curve as seen, but keeps the previous Curve value.
                                        var vInt32 = MethodTranslationHelper.ExtractInt32Value(sourceSymbolStep);
                                        if (vInt32.HasValue)
                                        {
                                            trackedProperties.Curve = vInt32.Value;
                                        }
                                        break;
                                    case "%B.Value": // only a pump device has
                                        if (stepsPerRampStep.FoundPercentBValueAlready)
                                        {
                                            // add tracked properties as an additional ramp step has been found
                                            listTrackedProperties.Add(new TrackedProperties(trackedProperties));
                                            stepsPerRampStep.ResetAll();
                                        }
                                        stepsPerRampStep.FoundPercentBValueAlready = true;
                                        trackedProperties.SetPercentBValue(sourceSymbolStep);
                                        break;
                                    case "%C.Value": // only a pump device has
                                        if (stepsPerRampStep.FoundPercentCValueAlready)
                                        {
                                            // add tracked properties as an additional ramp step has been found
                                            listTrackedProperties.Add(new TrackedProperties(trackedProperties));
                                            stepsPerRampStep.ResetAll();
                                        }
                                        stepsPerRampStep.FoundPercentCValueAlready = true;
                                        trackedProperties.SetPercentCValue(sourceSymbolStep);
                                        break;
                                    case "%D.Value": // only a pump device has
                                        if (stepsPerRampStep.FoundPercentDValueAlready)
                                        {
                                            // add tracked properties as an additional ramp step has been found
                                            listTrackedProperties.Add(new TrackedProperties(trackedProperties));
                                            stepsPerRampStep.ResetAll();
                                        }
                                        stepsPerRampStep.FoundPercentDValueAlready = true;
                                        trackedProperties.SetPercentDValue(sourceSymbolStep);
                                        break;
                                    case "Flow.Nominal": // only a pump device has
                                        if (stepsPerRampStep.FoundFlowNominalAlready)
                                        {
                                            // add tracked properties as an additional ramp step has been found
                                            listTrackedProperties.Add(new TrackedProperties(trackedProperties));
                                            stepsPerRampStep.ResetAll();
                                        }
                                        stepsPerRampStep.FoundFlowNominalAlready = true;
                                        var vDbl = MethodTranslationHelper.ExtractDoubleValue(sourceSymbolStep);
                                        if (vDbl.HasValue)
                                        {
                                            trackedProperties.FlowNominal = vDbl.Value;
                                        }
                                        break;
                                    default:
                                        break;
                                }
                            }
                        }
                    }
                    // Add tracked properties if ramp step has been handled
                    if (stepsPerRampStep.FoundAny())
                    {
                        // Appended as a copy because trackedProperties keeps being reused for
                        // later time steps.
                        listTrackedProperties.Add(new TrackedProperties(trackedProperties));
                    }
                }
            }
            return listTrackedProperties;
        }

        /// <summary>
        /// The base version throws NotImplementedException, so this can only be called on a derived
        /// translator that overrides it.
        /// </summary>
        internal virtual void TranslateGradientSteps(IMethodTransferPage page, ISymbol targetDevice, ListTrackedProperties trackedProperties, int countSourceConfiguredSolvents, bool bShowUiDescription)
        {
            throw new NotImplementedException("TranslateGradientSteps not implemented");
        }

        /// <summary>
        /// Default layout: source B goes to B1, D to B2, C to A2 and A to A1. %B.Value takes B when
        /// positive, else D, else 100 minus C, else 0 when B or D is exactly 0. With all three
        /// null, nothing is written. E.g. pctC 30 alone writes %B.Value 70 and sets %A_Selector to
        /// 2. A null percentage compares false in every test here.
        /// </summary>
        private void AssignSolventSettings_ABCD_A1B1A2B2(IMethodTransferPage page, ISymbol targetDevice, IStage stage, MethodTime methodTime, double? pctB, double? pctC, double? pctD, int countSourceConfiguredSolvents, ref SelectorIndex selectorA, ref SelectorIndex selectorB, bool bShowUiDescription)
        {
            // assume all solvents can be used
            if (pctB != null && pctB > 0)
            {
                AddAssignment(page, stage, methodTime, targetDevice, "%B.Value", pctB.Value, Position.End, bShowUiDescription);
            }
            else if (pctD != null && pctD > 0)
            {
                AddAssignment(page, stage, methodTime, targetDevice, "%B.Value", pctD.Value, Position.End, bShowUiDescription);
            }
            else if (pctC != null && pctC > 0)
            {
                AddAssignment(page, stage, methodTime, targetDevice, "%B.Value", 100 - pctC.Value, Position.End, bShowUiDescription);
            }
            else if (pctB == 0 || pctD == 0)
            {
                AddAssignment(page, stage, methodTime, targetDevice, "%B.Value", 0, Position.End, bShowUiDescription);
            }

            // B_Selector has to be set first!!
            if (pctB > 0)
            {
                if (selectorB != SelectorIndex.One)
                {
                    selectorB = SelectorIndex.One;
                    AddAssignment(page, stage, methodTime, targetDevice, "%B_Selector", 1, Position.Beginning, bShowUiDescription);
                }
            }
            else if (pctD > 0)
            {
                if (selectorB != SelectorIndex.Two)
                {
                    selectorB = SelectorIndex.Two;
                    AddAssignment(page, stage, methodTime, targetDevice, "%B_Selector", 2, Position.Beginning, bShowUiDescription);
                }
            }

            // The A selector goes to 2 when C is used, and to 1 when B or D lies strictly between
            // 0 and 100 or all three are exactly 0; e.g. B at exactly 100 with no C leaves it
            // unchanged.
            if (pctC > 0)
            {
                if (selectorA != SelectorIndex.Two)
                {
                    selectorA = SelectorIndex.Two;
                    AddAssignment(page, stage, methodTime, targetDevice, "%A_Selector", 2, Position.Beginning, bShowUiDescription);
                }
            }
            else if (pctB > 0 && pctB < 100 || pctD > 0 && pctD < 100 || pctB == 0 && pctC == 0 && pctD == 0)
            {
                if (selectorA != SelectorIndex.One)
                {
                    selectorA = SelectorIndex.One;
                    AddAssignment(page, stage, methodTime, targetDevice, "%A_Selector", 1, Position.Beginning, bShowUiDescription);
                }
            }
        }

        /// <summary>
        /// Mirror of the method above for the swapped layout: source C goes to B1, D to B2 and B to
        /// A2. %B.Value takes C, else D, else 100 minus B; e.g. pctB 40 alone writes %B.Value 60
        /// and sets %A_Selector to 2. Selector tracking through the ref arguments works the same
        /// way.
        /// </summary>
        private void AssignSolventSettings_ABCD_A1A2B12B2(IMethodTransferPage page, ISymbol targetDevice, IStage stage, MethodTime methodTime, double? pctB, double? pctC, double? pctD, int countSourceConfiguredSolvents, ref SelectorIndex selectorA, ref SelectorIndex selectorB, bool bShowUiDescription)
        {
            // assume all solvents can be used
            if (pctC != null && pctC > 0)
            {
                AddAssignment(page, stage, methodTime, targetDevice, "%B.Value", pctC.Value, Position.End, bShowUiDescription);
            }
            else if (pctD != null && pctD > 0)
            {
                AddAssignment(page, stage, methodTime, targetDevice, "%B.Value", pctD.Value, Position.End, bShowUiDescription);
            }
            else if (pctB != null && pctB > 0)
            {
                AddAssignment(page, stage, methodTime, targetDevice, "%B.Value", 100 - pctB.Value, Position.End, bShowUiDescription);
            }
            else if (pctC == 0 || pctD == 0)
            {
                AddAssignment(page, stage, methodTime, targetDevice, "%B.Value", 0, Position.End, bShowUiDescription);
            }

            // B_Selector has to be set first!!
            if (pctC > 0)
            {
                if (selectorB != SelectorIndex.One)
                {
                    selectorB = SelectorIndex.One;
                    AddAssignment(page, stage, methodTime, targetDevice, "%B_Selector", 1, Position.Beginning, bShowUiDescription);
                }
            }
            else if (pctD > 0)
            {
                if (selectorB != SelectorIndex.Two)
                {
                    selectorB = SelectorIndex.Two;
                    AddAssignment(page, stage, methodTime, targetDevice, "%B_Selector", 2, Position.Beginning, bShowUiDescription);
                }
            }

            if (pctB > 0)
            {
                if (selectorA != SelectorIndex.Two)
                {
                    selectorA = SelectorIndex.Two;
                    AddAssignment(page, stage, methodTime, targetDevice, "%A_Selector", 2, Position.Beginning, bShowUiDescription);
                }
            }
            else if (pctC > 0 && pctC < 100 || pctD > 0 && pctD < 100 || pctB == 0 && pctC == 0 && pctD == 0)
            {
                if (selectorA != SelectorIndex.One)
                {
                    selectorA = SelectorIndex.One;
                    AddAssignment(page, stage, methodTime, targetDevice, "%A_Selector", 1, Position.Beginning, bShowUiDescription);
                }
            }
        }

        /// <summary>
        /// Writes one ramp step to the target. It logs an information message, then writes the
        /// percentages through the layout chosen by IsDefaultMappingSolventGradients, then
        /// Flow.Nominal and Curve when the ramp step holds them. The selector state passes through
        /// by ref, so the caller's variables show what has been queued.
        /// </summary>
        protected void AssignGradientStep(IMethodTransferPage page, ISymbol targetDevice, IStage stage, MethodTime methodTime, TrackedProperties trackedProperties, int countSourceConfiguredSolvents, ref SelectorIndex selectorA, ref SelectorIndex selectorB, bool bShowUiDescription)
        {
            var textLogMessage = "";
            // The pretreatment stage is logged without a time; every other stage reports its name
            // and minutes.
            if (stage.Name.Equals(SeparationMethodStage.Pretreatment.ToString()))
            {
                textLogMessage = string.Format(Resources.TransferGradientStepActionStage,
                    stage.Name);
            }
            else
            {
                textLogMessage = string.Format(Resources.TransferGradientStepActionTime,
                    stage.Name, methodTime.Minutes);
            }
            page.Messages.AddMessage(AuditLevel.Information, textLogMessage);

            if (IsDefaultMappingSolventGradients) // DEFAULT GRADIENT MAPPING
            {
                AssignSolventSettings_ABCD_A1B1A2B2(page, targetDevice, stage, methodTime, trackedProperties.PercentBValue, trackedProperties.PercentCValue, trackedProperties.PercentDValue, countSourceConfiguredSolvents, ref selectorA, ref selectorB, bShowUiDescription);
            }
            else // SWAP "AC" with "B1B2"
            {
                AssignSolventSettings_ABCD_A1A2B12B2(page, targetDevice, stage, methodTime, trackedProperties.PercentBValue, trackedProperties.PercentCValue, trackedProperties.PercentDValue, countSourceConfiguredSolvents, ref selectorA, ref selectorB, bShowUiDescription);
            }
            if (trackedProperties.FlowNominal.HasValue)
            {
                AddAssignment(page, stage, methodTime, targetDevice, "Flow.Nominal", trackedProperties.FlowNominal.Value, Position.End, bShowUiDescription);
            }
            if (trackedProperties.Curve.HasValue)
            {
                AddAssignment(page, stage, methodTime, targetDevice, "Curve", trackedProperties.Curve.Value, Position.End, bShowUiDescription);
            }
        }

        /// <summary>
        /// Does nothing when destination does not resolve to a numeric property under targetDevice,
        /// so a missing target symbol drops that value. Beginning queues an InsertStepTransaction.
        /// End queues a property step action whose last argument is null when bShowUiDescription is
        /// true and an empty string otherwise.
        /// </summary>
        private void AddAssignment(IMethodTransferPage page, IStage stage, MethodTime methodTime, ISymbol targetDevice, string destination, double value, Position position, bool bShowUiDescription)
        {
            var destinationSymbol = targetDevice.Child(destination) as INumericProperty;
            if (destinationSymbol != null)
            {
                if (position == Position.Beginning)
                {
                    page.StoredActions.AddAction(new InsertStepTransaction(stage.Name, methodTime, destinationSymbol, value, bShowUiDescription));
                }
                else
                {
                    if (bShowUiDescription)
                    {
                        page.StoredActions.AddPropertyStepAction(stage.Name, methodTime, destinationSymbol, value, null);
                    }
                    else
                    {
                        page.StoredActions.AddPropertyStepAction(stage.Name, methodTime, destinationSymbol, value, string.Empty);
                    }
                }
            }
        }
        #endregion

        #region Translate

        /// <summary>
        /// Decides the target path for one source symbol. It returns untouched for one binary-pump
        /// driver ID, when AllowTranslateSymbols is false, or when the mapped target device is not
        /// found. Disabled symbols get an empty path. Otherwise the eluent table may set the path,
        /// and a fixed set of commands is cleared or renamed. Anything else keeps the path the
        /// caller proposed.
        /// </summary>
        internal virtual void TranslateSymbol(TranslateSymbolEventArgs args)
        {
            // driver dependent(e.g.LPG, HPG, ISvariant) handling of source symbol
            if (args.SourceDriverID.Equals("Brimerel.Vanquish.BinaryPump"))
            {
                return;
            }
            if (!AllowTranslateSymbols)
            {
                return;
            }
            var mappedTargetSymbol = MethodTranslationHelper.GetSubDevice(SymboTargetMainDevice, args.MappedTargetDevicePath);
            if (mappedTargetSymbol != null)
            {
                // A disabled direct parent disables all of its members as well.
                if (args.SourceSymbol.Parent.AuditLevel == AuditLevel.Disabled
                    || args.SourceSymbol.Parent.AuditLevel == AuditLevel.DisabledPermanently
                    || args.SourceSymbol.AuditLevel == AuditLevel.Disabled
                    || args.SourceSymbol.AuditLevel == AuditLevel.DisabledPermanently)
                {   // Symbols are already removed before invoking TranslateSymbol
                    args.TargetSymbolPath = string.Empty;
                    return;
                }
                // Same owner and relative-name derivation as in CollectRampSteps, so a pump member
                // such as "%A_Level" is looked up by its relative name.
                var sourceSymbol = args.SourceSymbol.Parent.Type == SymbolType.Struct ? args.SourceSymbol.Parent.Parent : args.SourceSymbol.Parent;
                // _Wellness_RightBlock
                var r = new Regex("^" + sourceSymbol.Path + @"\.");
                var lastSymbolName = r.Replace(args.SourceSymbol.Path, "", 1);
                if (AllowTranslateSolventGradients && !string.IsNullOrEmpty(lastSymbolName))
                {
                    // The table maps gradient symbols such as %B.Value, Curve and Flow.Nominal to
                    // an empty path, as the disabled case does. It maps level, equate and
                    // warning-limit symbols to full target paths, e.g. "%C_Level" to
                    // "T.Q.%A2_Level" in the default layout.
                    var specialTranslationsEluents = GetSpecialTranslationsEluents(args.MappedTargetDevicePath, AllowTranslateSolventGradients, IsDefaultMappingSolventGradients);
                    if (specialTranslationsEluents.ContainsKey(lastSymbolName))
                    {
                        args.TargetSymbolPath = specialTranslationsEluents[lastSymbolName];
                    }
                }
                // obsolete in newer target methods to special handle, but we keep it for backward-compatibility(all binary pumps)
                switch (lastSymbolName)
                {
                    case "ClearDisplayError":
                    case "ResetProportioningValveCounters":
                    case "OverrideRearSealDry":
                    case "PurgeViaSampler":
                    case "Standby":
                    case "Brightness":
                    case "Contrast":
                        args.TargetSymbolPath = string.Empty;
                        break;
                    case "AlarmOff":
                        // E.g. mapped device "T.Q" gives "T.Q.MuteAlarm".
                        args.TargetSymbolPath = args.MappedTargetDevicePath + ".MuteAlarm";
                        break;
                    default:
                        break;
                }
            }
        }
        #endregion

        internal virtual bool IsResponsibleFor(string sourceDriverId)
        {
            // The base versions of IsResponsibleFor and CheckNumberOfEluents throw, so a derived
            // translator must supply both.
            throw new NotImplementedException("IsResponsibleFor()  not implemented");
        }

        internal virtual ErrorIdsCheckSolvents CheckNumberOfEluents(IMethodTransferPage page, ListTrackedProperties listTrackedProperties)
        {
            throw new NotImplementedException("CheckNumberOfEluents()  not implemented");
        }

        /// <summary>
        /// Returns the first problem met while walking the ramp steps in order. Each ramp step is
        /// checked alone, and also together with its predecessor when the two came from different
        /// time steps. Ramp steps within one time step are only checked alone. E.g. A alone at one
        /// time step and C alone at the next gives MismatchSolventsAC.
        /// </summary>
        protected ErrorIdsCheckSolvents CheckUsageUnsupportedSolvents_AC_BD(IMethodTransferPage page, ListTrackedProperties listTrackedProperties)
        {
            TrackedProperties trackedPropertiesRampStep1 = null;

            // Check every TrackedProperties for unsupported gradient settings (all solvents at once are not supported)
            foreach (var trackedPropertiesRampStepN in listTrackedProperties)
            {
                ErrorIdsCheckSolvents result;
                // Check single ramp step
                result = CheckUnsupportedOfSolvents_AC_BD(page, trackedPropertiesRampStepN);
                if (result != ErrorIdsCheckSolvents.None)
                {
                    return result;
                }
                // Check two ramp steps in row only in case they belong to different time steps
                if (null != trackedPropertiesRampStep1 && trackedPropertiesRampStep1.TimeStep != trackedPropertiesRampStepN.TimeStep) //only for timesteps in row
                {
                    result = CheckUnsupportedOfSolvents_AC_BD(page, trackedPropertiesRampStep1, trackedPropertiesRampStepN);
                    if (result != ErrorIdsCheckSolvents.None)
                    {
                        return result;
                    }
                }
                // Slides the window so each ramp step is paired only with the one directly before
                // it.
                trackedPropertiesRampStep1 = trackedPropertiesRampStepN;
            }
            return ErrorIdsCheckSolvents.None;
        }

        /// <summary>
        /// Judges the whole list: exactly A and C used gives UsesSolventsACOnly, exactly B and D
        /// gives UsesSolventsBDOnly, and anything else gives None. The AC case is the same one
        /// GetSourceNumberOfABCDSolventsUsedMax lowers to 2.
        /// </summary>
        internal ErrorIdsCheckSolvents CheckUsage_AC_or_BD_only(IMethodTransferPage page, ListTrackedProperties listTrackedProperties)
        {
            var usageSourceContainsSolventsAC = listTrackedProperties.UsesPercentAValue() && listTrackedProperties.UsesPercentCValue() && !listTrackedProperties.UsesPercentBValue() && !listTrackedProperties.UsesPercentDValue();
            var usageSourceContainsSolventsBD = listTrackedProperties.UsesPercentBValue() && listTrackedProperties.UsesPercentDValue() && !listTrackedProperties.UsesPercentAValue() && !listTrackedProperties.UsesPercentCValue();

            // Check for full units only
            if (usageSourceContainsSolventsAC)
            {
                return ErrorIdsCheckSolvents.UsesSolventsACOnly;
            }
            if (usageSourceContainsSolventsBD)
            {
                return ErrorIdsCheckSolvents.UsesSolventsBDOnly;
            }

            return ErrorIdsCheckSolvents.None;
        }

        /// <summary>
        /// Returns true at the first Flow.Nominal step of sourceSymbolPumpDevice whose value
        /// exceeds the maximum of Flow.Nominal on its mapped target device; e.g. a source 8 against
        /// a target maximum of 5. Returns false when the pump has no target device or no step
        /// exceeds. It changes nothing in the method.
        /// </summary>
        internal bool CheckFlowExceedingMax(IMethodTransferPage page, IEditMethod editMethod, ISymbol sourceSymbolPumpModule, ISymbol sourceSymbolPumpDevice)
        {
            // Check flow
            var targetPumpDevice = sourceSymbolPumpDevice as IDevice;
            if (!MethodTranslationHelper.HasTargetDevice(page, targetPumpDevice))
            {
                return false;
            }

            // Complete check loop needed because sourceSymbolPumpDevice might not be the same as
            // m_TargetPumpDevice(if translation is executed on child module like HP)
            foreach (var stage in editMethod.Stages)
            {
                foreach (var timeStep in stage.TimeSteps)
                {
                    foreach (var sourceSymbolStep in timeStep.SymbolSteps)
                    {
                        if (sourceSymbolStep != null && sourceSymbolStep.Symbol != null)
                        {
                            var sourceSymbol = sourceSymbolStep.Symbol.Parent.Type == SymbolType.Struct ? sourceSymbolStep.Symbol.Parent.Parent : sourceSymbolStep.Symbol.Parent;
                            // _Wellness_RightBlock
                            var r = new Regex("^" + sourceSymbol.Path + @"\.");
                            var lastSymbolName = r.Replace(sourceSymbolStep.Symbol.Path, "", 1);
                            // if source pump matches module then try to handle it
                            if (MethodTranslationHelper.GetMainDevice(sourceSymbol) == sourceSymbolPumpModule &&
                                sourceSymbol.Path.Equals(sourceSymbolPumpDevice.Path) &&
                                lastSymbolName == "Flow.Nominal")
                            {
                                // The target is looked up per step through the page's mapping of
                                // the owning device.
                                var targetDevice = page.DefaultTargetDevice(sourceSymbol.Path);
                                if (targetDevice != null)
                                {
                                    var valueSource = MethodTranslationHelper.ExtractDoubleValue(sourceSymbolStep);
                                    var destinationSymbol = targetDevice.Child(lastSymbolName) as INumericProperty;

                                    if (valueSource != null && destinationSymbol != null && valueSource.Value > destinationSymbol.DataType.Range.Maximum)
                                    {
                                        return true;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Checks one ramp step. A and C together, B and D together, or both pairs each give their
        /// own mismatch ID; e.g. a ramp step using A and C gives MismatchSolventsAC.
        /// </summary>
        protected ErrorIdsCheckSolvents CheckUnsupportedOfSolvents_AC_BD(IMethodTransferPage page, TrackedProperties trackedProperties)
        {
            // Check both solvent for full units
            var usageSolventsAC = trackedProperties.UsesPercentAValue() && trackedProperties.UsesPercentCValue();
            var usageSolventsBD = trackedProperties.UsesPercentBValue() && trackedProperties.UsesPercentDValue();

            if (usageSolventsAC && usageSolventsBD)
            {
                return ErrorIdsCheckSolvents.MismatchSolventsAC_BD;
            }
            if (usageSolventsAC)
            {
                return ErrorIdsCheckSolvents.MismatchSolventsAC;
            }
            if (usageSolventsBD)
            {
                return ErrorIdsCheckSolvents.MismatchSolventsBD;
            }
            return ErrorIdsCheckSolvents.None;
        }

        /// <summary>
        /// Two-step variant: a letter counts if either step uses it, so A in the first step and C
        /// in the second already gives MismatchSolventsAC.
        /// </summary>
        protected ErrorIdsCheckSolvents CheckUnsupportedOfSolvents_AC_BD(IMethodTransferPage page, TrackedProperties trackedPropertiesRampStep1, TrackedProperties trackedPropertiesRampStep2)
        {
            // Check both solvent for full units
            var usageSolventsACrs1 = trackedPropertiesRampStep1.UsesPercentAValue() || trackedPropertiesRampStep2.UsesPercentAValue();
            var usageSolventsBDrs1 = trackedPropertiesRampStep1.UsesPercentBValue() || trackedPropertiesRampStep2.UsesPercentBValue();
            var usageSolventsACrs2 = trackedPropertiesRampStep1.UsesPercentCValue() || trackedPropertiesRampStep2.UsesPercentCValue();
            var usageSolventsBDrs2 = trackedPropertiesRampStep1.UsesPercentDValue() || trackedPropertiesRampStep2.UsesPercentDValue();
            var mismatchSolventsAC = usageSolventsACrs1 && usageSolventsACrs2;
            var mismatchSolventsBD = usageSolventsBDrs1 && usageSolventsBDrs2;

            if (mismatchSolventsAC && mismatchSolventsBD)
            {
                return ErrorIdsCheckSolvents.MismatchSolventsAC_BD;
            }
            if (mismatchSolventsAC)
            {
                return ErrorIdsCheckSolvents.MismatchSolventsAC;
            }
            if (mismatchSolventsBD)
            {
                return ErrorIdsCheckSolvents.MismatchSolventsBD;
            }
            return ErrorIdsCheckSolvents.None;
        }

        /// <summary>
        /// Clamps the source pressure-limit steps into the target's allowed ranges by queuing
        /// value-change actions. Each value is first converted from the source unit to the target
        /// unit, and the raw number is used when conversion fails. A margin in target units keeps
        /// the lower limit below the target maximum and the upper limit above the target minimum.
        /// sourcePumpDevice and targetPumpDevice must not be null.
        /// </summary>
        internal void CheckPressureLimits(IEditMethod editMethod, ISymbol sourcePumpDevice, ISymbol targetPumpDevice, IMethodTransferPage page)
        {
            double sourcePressureValueNonLocalized = 0;
            var sourcePressureStruct = sourcePumpDevice.Child("Pressure") as IStruct;
            var sourceLowerLimit = (sourcePressureStruct == null) ? null : sourcePressureStruct.Child("LowerLimit") as INumericProperty;
            var sourceUpperLimit = (sourcePressureStruct == null) ? null : sourcePressureStruct.Child("UpperLimit") as INumericProperty;

            var targetPressureStruct = targetPumpDevice.Child("Pressure") as IStruct;
            var targetLowerLimit = (targetPressureStruct == null) ? null : targetPressureStruct.Child("LowerLimit") as INumericProperty;
            var targetUpperLimit = (targetPressureStruct == null) ? null : targetPressureStruct.Child("UpperLimit") as INumericProperty;

            // Returning here also skips the lower-limit pass, even when both lower limits exist.
            if (sourceUpperLimit == null || targetUpperLimit == null)
            {
                return;
            }

            // Both units come from the upper limits, and the lower-limit values are converted with
            // the same pair.
            var fromUnit = Mivotor.Common.PhysicalUnits.FindForNonLocalizedName(sourceUpperLimit.DataType.DefaultUnit);
            var toUnit = Mivotor.Common.PhysicalUnits.FindForNonLocalizedName(targetUpperLimit.DataType.DefaultUnit);
            // Margin per target unit: 1 for bar, 73 for psi, and 5 for any other unit, which
            // includes MPa.
            var errorMarginPressure = 0;
            switch (toUnit)
            {
                case PhysicalUnits.Unit.BAR:
                    errorMarginPressure = 1;
                    break;

                case PhysicalUnits.Unit.PSI:
                    errorMarginPressure = 73;
                    break;

                default: // Unit.MPA
                    errorMarginPressure = 5;
                    break;
            }

            if (sourceLowerLimit != null && sourceLowerLimit.DataType.Range != null &&
                targetLowerLimit != null && targetLowerLimit.DataType.Range != null)
            {
                foreach (var stage in editMethod.Stages)
                {
                    foreach (var timeStep in stage.TimeSteps)
                    {
                        // Numbers the steps on this limit from 0 within the current time step;
                        // each action receives its step together with this index.
                        var countIndexSourceLowerLimit = 0;
                        foreach (var sourceSymbolStep in timeStep.SymbolSteps.Where(step => step.Symbol == sourceLowerLimit))
                        {
                            var valueSymbolTarget = sourceSymbolStep as IPropertyStep;
                            var symbolValue = valueSymbolTarget.SymbolValue as INumericSymbolValue;
                            if (symbolValue.Value != null)
                            {
                                // sourcePressureValueNonLocalized is shared by every iteration and
                                // both passes, and is overwritten by the conversion or by the raw
                                // value before each use.
                                if (!PhysicalUnits.TryConvert(fromUnit, toUnit, symbolValue.Value.Value, ref sourcePressureValueNonLocalized))
                                {
                                    sourcePressureValueNonLocalized = symbolValue.Value.Value;
                                }

                                if (sourcePressureValueNonLocalized < targetLowerLimit.DataType.Range.Minimum)
                                {
                                    page.StoredActions.AddAction(new TranslationActionStepChangeValue(sourceSymbolStep, targetLowerLimit, targetLowerLimit.DataType.Range.Minimum, countIndexSourceLowerLimit, true));
                                }

                                // E.g. target lower-limit range 0 to 400 bar with margin 1: a
                                // source lower limit of 420 bar is queued as 399, and -5 bar as 0.
                                if (sourcePressureValueNonLocalized > targetLowerLimit.DataType.Range.Maximum - errorMarginPressure)
                                {
                                    page.StoredActions.AddAction(new TranslationActionStepChangeValue(sourceSymbolStep, targetLowerLimit, targetLowerLimit.DataType.Range.Maximum - errorMarginPressure, countIndexSourceLowerLimit, true));
                                }
                            }
                            countIndexSourceLowerLimit++;
                        }
                    }
                }
            }

            if (sourceUpperLimit != null && sourceUpperLimit.DataType.Range != null &&
                targetUpperLimit != null && targetUpperLimit.DataType.Range != null)
            {
                foreach (var stage in editMethod.Stages)
                {
                    foreach (var timeStep in stage.TimeSteps)
                    {
                        var countIndexSourceUpperLimit = 0;
                        foreach (var sourceSymbolStep in timeStep.SymbolSteps.Where(step => step.Symbol == sourceUpperLimit))
                        {
                            var valueSymbolTarget = sourceSymbolStep as IPropertyStep;
                            var symbolValue = valueSymbolTarget.SymbolValue as INumericSymbolValue;
                            if (symbolValue.Value != null)
                            {
                                if (!PhysicalUnits.TryConvert(fromUnit, toUnit, symbolValue.Value.Value, ref sourcePressureValueNonLocalized))
                                {
                                    sourcePressureValueNonLocalized = symbolValue.Value.Value;
                                }

                                // E.g. target upper-limit range 0 to 1500 bar with margin 1: a
                                // source upper limit of 0 is queued as 1, and 1600 as 1500.
                                if (sourcePressureValueNonLocalized < targetUpperLimit.DataType.Range.Minimum + errorMarginPressure)
                                {
                                    page.StoredActions.AddAction(new TranslationActionStepChangeValue(sourceSymbolStep, targetUpperLimit, targetUpperLimit.DataType.Range.Minimum + errorMarginPressure, countIndexSourceUpperLimit, true));
                                }

                                if (sourcePressureValueNonLocalized > targetUpperLimit.DataType.Range.Maximum)
                                {
                                    page.StoredActions.AddAction(new TranslationActionStepChangeValue(sourceSymbolStep, targetUpperLimit, targetUpperLimit.DataType.Range.Maximum, countIndexSourceUpperLimit, true));
                                }
                            }
                            countIndexSourceUpperLimit++;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Clamps MaximumFlowRampDown and MaximumFlowRampUp steps down to the target maximum.
        /// Unlike the pressure limits, there is no unit conversion, no margin and no lower bound.
        /// Either property is skipped when it or its range is missing on either device, and null
        /// devices are handled.
        /// </summary>
        internal void CheckMaximumFlowRamps(IEditMethod editMethod, ISymbol sourcePumpDevice, ISymbol targetPumpDevice, IMethodTransferPage page)
        {
            var sourceMaximumFlowRampDown = sourcePumpDevice == null ? null : sourcePumpDevice.Child("MaximumFlowRampDown") as INumericProperty;
            var sourceMaximumFlowRampUp = sourcePumpDevice == null ? null : sourcePumpDevice.Child("MaximumFlowRampUp") as INumericProperty;
            var targetMaximumFlowRampDown = targetPumpDevice == null ? null : targetPumpDevice.Child("MaximumFlowRampDown") as INumericProperty;
            var targetMaximumFlowRampUp = targetPumpDevice == null ? null : targetPumpDevice.Child("MaximumFlowRampUp") as INumericProperty;
            if (sourceMaximumFlowRampDown != null && sourceMaximumFlowRampDown.DataType.Range != null &&
                targetMaximumFlowRampDown != null && targetMaximumFlowRampDown.DataType.Range != null)
            {
                foreach (var stage in editMethod.Stages)
                {
                    foreach (var timeStep in stage.TimeSteps)
                    {
                        // E.g. a ramp-down step of 10 against a target maximum of 6 queues a
                        // change to 6, with index 0 for the first such step in the time step.
                        var countIndexSourceMaximumFlowRampDown = 0;
                        foreach (var sourceSymbolStep in timeStep.SymbolSteps.Where(step => step.Symbol == sourceMaximumFlowRampDown))
                        {
                            var valueSymbolTarget = sourceSymbolStep as IPropertyStep;
                            var symbolValue = valueSymbolTarget.SymbolValue as INumericSymbolValue;
                            if (symbolValue.Value != null)
                            {
                                if (symbolValue.Value.Value > targetMaximumFlowRampDown.DataType.Range.Maximum)
                                {
                                    page.StoredActions.AddAction(new TranslationActionStepChangeValue(sourceSymbolStep, targetMaximumFlowRampDown, targetMaximumFlowRampDown.DataType.Range.Maximum, countIndexSourceMaximumFlowRampDown, true));
                                }
                            }
                            countIndexSourceMaximumFlowRampDown++;
                        }
                    }
                }
            }
            if (sourceMaximumFlowRampUp != null && sourceMaximumFlowRampUp.DataType.Range != null &&
                targetMaximumFlowRampUp != null && targetMaximumFlowRampUp.DataType.Range != null)
            {
                foreach (var stage in editMethod.Stages)
                {
                    foreach (var timeStep in stage.TimeSteps)
                    {
                        var countIndexSourceMaximumFlowRampUp = 0;
                        foreach (var sourceSymbolStep in timeStep.SymbolSteps.Where(step => step.Symbol == sourceMaximumFlowRampUp))
                        {
                            var valueSymbolTarget = sourceSymbolStep as IPropertyStep;
                            var symbolValue = valueSymbolTarget.SymbolValue as INumericSymbolValue;
                            if (symbolValue.Value != null)
                            {
                                if (symbolValue.Value.Value > targetMaximumFlowRampUp.DataType.Range.Maximum)
                                {
                                    page.StoredActions.AddAction(new TranslationActionStepChangeValue(sourceSymbolStep, targetMaximumFlowRampUp, targetMaximumFlowRampUp.DataType.Range.Maximum, countIndexSourceMaximumFlowRampUp, true));
                                }
                            }
                            countIndexSourceMaximumFlowRampUp++;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// In case source and target module supports less than 4 solvents syntax for conversion needs to be changed.
        /// </summary>
        /// <param name="targetDevicePath"></param>
        /// <param name="canTranslateGradients"></param>
        /// <param name="defaultEluentMapping"></param>
        /// <returns></returns>
        private Dictionary<string, string> GetSpecialTranslationsEluents(string targetDevicePath, bool canTranslateGradients = true, bool defaultEluentMapping = true)
        {
            // Maps relative source names to full target paths under targetDevicePath, or to an
            // empty string for gradient symbols. With canTranslateGradients false the table is
            // empty. A null or empty targetDevicePath leaves the target names without a prefix.
            var specialTranslationsEluents = new Dictionary<string, string>();
            var targetPumpDevicePath = string.Empty;
            if (!string.IsNullOrEmpty(targetDevicePath))
            {
                targetPumpDevicePath = targetDevicePath + ".";
            }

            // Handling of gradient curve and percentages for solvents
            if (canTranslateGradients)
            {
                // same gradient definitions for binary and quaternary
                specialTranslationsEluents["Curve"] = string.Empty; // for simple pumps there is no curve
                specialTranslationsEluents["Flow"] = string.Empty; // for quaternary pumps there is no flow symbol step in method
                specialTranslationsEluents["Flow.Nominal"] = string.Empty;
                specialTranslationsEluents["Flow.Nominal.Value"] = string.Empty;  // generically for simple pumps used in methods
                specialTranslationsEluents["%A"] = string.Empty;
                specialTranslationsEluents["%B"] = string.Empty;
                specialTranslationsEluents["%C"] = string.Empty;
                specialTranslationsEluents["%D"] = string.Empty;

                // Only %B, %C and %D have .Value entries; these are the percentages
                // CollectRampSteps tracks and AssignGradientStep writes back.
                specialTranslationsEluents["%B.Value"] = string.Empty;
                specialTranslationsEluents["%C.Value"] = string.Empty;
                specialTranslationsEluents["%D.Value"] = string.Empty;

                // source binary/target quaternary exception mapping:
                // gradients in source - A and B on source (connected to TargetPumpDevicePath) - A and B on target
                // maximum constellation for solvents A and B on Source: A_B AC_BD
                // In case of inconsistencies e.g. AC for one ramp step and BD for another ramp step the operation is always skipped!
                if (defaultEluentMapping)
                {
                    // Default layout, e.g. with target path "T.Q": "%C_Level" becomes
                    // "T.Q.%A2_Level" and "%D.Equate" becomes "T.Q.%B2_Equate". This is the same
                    // assignment AssignSolventSettings_ABCD_A1B1A2B2 uses for percentages.
                    specialTranslationsEluents["%A_Level"] = targetPumpDevicePath + "%A1_Level";
                    specialTranslationsEluents["%B_Level"] = targetPumpDevicePath + "%B1_Level";

                    specialTranslationsEluents["%C_Level"] = targetPumpDevicePath + "%A2_Level";
                    specialTranslationsEluents["%D_Level"] = targetPumpDevicePath + "%B2_Level";

                    specialTranslationsEluents["%A.Equate"] = targetPumpDevicePath + "%A1_Equate";
                    specialTranslationsEluents["%B.Equate"] = targetPumpDevicePath + "%B1_Equate";
                    specialTranslationsEluents["%C.Equate"] = targetPumpDevicePath + "%A2_Equate";
                    specialTranslationsEluents["%D.Equate"] = targetPumpDevicePath + "%B2_Equate";

                    specialTranslationsEluents["%A_Level.Value"] = targetPumpDevicePath + "%A1_Level.Value";
                    specialTranslationsEluents["%B_Level.Value"] = targetPumpDevicePath + "%B1_Level.Value";
                    specialTranslationsEluents["%C_Level.Value"] = targetPumpDevicePath + "%A2_Level.Value";
                    specialTranslationsEluents["%D_Level.Value"] = targetPumpDevicePath + "%B2_Level.Value";

                    specialTranslationsEluents["%A_Level.LowerLimit"] = targetPumpDevicePath + "%A1_Level.LowerLimit";
                    specialTranslationsEluents["%B_Level.LowerLimit"] = targetPumpDevicePath + "%B1_Level.LowerLimit";
                    specialTranslationsEluents["%C_Level.LowerLimit"] = targetPumpDevicePath + "%A2_Level.LowerLimit";
                    specialTranslationsEluents["%D_Level.LowerLimit"] = targetPumpDevicePath + "%B2_Level.LowerLimit";

                    specialTranslationsEluents["%A_WarningLimit"] = targetPumpDevicePath + "%A1_WarningLimit";
                    specialTranslationsEluents["%B_WarningLimit"] = targetPumpDevicePath + "%B1_WarningLimit";
                    specialTranslationsEluents["%C_WarningLimit"] = targetPumpDevicePath + "%A2_WarningLimit";
                    specialTranslationsEluents["%D_WarningLimit"] = targetPumpDevicePath + "%B2_WarningLimit";
                }
                else
                {
                    // Swapped layout: B goes to A2 and C to B1, matching
                    // AssignSolventSettings_ABCD_A1A2B12B2, while A and D map as in the default.
                    specialTranslationsEluents["%A_Level"] = targetPumpDevicePath + "%A1_Level";
                    specialTranslationsEluents["%B_Level"] = targetPumpDevicePath + "%A2_Level";

                    specialTranslationsEluents["%C_Level"] = targetPumpDevicePath + "%B1_Level";
                    specialTranslationsEluents["%D_Level"] = targetPumpDevicePath + "%B2_Level";

                    specialTranslationsEluents["%A.Equate"] = targetPumpDevicePath + "%A1_Equate";
                    specialTranslationsEluents["%B.Equate"] = targetPumpDevicePath + "%A2_Equate";
                    specialTranslationsEluents["%C.Equate"] = targetPumpDevicePath + "%B1_Equate";
                    specialTranslationsEluents["%D.Equate"] = targetPumpDevicePath + "%B2_Equate";

                    specialTranslationsEluents["%A_Level.Value"] = targetPumpDevicePath + "%A1_Level.Value";
                    specialTranslationsEluents["%B_Level.Value"] = targetPumpDevicePath + "%A2_Level.Value";
                    specialTranslationsEluents["%C_Level.Value"] = targetPumpDevicePath + "%B1_Level.Value";
                    specialTranslationsEluents["%D_Level.Value"] = targetPumpDevicePath + "%B2_Level.Value";

                    specialTranslationsEluents["%A_Level.LowerLimit"] = targetPumpDevicePath + "%A1_Level.LowerLimit";
                    specialTranslationsEluents["%B_Level.LowerLimit"] = targetPumpDevicePath + "%A2_Level.LowerLimit";
                    specialTranslationsEluents["%C_Level.LowerLimit"] = targetPumpDevicePath + "%B1_Level.LowerLimit";
                    specialTranslationsEluents["%D_Level.LowerLimit"] = targetPumpDevicePath + "%B2_Level.LowerLimit";

                    specialTranslationsEluents["%A_WarningLimit"] = targetPumpDevicePath + "%A1_WarningLimit";
                    specialTranslationsEluents["%B_WarningLimit"] = targetPumpDevicePath + "%A2_WarningLimit";
                    specialTranslationsEluents["%C_WarningLimit"] = targetPumpDevicePath + "%B1_WarningLimit";
                    specialTranslationsEluents["%D_WarningLimit"] = targetPumpDevicePath + "%B2_WarningLimit";
                }
            }
            return specialTranslationsEluents;
        }

        /// <summary>
        /// The Mismatch values come from CheckUnsupportedOfSolvents_AC_BD, the UsesSolvents values
        /// come from CheckUsage_AC_or_BD_only, and None means nothing was found.
        /// </summary>
        internal enum ErrorIdsCheckSolvents
        {
            None,
            MismatchSolventsAC,
            MismatchSolventsBD,
            MismatchSolventsAC_BD,
            UsesSolventsACOnly,
            UsesSolventsBDOnly
        }

        /// <summary>
        /// Where AddAssignment queues a value: Beginning goes through an inserted step transaction
        /// and is used for the selectors; End goes through a property step action and is used for
        /// percentages, flow and curve.
        /// </summary>
        internal enum Position
        {
            Beginning,
            End
        }
    }
}
