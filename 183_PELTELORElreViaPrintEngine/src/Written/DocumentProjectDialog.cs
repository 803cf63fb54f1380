// Written for this build: the "Document project" dialog (not shipped with the part): picks the objects to document, the title page and the table of contents.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.PrintEngine
{
    /// <summary>
    /// Lists the objects of the primary project (in project order, indented by depth) to check; the choice starts with
    /// what the user documented last and is kept for the next time when confirmed.
    /// </summary>
    internal class DocumentProjectDialog : Form
    {
        readonly CheckedListBox _objects = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true };
        readonly CheckBox _titlePage = new CheckBox { AutoSize = true };
        readonly CheckBox _toc = new CheckBox { AutoSize = true };
        readonly List<Guid> _objectGuids = new List<Guid>();

        public DocumentProjectDialog()
        {
            Text = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "DocumentProjectDialogTitle");
            _titlePage.Text = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "TitlePage");
            _toc.Text = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "TableOfContents");
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, AutoSize = true };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, AutoSize = true };
            var bar = new FlowLayoutPanel { Dock = DockStyle.Bottom, AutoSize = true };
            bar.Controls.AddRange(new Control[] { _titlePage, _toc, ok, cancel });
            Controls.Add(_objects);
            Controls.Add(bar);
            AcceptButton = ok;
            CancelButton = cancel;
            Width = 420;
            Height = 480;

            HashSet<Guid> lastSelected = new HashSet<Guid>(UserProjectOptionsHelper.DocumentProjectSelectedObjects);
            var project = APEnvironment.Engine.Projects.PrimaryProject;
            if (project != null)
            {
                foreach (IPSNode node in APEnvironment.ObjectMgr.GetProjectStructure(project.Handle).GetNodes())
                    AddNode(node, 0, lastSelected);
            }
            _titlePage.Checked = UserProjectOptionsHelper.DocumentProjectTitlePage;
            _toc.Checked = UserProjectOptionsHelper.DocumentProjectTableOfContents;
            FormClosed += (s, e) => { if (DialogResult == DialogResult.OK) Remember(); };
        }

        void AddNode(IPSNode node, int nDepth, HashSet<Guid> lastSelected)
        {
            _objectGuids.Add(node.ObjectGuid);
            _objects.Items.Add(new string(' ', 4 * nDepth) + node.GetName(false), lastSelected.Count == 0 || lastSelected.Contains(node.ObjectGuid));
            foreach (IPSNode child in node.GetNodes())
                AddNode(child, nDepth + 1, lastSelected);
        }

        /// <summary>The checked objects, in project order.</summary>
        public Guid[] SelectedObjects
        {
            get { return _objects.CheckedIndices.Cast<int>().Select(i => _objectGuids[i]).ToArray(); }
        }

        public bool TitlePage
        {
            get { return _titlePage.Checked; }
            set { _titlePage.Checked = value; }
        }

        public bool Toc
        {
            get { return _toc.Checked; }
            set { _toc.Checked = value; }
        }

        /// <summary>Checks exactly the objects given.</summary>
        internal void Select(IEnumerable<Guid> objects)
        {
            var set = new HashSet<Guid>(objects);
            for (int i = 0; i < _objectGuids.Count; i++)
                _objects.SetItemChecked(i, set.Contains(_objectGuids[i]));
        }

        /// <summary>Keeps the choice for the next time (the user's options of the project).</summary>
        internal void Remember()
        {
            UserProjectOptionsHelper.DocumentProjectSelectedObjects = SelectedObjects;
            UserProjectOptionsHelper.DocumentProjectTitlePage = TitlePage;
            UserProjectOptionsHelper.DocumentProjectTableOfContents = Toc;
        }
    }
}
