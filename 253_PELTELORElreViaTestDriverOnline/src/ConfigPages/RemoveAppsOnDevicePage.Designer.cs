namespace PELTELOR.ElreVia.TestDriverOnline.ConfigPages
{
    partial class RemoveAppsOnDevicePage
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RemoveAppsOnDevicePage));
            this._tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this._deviceLabel = new System.Windows.Forms.Label();
            this._tableLayoutPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // _tableLayoutPanel
            // 
            resources.ApplyResources(this._tableLayoutPanel, "_tableLayoutPanel");
            this._tableLayoutPanel.Controls.Add(this._deviceLabel, 0, 0);
            this._tableLayoutPanel.Name = "_tableLayoutPanel";
            // 
            // _deviceLabel
            // 
            resources.ApplyResources(this._deviceLabel, "_deviceLabel");
            this._deviceLabel.Name = "_deviceLabel";
            // 
            // RemoveAppsOnDevicePage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._tableLayoutPanel);
            this.Name = "RemoveAppsOnDevicePage";
            this._tableLayoutPanel.ResumeLayout(false);
            this._tableLayoutPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel _tableLayoutPanel;
        private System.Windows.Forms.Label _deviceLabel;
    }
}
