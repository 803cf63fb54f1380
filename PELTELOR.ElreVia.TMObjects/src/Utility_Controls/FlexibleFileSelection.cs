// Written for this build: the older object driver's choice of a file (not shipped with 266): a path, a temporary file, or
// a test variable holding the path.
using System;
using System.IO;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.TMObjects.Utility_Controls
{
    public class FlexibleFileSelection : UserControl
    {
        readonly TableLayoutPanel _table = new TableLayoutPanel { ColumnCount = 2, RowCount = 1, Dock = DockStyle.Fill, AutoSize = true };
        readonly ComboBox _type = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
        readonly TextBox _path = new TextBox { Dock = DockStyle.Fill };

        public FlexibleFileSelection()
        {
            _type.Items.AddRange(Enum.GetNames(typeof(FileSelectionType)));
            _type.SelectedIndex = 0;
            _table.Controls.Add(_type, 0, 0);
            _table.Controls.Add(_path, 1, 0);
            Controls.Add(_table);
        }

        public FileSelectionType SelectionType
        {
            get { return (FileSelectionType)Math.Max(0, _type.SelectedIndex); }
            set { _type.SelectedIndex = (int)value; }
        }

        public Control SelectionTypeControl
        {
            get { return _type; }
        }

        public string FilePath
        {
            get { return _path.Text; }
            set { _path.Text = value ?? ""; }
        }

        /// <summary>The filter of the file dialog.</summary>
        public string FileFilter { get; set; }

        /// <summary>The dialog opens an existing file (else it saves one).</summary>
        public bool UseOpenDialog { get; set; }

        /// <summary>A file path must be given; for opening, the file must exist.</summary>
        public bool Validate(out string stMessage, out Control failedControl)
        {
            stMessage = null;
            failedControl = null;
            if (string.IsNullOrWhiteSpace(FilePath))
                stMessage = "A file must be given.";
            else if (UseOpenDialog && !File.Exists(FilePath))
                stMessage = "The file does not exist: " + FilePath;
            if (stMessage != null)
                failedControl = _path;
            return stMessage == null;
        }
    }
}
