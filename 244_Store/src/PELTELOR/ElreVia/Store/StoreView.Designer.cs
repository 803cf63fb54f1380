using System;

namespace PELTELOR.ElreVia.Store
{
    partial class StoreView
    {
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
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StoreView));
            this._toolBar = new TD.SandBar.ToolBar();
            this._backButton = new TD.SandBar.ButtonItem();
            this._forwardButton = new TD.SandBar.ButtonItem();
            this._homeButton = new TD.SandBar.ButtonItem();
            this._blankLabel = new TD.SandBar.LabelItem();
            System.Windows.Forms.Panel panel1 = new System.Windows.Forms.Panel();
            panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            if (this._webBrowser != null)
            {
                panel1.Controls.Add(this._webBrowser.Control);
            }
            panel1.Controls.Add(this._toolBar);
            resources.ApplyResources(panel1, "panel1");
            panel1.Name = "panel1";
            // 
            // _webBrowser
            // 
            if (this._webBrowser != null)
            {
                resources.ApplyResources(this._webBrowser, "_webBrowser");
            }
            // 
            // toolBar1
            // 
            resources.ApplyResources(this._toolBar, "toolBar1");
            this._toolBar.Guid = new System.Guid("7cfb03f0-d2e0-4e83-9395-dd3f38fd7a21");
            this._toolBar.Items.AddRange(new TD.SandBar.ToolbarItemBase[] {
            this._backButton,
            this._forwardButton,
            this._homeButton,
            this._blankLabel});
            this._toolBar.Name = "toolBar1";
            this._toolBar.Renderer = new TD.SandBar.WhidbeyRenderer();
            // 
            // _backButton
            // 
            this._backButton.Icon = ((System.Drawing.Icon)(resources.GetObject("_backButton.Icon")));
            resources.ApplyResources(this._backButton, "_backButton");
            this._backButton.Activate += new System.EventHandler(this.BackButtonClicked);
            // 
            // _forwardButton
            // 
            this._forwardButton.Icon = ((System.Drawing.Icon)(resources.GetObject("_forwardButton.Icon")));
            resources.ApplyResources(this._forwardButton, "_forwardButton");
            this._forwardButton.Activate += new System.EventHandler(this.ForwardButtonClicked);
            // 
            // _homeButton
            // 
            this._homeButton.BeginGroup = true;
            this._homeButton.Icon = ((System.Drawing.Icon)(resources.GetObject("_homeButton.Icon")));
            resources.ApplyResources(this._homeButton, "_homeButton");
            this._homeButton.Activate += new System.EventHandler(this.HomeButtonClicked);
            // 
            // _blankLabel
            // 
            this._blankLabel.Stretch = true;
            this._blankLabel.Text = "";
            // 
            // StoreView
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(panel1);
            this.Name = "StoreView";
            panel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion

        private TD.SandBar.ToolBar _toolBar;
        private TD.SandBar.ButtonItem _backButton;
        private TD.SandBar.ButtonItem _forwardButton;
        private TD.SandBar.ButtonItem _homeButton;
        private TD.SandBar.LabelItem _blankLabel;
    }
}
