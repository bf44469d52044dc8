/*
 * Builds the pressure part of the pump's startup settings and registers the startup tasks that go
 * with it. The constructor resolves the lower and upper pressure limit symbols from the device
 * and, when a channel is given, the ripple upper limit from the channel. It then calls
 * CreateComponents, which fills a pressure category node and adds tasks for the Standby and
 * UnloadMethod stages. The category only reaches the settings tree when AddSettingsNodesToParent
 * is called.
 */
using System;
using System.Diagnostics;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.SmartX;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.SmartX.Components;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.SmartX.StartupComponents;
using Mivotor.Chromeleon.DDK.V2.Symbols;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;
using Mivotor.Chromeleon.DDK.V2.Symbols.DeviceHelper;
using Mivotor.Chromeleon.DDK.V2.Symbols.TypeHelper;
using Mivotor.DDK.V2.VPump.SmartXPlugIn.Properties;

namespace Mivotor.DDK.V2.VPump.SmartXPlugIn
{
    /// <summary>
    /// Provides the settings and tasks to handle a pump pressure limits during startup and other smart x events
    /// </summary>
    public class StartupPumpPressureComponent : StartupComponentBase
    {
        #region Fields

        /// <summary>
        /// Default ripple upper limits; the constructor's model check picks FC for F or C series
        /// models and H for the rest.
        /// </summary>
        private const double DefaultRippleUpperLimitH = 1.0;
        private const double DefaultRippleUpperLimitFC = 3.0;

        private const string SymbolNamePressureUpperLimit = "Pressure.UpperLimit";
        private const string SymbolNamePressureLowerLimit = "Pressure.LowerLimit";
        private const string SymbolNamePressureRippleUpperLimit = "Ripple.UpperLimit";

        private static readonly NumericFormatInfo PressureValueFormat = new NumericFormatInfo {UseUnits = true};

        private const DeviceCategory Category = DeviceCategory.Pump;

        private readonly INumericProperty m_PressureUpperLimit;
        private readonly INumericProperty m_PressureLowerLimit;

        private ISmartXCategoryNode m_PressureCategorySetting;
        private ISmartXPropertyNode m_RippleUpperLimitSettings;

        private readonly ISymbol m_Channel;
        private readonly ISymbol m_DeviceSymbol;
        private readonly ISmartXSettingsNode m_DeviceNode;
        private readonly IProperty m_RippleUpperLimit;
        /// <summary>
        /// Fixed at 5 in the constructor; it feeds the limit constraint and the number shown in its
        /// error text.
        /// </summary>
        private readonly double m_PressureMinDiff;
        private readonly bool m_IsFOrCSeries;

        #endregion

        #region Constructor

