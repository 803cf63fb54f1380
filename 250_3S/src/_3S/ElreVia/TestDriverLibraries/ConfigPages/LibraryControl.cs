/*
 * A user control for editing a test's library reference as a library name, a version and a
 * company, where a name starting with '#' marks a placeholder that carries no version or company.
 * Values are read with Reload from the data keys LibraryName, Version and Company, and written
 * back with SaveAndValidate, or with Save followed by Validate, which turns configuration messages
 * into error icons on the matching boxes. A library can be picked from a library path or from the
 * library manager at _libManPath in the primary project, and the manager button is enabled only
 * while that manager resolves. Each selection and each text box's Validating event make the
 * nearest ITestCaseConfiguratorPage ancestor save and validate.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Editor;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.TestDriverLibraries.ConfigPages
{
    public partial class LibraryControl : UserControl
    {
        /// <summary>
        /// Path of the library manager inside the primary project; while it is null or empty, the
        /// manager button stays disabled.
        /// </summary>
        private string _libManPath = null;
        /// <summary>
        /// Holds whatever the last manager dialog returned, so a null result from a later dialog
        /// replaces an earlier choice.
        /// </summary>
        private ILibManItem _selectedLibManItem = null;
        /// <summary>
        /// Controls both the library label text and whether a '#' name disables the version and
        /// company boxes.
        /// </summary>
        private bool _bAllowPlaceholders = true;


        public LibraryControl()
        {
            InitializeComponent();

            // A negative padding moves each error icon 20 pixels toward its text box.
            _errorProvider.SetIconPadding(_libraryTextBox, -20);
            _errorProvider.SetIconPadding(_versionTextBox, -20);
            _errorProvider.SetIconPadding(_companyTextBox, -20);

            // Sets the manager button's enabled state once at construction; OnLoad and the
            // LibraryManager setter repeat the check.
            if (!DesignMode)
            {
                UpdateLibMan();
            }
        }

        public string Library
        {
            get
            {
                return _libraryTextBox.Text;
            }
            set
            {
                _libraryTextBox.Text = value;
            }
        }

        public string Version
        {
            get
            {
                return _versionTextBox.Text;
            }
            set
            {
                _versionTextBox.Text = value;
            }
        }

        public string Company
        {
            get
            {
                return _companyTextBox.Text;
            }
            set
            {
                _companyTextBox.Text = value;
            }
        }

        public string LibraryManager
        {
            get
            {
                return _libManPath;
            }
            set
            {
                _libManPath = value;
                // Re-resolving at once makes the button's enabled state follow the new path.
                UpdateLibMan();
            }
        }

        public bool AllowPlaceholders
        {
            get
            {
                return _bAllowPlaceholders;
            }
            set
            {
                _bAllowPlaceholders = value;
                // Only the label changes here; enabled states are recomputed on the next change to
                // the library text.
                if (_bAllowPlaceholders)
                    _libraryLabel.Text = Strings.Label_LibraryOrPlaceholder;
                else
                    _libraryLabel.Text = Strings.Label_Library;
            }
        }

        public bool IsPlaceholder
        {
            get
            {
                // Example: "  #Slot" is a placeholder because of the Trim, while null or "" is
                // not; AllowPlaceholders plays no part in this test.
                return (!string.IsNullOrEmpty(_libraryTextBox.Text)) && _libraryTextBox.Text.Trim().StartsWith("#");
            }
        }

        public ILibManItem SelectedLibManItem
        {
            get
            {
                return _selectedLibManItem;
            }
        }

        /// <summary>
        /// Missing keys give empty text. The name is set first, so if it is a placeholder,
        /// TextChanged disables and clears version and company before the next two lines put the
        /// stored values back into the disabled boxes.
        /// </summary>
        public void Reload(ITestDataAccess dataAccess)
        {
            _libraryTextBox.Text = dataAccess.ReadString("LibraryName", string.Empty);
            _versionTextBox.Text = dataAccess.ReadString("Version", string.Empty);
            _companyTextBox.Text = dataAccess.ReadString("Company", string.Empty);
        }

        /// <summary>
        /// Stops at the first field that fails, with stMessage and failedControl as SaveGuiHelper
        /// left them; fields saved before the failure stay written.
        /// </summary>
        public bool SaveAndValidate(ITestDataAccess dataAccess, out string stMessage, out Control failedControl)
        {
            stMessage = null;
            failedControl = null;

            if (!Helpers.SaveGuiHelper.SaveTextBox(dataAccess, _libraryTextBox, "LibraryName", out stMessage, out failedControl, _errorProvider))
            {
                return false;
            }

            // For a placeholder the version and company keys are removed, so stale values don't
            // remain in the data.
            if (!IsPlaceholder)
            {
                if (!Helpers.SaveGuiHelper.SaveTextBox(dataAccess, _versionTextBox, "Version", out stMessage, out failedControl, _errorProvider))
                {
                    return false;
                }

                if (!Helpers.SaveGuiHelper.SaveTextBox(dataAccess, _companyTextBox, "Company", out stMessage, out failedControl, _errorProvider))
                {
                    return false;
                }
            }
            else
            {
                dataAccess.Remove("Version");
                dataAccess.Remove("Company");
            }
            return true;
        }


        /// <summary>
        /// Handlers attach straight to the library text box's TextChanged, so the sender they
        /// receive is the text box, not this control.
        /// </summary>
        public event EventHandler LibraryNameChanged
        {
            add
            {
                _libraryTextBox.TextChanged += value;
            }
            remove
            {
                _libraryTextBox.TextChanged -= value;
            }
        }

        /// <summary>
        /// Raised only after a library is chosen in the library manager dialog.
        /// </summary>
        public event EventHandler LibManItemSelected;

        #region Overrides
        /// <summary>
        /// Raises the <see cref="E:System.Windows.Forms.Control.Load"/> event.
        /// </summary>
        /// <param name="eventArgs">An <see cref="T:System.EventArgs"/> that contains the event data.</param>
        protected override void OnLoad(EventArgs eventArgs)
        {
            base.OnLoad(eventArgs);
            if (DesignMode)
            {
                return;
            }


            // Library Manager functionality needs IMessageService4:
            if (!(SystemInstances.Engine.MessageService is IMessageService4))
            {
                // Without IMessageService4 the button only gets this tooltip, and its enabled
                // state stays as set earlier.
                _toolTip.SetToolTip(_libmanButton, "IMessageService4 needed for this functionality.");
                return;
            }

            // Checked again at load, since the primary project or the path may differ from when
            // the control was constructed.
            UpdateLibMan();
        }
        #endregion

        #region Controls Events


        private void _selectButton_Click(object sender, EventArgs e)
        {
            try
            {
                // A null path leaves every field as it was.
                string stSelectedPath = Utilities.LibraryUIServices.SelectLibrary(this, "Select library", "Select library for test");
                if (stSelectedPath != null)
                {
                    IManagedLibraryRepository libRepository;
                    // A path that matches no installed library leaves the fields unchanged and
                    // shows nothing.
                    IManagedLibrary installedLib = Utilities.ManagedLibraryMgr.FindLibrary(stSelectedPath, out libRepository);
                    if (installedLib != null)
                    {
                        _libraryTextBox.Text = installedLib.Title;
                        _versionTextBox.Text = installedLib.Version.ToString();
                        _companyTextBox.Text = installedLib.Company;
                        // Runs the same page save and validate as leaving a text box would; the
                        // new CancelEventArgs is never read.
                        OnValidating(this, new CancelEventArgs());
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception from the selection or lookup is shown as an error message instead
                // of propagating out of the click.
                SystemInstances.Engine.MessageService.Error(ex.Message);
            }
        }


        private void _libmanButton_Click(object sender, EventArgs e)
        {
            try
            {
                IProject primaryProject = SystemInstances.Engine.Projects.PrimaryProject;
                if (primaryProject == null)
                {
                    throw new System.InvalidOperationException(Strings.Error_NoPrimaryProject);
                }
                if (string.IsNullOrEmpty(_libManPath))
                {
                    throw new System.InvalidOperationException("No path for library manager");
                }

                ILibManObject libManObject = Utilities.GetLibManObject(primaryProject.Handle, _libManPath, false);
                if (libManObject == null)
                {
                    throw new System.InvalidOperationException(string.Format("No library manager with the path '{0}' found", _libManPath));
                }
                // Without IMessageService4 the click returns without any message, even though the
                // manager was found.
                IMessageService4 messageService = SystemInstances.Engine.MessageService as IMessageService4;
                if (messageService == null)
                {
                    return;
                }
                if (libManObject.Count == 0)
                {
                    messageService.Information(string.Format("The library manager '{0}' currently contains no libraries.", _libManPath));
                    return;
                }

                // collect libraries
                ILibManItem[] libs = libManObject.GetAllLibraries(false);
                // Items are ordered by Name with the culture-sensitive string.CompareTo before
                // being offered in the dialog.
                System.Array.Sort(libs, (ILibManItem a, ILibManItem b) => { return a.Name.CompareTo(b.Name);
                });
                _selectedLibManItem = SelectFromListDialog.SelectItem<ILibManItem>(this, "Choose a library", libs);
                if (_selectedLibManItem == null)
                {
                    return;
                }
                // A placeholder item fills only the name; version and company are cleared before
                // the name is set.
                if (_selectedLibManItem is IPlaceholderLibManItem)
                {
                    _companyTextBox.Text = "";
                    _versionTextBox.Text = "";
                    _libraryTextBox.Text = _selectedLibManItem.Name;
                }
                else
                {
                    // get name, version, created by
                    string libName;
                    string libVersion;
                    string libCompany;
                    // The display name is split into company, name and version; the name is
                    // assigned last, so TextChanged sees the new name and applies the placeholder
                    // rule to it.
                    Utilities.ParseDisplayName(_selectedLibManItem, out libCompany, out libName, out libVersion);
                    _versionTextBox.Text = libVersion;
                    _companyTextBox.Text = libCompany;
                    _libraryTextBox.Text = libName;
                }

                // Listeners run before the page's save and validate, and can read
                // SelectedLibManItem.
                RaiseLibManItemSelected();
                OnValidating(this, new CancelEventArgs());

            }
            catch (Exception ex)
            {
                SystemInstances.Engine.MessageService.Error(ex.Message);
            }
        }

        private void _libraryTextBox_TextChanged(object sender, EventArgs e)
        {
            // When placeholders are not allowed, a '#' name keeps both boxes enabled, yet
            // IsPlaceholder still makes Save and SaveAndValidate remove their keys.
            if (IsPlaceholder && _bAllowPlaceholders)
            {
                _versionTextBox.Enabled = _companyTextBox.Enabled = false;
                // Clearing both boxes keeps a placeholder from showing a version or company.
                _versionTextBox.Text = _companyTextBox.Text = "";
            }
            else
            {
                _versionTextBox.Enabled = _companyTextBox.Enabled = true;
            }
         }
        #endregion

        #region Helper Methods

        /// <summary>
        /// Enables the manager button only when a primary project exists, a path is set and the
        /// manager at that path resolves.
        /// </summary>
        private void UpdateLibMan()
        {
            IProject primaryProject = SystemInstances.Engine.Projects.PrimaryProject;
            if (primaryProject != null && !string.IsNullOrEmpty(_libManPath))
            {
                ILibManObject libManObject = Utilities.GetLibManObject(primaryProject.Handle, _libManPath, false);
                _libmanButton.Enabled = (null != libManObject);
            }
            else
            {
                _libmanButton.Enabled = false;
            }
        }

        private void RaiseLibManItemSelected()
        {
            // Skipped when no handler is subscribed.
            if (LibManItemSelected != null)
            {
                LibManItemSelected(this, new EventArgs());
            }
        }

        public TableLayoutPanel MainTable
        {
            get
            {
                return _mainTableLayoutPanel;
            }
        }

        /// <summary>
        /// Writes the values without validation, following the same placeholder rule as
        /// SaveAndValidate.
        /// </summary>
        internal void Save(ITestDataAccess dataAccess)
        {
            dataAccess.UpdateString("LibraryName", _libraryTextBox.Text);
            if (!IsPlaceholder)
            {
                dataAccess.UpdateString("Version", _versionTextBox.Text);
                dataAccess.UpdateString("Company", _companyTextBox.Text);
            }
            else
            {
                dataAccess.Remove("Version");
                dataAccess.Remove("Company");
            }
        }

        /// <summary>
        /// All three icons are cleared first, so a call with null or no messages removes earlier
        /// errors. Only the first matching message fills stMessage and failedControl, and only if
        /// failedControl came in null. Example: messages for Version then LibraryName show both
        /// icons, and failedControl ends as the version box.
        /// </summary>
        internal void Validate(ICollection<IMessage> messages, ref string stMessage, ref Control failedControl)
        {
            _errorProvider.SetError(_libraryTextBox, "");
            _errorProvider.SetError(_versionTextBox, "");
            _errorProvider.SetError(_companyTextBox, "");

            if (messages == null || messages.Count == 0)
            {
                return;
            }

            foreach (IMessage msg in messages)
            {
                // Messages that aren't configuration messages are skipped.
                IConfigurationMessage configurationMsg = msg as IConfigurationMessage;
                if (configurationMsg != null)
                {
                    switch (configurationMsg.Name)
                    {
                        case "LibraryName":
                            if (failedControl == null)
                            {
                                stMessage = configurationMsg.Text;
                                failedControl = _libraryTextBox;
                            }
                            // A second message for the same key replaces the first one's icon
                            // text.
                            _errorProvider.SetError(_libraryTextBox, configurationMsg.Text);
                            break;
                        case "Version":
                            if (failedControl == null)
                            {
                                stMessage = configurationMsg.Text;
                                failedControl = _versionTextBox;
                            }
                            _errorProvider.SetError(_versionTextBox, configurationMsg.Text);
                            break;
                        case "Company":
                            if (failedControl == null)
                            {
                                stMessage = configurationMsg.Text;
                                failedControl = _companyTextBox;
                            }
                            _errorProvider.SetError(_companyTextBox, configurationMsg.Text);
                            break;
                        // Configuration messages for other keys belong to other controls and are
                        // ignored here.
                        default:
                            break;
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Handles Validating for all three boxes and runs after each selection. It walks up to the
        /// nearest ITestCaseConfiguratorPage, discards its results and never sets e.Cancel, so
        /// focus is never held; with no such ancestor, nothing happens.
        /// </summary>
        private void OnValidating(object sender, CancelEventArgs e)
        {
            Control c = this.Parent;
            while (c != null)
            {
                ITestCaseConfiguratorPage page = c as ITestCaseConfiguratorPage;
                if (page != null)
                {
                    string stMessage;
                    Control failedControl;
                    page.SaveAndValidate(out stMessage, out failedControl);
                    return;
                }
                c = c.Parent;
            }
        }
    }
}
