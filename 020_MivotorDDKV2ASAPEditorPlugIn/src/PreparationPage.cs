/*
 * Implements a preparation-commands page. A CommandListControl offers whichever of seven
 * preparation commands the device symbol actually has, and each step the control applies defaults
 * to gets its vial parameters preset and marks the page modified. On leaving the page after such a
 * change, the EndConditions stage is rewritten so that an ExecuteQueue command, followed by a Wait
 * on the device's Ready property held infinitely, sits right after the last preparation command.
 * An optional calibrate-operation provider disables the page while a calibrate operation is
 * selected. Initialize must run before any handler fires, because all of them use the page and
 * method it stores.
 */
namespace Mivotor.DDK.V2.ASAP.EditorPlugIn
{
  using System;
  using System.Collections;
  using System.Collections.Generic;
  using System.Windows.Forms;

  using Mivotor.DDK.V2.Helpers;

  using Symbols = Mivotor.Chromeleon.DDK.V2.Symbols.Client;

  using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
  using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components;

  using Mivotor.DDK.V2.ASAP.EditorPlugIn.Properties;

  using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Extensions;
  using Mivotor.Chromeleon.Help;

  public class PreparationPage : UserControl, IInitPage
  {
    /// <summary>
    /// These are the candidate commands, offered in this order and skipped when the device symbol
    /// lacks them. GetLastPrepCommandIndex checks the same seven names, so keep both lists in step.
    /// </summary>
    static readonly string[] m_PrepCommands =
        {
            "Pipet",
            "Mix",
            "Dilute",
            "DiluteWithWash",
            "ReagentFlush",
            "Mix_DrawDispense",
            "Load"
        };
    IPage m_Page;
    IEditMethod m_EditMethod;
    /// <summary>
    /// Set whenever the control applies defaults to a step. It is cleared only on entering the page
    /// while editing a new method, so in other edit modes it stays set once raised and every later
    /// page leave repeats the rewrite.
    /// </summary>
    bool m_CommandModified;
    private readonly ICalibratOperationProvider m_CalibrateProvider;
    private System.ComponentModel.IContainer components;
    private Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.CommandListControl m_CommandControl;

    /// <summary>
    /// Constructor for preparation page class
    /// </summary>
    public PreparationPage(ICalibratOperationProvider calibrateProvider)
    {
      if (calibrateProvider != null)
      {
        // Use a provider to determine whether or not the buffer page is accessible
        m_CalibrateProvider = calibrateProvider;
      }

      InitializeComponent();
    }

    #region IInitPage Members

    /// <summary>
    /// IInitPage interface to the page for the host to pass initial data.  
    /// </summary>
    /// <param name="page">Host passes the IPage object of this plug-in page.  </param>
    /// <param name="editMethod">Host passes the IEditMethod object  </param>
    public void Initialize(IPage page, IEditMethod editMethod)
    {
      (page as IPageHelpSupport).TopicId = HelpTopicId.SAMPLE_PREP_EDITOR;
      m_Page = page;
      m_EditMethod = editMethod;

      // If there is a provider, set the page. Otherwise, leave the page enabled.
      if (m_CalibrateProvider != null) 
      {
        // Disable access to the Buffer editor page if this is the calibrate operation
        m_Page.Enabled = !m_CalibrateProvider.IsCalibrateOperation;

        // If the calibrate/CalSampleType operation state changes, we need to handle the change
        m_CalibrateProvider.OperationCalibrateChanged += OnCalibrateOperationChanged;
      }

      // Only the leave handler does real work: the enter handler just resets the modified flag,
      // and the finish handler is empty.
      m_Page.Component.PageEnterEvent += this.OnPageEnter;
      m_Page.Component.PageLeaveEvent += this.OnPageLeave;
      m_Page.Component.WizardFinishEvent += this.OnWizardFinish;

      // Process default parameters values when a new step is added
      m_CommandControl.ApplyParameterDefaultValues += this.OnApplyParameterDefaultValues;

      // The page must be stored before this call, because GetPrepCommands is a lazy iterator that
      // reads m_Page when AddCommands enumerates it.
      m_CommandControl.AddCommands(GetPrepCommands());
    }

