/*
 * A Windows Forms options page for FDT and DTM behaviour. The constructor loads persisted values
 * from FdtOptionHelper into three checkboxes and into an AdvancedOptions value held by the
 * control. The advanced-settings button lets a dialog edit those values, and Save writes the
 * checkbox states and the held struct back to FdtOptionHelper. An OEM customization entry, when
 * present, overrides and locks the close-with-editor checkbox.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using PELTELOR.ElreVia.RuntimeFrame;
namespace PELTELOR.ElreVia.FdtIntegration
{
	public class FdtOptionControl : UserControl
	{
		private CheckBox _cbCloseDtmFunctionsWithEditor;
		private CheckBox _cbOpenDefaultDtmFunc;
		private Button _advancedSettingsButton;

		/// <summary>
		/// AdvancedOptions is a struct, so this field owns its own copy of the advanced values.
		/// Changes made here reach FdtOptionHelper only when Save runs. Until the constructor fills
		/// it, every member is false or zero.
		/// </summary>
		AdvancedOptions _advOptions;
		private CheckBox _cbDisableUndoWhenDeletingDtms;
		private System.ComponentModel.Container components = null;

		public FdtOptionControl()
		{
			InitializeComponent();
			
			// Initialize checkboxes with persistent values
			this._cbCloseDtmFunctionsWithEditor.Checked = FdtOptionHelper.CloseDtmFunctionsWithEditor;
			this._cbOpenDefaultDtmFunc.Checked = FdtOptionHelper.OpenDefaultDtmFuncWithEditor;
			this._cbDisableUndoWhenDeletingDtms.Checked= FdtOptionHelper.DisableUndoWhenDeletingDtms;
			// InitializeComponent must run first so the checkboxes exist; the struct field needs
			// no allocation.
			this._advOptions.CreateTemporaryDevdescFiles = FdtOptionHelper.CreateTempDevdescFiles;
			this._advOptions.VerboseMode = FdtOptionHelper.VerboseMode;
			this._advOptions.FdtUserManagement = FdtOptionHelper.UseFdtUserManagement;
			this._advOptions.DownloadDtmsBeforeLogin = FdtOptionHelper.DownloadDtmsBeforeLogin;
			this._advOptions.SetDtmsOfflineAfterLogout = FdtOptionHelper.SetDtmsOfflineAfterLogout;
			this._advOptions.EnableDtmErrorPopups = FdtOptionHelper.EnableDtmErrorPopups;
			this._advOptions.RestrictDtmInstanceCount = FdtOptionHelper.RestrictDtmInstanceCount;
			this._advOptions.MaxNumberOfDtms = FdtOptionHelper.MaxNumberOfDtms;
			this._advOptions.MinMemory = FdtOptionHelper.MinMemory;
			this._advOptions.UnlockWhenEditorIsClosed = FdtOptionHelper.UnlockWhenEditorIsClosed;

			bool bValue = false;
			// This check runs after the persisted value is loaded, so an OEM-defined value
			// replaces the stored one. Because the box is then disabled, Save writes the OEM value
			// back into FdtOptionHelper.CloseDtmFunctionsWithEditor.
			if(UseOemValueForClosingAllDtmFunctionsWithEditor(out bValue))
			{
				// If OEM value is defined, disable the ui and take oem value
				this._cbCloseDtmFunctionsWithEditor.Enabled = false;
				this._cbCloseDtmFunctionsWithEditor.Checked = bValue;
			}
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FdtOptionControl));
            this._cbOpenDefaultDtmFunc = new System.Windows.Forms.CheckBox();
            this._cbCloseDtmFunctionsWithEditor = new System.Windows.Forms.CheckBox();
            this._advancedSettingsButton = new System.Windows.Forms.Button();
            this._cbDisableUndoWhenDeletingDtms = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // _cbOpenDefaultDtmFunc
            // 
            resources.ApplyResources(this._cbOpenDefaultDtmFunc, "_cbOpenDefaultDtmFunc");
            this._cbOpenDefaultDtmFunc.Name = "_cbOpenDefaultDtmFunc";
            // 
            // _cbCloseDtmFunctionsWithEditor
            // 
            resources.ApplyResources(this._cbCloseDtmFunctionsWithEditor, "_cbCloseDtmFunctionsWithEditor");
            this._cbCloseDtmFunctionsWithEditor.Name = "_cbCloseDtmFunctionsWithEditor";
            // 
            // _advancedSettingsButton
            // 
            resources.ApplyResources(this._advancedSettingsButton, "_advancedSettingsButton");
            this._advancedSettingsButton.Name = "_advancedSettingsButton";
            this._advancedSettingsButton.UseVisualStyleBackColor = true;
            this._advancedSettingsButton.Click += new System.EventHandler(this._advancedSettingsButton_Click);
            // 
            // _cbDisableUndoWhenDeletingDtms
            // 
            resources.ApplyResources(this._cbDisableUndoWhenDeletingDtms, "_cbDisableUndoWhenDeletingDtms");
            this._cbDisableUndoWhenDeletingDtms.Name = "_cbDisableUndoWhenDeletingDtms";
            // 
            // FdtOptionControl
            // 
            this.Controls.Add(this._cbDisableUndoWhenDeletingDtms);
            this.Controls.Add(this._cbOpenDefaultDtmFunc);
            this.Controls.Add(this._advancedSettingsButton);
            this.Controls.Add(this._cbCloseDtmFunctionsWithEditor);
            resources.ApplyResources(this, "$this");
            this.Name = "FdtOptionControl";
            this.ResumeLayout(false);

        }

		#endregion

		/// <summary>
		/// Copies the current UI and advanced values into FdtOptionHelper one by one. It returns
		/// true on every call and leaves stMessage and failedControl unchanged, so callers never
		/// see a validation failure from this page.
		/// </summary>
		public bool Save(ref string stMessage, ref Control failedControl)
		{
			// Save user values persistently
			FdtOptionHelper.CloseDtmFunctionsWithEditor = this._cbCloseDtmFunctionsWithEditor.Checked;
			FdtOptionHelper.OpenDefaultDtmFuncWithEditor = this._cbOpenDefaultDtmFunc.Checked;
			FdtOptionHelper.DisableUndoWhenDeletingDtms = this._cbDisableUndoWhenDeletingDtms.Checked;
			FdtOptionHelper.CreateTempDevdescFiles = this._advOptions.CreateTemporaryDevdescFiles;
			FdtOptionHelper.VerboseMode = this._advOptions.VerboseMode;
			FdtOptionHelper.UseFdtUserManagement = this._advOptions.FdtUserManagement;
			FdtOptionHelper.DownloadDtmsBeforeLogin = this._advOptions.DownloadDtmsBeforeLogin;
			FdtOptionHelper.SetDtmsOfflineAfterLogout = this._advOptions.SetDtmsOfflineAfterLogout;
			FdtOptionHelper.EnableDtmErrorPopups = this._advOptions.EnableDtmErrorPopups;
			FdtOptionHelper.RestrictDtmInstanceCount = this._advOptions.RestrictDtmInstanceCount;
			FdtOptionHelper.MaxNumberOfDtms = this._advOptions.MaxNumberOfDtms;
			FdtOptionHelper.MinMemory = this._advOptions.MinMemory;
			FdtOptionHelper.UnlockWhenEditorIsClosed= this._advOptions.UnlockWhenEditorIsClosed;

			return true;
		}

		private void _advancedSettingsButton_Click(object sender, EventArgs e)
		{
			// The struct is passed by value, so the dialog works on a copy. If the dialog is
			// cancelled, _advOptions keeps its earlier values; on OK, the dialog's AdvancedOptions
			// replaces the field.
			FdtAdvancedOptionControl dlg = new FdtAdvancedOptionControl(this._advOptions);
			if(dlg.ShowDialog() == DialogResult.OK)
				_advOptions = dlg.AdvancedOptions;
		}

		/// <summary>
		/// This function returns the Oem value for 
		/// [FDT]
		/// bool ClosingAllDtmFunctionsWithEditor
		/// </summary>
		/// <param name="bOemValue">The OEM value, false if not defined</param>
		/// <returns>true if the OEM value is defined</returns>
		private bool UseOemValueForClosingAllDtmFunctionsWithEditor(out bool bOemValue)
		{
			bool bOemDefinedValue = false;
			bOemValue = false;
			// Both the section name "FDT" and the key must match for the OEM value to apply;
			// otherwise the method returns false and bOemValue stays false.
			if(APEnvironment.Engine.OEMCustomization.HasValue("FDT", "ClosingAllDtmFunctionsWithEditor"))
			{
				bOemDefinedValue = true;
				bOemValue = APEnvironment.Engine.OEMCustomization.GetBoolValue("FDT", "ClosingAllDtmFunctionsWithEditor");
			}
			return bOemDefinedValue;
		}

		/// <summary>
		/// A plain value holder for the settings edited in the advanced dialog. Its members map
		/// one-to-one onto FdtOptionHelper properties in the constructor and in Save.
		/// </summary>
		public struct AdvancedOptions
		{
			public bool CreateTemporaryDevdescFiles;
			public bool VerboseMode;
			public bool FdtUserManagement;
			public bool DownloadDtmsBeforeLogin;
			public bool SetDtmsOfflineAfterLogout;
			public bool EnableDtmErrorPopups;
			public bool RestrictDtmInstanceCount;
			public int  MaxNumberOfDtms;
			public int MinMemory;
			public bool UnlockWhenEditorIsClosed;
		}
	}

}
