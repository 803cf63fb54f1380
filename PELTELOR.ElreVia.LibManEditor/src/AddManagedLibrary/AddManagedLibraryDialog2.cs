// Missing code of part 141 (library manager editor), written for this build: the add-library dialog.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.LibManEditor.AddManagedLibrary
{
    /// <summary>
    /// Lists the installed libraries (filtered by the text typed); the libraries chosen become the add commands' batch
    /// arguments. A library that the device of the library manager names a placeholder for is added as that placeholder
    /// (AddPlaceholderInfo), the others as libraries (AddLibraryInfo).
    /// </summary>
    public class AddManagedLibraryDialog2 : Form
    {
        readonly TextBox _filterBox = new TextBox();
        readonly ListBox _listBox = new ListBox();
        readonly Button _okButton = new Button();
        readonly Button _cancelButton = new Button();
        readonly List<string> _libraries;
        readonly ITargetSettings _deviceSettings;
        readonly bool _bUsePlaceholders;

        /// <summary>The dialog for the library manager object (project handle -1: none, no device placeholders).</summary>
        public AddManagedLibraryDialog2(int nProjectHandle, Guid objectGuid)
            : this(nProjectHandle, objectGuid, true, true)
        {
        }

        protected AddManagedLibraryDialog2(int nProjectHandle, Guid objectGuid, bool bUsePlaceholders, bool bMultiSelect)
        {
            _bUsePlaceholders = bUsePlaceholders;
            _libraries = APEnvironment.ManagedLibraryMgr.GetAllLibraries(true).Select(lib => lib.DisplayName)
                .Distinct(StringComparer.OrdinalIgnoreCase).OrderBy(name => name, StringComparer.OrdinalIgnoreCase).ToList();
            if (bUsePlaceholders)
                _deviceSettings = GetDeviceSettings(nProjectHandle, objectGuid);

            Text = bUsePlaceholders ? Strings.AddManagedLibrary_Name : Strings.AddManagedLibraryWithoutPlaceholder_Name;
            ClientSize = new Size(460, 360);
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            _filterBox.SetBounds(8, 8, 444, 20);
            _filterBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            _filterBox.TextChanged += (s, e) => Fill();
            _listBox.SetBounds(8, 36, 444, 280);
            _listBox.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            _listBox.SelectionMode = bMultiSelect ? SelectionMode.MultiExtended : SelectionMode.One;
            _listBox.SelectedIndexChanged += (s, e) => _okButton.Enabled = _listBox.SelectedItems.Count > 0;
            _listBox.DoubleClick += (s, e) => { if (_listBox.SelectedItems.Count > 0) DialogResult = DialogResult.OK; };
            _okButton.Text = Strings.OK;
            _okButton.SetBounds(276, 326, 84, 24);
            _okButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            _okButton.DialogResult = DialogResult.OK;
            _okButton.Enabled = false;
            _cancelButton.Text = Strings.Cancel;
            _cancelButton.SetBounds(368, 326, 84, 24);
            _cancelButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            _cancelButton.DialogResult = DialogResult.Cancel;
            AcceptButton = _okButton;
            CancelButton = _cancelButton;
            Controls.AddRange(new Control[] { _filterBox, _listBox, _okButton, _cancelButton });
            Fill();
        }

        /// <summary>Shows the dialog; the batch arguments of the libraries chosen, or null when it is cancelled.</summary>
        public static string[] CreateAndShowDialog(IWin32Window owner, int nProjectHandle, Guid objectGuid)
        {
            using (var dialog = new AddManagedLibraryDialog2(nProjectHandle, objectGuid))
                return dialog.ShowDialog(owner) == DialogResult.OK ? dialog.CreateBatchArguments() : null;
        }

        /// <summary>The display names listed (after the filter).</summary>
        public IList<string> Libraries
        {
            get { return _listBox.Items.Cast<string>().ToList(); }
        }

        /// <summary>The text the list is filtered by (part of the display name).</summary>
        public string Filter
        {
            get { return _filterBox.Text; }
            set { _filterBox.Text = value; }
        }

        /// <summary>Chooses the listed libraries of these display names (in addition to those chosen).</summary>
        public void SelectLibraries(params string[] displayNames)
        {
            for (int i = 0; i < _listBox.Items.Count; i++)
            {
                if (displayNames.Contains((string)_listBox.Items[i], StringComparer.OrdinalIgnoreCase))
                    _listBox.SetSelected(i, true);
            }
        }

        /// <summary>The batch arguments of the libraries chosen (empty when none is).</summary>
        public string[] CreateBatchArguments()
        {
            var arguments = new List<string>();
            foreach (string stLibrary in _listBox.SelectedItems.Cast<string>())
            {
                string stPlaceholder, stResolution, stNamespace;
                AbstractAddInfo info;
                if (_bUsePlaceholders && Common.FindPlaceholderForLibrary(_deviceSettings, stLibrary, out stPlaceholder, out stResolution, out stNamespace))
                    info = new AddPlaceholderInfo(stPlaceholder, stResolution, stNamespace, null);
                else
                    info = new AddLibraryInfo(stLibrary, null);
                arguments.AddRange(info.CreateBatchArguments());
            }
            return arguments.ToArray();
        }

        void Fill()
        {
            string stFilter = _filterBox.Text ?? string.Empty;
            _listBox.BeginUpdate();
            _listBox.Items.Clear();
            foreach (string stName in _libraries.Where(name => name.IndexOf(stFilter, StringComparison.OrdinalIgnoreCase) >= 0))
                _listBox.Items.Add(stName);
            _listBox.EndUpdate();
            _okButton.Enabled = false;
        }

        /// <summary>The target settings of the device the library manager object lies under, or null.</summary>
        static ITargetSettings GetDeviceSettings(int nProjectHandle, Guid objectGuid)
        {
            if (nProjectHandle < 0 || objectGuid == Guid.Empty || !APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, objectGuid))
                return null;
            var deviceId = LibManObject.Common.GetDeviceIdentification(LibManObject.Common.GetParentDeviceObject(nProjectHandle, objectGuid));
            return deviceId == null ? null : APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(deviceId);
        }
    }
}
