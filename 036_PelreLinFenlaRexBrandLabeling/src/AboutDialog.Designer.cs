using System.Drawing;
using System.Windows.Forms;
using PelreLin.FenlaRex.BrandLabeling.Properties;
using System.ComponentModel;

namespace PelreLin.FenlaRex.BrandLabeling
{
    /// <summary>
    /// Product Information Dialog.
    /// </summary>
    partial class AboutDialog : Form
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private Panel containerPannel;
        private PictureBox logoPictureBox;
        private Label label_version;
        private Label label_official_website;
        private Label label_release_date;
        private Button button_close;
        private RichTextBox richtextbox_warning;
        private LinkLabel link_official_website;
        private RichTextBox richtextbox_copyright;
        private RichTextBox richtextbox_productInfo;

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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof(AboutDialog));
            this.containerPannel = new Panel();
            this.richtextbox_productInfo = new RichTextBox();
            this.link_official_website = new LinkLabel();
            this.richtextbox_copyright = new RichTextBox();
            this.richtextbox_warning = new RichTextBox();
            this.button_close = new Button();
            this.label_release_date = new Label();
            this.label_version = new Label();
            this.label_official_website = new Label();
            this.logoPictureBox = new PictureBox();
            this.containerPannel.SuspendLayout();
            ((ISupportInitialize)(this.logoPictureBox)).BeginInit();
            this.SuspendLayout();
            this.containerPannel.Controls.Add(this.richtextbox_productInfo);
            this.containerPannel.Controls.Add(this.link_official_website);
            this.containerPannel.Controls.Add(this.richtextbox_copyright);
            this.containerPannel.Controls.Add(this.richtextbox_warning);
            this.containerPannel.Controls.Add(this.button_close);
            this.containerPannel.Controls.Add(this.label_release_date);
            this.containerPannel.Controls.Add(this.label_version);
            this.containerPannel.Controls.Add(this.label_official_website);
            this.containerPannel.Controls.Add(this.logoPictureBox);
            componentResourceManager.ApplyResources(this.containerPannel, "containerPannel");
            this.containerPannel.Name = "containerPannel";
            this.richtextbox_productInfo.BackColor = SystemColors.Control;
            this.richtextbox_productInfo.BorderStyle = BorderStyle.None;
            componentResourceManager.ApplyResources(this.richtextbox_productInfo, "richtextbox_productInfo");
            this.richtextbox_productInfo.Name = "richtextbox_productInfo";
            this.richtextbox_productInfo.ReadOnly = true;
            this.richtextbox_productInfo.TabStop = false;
            componentResourceManager.ApplyResources(this.link_official_website, "link_official_website");
            this.link_official_website.LinkBehavior = LinkBehavior.NeverUnderline;
            this.link_official_website.Name = "link_official_website";
            this.link_official_website.TabStop = true;
            this.link_official_website.LinkClicked += new LinkLabelLinkClickedEventHandler(this.OfficialWebsiteClicked);
            this.richtextbox_copyright.BackColor = SystemColors.Control;
            this.richtextbox_copyright.BorderStyle = BorderStyle.None;
            componentResourceManager.ApplyResources(this.richtextbox_copyright, "richtextbox_copyright");
            this.richtextbox_copyright.Name = "richtextbox_copyright";
            this.richtextbox_copyright.ReadOnly = true;
            this.richtextbox_copyright.TabStop = false;
            this.richtextbox_warning.BackColor = SystemColors.Control;
            this.richtextbox_warning.BorderStyle = BorderStyle.None;
            componentResourceManager.ApplyResources(this.richtextbox_warning, "richtextbox_warning");
            this.richtextbox_warning.Name = "richtextbox_warning";
            this.richtextbox_warning.ReadOnly = true;
            this.richtextbox_warning.TabStop = false;
            componentResourceManager.ApplyResources(this.button_close, "button_close");
            this.button_close.Name = "button_close";
            this.button_close.UseVisualStyleBackColor = true;
            this.button_close.Click += new System.EventHandler(this.CloseButtonClicked);
            componentResourceManager.ApplyResources(this.label_release_date, "label_release_date");
            this.label_release_date.Name = "label_release_date";
            componentResourceManager.ApplyResources(this.label_version, "label_version");
            this.label_version.Name = "label_version";
            componentResourceManager.ApplyResources(this.label_official_website, "label_official_website");
            this.label_official_website.Name = "label_official_website";
            this.logoPictureBox.Image = Resource.Logo_1281;
            componentResourceManager.ApplyResources(this.logoPictureBox, "logoPictureBox");
            this.logoPictureBox.Name = "logoPictureBox";
            this.logoPictureBox.TabStop = false;
            componentResourceManager.ApplyResources(this, "$this");
            this.Controls.Add(this.containerPannel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AboutDialog";
            this.ShowIcon = false;
            this.TopMost = true;
            this.Load += new System.EventHandler(this.OnLoad);
            this.containerPannel.ResumeLayout(false);
            this.containerPannel.PerformLayout();
            ((ISupportInitialize)(this.logoPictureBox)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
