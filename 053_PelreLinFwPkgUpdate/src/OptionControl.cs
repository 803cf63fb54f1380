/*
 * Options page for the two default download directories, one for firmware and one for extensions.
 * The constructor loads the labels and the current paths. The text boxes are read-only, so the
 * browse buttons are the only way to change a path. Save writes both paths back to the helpers.
 */
using System.Windows.Forms;

namespace PelreLin.FwPkg.Update
{
    public partial class OptionControl : UserControl
    {
        public OptionControl()
        {
            InitializeComponent();

            DefaultDirectory.Text = Resources.OPTION_CONTROL_ONLINE_DOWNLOAD_LABEL;
            TBDefaultDirectory.Text = FirmwareOptionsHelper.FirmwareDefaultDirectory;

            ExtensionDefaultDirectory.Text = Resources.OPTION_CONTROL_ONLINE_DOWNLOAD_EXTENSION_LABEL;
            TBExtensionDefaultDirectory.Text = ExtensionOptionsHelper.ExtensionDefaultDirectory;
        }

        /// <summary>
        /// Always succeeds and leaves stMessage and failedControl unchanged; both paths are written
        /// even if unchanged.
        /// </summary>
        public bool Save(ref string stMessage, ref Control failedControl)
        {
            FirmwareOptionsHelper.FirmwareDefaultDirectory = TBDefaultDirectory.Text;
            ExtensionOptionsHelper.ExtensionDefaultDirectory = TBExtensionDefaultDirectory.Text;
            return true;
        }

        private void BtnBrowseDirectory_Click(object sender, System.EventArgs e)
        {
            string targetDir = GetBrowseFolder(TBDefaultDirectory.Text, Resources.OPTION_DEFAULT_DIRECTORY_DESC);
            if (string.IsNullOrEmpty(targetDir) == false)
            {
                TBDefaultDirectory.Text = targetDir;
            }
        }

        private void BtnBrowseExtensionDirectory_Click(object sender, System.EventArgs e)
        {
            string targetDir = GetBrowseFolder(TBExtensionDefaultDirectory.Text, Resources.OPTION_EXTENSION_DEFAULT_DIRECTORY_DESC);
            if (string.IsNullOrEmpty(targetDir) == false)
            {
                TBExtensionDefaultDirectory.Text = targetDir;
            }
        }

        /// <summary>
        /// Returns SelectedPath whatever the dialog result, so after Cancel the caller gets
        /// defaultDir back and the text box keeps its value; the caller skips an empty result.
        /// </summary>
        private string GetBrowseFolder(string defaultDir, string desc)
        {
            FolderBrowserDialog fbd = new FolderBrowserDialog()
            {
                Description = desc,
                SelectedPath = defaultDir
            };

            fbd.ShowDialog();
            return fbd.SelectedPath;
        }
    }
}