    /// <summary>
    /// Handle an indication that the state for access to this page has changed.
    /// </summary>
    /// <param name="sender">Not used.</param>
    /// <param name="e">Not used.</param>
    private void OnCalibrateOperationChanged(object sender, EventArgs e)
    {
      if (m_CalibrateProvider != null)
      {
        m_Page.Enabled = !m_CalibrateProvider.IsCalibrateOperation;
        // Unlike Initialize, a later change also sets the component's Enabled to match the page.
        m_Page.Component.Enabled = m_Page.Enabled;
      }
    }


    private void OnPageEnter(object sender, PageEnterArgs e)
    {
      if (m_EditMethod.Mode == EditMode.NewMethod)
      {
        m_CommandModified = false;
      }
    }

    private void OnPageLeave(object sender, PageLeaveArgs e)
    {
      if (m_CommandModified)
      {
        UpdateExecuteQueueCommand();
      }
    }

    private void OnApplyParameterDefaultValues(object sender, ApplyParameterDefaultValuesEventArgs e)
    {
      SetDefaultCommandParameters(e.CommandStep);
      m_CommandModified = true;
    }

    private void OnWizardFinish(object sender, EventArgs e)
    {
    }

    /// <summary>
    /// Find a step with the symbol name
    /// </summary>
    private ISymbolStep FindStepInStage(string symbolPath, ITimeStep timeStep, string[] param, int startIndex)
    {
      if (timeStep == null)
      {
        return null;
      }

      // Returns the first step with a matching symbol path at a position of at least startIndex.
      // When param is non-empty and the step is a command step, each of its first param.Length
      // parameter bindings must equal the corresponding string, either exactly or as equal
      // numbers, and a step with fewer parameters is skipped. Otherwise the first path match is
      // returned without checking parameters.
      foreach (ISymbolStep iStep in timeStep.SymbolSteps)
      {
        int index = timeStep.SymbolSteps.IndexOf(iStep);
        if (iStep.Symbol.Path == symbolPath)
        {
          // With startIndex 2, matches at positions 0 and 1 are passed over.
          if (timeStep.SymbolSteps.IndexOf(iStep) < startIndex)
          {
            continue;
          }

          if (param != null && param.Length > 0 && iStep is ICommandStep)
          {
            ICommandStep step = iStep as ICommandStep;

            if (step == null)
            {
              continue;
            }

            if (param.Length > step.Parameters.Count)
            {
              continue;
            }

            bool match = true;
            for (int i = 0; i < param.Length; i++)
            {
              if ((step.Parameters[i].BindingValue != param[i])
                  && (!DDKHelper.NumericalStringValueEquals(step.Parameters[i].BindingValue, param[i])))
              {
                match = false;
                break;
              }
            }

            if (!match)
            {
              continue;
            }

            return iStep;
          }

          return iStep;
        }
      }

      return null;
    }


    private void RemoveParameterCommand(IEditMethod method, IPage page, SeparationMethodStage stage, string commandName,
                                                string[] param, bool systemCommand, int startIndex)
    {
      ITimeStep timeStep = method.Stages.GetFirstTimeStepOfStage(stage, false);
      // A system command such as Wait uses its name directly as the path; any other name is
      // resolved as a child of the page's device symbol.
      string symbolPath = systemCommand ? commandName : GetSymbolPath(commandName);

      ISymbolStep step = FindStepInStage(symbolPath, timeStep, param, startIndex);

      if (step != null)
      {
        step.Remove();
      }
    }

