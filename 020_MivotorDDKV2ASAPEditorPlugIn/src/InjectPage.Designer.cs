using System;
using System.Windows.Forms;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components;

namespace Mivotor.DDK.V2.ASAP.EditorPlugIn
{
    partial class InjectPage
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(InjectPage));
            SeparatorLine separatorPumpConnection = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.SeparatorLine();
            this.m_LabelInjectMode = new System.Windows.Forms.Label();
            this.m_LabelCapOverfill = new System.Windows.Forms.Label();
            this.m_LabelFlushVolume = new System.Windows.Forms.Label();
            this.m_LabelFlushVolume2 = new System.Windows.Forms.Label();
            this.m_LabelLoopOverfill = new System.Windows.Forms.Label();
            this.m_GroupBoxValvePosition = new System.Windows.Forms.GroupBox();
            this.m_RadioButtonPositionTwo = new System.Windows.Forms.RadioButton();
            this.m_RadioButtonPositionOne = new System.Windows.Forms.RadioButton();
            this.m_LableMaxDeviation = new System.Windows.Forms.Label();
            this.m_LabelTemperature = new System.Windows.Forms.Label();
            this.m_CheckBoxWaitTemperature = new System.Windows.Forms.CheckBox();
            this.m_LabelCutVolume = new System.Windows.Forms.Label();
            this.m_CheckBoxOverlap = new System.Windows.Forms.CheckBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.m_ButtonAccept = new System.Windows.Forms.Button();
            this.m_TextBoxRecFlushVolume = new System.Windows.Forms.TextBox();
            this.m_TextBoxRecFlushVolume2 = new System.Windows.Forms.TextBox();
            this.m_TextBoxRecLoopOverfill = new System.Windows.Forms.TextBox();
            this.m_TextBoxRecCapOverfill = new System.Windows.Forms.TextBox();
            this.m_TextBoxRecCutVolume = new System.Windows.Forms.TextBox();
            this.m_PropertyRangeLabelCutVolume = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyRangeLabel();
            this.m_PropertyStepTextBoxCutVolume = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepTextBox();
            this.m_PropertyStepCheckBoxTempCtrl = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepCheckBox();
            this.m_PropertyRangeLabelReadyTempDelta = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyRangeLabel();
            this.m_PropertyRangeLabelNominalTemperature = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyRangeLabel();
            this.m_PropertyStepTextBoxNominalTemperature = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepTextBox();
            this.m_PropertyStepMaxDeviation = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepTextBox();
            this.m_PropertyRangeLabelCycleTime = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyRangeLabel();
            this.m_PropertyStepTextBoxCycleTime = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepTextBox();
            this.separatorLine3 = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.SeparatorLine();
            this.m_PropertyRangeLabelLoopOverfill = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyRangeLabel();
            this.m_PropertyRangeLabelFlushVolume2 = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyRangeLabel();
            this.m_PropertyRangeLabelFlushVolume = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyRangeLabel();
            this.m_PropertyRangeLabelCapOverfill = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyRangeLabel();
            this.m_PropertyStepTextBoxLoopOverfill = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepTextBox();
            this.m_PropertyStepTextBoxFlushVolume2 = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepTextBox();
            this.m_PropertyStepTextBoxFlushVolume = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepTextBox();
            this.m_PropertyStepTextBoxCapOverfill = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepTextBox();
            this.separatorLine1 = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.SeparatorLine();
            this.m_ComboBoxInjectMode = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.m_CheckBoxReagentFlush = new System.Windows.Forms.CheckBox();
            this.m_LabelVolume = new System.Windows.Forms.Label();
            this.m_LabelDestination = new System.Windows.Forms.Label();
            this.m_PropertyRangeLabelVolume = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyRangeLabel();
            this.m_PropertyStepVolume = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepTextBox();
            this.m_PropertyStepComboBoxSource = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepComboBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.m_GroupBoxValvePosition.SuspendLayout();
            this.SuspendLayout();
            // 
            // separatorPumpConnection
            // 
            separatorPumpConnection.BackColor = System.Drawing.Color.Transparent;
            separatorPumpConnection.LineColor = System.Drawing.Color.LightGray;
            resources.ApplyResources(separatorPumpConnection, "separatorPumpConnection");
            separatorPumpConnection.Name = "separatorPumpConnection";
            separatorPumpConnection.TabStop = false;
            // 
            // m_LabelInjectMode
            // 
            resources.ApplyResources(this.m_LabelInjectMode, "m_LabelInjectMode");
            this.m_LabelInjectMode.Name = "m_LabelInjectMode";
            // 
            // m_LabelCapOverfill
            // 
            resources.ApplyResources(this.m_LabelCapOverfill, "m_LabelCapOverfill");
            this.m_LabelCapOverfill.Name = "m_LabelCapOverfill";
            // 
            // m_LabelFlushVolume
            // 
            resources.ApplyResources(this.m_LabelFlushVolume, "m_LabelFlushVolume");
            this.m_LabelFlushVolume.Name = "m_LabelFlushVolume";
            // 
            // m_LabelFlushVolume2
            // 
            resources.ApplyResources(this.m_LabelFlushVolume2, "m_LabelFlushVolume2");
            this.m_LabelFlushVolume2.Name = "m_LabelFlushVolume2";
            // 
            // m_LabelLoopOverfill
            // 
            resources.ApplyResources(this.m_LabelLoopOverfill, "m_LabelLoopOverfill");
            this.m_LabelLoopOverfill.Name = "m_LabelLoopOverfill";
            // 
            // m_GroupBoxValvePosition
            // 
            this.m_GroupBoxValvePosition.Controls.Add(this.m_RadioButtonPositionTwo);
            this.m_GroupBoxValvePosition.Controls.Add(this.m_RadioButtonPositionOne);
            resources.ApplyResources(this.m_GroupBoxValvePosition, "m_GroupBoxValvePosition");
            this.m_GroupBoxValvePosition.Name = "m_GroupBoxValvePosition";
            this.m_GroupBoxValvePosition.TabStop = false;
            // 
            // m_RadioButtonPositionTwo
            // 
            resources.ApplyResources(this.m_RadioButtonPositionTwo, "m_RadioButtonPositionTwo");
            this.m_RadioButtonPositionTwo.Name = "m_RadioButtonPositionTwo";
            this.m_RadioButtonPositionTwo.TabStop = true;
            this.m_RadioButtonPositionTwo.UseVisualStyleBackColor = true;
            // 
            // m_RadioButtonPositionOne
            // 
            resources.ApplyResources(this.m_RadioButtonPositionOne, "m_RadioButtonPositionOne");
            this.m_RadioButtonPositionOne.Checked = true;
            this.m_RadioButtonPositionOne.Name = "m_RadioButtonPositionOne";
            this.m_RadioButtonPositionOne.TabStop = true;
            this.m_RadioButtonPositionOne.UseVisualStyleBackColor = true;
            // 
            // m_LableMaxDeviation
            // 
            resources.ApplyResources(this.m_LableMaxDeviation, "m_LableMaxDeviation");
            this.m_LableMaxDeviation.Name = "m_LableMaxDeviation";
            // 
            // m_LabelTemperature
            // 
            resources.ApplyResources(this.m_LabelTemperature, "m_LabelTemperature");
            this.m_LabelTemperature.Name = "m_LabelTemperature";
            // 
            // m_CheckBoxWaitTemperature
            // 
            resources.ApplyResources(this.m_CheckBoxWaitTemperature, "m_CheckBoxWaitTemperature");
            this.m_CheckBoxWaitTemperature.Name = "m_CheckBoxWaitTemperature";
            this.m_CheckBoxWaitTemperature.UseVisualStyleBackColor = true;
            this.m_CheckBoxWaitTemperature.CheckedChanged += new System.EventHandler(this.OnWaitTemperatureCheckedChanged);
            // 
            // m_LabelCutVolume
            // 
            resources.ApplyResources(this.m_LabelCutVolume, "m_LabelCutVolume");
            this.m_LabelCutVolume.Name = "m_LabelCutVolume";
            // 
            // m_CheckBoxOverlap
            // 
            resources.ApplyResources(this.m_CheckBoxOverlap, "m_CheckBoxOverlap");
            this.m_CheckBoxOverlap.Name = "m_CheckBoxOverlap";
            this.m_CheckBoxOverlap.UseVisualStyleBackColor = true;
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // m_ButtonAccept
            // 
            resources.ApplyResources(this.m_ButtonAccept, "m_ButtonAccept");
            this.m_ButtonAccept.Name = "m_ButtonAccept";
            this.m_ButtonAccept.UseVisualStyleBackColor = true;
            this.m_ButtonAccept.Click += new System.EventHandler(this.OnButtonAcceptClick);
            // 
            // m_TextBoxRecFlushVolume
            // 
            resources.ApplyResources(this.m_TextBoxRecFlushVolume, "m_TextBoxRecFlushVolume");
            this.m_TextBoxRecFlushVolume.Name = "m_TextBoxRecFlushVolume";
            this.m_TextBoxRecFlushVolume.ReadOnly = true;
            // 
            // m_TextBoxRecFlushVolume2
            // 
            resources.ApplyResources(this.m_TextBoxRecFlushVolume2, "m_TextBoxRecFlushVolume2");
            this.m_TextBoxRecFlushVolume2.Name = "m_TextBoxRecFlushVolume2";
            this.m_TextBoxRecFlushVolume2.ReadOnly = true;
            // 
            // m_TextBoxRecLoopOverfill
            // 
            resources.ApplyResources(this.m_TextBoxRecLoopOverfill, "m_TextBoxRecLoopOverfill");
            this.m_TextBoxRecLoopOverfill.Name = "m_TextBoxRecLoopOverfill";
            this.m_TextBoxRecLoopOverfill.ReadOnly = true;
            // 
            // m_TextBoxRecCapOverfill
            // 
            resources.ApplyResources(this.m_TextBoxRecCapOverfill, "m_TextBoxRecCapOverfill");
            this.m_TextBoxRecCapOverfill.Name = "m_TextBoxRecCapOverfill";
            this.m_TextBoxRecCapOverfill.ReadOnly = true;
            // 
            // m_TextBoxRecCutVolume
            // 
            resources.ApplyResources(this.m_TextBoxRecCutVolume, "m_TextBoxRecCutVolume");
            this.m_TextBoxRecCutVolume.Name = "m_TextBoxRecCutVolume";
            this.m_TextBoxRecCutVolume.ReadOnly = true;
            // 
            // m_PropertyRangeLabelCutVolume
            // 
            resources.ApplyResources(this.m_PropertyRangeLabelCutVolume, "m_PropertyRangeLabelCutVolume");
            this.m_PropertyRangeLabelCutVolume.Name = "m_PropertyRangeLabelCutVolume";
            this.m_PropertyRangeLabelCutVolume.SymbolPath = "PartialCutVolume";
            // 
            // m_PropertyStepTextBoxCutVolume
            // 
            resources.ApplyResources(this.m_PropertyStepTextBoxCutVolume, "m_PropertyStepTextBoxCutVolume");
            this.m_PropertyStepTextBoxCutVolume.Name = "m_PropertyStepTextBoxCutVolume";
            this.m_PropertyStepTextBoxCutVolume.SymbolPath = "PartialCutVolume";
            // 
            // m_PropertyStepCheckBoxTempCtrl
            // 
            resources.ApplyResources(this.m_PropertyStepCheckBoxTempCtrl, "m_PropertyStepCheckBoxTempCtrl");
            this.m_PropertyStepCheckBoxTempCtrl.Name = "m_PropertyStepCheckBoxTempCtrl";
            this.m_PropertyStepCheckBoxTempCtrl.SymbolPath = "TempCtrl";
            this.m_PropertyStepCheckBoxTempCtrl.UseVisualStyleBackColor = true;
            // 
            // m_PropertyRangeLabelReadyTempDelta
            // 
            resources.ApplyResources(this.m_PropertyRangeLabelReadyTempDelta, "m_PropertyRangeLabelReadyTempDelta");
            this.m_PropertyRangeLabelReadyTempDelta.Name = "m_PropertyRangeLabelReadyTempDelta";
            this.m_PropertyRangeLabelReadyTempDelta.SymbolPath = "ReadyTempDelta";
            // 
            // m_PropertyRangeLabelNominalTemperature
            // 
            resources.ApplyResources(this.m_PropertyRangeLabelNominalTemperature, "m_PropertyRangeLabelNominalTemperature");
            this.m_PropertyRangeLabelNominalTemperature.Name = "m_PropertyRangeLabelNominalTemperature";
            this.m_PropertyRangeLabelNominalTemperature.SymbolPath = "Temperature.Nominal";
            // 
            // m_PropertyStepTextBoxNominalTemperature
            // 
            resources.ApplyResources(this.m_PropertyStepTextBoxNominalTemperature, "m_PropertyStepTextBoxNominalTemperature");
            this.m_PropertyStepTextBoxNominalTemperature.Name = "m_PropertyStepTextBoxNominalTemperature";
            this.m_PropertyStepTextBoxNominalTemperature.SymbolPath = "Temperature.Nominal";
            // 
            // m_PropertyStepMaxDeviation
            // 
            resources.ApplyResources(this.m_PropertyStepMaxDeviation, "m_PropertyStepMaxDeviation");
            this.m_PropertyStepMaxDeviation.Name = "m_PropertyStepMaxDeviation";
            this.m_PropertyStepMaxDeviation.SymbolPath = "ReadyTempDelta";
            this.m_PropertyStepMaxDeviation.Leave += new System.EventHandler(this.OnPropertyStepMaxDeviationLeave);
            // 
            // m_PropertyRangeLabelCycleTime
            // 
            resources.ApplyResources(this.m_PropertyRangeLabelCycleTime, "m_PropertyRangeLabelCycleTime");
            this.m_PropertyRangeLabelCycleTime.Name = "m_PropertyRangeLabelCycleTime";
            this.m_PropertyRangeLabelCycleTime.SymbolPath = "CycleTime";
            // 
            // m_PropertyStepTextBoxCycleTime
            // 
            resources.ApplyResources(this.m_PropertyStepTextBoxCycleTime, "m_PropertyStepTextBoxCycleTime");
            this.m_PropertyStepTextBoxCycleTime.Name = "m_PropertyStepTextBoxCycleTime";
            this.m_PropertyStepTextBoxCycleTime.SymbolPath = "CycleTime";
            // 
            // separatorLine3
            // 
            this.separatorLine3.BackColor = System.Drawing.Color.Transparent;
            this.separatorLine3.LineColor = System.Drawing.Color.LightGray;
            resources.ApplyResources(this.separatorLine3, "separatorLine3");
            this.separatorLine3.Name = "separatorLine3";
            this.separatorLine3.TabStop = false;
            // 
            // m_PropertyRangeLabelLoopOverfill
            // 
            resources.ApplyResources(this.m_PropertyRangeLabelLoopOverfill, "m_PropertyRangeLabelLoopOverfill");
            this.m_PropertyRangeLabelLoopOverfill.Name = "m_PropertyRangeLabelLoopOverfill";
            this.m_PropertyRangeLabelLoopOverfill.SymbolPath = "LoopOverfill";
            // 
            // m_PropertyRangeLabelFlushVolume2
            // 
            resources.ApplyResources(this.m_PropertyRangeLabelFlushVolume2, "m_PropertyRangeLabelFlushVolume2");
            this.m_PropertyRangeLabelFlushVolume2.Name = "m_PropertyRangeLabelFlushVolume2";
            this.m_PropertyRangeLabelFlushVolume2.SymbolPath = "FlushVolume2";
            // 
            // m_PropertyRangeLabelFlushVolume
            // 
            resources.ApplyResources(this.m_PropertyRangeLabelFlushVolume, "m_PropertyRangeLabelFlushVolume");
            this.m_PropertyRangeLabelFlushVolume.Name = "m_PropertyRangeLabelFlushVolume";
            this.m_PropertyRangeLabelFlushVolume.SymbolPath = "FlushVolume";
            // 
            // m_PropertyRangeLabelCapOverfill
            // 
            resources.ApplyResources(this.m_PropertyRangeLabelCapOverfill, "m_PropertyRangeLabelCapOverfill");
            this.m_PropertyRangeLabelCapOverfill.Name = "m_PropertyRangeLabelCapOverfill";
            this.m_PropertyRangeLabelCapOverfill.SymbolPath = "CapillaryOverfill";
            // 
            // m_PropertyStepTextBoxLoopOverfill
            // 
            resources.ApplyResources(this.m_PropertyStepTextBoxLoopOverfill, "m_PropertyStepTextBoxLoopOverfill");
            this.m_PropertyStepTextBoxLoopOverfill.Name = "m_PropertyStepTextBoxLoopOverfill";
            this.m_PropertyStepTextBoxLoopOverfill.SymbolPath = "LoopOverfill";
            // 
            // m_PropertyStepTextBoxFlushVolume2
            // 
            resources.ApplyResources(this.m_PropertyStepTextBoxFlushVolume2, "m_PropertyStepTextBoxFlushVolume2");
            this.m_PropertyStepTextBoxFlushVolume2.Name = "m_PropertyStepTextBoxFlushVolume2";
            this.m_PropertyStepTextBoxFlushVolume2.SymbolPath = "FlushVolume2";
            // 
            // m_PropertyStepTextBoxFlushVolume
            // 
            resources.ApplyResources(this.m_PropertyStepTextBoxFlushVolume, "m_PropertyStepTextBoxFlushVolume");
            this.m_PropertyStepTextBoxFlushVolume.Name = "m_PropertyStepTextBoxFlushVolume";
            this.m_PropertyStepTextBoxFlushVolume.SymbolPath = "FlushVolume";
            // 
            // m_PropertyStepTextBoxCapOverfill
            // 
            resources.ApplyResources(this.m_PropertyStepTextBoxCapOverfill, "m_PropertyStepTextBoxCapOverfill");
            this.m_PropertyStepTextBoxCapOverfill.Name = "m_PropertyStepTextBoxCapOverfill";
            this.m_PropertyStepTextBoxCapOverfill.SymbolPath = "CapillaryOverfill";
            // 
            // separatorLine1
            // 
            this.separatorLine1.BackColor = System.Drawing.Color.Transparent;
            this.separatorLine1.LineColor = System.Drawing.Color.LightGray;
            resources.ApplyResources(this.separatorLine1, "separatorLine1");
            this.separatorLine1.Name = "separatorLine1";
            this.separatorLine1.TabStop = false;
            // 
            // m_ComboBoxInjectMode
            // 
            this.m_ComboBoxInjectMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_ComboBoxInjectMode.FormattingEnabled = true;
            resources.ApplyResources(this.m_ComboBoxInjectMode, "m_ComboBoxInjectMode");
            this.m_ComboBoxInjectMode.Name = "m_ComboBoxInjectMode";
            this.m_ComboBoxInjectMode.SymbolPath = "InjectMode";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // m_CheckBoxReagentFlush
            // 
            resources.ApplyResources(this.m_CheckBoxReagentFlush, "m_CheckBoxReagentFlush");
            this.m_CheckBoxReagentFlush.Name = "m_CheckBoxReagentFlush";
            this.m_CheckBoxReagentFlush.UseVisualStyleBackColor = true;
            this.m_CheckBoxReagentFlush.CheckedChanged += new System.EventHandler(this.OnReagentFlushCheckedChanged);
            // 
            // m_LabelVolume
            // 
            resources.ApplyResources(this.m_LabelVolume, "m_LabelVolume");
            this.m_LabelVolume.Name = "m_LabelVolume";
            // 
            // m_LabelDestination
            // 
            resources.ApplyResources(this.m_LabelDestination, "m_LabelDestination");
            this.m_LabelDestination.Name = "m_LabelDestination";
            // 
            // m_PropertyRangeLabelVolume
            // 
            resources.ApplyResources(this.m_PropertyRangeLabelVolume, "m_PropertyRangeLabelVolume");
            this.m_PropertyRangeLabelVolume.Name = "m_PropertyRangeLabelVolume";
            this.m_PropertyRangeLabelVolume.SymbolPath = "SpSourceVol";
            // 
            // m_PropertyStepVolume
            // 
            resources.ApplyResources(this.m_PropertyStepVolume, "m_PropertyStepVolume");
            this.m_PropertyStepVolume.Name = "m_PropertyStepVolume";
            this.m_PropertyStepVolume.SymbolPath = "SpSourceVol";
            // 
            // m_PropertyStepComboBoxSource
            // 
            this.m_PropertyStepComboBoxSource.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_PropertyStepComboBoxSource.FormattingEnabled = true;
            resources.ApplyResources(this.m_PropertyStepComboBoxSource, "m_PropertyStepComboBoxSource");
            this.m_PropertyStepComboBoxSource.Name = "m_PropertyStepComboBoxSource";
            this.m_PropertyStepComboBoxSource.SymbolPath = "SpSourceVial";
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.SystemColors.ControlLight;
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // InjectPage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.m_PropertyStepComboBoxSource);
            this.Controls.Add(this.m_LabelVolume);
            this.Controls.Add(this.m_LabelDestination);
            this.Controls.Add(this.m_PropertyRangeLabelVolume);
            this.Controls.Add(this.m_PropertyStepVolume);
            this.Controls.Add(this.m_CheckBoxReagentFlush);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.m_TextBoxRecCutVolume);
            this.Controls.Add(this.m_TextBoxRecCapOverfill);
            this.Controls.Add(this.m_TextBoxRecLoopOverfill);
            this.Controls.Add(this.m_TextBoxRecFlushVolume2);
            this.Controls.Add(this.m_TextBoxRecFlushVolume);
            this.Controls.Add(this.m_ButtonAccept);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.m_CheckBoxOverlap);
            this.Controls.Add(this.m_PropertyRangeLabelCutVolume);
            this.Controls.Add(this.m_PropertyStepTextBoxCutVolume);
            this.Controls.Add(this.m_LabelCutVolume);
            this.Controls.Add(this.m_PropertyStepCheckBoxTempCtrl);
            this.Controls.Add(this.m_CheckBoxWaitTemperature);
            this.Controls.Add(this.m_LableMaxDeviation);
            this.Controls.Add(this.m_LabelTemperature);
            this.Controls.Add(this.m_PropertyRangeLabelReadyTempDelta);
            this.Controls.Add(this.m_PropertyRangeLabelNominalTemperature);
            this.Controls.Add(this.m_PropertyStepTextBoxNominalTemperature);
            this.Controls.Add(this.m_PropertyStepMaxDeviation);
            this.Controls.Add(this.m_GroupBoxValvePosition);
            this.Controls.Add(this.m_PropertyRangeLabelCycleTime);
            this.Controls.Add(this.m_PropertyStepTextBoxCycleTime);
            this.Controls.Add(this.separatorLine3);
            this.Controls.Add(this.m_PropertyRangeLabelLoopOverfill);
            this.Controls.Add(this.m_PropertyRangeLabelFlushVolume2);
            this.Controls.Add(this.m_PropertyRangeLabelFlushVolume);
            this.Controls.Add(this.m_PropertyRangeLabelCapOverfill);
            this.Controls.Add(this.m_PropertyStepTextBoxLoopOverfill);
            this.Controls.Add(this.m_PropertyStepTextBoxFlushVolume2);
            this.Controls.Add(this.m_PropertyStepTextBoxFlushVolume);
            this.Controls.Add(this.m_PropertyStepTextBoxCapOverfill);
            this.Controls.Add(this.m_LabelLoopOverfill);
            this.Controls.Add(this.m_LabelFlushVolume2);
            this.Controls.Add(this.m_LabelFlushVolume);
            this.Controls.Add(this.m_LabelCapOverfill);
            this.Controls.Add(this.separatorLine1);
            this.Controls.Add(separatorPumpConnection);
            this.Controls.Add(this.m_ComboBoxInjectMode);
            this.Controls.Add(this.m_LabelInjectMode);
            this.Name = "InjectPage";
            this.m_GroupBoxValvePosition.ResumeLayout(false);
            this.m_GroupBoxValvePosition.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private Label m_LabelInjectMode;
        private Label m_LabelCapOverfill;
        private PropertyStepTextBox m_PropertyStepTextBoxCapOverfill;
        private PropertyRangeLabel m_PropertyRangeLabelCapOverfill;
        private Label m_LabelFlushVolume;
        private PropertyStepTextBox m_PropertyStepTextBoxFlushVolume;
        private PropertyRangeLabel m_PropertyRangeLabelFlushVolume;
        private Label m_LabelFlushVolume2;
        private PropertyStepTextBox m_PropertyStepTextBoxFlushVolume2;
        private PropertyRangeLabel m_PropertyRangeLabelFlushVolume2;
        private Label m_LabelLoopOverfill;
        private PropertyStepTextBox m_PropertyStepTextBoxLoopOverfill;
        private PropertyRangeLabel m_PropertyRangeLabelLoopOverfill;
        private SeparatorLine separatorLine1;
        private SeparatorLine separatorLine3;
        private PropertyRangeLabel m_PropertyRangeLabelCycleTime;
        private PropertyStepTextBox m_PropertyStepTextBoxCycleTime;
        private GroupBox m_GroupBoxValvePosition;
        private RadioButton m_RadioButtonPositionTwo;
        private RadioButton m_RadioButtonPositionOne;
        private Label m_LableMaxDeviation;
        private Label m_LabelTemperature;
        private PropertyRangeLabel m_PropertyRangeLabelReadyTempDelta;
        private PropertyRangeLabel m_PropertyRangeLabelNominalTemperature;
        private PropertyStepTextBox m_PropertyStepTextBoxNominalTemperature;
        private Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepTextBox m_PropertyStepMaxDeviation;
        private CheckBox m_CheckBoxWaitTemperature;
        private Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepCheckBox m_PropertyStepCheckBoxTempCtrl;
        private PropertyRangeLabel m_PropertyRangeLabelCutVolume;
        private PropertyStepTextBox m_PropertyStepTextBoxCutVolume;
        private Label m_LabelCutVolume;
        private CheckBox m_CheckBoxOverlap;
        private Label label1;
        private Label label2;
        private Button m_ButtonAccept;
        private TextBox m_TextBoxRecFlushVolume;
        private TextBox m_TextBoxRecFlushVolume2;
        private TextBox m_TextBoxRecLoopOverfill;
        private TextBox m_TextBoxRecCapOverfill;
        private TextBox m_TextBoxRecCutVolume;
        private PropertyStepComboBox m_ComboBoxInjectMode;
        private Label label3;
        private CheckBox m_CheckBoxReagentFlush;
        private Label m_LabelVolume;
        private Label m_LabelDestination;
        private PropertyRangeLabel m_PropertyRangeLabelVolume;
        private PropertyStepTextBox m_PropertyStepVolume;
        private PropertyStepComboBox m_PropertyStepComboBoxSource;
        private Panel panel1;
    }
}
