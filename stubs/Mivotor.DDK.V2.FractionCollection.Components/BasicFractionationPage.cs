// Stand-in for the host SDK's fraction collection component library: the basic fractionation page. Its check box
// "Collect fractions" switches the fraction collection pages of the context on or off (a page switched off has
// its steps taken out of the method). Without a context (no fraction collection sub-device) the box is disabled.
using System;
using System.Drawing;
using System.Windows.Forms;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;

namespace Mivotor.DDK.V2.FractionCollection.Components
{
    public partial class BasicFractionationPage : UserControl, IInitPage
    {
        private readonly FractionCollectionContext m_Context;
        private readonly CheckBox m_CheckBoxCollect = new CheckBox();

        public BasicFractionationPage(FractionCollectionContext context)
        {
            m_Context = context;
            Size = new Size(420, 120);
            m_CheckBoxCollect.Name = "m_CheckBoxCollect";
            m_CheckBoxCollect.Text = "Collect fractions";
            m_CheckBoxCollect.Location = new Point(12, 12);
            m_CheckBoxCollect.Size = new Size(300, 24);
            m_CheckBoxCollect.Checked = context != null;
            m_CheckBoxCollect.Enabled = context != null;
            m_CheckBoxCollect.CheckedChanged += OnCollectCheckedChanged;
            Controls.Add(m_CheckBoxCollect);
        }

        public void Initialize(IPage page, IEditMethod editMethod)
        {
        }

        private void OnCollectCheckedChanged(object sender, EventArgs e)
        {
            foreach (var page in m_Context.Pages)
            {
                page.Enabled = m_CheckBoxCollect.Checked;
                page.Component.Enabled = m_CheckBoxCollect.Checked;
            }
        }
    }
}
