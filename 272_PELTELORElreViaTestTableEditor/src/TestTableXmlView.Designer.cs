namespace PELTELOR.ElreVia.TestTableEditor
{
    partial class TestTableXmlView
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TestTableXmlView));
            this._toolStrip = new System.Windows.Forms.ToolStrip();
            this._loadXmlButton = new System.Windows.Forms.ToolStripButton();
            this._mergeXmlButton = new System.Windows.Forms.ToolStripButton();
            this._saveXmlButton = new System.Windows.Forms.ToolStripButton();
            this._xmlSynEdControl = new PELTELOR.ElreVia.Controls.Controls.SynEdControl();
            this._toolStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // _toolStrip
            // 
            this._toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._loadXmlButton,
            this._mergeXmlButton,
            this._saveXmlButton});
            resources.ApplyResources(this._toolStrip, "_toolStrip");
            this._toolStrip.Name = "_toolStrip";
            // 
            // _loadXmlButton
            // 
            this._loadXmlButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            resources.ApplyResources(this._loadXmlButton, "_loadXmlButton");
            this._loadXmlButton.Name = "_loadXmlButton";
            this._loadXmlButton.Click += new System.EventHandler(this._loadXmlButton_Click);
            // 
            // _mergeXmlButton
            // 
            this._mergeXmlButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            resources.ApplyResources(this._mergeXmlButton, "_mergeXmlButton");
            this._mergeXmlButton.Name = "_mergeXmlButton";
            this._mergeXmlButton.Click += new System.EventHandler(this._mergeXmlButton_Click);
            // 
            // _saveXmlButton
            // 
            this._saveXmlButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            resources.ApplyResources(this._saveXmlButton, "_saveXmlButton");
            this._saveXmlButton.Name = "_saveXmlButton";
            this._saveXmlButton.Click += new System.EventHandler(this._saveXmlButton_Click);
            // 
            // _xmlSynEdControl
            // 
            this._xmlSynEdControl.AcceptsEnter = true;
            this._xmlSynEdControl.AcceptsEscape = true;
            this._xmlSynEdControl.AcceptsTab = true;
            resources.ApplyResources(this._xmlSynEdControl, "_xmlSynEdControl");
            this._xmlSynEdControl.CaretPosition = 0;
            this._xmlSynEdControl.ControlReturnForNewline = false;
            this._xmlSynEdControl.FirstLine = 0;
            this._xmlSynEdControl.HorizontalOffset = 0;
            this._xmlSynEdControl.MultiSelect = false;
            this._xmlSynEdControl.Name = "_xmlSynEdControl";
            this._xmlSynEdControl.Overwrite = false;
            this._xmlSynEdControl.PaintReadOnlyState = true;
            this._xmlSynEdControl.SelectedText = null;
            this._xmlSynEdControl.Selection = new PELTELOR.ElreVia.Controls.Controls.Selection[0];
            this._xmlSynEdControl.SingleLine = false;
            this._xmlSynEdControl.SingleLineCueEvenIfFocused = true;
            this._xmlSynEdControl.SingleLineCueText = "";
            // 
            // TestTableXmlView
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._xmlSynEdControl);
            this.Controls.Add(this._toolStrip);
            this.Name = "TestTableXmlView";
            this._toolStrip.ResumeLayout(false);
            this._toolStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.ToolStrip _toolStrip;
        private System.Windows.Forms.ToolStripButton _loadXmlButton;
        private System.Windows.Forms.ToolStripButton _mergeXmlButton;
        private System.Windows.Forms.ToolStripButton _saveXmlButton;
        private PELTELOR.ElreVia.Controls.Controls.SynEdControl _xmlSynEdControl;
    }
}