        public StartupPumpPressureComponent(ISmartStartup startup, ISymbol deviceSymbol,
            ISmartXSettingsNode parentNode, ISymbol channelSymbol) : base(startup)
        {
            if (deviceSymbol == null)
            {
                throw new ArgumentNullException(nameof(deviceSymbol));
            }

            if (parentNode == null)
            {
                throw new ArgumentNullException(nameof(parentNode));
            }

            m_DeviceSymbol = deviceSymbol;

            m_Channel = channelSymbol;
            m_DeviceNode = parentNode;
            m_PressureMinDiff = 5;

            m_PressureLowerLimit = m_DeviceSymbol.Child(SymbolNamePressureLowerLimit) as INumericProperty;
            m_PressureUpperLimit = m_DeviceSymbol.Child(SymbolNamePressureUpperLimit) as INumericProperty;

            // A null channel is allowed; the ripple symbol then stays null, and CreateComponents
            // skips the ripple node and the acquisition and equilibration tasks.
            if (m_Channel != null)
            {
                m_RippleUpperLimit = m_Channel.Child(SymbolNamePressureRippleUpperLimit) as IProperty;
            }
            // These asserts run only in debug builds; in release builds a null limit symbol passes
            // on to CreateComponents.
            Debug.Assert(m_PressureLowerLimit != null, "No valid pressure lower limit symbol found!");
            Debug.Assert(m_PressureUpperLimit != null, "No valid pressure upper limit symbol found!");
            string modelNo = GenericDevice.GetModelNo(deviceSymbol);
            // A model number "VH…" gives false and a ripple default of 1.0, and "VF…" gives true
            // and 3.0; a null or empty model number also gives false.
            m_IsFOrCSeries = !string.IsNullOrEmpty(modelNo) && !modelNo.StartsWith("VH");

            // Runs last because it reads every field set above.
            CreateComponents();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Accessor the pressure minimum settings node
        /// </summary>
        public ISmartXPropertyNode LowerLimitSettings { get; private set; }

        /// <summary>
        /// Accessor the pressure maximum settings node
        /// </summary>
        public ISmartXPropertyNode UpperLimitSettings { get; private set; }

        #endregion

        #region Methods

        public void AddSettingsNodesToParent(ISmartXSettingsNode parentNode)
        {
            if (parentNode == null)
            {
                throw new ArgumentNullException("parentNode");
            }

            // Only the category is added; the ripple and limit nodes are already its children.
            parentNode.Children.Add(m_PressureCategorySetting);
        }

        /// <summary>
        /// Creates the startup components that will be used in the Standby Startup actions.
        /// </summary>
        private void CreateComponents()
        {
            m_PressureCategorySetting = Settings.CreateCategoryNode(
                new SettingsID(m_DeviceSymbol, "PressureCategory"),
                Resources.StartupSettingsPressure);

            // Both the channel and its ripple symbol must exist before the ripple settings are
            // offered.
            if (m_RippleUpperLimit != null && m_Channel != null)
            {
                m_RippleUpperLimitSettings = Settings.CreatePropertyNode(m_RippleUpperLimit,
                   Resources.StartupSettingsRippleUpperLimit,
                    m_IsFOrCSeries ? DefaultRippleUpperLimitFC : DefaultRippleUpperLimitH);

                m_PressureCategorySetting.Children.Add(m_RippleUpperLimitSettings);

                // The ripple limit is written in the Standby stage from the user's value, and
                // acquisition is set up for the channel.
                Tasks.Add(new SimplePropertyTask(m_RippleUpperLimitSettings, SmartStartupStage.Standby.ToString()), 
                    DeviceCategory.Pump);
                Tasks.Add(new AcquisitionTask(m_DeviceNode, m_Channel), DeviceCategory.Pump);

                // Equilibration is only offered when the channel supports it; it hangs under the
                // pressure category.
                if (EquilibrationTask.CanUseTask(m_Channel))
                {
                    Tasks.Add(new EquilibrationTask(SmartX, m_PressureCategorySetting, m_Channel),
                        DeviceCategory.Pump);
                }
            }

            LowerLimitSettings = SmartX.Settings.CreatePropertyNode(m_PressureLowerLimit,
                Resources.StartupSettingsPressureLowerLimit);
            LowerLimitSettings.HelpText = Resources.StartupPressureLowerLimitHelpText;
            UpperLimitSettings = SmartX.Settings.CreatePropertyNode(m_PressureUpperLimit,
                Resources.StartupSettingsPressureUpperLimit);
            UpperLimitSettings.HelpText = Resources.StartupPressureUpperLimitHelpText;

            // Added after the ripple node, so the category lists ripple, lower limit, then upper
            // limit.
            m_PressureCategorySetting.Children.Add(LowerLimitSettings);
            m_PressureCategorySetting.Children.Add(UpperLimitSettings);

            // a constraint for the upper to be greater equal the lower pressure limit
            ValueConstraintChecker constraint = new ValueConstraintChecker(UpperLimitSettings, LowerLimitSettings);

            // The minimum gap is passed through a unit conversion with bar against the lower
            // limit's numeric type, then formatted with units for the error message.
            double minPossiblePressureDiffInBar = TypeHelper.ConvertUnitOfConstant(
                m_PressureLowerLimit.ValueType as ITypeNumeric, "bar", m_PressureMinDiff, false);
            string minPossiblePressureDiffString =
                (m_PressureLowerLimit.ValueType as ITypeNumeric).ToString(minPossiblePressureDiffInBar,
                    PressureValueFormat);
            string lowerEqualsUpperPressureErrorString =
                string.Format(Resources.PressureLimitError, minPossiblePressureDiffString);

            constraint.SetConstraint(
                ValueConstraintChecker.Val1GreaterEqualVal2(minPossiblePressureDiffInBar),
                lowerEqualsUpperPressureErrorString);

            // 0.0 is clipped to the allowed range of the lower limit's type; if that range starts
            // above zero, its minimum is used instead.
            double minPressureLimitValue =
                TypeHelper.ClipValueToRange(m_PressureLowerLimit.ValueType, 0.0);

            // In Standby the lower limit is set to the constant minimum while the lower node can
            // create steps, but the upper limit takes the user's setting.
            Tasks.Add(
                new ConstantValueTask(() => LowerLimitSettings.CanCreateSteps, m_PressureLowerLimit,
                    minPressureLimitValue, SmartStartupStage.Standby.ToString()), DeviceCategory.Pump);
            Tasks.Add(new SimplePropertyTask(UpperLimitSettings, SmartStartupStage.Standby.ToString()),
                DeviceCategory.Pump);
            // The same lower and upper limit pair is repeated for the UnloadMethod stage, scoped
            // to the standby actions.
            Tasks.Add(
                new ConstantValueTask(() => LowerLimitSettings.CanCreateSteps, m_PressureLowerLimit,
                    minPressureLimitValue, SmartStartupStage.UnloadMethod.ToString()),
                DeviceCategory.Pump, StartupScope.StandbyActions);

            Tasks.Add(new SimplePropertyTask(UpperLimitSettings, SmartStartupStage.UnloadMethod.ToString()),
                DeviceCategory.Pump, StartupScope.StandbyActions);


        }

        #endregion
    }
}
