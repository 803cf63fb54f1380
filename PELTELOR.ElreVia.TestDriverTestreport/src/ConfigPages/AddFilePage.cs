using System.Windows.Forms;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Storage;

namespace PELTELOR.ElreVia.TestDriverTestreport.ConfigPages
{
    /// <summary>The page of AddFile: the file to add (typed or browsed) and the optional output variable.</summary>
    public class AddFilePage : ConfigPageBase
    {
        readonly TextBox _fileNameTextBox = new TextBox();
        readonly TextBox _outputVariableTextBox = new TextBox();

        public AddFilePage(ITestAction action)
            : base(action)
        {
            var browseButton = new Button { Text = "...", AutoSize = true };
            browseButton.Click += (sender, e) => Browse();
            AddRow(TestActionAddFile.CFG_FILE_NAME, Strings.Description_CFG_FILE_NAME, _fileNameTextBox, browseButton);
            AddRow(TestActionAddFile.CFG_OUTPUT_VARIABLE, Strings.Description_CFG_OUTPUT_VARIABLE, _outputVariableTextBox);
        }

        void Browse()
        {
            using (var dialog = new OpenFileDialog { Title = Strings.DialogTitle_AddFileToTestReport, Filter = Strings.FileFilter_AddFile, FileName = _fileNameTextBox.Text })
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    _fileNameTextBox.Text = dialog.FileName;
                    Save();
                }
            }
        }

        protected override void Load(ITestDataAccess dataAccess)
        {
            _fileNameTextBox.Text = dataAccess.ReadString(TestActionAddFile.CFG_FILE_NAME, string.Empty);
            _outputVariableTextBox.Text = dataAccess.ReadString(TestActionAddFile.CFG_OUTPUT_VARIABLE, string.Empty);
        }

        public override void Save()
        {
            _dataAccess.UpdateString(TestActionAddFile.CFG_FILE_NAME, _fileNameTextBox.Text);
            // The output variable is optional: an empty box leaves it out.
            if (string.IsNullOrEmpty(_outputVariableTextBox.Text))
                _dataAccess.Remove(TestActionAddFile.CFG_OUTPUT_VARIABLE);
            else
                _dataAccess.UpdateString(TestActionAddFile.CFG_OUTPUT_VARIABLE, _outputVariableTextBox.Text);
        }
    }
}
