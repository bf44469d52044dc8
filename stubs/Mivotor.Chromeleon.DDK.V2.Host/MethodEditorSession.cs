// Stand-in for the host system's method editor: loads the editor plug-ins of the devices in the symbol table,
// initializes their pages, orders the wizard pages, raises the page events and finishes the wizard.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Mivotor.Chromeleon.DDK.V2.Driver;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Extensions.CommonPlugInData;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;

namespace Mivotor.Chromeleon.DDK.V2.Host
{
    public partial class MethodEditorSession
    {
        private readonly List<EditorPlugIn> m_PlugIns = new List<EditorPlugIn>();
        private readonly Dictionary<Type, CommonPlugInData> m_SharedData = new Dictionary<Type, CommonPlugInData>();

        public MethodEditorSession(SymbolTable symbolTable, EditMode mode)
        {
            SymbolTable = symbolTable;
            Method = new EditMethod(symbolTable, mode);
            System = new ChromatographySystem(Method);
        }

        public SymbolTable SymbolTable { get; private set; }
        public EditMethod Method { get; private set; }
        public ChromatographySystem System { get; private set; }
        public IList<EditorPlugIn> PlugIns { get { return m_PlugIns; } }

        /// <summary>The public classes of the assembly that carry a DriverID attribute with that ID and implement the contract.</summary>
        public static IList<Type> FindPlugInTypes(Assembly assembly, string driverId, Type contract)
        {
            return FindPlugInTypes(assembly.GetTypes(), driverId, contract);
        }

        private static IList<Type> FindPlugInTypes(Type[] types, string driverId, Type contract)
        {
            return types
                .Where(t => t.IsClass && !t.IsAbstract && contract.IsAssignableFrom(t))
                .Where(t => t.GetCustomAttributes(typeof(DriverIDAttribute), false).Cast<DriverIDAttribute>()
                    .Any(a => string.Equals(a.ID, driverId, StringComparison.OrdinalIgnoreCase)))
                .ToList();
        }

        /// <summary>Each device of the symbol table that has a driver ID, with each plug-in class of the assembly for
        /// that driver that implements the contract.</summary>
        public static IEnumerable<Tuple<DeviceSymbol, Type>> FindPlugIns(SymbolTable symbolTable, Assembly assembly, Type contract)
        {
            Type[] types = assembly.GetTypes();
            return (from device in symbolTable.Descendants().OfType<DeviceSymbol>().Where(d => !string.IsNullOrEmpty(d.DriverID))
                    from type in FindPlugInTypes(types, device.DriverID, contract)
                    select Tuple.Create(device, type)).ToList();
        }

        /// <summary>For each device of the symbol table whose driver has an editor plug-in in the assembly: creates the
        /// plug-in and calls Initialize with its context.</summary>
        public IList<EditorPlugIn> LoadEditorPlugIns(Assembly assembly)
        {
            var loaded = new List<EditorPlugIn>();
            foreach (var found in FindPlugIns(SymbolTable, assembly, typeof(IInitEditorPlugIn)))
            {
                var context = new EditorPlugIn(Method, System, found.Item1, found.Item1.DriverID, SharedDataOf(found.Item2));
                var instance = (IInitEditorPlugIn)Activator.CreateInstance(found.Item2);
                context.Instance = instance;
                instance.Initialize(context);
                m_PlugIns.Add(context);
                loaded.Add(context);
            }
            return loaded;
        }

        private CommonPlugInData SharedDataOf(Type plugInType)
        {
            CommonPlugInData data;
            if (!m_SharedData.TryGetValue(plugInType, out data))
            {
                data = new CommonPlugInData();
                m_SharedData.Add(plugInType, data);
            }
            return data;
        }

        /// <summary>Calls IInitPage.Initialize on the child controls of every page (innermost first), then on the page
        /// control; then applies the injector and detector selections.</summary>
        public void InitializePages()
        {
            foreach (var page in Pages) InitializeControl(page.Control, page, Method);
            System.ApplySelections(DeviceSelectionChangeContext.ApplySelection, true);
        }

        /// <summary>Calls IInitPage.Initialize on the control's children (innermost first), then on the control.</summary>
        public static void InitializeControl(Control control, IPage page, IEditMethod method)
        {
            foreach (Control child in control.Controls) InitializeControl(child, page, method);
            var init = control as IInitPage;
            if (init != null) init.Initialize(page, method);
        }

        public IEnumerable<Page> Pages { get { return m_PlugIns.SelectMany(p => p.Pages); } }

        /// <summary>The wizard pages in the wizard's order: by their place, then in the order they were added.</summary>
        public IList<Page> WizardPages
        {
            get
            {
                return m_PlugIns.SelectMany(p => p.DeviceModelsImpl.Models)
                    .SelectMany(m => m.WizardPagesImpl.OrderedEntries)
                    .Select((e, i) => new { Page = (Page)e.Key, e.Value, i })
                    .OrderBy(e => e.Value).ThenBy(e => e.i).Select(e => e.Page).ToList();
            }
        }

