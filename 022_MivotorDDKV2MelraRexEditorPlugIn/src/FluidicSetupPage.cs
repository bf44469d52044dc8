using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.InternalComponents.GcComponents;
using Mivotor.Chromeleon.DDK.V2.SharedComponents.AdvancedControls;
using Mivotor.DDK.V2.MelraRex.EditorPlugIn.Properties;

namespace Mivotor.DDK.V2.MelraRex.EditorPlugIn
{
    /// <summary>
    /// Wizard page of the fluidic setup: the user chooses the side(s) of the GC the method uses (side 1 holds
    /// Inlet_1 and its column and detectors, side 2 Inlet_2). Pages of devices on an unused side are hidden and
    /// disabled; pages of devices without a side stay. Leaving the page fails while the chosen sides hold no
    /// inlet or no column of the instrument.
    /// </summary>
    public class FluidicSetupPage : UserControl, IInitPage
    {
        private readonly MelraRexPlugIn m_PlugIn;
        private readonly CheckBox[] m_SideBoxes;
        private readonly PictureBox m_ErrorIcon;
        private readonly Label m_ErrorLabel;
        private IPage m_Page;
        private bool m_SidesKnown;

        public FluidicSetupPage(MelraRexPlugIn plugIn)
        {
            m_PlugIn = plugIn;
            m_SideBoxes = new[] { new CheckBox(), new CheckBox() };
            for (int i = 0; i < m_SideBoxes.Length; i++)
            {
                m_SideBoxes[i].Location = new Point(12, 12 + 30 * i);
                m_SideBoxes[i].AutoSize = true;
                m_SideBoxes[i].Text = ((MelraRexPlugIn.UsedColumnSide)i).ToString();
                m_SideBoxes[i].CheckedChanged += SideChanged;
            }
            m_ErrorIcon = new PictureBox { Location = new Point(12, 80), Size = new Size(16, 16), SizeMode = PictureBoxSizeMode.StretchImage, Visible = false };
            m_ErrorLabel = new Label { Location = new Point(34, 80), AutoSize = true };
            Controls.AddRange(m_SideBoxes);
            Controls.Add(m_ErrorIcon);
            Controls.Add(m_ErrorLabel);
        }

        public void Initialize(IPage page, IEditMethod editMethod)
        {
            m_Page = page;
            page.Component.PageEnterEvent += Component_PageEnterEvent;
            page.Component.PageValidationEvent += Component_PageValidationEvent;
        }

        /// <summary>
        /// The side(s) in use: null while no side is chosen.
        /// </summary>
        internal MelraRexPlugIn.UsedColumnSide? UsedSide
        {
            get
            {
                if (m_SideBoxes[0].Checked && m_SideBoxes[1].Checked)
                    return MelraRexPlugIn.UsedColumnSide.Both;
                if (m_SideBoxes[0].Checked)
                    return MelraRexPlugIn.UsedColumnSide.Inlet_1;
                if (m_SideBoxes[1].Checked)
                    return MelraRexPlugIn.UsedColumnSide.Inlet_2;
                return null;
            }
        }

        private IEnumerable<IGcPage> Pages<T>()
        {
            return m_PlugIn.GetPages<T>() ?? new List<IGcPage>();
        }

        /// <summary>
        /// Names the devices of each side beside its check box and, on the first visit, checks the sides whose
        /// devices the method uses (all sides when it uses none).
        /// </summary>
        private void Component_PageEnterEvent(object sender, PageEnterArgs e)
        {
            if (m_SidesKnown)
                return;
            var used = new bool[m_SideBoxes.Length];
            for (int i = 0; i < m_SideBoxes.Length; i++)
            {
                var pages = Pages<IGcPage>().Where(p => p.GcSide == i + 1).ToList();
                m_SideBoxes[i].Text = ((MelraRexPlugIn.UsedColumnSide)i) + " (" + string.Join(", ", pages.Select(p => p.DeviceName).Distinct()) + ")";
                m_SideBoxes[i].Visible = pages.Count > 0;
                used[i] = pages.Any(p => AdvancedControlsHelper.CheckMethodForSymbolStepsOfDevice(p.Device, m_Page.Component.EditMethod));
            }
            if (!used.Any(u => u))
                used = m_SideBoxes.Select(b => b.Visible).ToArray();
            // The boxes are checked while the sides are still unknown, so the pages change once, for the whole
            // choice: one box after the other would hide the other side's pages and drop their steps meanwhile.
            for (int i = 0; i < m_SideBoxes.Length; i++)
                m_SideBoxes[i].Checked = used[i];
            m_SidesKnown = true;
            ApplySide();
        }

        private void SideChanged(object sender, EventArgs e)
        {
            if (m_SidesKnown)
                ApplySide();
        }

        private bool IsOnUsedSide(IGcPage page)
        {
            var side = UsedSide;
            if (page.GcSide == null || side == MelraRexPlugIn.UsedColumnSide.Both)
                return true;
            return side != null && page.GcSide == (int)side.Value + 1;
        }

        /// <summary>
        /// Shows the pages of the chosen side(s) and hides the others; then shows why the choice is not complete.
        /// </summary>
        private void ApplySide()
        {
            foreach (var page in Pages<IGcPage>().Where(p => p.GcSide != null))
                page.ShowPageInWizard = IsOnUsedSide(page);
            ShowError(GetError());
        }

        /// <summary>
        /// The message why the chosen sides are not enough, null when they are (no side needs choosing when no
        /// device has a side).
        /// </summary>
        internal string GetError()
        {
            var inlets = Pages<MasterInletPage>().ToList();
            if ((UsedSide == null && Pages<IGcPage>().Any(p => p.GcSide != null)) || (inlets.Count > 0 && !inlets.Any(IsOnUsedSide)))
                return Resources.FluidicPage_ErrSelectInlet;
            var columns = Pages<ColumnPage>().ToList();
            if (columns.Count > 0 && !columns.Any(IsOnUsedSide))
                return Resources.FluidicPage_ErrSelectColumn;
            return null;
        }

        private void ShowError(string error)
        {
            m_ErrorLabel.Text = error ?? string.Empty;
            if (error != null && m_ErrorIcon.Image == null)
                m_ErrorIcon.Image = Resources.exclamation.ToBitmap();
            m_ErrorIcon.Visible = error != null;
        }

        private void Component_PageValidationEvent(object sender, PageValidationArgs e)
        {
            var error = GetError();
            ShowError(error);
            if (error != null)
                e.Fail(error);
        }
    }
}
