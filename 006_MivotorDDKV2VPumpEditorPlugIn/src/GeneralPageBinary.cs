/*
 * Provides the general settings page used for high-pressure-gradient pumps: an embedded common
 * pump general page plus a panel with solvent selector combo boxes and an optional SmartStroke
 * check box. Initialize adapts that panel to the device's symbols and hooks the selectors'
 * connection events. While a selector is connected, the page watches its symbol value and flags a
 * constraint error whenever the chosen solvent has no matching _Equate symbol on the device.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Mivotor.Chromeleon.DDK.V2.Symbols;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Extensions;
using Mivotor.Chromeleon.Help;

namespace Mivotor.DDK.V2.VPump.EditorPlugIn
{
	public class GeneralPageBinary : UserControl, IInitPage
	{
		/// <summary>
		/// Set by Initialize. SelectorPropertyChanged and the model properties read the device
		/// symbol through it, so Initialize must run first.
		/// </summary>
		private IPage m_Page;

		public GeneralPageBinary()
		{
			InitializeComponent();
		}

		#region IInitPage members

		/// <summary> Initialization method. </summary>
		/// <param name="page">        The page the initialization is for. </param>
		/// <param name="editMethod">  Editing method. </param>
		public void Initialize(IPage page, IEditMethod editMethod)
		{
			m_Page = page;
			(page as IPageHelpSupport).TopicId = HelpTopicId.Pump_Gen;
			bool hasSelector = false;
			var pumpDevice = m_Page.Component.Symbol as IDevice;
			if (pumpDevice != null)
			{
				// Selector B is shown and wired only when the device has a %B_Selector symbol;
				// selector A is always wired.
				hasSelector = pumpDevice.Child("%B_Selector") != null;
			}
			m_LabelSelectorB.Visible = hasSelector;
			m_ComboBoxSelectorB.Visible = hasSelector;

			m_ComboBoxSelectorA.Controller.PropertyStepConnected += SelectorPropertyStepConnected;
			m_ComboBoxSelectorA.Controller.PropertyStepDisconnecting += SelectorPropertyStepDisconnecting;
			if (hasSelector)
			{
				m_ComboBoxSelectorB.Controller.PropertyStepConnected += SelectorPropertyStepConnected;
				m_ComboBoxSelectorB.Controller.PropertyStepDisconnecting += SelectorPropertyStepDisconnecting;
			}
			int nNumberOfEluents = GetNumberOfEluentFields();
			// The height runs down to the bottom of selector A, adds a 5-pixel gap, then one row
			// pitch (B.Bottom minus A.Bottom) per extra eluent, plus the SmartStroke row when
			// supported. With A.Bottom 30, B.Bottom 57 and four eluents, that gives 30 + 5 + 27 ×
			// 3 = 116 before the SmartStroke part. The width is unchanged.
			m_panInitialSelection.Size = new System.Drawing.Size(m_panInitialSelection.Width,
				m_ComboBoxSelectorA.Bottom + 5 + (m_ComboBoxSelectorB.Bottom - m_ComboBoxSelectorA.Bottom) * (nNumberOfEluents - 1) + (this.SupportsSmartStroke ? 5 + this.m_CheckBoxSmartStroke.Height + this.m_separatorLineSmartStroke.Height : 0));
			// Both the separator and the check box stay hidden and disabled unless
			// SupportsSmartStroke holds.
			this.m_separatorLineSmartStroke.Visible = this.SupportsSmartStroke;
			this.m_separatorLineSmartStroke.Enabled = this.SupportsSmartStroke;
			this.m_CheckBoxSmartStroke.Visible = this.SupportsSmartStroke;
			this.m_CheckBoxSmartStroke.Enabled = this.SupportsSmartStroke;
		}

		#endregion

		/// <summary>
		/// Forwarded to the embedded common page, which owns the eluent name fields; FlowUnit hands
		/// this method to the system-solution support.
		/// </summary>
		public IEnumerable<PropertyStepTextController> GetEluentNameControllers()
		{
			return this.m_CommonGeneralPage.GetEluentNameControllers();
		}

		/// <summary> Selector property step connected. </summary>
		/// <param name="sender">	   Source of the event. </param>
		/// <param name="eventArgs">   Event information. </param>
		private void SelectorPropertyStepConnected(object sender, EventArgs eventArgs)
		{
			// Only combo box controllers are handled. The handler subscribes to the connected
			// symbol value, so SelectorPropertyChanged sees each new selection.
			var controller = sender as PropertyStepComboBoxController;
			if (controller == null)
			{
				return;
			}
			(controller.SymbolValue as INotifyPropertyChanged).PropertyChanged += SelectorPropertyChanged;
		}

		/// <summary> Selector property step disconnecting. </summary>
		/// <param name="sender">	   Source of the event. </param>
		/// <param name="eventArgs">   Event information. </param>
		private void SelectorPropertyStepDisconnecting(object sender, EventArgs eventArgs)
		{
			// Undoes the subscription made on connect, so a disconnected value stops reporting
			// changes to this page.
			var controller = sender as PropertyStepComboBoxController;
			if (controller == null)
			{
				return;
			}

			(controller.SymbolValue as INotifyPropertyChanged).PropertyChanged -= SelectorPropertyChanged;
		}

		/// <summary> Selector property changed. </summary>
		/// <param name="sender">					 Source of the event.</param>
		/// <param name="propertyChangedEventArgs">  Property changed event information. </param>
		private void SelectorPropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
		{
			var numericSymbolValue = sender as INumericSymbolValue;
			if (numericSymbolValue == null || numericSymbolValue.Value == null)
			{
				return;
			}


			bool equateNotFound = false;
			// Maps the numeric selection to its named discrete value. For example, a discrete
			// value named X requires the device to have a child X_Equate. If there is no discrete
			// value or no such child, the solvent counts as not configured.
			var dvalue = (numericSymbolValue.Symbol as INumericProperty).DataType.DiscreteValues.Find(numericSymbolValue.Value.Value);
			if (dvalue == null)
			{
				equateNotFound = true;
			}
			else
			{
				if (m_Page.Component.Symbol.Child(dvalue.Name + "_Equate") == null)
				{
					equateNotFound = true;
				}
			}
			// Set constraint error if the selected Solvent did not configured.
			if (equateNotFound)
			{
				(numericSymbolValue as ISupportConstraintError).ConstraintError.SetError(Properties.Resources.SolventNotConfigured);
			}
			else
			{
				(numericSymbolValue as ISupportConstraintError).ConstraintError.ResetError();
			}
		}

		/// <summary> Gets the number of eluent fields. </summary>
		/// <returns> The number of eluent fields. </returns>
		private int GetNumberOfEluentFields()
		{
			return 4;
		}

		private bool IsHorizonPump
		{
			get
			{
				// True only when the device's ModelNo string property compares equal to one fixed
				// model number.
				return (((IDevice)m_Page.Component.Symbol).Child("ModelNo") as IStringProperty).Value.CompareTo("VH-P10-A") == 0;
			}
		}

		private bool SupportsSmartStroke
		{
			get
			{
				var smartStroke = ((IDevice)m_Page.Component.Symbol).Child("SmartStroke");
				// SmartStroke needs both that model and a SmartStroke symbol on the device.
				return this.IsHorizonPump && smartStroke != null;
			}
		}

		#region Component Designer generated code

		private System.ComponentModel.IContainer components = null;
		private Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PumpGeneralPage m_CommonGeneralPage;
		private System.Windows.Forms.Panel m_panInitialSelection;
		private System.Windows.Forms.Label m_LabelSelectorB;
		private System.Windows.Forms.Label m_LabelSelectorA;
		private SeparatorLine m_SeparatorLineSelector;
		private PropertyStepComboBox m_ComboBoxSelectorB;
		private PropertyStepComboBox m_ComboBoxSelectorA;
		private PropertyStepCheckBox m_CheckBoxSmartStroke;
		private SeparatorLine m_separatorLineSmartStroke;

		/// <summary> Clean up any resources being used. </summary>
		/// <param name="disposing"> true if managed resources should be disposed; otherwise, false. </param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary> Required method for Designer support. </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GeneralPageBinary));
			this.m_CommonGeneralPage = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PumpGeneralPage();
			this.m_panInitialSelection = new System.Windows.Forms.Panel();
			this.m_ComboBoxSelectorB = new PropertyStepComboBox();
			this.m_ComboBoxSelectorA = new PropertyStepComboBox();
			this.m_LabelSelectorB = new System.Windows.Forms.Label();
			this.m_LabelSelectorA = new System.Windows.Forms.Label();
			this.m_SeparatorLineSelector = new SeparatorLine();
			this.m_CheckBoxSmartStroke = new PropertyStepCheckBox();
			this.m_separatorLineSmartStroke = new SeparatorLine();
			this.m_panInitialSelection.SuspendLayout();
			this.SuspendLayout();
			// 
			// m_CommonGeneralPage
			// 
			this.m_CommonGeneralPage.BackColor = System.Drawing.SystemColors.Control;
			resources.ApplyResources(this.m_CommonGeneralPage, "m_CommonGeneralPage");
			this.m_CommonGeneralPage.Name = "m_CommonGeneralPage";
			// 
			// m_panInitialSelection
			// 
			resources.ApplyResources(this.m_panInitialSelection, "m_panInitialSelection");
			this.m_panInitialSelection.Controls.Add(this.m_CheckBoxSmartStroke);
			this.m_panInitialSelection.Controls.Add(this.m_separatorLineSmartStroke);
			this.m_panInitialSelection.Controls.Add(this.m_ComboBoxSelectorB);
			this.m_panInitialSelection.Controls.Add(this.m_ComboBoxSelectorA);
			this.m_panInitialSelection.Controls.Add(this.m_LabelSelectorB);
			this.m_panInitialSelection.Controls.Add(this.m_LabelSelectorA);
			this.m_panInitialSelection.Controls.Add(this.m_SeparatorLineSelector);
			this.m_panInitialSelection.Name = "m_panInitialSelection";
			// 
			// m_ComboBoxSelectorB
			// 
			this.m_ComboBoxSelectorB.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.m_ComboBoxSelectorB.FormattingEnabled = true;
			resources.ApplyResources(this.m_ComboBoxSelectorB, "m_ComboBoxSelectorB");
			this.m_ComboBoxSelectorB.Name = "m_ComboBoxSelectorB";
			this.m_ComboBoxSelectorB.SymbolPath = "%B_Selector";
			// 
			// m_ComboBoxSelectorA
			// 
			this.m_ComboBoxSelectorA.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.m_ComboBoxSelectorA.FormattingEnabled = true;
			resources.ApplyResources(this.m_ComboBoxSelectorA, "m_ComboBoxSelectorA");
			this.m_ComboBoxSelectorA.Name = "m_ComboBoxSelectorA";
			this.m_ComboBoxSelectorA.SymbolPath = "%A_Selector";
			// 
			// m_LabelSelectorB
			// 
			resources.ApplyResources(this.m_LabelSelectorB, "m_LabelSelectorB");
			this.m_LabelSelectorB.Name = "m_LabelSelectorB";
			// 
			// m_LabelSelectorA
			// 
			resources.ApplyResources(this.m_LabelSelectorA, "m_LabelSelectorA");
			this.m_LabelSelectorA.Name = "m_LabelSelectorA";
			// 
			// m_SeparatorLineSelector
			// 
			this.m_SeparatorLineSelector.BackColor = System.Drawing.Color.Transparent;
			this.m_SeparatorLineSelector.ForeColor = System.Drawing.SystemColors.Desktop;
			this.m_SeparatorLineSelector.LineColor = System.Drawing.Color.Gray;
			resources.ApplyResources(this.m_SeparatorLineSelector, "m_SeparatorLineSelector");
			this.m_SeparatorLineSelector.Name = "m_SeparatorLineSelector";
			this.m_SeparatorLineSelector.TabStop = false;
			// 
			// m_CheckBoxSmartStroke
			// 
			resources.ApplyResources(this.m_CheckBoxSmartStroke, "m_CheckBoxSmartStroke");
			this.m_CheckBoxSmartStroke.Name = "m_CheckBoxSmartStroke";
			this.m_CheckBoxSmartStroke.SymbolPath = "SmartStroke";
			this.m_CheckBoxSmartStroke.UseVisualStyleBackColor = true;
			// 
			// m_separatorLineSmartStroke
			// 
			this.m_separatorLineSmartStroke.BackColor = System.Drawing.Color.Transparent;
			this.m_separatorLineSmartStroke.ForeColor = System.Drawing.SystemColors.Desktop;
			this.m_separatorLineSmartStroke.LineColor = System.Drawing.Color.Gray;
			resources.ApplyResources(this.m_separatorLineSmartStroke, "m_separatorLineSmartStroke");
			this.m_separatorLineSmartStroke.Name = "m_separatorLineSmartStroke";
			this.m_separatorLineSmartStroke.TabStop = false;
			// 
			// GeneralPageBinary
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.m_panInitialSelection);
			this.Controls.Add(this.m_CommonGeneralPage);
			this.Name = "GeneralPageBinary";
			this.m_panInitialSelection.ResumeLayout(false);
			this.m_panInitialSelection.PerformLayout();
			this.ResumeLayout(false);
		}

		#endregion
	}
}
