using System.Windows.Forms;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ApplicationObject;

namespace PELTELOR.ElreVia.GVLObject
{
    partial class SenderGVLWizardPage 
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

        #region Vom Komponenten-Designer generierter Code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SenderGVLWizardPage));
            this._nameTextBox = new System.Windows.Forms.TextBox();
            this._nameLabel = new System.Windows.Forms.Label();
            this._labelTask = new System.Windows.Forms.Label();
            this._comboBoxTask = new System.Windows.Forms.ComboBox();
            this._textBoxVariable = new System.Windows.Forms.TextBox();
            this._labelVariable = new System.Windows.Forms.Label();
            this._textBoxMinimumGap = new System.Windows.Forms.TextBox();
            this._labelMinimumGap = new System.Windows.Forms.Label();
            this._textBoxInterval = new System.Windows.Forms.TextBox();
            this._labelInterval = new System.Windows.Forms.Label();
            this._checkBoxTransmitOnEvent = new System.Windows.Forms.CheckBox();
            this._checkBoxTransmitOnChange = new System.Windows.Forms.CheckBox();
            this._checkBoxCyclecTransmission = new System.Windows.Forms.CheckBox();
            this._checkBoxAcknowledgement = new System.Windows.Forms.CheckBox();
            this._checkBoxTransmitChecksum = new System.Windows.Forms.CheckBox();
            this._checkBoxPackVariables = new System.Windows.Forms.CheckBox();
            this._textBoxListIdentifier = new System.Windows.Forms.TextBox();
            this._labelListIdentifier = new System.Windows.Forms.Label();
            this._buttonNetworkSettings = new System.Windows.Forms.Button();
            this._comboBoxNetworktype = new System.Windows.Forms.ComboBox();
            this._labelNetworktype = new System.Windows.Forms.Label();
            this._errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // _nameTextBox
            // 
            resources.ApplyResources(this._nameTextBox, "_nameTextBox");
            this._nameTextBox.Name = "_nameTextBox";
            // 
            // _nameLabel
            // 
            resources.ApplyResources(this._nameLabel, "_nameLabel");
            this._nameLabel.Name = "_nameLabel";
            // 
            // _labelTask
            // 
            resources.ApplyResources(this._labelTask, "_labelTask");
            this._labelTask.Name = "_labelTask";
            // 
            // _comboBoxTask
            // 
            this._comboBoxTask.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this._comboBoxTask, "_comboBoxTask");
            this._comboBoxTask.Name = "_comboBoxTask";
            this._comboBoxTask.SelectedIndexChanged += new System.EventHandler(this._comboBoxTask_SelectedIndexChanged);
            // 
            // _textBoxVariable
            // 
            resources.ApplyResources(this._textBoxVariable, "_textBoxVariable");
            this._textBoxVariable.Name = "_textBoxVariable";
            this._textBoxVariable.TextChanged += new System.EventHandler(this._textBoxVariable_TextChanged);
            // 
            // _labelVariable
            // 
            resources.ApplyResources(this._labelVariable, "_labelVariable");
            this._labelVariable.Name = "_labelVariable";
            // 
            // _textBoxMinimumGap
            // 
            resources.ApplyResources(this._textBoxMinimumGap, "_textBoxMinimumGap");
            this._textBoxMinimumGap.Name = "_textBoxMinimumGap";
            this._textBoxMinimumGap.TextChanged += new System.EventHandler(this._textBoxMinimumGap_TextChanged);
            // 
            // _labelMinimumGap
            // 
            resources.ApplyResources(this._labelMinimumGap, "_labelMinimumGap");
            this._labelMinimumGap.Name = "_labelMinimumGap";
            // 
            // _textBoxInterval
            // 
            resources.ApplyResources(this._textBoxInterval, "_textBoxInterval");
            this._textBoxInterval.Name = "_textBoxInterval";
            this._textBoxInterval.TextChanged += new System.EventHandler(this._textBoxInterval_TextChanged);
            // 
            // _labelInterval
            // 
            resources.ApplyResources(this._labelInterval, "_labelInterval");
            this._labelInterval.Name = "_labelInterval";
            // 
            // _checkBoxTransmitOnEvent
            // 
            resources.ApplyResources(this._checkBoxTransmitOnEvent, "_checkBoxTransmitOnEvent");
            this._checkBoxTransmitOnEvent.Name = "_checkBoxTransmitOnEvent";
            this._checkBoxTransmitOnEvent.CheckedChanged += new System.EventHandler(this._checkBoxTransmitOnEvent_CheckedChanged);
            // 
            // _checkBoxTransmitOnChange
            // 
            resources.ApplyResources(this._checkBoxTransmitOnChange, "_checkBoxTransmitOnChange");
            this._checkBoxTransmitOnChange.Name = "_checkBoxTransmitOnChange";
            this._checkBoxTransmitOnChange.CheckedChanged += new System.EventHandler(this._checkBoxTransmitOnChange_CheckedChanged);
            // 
            // _checkBoxCyclecTransmission
            // 
            resources.ApplyResources(this._checkBoxCyclecTransmission, "_checkBoxCyclecTransmission");
            this._checkBoxCyclecTransmission.Name = "_checkBoxCyclecTransmission";
            this._checkBoxCyclecTransmission.CheckedChanged += new System.EventHandler(this._checkBoxCyclecTransmission_CheckedChanged);
            // 
            // _checkBoxAcknowledgement
            // 
            resources.ApplyResources(this._checkBoxAcknowledgement, "_checkBoxAcknowledgement");
            this._checkBoxAcknowledgement.Name = "_checkBoxAcknowledgement";
            this._checkBoxAcknowledgement.CheckedChanged += new System.EventHandler(this._checkBoxAcknowledgement_CheckedChanged);
            // 
            // _checkBoxTransmitChecksum
            // 
            resources.ApplyResources(this._checkBoxTransmitChecksum, "_checkBoxTransmitChecksum");
            this._checkBoxTransmitChecksum.Name = "_checkBoxTransmitChecksum";
            this._checkBoxTransmitChecksum.CheckedChanged += new System.EventHandler(this._checkBoxTransmitChecksum_CheckedChanged);
            // 
            // _checkBoxPackVariables
            // 
            resources.ApplyResources(this._checkBoxPackVariables, "_checkBoxPackVariables");
            this._checkBoxPackVariables.Name = "_checkBoxPackVariables";
            this._checkBoxPackVariables.CheckedChanged += new System.EventHandler(this._checkBoxPackVariables_CheckedChanged);
            // 
            // _textBoxListIdentifier
            // 
            resources.ApplyResources(this._textBoxListIdentifier, "_textBoxListIdentifier");
            this._textBoxListIdentifier.Name = "_textBoxListIdentifier";
            this._textBoxListIdentifier.TextChanged += new System.EventHandler(this._textBoxListIdentifier_TextChanged);
            // 
            // _labelListIdentifier
            // 
            resources.ApplyResources(this._labelListIdentifier, "_labelListIdentifier");
            this._labelListIdentifier.Name = "_labelListIdentifier";
            // 
            // _buttonNetworkSettings
            // 
            resources.ApplyResources(this._buttonNetworkSettings, "_buttonNetworkSettings");
            this._buttonNetworkSettings.Name = "_buttonNetworkSettings";
            this._buttonNetworkSettings.Click += new System.EventHandler(this._buttonNetworkSettings_Click);
            // 
            // _comboBoxNetworktype
            // 
            this._comboBoxNetworktype.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this._comboBoxNetworktype, "_comboBoxNetworktype");
            this._comboBoxNetworktype.Name = "_comboBoxNetworktype";
            this._comboBoxNetworktype.SelectedIndexChanged += new System.EventHandler(this._comboBoxNetworktype_SelectedIndexChanged);
            // 
            // _labelNetworktype
            // 
            resources.ApplyResources(this._labelNetworktype, "_labelNetworktype");
            this._labelNetworktype.Name = "_labelNetworktype";
            // 
            // _errorProvider
            // 
            this._errorProvider.ContainerControl = this;
            // 
            // SenderGVLWizardPage
            // 
            this.Controls.Add(this._labelTask);
            this.Controls.Add(this._comboBoxTask);
            this.Controls.Add(this._textBoxVariable);
            this.Controls.Add(this._labelVariable);
            this.Controls.Add(this._textBoxMinimumGap);
            this.Controls.Add(this._labelMinimumGap);
            this.Controls.Add(this._textBoxInterval);
            this.Controls.Add(this._labelInterval);
            this.Controls.Add(this._checkBoxTransmitOnEvent);
            this.Controls.Add(this._checkBoxTransmitOnChange);
            this.Controls.Add(this._checkBoxCyclecTransmission);
            this.Controls.Add(this._checkBoxAcknowledgement);
            this.Controls.Add(this._checkBoxTransmitChecksum);
            this.Controls.Add(this._checkBoxPackVariables);
            this.Controls.Add(this._textBoxListIdentifier);
            this.Controls.Add(this._labelListIdentifier);
            this.Controls.Add(this._buttonNetworkSettings);
            this.Controls.Add(this._comboBoxNetworktype);
            this.Controls.Add(this._labelNetworktype);
            this.Controls.Add(this._nameTextBox);
            this.Controls.Add(this._nameLabel);
            resources.ApplyResources(this, "$this");
            this.Name = "SenderGVLWizardPage";
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        private TextBox _nameTextBox;
        private Label _nameLabel;
        private Label _labelTask;
        private ComboBox _comboBoxTask;
        private TextBox _textBoxVariable;
        private Label _labelVariable;
        private TextBox _textBoxMinimumGap;
        private Label _labelMinimumGap;
        private TextBox _textBoxInterval;
        private Label _labelInterval;
        private CheckBox _checkBoxTransmitOnEvent;
        private CheckBox _checkBoxTransmitOnChange;
        private CheckBox _checkBoxCyclecTransmission;
        private CheckBox _checkBoxAcknowledgement;
        private CheckBox _checkBoxTransmitChecksum;
        private CheckBox _checkBoxPackVariables;
        private TextBox _textBoxListIdentifier;
        private Label _labelListIdentifier;
        private Button _buttonNetworkSettings;
        private ComboBox _comboBoxNetworktype;
        private Label _labelNetworktype;
        private ErrorProvider _errorProvider;
    }
}
