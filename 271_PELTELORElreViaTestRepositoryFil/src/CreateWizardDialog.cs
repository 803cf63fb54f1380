/*
 * Lets the user pick a folder for a new repository, typing it or choosing it with a folder
 * browser, and exposes the choice as RepositoryLocation. Each text change re-checks the path and
 * shows or clears an error icon. The icon only warns: nothing in this form stops the Create button
 * from closing the dialog with OK.
 */
using System;
using System.Windows.Forms;
using System.IO;

namespace PELTELOR.ElreVia.TestRepositoryFileSystem
{
    public partial class CreateWizardDialog : Form
    {        
        public CreateWizardDialog()
        {
            InitializeComponent();

            // A negative padding moves the error icon 20 pixels over the right end of the text box
            // instead of beside it.
            _errorProvider.SetIconPadding(_locationTextBox, -20);
        }

        public string RepositoryLocation
        {
            get
            {
                return _locationTextBox.Text;
            }
            set
            {
                _locationTextBox.Text = value;
            }
        }

        private void _locationButton_Click(object sender, EventArgs e)
        {
            FolderBrowserDialog folderDialog = new FolderBrowserDialog();
            // The browser only starts at the typed folder if that folder exists.
            if (Directory.Exists(_locationTextBox.Text))
                folderDialog.SelectedPath = _locationTextBox.Text;

            if (folderDialog.ShowDialog(ParentForm) == DialogResult.OK)
            {
                _locationTextBox.Text = folderDialog.SelectedPath;
            }
        }


        private void _locationTextBox_TextChanged(object sender, EventArgs e)
        {
            // Checks run in order and the first failure wins, so an empty box shows no error at
            // all.
            if(string.IsNullOrWhiteSpace(_locationTextBox.Text))
            {
                _errorProvider.SetError(_locationTextBox, string.Empty);
                return;
            }
            if (!Directory.Exists(_locationTextBox.Text))
            {
                _errorProvider.SetError(_locationTextBox, Strings.Error_NoDirectory);
                return;
            }
            // A relative path that exists under the current directory passes the check above but
            // fails here.
            if (!Path.IsPathRooted(_locationTextBox.Text))
            {
                _errorProvider.SetError(_locationTextBox, Strings.Error_NoAbsolutePath);
                return;
            }
            _errorProvider.SetError(_locationTextBox, string.Empty);
        }

        
    }
}
