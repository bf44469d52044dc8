// Stand-in for the host SDK's fraction collection component library: the page with the settings of the fraction
// collection sub-device. One text box per numeric property; a value typed there is written as a property step
// into the initial conditions when the page is left or the wizard finishes, and read back from there on enter.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;

namespace Mivotor.DDK.V2.FractionCollection.Components
{
    public partial class FractionCollectionPage : UserControl, IInitPage
    {
        private readonly FractionCollectionContext m_Context;
        private readonly Dictionary<INumericProperty, TextBox> m_Boxes = new Dictionary<INumericProperty, TextBox>();
        private IPage m_Page;
        private IEditMethod m_EditMethod;

        public FractionCollectionPage(FractionCollectionContext context)
        {
            m_Context = context;
            AutoScroll = true;
            Size = new Size(420, 300);
        }

        public void Initialize(IPage page, IEditMethod editMethod)
        {
            m_Page = page;
            m_EditMethod = editMethod;
            int y = 12;
            foreach (var property in m_Context.FractionCollector.Children.OfType<INumericProperty>())
            {
                Controls.Add(new Label { Text = property.Name, Location = new Point(12, y + 3), Size = new Size(180, 20) });
                var box = new TextBox { Name = property.Name, Location = new Point(200, y), Size = new Size(120, 20) };
                Controls.Add(box);
                m_Boxes.Add(property, box);
                y += 28;
            }
            page.Component.PageEnterEvent += OnPageEnter;
            page.Component.PageLeaveEvent += (sender, e) => WriteSteps();
            page.Component.WizardFinishEvent += (sender, e) => WriteSteps();
        }

        private void OnPageEnter(object sender, PageEnterArgs e)
        {
            foreach (var pair in m_Boxes)
            {
                var step = FindStep(pair.Key);
                if (step != null)
                {
                    pair.Value.Text = step.ValueExpression.Text;
                }
            }
        }

        /// <summary>Writes (or rewrites) a step for every box that holds text; a box left empty writes nothing.</summary>
        internal void WriteSteps()
        {
            if (!m_Page.Component.Enabled)
            {
                return;
            }
            foreach (var pair in m_Boxes)
            {
                string text = pair.Value.Text.Trim();
                if (text.Length == 0)
                {
                    continue;
                }
                var step = FindStep(pair.Key);
                if (step == null)
                {
                    step = (IPropertyStep)m_Page.Component.CreateStep(pair.Key);
                    m_EditMethod.Stages.GetFirstTimeStepOfStage(SeparationMethodStage.InitialConditions, true).SymbolSteps.Add(step);
                }
                step.ValueExpression.Parse(text);
            }
        }

        private IPropertyStep FindStep(INumericProperty property)
        {
            var timeStep = m_EditMethod.Stages.GetFirstTimeStepOfStage(SeparationMethodStage.InitialConditions, false);
            return timeStep == null ? null : timeStep.SymbolSteps.OfType<IPropertyStep>().FirstOrDefault(s => s.Symbol == property);
        }
    }
}
