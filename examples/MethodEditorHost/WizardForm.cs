/*
 * A WinForms form shows the session's visible pages one at a time and tracks the current one in
 * m_Index. Showing a page calls EnterPage. Leaving one calls ValidatePage, then LeavePage only if
 * validation passed. The Finish button calls the session's Finish. With AutoRun, OnShown walks all
 * pages and finishes without input, and errors go only to the writer.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Mivotor.Chromeleon.DDK.V2.Host;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;

namespace MethodEditorHost
{
    /// <summary>The wizard (or, in another mode, the device views' pages): one page at a time, Back / Next / Finish;
    /// a page is left only when its validation passes.</summary>
    public class WizardForm : Form
    {
        private readonly MethodEditorSession m_Session;
        private readonly TextWriter m_Output;
        private readonly Panel m_PagePanel = new Panel { Dock = DockStyle.Fill, AutoScroll = true };
        private readonly Label m_Caption = new Label { Dock = DockStyle.Top, Height = 24 };
        private readonly Button m_Back = new Button { Text = "< Back" };
        private readonly Button m_Next = new Button { Text = "Next >" };
        private readonly Button m_Finish = new Button { Text = "Finish" };
        /// <summary>
        /// -1 until ShowPage runs; it indexes Pages, not ShownPages.
        /// </summary>
        private int m_Index = -1;

        public WizardForm(MethodEditorSession session, TextWriter output)
        {
            m_Session = session;
            m_Output = output;
            Text = session.Method.Mode + " - " + session.SymbolTable.Name;
            Width = 760;
            Height = 560;
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 36, FlowDirection = FlowDirection.RightToLeft };
            // With right-to-left flow the first control added sits rightmost: Finish, then Next,
            // then Back.
            buttons.Controls.AddRange(new Control[] { m_Finish, m_Next, m_Back });
            // Docked controls are laid out from the last added, so the buttons and caption take
            // their edges first and the fill panel gets the rest.
            Controls.Add(m_PagePanel);
            Controls.Add(m_Caption);
            Controls.Add(buttons);
            m_Back.Click += (s, e) => Move(-1);
            m_Next.Click += (s, e) => Move(+1);
            m_Finish.Click += (s, e) => FinishWizard();
            Shown += OnShown;
        }

        public bool AutoRun { get; set; }
        public bool Finished { get; private set; }
        /// <summary>
        /// Recomputed on every read, so a page that changes visibility shifts the indexes and the
        /// page count.
        /// </summary>
        private Page[] Pages { get { return m_Session.ShownPages.Where(p => p.Visible).ToArray(); } }

        private void OnShown(object sender, EventArgs e)
        {
            if (Pages.Length > 0) ShowPage(0);
            if (!AutoRun) return;
            bool valid = true;
            // Stops at the last page or at the first failed validation; DoEvents lets the form
            // process pending messages between pages.
            while (valid && m_Index < Pages.Length - 1)
            {
                Application.DoEvents();
                valid = Move(+1);
            }
            // A page that failed its validation stops the run there.
            if (valid) FinishWizard();
            // Closed in either case, since FinishWizard leaves the form open under AutoRun;
            // Program.Run then reads Finished.
            Close();
        }

        private void ShowPage(int index)
        {
            m_Index = index;
            var page = Pages[index];
            m_PagePanel.Controls.Clear();
            page.Control.Dock = DockStyle.Fill;
            m_PagePanel.Controls.Add(page.Control);
            m_PagePanel.Enabled = page.Enabled;
            m_Caption.Text = page.Caption + (string.IsNullOrEmpty(page.Description) ? string.Empty : " - " + page.Description);
            m_Session.EnterPage(page, PageEventContext.Navigation);
            m_Output.WriteLine("Page {0}/{1}: {2} [{3}]", index + 1, Pages.Length, page.Caption,
                string.Join(", ", page.Control.Controls.Cast<Control>().Select(c => c.GetType().Name + " " + c.Name)));
            // Finish stays enabled on every page; only Back and Next follow the position.
            m_Back.Enabled = index > 0;
            m_Next.Enabled = index < Pages.Length - 1;
        }

        /// <summary>
        /// Back validates too; LeavePage and the page change happen only after a passed validation,
        /// and false tells the auto run to stop.
        /// </summary>
        private bool Move(int step)
        {
            var page = Pages[m_Index];
            var validation = m_Session.ValidatePage(page, PageEventContext.Navigation);
            if (validation.Failed)
            {
                Report(page, validation.Errors.ToArray());
                return false;
            }
            m_Session.LeavePage(page, PageEventContext.Navigation);
            ShowPage(m_Index + step);
            return true;
        }

        private void FinishWizard()
        {
            var errors = m_Session.Finish();
            // On errors the form stays on the current page and Finished stays false, so
            // Program.Run returns 3 if the form is closed then.
            if (errors.Count > 0)
            {
                Report(Pages[m_Index], errors.ToArray());
                return;
            }
            Finished = true;
            m_Output.WriteLine("Finished. The method's steps:");
            m_Output.Write(m_Session.Method.Describe());
            if (!AutoRun) Close();
        }

        private void Report(Page page, string[] errors)
        {
            foreach (var error in errors) m_Output.WriteLine("Validation failed on {0}: {1}", page.Caption, error);
            // No message box under AutoRun, so an unattended run does not wait on a dialog.
            if (!AutoRun) MessageBox.Show(this, string.Join(Environment.NewLine, errors), page.Caption);
        }
    }
}
