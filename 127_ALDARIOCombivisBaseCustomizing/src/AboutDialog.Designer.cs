namespace ALDARIO.Combivis.Base.Customizing
{
    partial class AboutDialog
    {
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AboutDialog));
            this._panel = new System.Windows.Forms.Panel();
            this.panelSplashImage = new System.Windows.Forms.Panel();
            this.buttonClose = new System.Windows.Forms.Button();
            this.tableLayoutPanelDetails = new System.Windows.Forms.TableLayoutPanel();
            this.labelLicenseOrRegistrationHeader = new System.Windows.Forms.Label();
            this.labelLicenseOrRegistration = new System.Windows.Forms.Label();
            this.labelProfileHeader = new System.Windows.Forms.Label();
            this.labelVersionHeader = new System.Windows.Forms.Label();
            this.labelVersion = new System.Windows.Forms.Label();
            this.labelProfile = new System.Windows.Forms.Label();
            this.labelTestversion = new System.Windows.Forms.Label();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.linkLabelHomepage = new System.Windows.Forms.LinkLabel();
            this.labelCopyright = new System.Windows.Forms.Label();
            this.buttonVersionInfo = new System.Windows.Forms.Button();
            this.panelHorizontalLine = new System.Windows.Forms.Panel();
            this._panel.SuspendLayout();
            this.panelSplashImage.SuspendLayout();
            this.tableLayoutPanelDetails.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // _panel
            // 
            resources.ApplyResources(this._panel, "_panel");
            this._panel.BackColor = System.Drawing.Color.White;
            this._panel.Controls.Add(this.panelSplashImage);
            this._panel.Controls.Add(this.tableLayoutPanel1);
            this._panel.Name = "_panel";
            this._panel.Click += new System.EventHandler(this.closeForm);
            // 
            // panelSplashImage
            // 
            resources.ApplyResources(this.panelSplashImage, "panelSplashImage");
            this.panelSplashImage.BackgroundImage = global::ALDARIO.Combivis.Base.Customizing.Properties.Resources.splash_full;
            this.panelSplashImage.Controls.Add(this.buttonClose);
            this.panelSplashImage.Controls.Add(this.tableLayoutPanelDetails);
            this.panelSplashImage.Controls.Add(this.labelTestversion);
            this.panelSplashImage.Name = "panelSplashImage";
            this.panelSplashImage.Click += new System.EventHandler(this.closeForm);
            // 
            // buttonClose
            // 
            resources.ApplyResources(this.buttonClose, "buttonClose");
            this.buttonClose.BackColor = System.Drawing.Color.LightGray;
            this.buttonClose.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(64, 64, 64);
            this.buttonClose.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
            this.buttonClose.Name = "buttonClose";
            this.buttonClose.UseVisualStyleBackColor = false;
            this.buttonClose.Click += new System.EventHandler(this.closeForm);
            // 
            // tableLayoutPanelDetails
            // 
            resources.ApplyResources(this.tableLayoutPanelDetails, "tableLayoutPanelDetails");
            this.tableLayoutPanelDetails.BackColor = System.Drawing.Color.Transparent;
            this.tableLayoutPanelDetails.Controls.Add(this.labelLicenseOrRegistrationHeader, 0, 2);
            this.tableLayoutPanelDetails.Controls.Add(this.labelLicenseOrRegistration, 0, 2);
            this.tableLayoutPanelDetails.Controls.Add(this.labelProfileHeader, 0, 1);
            this.tableLayoutPanelDetails.Controls.Add(this.labelVersionHeader, 0, 0);
            this.tableLayoutPanelDetails.Controls.Add(this.labelVersion, 1, 0);
            this.tableLayoutPanelDetails.Controls.Add(this.labelProfile, 1, 1);
            this.tableLayoutPanelDetails.Name = "tableLayoutPanelDetails";
            // 
            // labelLicenseOrRegistrationHeader
            // 
            resources.ApplyResources(this.labelLicenseOrRegistrationHeader, "labelLicenseOrRegistrationHeader");
            this.labelLicenseOrRegistrationHeader.BackColor = System.Drawing.Color.Transparent;
            this.labelLicenseOrRegistrationHeader.ForeColor = System.Drawing.Color.DimGray;
            this.labelLicenseOrRegistrationHeader.Name = "labelLicenseOrRegistrationHeader";
            // 
            // labelLicenseOrRegistration
            // 
            resources.ApplyResources(this.labelLicenseOrRegistration, "labelLicenseOrRegistration");
            this.labelLicenseOrRegistration.AutoEllipsis = true;
            this.labelLicenseOrRegistration.BackColor = System.Drawing.Color.Transparent;
            this.labelLicenseOrRegistration.ForeColor = System.Drawing.Color.DimGray;
            this.labelLicenseOrRegistration.Name = "labelLicenseOrRegistration";
            // 
            // labelProfileHeader
            // 
            resources.ApplyResources(this.labelProfileHeader, "labelProfileHeader");
            this.labelProfileHeader.BackColor = System.Drawing.Color.Transparent;
            this.labelProfileHeader.ForeColor = System.Drawing.Color.DimGray;
            this.labelProfileHeader.Name = "labelProfileHeader";
            // 
            // labelVersionHeader
            // 
            resources.ApplyResources(this.labelVersionHeader, "labelVersionHeader");
            this.labelVersionHeader.BackColor = System.Drawing.Color.Transparent;
            this.labelVersionHeader.ForeColor = System.Drawing.Color.DimGray;
            this.labelVersionHeader.Name = "labelVersionHeader";
            // 
            // labelVersion
            // 
            resources.ApplyResources(this.labelVersion, "labelVersion");
            this.labelVersion.AutoEllipsis = true;
            this.labelVersion.BackColor = System.Drawing.Color.Transparent;
            this.labelVersion.ForeColor = System.Drawing.Color.DimGray;
            this.labelVersion.Name = "labelVersion";
            // 
            // labelProfile
            // 
            resources.ApplyResources(this.labelProfile, "labelProfile");
            this.labelProfile.AutoEllipsis = true;
            this.labelProfile.BackColor = System.Drawing.Color.Transparent;
            this.labelProfile.ForeColor = System.Drawing.Color.DimGray;
            this.labelProfile.Name = "labelProfile";
            // 
            // labelTestversion
            // 
            resources.ApplyResources(this.labelTestversion, "labelTestversion");
            this.labelTestversion.BackColor = System.Drawing.Color.Transparent;
            this.labelTestversion.ForeColor = System.Drawing.Color.Red;
            this.labelTestversion.Name = "labelTestversion";
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.linkLabelHomepage, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.labelCopyright, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.buttonVersionInfo, 2, 1);
            this.tableLayoutPanel1.Controls.Add(this.panelHorizontalLine, 0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // linkLabelHomepage
            // 
            resources.ApplyResources(this.linkLabelHomepage, "linkLabelHomepage");
            this.linkLabelHomepage.Name = "linkLabelHomepage";
            this.linkLabelHomepage.TabStop = true;
            this.linkLabelHomepage.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelHomepage_LinkClicked);
            // 
            // labelCopyright
            // 
            resources.ApplyResources(this.labelCopyright, "labelCopyright");
            this.labelCopyright.Name = "labelCopyright";
            this.labelCopyright.Click += new System.EventHandler(this.closeForm);
            // 
            // buttonVersionInfo
            // 
            resources.ApplyResources(this.buttonVersionInfo, "buttonVersionInfo");
            this.buttonVersionInfo.Name = "buttonVersionInfo";
            this.buttonVersionInfo.UseVisualStyleBackColor = true;
            this.buttonVersionInfo.Click += new System.EventHandler(this.buttonVersionInfo_Click);
            // 
            // panelHorizontalLine
            // 
            resources.ApplyResources(this.panelHorizontalLine, "panelHorizontalLine");
            this.panelHorizontalLine.BackColor = System.Drawing.Color.DimGray;
            this.tableLayoutPanel1.SetColumnSpan(this.panelHorizontalLine, 3);
            this.panelHorizontalLine.ForeColor = System.Drawing.Color.Black;
            this.panelHorizontalLine.Name = "panelHorizontalLine";
            // 
            // AboutDialog
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Black;
            this.ControlBox = false;
            this.Controls.Add(this._panel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AboutDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.AboutDialog_Load);
            this.Click += new System.EventHandler(this.closeForm);
            this._panel.ResumeLayout(false);
            this._panel.PerformLayout();
            this.panelSplashImage.ResumeLayout(false);
            this.panelSplashImage.PerformLayout();
            this.tableLayoutPanelDetails.ResumeLayout(false);
            this.tableLayoutPanelDetails.PerformLayout();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Panel _panel;
        private System.Windows.Forms.LinkLabel linkLabelHomepage;
        private System.Windows.Forms.Label labelProfile;
        private System.Windows.Forms.Panel panelSplashImage;
        private System.Windows.Forms.Button buttonVersionInfo;
        private System.Windows.Forms.Label labelTestversion;
        private System.Windows.Forms.Label labelCopyright;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Label labelVersion;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanelDetails;
        private System.Windows.Forms.Label labelProfileHeader;
        private System.Windows.Forms.Label labelVersionHeader;
        private System.Windows.Forms.Panel panelHorizontalLine;
        private System.Windows.Forms.Label labelLicenseOrRegistrationHeader;
        private System.Windows.Forms.Label labelLicenseOrRegistration;
        private System.Windows.Forms.Button buttonClose;
    }
}
