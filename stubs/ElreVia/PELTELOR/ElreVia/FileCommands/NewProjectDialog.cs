// Stand-in of the host (IDE core) type NewProjectDialog: a plain replacement so the parts compile and run; not the real host.
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.FileCommands
{
    /// <summary>
    /// The New Project dialog: a template (one of the project files of the templates folder), a name and a location.
    /// Choosing a template proposes its default name. OK checks the name and keeps the dialog open
    /// (DialogResult None) when it is not valid; the chosen values are then in <see cref="TemplatePath"/>,
    /// <see cref="ProjectName"/> and <see cref="ProjectLocation"/> (the project's folder: the location and the name).
    /// </summary>
    public class NewProjectDialog : Form
    {
        readonly TextBox _nameTextBox = new TextBox();
        readonly ComboBox _locationComboBox = new ComboBox();
        readonly ComboBox _templateComboBox = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
        readonly string[] _templatePaths;
        readonly Button _okButton = new Button { Text = "OK", DialogResult = DialogResult.OK };
        string _stTemplate;
        string _stName;
        string _stLocation;

        public NewProjectDialog(string stTemplateFolder, ProjectTemplate selectedTemplate, string stLocation)
        {
            TemplateFolder = stTemplateFolder;
            SelectedProjectTemplate = selectedTemplate;
            Text = "New Project";
            ClientSize = new System.Drawing.Size(460, 150);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = MaximizeBox = false;
            _nameTextBox.SetBounds(90, 12, 355, 23);
            _locationComboBox.SetBounds(90, 45, 355, 23);
            _locationComboBox.Items.AddRange(OptionsHelper.NewProjectLocations.ToArray());
            _locationComboBox.Text = stLocation;
            _templatePaths = Directory.GetFiles(stTemplateFolder, "*.project", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal).ToArray();
            _templateComboBox.SetBounds(90, 78, 355, 23);
            _templateComboBox.Items.AddRange(_templatePaths.Select(Path.GetFileNameWithoutExtension).ToArray());
            _templateComboBox.SelectedIndex = Array.IndexOf(_templatePaths, selectedTemplate.Path);
            _templateComboBox.SelectedIndexChanged += OnTemplateChanged;
            _okButton.SetBounds(289, 112, 75, 27);
            _okButton.Click += OnOkButtonClick;
            var cancelButton = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Bounds = new System.Drawing.Rectangle(370, 112, 75, 27) };
            Controls.AddRange(new Control[]
            {
                new Label { Text = "Name:", Location = new System.Drawing.Point(12, 15), AutoSize = true }, _nameTextBox,
                new Label { Text = "Location:", Location = new System.Drawing.Point(12, 48), AutoSize = true }, _locationComboBox,
                new Label { Text = "Template:", Location = new System.Drawing.Point(12, 81), AutoSize = true }, _templateComboBox,
                _okButton, cancelButton
            });
            AcceptButton = _okButton;
            CancelButton = cancelButton;
            _nameTextBox.Text = DefaultFileName;
        }

        public string TemplateFolder { get; }

        public ProjectTemplate SelectedProjectTemplate { get; private set; }

        /// <summary>The name a new project gets by default: the template's file name without its extension.</summary>
        public string DefaultFileName
        {
            get { return Path.GetFileNameWithoutExtension(SelectedProjectTemplate.DefaultFileName); }
        }

        public string TemplatePath
        {
            get { return _stTemplate; }
        }

        public string ProjectName
        {
            get { return _stName; }
        }

        public string ProjectLocation
        {
            get { return _stLocation; }
        }

        void OnTemplateChanged(object sender, EventArgs e)
        {
            SelectedProjectTemplate = new ProjectTemplate(_templatePaths[_templateComboBox.SelectedIndex]);
            _nameTextBox.Text = DefaultFileName;
        }

        void OnOkButtonClick(object sender, EventArgs e)
        {
            _stTemplate = SelectedProjectTemplate.Path;
            _stName = _nameTextBox.Text;
            _stLocation = Path.Combine(_locationComboBox.Text, _stName);
            string stError = FileCommandHelper.AssertNamingConventions(_stLocation, _stName, _stTemplate);
            if (stError != null)
            {
                Core.SystemInstances.Engine.MessageService.Error(stError);
                DialogResult = DialogResult.None;
                return;
            }
            OptionsHelper.AddNewProjectLocation(_locationComboBox.Text);
        }
    }
}
