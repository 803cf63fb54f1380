using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.TestDriverScripting.ConfigPages
{
    partial class ExecuteScriptPage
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ExecuteScriptPage));
            this._tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this._pythonScriptTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this._pythonScriptSynEdControl = new PELTELOR.ElreVia.Controls.Controls.SynEdControl();
            this._displayTabsCheckBox = new System.Windows.Forms.CheckBox();
            this._pythonScriptFlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.checkButton = new System.Windows.Forms.Button();
            this._exportButton = new System.Windows.Forms.Button();
            this._importButton = new System.Windows.Forms.Button();
            this._TabsToSpacesButton = new System.Windows.Forms.Button();
            this._contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.checkSyntaxToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.replaceTabsWithSpacesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.replaceSpacesWithTabsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this._errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this._toolTip = new System.Windows.Forms.ToolTip(this.components);
            this._tableLayoutPanel.SuspendLayout();
            this._pythonScriptTableLayoutPanel.SuspendLayout();
            this._pythonScriptFlowLayoutPanel.SuspendLayout();
            this._contextMenuStrip.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // _tableLayoutPanel
            // 
            resources.ApplyResources(this._tableLayoutPanel, "_tableLayoutPanel");
            this._tableLayoutPanel.Controls.Add(this._pythonScriptTableLayoutPanel, 0, 0);
            this._tableLayoutPanel.Name = "_tableLayoutPanel";
            // 
            // _pythonScriptTableLayoutPanel
            // 
            resources.ApplyResources(this._pythonScriptTableLayoutPanel, "_pythonScriptTableLayoutPanel");
            this._pythonScriptTableLayoutPanel.Controls.Add(this._pythonScriptSynEdControl, 0, 0);
            this._pythonScriptTableLayoutPanel.Controls.Add(this._displayTabsCheckBox, 0, 1);
            this._pythonScriptTableLayoutPanel.Controls.Add(this._pythonScriptFlowLayoutPanel, 1, 1);
            this._pythonScriptTableLayoutPanel.Name = "_pythonScriptTableLayoutPanel";
            // 
            // _pythonScriptSynEdControl
            // 
            this._pythonScriptSynEdControl.AcceptsEnter = true;
            this._pythonScriptSynEdControl.AcceptsEscape = true;
            this._pythonScriptSynEdControl.AcceptsTab = true;
            resources.ApplyResources(this._pythonScriptSynEdControl, "_pythonScriptSynEdControl");
            this._pythonScriptSynEdControl.CaretPosition = 0;
            this._pythonScriptTableLayoutPanel.SetColumnSpan(this._pythonScriptSynEdControl, 2);
            this._pythonScriptSynEdControl.ControlReturnForNewline = false;
            this._pythonScriptSynEdControl.FirstLine = 0;
            this._pythonScriptSynEdControl.HorizontalOffset = 0;
            this._pythonScriptSynEdControl.MultiSelect = false;
            this._pythonScriptSynEdControl.Name = "_pythonScriptSynEdControl";
            this._pythonScriptSynEdControl.Overwrite = false;
            this._pythonScriptSynEdControl.PaintReadOnlyState = true;
            this._pythonScriptSynEdControl.SelectedText = null;
            this._pythonScriptSynEdControl.Selection = new PELTELOR.ElreVia.Controls.Controls.Selection[0];
            this._pythonScriptSynEdControl.ShowZoomButtons = true;
            this._pythonScriptSynEdControl.SingleLine = false;
            this._pythonScriptSynEdControl.SingleLineCueEvenIfFocused = true;
            this._pythonScriptSynEdControl.SingleLineCueText = "";
            this._pythonScriptSynEdControl.ZoomFactor = 1F;
            // 
            // _displayTabsCheckBox
            // 
            resources.ApplyResources(this._displayTabsCheckBox, "_displayTabsCheckBox");
            this._displayTabsCheckBox.Name = "_displayTabsCheckBox";
            this._toolTip.SetToolTip(this._displayTabsCheckBox, resources.GetString("_displayTabsCheckBox.ToolTip"));
            this._displayTabsCheckBox.UseVisualStyleBackColor = true;
            this._displayTabsCheckBox.CheckedChanged += new System.EventHandler(this._displayTabsCheckBox_CheckedChanged);
            // 
            // _pythonScriptFlowLayoutPanel
            // 
            resources.ApplyResources(this._pythonScriptFlowLayoutPanel, "_pythonScriptFlowLayoutPanel");
            this._pythonScriptFlowLayoutPanel.Controls.Add(this.checkButton);
            this._pythonScriptFlowLayoutPanel.Controls.Add(this._exportButton);
            this._pythonScriptFlowLayoutPanel.Controls.Add(this._importButton);
            this._pythonScriptFlowLayoutPanel.Controls.Add(this._TabsToSpacesButton);
            this._pythonScriptFlowLayoutPanel.Name = "_pythonScriptFlowLayoutPanel";
            // 
            // checkButton
            // 
            resources.ApplyResources(this.checkButton, "checkButton");
            this.checkButton.Name = "checkButton";
            this.checkButton.UseVisualStyleBackColor = true;
            this.checkButton.Click += new System.EventHandler(this.checkButton_Click);
            // 
            // _exportButton
            // 
            resources.ApplyResources(this._exportButton, "_exportButton");
            this._exportButton.Name = "_exportButton";
            this._exportButton.UseVisualStyleBackColor = true;
            this._exportButton.Click += new System.EventHandler(this._exportButton_Click);
            // 
            // _importButton
            // 
            resources.ApplyResources(this._importButton, "_importButton");
            this._importButton.Name = "_importButton";
            this._importButton.UseVisualStyleBackColor = true;
            this._importButton.Click += new System.EventHandler(this._importButton_Click);
            // 
            // _TabsToSpacesButton
            // 
            resources.ApplyResources(this._TabsToSpacesButton, "_TabsToSpacesButton");
            this._TabsToSpacesButton.Name = "_TabsToSpacesButton";
            this._toolTip.SetToolTip(this._TabsToSpacesButton, resources.GetString("_TabsToSpacesButton.ToolTip"));
            this._TabsToSpacesButton.UseVisualStyleBackColor = true;
            this._TabsToSpacesButton.Click += new System.EventHandler(this._TabsToSpacesButton_Click);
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
            // ExecuteScriptPage
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this._tableLayoutPanel);
            this.Name = "ExecuteScriptPage";
            this._tableLayoutPanel.ResumeLayout(false);
            this._pythonScriptTableLayoutPanel.ResumeLayout(false);
            this._pythonScriptTableLayoutPanel.PerformLayout();
            this._pythonScriptFlowLayoutPanel.ResumeLayout(false);
            this._pythonScriptFlowLayoutPanel.PerformLayout();
            this._contextMenuStrip.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        private System.Windows.Forms.TableLayoutPanel _tableLayoutPanel;
        private System.Windows.Forms.ContextMenuStrip _contextMenuStrip;
        private System.Windows.Forms.ToolStripMenuItem checkSyntaxToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem replaceTabsWithSpacesToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem replaceSpacesWithTabsToolStripMenuItem;
        private System.Windows.Forms.ErrorProvider _errorProvider;
        private System.Windows.Forms.ToolTip _toolTip;
        private System.Windows.Forms.TableLayoutPanel _pythonScriptTableLayoutPanel;
        private SynEdControl _pythonScriptSynEdControl;
        private System.Windows.Forms.CheckBox _displayTabsCheckBox;
        private System.Windows.Forms.FlowLayoutPanel _pythonScriptFlowLayoutPanel;
        private System.Windows.Forms.Button checkButton;
        private System.Windows.Forms.Button _exportButton;
        private System.Windows.Forms.Button _importButton;
        private System.Windows.Forms.Button _TabsToSpacesButton;
    }
}
