/*
 * Modal dialog for the advanced FDT options. The constructor copies an AdvancedOptions value into
 * check boxes and up-down fields, and the AdvancedOptions property reads the current control
 * states back. OEM customization keys in the "FDT" section can fix the temporary devdesc setting
 * or the instance restriction, or turn FDT user management off; the matching controls then take
 * the OEM value and are disabled. The instance count, minimum memory and unlock options are
 * editable only while instance restriction is checked and not fixed by OEM.
 */
#define CODE_ANALYSIS

using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;

namespace PELTELOR.ElreVia.FdtIntegration
{
    /// <summary>
    /// The attribute is kept in the compiled type only because CODE_ANALYSIS is defined at the top
    /// of the file.
    /// </summary>
    [SuppressMessage("AP.Patterns", "Pat002", Justification = "No F1 help available")]
    public class FdtAdvancedOptionControl : Form
    {
        /// <summary>
        /// Filled only by the AdvancedOptions getter; the constructor argument is not stored here.
        /// </summary>
        private FdtOptionControl.AdvancedOptions _advOptions;

        private IContainer components;

        private GroupBox groupBox1;
        private CheckBox _cbEnableDtmErrorPopups;
        private CheckBox _cbDownloadDtmsBeforeLogin;
        private CheckBox _cbSetDtmsOfflineAfterLogout;
        private CheckBox _cbVerboseMode;
        private CheckBox _cbFdtUserMgr;
        private CheckBox _cbCreateTemporaryDevdescFiles;
        private GroupBox groupBox2;
        private Button _cancelButton;
        private Button _okButton;
        private CheckBox _cbRestrictInstanceCount;
        private NumericUpDown _numMaxNumber;
        private Label label1;
        private Label _lbOpenProject;
        private Label label2;
        private NumericUpDown _numMinMemory;
        private GroupBox groupBox3;
        private CheckBox _cbUnlockWhenEditorClosed;

        public FdtAdvancedOptionControl(FdtOptionControl.AdvancedOptions advOptions)
        {
            InitializeComponent();

            _cbCreateTemporaryDevdescFiles.Checked = advOptions.CreateTemporaryDevdescFiles;
            _cbDownloadDtmsBeforeLogin.Checked = advOptions.DownloadDtmsBeforeLogin;
            _cbEnableDtmErrorPopups.Checked = advOptions.EnableDtmErrorPopups;
            _cbFdtUserMgr.Checked = advOptions.FdtUserManagement;
            _cbSetDtmsOfflineAfterLogout.Checked = advOptions.SetDtmsOfflineAfterLogout;
            _cbVerboseMode.Checked = advOptions.VerboseMode;
            _cbRestrictInstanceCount.Checked = advOptions.RestrictDtmInstanceCount;
            // Value is assigned while the designer range of 1 to 255 applies, so the incoming
            // count must lie in it or NumericUpDown throws. If the configurable maximum set next
            // is lower, Value is pulled down to it.
            _numMaxNumber.Value = advOptions.MaxNumberOfDtms;
            _numMaxNumber.Maximum = DtmInstanceController.MaxNumberOfDtmInstancesConfigurable;
            // Must lie within the designer range of 0 to 1024; the arrows step by 64.
            _numMinMemory.Value = advOptions.MinMemory;

            _cbUnlockWhenEditorClosed.Checked = advOptions.UnlockWhenEditorIsClosed;

            // The open-project hint is shown only while a primary project is loaded.
            _lbOpenProject.Visible = false;
            if (APEnvironment.Engine.Projects.PrimaryProject != null)
                _lbOpenProject.Visible = true;

            // use OEM values
            bool bOemSetting = false;
            if (UseOemValueForTemporaryDevdescCreation(out bOemSetting))
            {
                _cbCreateTemporaryDevdescFiles.Enabled = false;
                _cbCreateTemporaryDevdescFiles.Checked = bOemSetting; 
            }
            // Setting Checked fires _cbRestrictInstanceCount_CheckedChanged, which re-enables the
            // dependent controls when the OEM value is true. That is why they are disabled only
            // after Checked is set.
            if (UseOemValueForDtmInstanceRestriction(out bOemSetting))
            {
                _cbRestrictInstanceCount.Enabled = false;
                _cbRestrictInstanceCount.Checked = bOemSetting;
                _numMaxNumber.Enabled = false;
                _numMinMemory.Enabled = false;
                _cbUnlockWhenEditorClosed.Enabled = false;
            }
            else
            {
                // Applies the same rule as the CheckedChanged handler to the initial state.
                if (_cbRestrictInstanceCount.Checked)
                {
                    _numMaxNumber.Enabled = true;
                    _numMinMemory.Enabled = true;
                    _cbUnlockWhenEditorClosed.Enabled = true;
                }
                else
                {
                    _numMaxNumber.Enabled = false;
                    _numMinMemory.Enabled = false;
                    _cbUnlockWhenEditorClosed.Enabled = false;
                }
            }

            // The box is also cleared, so AdvancedOptions reports false whenever the OEM key turns
            // user management off.
            if (DisableFdtUserManagement())
            {
                _cbFdtUserMgr.Enabled = false;
                _cbFdtUserMgr.Checked = false;
            }
        }

