// Written for this build: the older object driver's choice of an object by its path (not shipped with 266): a title and a
// text box holding the dotted path.
using System.Windows.Forms;

namespace PELTELOR.ElreVia.TMObjects.Utility_Controls
{
    public class SelectObjectControl : UserControl
    {
        readonly TableLayoutPanel _table = new TableLayoutPanel { ColumnCount = 2, RowCount = 1, Dock = DockStyle.Fill, AutoSize = true };
        readonly Label _title = new Label { AutoSize = true };
        readonly TextBox _path = new TextBox { Dock = DockStyle.Fill };

        public SelectObjectControl()
        {
            _table.Controls.Add(_title, 0, 0);
            _table.Controls.Add(_path, 1, 0);
            Controls.Add(_table);
        }

        public TableLayoutPanel MainTable
        {
            get { return _table; }
        }

        public string Title
        {
            get { return _title.Text; }
            set { _title.Text = value; }
        }

        public string ObjectPath
        {
            get { return _path.Text; }
            set { _path.Text = value ?? ""; }
        }

        /// <summary>The path is that of the object manager (not of a structured view's nodes).</summary>
        public bool UseObjectManagerPath { get; set; }

        public Control PathControl
        {
            get { return _path; }
        }
    }
}