    private void UpdateExecuteQueueCommand()
    {
      // This is the first EndConditions time step, and the later index checks and inserts all work
      // on its step list.
      ITimeStep postStep = m_EditMethod.Stages.GetFirstTimeStepOfStage(SeparationMethodStage.EndConditions, false);

      // In every time step, remove the first ExecuteQueue whose immediate predecessor is something
      // other than PipetToInjectPort. An ExecuteQueue at position 0, or one right after
      // PipetToInjectPort, is kept, and at most one is removed per time step.
      foreach (ITimeStep timeStep in m_EditMethod.Stages.GetAllTimeSteps())
      {
        ISymbolStep step = this.FindNextStepInStage(GetSymbolPath("ExecuteQueue"), GetSymbolPath("PipetToInjectPort"), timeStep);

        if (step != null)
        {
          step.Remove();
        }
      }

      //System Ready wait
      string[] param = { GetSymbolPath("Ready"), "Hold", "Infinite" };
      // Removes one Ready wait whose arguments match what WriteWaitCommand writes, searching the
      // whole first EndConditions time step.
      // Keep these three values in step with WriteWaitCommand, or the old wait is never found.
      RemoveParameterCommand(m_EditMethod, m_Page, SeparationMethodStage.EndConditions, "Wait", param, true, 0);

      // Example: with EndConditions steps [Pipet, Mix, A, B], the highest preparation index is 1.
      // ExecuteQueue is then inserted at 2 and the Wait at 3, giving [Pipet, Mix, ExecuteQueue,
      // Wait, A, B]. With no preparation commands the index is -1 and nothing is written.
      int index = GetLastPrepCommandIndex();

      if (index != -1)
      {
        // Without PipetToInjectPort in that step, the shared CommandsHelper writer is used, and an
        // index at or past the end appends both steps instead of inserting them. With
        // PipetToInjectPort present, this class's own WriteCommand inserts the ExecuteQueue.
        if (DDKHelper.GetStepInStageIndex(CommandsHelper.GetSymbolPath(m_Page, "PipetToInjectPort"), postStep) == -1)
        {
          if (index >= postStep.SymbolSteps.Count)
          {
            CommandsHelper.WriteCommand(m_EditMethod, m_Page, SeparationMethodStage.EndConditions, "ExecuteQueue", -1);
            WriteWaitCommand(m_EditMethod, m_Page, SeparationMethodStage.EndConditions, "Ready", -1);
          }
          else
          {
            CommandsHelper.WriteCommand(m_EditMethod, m_Page, SeparationMethodStage.EndConditions, "ExecuteQueue", ++index);
            WriteWaitCommand(m_EditMethod, m_Page, SeparationMethodStage.EndConditions, "Ready", ++index);
          }
        }
        else
        {
          WriteCommand(m_EditMethod, m_Page, SeparationMethodStage.EndConditions, "ExecuteQueue", ++index);
          WriteWaitCommand(m_EditMethod, m_Page, SeparationMethodStage.EndConditions, "Ready", ++index);
        }
      }
    }

    /// <summary>
    /// Builds a fresh step for the named command child of the page's device symbol and inserts it
    /// at index, or appends it when index is negative. Nothing is written when the device has no
    /// such command or the created step is not a command step.
    /// </summary>
    private void WriteCommand(IEditMethod method, IPage page, SeparationMethodStage stage, string commandName, int index)
    {
      ITimeStep timeStep = method.Stages.GetFirstTimeStepOfStage(stage, true);
      ICommandStep step = DDKHelper.FindStepInStage(CommandsHelper.GetSymbolPath(page, commandName), timeStep);

      Symbols.ICommand commandSymbol = page.Component.Symbol.Child(commandName) as Symbols.ICommand;
      if (commandSymbol != null)
      {
        ICommandStep stepPipet = page.Component.CreateStep(commandSymbol) as ICommandStep;
        if (stepPipet != null)
        {
          if (index >= 0)
          {
            timeStep.SymbolSteps.Insert(index, stepPipet);
          }
          else
          {
            timeStep.SymbolSteps.Add(stepPipet);
          }
        }
      }
    }