        /// <summary>
        /// Writes every control state into _advOptions and returns it. The up-down values are cast
        /// from decimal to int.
        /// </summary>
        public FdtOptionControl.AdvancedOptions AdvancedOptions
		{
			get 
			{
                _advOptions.CreateTemporaryDevdescFiles = _cbCreateTemporaryDevdescFiles.Checked;
                _advOptions.DownloadDtmsBeforeLogin = _cbDownloadDtmsBeforeLogin.Checked;
                _advOptions.EnableDtmErrorPopups = _cbEnableDtmErrorPopups.Checked;
                _advOptions.FdtUserManagement = _cbFdtUserMgr.Checked;
                _advOptions.SetDtmsOfflineAfterLogout = _cbSetDtmsOfflineAfterLogout.Checked;
                _advOptions.VerboseMode = _cbVerboseMode.Checked;
                _advOptions.RestrictDtmInstanceCount = _cbRestrictInstanceCount.Checked;
                _advOptions.UnlockWhenEditorIsClosed = _cbUnlockWhenEditorClosed.Checked;
                _advOptions.MaxNumberOfDtms = (int)_numMaxNumber.Value;
                _advOptions.MinMemory = (int)_numMinMemory.Value;
                return _advOptions;
            }
        }

        /// <summary>
        /// Keeps the count, memory and unlock controls enabled exactly while restriction is
        /// checked.
        /// </summary>
        private void _cbRestrictInstanceCount_CheckedChanged(object sender, EventArgs e)
        {
            if (_cbRestrictInstanceCount.Checked)
            {
                _numMaxNumber.Enabled = true;
                _numMinMemory.Enabled = true;
                _cbUnlockWhenEditorClosed.Enabled = true;
            }
            else
            {
                _numMaxNumber.Enabled = false;
                _numMinMemory.Enabled = false;
                _cbUnlockWhenEditorClosed.Enabled = false;
            }
        }

        /// <summary>
        /// Returns false when the OEM key is absent; otherwise returns the OEM's Boolean.
        /// </summary>
        bool DisableFdtUserManagement()
        {
            bool bDisable = false;
            if (APEnvironment.Engine.OEMCustomization.HasValue("FDT", "DisableFdtUserManagement"))
                bDisable = APEnvironment.Engine.OEMCustomization.GetBoolValue("FDT", "DisableFdtUserManagement");
            return bDisable;
        }

        /// <summary>
        /// Returns true only when the OEM key exists. bOemValue then holds the OEM setting; when
        /// the key is absent it is false.
        /// </summary>
        bool UseOemValueForDtmInstanceRestriction(out bool bOemValue)
        {
            bool bUseOemValue = false;
            bOemValue = false;

            if (APEnvironment.Engine.OEMCustomization.HasValue("FDT", "DtmInstanceRestriction"))
            {
                bUseOemValue = true;
                bOemValue = APEnvironment.Engine.OEMCustomization.GetBoolValue("FDT", "DtmInstanceRestriction");
            }

            return bUseOemValue;
        }

