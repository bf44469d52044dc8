using System;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components
{
    /// <summary>
    /// Represents a component for the modelling of pump gradients.
    /// </summary>
    public partial class PumpGradientComponent : UserControl
    {
        IEditMethod m_EditMethod;
        IEditorComponent m_Component;
        /// <summary>
        /// True when the equilibration stage existed at the last page enter. Only in that case does
        /// removing the stage ask for confirmation.
        /// </summary>
        bool m_InitiallyFoundEqStage;

        /// <summary>
        /// Creates an instance of the <see cref="PumpGradientComponent"/> class.
        /// </summary>
        public PumpGradientComponent()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Initializes this component.
        /// </summary>
        /// <param name="pumpDescription">Pump description to fill in with gradient data.</param>
        /// <param name="parentComponent">Parent component of type <see cref="IEditorComponent"/> to which the pump gradient component is added.</param>
        /// <exception cref="ArgumentNullException">Thrown when either <paramref name="pumpDescription"/> or <paramref name="parentComponent"/> is null.</exception>
        public void Initialize(IPumpDescription pumpDescription, IEditorComponent parentComponent)
        {
            if (pumpDescription == null)
                throw new ArgumentNullException("pumpDescription");
            if (parentComponent == null)
                throw new ArgumentNullException("parentComponent");
            m_EditMethod = parentComponent.EditMethod;
            // Creates the pump component and adds it as a child of the parent. Initialize is meant
            // to run once, since a second call would add another child and subscribe the handlers
            // again.
            m_Component = parentComponent.CreateComponent(pumpDescription.DeviceSymbol);
            parentComponent.Children.Add(m_Component);
            // Entering the page re-reads the stage state and refreshes the grid, so the editor
            // follows the method each time the page is shown.
            m_Component.PageEnterEvent += new EventHandler<PageEnterArgs>(Component_PageEnterEvent);

            // The grid must be initialized before UpdateButtons reads CanDeleteRows and
            // CanInsertRow.
            m_Grid.Init(m_Component, pumpDescription);
            m_GradientPlotControl.CreatePlot(pumpDescription.CreateGradientPlot());

            // Sets the initial button states directly, so the buttons are correct even before
            // either change event fires.
            this.UpdateButtons(this, EventArgs.Empty);
            m_Grid.CanDeleteRowsChanged += UpdateButtons;
            m_Grid.CanInsertRowChanged += UpdateButtons;
        }

        //adjust grid size depending on the visibility of the add/remove eq stage button
        //the design time size must be minimal when the button is hidden but may grow to fill 
        //the free space if the button is visible.
        //if the form works properly then it would suffice to set its size.
        //but most components don't have the 'correct' form size, so we need this little hack.
        internal void UpdateGridSize() {
            // If the button is visible, the grid keeps the bottom margin measured at load. If it
            // is hidden, the grid extends down to where the button ended. Example: with Bottom
            // 400, button Bottom 380 and grid Top 50, hiding the button gives distanceBottom 20
            // and Height 330.
            int distanceBottom = m_ButtonAddRemoveEqVisible ? m_OrigGridMargin : this.Bottom - m_ButtonAddRemoveEqStage.Bottom;
            // yes Height is not corresponding to documentation, but it brings out the desired effect.
            m_Grid.Height =  this.Bottom - distanceBottom - m_Grid.Top;
        }


        #region public properties
        /// <summary>
        /// Gets or sets a value that indicates whether to create default gradient
        /// if no gradient is found.
        /// </summary>
        /// <remarks>
        /// If this property is true, the gradient grid is filled with a two time steps.
        /// The values are defined by <see cref="IPumpDescription.GetDefaultGradient()"/>.
        /// </remarks>
        #region browser attributes
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        #endregion
        public bool CreateDefaultGradient
        {
            get
            {
                return m_Grid.CreateDefaultGradient;
            }
            set
            {
                m_Grid.CreateDefaultGradient = value;
            }
        }

        /// <summary>
        /// Gets or sets a value that indicates whether the default gradient 
        /// includes a equilibration step.
        /// </summary>
        /// <remarks>
        /// If this property is true, a default gradient is created with an equilibration step.
        /// The default gradient values are defined by <see cref="IPumpDescription.GetDefaultGradient()"/>.
        /// </remarks>
        #region browser attributes
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        #endregion
        public bool DefaultGradientHasEquilibrationStep {
            get { return m_Grid.DefaultGradientHasEquilibrationStep; }
            set { m_Grid.DefaultGradientHasEquilibrationStep = value; }
        }

        bool m_ButtonAddRemoveEqVisible = true;
        /// <summary>
        /// Gets or sets a value that indicates whether to add/remove the equilibration stage.
        /// </summary>
        #region browser attributes
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        #endregion
        public bool CanAddRemoveEquilibrationStage {
            get { return m_ButtonAddRemoveEqVisible; }
            set {
                // Acts only on a real change, so assigning the same value does not resize the
                // grid.
                if (value != m_ButtonAddRemoveEqVisible) {
                    m_ButtonAddRemoveEqVisible = value;
                    m_ButtonAddRemoveEqStage.Visible = value;
                    UpdateGridSize();
                }
            }
        }

        /// <summary>
        /// Gets or sets a value that indicates whether a value can be 
        /// typed in a gradient data grid cell which is empty now.
        /// </summary>
        #region browser attributes
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        #endregion
        public bool AllowEmptyGradientCells
        {
            get
            {
                return m_Grid.AllowEmptyGradientCells;
            }
            set
            {
                m_Grid.AllowEmptyGradientCells = value;
            }
        }
        #endregion

        #region handlers
        void UpdateButtons(object sender, EventArgs e)
        {
            m_ButtonDeleteRows.Enabled = m_Grid.CanDeleteRows;
            m_ButtonInsertRow.Enabled = m_Grid.CanInsertRow;
        }
        #endregion

        void Component_PageEnterEvent(object sender, PageEnterArgs e)
        {
            // Passing false looks the stage up without creating it, so entering the page never
            // adds an equilibration stage.
            ITimeStep step = m_EditMethod.Stages.GetFirstTimeStepOfStage(SeparationMethodStage.Equilibration, false);
            // Captured on every page enter. A stage added with the button after this counts as not
            // initially found, so removing it again asks no question.
            m_InitiallyFoundEqStage = step != null;
            m_ButtonAddRemoveEqStage.Text = m_InitiallyFoundEqStage ? Properties.Resources.ButtonTextRemoveEqStage : Properties.Resources.ButtonTextAddEqStage;

            //when the page is entered in physical LC mode 
            //then the wash stage and the waste stage are created if they don't exist yet.
            if (m_EditMethod.Mode == EditMode.LCPhysical) {
                m_EditMethod.Stages.GetFirstTimeStepOfStage(SeparationMethodStage.Wash, true);
                m_EditMethod.Stages.GetFirstTimeStepOfStage(SeparationMethodStage.Waste, true);
            }
            //calling this method causes the creation of a default gradient if specified in pump description.
            m_Grid.UpdateGrid();
        }

        private void ButtonAddRemoveEqStage_Click(object sender, EventArgs e) {
            // Decides from the current method state, not from the button text.
            if (m_EditMethod.Stages.GetStage(SeparationMethodStage.Equilibration, false) == null)
                AddEqStage();
            else
                RemoveEqStage();
        }

        private void AddEqStage() {
            m_EditMethod.Stages.GetStage(SeparationMethodStage.Equilibration, true);
            m_Grid.UpdateGrid();
            m_ButtonAddRemoveEqStage.Text = Properties.Resources.ButtonTextRemoveEqStage;
        }

        private void RemoveEqStage() {
            // Asks only when the stage existed at page enter. Any answer other than Yes leaves the
            // stage in place.
            if (m_InitiallyFoundEqStage && MessageBox.Show(this, GetRemoveEqStageMessage(), System.Windows.Forms.Application.ProductName, MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                return;

            // Cleared so that a later add and remove during the same page visit skips the
            // confirmation.
            m_InitiallyFoundEqStage = false;
            m_EditMethod.Stages.RemoveStage(SeparationMethodStage.Equilibration);
            m_Grid.UpdateGrid();
            m_ButtonAddRemoveEqStage.Text = Properties.Resources.ButtonTextAddEqStage;
        }

        private string GetRemoveEqStageMessage() {
            // The query is evaluated twice, once by Any and once by the loop.
            var devs = m_EditMethod.GetDevicesOfEquilibrationSteps();
            if (devs.Any()) {
                StringBuilder sb = new StringBuilder();
                // The leading line break separates the device list from the surrounding text. Each
                // device then goes on its own line, prefixed with "- ".
                sb.AppendLine();
                foreach (IDevice dev in devs) {
                    sb.AppendLine($"- {dev.Name}");
                }
                return string.Format(Properties.Resources.ConfirmRemoveEqStageExt, sb.ToString());
            }
            else
                return Properties.Resources.ConfirmRemoveEqStage;
        }

        private void ButtonInsertRow_Click(object sender, EventArgs e)
        {
            m_Grid.InsertRow();
        }

        private void ButtonDeleteRows_Click(object sender, EventArgs e)
        {
            m_Grid.DeleteRows();
        }

        int m_OrigGridMargin = 0;
        private void PumpGradientComponent_Load(object sender, EventArgs e) {
            // In design mode the margin stays 0. At run time it is measured from the layout as
            // loaded.
            if (DesignModeHelper.IsDesignMode(this))
                m_OrigGridMargin = 0;
            else
                EvalGridMargin();
        }

        private void EvalGridMargin() {
            // The distance from the control's bottom to the grid's bottom. UpdateGridSize uses it
            // while the button is visible.
            m_OrigGridMargin = this.Bottom - m_Grid.Bottom;
        }
    }
}