    /// <summary>
    /// Builds the system Wait command from the method's symbol table, not from the device. Its
    /// three arguments are set to the path of the device's waitProperty child, "Hold" and
    /// "Infinite", which are the values UpdateExecuteQueueCommand searches for before writing a new
    /// one. A negative index appends the step.
    /// </summary>
    private void WriteWaitCommand(IEditMethod method, IPage page, SeparationMethodStage stage, string waitProperty, int index)
    {
      ITimeStep timeStep = method.Stages.GetFirstTimeStepOfStage(stage, true);
      Symbols.ICommand commandSymbol = method.SymbolTable.Child("Wait") as Symbols.ICommand;
      ICommandStep stepWait = page.Component.CreateStep(commandSymbol) as ICommandStep;

      string symbol = page.Component.Symbol.Child(waitProperty).Path;
      stepWait.Parameters[0].ValueExpression.Parse(symbol, ExpressionParseOptions.None);
      stepWait.Parameters[1].ValueExpression.Parse("Hold", ExpressionParseOptions.None);
      stepWait.Parameters[2].ValueExpression.Parse("Infinite", ExpressionParseOptions.None);
      if (index >= 0)
      {
        timeStep.SymbolSteps.Insert(index, stepWait);
      }
      else
      {
        timeStep.SymbolSteps.Add(stepWait);
      }
    }

    /// <summary>
    /// Returns the highest position, in the first EndConditions time step, among the last
    /// occurrences of the seven preparation commands, or -1 when none occurs. Example: Mix last at
    /// 4 and Load last at 6 gives 6.
    /// </summary>
    private int GetLastPrepCommandIndex()
    {
      ITimeStep timeStep = m_EditMethod.Stages.GetFirstTimeStepOfStage(SeparationMethodStage.EndConditions, false);
      int idx = GetLastSymbolStepIndex(CommandsHelper.GetSymbolPath(m_Page, "Pipet"), timeStep);
      int newIdx = 0;

      newIdx = GetLastSymbolStepIndex(CommandsHelper.GetSymbolPath(m_Page, "Mix"), timeStep);
      idx = (newIdx > idx) ? newIdx : idx;

      newIdx = GetLastSymbolStepIndex(CommandsHelper.GetSymbolPath(m_Page, "Dilute"), timeStep);
      idx = (newIdx > idx) ? newIdx : idx;

      newIdx = GetLastSymbolStepIndex(CommandsHelper.GetSymbolPath(m_Page, "DiluteWithWash"), timeStep);
      idx = (newIdx > idx) ? newIdx : idx;

      newIdx = GetLastSymbolStepIndex(CommandsHelper.GetSymbolPath(m_Page, "ReagentFlush"), timeStep);
      idx = (newIdx > idx) ? newIdx : idx;

      newIdx = GetLastSymbolStepIndex(CommandsHelper.GetSymbolPath(m_Page, "Mix_DrawDispense"), timeStep);
      idx = (newIdx > idx) ? newIdx : idx;

      newIdx = GetLastSymbolStepIndex(CommandsHelper.GetSymbolPath(m_Page, "Load"), timeStep);
      idx = (newIdx > idx) ? newIdx : idx;

      return idx;
    }

    /// <summary>
    /// Returns the first step with symbolPath whose immediate predecessor has a path other than
    /// preSymboPath. A match in the first position is never returned because it has no predecessor.
    /// </summary>
    private ISymbolStep FindNextStepInStage(string symbolPath, string preSymboPath, ITimeStep timeStep)
    {
      ISymbolStep preStep = null;
      foreach (ISymbolStep iStep in timeStep.SymbolSteps)
      {
        if (iStep.Symbol.Path == symbolPath)
        {
          if (preStep != null && preStep.Symbol.Path != preSymboPath)
          {
            return iStep;
          }
        }

        preStep = iStep;
      }

      return null;
    }

