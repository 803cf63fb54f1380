namespace PELTELOR.ElreVia.TestDriverScripting.ConfigPages
{
    partial class ConfigureScriptPage
    {
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.Label _importPathLabel;
        private System.Windows.Forms.TextBox _importPathTextBox;
        private System.Windows.Forms.TableLayoutPanel _tableLayoutPanel;
        private System.Windows.Forms.ContextMenuStrip _contextMenuStrip;
        private System.Windows.Forms.ToolStripMenuItem checkSyntaxToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem replaceTabsWithSpacesToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem replaceSpacesWithTabsToolStripMenuItem;
        private System.Windows.Forms.ErrorProvider _errorProvider;
        private System.Windows.Forms.ToolTip _toolTip;
        private System.Windows.Forms.CheckBox _implicitImportCheckBox;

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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ConfigureScriptPage));
            this._importPathLabel = new System.Windows.Forms.Label();
            this._importPathTextBox = new System.Windows.Forms.TextBox();
            this._tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this._implicitImportCheckBox = new System.Windows.Forms.CheckBox();
            this._contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.checkSyntaxToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.replaceTabsWithSpacesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.replaceSpacesWithTabsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this._errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this._toolTip = new System.Windows.Forms.ToolTip(this.components);
            this._tableLayoutPanel.SuspendLayout();
            this._contextMenuStrip.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // _importPathLabel
            // 
            resources.ApplyResources(this._importPathLabel, "_importPathLabel");
            this._importPathLabel.Name = "_importPathLabel";
            this._toolTip.SetToolTip(this._importPathLabel, resources.GetString("_importPathLabel.ToolTip"));
            // 
            // _importPathTextBox
            // 
            resources.ApplyResources(this._importPathTextBox, "_importPathTextBox");
            this._importPathTextBox.Name = "_importPathTextBox";
            this._toolTip.SetToolTip(this._importPathTextBox, resources.GetString("_importPathTextBox.ToolTip"));
            this._importPathTextBox.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
            // 
            // _tableLayoutPanel
            // 
            resources.ApplyResources(this._tableLayoutPanel, "_tableLayoutPanel");
            this._tableLayoutPanel.Controls.Add(this._importPathLabel, 0, 0);
            this._tableLayoutPanel.Controls.Add(this._implicitImportCheckBox, 0, 1);
            this._tableLayoutPanel.Controls.Add(this._importPathTextBox, 1, 0);
            this._tableLayoutPanel.Name = "_tableLayoutPanel";
            // 
            // _implicitImportCheckBox
            // 
            resources.ApplyResources(this._implicitImportCheckBox, "_implicitImportCheckBox");
            this._tableLayoutPanel.SetColumnSpan(this._implicitImportCheckBox, 2);
            this._implicitImportCheckBox.Name = "_implicitImportCheckBox";
            this._toolTip.SetToolTip(this._implicitImportCheckBox, resources.GetString("_implicitImportCheckBox.ToolTip"));
            this._implicitImportCheckBox.UseVisualStyleBackColor = true;
            this._implicitImportCheckBox.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
            // 
            // _contextMenuStrip
            // 
            this._contextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.checkSyntaxToolStripMenuItem,
            this.replaceTabsWithSpacesToolStripMenuItem,
            this.replaceSpacesWithTabsToolStripMenuItem});
            this._contextMenuStrip.Name = "_contextMenuStrip";
            resources.ApplyResources(this._contextMenuStrip, "_contextMenuStrip");
            // 
            // checkSyntaxToolStripMenuItem
            // 
            this.checkSyntaxToolStripMenuItem.Name = "checkSyntaxToolStripMenuItem";
            resources.ApplyResources(this.checkSyntaxToolStripMenuItem, "checkSyntaxToolStripMenuItem");
            // 
            // replaceTabsWithSpacesToolStripMenuItem
            // 
            this.replaceTabsWithSpacesToolStripMenuItem.Name = "replaceTabsWithSpacesToolStripMenuItem";
            resources.ApplyResources(this.replaceTabsWithSpacesToolStripMenuItem, "replaceTabsWithSpacesToolStripMenuItem");
            // 
            // replaceSpacesWithTabsToolStripMenuItem
            // 
            this.replaceSpacesWithTabsToolStripMenuItem.Name = "replaceSpacesWithTabsToolStripMenuItem";
            resources.ApplyResources(this.replaceSpacesWithTabsToolStripMenuItem, "replaceSpacesWithTabsToolStripMenuItem");
            // 
            // _errorProvider
            // 
            this._errorProvider.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
            this._errorProvider.ContainerControl = this;
            // 
            // ConfigureScriptPage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._tableLayoutPanel);
            this.Name = "ConfigureScriptPage";
            this._tableLayoutPanel.ResumeLayout(false);
            this._tableLayoutPanel.PerformLayout();
            this._contextMenuStrip.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
