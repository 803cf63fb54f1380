// Missing code of part 141 (library manager editor), written for this build: the properties of the libraries chosen in the editor.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.LibManEditor
{
    /// <summary>
    /// The properties of one or more references: namespace, the four reference attributes (a check box is undetermined
    /// when the references differ), the version of managed libraries and the default library of placeholders. An empty
    /// text and an undetermined check box leave the references as they are.
    /// </summary>
    public class PropertiesDialog : Form
    {
        readonly TextBox _namespaceBox = new TextBox();
        readonly CheckBox _hideBox = new CheckBox();
        readonly CheckBox _publishBox = new CheckBox();
        readonly CheckBox _qualifiedBox = new CheckBox();
        readonly CheckBox _optionalBox = new CheckBox();
        readonly ComboBox _versionBox = new ComboBox();
        readonly TextBox _defaultLibraryBox = new TextBox();
        readonly Button _okButton = new Button();
        readonly Button _cancelButton = new Button();
        string _stInitialNamespace = string.Empty;
        string _stInitialVersion = string.Empty;
        string _stInitialDefaultLibrary = string.Empty;
        CheckState[] _initialStates = new CheckState[4];

        public PropertiesDialog()
        {
            Text = Strings.PropertiesTitle;
            ClientSize = new Size(400, 250);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            int y = 8;
            AddRow(Strings.ColumnNamespace + ":", _namespaceBox, ref y);
            AddRow(Strings.Version + ":", _versionBox, ref y);
            AddRow(Strings.DefaultLibrary + ":", _defaultLibraryBox, ref y);
            foreach (var box in new[] { Tuple.Create(_hideBox, Strings.HideWhenReferencedAsDependency), Tuple.Create(_publishBox, Strings.PublishSymbolsInContainer),
                Tuple.Create(_qualifiedBox, Strings.QualifiedAccessOnly), Tuple.Create(_optionalBox, Strings.OptionalReference) })
            {
                box.Item1.Text = box.Item2;
                box.Item1.ThreeState = true;
                box.Item1.SetBounds(8, y, 384, 20);
                Controls.Add(box.Item1);
                y += 24;
            }
            _okButton.Text = Strings.OK;
            _okButton.SetBounds(216, y + 8, 84, 24);
            _okButton.DialogResult = DialogResult.OK;
            _cancelButton.Text = Strings.Cancel;
            _cancelButton.SetBounds(308, y + 8, 84, 24);
            _cancelButton.DialogResult = DialogResult.Cancel;
            AcceptButton = _okButton;
            CancelButton = _cancelButton;
            Controls.AddRange(new Control[] { _okButton, _cancelButton });
            ClientSize = new Size(400, y + 40);
        }

        void AddRow(string stLabel, Control control, ref int y)
        {
            var label = new Label { Text = stLabel };
            label.SetBounds(8, y + 2, 120, 20);
            control.SetBounds(132, y, 260, 20);
            Controls.Add(label);
            Controls.Add(control);
            y += 28;
        }

        /// <summary>Fills the dialog with the references of the ids (of the object); libraries of the list offer no other version.</summary>
        public void Initialize(ILibManObject libManObject, long[] itemIds, IList<string> blacklist)
        {
            List<ILibManItem> items = itemIds.Select(id => libManObject.Find(id)).Where(item => item != null).ToList();
            if (items.Count == 0)
                return;

            _stInitialNamespace = Same(items.Select(item => item.Namespace ?? string.Empty));
            _namespaceBox.Text = _stInitialNamespace;

            var attributes = items.Select(ExtendedLibManItemAttributes.CreateFromItem).ToList();
            _initialStates = new[]
            {
                State(attributes.Select(a => a.HideWhenReferencedAsDependency)),
                State(attributes.Select(a => a.PublishSymbolsInContainer)),
                State(attributes.Select(a => a.QualifiedOnly)),
                State(attributes.Select(a => a.Optional))
            };
            _hideBox.CheckState = _initialStates[0];
            _publishBox.CheckState = _initialStates[1];
            _qualifiedBox.CheckState = _initialStates[2];
            _optionalBox.CheckState = _initialStates[3];

            // The version can be chosen when all references are managed libraries of one title and company.
            _versionBox.DropDownStyle = ComboBoxStyle.DropDownList;
            _versionBox.Enabled = false;
            if (items.All(item => item is IManagedLibManItem))
            {
                var names = items.Select(item => Parse(item.Name)).ToList();
                if (names.All(n => n != null) && names.Select(n => n.Item1 + "|" + n.Item3).Distinct(StringComparer.OrdinalIgnoreCase).Count() == 1)
                {
                    _stInitialVersion = Same(names.Select(n => n.Item2));
                    var versions = APEnvironment.ManagedLibraryMgr.GetAllLibraries(true).Select(lib => Parse(lib.DisplayName))
                        .Where(n => n != null && string.Equals(n.Item1, names[0].Item1, StringComparison.OrdinalIgnoreCase) && string.Equals(n.Item3, names[0].Item3, StringComparison.OrdinalIgnoreCase)
                            && !Common.IsLibraryBlacklistedInDeviceDescr(string.Format("{0}, {1} ({2})", n.Item1, n.Item2, n.Item3), blacklist))
                        .Select(n => n.Item2).Distinct().ToList();
                    if (!versions.Contains(_stInitialVersion) && _stInitialVersion.Length > 0)
                        versions.Insert(0, _stInitialVersion);
                    _versionBox.Items.AddRange(versions.Cast<object>().ToArray());
                    _versionBox.SelectedItem = _stInitialVersion.Length > 0 ? _stInitialVersion : null;
                    _versionBox.Enabled = versions.Count > 0;
                }
            }

            _defaultLibraryBox.Enabled = items.All(item => item is IPlaceholderLibManItem);
            if (_defaultLibraryBox.Enabled)
            {
                _stInitialDefaultLibrary = Same(items.Cast<IPlaceholderLibManItem>().Select(item => item.DefaultResolution ?? string.Empty));
                _defaultLibraryBox.Text = _stInitialDefaultLibrary;
            }
        }

        /// <summary>The value all have, else empty.</summary>
        static string Same(IEnumerable<string> values)
        {
            List<string> distinct = values.Distinct().ToList();
            return distinct.Count == 1 ? distinct[0] : string.Empty;
        }

        static CheckState State(IEnumerable<bool> values)
        {
            List<bool> distinct = values.Distinct().ToList();
            return distinct.Count != 1 ? CheckState.Indeterminate : distinct[0] ? CheckState.Checked : CheckState.Unchecked;
        }

        /// <summary>Title, version, company of a display name, or null.</summary>
        static Tuple<string, string, string> Parse(string stDisplayName)
        {
            string stTitle, stCompany;
            AbstractVersion version;
            return Common.ParseDisplayName(stDisplayName, out stTitle, out version, out stCompany) ? Tuple.Create(stTitle.Trim(), version.ToString().Trim(), stCompany.Trim()) : null;
        }

        public string Namespace
        {
            get { return _namespaceBox.Text; }
            set { _namespaceBox.Text = value; }
        }

        public CheckState HideWhenReferencedAsDependency
        {
            get { return _hideBox.CheckState; }
            set { _hideBox.CheckState = value; }
        }

        public CheckState PublishSymbolsInContainer
        {
            get { return _publishBox.CheckState; }
            set { _publishBox.CheckState = value; }
        }

        public CheckState QualifiedAccessOnly
        {
            get { return _qualifiedBox.CheckState; }
            set { _qualifiedBox.CheckState = value; }
        }

        public CheckState Optional
        {
            get { return _optionalBox.CheckState; }
            set { _optionalBox.CheckState = value; }
        }

        /// <summary>The version chosen for the managed libraries; empty: leave them.</summary>
        public string Version
        {
            get { return _versionBox.SelectedItem as string ?? string.Empty; }
            set { _versionBox.SelectedItem = value; }
        }

        /// <summary>The default library of the placeholders; empty: leave them.</summary>
        public string DefaultLibrary
        {
            get { return _defaultLibraryBox.Text; }
            set { _defaultLibraryBox.Text = value; }
        }

        /// <summary>Whether anything differs from what the references had.</summary>
        public bool HasChanges
        {
            get
            {
                return Namespace != _stInitialNamespace || Version != _stInitialVersion || DefaultLibrary != _stInitialDefaultLibrary ||
                    HideWhenReferencedAsDependency != _initialStates[0] || PublishSymbolsInContainer != _initialStates[1] ||
                    QualifiedAccessOnly != _initialStates[2] || Optional != _initialStates[3];
            }
        }
    }
}