    private int GetLastSymbolStepIndex(string symbolPath, ITimeStep timeStep)
    {
      ISymbolStep iStep = null;
      // Scanning from the end makes the first hit the last occurrence. i runs from Count down to 1
      // and reads i - 1, so an empty list returns -1 without entering the loop.
      for (int i = timeStep.SymbolSteps.Count; i > 0; i--)
      {
        iStep = timeStep.SymbolSteps[i - 1];
        if (iStep.Symbol.Path == symbolPath)
        {
          return timeStep.SymbolSteps.IndexOf(iStep);
        }
      }

      return -1;
    }

    private IEnumerable<Symbols.ICommand> GetPrepCommands()
    {
      foreach (string name in m_PrepCommands)
      {
        Symbols.ICommand symbol = m_Page.Component.Symbol.Child(name) as Symbols.ICommand;
        if (symbol != null)
        {
          yield return symbol;
        }
      }
    }

    private string GetSymbolPath(string symbolName)
    {
      // Returns String.Empty when the device symbol has no child of that name.
      Symbols.ISymbol symbol = m_Page.Component.Symbol.Child(symbolName);
      if (symbol == null)
      {
        return string.Empty;
      }
      else
      {
        return symbol.Path;
      }
    }

    /// <summary>
    /// Apply parameter default values for commands
    /// </summary>
    private void SetDefaultCommandParameters(ICommandStep step)
    {
      // Parameter 0 is set to CurrentVial, and for Pipet, Dilute and DiluteWithWash parameter 2 is
      // too; Mix, Load and any other command keep their defaults. Any exception, such as from a
      // step with fewer parameters than indexed, is discarded, and parameters already set stay in
      // place.
      try
      {
        if (step.Symbol.Name.Equals("Mix_DrawDispense", StringComparison.InvariantCulture))
        {
          step.Parameters[0].ValueExpression.Parse("CurrentVial", ExpressionParseOptions.None);
        }
        else if (step.Symbol.Name.Equals("Pipet", StringComparison.InvariantCulture))
        {
          step.Parameters[0].ValueExpression.Parse("CurrentVial", ExpressionParseOptions.None);
          step.Parameters[2].ValueExpression.Parse("CurrentVial", ExpressionParseOptions.None);
        }
        else if (step.Symbol.Name.Equals("Dilute", StringComparison.InvariantCulture))
        {
          step.Parameters[0].ValueExpression.Parse("CurrentVial", ExpressionParseOptions.None);
          step.Parameters[2].ValueExpression.Parse("CurrentVial", ExpressionParseOptions.None);
        }
        else if (step.Symbol.Name.Equals("DiluteWithWash", StringComparison.InvariantCulture))
        {
          step.Parameters[0].ValueExpression.Parse("CurrentVial", ExpressionParseOptions.None);
          step.Parameters[2].ValueExpression.Parse("CurrentVial", ExpressionParseOptions.None);
        }
        else if (step.Symbol.Name.Equals("ReagentFlush", StringComparison.InvariantCulture))
        {
          step.Parameters[0].ValueExpression.Parse("CurrentVial", ExpressionParseOptions.None);
        }
      }
      catch (System.Exception)
      {
      }
    }
    #endregion

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// This is designer-generated layout: the properties of the command list control and of the
    /// page come from resources keyed by this type, with layout suspended while the control is
    /// added.
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PreparationPage));
      this.m_CommandControl = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.CommandListControl();
      this.SuspendLayout();
      // 
      // m_CommandControl
      // 
      resources.ApplyResources(this.m_CommandControl, "m_CommandControl");
      this.m_CommandControl.Name = "m_CommandControl";
      // 
      // PreparationPage
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.m_CommandControl);
      this.Name = "PreparationPage";
      this.ResumeLayout(false);

    }
  }
}
