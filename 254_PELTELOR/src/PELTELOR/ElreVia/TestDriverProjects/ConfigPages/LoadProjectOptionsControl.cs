/*
 * A WinForms user control that shows and edits the options used when a project is loaded.
 * LoadConfig copies stored values from an ITestDataAccess into the checkboxes and the combo box,
 * and SaveConfig writes them back under the same keys. Validate matches configuration messages to
 * controls by those same key names, so a key string must be spelled identically in all three
 * methods. The designer wires most controls' Validating events to OnValidating, which asks the
 * enclosing configurator page to save and validate again, so error icons refresh whenever focus
 * leaves a control.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.MessageService;

namespace PELTELOR.ElreVia.TestDriverProjects.ConfigPages
{
    /// <summary>
    /// Editor control for the options used when loading a project
    /// </summary>
    public partial class LoadProjectOptionsControl : UserControl
    {
        /// <summary>
        /// One combo box entry that pairs a localized display text with an UnknownMessageHandling
        /// value; the ComboBox shows the result of ToString, which returns the text.
        /// </summary>
        private class OtherMessageItem
        {
            private string _stName;
            private UnknownMessageHandling _handling;

            internal OtherMessageItem(string stName, UnknownMessageHandling handling)
            {
                _stName = stName;
                _handling = handling;
            }

            public override string ToString()
            {
                return _stName;
            }

            public string Name
            {
                get { return _stName; }
                set { _stName = value; }
            }

            public UnknownMessageHandling Handling
            {
                get { return _handling; }
                set { _handling = value; }
            }
        }

        #region ctor
        /// <summary>
        /// InitializeComponent must run first because it creates the combo box and error provider
        /// used below. Selecting index 0 means SelectedItem is never null afterwards, which the
        /// OtherMessagesBoxes getter, SaveConfig and their casts rely on. The negative icon padding
        /// draws the error icon 30 pixels further in, over the combo box's own area rather than
        /// beside it.
        /// </summary>
        public LoadProjectOptionsControl()
        {
            InitializeComponent();

            Object[] items = new Object[] {
                new OtherMessageItem(Strings.OtherMsg_ReportAsError, UnknownMessageHandling.ReportAnError),
                new OtherMessageItem(Strings.OtherMsg_Acknowledge, UnknownMessageHandling.Acknowledge),
                new OtherMessageItem(Strings.OtherMsg_Forward, UnknownMessageHandling.Forward)
            };
            _allOtherMsgBoxesComboBox.Items.AddRange(items);
            _allOtherMsgBoxesComboBox.SelectedIndex = 0;

            _errorProvider.SetIconPadding(_allOtherMsgBoxesComboBox, -30);
        } 
        #endregion

        #region properties
        public bool UpdateStorageFormate
        {
            get { return _updateStorageFormatCheckBox.Checked; }
            set { _updateStorageFormatCheckBox.Checked = value; }
        }

        /// <summary>
        /// The setter calls UpdateVersionCheckboxes directly because CheckedChanged fires only when
        /// the value actually changes, so assigning the current value would otherwise leave the
        /// enabled state of the version checkboxes as it was.
        /// </summary>
        public bool UpdateAllVerions
        {
            get { return _updateAllVersionsCheckBox.Checked; }
            set
            {
                _updateAllVersionsCheckBox.Checked = value;
                UpdateVersionCheckboxes();
            }
        }

        public bool UpdateCompilerVersion
        {
            get { return _updateCompilerVersionCheckBox.Checked; }
            set { _updateCompilerVersionCheckBox.Checked = value; }
        }

        public bool UpdateLibraryVersions
        {
            get { return _updateLibraryVersionsCheckBox.Checked; }
            set { _updateLibraryVersionsCheckBox.Checked = value; }
        }

        public bool UpdateVisualisationProfile
        {
            get { return _updateVisualizationCheckBox.Checked; }
            set { _updateVisualizationCheckBox.Checked = value; }
        }

        public bool DisableProjectInspection
        {
            get { return _disableProjectInspectionCheckBox.Checked; }
            set { _disableProjectInspectionCheckBox.Checked = value; }
        }

        public bool FailOnMissingLibraries
        {
            get { return _errorFailOnMissingLibsCheckBox.Checked; }
            set { _errorFailOnMissingLibsCheckBox.Checked = value; }
        }

        /// <summary>
        /// The getter casts SelectedItem, so it depends on the selection set up in the constructor.
        /// The setter searches the three items in order for the matching Handling value; if none
        /// matches, the current selection is left unchanged.
        /// </summary>
        public UnknownMessageHandling OtherMessagesBoxes
        {
            get { return ((OtherMessageItem)_allOtherMsgBoxesComboBox.SelectedItem).Handling; }
            set
            {
                foreach (Object o in _allOtherMsgBoxesComboBox.Items)
                {
                    if (((OtherMessageItem)o).Handling == value)
                    {
                        _allOtherMsgBoxesComboBox.SelectedItem = o;
                        break;
                    }
                }
            }
        } 
        #endregion

        #region public
        /// <summary>
        /// Every bool falls back to false when its key is absent. The UpdateAllVersions checkbox is
        /// assigned directly rather than through the property, so UpdateVersionCheckboxes runs only
        /// through CheckedChanged, when the loaded value differs from the current one.
        /// </summary>
        public void LoadConfig(ITestDataAccess dataAccess)
        {
            _updateStorageFormatCheckBox.Checked = dataAccess.ReadBool("UpdateStorageFormate", false);
            _updateCompilerVersionCheckBox.Checked = dataAccess.ReadBool("UpdateCompilerVersion", false);
            _updateLibraryVersionsCheckBox.Checked = dataAccess.ReadBool("UpdateLibraryVerions", false);
            _updateVisualizationCheckBox.Checked = dataAccess.ReadBool("UpdateVisualisationProfile", false);
            _disableProjectInspectionCheckBox.Checked = dataAccess.ReadBool("DisableProjectInspection", false);
            _updateAllVersionsCheckBox.Checked = dataAccess.ReadBool("UpdateAllVersions", false);
            _errorFailOnMissingLibsCheckBox.Checked = dataAccess.ReadBool("FailOnMissingLibraries", false);

            UnknownMessageHandling messageHandling;
            // A missing key yields the name of ReportAnError, which parses back to that value.
            // Stored text such as "Forward" selects Forward, and unparseable text such as "xyz"
            // makes TryParse fail, so ReportAnError is used. Numeric text parses even when no
            // defined name matches it; if no item has that value, the property setter keeps the
            // current selection.
            if (!Enum.TryParse<UnknownMessageHandling>(dataAccess.ReadString("OtherMessageBoxes", UnknownMessageHandling.ReportAnError.ToString()), out messageHandling))
            {
                messageHandling = UnknownMessageHandling.ReportAnError;
            }
            OtherMessagesBoxes = messageHandling;
        }

        public void SaveConfig(ITestDataAccess dataAccess)
        {
            dataAccess.UpdateBool("UpdateStorageFormate", _updateStorageFormatCheckBox.Checked);
            dataAccess.UpdateBool("UpdateCompilerVersion", _updateCompilerVersionCheckBox.Checked);
            dataAccess.UpdateBool("UpdateLibraryVerions", _updateLibraryVersionsCheckBox.Checked);
            dataAccess.UpdateBool("UpdateVisualisationProfile", _updateVisualizationCheckBox.Checked);

            // this is to save space at configuration. Only write item if it is enabled
            // OR if it is already available (written via installer integration)
            if (dataAccess.Exists("DisableProjectInspection") || _disableProjectInspectionCheckBox.Checked)
            {
                dataAccess.UpdateBool("DisableProjectInspection", _disableProjectInspectionCheckBox.Checked);
            }

            // UpdateAllVersions is stored only while it is true. Removing the key when it is false
            // still reads back as false, because LoadConfig uses false as the default.
            if (_updateAllVersionsCheckBox.Checked)
            {
                dataAccess.UpdateBool("UpdateAllVersions", true);
            }
            else
            {
                dataAccess.Remove("UpdateAllVersions");
            }

            dataAccess.UpdateBool("FailOnMissingLibraries", _errorFailOnMissingLibsCheckBox.Checked);

            // The enum is stored by its name, which is the form LoadConfig parses back with
            // Enum.TryParse.
            UnknownMessageHandling handling = ((OtherMessageItem)_allOtherMsgBoxesComboBox.SelectedItem).Handling;
            dataAccess.UpdateString("OtherMessageBoxes", handling.ToString());
        }

        /// <summary>
        /// Every error icon is cleared first, so marks from an earlier pass disappear even when
        /// there are no messages, and the method then returns early. For each configuration message
        /// whose Name matches a key, the matching control gets an error icon. stMessage and
        /// failedControl are filled only while failedControl is still null, so the first match
        /// wins, or a control the caller already set is kept. For example, messages for
        /// UpdateCompilerVersion and then OtherMessageBoxes both show icons, but only the compiler
        /// checkbox and its text are reported. Messages that are not configuration messages are
        /// skipped, and so are unmatched names, including DisableProjectInspection.
        /// </summary>
        public void Validate(ICollection<IMessage> messages, ref string stMessage, ref Control failedControl)
        {
            _errorProvider.SetError(_updateAllVersionsCheckBox, "");
            _errorProvider.SetError(_updateCompilerVersionCheckBox, "");
            _errorProvider.SetError(_updateLibraryVersionsCheckBox, "");
            _errorProvider.SetError(_updateStorageFormatCheckBox, "");
            _errorProvider.SetError(_updateVisualizationCheckBox, "");
            _errorProvider.SetError(_errorFailOnMissingLibsCheckBox, "");
            _errorProvider.SetError(_allOtherMsgBoxesComboBox, "");
            _errorProvider.SetError(_disableProjectInspectionCheckBox, "");

            if (messages == null || messages.Count == 0)
            {
                return;
            }

            foreach (IMessage message in messages)
            {
                IConfigurationMessage cfgMessage = message as IConfigurationMessage;
                if (cfgMessage == null)
                {
                    continue;
                }
                switch (cfgMessage.Name)
                {
                    case "UpdateStorageFormate":
                        if (failedControl == null)
                        {
                            stMessage = cfgMessage.Text;
                            failedControl = _updateStorageFormatCheckBox;
                        }
                        _errorProvider.SetError(_updateStorageFormatCheckBox, cfgMessage.Text);
                        break;
                    case "UpdateAllVersions":
                        if (failedControl == null)
                        {
                            stMessage = cfgMessage.Text;
                            failedControl = _updateAllVersionsCheckBox;
                        }
                        _errorProvider.SetError(_updateAllVersionsCheckBox, cfgMessage.Text);
                        break;
                    case "UpdateCompilerVersion":
                        if (failedControl == null)
                        {
                            stMessage = cfgMessage.Text;
                            failedControl = _updateCompilerVersionCheckBox;
                        }
                        _errorProvider.SetError(_updateCompilerVersionCheckBox, cfgMessage.Text);
                        break;
                    case "UpdateLibraryVerions":
                        if (failedControl == null)
                        {
                            stMessage = cfgMessage.Text;
                            failedControl = _updateLibraryVersionsCheckBox;
                        }
                        _errorProvider.SetError(_updateLibraryVersionsCheckBox, cfgMessage.Text);
                        break;
                    case "UpdateVisualisationProfile":
                        if (failedControl == null)
                        {
                            stMessage = cfgMessage.Text;
                            failedControl = _updateVisualizationCheckBox;
                        }
                        _errorProvider.SetError(_updateVisualizationCheckBox, cfgMessage.Text);
                        break;
                    case "FailOnMissingLibraries":
                        if (failedControl == null)
                        {
                            stMessage = cfgMessage.Text;
                            failedControl = _errorFailOnMissingLibsCheckBox;
                        }
                        _errorProvider.SetError(_errorFailOnMissingLibsCheckBox, cfgMessage.Text);
                        break;

                    case "OtherMessageBoxes":
                        if (failedControl == null)
                        {
                            stMessage = cfgMessage.Text;
                            failedControl = _allOtherMsgBoxesComboBox;
                        }
                        _errorProvider.SetError(_allOtherMsgBoxesComboBox, cfgMessage.Text);
                        break;

                    default:
                        break;
                }
            }
        }
        #endregion

        #region events
        /// <summary>
        /// When focus is lost in one of the controls on this page, silently validate the whole page to update the error display
        /// </summary>
        private void OnValidating(Object sender, CancelEventArgs e)
        {
            // The walk starts at Parent and climbs until it reaches a control that implements
            // ITestCaseConfiguratorPage; if none is found, nothing happens. The message and failed
            // control that come back are ignored, and e.Cancel is never set, so focus always moves
            // on; only the error display is updated.
            for (Control c = Parent; c != null; c = c.Parent)
            {
                ITestCaseConfiguratorPage configPage = c as ITestCaseConfiguratorPage;
                if (configPage != null)
                {
                    String tmpMessage = "";
                    Control tmpFailedControl;
                    configPage.SaveAndValidate(out tmpMessage, out tmpFailedControl);
                    break;
                }
            }
        }

        /// <summary>
        /// While UpdateAllVersions is checked, the compiler, library and visualization checkboxes
        /// are disabled but keep their Checked values, which SaveConfig still writes. The storage
        /// format checkbox is not affected.
        /// </summary>
        private void UpdateVersionCheckboxes()
        {
            Boolean isEnabled = !_updateAllVersionsCheckBox.Checked;
            _updateCompilerVersionCheckBox.Enabled = isEnabled;
            _updateLibraryVersionsCheckBox.Enabled = isEnabled;
            _updateVisualizationCheckBox.Enabled = isEnabled;
        }

        /// <summary>
        /// This keeps the enabled state in step with changes the user makes, and with changes
        /// LoadConfig makes when it assigns the checkbox directly.
        /// </summary>
        private void _updateAllVersionsCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            UpdateVersionCheckboxes();
        }
        #endregion
    }
}
