namespace Mivotor.DDK.V2.ASAP.EditorPlugIn
{
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using System.Windows.Forms;

  using Symbols = Mivotor.Chromeleon.DDK.V2.Symbols.Client;

  using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
  using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components;

  /// <summary>
  /// The user-defined injection program: a list of the device's program commands (the commands
  /// whose names start with "Udp"). The page is enabled only while the inject page's mode is the
  /// user-defined program; disabling it takes its steps out of the method.
  /// </summary>
  public class UserDefinedProgramPage : UserControl, IInitPage
  {
    private const string m_UdpCommandPrefix = "Udp";
    private readonly IInjectModeProvider m_InjectModeProvider;
    private IPage m_Page;
    private CommandListControl m_CommandControl;

    public UserDefinedProgramPage(IInjectModeProvider injectModeProvider)
    {
      m_InjectModeProvider = injectModeProvider;
      m_CommandControl = new CommandListControl();
      m_CommandControl.Name = "m_CommandControl";
      m_CommandControl.Dock = DockStyle.Fill;
      Controls.Add(m_CommandControl);
      Size = new System.Drawing.Size(620, 400);
    }

    public void Initialize(IPage page, IEditMethod editMethod)
    {
      m_Page = page;
      m_CommandControl.AddCommands(GetProgramCommands());
      if (m_InjectModeProvider != null)
      {
        m_InjectModeProvider.InjectModeUserDefinedProgramChanged += OnInjectModeUserDefinedProgramChanged;
        OnInjectModeUserDefinedProgramChanged(this, EventArgs.Empty);
      }
    }

    private void OnInjectModeUserDefinedProgramChanged(object sender, EventArgs e)
    {
      m_Page.Enabled = m_InjectModeProvider.IsInjectModeUserDefinedProgram;
      m_Page.Component.Enabled = m_Page.Enabled;
    }

    private IEnumerable<Symbols.ICommand> GetProgramCommands()
    {
      return m_Page.Component.Symbol.ChildrenOfType(Symbols.SymbolType.Command).OfType<Symbols.ICommand>()
          .Where(command => command.Name.StartsWith(m_UdpCommandPrefix, StringComparison.Ordinal));
    }
  }
}
