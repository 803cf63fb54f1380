/*
 * Edits a library reference held in three text boxes (name, version and company) that an
 * AbstractConfigurator fills and validates. Reload pulls values from the configurator.
 * SaveAndValidate writes them back in the order name, company, version; the name step reports
 * whether the entry is a placeholder, that flag is handed to the later steps, and it is rejected
 * when AllowPlaceholders is false. On load the control looks among its parent's children for a
 * LibraryManagerControl and, if it finds one, keeps the second button's enabled state in step with
 * that control's path and with primary project switches. The two buttons fill the boxes from a
 * repository lookup or from the chosen library manager's contents.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.TMLibman.Configurator;
using PELTELOR.ElreVia.TMLibman.Testrunner;

namespace PELTELOR.ElreVia.TMLibman.Controls
{
    [DesignerCategory("UserControl")]
    internal partial class LibraryControl : UserControl
    {
        /// <summary>
        /// OnLoad reads this once to relabel the name box, so it must be set before loading for the
        /// label and tooltip to match; the text-changed handler and SaveAndValidate read it on
        /// every call.
        /// </summary>
        private bool _bAllowPlaceholders = true;

        public LibraryControl()
        {
            InitializeComponent(); 
        }

        internal void Reload(AbstractConfigurator configurator)
        {
            configurator.LoadCompany(_tbCompany);
            configurator.LoadVersion(_tbVersion);
            configurator.LoadLibraryName(_tbLibraryName);
        }

        /// <summary>
        /// Runs the same path as SaveAndValidate but drops the result, message and failed control,
        /// so invalid input goes unreported here.
        /// </summary>
        internal void Save(AbstractConfigurator configurator)
        {
            string stMessage;
            Control failedControl;
            SaveAndValidate(configurator, out stMessage, out failedControl);
        }

        internal bool SaveAndValidate(AbstractConfigurator configurator, out string stMessage, out Control failedControl)
        {
            bool bIsPlaceholder;
            return SaveAndValidate(configurator, out stMessage, out failedControl, out bIsPlaceholder);
        }

        internal bool SaveAndValidate(AbstractConfigurator configurator, out string stMessage, out Control failedControl, out bool bIsPlaceholder)
        {
            // Because && short-circuits, each later step runs only if the earlier ones passed, so
            // stMessage and failedControl describe the first failing field; the placeholder flag
            // from the name step tells the company and version checks how to treat their boxes.
            bool bResult = configurator.SaveAndValidateLibraryName(_tbLibraryName, out stMessage, out failedControl, out bIsPlaceholder);
            bResult = bResult && configurator.SaveAndValidateCompany(_tbCompany, out stMessage, out failedControl, bIsPlaceholder);
            bResult = bResult && configurator.SaveAndValidateVersion(_tbVersion, out stMessage, out failedControl, bIsPlaceholder);

            // This check runs only after every field has passed, so a placeholder name that also
            // fails field validation reports the field error; when it does fire, the name box is
            // returned as the failed control.
            if (bResult && bIsPlaceholder && !_bAllowPlaceholders)
            {
                stMessage = "Placeholders are not allowed.";
                failedControl = _tbLibraryName;
                bResult = false;           
            }

            return bResult;
        }

        protected override void OnLoad(EventArgs eventArgs)
        {
            base.OnLoad(eventArgs);

            // This sits before the DesignMode check, so the designer also shows the plain label
            // when placeholders are off.
            if (!_bAllowPlaceholders)
            {
                _lblLibrary.Text = "Library";
                _toolTip.SetToolTip(_tbLibraryName, "The name of the library.");
            }

            if (DesignMode)
                return;

            // The button starts disabled in InitializeComponent, so without IMessageService4 it
            // stays disabled; only its tooltip changes, and no library manager events are hooked.
            if (!(APEnvironment.Engine.MessageService is IMessageService4))
            {
                _toolTip.SetToolTip(_selectFromLibraryManagerButton, "IMessageService4 needed for this functionality.");
                return;
            }

            var container = Parent as ContainerControl;
            if (container == null)
                return;

            // The field is overwritten on every pass, so after the loop it is non-null only if a
            // LibraryManagerControl was found; the loop stops at the first one.
            foreach (Control panel in container.Controls)
            {
                _libraryManagerControl = panel as LibraryManagerControl;
                if (_libraryManagerControl != null)
                {
                    APEnvironment.Engine.Projects.PrimaryProjectSwitched += Projects_PrimaryProjectSwitched;
                    // The subscription is removed when the control is disposed, so project
                    // switches no longer call into this control afterwards.
                    Disposed += (s, a) => APEnvironment.Engine.Projects.PrimaryProjectSwitched -= Projects_PrimaryProjectSwitched;
                    _libraryManagerControl.LibManObjectChanged += libraryManagerControl_LibManObjectChanged;
                    // Runs the handler once at once, so the button already matches the current
                    // path before any change event arrives.
                    libraryManagerControl_LibManObjectChanged(this, EventArgs.Empty);
                    break;
                }
            }

            if (_libraryManagerControl == null)
            {
                _selectFromLibraryManagerButton.Visible = false;
            }
        }

        private void _selectLibraryButton_Click(object sender, System.EventArgs e)
        {
            try
            {
                // A null result means no library was chosen, and a name that no repository knows
                // also ends quietly without touching the boxes.
                var stLibraryName = APEnvironment.LibraryUIServices.SelectLibrary(this, "Select library", "Select library for test");
                if (stLibraryName == null)
                    return;

                IManagedLibraryRepository repository;
                var library = APEnvironment.ManagedLibraryManager.FindLibrary(stLibraryName, out repository);
                if (library == null)
                    return;

                _tbCompany.Text = library.Company;
                _tbLibraryName.Text = library.Title;
                _tbVersion.Text = library.Version.ToString();
            }
            catch (Exception e2)
            {
                // Any exception from the dialog or lookup is shown through the message service
                // instead of leaving the click handler.
                APEnvironment.Engine.MessageService.Error(e2.Message);
            }
        }

        private void Projects_PrimaryProjectSwitched(IProject oldProject, IProject newProject)
        {
            libraryManagerControl_LibManObjectChanged(this, EventArgs.Empty);
        }

        private void libraryManagerControl_LibManObjectChanged(object sender, EventArgs e)
        {
            // The button is enabled only when the current path resolves to a library manager
            // object that can be read.
            var libManObject = AbstractLibraryTestRunner.TryGetLibManObjectToRead(_libraryManagerControl.LibManObjectPath);
            if (libManObject == null)
            {
                _selectFromLibraryManagerButton.Enabled = false;
                _toolTip.SetToolTip(_selectFromLibraryManagerButton, "Select a valid library manager to enable this button.");
                return;
            }
            _selectFromLibraryManagerButton.Enabled = true;
            _toolTip.SetToolTip(_selectFromLibraryManagerButton, "Select a library from the selected Library Manager.");
        }

        private void _selectFromLibraryManagerButton_Click(object sender, System.EventArgs e)
        {
            try
            {
                if (_libraryManagerControl == null)
                    return;

                // The path is resolved again at click time, since it or the primary project may
                // have changed after the button was enabled.
                var libManObject = AbstractLibraryTestRunner.TryGetLibManObjectToRead(_libraryManagerControl.LibManObjectPath);
                if (libManObject == null)
                    return;

                var messageService = APEnvironment.Engine.MessageService as IMessageService4;
                if (messageService == null)
                    return;

                // An empty library manager produces an information message instead of an empty
                // selection dialog.
                if (libManObject.Count == 0)
                {
                    messageService.Information(string.Format("The library manager '{0}' currently contains no libraries.", _libraryManagerControl.LibManObjectPath));
                    return;
                }

                var libraries = libManObject.GetAllLibraries(false);

                // Sorts by Name with string.CompareTo, which uses culture-aware comparison, so the
                // list appears in alphabetical display order.
                Array.Sort(libraries, (a, b) => a.Name.CompareTo(b.Name));

                var selectedLibrary = SelectFromListDialog.SelectItem(this, "Choose a library", libraries);

                if (selectedLibrary == null)
                    return;

                // The name is set last in both branches, so the TextChanged handler sees the final
                // values; if that name starts with '#' and placeholders are allowed, it empties
                // and disables company and version again.
                if (selectedLibrary is IPlaceholderLibManItem)
                {
                    _tbCompany.Text = "";
                    _tbVersion.Text = "";
                    _tbLibraryName.Text = selectedLibrary.Name;
                }
                else
                {
                    string stParsedName, stParsedCompany, stParsedVersion;
                    AbstractLibraryTestRunner.ParseDisplayName(selectedLibrary, out stParsedCompany, out stParsedName, out stParsedVersion);
                    _tbVersion.Text = stParsedVersion;
                    _tbCompany.Text = stParsedCompany;
                    _tbLibraryName.Text = stParsedName;
                }


                // The event is raised only after the boxes are filled, so subscribers can read the
                // updated text.
                if (LibManItemSelected != null)
                {
                    LibManItemSelected(this, new LibManItemEventArgs(selectedLibrary));
                }
            }
            catch (Exception e2)
            {
                APEnvironment.Engine.MessageService.Error(e2.Message);
            }
        }

        private void _tbLibraryName_TextChanged(object sender, EventArgs e)
        {
            // A leading '#' marks a placeholder: with placeholders allowed, "#Name" disables and
            // empties version and company, while "Lib", an empty name, or "#Name" with
            // placeholders off leaves both enabled.
            if (_tbLibraryName.Text.StartsWith("#") && _bAllowPlaceholders)
            {
                _tbVersion.Enabled = _tbCompany.Enabled = false;
                _tbVersion.Text = _tbCompany.Text = "";
            }
            else
            {
                _tbVersion.Enabled = _tbCompany.Enabled = true;
            }
        }

        [Browsable(true)]
        public event System.EventHandler LibraryNameChanged
        {
            // Subscriptions go straight to the name box's TextChanged, so handlers get the text
            // box, not this control, as sender.
            add { _tbLibraryName.TextChanged += value; }
            remove { _tbLibraryName.TextChanged -= value; }
        }

        [Browsable(false)]
        internal string LibraryName
        {
            get { return _tbLibraryName.Text; }
        }

        [Browsable(true)]
        public event EventHandler<LibManItemEventArgs> LibManItemSelected;

        [Browsable(true)]
        public bool AllowPlaceholders
        {
            get { return _bAllowPlaceholders; }
            set { _bAllowPlaceholders = value; }
        }
    }
}
