namespace PELTELOR.ElreVia.TestDriverOnline.ConfigPages
{
    partial class LogoutPage
    {
        private System.ComponentModel.IContainer components;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LogoutPage));
            this._toolTip = new System.Windows.Forms.ToolTip(this.components);
            this._logoutDeviceAppCheckBox = new System.Windows.Forms.CheckBox();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this._failIfNotLoggedInCheckBox = new System.Windows.Forms.CheckBox();
            this._errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // _logoutDeviceAppCheckBox
            // 
            resources.ApplyResources(this._logoutDeviceAppCheckBox, "_logoutDeviceAppCheckBox");
            this._logoutDeviceAppCheckBox.Name = "_logoutDeviceAppCheckBox";
            this._toolTip.SetToolTip(this._logoutDeviceAppCheckBox, resources.GetString("_logoutDeviceAppCheckBox.ToolTip"));
            this._logoutDeviceAppCheckBox.UseVisualStyleBackColor = true;
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this._failIfNotLoggedInCheckBox, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this._logoutDeviceAppCheckBox, 0, 1);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // _failIfNotLoggedInCheckBox
            // 
            resources.ApplyResources(this._failIfNotLoggedInCheckBox, "_failIfNotLoggedInCheckBox");
            this._failIfNotLoggedInCheckBox.Name = "_failIfNotLoggedInCheckBox";
            this._failIfNotLoggedInCheckBox.UseVisualStyleBackColor = true;
            this._failIfNotLoggedInCheckBox.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
            // 
            // _errorProvider
            // 
            this._errorProvider.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
            this._errorProvider.ContainerControl = this;
            // 
            // LogoutPage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "LogoutPage";
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.ToolTip _toolTip;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.CheckBox _failIfNotLoggedInCheckBox;
        private System.Windows.Forms.ErrorProvider _errorProvider;
        private System.Windows.Forms.CheckBox _logoutDeviceAppCheckBox;
    }
}
