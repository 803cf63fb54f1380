namespace PELTELOR.ElreVia.TestDriverProjects.ConfigPages
{
    partial class SetActiveApplicationPage
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SetActiveApplicationPage));
            this._tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this._applicationNameLabel = new System.Windows.Forms.Label();
            this._tableLayoutPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // _tableLayoutPanel
            // 
            resources.ApplyResources(this._tableLayoutPanel, "_tableLayoutPanel");
            this._tableLayoutPanel.Controls.Add(this._applicationNameLabel, 0, 0);
            this._tableLayoutPanel.Name = "_tableLayoutPanel";
            // 
            // _applicationNameLabel
            // 
            resources.ApplyResources(this._applicationNameLabel, "_applicationNameLabel");
            this._applicationNameLabel.Name = "_applicationNameLabel";
            // 
            // SetActiveApplicationPage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._tableLayoutPanel);
            this.Name = "SetActiveApplicationPage";
            this._tableLayoutPanel.ResumeLayout(false);
            this._tableLayoutPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel _tableLayoutPanel;
        private System.Windows.Forms.Label _applicationNameLabel;
    }
}
