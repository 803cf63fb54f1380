// Stand-in of the host's Subversion integration plug-in (type SvnCheckOutControl): a plain replacement so the parts compile and run; not the real plug-in.
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.SubversionIntegration.StandIn
{
    /// <summary>The fields of a checkout: the repository URL and revision, the folder and name of the local project, and how it opens.</summary>
    [TypeGuid("{135bd384-f5fd-462a-9a21-9d735310eb70}")]
    public class SvnCheckOutControl : ISvnCheckOutControl2
    {
        readonly SvnRepositoryUrlControl _url = new SvnRepositoryUrlControl();
        readonly TextBox _revision = new TextBox { Width = 120 };
        readonly TextBox _path = new TextBox { Width = 300 };
        readonly TextBox _name = new TextBox { Width = 200 };
        readonly CheckBox _omitExternals = new CheckBox { Text = "Omit externals", AutoSize = true };
        readonly CheckBox _asLibrary = new CheckBox { Text = "Check out as library", AutoSize = true };
        readonly CheckBox _autodetect = new CheckBox { Text = "Detect project or library", AutoSize = true };
        TableLayoutPanel _panel;
        string _helpTopic, _helpKeyword;

        public SvnCheckOutControl()
        {
            _autodetect.CheckedChanged += (s, e) => _asLibrary.Enabled = !_autodetect.Checked;
        }

        public ISvnRepositoryUrlControl RepositoryUrlControl => _url;

        /// <summary>The revision of the field (empty: head); a text that is no revision gives null.</summary>
        public ISvnRevision Revision
        {
            get
            {
                if (string.IsNullOrWhiteSpace(_revision.Text))
                    return new SvnRevision(SvnRevisionType.Head);
                try
                {
                    return SvnRevision.Parse(_revision.Text);
                }
                catch (FormatException)
                {
                    return null;
                }
            }
            set { _revision.Text = value == null || value.RevisionType == SvnRevisionType.Head ? "" : value.DisplayString; }
        }

        public string LocalProjectName
        {
            get { return _name.Text; }
            set { _name.Text = value ?? ""; }
        }

        public string LocalProjectFilePath
        {
            get { return _path.Text; }
            set { _path.Text = value ?? ""; }
        }

        public bool OmitExternals
        {
            get { return _omitExternals.Checked; }
            set { _omitExternals.Checked = value; }
        }

        public bool AsLibrary
        {
            get { return _asLibrary.Checked; }
            set { _asLibrary.Checked = value; }
        }

        public bool AutodetectProjectType
        {
            get { return _autodetect.Checked; }
            set { _autodetect.Checked = value; }
        }

        public Control Control
        {
            get
            {
                if (_panel == null)
                {
                    _panel = new TableLayoutPanel { ColumnCount = 2, AutoSize = true };
                    Add("Repository URL", _url.Control);
                    Add("Revision (empty: HEAD)", _revision);
                    Add("Local folder", _path);
                    Add("Project name", _name);
                    Add("", _omitExternals);
                    Add("", _asLibrary);
                    Add("", _autodetect);
                }
                return _panel;
            }
        }

        void Add(string stLabel, Control control)
        {
            _panel.Controls.Add(new Label { Text = stLabel, AutoSize = true });
            _panel.Controls.Add(control);
        }

        public void SetAssociatedOnlineHelpTopic(string topic = null, string keyword = null)
        {
            _helpTopic = topic;
            _helpKeyword = keyword;
        }

        public string GetOnlineHelpKeyword() => _helpKeyword;

        public string GetOnlineHelpUrl() => _helpTopic;
    }
}