        /// <summary>The device views of all plug-ins in the editor's order, with their model.</summary>
        public IList<KeyValuePair<DeviceModel, IEditorDeviceView>> DeviceViews
        {
            get
            {
                return m_PlugIns.SelectMany(p => p.DeviceModelsImpl.Models)
                    .SelectMany(m => m.EditorDeviceViewsImpl.Select(v => new KeyValuePair<DeviceModel, IEditorDeviceView>(m, v)))
                    .OrderBy(e => e.Value.Order).ToList();
            }
        }

        public void EnterPage(Page page, PageEventContext context) { page.ComponentImpl.RaisePageEnter(new PageEnterArgs(context)); }

        public void LeavePage(Page page, PageEventContext context) { page.ComponentImpl.RaisePageLeave(new PageLeaveArgs(context)); }

        /// <summary>The page's validation; the user may leave the page only when nothing failed.</summary>
        public PageValidationArgs ValidatePage(Page page, PageEventContext context)
        {
            var args = new PageValidationArgs(context);
            page.ComponentImpl.RaisePageValidation(args);
            return args;
        }

        /// <summary>The pages the user goes through: the wizard pages in Wizard mode, else the pages of the device views.</summary>
        public IList<Page> ShownPages
        {
            get
            {
                if (Method.Mode == EditMode.Wizard) return WizardPages;
                return DeviceViews.SelectMany(v => v.Value.Pages).Cast<Page>().Distinct().ToList();
            }
        }

        /// <summary>Validates every visible page for acceptance; when none fails, leaves them and (in Wizard mode)
        /// raises the wizard-finish events. Returns the validation errors ("page: message"), empty on success.</summary>
        public IList<string> Finish()
        {
            var errors = new List<string>();
            var pages = ShownPages.Where(p => p.Visible).ToList();
            foreach (var page in pages)
                errors.AddRange(ValidatePage(page, PageEventContext.Acceptance).Errors.Select(e => page.Caption + ": " + e));
            if (errors.Count > 0) return errors;
            foreach (var page in pages) LeavePage(page, PageEventContext.Acceptance);
            if (Method.Mode == EditMode.Wizard)
                foreach (var model in m_PlugIns.SelectMany(p => p.DeviceModelsImpl.Models)) model.ComponentImpl.RaiseWizardFinish();
            WriteWaitForReady();
            return errors;
        }

        /// <summary>At the start of the Inject stage, before the injection there, the method waits for the Ready
        /// property of every device the injection waits for (whose component, if any, is enabled):
        /// "Wait Device.Ready", owned by that component.</summary>
        private void WriteWaitForReady()
        {
            var wait = SymbolTable.Child("Wait") as ICommand;
            if (wait == null || wait.Parameters.Count == 0) return;
            var timeStep = Method.Stages.GetFirstTimeStepOfStage(SeparationMethodStage.Inject, true);
            int index = 0;
            foreach (var device in System.InjectorSubsystemImpl.ReadyForInjectDevicesImpl.Active)
            {
                var ready = device.Symbol.Child("Ready");
                if (ready == null) continue;
                bool written = timeStep.SymbolSteps.OfType<ICommandStep>().Any(s => s.Symbol == wait
                    && string.Equals(s.Parameters[0].ValueExpression.Format(false), ready.Path, StringComparison.OrdinalIgnoreCase));
                if (written) continue;
                var step = (ICommandStep)Method.CreateStep(wait, device.Component);
                step.Parameters[0].ValueExpression.Parse(ready.Path);
                timeStep.SymbolSteps.Insert(index++, step);
            }
        }
    }

    /// <summary>Data that plug-ins of one type share (one store per plug-in type).</summary>
    public partial class CommonPlugInData : ICommonPlugInData, IKnownCommonPlugInDataKeys
    {
        private const string HostDriverId = "Host";
        private readonly Dictionary<CommonPlugInDataKey, object> m_Data = new Dictionary<CommonPlugInDataKey, object>();

        public bool ContainsData(CommonPlugInDataKey key)
        {
            Check(key);
            return m_Data.ContainsKey(key);
        }

        public bool TryGetData(CommonPlugInDataKey key, out object data)
        {
            Check(key);
            return m_Data.TryGetValue(key, out data);
        }

        public T TryGetObject<T>(CommonPlugInDataKey key) where T : class
        {
            object data;
            return TryGetData(key, out data) ? data as T : null;
        }

        public void SetData(CommonPlugInDataKey key, object data)
        {
            Check(key);
            m_Data[key] = data;
        }

        public IKnownCommonPlugInDataKeys KnownKeys { get { return this; } }
        public CommonPlugInDataKey TandemContext { get { return new CommonPlugInDataKey(HostDriverId, "TandemContext"); } }
        public CommonPlugInDataKey InverseGradient { get { return new CommonPlugInDataKey(HostDriverId, "InverseGradient"); } }
        public CommonPlugInDataKey WizardPageCreationContext { get { return new CommonPlugInDataKey(HostDriverId, "WizardPageCreationContext"); } }

        private static void Check(CommonPlugInDataKey key)
        {
            if (!key.IsValid) throw new ArgumentNullException("key");
        }
    }
}
