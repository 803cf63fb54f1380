/*
 * A modal dialog that lets the user choose which of three kinds of difference to accept: folder,
 * access rights and properties. The caller must run Initialize before showing it. Initialize
 * enables each check box only where diffState reports a difference, and pre-checks it from
 * acceptState. Once the dialog closes, the caller reads AcceptState, which rebuilds the flags from
 * the boxes.
 */
using System;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.ProjectCompare
{
    [AssociatedOnlineHelpTopicAttribute("core.FileCommands.File.chm::/project_compare.htm")]
    [AssociatedOnlineHelpTopicAttribute("elrevia.chm::/_cds_cmd_project_compare.htm")]
	public class AcceptPropDiffsDialog : Form
	{
		public AcceptPropDiffsDialog()
		{
			InitializeComponent();
		}

		#region Methods
		/// <summary>
		/// Enabled and Checked are set independently. A box stays checked while disabled if
		/// acceptState accepts something diffState reports as equal, and AcceptState still reports
		/// it.
		/// </summary>
		internal void Initialize(DiffState diffState, AcceptState acceptState)
		{
			_folderCheckBox.Enabled = Common.IsFolderDifferent(diffState);
			_accessRightsCheckBox.Enabled = Common.IsAccessRightsDifferent(diffState);
			_propertiesCheckBox.Enabled = Common.IsPropertiesDifferent(diffState);

			_folderCheckBox.Checked = Common.IsFolderAccepted(acceptState);
			_accessRightsCheckBox.Checked = Common.IsAccessRightsAccepted(acceptState);
			_propertiesCheckBox.Checked = Common.IsPropertiesAccepted(acceptState);
		}
		#endregion
		
		#region Properties
		/// <summary>
		/// Starts from 0 with no flag set, and each Set call returns the state with one flag set or
		/// cleared. For example, if only the folder box is checked, the result equals
		/// SetFolderAccepted(0, true).
		/// </summary>
		internal AcceptState AcceptState
		{
			get
			{
				AcceptState acceptState = 0;

				acceptState = Common.SetFolderAccepted(acceptState, 
					_folderCheckBox.Checked);
				
				acceptState = Common.SetAccessRightsAccepted(acceptState, 
					_accessRightsCheckBox.Checked);

				acceptState = Common.SetPropertiesAccepted(acceptState, 
					_propertiesCheckBox.Checked);

				return acceptState;
			}
		}
		#endregion

		#region Event Handlers
		/// <summary>
		/// The button's DialogResult stays OK, so the dialog still closes after the error. Clearing
		/// the box keeps access rights out of the AcceptState the caller reads afterwards.
		/// </summary>
		private void _okButton_Click(object sender, EventArgs e)
		{
			if (_accessRightsCheckBox.Checked)
			{
				APEnvironment.Engine.MessageService.Error(Properties.Resources.AcceptingAccessRightsNotImplemented);
				_accessRightsCheckBox.Checked = false;
			}
		}
		#endregion
		#region Windows Form Designer generated code

		private System.ComponentModel.IContainer components;

		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AcceptPropDiffsDialog));
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this._propertiesCheckBox = new System.Windows.Forms.CheckBox();
            this._accessRightsCheckBox = new System.Windows.Forms.CheckBox();
            this._folderCheckBox = new System.Windows.Forms.CheckBox();
            this._cancelButton = new System.Windows.Forms.Button();
            this._okButton = new System.Windows.Forms.Button();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this._propertiesCheckBox);
            this.groupBox1.Controls.Add(this._accessRightsCheckBox);
            this.groupBox1.Controls.Add(this._folderCheckBox);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // _propertiesCheckBox
            // 
            resources.ApplyResources(this._propertiesCheckBox, "_propertiesCheckBox");
            this._propertiesCheckBox.Name = "_propertiesCheckBox";
            this._propertiesCheckBox.UseVisualStyleBackColor = true;
            // 
            // _accessRightsCheckBox
            // 
            resources.ApplyResources(this._accessRightsCheckBox, "_accessRightsCheckBox");
            this._accessRightsCheckBox.Name = "_accessRightsCheckBox";
            this._accessRightsCheckBox.UseVisualStyleBackColor = true;
            // 
            // _folderCheckBox
            // 
            resources.ApplyResources(this._folderCheckBox, "_folderCheckBox");
            this._folderCheckBox.Name = "_folderCheckBox";
            this._folderCheckBox.UseVisualStyleBackColor = true;
            // 
            // _cancelButton
            // 
            this._cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this._cancelButton, "_cancelButton");
            this._cancelButton.Name = "_cancelButton";
            this._cancelButton.UseVisualStyleBackColor = true;
            // 
            // _okButton
            // 
            this._okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            resources.ApplyResources(this._okButton, "_okButton");
            this._okButton.Name = "_okButton";
            this._okButton.UseVisualStyleBackColor = true;
            this._okButton.Click += new System.EventHandler(this._okButton_Click);
            // 
            // AcceptPropDiffsDialog
            // 
            this.AcceptButton = this._okButton;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this._cancelButton;
            this.Controls.Add(this._okButton);
            this.Controls.Add(this._cancelButton);
            this.Controls.Add(this.groupBox1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AcceptPropDiffsDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);

		}

		#endregion		

		#region Member variables
        private GroupBox groupBox1;
		private CheckBox _accessRightsCheckBox;
		private CheckBox _folderCheckBox;
		private CheckBox _propertiesCheckBox;
		private Button _cancelButton;
		private Button _okButton;
		#endregion
    }
}
