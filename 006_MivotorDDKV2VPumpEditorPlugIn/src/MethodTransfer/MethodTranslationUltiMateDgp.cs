/*
 * Translates methods of the dual gradient pump drivers accepted by ResponsibleFor onto the target
 * pump device. CheckNumberOfEluents runs two solvent usage checks in order and stops at the first
 * error. TranslateGradientSteps walks the tracked time steps in order and hands each to the base
 * AssignGradientStep, shifting the time of repeated steps. GetMatchingTargetDevice maps each
 * source device to a target device path by its place in the source device tree, using the
 * protected Is… predicates to classify pump child devices by type and name suffix.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mivotor.Chromeleon.DDK.V2.Symbols;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodTransfer;
using Mivotor.DDK.V2.VPump.EditorPlugIn.Properties;

namespace Mivotor.DDK.V2.VPump.EditorPlugIn.MethodTransfer
{
    class MethodTranslationUltiMateDgp : MethodTranslationBase
    {
        internal MethodTranslationUltiMateDgp(ISymbol target)
            : base(target)
        {
        }

        /// <summary>
        /// Exact, case-sensitive match against the four driver ids; any other id, including null,
        /// matches no case and leaves the result false.
        /// </summary>
        internal static bool ResponsibleFor(string sourceDriverId)
        {
            var ret = false;
            switch (sourceDriverId)
            {
                case "Mivotor.PumpDGP3X00BM":
                case "Mivotor.PumpDGP3X00RS":
                case "Mivotor.PumpDGP3X00SD":
                case "Brimerel.Vanquish.DualPump":
                    {
                        ret = true;
                        break;
                    }
            }
            return ret;
        }

        /// <summary>
        /// Delegates to the static ResponsibleFor, so the instance answer and the static answer
        /// always agree.
        /// </summary>
        internal override bool IsResponsibleFor(string sourceDriverId)
        {
            return ResponsibleFor(sourceDriverId);
        }

        internal override MethodTranslationBase.ErrorIdsCheckSolvents CheckNumberOfEluents(IMethodTransferPage page, ListTrackedProperties listTrackedProperties)
        {
            // currently only NC or AC or BD only supported for the UltiMate double compounds
            MethodTranslationBase.ErrorIdsCheckSolvents ret = this.CheckUsage_AC_or_BD_only(page, listTrackedProperties);
            // The second check runs only when the first found nothing, so at most one error id is
            // returned.
            if (ret != MethodTranslationBase.ErrorIdsCheckSolvents.None)
                return ret;

            return this.CheckUsageUnsupportedSolvents_AC_BD(page, listTrackedProperties);
        }

        internal override void TranslateGradientSteps(IMethodTransferPage page, ISymbol targetDevice, ListTrackedProperties trackedProperties, int countSourceConfiguredSolvents, bool bShowUiDescription)
        {
            // Any null argument makes the method return without translating a single step.
            if (page == null || targetDevice == null || trackedProperties == null) 
                return;

            // variables to optimize the number of translated gradient steps
            SelectorIndex a = SelectorIndex.None;  
            // a and b are passed by ref to each AssignGradientStep call, so values it stores in
            // them carry over from one step to the next; they must stay outside the loop.
            SelectorIndex b = SelectorIndex.None;   
            TrackedProperties prevTrackedProperties = null;
            // Iterate over all recorded ramp steps in the list
            foreach (var curRampState in trackedProperties)
            {
                // The default time is the step's own time; only an entry that repeats the previous
                // entry's step is shifted below.
                MethodTime curTime = curRampState.TimeStep.Time;
                if (prevTrackedProperties != null)
                {
                    // the current time step and the previous time step are located at the same "time" -> empty step actions
                    // we can just gether them all together at one place with a small time offset added
                    if (prevTrackedProperties.TimeStep.Time > MethodTime.Zero && curRampState.TimeStep.Time > MethodTime.Zero &&
                        prevTrackedProperties.TimeStep.Time != MethodTime.Initial && curRampState.TimeStep.Time != MethodTime.Initial &&
                        curRampState.TimeStep == prevTrackedProperties.TimeStep)
                    {
                        // Places the entry 0.001 min after its step so it does not share a time
                        // with the previous entry. Example: two entries on a step at 5.0 min are
                        // assigned at 5.0 and 5.001 min.
                        curTime = MethodTime.FromMinutes(curRampState.TimeStep.Time.Minutes + 0.001);
                    }
                }

                // The stage still comes from the unshifted time step; only the time passed in is
                // shifted.
                AssignGradientStep(page, targetDevice, curRampState.TimeStep.Stage, curTime, curRampState, countSourceConfiguredSolvents, ref a, ref b, bShowUiDescription);

                // memorize the previous ramp step for optimization
                prevTrackedProperties = curRampState;
            }
        } 

        internal override void GetMatchingTargetDevice(QueryTargetDeviceEventArgs queryArgs)
        {
            // search for the root node device
            IDevice pomDevice = queryArgs.SourceDevice;
            // If no main device is found, none of the branches runs and queryArgs is left as it
            // came in.
            ISymbol rootDevice = MethodTranslationHelper.GetMainDevice(pomDevice);
            if (rootDevice != null)
            {
                // translate a RS Dgp device
                if (pomDevice == rootDevice)
                {
                    // The source root device itself maps straight to the target main device.
                    queryArgs.DefaultTargetDevicePath = TargetMainDeviceName;
                    return;
                }
                // Wellness
                else if (pomDevice.Name == rootDevice.Name + MethodTranslationBase.Wellness)
                {
                    // A device named as the root name plus the Wellness suffix maps to the child
                    // of the target main device built the same way from the target name.
                    queryArgs.DefaultTargetDevicePath = TargetMainDeviceName + "." + TargetMainDeviceName + MethodTranslationBase.Wellness;
                    return;
                }
                // Service
                else if (pomDevice.Name == rootDevice.Name + MethodTranslationBase.Service)
                {
                    // Same naming rule as the Wellness case, with the Service suffix.
                    queryArgs.DefaultTargetDevicePath = TargetMainDeviceName + "." + TargetMainDeviceName + MethodTranslationBase.Service;
                    return;
                }
                else
                {
                    // Only direct device children of the root are considered. The count below
                    // covers those that have a child struct or numeric property named exactly
                    // "Flow"; it is used only for the pump warning.
                    IEnumerable<ISymbol> dualPumpDeviceChilds = rootDevice.Children.OfType<IDevice>();
                    // Count of child devices that hold a Flow property
                    int countUltiMatePumpDevices = dualPumpDeviceChilds.Count(device => device.Children.Any(symbol => (symbol is IStruct || symbol is INumericProperty) && symbol.Name.Equals("Flow", StringComparison.InvariantCulture)));
                    // the device is a pump
                    if (IsPumpDevice(pomDevice))
                    {
                        // With more than one flow-carrying child device, the pump is still mapped
                        // to SymbolTargetPumpDevice, but with the incompatibility warning
                        // attached.
                        if (countUltiMatePumpDevices > 1)
                        {
                            queryArgs.IncompatibilityWarning = Resources.IncompatibilityPumpDevices;
                        }
                        queryArgs.DefaultTargetDevicePath = SymbolTargetPumpDevice.Path;
                        return;
                    }
                    // the Pressure channel
                    else if (this.IsPumpPressureChannel(pomDevice))
                    {
                        // Tested before the Wellness and Service predicates; a pressure channel
                        // must be an IChannel directly under a pump.
                        queryArgs.DefaultTargetDevicePath = TargetPressureChannel;
                        return;
                    }
                    // the Wellness structure
                    else if (this.IsPumpWellnessDevice(pomDevice))
                    {
                        queryArgs.DefaultTargetDevicePath = SymbolTargetPumpDevice.Path + "." + TargetPumpDeviceName + MethodTranslationBase.Wellness;
                        return;
                    }
                    // the Wellness structure to the consecutive devices, matching both results
                    else if (this.IsPumpBlockWellnessDevice(pomDevice))
                    {
                        // A block Wellness device matches both block targets: the left one becomes
                        // the default and the right one is offered as an alternative in the match
                        // list.
                        queryArgs.DefaultTargetDevicePath = SymbolTargetPumpDevice.Path + "." + TargetPumpDeviceName + MethodTranslationBase.Wellness_LeftBlock;
                        queryArgs.MatchingTargetDevicePaths.Add(SymbolTargetPumpDevice.Path + "." + TargetPumpDeviceName + MethodTranslationBase.Wellness_RightBlock);
                        queryArgs.DefaultTargetDevicePath = queryArgs.DefaultTargetDevicePath;
                        return;
                    }
                    // the Service structure
                    else if (this.IsPumpServiceDevice(pomDevice))
                    {
                        queryArgs.DefaultTargetDevicePath = SymbolTargetPumpDevice.Path + "." + TargetPumpDeviceName + MethodTranslationBase.Service;
                        return;
                    }
                    // the Service structure to the consecutive devices, matching both results
                    else if (this.IsPumpBlockServiceDevice(pomDevice))
                    {
                        // Same left-default, right-alternative pairing as the block Wellness case.
                        queryArgs.DefaultTargetDevicePath = SymbolTargetPumpDevice.Path + "." + TargetPumpDeviceName + MethodTranslationBase.Service_LeftBlock;
                        queryArgs.MatchingTargetDevicePaths.Add(SymbolTargetPumpDevice.Path + "." + TargetPumpDeviceName + MethodTranslationBase.Service_RightBlock);
                        queryArgs.DefaultTargetDevicePath = queryArgs.DefaultTargetDevicePath;
                        return;
                    }
                    // the Relay device
                    else
                    {
                        int index = -1;
                        // the index of the source relay device
                        index = this.GetSourceRelayDeviceIndex(rootDevice as IDevice, queryArgs.SourceDevice);
                        if (index >= 0)
                        {
                            // add all relay devices of the target instrument
                            var lstTargetRelayDevices = FindTargetRelayDevices();
                            // All target relay paths are added before the index check, so the
                            // match list is filled even when no default can be chosen.
                            foreach (var ioDevice in lstTargetRelayDevices)
                            {
                                queryArgs.MatchingTargetDevicePaths.Add(ioDevice.Path);
                            }
                            // Matches by position: the source relay at index i maps to the i-th
                            // target relay. Example: index 2 with three target relays picks the
                            // third path; with two target relays the next branch applies instead.
                            if (queryArgs.MatchingTargetDevicePaths.Count > index)
                            {
                                // success, we have at least an equal count of optional relay channel devices in the target instrument
                                queryArgs.DefaultTargetDevicePath = queryArgs.MatchingTargetDevicePaths[index];
                                queryArgs.MatchLevel = MethodTranslationBase.GetModuleMatchLevel(queryArgs.SourceDriverID);
                            }
                            else if (queryArgs.MatchingTargetDevicePaths.Count > 0)
                            {
                                // Target relays exist but are too few for this index, so no
                                // default is chosen, though the match level is still set. With no
                                // target relays at all, neither branch runs and both default path
                                // and match level stay unchanged.
                                queryArgs.DefaultTargetDevicePath = string.Empty; // relay device scenario
                                queryArgs.MatchLevel = MethodTranslationBase.GetModuleMatchLevel(queryArgs.SourceDriverID);
                            }
                            queryArgs.DefaultTargetDevicePath = queryArgs.DefaultTargetDevicePath;
                            return;
                        }
                        else // the input devices
                        {
                            int indexCamelot = -1;
                            // find the source index device
                            indexCamelot = this.GetSourceInputDeviceIndex(rootDevice as IDevice, queryArgs.SourceDevice);
                            if (indexCamelot >= 0)
                            {
                                var lstChildDevices = FindTargetInputDevices();
                                foreach (var camelotDevice in lstChildDevices)
                                {
                                    queryArgs.MatchingTargetDevicePaths.Add(camelotDevice.Path);
                                }
                                // success, we have at least an equal count of input devices in the target instrument
                                if (queryArgs.MatchingTargetDevicePaths.Count > indexCamelot)
                                {
                                    queryArgs.DefaultTargetDevicePath = queryArgs.MatchingTargetDevicePaths[indexCamelot];
                                    queryArgs.MatchLevel = MethodTranslationBase.GetModuleMatchLevel(queryArgs.SourceDriverID);
                                }
                                else if (queryArgs.MatchingTargetDevicePaths.Count > 0)
                                {
                                    queryArgs.DefaultTargetDevicePath = string.Empty;
                                    queryArgs.MatchLevel = MethodTranslationBase.GetModuleMatchLevel(queryArgs.SourceDriverID);
                                }
                                queryArgs.DefaultTargetDevicePath = queryArgs.DefaultTargetDevicePath;
                                return;
                            }
                        }
                    }
                }
            }
        }

        protected bool IsPumpPressureChannel(IDevice device)
        {
            // True only for an IChannel whose parent is a pump and whose name ends with "Pressure"
            // (case-sensitive, invariant culture).
            return device is IChannel &&
                   IsPumpDevice(device.Parent) &&
                   device.Name.EndsWith("Pressure", StringComparison.InvariantCulture);
        }

        protected bool IsPumpWellnessDevice(IDevice device)
        {
            // Requires a pump parent and a name ending in "Wellness"; names ending in "Block" fall
            // to IsPumpBlockWellnessDevice instead.
            return IsPumpDevice(device.Parent) &&
                   device.Name.EndsWith("Wellness", StringComparison.InvariantCulture) &&
                   device.Name.Contains("Wellness");
        }

        protected bool IsPumpServiceDevice(IDevice device)
        {
            // Requires a pump parent and a name ending in "Service"; names ending in "Block" fall
            // to IsPumpBlockServiceDevice instead.
            return IsPumpDevice(device.Parent) &&
                   device.Name.EndsWith("Service", StringComparison.InvariantCulture) &&
                   device.Name.Contains("Service");
        }

        protected bool IsPumpBlockWellnessDevice(IDevice device)
        {
            // Requires a pump parent and a name that ends in "Block" and contains "Wellness"
            // somewhere.
            return IsPumpDevice(device.Parent) &&
                   device.Name.EndsWith("Block", StringComparison.InvariantCulture) &&
                   device.Name.Contains("Wellness");
        }

        protected bool IsPumpBlockServiceDevice(IDevice device)
        {
            // Requires a pump parent and a name that ends in "Block" and contains "Service"
            // somewhere.
            return IsPumpDevice(device.Parent) &&
                   device.Name.EndsWith("Block", StringComparison.InvariantCulture) &&
                   device.Name.Contains("Service");
        } 
    }
}