        /// <summary>
        /// Same pattern as the instance restriction check, applied to the TemporaryDevdescCreation
        /// key.
        /// </summary>
        bool UseOemValueForTemporaryDevdescCreation(out bool bOemValue)
        {
            bool bUseOemValue = false;
            bOemValue = false;

            if (APEnvironment.Engine.OEMCustomization.HasValue("FDT", "TemporaryDevdescCreation"))
            {
                bUseOemValue = true;
                bOemValue = APEnvironment.Engine.OEMCustomization.GetBoolValue("FDT", "TemporaryDevdescCreation");
            }
            
            return bUseOemValue;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FdtAdvancedOptionControl));
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this._cbDownloadDtmsBeforeLogin = new System.Windows.Forms.CheckBox();
            this._cbSetDtmsOfflineAfterLogout = new System.Windows.Forms.CheckBox();
            this._cbFdtUserMgr = new System.Windows.Forms.CheckBox();
            this.label2 = new System.Windows.Forms.Label();
            this._numMinMemory = new System.Windows.Forms.NumericUpDown();
            this._lbOpenProject = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this._numMaxNumber = new System.Windows.Forms.NumericUpDown();
            this._cbRestrictInstanceCount = new System.Windows.Forms.CheckBox();
            this._cbEnableDtmErrorPopups = new System.Windows.Forms.CheckBox();
            this._cbVerboseMode = new System.Windows.Forms.CheckBox();
            this._cbCreateTemporaryDevdescFiles = new System.Windows.Forms.CheckBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this._cancelButton = new System.Windows.Forms.Button();
            this._okButton = new System.Windows.Forms.Button();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this._cbUnlockWhenEditorClosed = new System.Windows.Forms.CheckBox();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._numMinMemory)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._numMaxNumber)).BeginInit();
            this.groupBox2.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this._cbDownloadDtmsBeforeLogin);
            this.groupBox1.Controls.Add(this._cbSetDtmsOfflineAfterLogout);
            this.groupBox1.Controls.Add(this._cbFdtUserMgr);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // _cbDownloadDtmsBeforeLogin
            // 
            resources.ApplyResources(this._cbDownloadDtmsBeforeLogin, "_cbDownloadDtmsBeforeLogin");
            this._cbDownloadDtmsBeforeLogin.Name = "_cbDownloadDtmsBeforeLogin";
            // 
            // _cbSetDtmsOfflineAfterLogout
            // 
            resources.ApplyResources(this._cbSetDtmsOfflineAfterLogout, "_cbSetDtmsOfflineAfterLogout");
            this._cbSetDtmsOfflineAfterLogout.Name = "_cbSetDtmsOfflineAfterLogout";
            // 
            // _cbFdtUserMgr
            // 
            resources.ApplyResources(this._cbFdtUserMgr, "_cbFdtUserMgr");
            this._cbFdtUserMgr.Name = "_cbFdtUserMgr";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // _numMinMemory
            // 
            this._numMinMemory.Increment = new decimal(new int[] {
            64,
            0,
            0,
            0});
            resources.ApplyResources(this._numMinMemory, "_numMinMemory");
            this._numMinMemory.Maximum = new decimal(new int[] {
            1024,
            0,
            0,
            0});
            this._numMinMemory.Name = "_numMinMemory";
            this._numMinMemory.ReadOnly = true;
            this._numMinMemory.Value = new decimal(new int[] {
            256,
            0,
            0,
            0});
            // 
            // _lbOpenProject
            // 
            resources.ApplyResources(this._lbOpenProject, "_lbOpenProject");
            this._lbOpenProject.ForeColor = System.Drawing.SystemColors.HotTrack;
            this._lbOpenProject.Name = "_lbOpenProject";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // _numMaxNumber
            // 
            resources.ApplyResources(this._numMaxNumber, "_numMaxNumber");
            this._numMaxNumber.Maximum = new decimal(new int[] {
            255,
            0,
            0,
            0});
            this._numMaxNumber.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this._numMaxNumber.Name = "_numMaxNumber";
            this._numMaxNumber.ReadOnly = true;
            this._numMaxNumber.Value = new decimal(new int[] {
            2,
            0,
            0,
            0});
            // 
            // _cbRestrictInstanceCount
            // 
            resources.ApplyResources(this._cbRestrictInstanceCount, "_cbRestrictInstanceCount");
            this._cbRestrictInstanceCount.Name = "_cbRestrictInstanceCount";
            this._cbRestrictInstanceCount.UseVisualStyleBackColor = true;
            this._cbRestrictInstanceCount.CheckedChanged += new System.EventHandler(this._cbRestrictInstanceCount_CheckedChanged);
            // 
            // _cbEnableDtmErrorPopups
            // 
            resources.ApplyResources(this._cbEnableDtmErrorPopups, "_cbEnableDtmErrorPopups");
            this._cbEnableDtmErrorPopups.Name = "_cbEnableDtmErrorPopups";
            // 
            // _cbVerboseMode
            // 
            resources.ApplyResources(this._cbVerboseMode, "_cbVerboseMode");
            this._cbVerboseMode.Name = "_cbVerboseMode";
            // 
            // _cbCreateTemporaryDevdescFiles
            // 
            resources.ApplyResources(this._cbCreateTemporaryDevdescFiles, "_cbCreateTemporaryDevdescFiles");
            this._cbCreateTemporaryDevdescFiles.Name = "_cbCreateTemporaryDevdescFiles";
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this._cbEnableDtmErrorPopups);
            this.groupBox2.Controls.Add(this._cbCreateTemporaryDevdescFiles);
            this.groupBox2.Controls.Add(this._cbVerboseMode);
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // _cancelButton
            // 
            this._cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this._cancelButton, "_cancelButton");
            this._cancelButton.Name = "_cancelButton";
            // 
            // _okButton
            // 
            this._okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            resources.ApplyResources(this._okButton, "_okButton");
            this._okButton.Name = "_okButton";
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this._cbUnlockWhenEditorClosed);
            this.groupBox3.Controls.Add(this.label2);
            this.groupBox3.Controls.Add(this._lbOpenProject);
            this.groupBox3.Controls.Add(this._numMinMemory);
            this.groupBox3.Controls.Add(this._cbRestrictInstanceCount);
            this.groupBox3.Controls.Add(this._numMaxNumber);
            this.groupBox3.Controls.Add(this.label1);
            resources.ApplyResources(this.groupBox3, "groupBox3");
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.TabStop = false;
            // 
            // _cbUnlockWhenEditorClosed
            // 
            resources.ApplyResources(this._cbUnlockWhenEditorClosed, "_cbUnlockWhenEditorClosed");
            this._cbUnlockWhenEditorClosed.Name = "_cbUnlockWhenEditorClosed";
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this._cancelButton;
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this._cancelButton);
            this.Controls.Add(this._okButton);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FdtAdvancedOptionControl";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.TopMost = true;
            this.groupBox1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._numMinMemory)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._numMaxNumber)).EndInit();
            this.groupBox2.ResumeLayout(false);
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.ResumeLayout(false);

        }
    }
}
