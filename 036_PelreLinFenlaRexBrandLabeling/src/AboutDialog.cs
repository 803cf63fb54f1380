using System;
using System.Windows.Forms;
using PelreLin.FenlaRex.BrandLabeling.Properties;
using System.Globalization;
using System.Drawing;
using System.Diagnostics;
using System.Reflection;

namespace PelreLin.FenlaRex.BrandLabeling
{
    /// <summary>
    /// Product Information
    /// </summary>
    public partial class AboutDialog : Form
    {
        /// <summary>
        /// The Setting of ProductName Prefix's Color
        /// </summary>
        private const string ProductNamePrefixColor = "#0087DC";

        /// <summary>
        /// Length of the product name prefix to color.
        /// </summary>
        private const int SelectionLegnth = 3;

        /// <summary>
        /// AboutDialog constructor
        /// </summary>
        public AboutDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Called When Load.
        /// </summary>
        /// <param name="sender">sender object</param>
        /// <param name="e">EventArgs</param>
        private void OnLoad(object sender, EventArgs e)
        {
            InitTitle();
            InitProductName();
            InitVersion();
            InitReleaseDate();
            InitCopyRight();
            InitOfficialWebsite();
            InitWarning();
            InitCloseButton();
        }

        /// <summary>
        /// Init Dialog Title
        /// </summary>
        private void InitTitle()
        {
            Text = Resource.AboutTitle;
        }

        /// <summary>
        /// Init ProductName Richtextbox.
        /// </summary>
        private void InitProductName()
        {
            // Black is applied to all of the text first, then the prefix is recoloured. Reversing
            // the order would paint the prefix black again.
            ResetColorForDisableControl(richtextbox_productInfo);
            richtextbox_productInfo.SelectionStart = 0;
            // Only the first 3 characters are coloured. A product name shorter than that is
            // coloured in full.
            richtextbox_productInfo.SelectionLength = SelectionLegnth;
            ColorConverter colorConverter = new ColorConverter();
            // The HTML-style hex string parses to RGB (0, 135, 220).
            Color selectionColor = (Color)colorConverter.ConvertFromString(ProductNamePrefixColor);
            richtextbox_productInfo.SelectionColor = selectionColor;
        }

        /// <summary>
        /// Init Product Version Label
        /// Product version is got from Product AssemblyInfo.cs.
        /// </summary>
        private void InitVersion()
        {
            label_version.Text = Resource.VersionLiteral + " " + string.Format(CultureInfo.CurrentCulture, Resource.VersionInfo, AssemblyHelper.GetProductVersion(typeof(AboutDialog).Assembly));
        }

        /// <summary>
        /// Init Release Date Label
        /// </summary>
        private void InitReleaseDate()
        {
            DateTime buildTime = AssemblyHelper.GetBuildDateTime(typeof(AboutDialog).Assembly);
            // In a custom format, "/" is the culture's date separator. The result can show another
            // separator in some cultures.
            string date = buildTime.ToString("yyyy/MM/dd", Resource.Culture);
            label_release_date.Text = string.Format(CultureInfo.CurrentCulture, Resource.ReleaseDateInfo, date);
        }

        /// <summary>
        /// Init CopyRight Richtextbox
        /// </summary>
        private void InitCopyRight()
        {
            ResetColorForDisableControl(richtextbox_copyright);
        }

        /// <summary>
        /// Init Link Richtextbox.
        /// </summary>
        private void InitOfficialWebsite()
        {
            label_official_website.Text = Resource.OfficialWebsite;
            link_official_website.Text = Resource.OfficialWebsiteURL;
            // Puts the link just right of the label's current width and keeps the link's own Y.
            // The label text is set first, so any width change from it applies here.
            link_official_website.Location = new Point(label_official_website.Location.X + label_official_website.Size.Width, link_official_website.Location.Y);
        }

        /// <summary>
        /// Init Warning Richtextbox.
        /// </summary>
        private void InitWarning()
        {
            richtextbox_warning.Text = Resource.WarningText;
            // Must follow the Text assignment. The black colour covers only the text present when
            // it runs.
            ResetColorForDisableControl(richtextbox_warning);
        }

        /// <summary>
        /// Init Close Button.
        /// </summary>
        private void InitCloseButton()
        {
            button_close.Text = Resource.CloseButton;
        }

        /// <summary>
        /// Rest Text Color For Disabled TextBox.
        /// Disabled(ReadOnly) TextBox text is gray, we need set color for black.
        /// </summary>
        /// <param name="richTextBox">target richTextBox</param>
        private void ResetColorForDisableControl(RichTextBox richTextBox)
        {
            richTextBox.SelectAll();
            richTextBox.SelectionColor = Color.Black;
        }

        /// <summary>
        /// Close Button Clicked.
        /// </summary>
        /// <param name="sender">sender object</param>
        /// <param name="e">EventArgs</param>
        private void CloseButtonClicked(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Official Website Clicked.
        /// </summary>
        /// <param name="sender">sender object</param>
        /// <param name="e">Link Clicked</param>
        private void OfficialWebsiteClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // LinkLabel derives from Label, so the text read here is the URL set in
            // InitOfficialWebsite.
            OpenWebsite((sender as Label)?.Text);
        }

        /// <summary>
        /// Open WebSite
        /// </summary>
        /// <param name="webAddr">Website Address</param>
        public void OpenWebsite(string webAddr)
        {
            try
            {
                // Starting a URL hands it to the system's default handler.
                Process.Start(webAddr);
            }
            catch
            {
                // Every failure to start is reported as a missing browser.
                MessageBox.Show(Resource.BrowserNotInstalled, Resource.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Handled here before the focused control sees the key. Returning true marks Escape as
            // consumed.
            if (keyData == Keys.Escape)
            {
                Close();
                return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }
    }
}
