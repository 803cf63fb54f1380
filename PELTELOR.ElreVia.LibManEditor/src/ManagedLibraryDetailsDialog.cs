// Missing code of part 141 (library manager editor), written for this build: the details of an installed library.
using System;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.LibManEditor
{
    /// <summary>The values of an installed library: names, version, company, namespace, repository, file and the libraries it references.</summary>
    public class ManagedLibraryDetailsDialog : Form
    {
        readonly ListView _listView = new ListView();
        readonly Button _closeButton = new Button();

        public ManagedLibraryDetailsDialog()
        {
            Text = Strings.LibraryDetailsTitle;
            ClientSize = new Size(520, 320);
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            _listView.View = View.Details;
            _listView.FullRowSelect = true;
            _listView.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            _listView.Columns.Add(Strings.DetailsProperty, 150);
            _listView.Columns.Add(Strings.DetailsValue, 340);
            _listView.SetBounds(8, 8, 504, 272);
            _listView.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            _closeButton.Text = Strings.Close;
            _closeButton.SetBounds(428, 288, 84, 24);
            _closeButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            _closeButton.DialogResult = DialogResult.Cancel;
            CancelButton = _closeButton;
            Controls.AddRange(new Control[] { _listView, _closeButton });
        }

        /// <summary>Fills the dialog with the library of the repository (the guid is not used).</summary>
        public void Initialize(IManagedLibrary library, IManagedLibraryRepository repository, Guid objectGuid)
        {
            _listView.Items.Clear();
            Add(Strings.ColumnName, library.DisplayName);
            Add(Strings.DetailsTitle, library.Title);
            Add(Strings.Version, library.Version == null ? string.Empty : library.Version.ToString());
            Add(Strings.DetailsCompany, library.Company);
            Add(Strings.ColumnNamespace, library.DefaultNamespace);
            if (repository != null)
            {
                Add(Strings.DetailsRepository, repository.Name);
                Add(Strings.DetailsFile, APEnvironment.ManagedLibraryMgr.GetFilePath(library));
            }
            foreach (string stDependency in library.Dependencies ?? new string[0])
                Add(Strings.DetailsReferences, stDependency);
        }

        /// <summary>The rows shown: property and value.</summary>
        public string[][] Rows
        {
            get
            {
                var rows = new string[_listView.Items.Count][];
                for (int i = 0; i < rows.Length; i++)
                    rows[i] = new[] { _listView.Items[i].Text, _listView.Items[i].SubItems[1].Text };
                return rows;
            }
        }

        void Add(string stProperty, string stValue)
        {
            _listView.Items.Add(new ListViewItem(new[] { stProperty, stValue ?? string.Empty }));
        }
    }
}
