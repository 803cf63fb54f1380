/*
 * Wizard dialog that checks a project against the current installation and offers four ways
 * forward: continue as is, switch to another matching installation, create a new installation, or
 * install or update add-ons. Initialize starts background tasks that compute the required,
 * optional and unknown add-on data and the matching installations. Their continuations marshal to
 * the UI thread to enable or disable the radio buttons and to set error icons. The checked radio
 * button decides which pages UpdatePageSequence makes reachable, and entering a detail page waits
 * for the matching task before its list is filled. Finish closes the project, starts the chosen
 * installer action, then shuts down the engine and exits the process. Initialize must run before a
 * detail page is entered, since FillDetails and FillInstallations wait on the tasks it creates.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.ControlsContrib.Controls;
using PELTELOR.ElreVia.ControlsContrib.Forms;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.PackageManagement;
using PELTELOR.ElreVia.Utilities;

namespace ELREVIA.InstallerIntegration
{
    /// <summary>
    /// Wizard with three pages in the fixed order overview, other installations, details; this
    /// class computes the navigation between them itself rather than leaving it to the base wizard.
    /// </summary>
    [AssociatedOnlineHelpTopic("elrevia.chm::/_cds_elrevia_modularization.htm")]
    public class ProjectInspectionWizardDialog : WizardDialog
    {
        /// <summary>
        /// Stateless helpers for filling and sizing the list views; one instance is kept in
        /// _uiHelper.
        /// </summary>
        class UIHelper
        {
            /// <summary>
            /// Writes the display text and action type onto each add-on, but only items of the
            /// concrete AddOnInformation type are changed; others pass through untouched.
            /// CreateListViewItem reads Action, so this must run before the items are created,
            /// which the Calculate methods in FillDetails ensure by calling it before they return.
            /// </summary>
            internal void SetAddOnAction(IEnumerable<IAddOnInformation> requiredAddOns, string action, AddOnAction actionType)
            {
                foreach (AddOnInformation addon in requiredAddOns.OfType<AddOnInformation>())
                {
                    addon.Action = action;
                    addon.ActionType = actionType;
                }
            }

            /// <summary>
            /// Checks each optional item whose add-on, taken from Tag, matches an installed package
            /// by both Id and Version; an installed package with the same Id but a different
            /// version leaves the item unchecked.
            /// </summary>
            internal void PreselectInstalledOptionalAddOns(ListView optionalView)
            {
                foreach (ListViewItem item in optionalView.Items)
                {
                    IAddOnInformation addon = item.Tag as IAddOnInformation;

                    if (Common.AllInstalledPackages.Any(p => p.Id == addon.Id && p.Version == addon.Version))
                    {
                        item.Checked = true;
                    }
                }
            }

            /// <summary>
            /// Adjust the column widths of the given <paramref name="views"/>.
            /// </summary>
            /// <param name="views"></param>
            internal void AdjustListViewColumns(params ListView[] views)
            {
                foreach (ListView view in views)
                {
                    AdjustListViewColumns(view);
                }
            }

            /// <summary>
            /// Adjust the column widths of the given <paramref name="lv"/>.
            /// </summary>
            /// <param name="lv"></param>
            internal void AdjustListViewColumns(ListView lv)
            {
                // use the content the adjust the columns' width
                if (lv.Items.Count > 0)
                {
                    lv.AutoResizeColumns(ColumnHeaderAutoResizeStyle.ColumnContent);
                }
                // if there is no content, simply adjust the with of the headers
                else
                {
                    lv.AutoResizeColumns(ColumnHeaderAutoResizeStyle.HeaderSize);
                }
            }

            /// <summary>
            /// The first column shows the add-on's ToString text and the second its Action; Tag
            /// keeps the add-on so that SelectedOptionalAddOns can read it back from the checked
            /// items.
            /// </summary>
            internal ListViewItem CreateListViewItem(IAddOnInformation addOnInformation)
            {
                return new ListViewItem(new string[] { addOnInformation.ToString(), addOnInformation.Action }) { Tag = addOnInformation };
            }

            /// <summary>
            /// Fills the two columns of _lvInstallations with profile and name; Tag keeps the
            /// installation for StartSelectedInstallation.
            /// </summary>
            internal ListViewItem CreateListViewItem(IInstallation installation)
            {
                return new ListViewItem(new string[] { installation.Profile, installation.Name }) { Tag = installation };
            }
        }

        private UIHelper _uiHelper = new UIHelper();
        /// <summary>
        /// Neighbours of the selected page among the visible pages, recomputed by
        /// UpdatePageSequence and used by OnBackClick and OnNextClick; null means there is no page
        /// in that direction.
        /// </summary>
        private WizardPage _previousPage;
        private WizardPage _nextPage;
        private WizardContext _context;

        /// <summary>
        /// Results of InstallerAPI.CalculateAddOns, written on a worker thread by _addonsTask; they
        /// stay null until it finishes, so readers either wait on the task or check for null.
        /// </summary>
        private IEnumerable<IAddOnInformation> _requiredAddOns;
        private IEnumerable<IAddOnInformation> _optionalAddOns;
        private IEnumerable<GuidAndVersion> _unknownTypes;
        private IEnumerable<IInstallation> _matchingInstallations;
        /// <summary>
        /// Maps each plugin to its add-on; CreateNewInstallation turns the chosen add-ons back into
        /// plugin keys through it.
        /// </summary>
        private IDictionary<GuidAndVersion, IAddOnInformation> _allPluginsToAddOn;
        /// <summary>
        /// Its values are the add-ons that provide the project's types; optional add-ons found
        /// among them are treated as required for a new installation.
        /// </summary>
        private IDictionary<GuidAndVersion, IAddOnInformation> _typeToAddOn;

        // we need the tasks to calculate the add-ons/installation and to calculate the data about installation and packages
        private Task _addonsTask;
        /// <summary>
        /// Fills _matchingInstallations in the background; FillInstallations waits on it before
        /// reading.
        /// </summary>
        private Task _installationsTask;
        /// <summary>
        /// Path of the file written for unknown types; it is removed again when the form closes.
        /// </summary>
        private string _missingPluginsFile;

        private IContainer components;
        private WizardPage _overViewPage;
        private WizardPage _otherInstallationsPage;
        private WizardPage _detailsPage;
        private Label _lbContinue;
        private Label _lbDownloadNewInstallation;
        private Label _lbSupplementInstallation;
        private RadioButton _rbInstallOrUpdateAddon;
        private RadioButton _rbUseOtherInstallation;
        private RadioButton _rbDownloadNewInstallation;
        private Label _lbSuitableInstallations;
        private RadioButton _rbContinue;
        private SplitContainer splitContainer1;
        private ListView _lvAddOn;
        private ColumnHeader _chAddOn;
        private ColumnHeader _chAction;
        private ListView _lvAddOnOptional;
        private ColumnHeader columnHeader1;
        private ColumnHeader columnHeader2;
        private ListView _lvInstallations;
        private ColumnHeader _chVersion;
        private ColumnHeader _chName;
        private ErrorProvider _errorProviderInstallAddOns;
        private ErrorProvider _errorProviderDownload;

        public ProjectInspectionWizardDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The base handler runs first, then the unknown-types file, if one was written, is deleted
        /// so that it does not outlive the dialog.
        /// </summary>
        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            base.OnFormClosed(e);
            if (!string.IsNullOrEmpty(_missingPluginsFile) && AuthFile.Exists(_missingPluginsFile))
            {
                AuthFile.Delete(_missingPluginsFile);
            }
        }

        /// <summary>
        /// Sets the subtitle, then starts three independent tasks. None is awaited here, so the
        /// dialog opens at once and the radio buttons change state as the results arrive.
        /// </summary>
        public void Initialize(WizardContext context)
        {
            _context = context;

            // subtitle contains the name of the old profile
            _overViewPage.SubTitle = string.Format(Strings.Header_Installation_Too_Old_2, context.ProfileName);

            // Whether a new installation may be created for this profile is checked in the
            // background; a negative answer disables and unchecks the download option.
            Task.Run(() =>
             {
                 if (!InstallerAPI.InstallerService.CanCreateInstallation(context.ProfileName))
                 {
                     SetEnabledSafe(_rbDownloadNewInstallation, false);
                 }
             });

            _addonsTask = Task.Run(() =>
            {
                InstallerAPI.CalculateAddOns(_context, out _requiredAddOns, out _optionalAddOns, out _unknownTypes, out _allPluginsToAddOn, out _typeToAddOn);
            });
            // Runs on a worker thread, so every control change goes through the Safe helpers. With
            // unknown types, SetMissingTypesErrorSafe blocks both installing options and nothing
            // else is evaluated. Otherwise download stays enabled only if it was not already
            // disabled and at least one add-on is required, and install or update needs required
            // add-ons of which none shadows or downgrades. Example: 0 unknown, 2 required, 1
            // shadowing leaves download as it was and disables install with an error naming the
            // shadowing add-on.
            _addonsTask.ContinueWith(_ =>
            {
                var numberUnknownTypes = _unknownTypes.Count();
                SetMissingTypesErrorSafe(numberUnknownTypes);
                if (numberUnknownTypes == 0)
                {
                    bool hasRequiredAddOns = _requiredAddOns.Any();
                    if (_rbDownloadNewInstallation.Enabled)
                    {
                        SetEnabledSafe(_rbDownloadNewInstallation, hasRequiredAddOns);
                    }
                    var shadowing = _requiredAddOns.Where(p => p.ShadowsOrDowngrades());
                    SetEnabledSafe(_rbInstallOrUpdateAddon,
                        hasRequiredAddOns && !shadowing.Any());
                    SetShadowErrorSafe(shadowing);
                }
            });

            _installationsTask = Task.Run(() =>
            {
                InstallerAPI.DetermineMatchingInstallations(_context, out _matchingInstallations);
            });
            // Enables the other-installation option only when at least one matching installation
            // was found.
            _installationsTask.ContinueWith(_ =>
            {
                SetEnabledSafe(_rbUseOtherInstallation, _matchingInstallations.Any());
            });
        }

        /// <summary>
        /// Calls itself again on the control's thread when invoked from a worker. Disabling also
        /// clears Checked, so a disabled option never stays selected; the resulting CheckedChanged
        /// recomputes the page sequence if the overview is shown.
        /// </summary>
        private void SetEnabledSafe(RadioButton rb, bool value)
        {
            if (rb.InvokeRequired)
            {
                rb.Invoke(new Action(() => SetEnabledSafe(rb, value)));
            }
            else
            {
                rb.Enabled = value;
                if (!rb.Enabled)
                {
                    rb.Checked = false;
                }
            }
        }

        /// <summary>
        /// Does nothing for an empty sequence. Otherwise, on the UI thread, it joins the distinct
        /// add-ons with a comma and a line break, so two add-ons A and B give "A," with "B" on the
        /// next line, puts that text into the error next to the install option and disables the
        /// option.
        /// </summary>
        private void SetShadowErrorSafe(IEnumerable<IAddOnInformation> addOnInformations)
        {
            if (addOnInformations.Any())
            {
                if (InvokeRequired)
                {
                    Invoke(new Action(() => SetShadowErrorSafe(addOnInformations)));
                }
                else
                {
                    var shadows = String.Join(", " + System.Environment.NewLine, addOnInformations.Distinct());
                    var msg = string.Format(Strings.ErrorShadowing, shadows);
                    _errorProviderInstallAddOns.SetError(_rbInstallOrUpdateAddon, string.Format(msg));
                    _rbInstallOrUpdateAddon.Enabled = false;
                }
            }
        }

        /// <summary>
        /// Zero missing types does nothing. Otherwise, on the UI thread, it blocks both installing
        /// options, preselects another installation if the installations task has already found
        /// one, or else the continue option, and writes the unknown types to a file whose path is
        /// kept for deletion on close. The null check is needed because the installations task may
        /// not have finished yet.
        /// </summary>
        private void SetMissingTypesErrorSafe(int numberMissingTypes)
        {
            if (numberMissingTypes > 0)
            {
                if (InvokeRequired)
                {
                    Invoke(new Action(() => SetMissingTypesErrorSafe(numberMissingTypes)));
                }
                else
                {
                    HandleUnknownTypes(numberMissingTypes);
                    if (_matchingInstallations != null &&
                        _matchingInstallations.Any())
                    {
                        _rbUseOtherInstallation.Checked = true;
                    }
                    else
                    {
                        _rbContinue.Checked = true;
                    }
                    _missingPluginsFile = Common.WriteErrorFile(_unknownTypes);
                }
            }
        }

        /// <summary>
        /// Builds the first page sequence once the form is loaded, which also selects the overview
        /// page.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            UpdatePageSequence(true);
        }

        /// <summary>
        /// Recomputes which pages are reachable and sets the wizard buttons to match. On the first
        /// call the first visible page, which is always the overview, is selected. The selected
        /// page is always found in the array, because CalculateVisibleWizardPages includes the
        /// current detail page. Example: use-other checked on the overview gives [overview, other
        /// installations] and index 0, so Back is disabled and Next enabled. Finish is only set on
        /// the overview, where it follows the continue option.
        /// </summary>
        private void UpdatePageSequence(bool initialCall)
        {
            var visibleWizardPages = CalculateVisibleWizardPages();

            WizardPage selected;
            if (initialCall)
            {
                SelectPage(visibleWizardPages[0]);
                selected = visibleWizardPages[0];
            }
            else
            {
                selected = GetSelectedPage();
            }

            var index = Array.IndexOf(visibleWizardPages, selected);

            _previousPage = null;
            if (index > 0)
            {
                _previousPage = visibleWizardPages[index - 1];
            }
            _nextPage = null;
            if (index < visibleWizardPages.Length - 1)
            {
                _nextPage = visibleWizardPages[index + 1];
            }

            wizardControl.EnableBackButton = _previousPage != null ?
                PELTELOR.ElreVia.ControlsContrib.Controls.WizardControl.Status.Enabled :
                PELTELOR.ElreVia.ControlsContrib.Controls.WizardControl.Status.Disabled;
            wizardControl.EnableCancelButton = PELTELOR.ElreVia.ControlsContrib.Controls.WizardControl.Status.Enabled;
            wizardControl.EnableCloseButton = PELTELOR.ElreVia.ControlsContrib.Controls.WizardControl.Status.Disabled;
            wizardControl.EnableNextButton = _nextPage != null ?
                PELTELOR.ElreVia.ControlsContrib.Controls.WizardControl.Status.Enabled :
                PELTELOR.ElreVia.ControlsContrib.Controls.WizardControl.Status.Disabled;

            if (selected == _overViewPage)
            {
                wizardControl.EnableFinishButton = _rbContinue.Checked ?
                    PELTELOR.ElreVia.ControlsContrib.Controls.WizardControl.Status.Enabled :
                    PELTELOR.ElreVia.ControlsContrib.Controls.WizardControl.Status.Disabled;
            }
            wizardControl.EnableHelpButton = PELTELOR.ElreVia.ControlsContrib.Controls.WizardControl.Status.Disabled;
        }

        /// <summary>
        /// Calculates all WizardPages which are visible for the user.
        /// </summary>
        /// <returns></returns>
        private WizardPage[] CalculateVisibleWizardPages()
        {
            // The selected page is tested together with the radio buttons, so a detail page stays
            // in the sequence while it is shown even if a background task unchecks its radio
            // button in the meantime.
            var selectedPage = GetSelectedPage();

            // select existing installation 
            if (_rbUseOtherInstallation.Checked || selectedPage == _otherInstallationsPage)
            {
                return new[] { _overViewPage, _otherInstallationsPage };
            }
            // install add-ons or download new installationscan be done on the same page
            if (_rbDownloadNewInstallation.Checked || _rbInstallOrUpdateAddon.Checked || selectedPage == _detailsPage)
            {
                return new[] { _overViewPage, _detailsPage };
            }
            // this is the default - but also if _rbContinue is checked
            return new[] { _overViewPage };
        }

        /// <summary>
        /// The wizard control is driven by SelectedIndex, so the page is turned into its position
        /// in the page collection.
        /// </summary>
        private void SelectPage(WizardPage wizardPage)
        {
            wizardControl.SelectedIndex = wizardControl.WizardPages.IndexOf(wizardPage);
        }

        protected override void OnBackClick(object sender, CancelEventArgs e)
        {
            // first we update the page sequence, because the selected page may not be visible anymore
            UpdatePageSequence(false);
            // afterwards we cann select the page
            SelectPage(_previousPage);
            // afterwards we update it again, because on the selected page the visibility of other pages may also have changed
            UpdatePageSequence(false);
            // Cancelling the event keeps the base wizard from moving on its own; the page was
            // already changed by SelectPage above.
            e.Cancel = true;
        }

        protected override void OnNextClick(object sender, CancelEventArgs e)
        {
            // first we update the page sequence, because the selected page may not be visible anymore
            UpdatePageSequence(false);
            // afterwards we cann select the page
            SelectPage(_nextPage);
            // afterwards we update it again, because on the selected page the visibility of other pages may also have changed
            UpdatePageSequence(false);
            // As in OnBackClick, the event is cancelled because this method has already changed
            // the page.
            e.Cancel = true;
        }

        /// <summary>
        /// Returns the page at the wizard's current index; the page order is fixed in
        /// InitializeComponent.
        /// </summary>
        private WizardPage GetSelectedPage()
        {
            return wizardControl.WizardPages[wizardControl.SelectedIndex];
        }

        /// <summary>
        /// Shared handler for all four radio buttons. Only the overview owns these options, so
        /// changes made while a detail page is shown, for instance a background task unchecking a
        /// disabled button, do not alter the sequence there.
        /// </summary>
        private void CheckedChanged(object sender, EventArgs e)
        {
            if (GetSelectedPage() == _overViewPage)
            {
                UpdatePageSequence(false);
            }
        }

        /// <summary>
        /// Resets the cursor only if the action returns normally; FillInstallations and FillDetails
        /// also reset it in their finally blocks for the failure case.
        /// </summary>
        private void ShowCursor(Cursor cursor, Action action)
        {
            Cursor.Current = cursor;
            action();
            Cursor.Current = Cursors.Default;
        }

        /// <summary>
        /// Detail pages get their content each time they are entered. Entering the overview
        /// reapplies the unknown-type or shadowing errors from the current results, with unknown
        /// types taking precedence as in Initialize; before the add-on task finishes both fields
        /// are null and nothing happens.
        /// </summary>
        protected override void OnWizardPageEnter(WizardPage wp, PELTELOR.ElreVia.ControlsContrib.Controls.WizardControl wc)
        {
            base.OnWizardPageEnter(wp, wc);
            
            // on the detail pages the back button is enabled and the finish button stays disabled until the content is filled
            if (wp == _otherInstallationsPage || wp == _detailsPage)
            {
                wizardControl.EnableBackButton = PELTELOR.ElreVia.ControlsContrib.Controls.WizardControl.Status.Enabled;
                wizardControl.EnableFinishButton = PELTELOR.ElreVia.ControlsContrib.Controls.WizardControl.Status.Disabled;
                // we need to fill the corresponding pages  with content
                if (wp == _otherInstallationsPage)
                {
                    FillInstallations();
                }
                else
                {
                    if (_rbDownloadNewInstallation.Checked)
                    {
                        _detailsPage.SubTitle = Strings.SubTitleCreateInstallation;
                    }
                    else if (_rbInstallOrUpdateAddon.Checked)
                    {
                        _detailsPage.SubTitle = Strings.SubTitleInstallingAddOns;
                    }
                    FillDetails();
                }
            }
            else if (wp == _overViewPage)
            {
                var shadows = _requiredAddOns?.Where(p => p.ShadowsOrDowngrades());

                if (_unknownTypes?.Any() == true)
                {
                    HandleUnknownTypes(_unknownTypes.Count());
                }
                else if (shadows != null && shadows.Any())
                {
                    SetShadowErrorSafe(shadows);
                    // The chained assignment sets Enabled and then Checked to false, so the option
                    // cannot remain selected.
                    _rbInstallOrUpdateAddon.Checked = _rbInstallOrUpdateAddon.Enabled = false;
                }
            }
        }

        /// <summary>
        /// Puts the number of unknown types into both error messages and disables both installing
        /// options; callers reach it on the UI thread, from SetMissingTypesErrorSafe or
        /// OnWizardPageEnter.
        /// </summary>
        private void HandleUnknownTypes(int numberUnknownTypes)
        {
            _errorProviderDownload.SetError(_rbDownloadNewInstallation, string.Format(Strings.NewInstallationNotSupported, numberUnknownTypes));
            _rbDownloadNewInstallation.Enabled = false;

            _errorProviderInstallAddOns.SetError(_rbInstallOrUpdateAddon, string.Format(Strings.InstallingAddOnsNotSupported, numberUnknownTypes));
            _rbInstallOrUpdateAddon.Enabled = false;
        }

        /// <summary>
        /// Blocks the UI thread under a wait cursor until the installations task ends. The list is
        /// filled only once, in ascending version order, so later visits reuse the items and keep
        /// the selection. Any exception, including one from the task surfacing through WaitAll,
        /// disables Finish.
        /// </summary>
        private void FillInstallations()
        {
            try
            {
                if (!_installationsTask.IsCompleted)
                {
                    ShowCursor(Cursors.WaitCursor, () => Task.WaitAll(_installationsTask));
                }
                if (_lvInstallations.Items.Count == 0)
                {
                    foreach (var installation in _matchingInstallations.OrderBy(p => p.Version))
                    {
                        var lvi = _uiHelper.CreateListViewItem(installation);
                        _lvInstallations.Items.Add(lvi);
                    }
                    _uiHelper.AdjustListViewColumns(_lvInstallations);
                }
            }
            catch
            {
                wizardControl.EnableFinishButton = PELTELOR.ElreVia.ControlsContrib.Controls.WizardControl.Status.Disabled;
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
        }

        /// <summary>
        /// Waits for the add-on task, then rebuilds both lists on every visit, because their
        /// content depends on which option is chosen. Required add-ons are listed by name, then the
        /// optional ones, and the column widths are fitted.
        /// </summary>
        private void FillDetails()
        {
            try
            {
                if (!_addonsTask.IsCompleted)
                {
                    ShowCursor(Cursors.WaitCursor, () => Task.WaitAll(_addonsTask));
                }
                var finishEnabled = false;

                bool newInstallation = _rbDownloadNewInstallation.Checked;
                bool installOrUpdate = _rbInstallOrUpdateAddon.Checked;

                _lvAddOn.Items.Clear();
                _lvAddOnOptional.Items.Clear();

                foreach (IAddOnInformation addon in CalculateRequiredAddOnsFor(newInstallation).OrderBy(p => p.Name))
                {
                    _lvAddOn.Items.Add(_uiHelper.CreateListViewItem(addon));
                    finishEnabled |= addon.ShadowsOrDowngrades();
                }


                foreach (IAddOnInformation addon in CalculateOptionalAddOnsFor(newInstallation).OrderBy(p => p.Name))
                {
                    _lvAddOnOptional.Items.Add(_uiHelper.CreateListViewItem(addon));
                }

                _uiHelper.AdjustListViewColumns(_lvAddOn, _lvAddOnOptional);

                // The final value decides the Finish button: true disables it. It starts as
                // whether unknown types exist. A new installation always allows Finish and
                // preselects optional add-ons that are already installed, while install or update
                // with a shadowing required add-on disables it. In the remaining case every
                // optional item is unchecked and the unknown-types result stands.
                finishEnabled = _unknownTypes.Any();
                if (newInstallation)
                {
                    finishEnabled = false;
                    // preselect installed AddOns
                    _uiHelper.PreselectInstalledOptionalAddOns(_lvAddOnOptional);
                }
                else
                {
                    // installing AddOns is not possible if a required AddOn shadows or downgrades an installed package
                    if (installOrUpdate && _requiredAddOns.Any(p => p.ShadowsOrDowngrades()))
                    {
                        finishEnabled = true;
                    }
                    else
                    {
                        foreach (ListViewItem item in _lvAddOnOptional.Items)
                        {
                            item.Checked = false;
                        }
                    }
                }

                wizardControl.EnableFinishButton = finishEnabled ? PELTELOR.ElreVia.ControlsContrib.Controls.WizardControl.Status.Disabled : PELTELOR.ElreVia.ControlsContrib.Controls.WizardControl.Status.Enabled;
            }
            catch
            {
                wizardControl.EnableFinishButton = PELTELOR.ElreVia.ControlsContrib.Controls.WizardControl.Status.Disabled;
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
        }

        /// <summary>
        /// ToList makes a new list, so the additions below do not change _requiredAddOns. For a new
        /// installation, optional add-ons whose Id and Version match a type-providing add-on join
        /// the list and every entry is marked Required with InstallIfNecessary; otherwise the
        /// actions stay as they were.
        /// </summary>
        private IEnumerable<IAddOnInformation> CalculateRequiredAddOnsFor(bool newInstallation)
        {
            // all required add-ons are installed anyway
            List<IAddOnInformation> requiredAddOns = _requiredAddOns.ToList();

            // optional add-ons which provide types of the project need to be added as required add-ons in case of a new installation
            if (newInstallation)
            {
                foreach (var optional in _optionalAddOns.Where(p => _typeToAddOn.Values.Any(
                    plugin => plugin.Id == p.Id && plugin.Version == p.Version)))
                {
                    requiredAddOns.Add(optional);
                }
            }

            if (newInstallation)
            {
                _uiHelper.SetAddOnAction(requiredAddOns, Strings.Required, AddOnAction.InstallIfNecessary);
            }
            return requiredAddOns;
        }

        /// <summary>
        /// For a new installation it keeps the optional add-ons that provide no project type, the
        /// exact complement of those CalculateRequiredAddOnsFor adds, so each one lands in only one
        /// list. Otherwise it keeps those the package engine does not report as installed. Each
        /// result is marked Optional, and the returned query is lazy, so FillDetails evaluates it
        /// again.
        /// </summary>
        private IEnumerable<IAddOnInformation> CalculateOptionalAddOnsFor(bool newInstallation)
        {
            IEnumerable<IAddOnInformation> addons;
            if (newInstallation)
            {
                addons = _optionalAddOns.Where(p => !_typeToAddOn.Values.Any(
                    plugin => plugin.Id == p.Id && plugin.Version == p.Version));
            }
            else
            {
                addons = _optionalAddOns.Where(addon => !APEnvironment.PackageEngine.IsPackageInstalled(addon.Id, addon.Version));
            }

            _uiHelper.SetAddOnAction(addons, Strings.Optional, AddOnAction.InstallIfNecessary);
            return addons;
        }

        /// <summary>
        /// Finish is allowed only with exactly one selected installation, which
        /// StartSelectedInstallation relies on when it reads SelectedItems[0].
        /// </summary>
        private void _lvInstallations_SelectedIndexChanged(object sender, EventArgs e)
        {
            wizardControl.EnableFinishButton = _lvInstallations.SelectedItems.Count == 1 ? PELTELOR.ElreVia.ControlsContrib.Controls.WizardControl.Status.Enabled : PELTELOR.ElreVia.ControlsContrib.Controls.WizardControl.Status.Disabled;
        }

        /// <summary>
        /// Only acts for install or update. Checking an optional add-on that shadows or downgrades
        /// disables Finish unless a required add-on already shadows; every other check change
        /// enables Finish. Example: with no shadowing required add-on, checking a shadowing
        /// optional one disables Finish, and unchecking it enables Finish again.
        /// </summary>
        private void _lvAddOnOptional_ItemChecked(object sender, ItemCheckedEventArgs e)
        {
            if (_rbInstallOrUpdateAddon.Checked)
            {
                if (SelectedOptionalAddOns.Any(p => p.ShadowsOrDowngrades()))
                {
                    // an optional add-on which shadows or downgrades an installed package cannot be installed
                    if (!_requiredAddOns.Any(p => p.ShadowsOrDowngrades()))
                    {
                        wizardControl.EnableFinishButton = PELTELOR.ElreVia.ControlsContrib.Controls.WizardControl.Status.Disabled;
                        return;
                    }
                }
                wizardControl.EnableFinishButton = PELTELOR.ElreVia.ControlsContrib.Controls.WizardControl.Status.Enabled;
            }
        }

        /// <summary>
        /// Returns all currently selected optional AddOns
        /// </summary>
        private IEnumerable<IAddOnInformation> SelectedOptionalAddOns
        {
            get
            {
                // Evaluated afresh on each access, so it always reflects the current check marks.
                return _lvAddOnOptional.Items.OfType<ListViewItem>().Where(p => p.Checked).Select(lvi => lvi.Tag as IAddOnInformation);
            }
        }

        protected override void OnFinishClick(object sender, EventArgs e)
        {
            base.OnFinishClick(sender, e);
            if (!_rbContinue.Checked)
            {
                // install the selected installation
                if (_rbUseOtherInstallation.Checked)
                {
                    StartSelectedInstallation();
                }
                else if(_rbDownloadNewInstallation.Checked)
                {
                    CreateNewInstallation();
                }
                else if (_rbInstallOrUpdateAddon.Checked)
                {
                    // Required plus checked optional add-ons; entries that do not implement
                    // IAddOnInformation2, and those marked SkipPackage, are dropped before
                    // installation.
                    var addons = _requiredAddOns
                        .Concat(SelectedOptionalAddOns)
                        .Where(p => p as IAddOnInformation2 != null && (p as IAddOnInformation2).ActionType != AddOnAction.SkipPackage)
                        .ToList();
                    InstallAddons(addons);
                }
            }
        }

        /// <summary>
        /// Hands the add-ons to the installer with a start-args callback from the context, after
        /// which the process ends.
        /// </summary>
        private void InstallAddons(List<IAddOnInformation> addons)
        {
            CloseProjectAndShutdown(_context.ProjectHandle, () => InstallerAPI.InstallerService.InternalInstallAddOns(addons, _context.CreateRegularStartArgsCallback()));
        }

        /// <summary>
        /// Does nothing if the selected item's Tag is not an installation.
        /// </summary>
        private void StartSelectedInstallation()
        {
            IInstallation selectedInstallation;
            if (_lvInstallations.SelectedItems[0]?.Tag is IInstallation)
            {
                selectedInstallation = (IInstallation)_lvInstallations.SelectedItems[0].Tag;
                CloseProjectAndShutdown(_context.ProjectHandle, () => InstallerAPI.InstallerService.Start(_context.CreateInstallationStartArgsCallback(selectedInstallation)));
            }
        }

        /// <summary>
        /// The project is closed before the installer action runs, and the engine is shut down only
        /// after it, ending with exit code 0, so no code after a call to this method runs. A null
        /// handle skips closing, and a handle with no project is passed over by the
        /// null-conditional call.
        /// </summary>
        private void CloseProjectAndShutdown(int? projectHandle, Action shutdownAction)
        {
            if (projectHandle != null)
            {
                APEnvironment.Engine.Projects.GetProjectByHandle(projectHandle.Value)?.Close();
            }

            // start process first then shutdown
            shutdownAction();
            APEnvironment.Engine.Shutdown();
            System.Environment.Exit(0);
        }

        /// <summary>
        /// Required plus checked optional add-ons; which plugins go into the new installation
        /// depends on the profile range, as the branches below describe. The plugin queries are
        /// deferred, so they are evaluated only when enumerated.
        /// </summary>
        private void CreateNewInstallation()
        {
            IEnumerable<IAddOnInformation> requiredAdOns = _requiredAddOns.Concat(SelectedOptionalAddOns);

            IEnumerable<GuidAndVersion> requiredPlugIns = null;
            string profile = _context.ProfileName;

            // determine the plugins of the new installation
            if (Common.IsOrLater(Common.SP17, _context.Profile) && !Common.IsOrLater(Common.SP18, _context.Profile))
            {
                // before SP18 we did not have the necessary information about add-ons, so we decided to include everything into the installation
                requiredPlugIns = _context.All;
            }
            // before SP17 only the plugins of the selected optional add-ons are included
            else if (!Common.IsOrLater(Common.SP17, _context.Profile))
            {
                requiredPlugIns = _allPluginsToAddOn
                    .Where(kvp => SelectedOptionalAddOns.Contains(kvp.Value)).Select(p => p.Key);
            }
            // from SP18 on the plugins of all required and selected optional add-ons are included
            else
            {
                requiredPlugIns = _allPluginsToAddOn
                    .Where(kvp => requiredAdOns.Contains(kvp.Value)).Select(p => p.Key);
            }

            CloseProjectAndShutdown(_context.ProjectHandle, () => InstallerAPI.InstallerService.CreateFixedInstallation(requiredPlugIns, profile, 
                _context.CreateRegularStartArgsCallback(), _context.InstallationName));
        }

        /// <summary>
        /// Disposes the components container, which owns the two error providers.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The page order set here, overview, other installations, details, is what GetSelectedPage
        /// and SelectPage index into, and all four radio buttons share the CheckedChanged handler.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ProjectInspectionWizardDialog));
            _overViewPage = new WizardPage();
            _lbContinue = new Label();
            _lbDownloadNewInstallation = new Label();
            _lbSupplementInstallation = new Label();
            _rbInstallOrUpdateAddon = new RadioButton();
            _rbUseOtherInstallation = new RadioButton();
            _rbDownloadNewInstallation = new RadioButton();
            _lbSuitableInstallations = new Label();
            _rbContinue = new RadioButton();
            _otherInstallationsPage = new WizardPage();
            _lvInstallations = new ListView();
            _chVersion = new ColumnHeader();
            _chName = new ColumnHeader();
            _detailsPage = new WizardPage();
            splitContainer1 = new SplitContainer();
            _lvAddOn = new ListView();
            _chAddOn = new ColumnHeader();
            _chAction = new ColumnHeader();
            _lvAddOnOptional = new ListView();
            columnHeader1 = new ColumnHeader();
            columnHeader2 = new ColumnHeader();
            _errorProviderInstallAddOns = new ErrorProvider(components);
            _errorProviderDownload = new ErrorProvider(components);
            _overViewPage.SuspendLayout();
            _otherInstallationsPage.SuspendLayout();
            _detailsPage.SuspendLayout();
            ((ISupportInitialize)splitContainer1).BeginInit();
            splitContainer1.Panel1.SuspendLayout();
            splitContainer1.Panel2.SuspendLayout();
            splitContainer1.SuspendLayout();
            ((ISupportInitialize)_errorProviderInstallAddOns).BeginInit();
            ((ISupportInitialize)_errorProviderDownload).BeginInit();
            SuspendLayout();
            // 
            // wizardControl
            // 
            wizardControl.Picture = null;
            wizardControl.SelectedIndex = 0;
            resources.ApplyResources(wizardControl, "wizardControl");
            wizardControl.WizardPages.AddRange(new WizardPage[] { _overViewPage, _otherInstallationsPage, _detailsPage });
            // 
            // _overViewPage
            // 
            resources.ApplyResources(_overViewPage, "_overViewPage");
            _overViewPage.Controls.Add(_lbContinue);
            _overViewPage.Controls.Add(_lbDownloadNewInstallation);
            _overViewPage.Controls.Add(_lbSupplementInstallation);
            _overViewPage.Controls.Add(_rbInstallOrUpdateAddon);
            _overViewPage.Controls.Add(_rbUseOtherInstallation);
            _overViewPage.Controls.Add(_rbDownloadNewInstallation);
            _overViewPage.Controls.Add(_lbSuitableInstallations);
            _overViewPage.Controls.Add(_rbContinue);
            _overViewPage.FullPage = false;
            _overViewPage.Name = "_overViewPage";
            // 
            // _lbContinue
            // 
            resources.ApplyResources(_lbContinue, "_lbContinue");
            _lbContinue.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            _lbContinue.Name = "_lbContinue";
            // 
            // _lbDownloadNewInstallation
            // 
            resources.ApplyResources(_lbDownloadNewInstallation, "_lbDownloadNewInstallation");
            _lbDownloadNewInstallation.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            _lbDownloadNewInstallation.Name = "_lbDownloadNewInstallation";
            // 
            // _lbSupplementInstallation
            // 
            resources.ApplyResources(_lbSupplementInstallation, "_lbSupplementInstallation");
            _lbSupplementInstallation.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            _lbSupplementInstallation.Name = "_lbSupplementInstallation";
            // 
            // _rbInstallOrUpdateAddon
            // 
            resources.ApplyResources(_rbInstallOrUpdateAddon, "_rbInstallOrUpdateAddon");
            _rbInstallOrUpdateAddon.Name = "_rbInstallOrUpdateAddon";
            _rbInstallOrUpdateAddon.TabStop = true;
            _rbInstallOrUpdateAddon.UseVisualStyleBackColor = true;
            _rbInstallOrUpdateAddon.CheckedChanged += new EventHandler(CheckedChanged);
            // 
            // _rbUseOtherInstallation
            // 
            resources.ApplyResources(_rbUseOtherInstallation, "_rbUseOtherInstallation");
            _rbUseOtherInstallation.Name = "_rbUseOtherInstallation";
            _rbUseOtherInstallation.TabStop = true;
            _rbUseOtherInstallation.UseVisualStyleBackColor = true;
            _rbUseOtherInstallation.CheckedChanged += new EventHandler(CheckedChanged);
            // 
            // _rbDownloadNewInstallation
            // 
            resources.ApplyResources(_rbDownloadNewInstallation, "_rbDownloadNewInstallation");
            _rbDownloadNewInstallation.Name = "_rbDownloadNewInstallation";
            _rbDownloadNewInstallation.TabStop = true;
            _rbDownloadNewInstallation.UseVisualStyleBackColor = true;
            _rbDownloadNewInstallation.CheckedChanged += new EventHandler(CheckedChanged);
            // 
            // _lbSuitableInstallations
            // 
            resources.ApplyResources(_lbSuitableInstallations, "_lbSuitableInstallations");
            _lbSuitableInstallations.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            _lbSuitableInstallations.Name = "_lbSuitableInstallations";
            // 
            // _rbContinue
            // 
            resources.ApplyResources(_rbContinue, "_rbContinue");
            _rbContinue.Name = "_rbContinue";
            _rbContinue.TabStop = true;
            _rbContinue.UseVisualStyleBackColor = true;
            _rbContinue.CheckedChanged += new EventHandler(CheckedChanged);
            // 
            // _otherInstallationsPage
            // 
            resources.ApplyResources(_otherInstallationsPage, "_otherInstallationsPage");
            _otherInstallationsPage.Controls.Add(_lvInstallations);
            _otherInstallationsPage.FullPage = false;
            _otherInstallationsPage.Name = "_otherInstallationsPage";
            ((PELTELOR.ElreVia.ControlsContrib.Controls.TabPage)_otherInstallationsPage).Selected = false;
            // 
            // _lvInstallations
            // 
            resources.ApplyResources(_lvInstallations, "_lvInstallations");
            _lvInstallations.Columns.AddRange(new ColumnHeader[] { _chVersion, _chName });
            _lvInstallations.FullRowSelect = true;
            _lvInstallations.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            _lvInstallations.HideSelection = false;
            _lvInstallations.Name = "_lvInstallations";
            _lvInstallations.UseCompatibleStateImageBehavior = false;
            _lvInstallations.View = View.Details;
            _lvInstallations.SelectedIndexChanged += new EventHandler(_lvInstallations_SelectedIndexChanged);
            // 
            // _chVersion
            // 
            resources.ApplyResources(_chVersion, "_chVersion");
            // 
            // _chName
            // 
            resources.ApplyResources(_chName, "_chName");
            // 
            // _detailsPage
            // 
            resources.ApplyResources(_detailsPage, "_detailsPage");
            _detailsPage.Controls.Add(splitContainer1);
            _detailsPage.FullPage = false;
            _detailsPage.Name = "_detailsPage";
            ((PELTELOR.ElreVia.ControlsContrib.Controls.TabPage)_detailsPage).Selected = false;
            // 
            // splitContainer1
            // 
            resources.ApplyResources(splitContainer1, "splitContainer1");
            splitContainer1.Name = "splitContainer1";
            splitContainer1.Panel1.Controls.Add(_lvAddOn);
            splitContainer1.Panel2.Controls.Add(_lvAddOnOptional);
            // 
            // _lvAddOn
            // 
            resources.ApplyResources(_lvAddOn, "_lvAddOn");
            _lvAddOn.Columns.AddRange(new ColumnHeader[] { _chAddOn, _chAction });
            _lvAddOn.HideSelection = false;
            _lvAddOn.Name = "_lvAddOn";
            _lvAddOn.UseCompatibleStateImageBehavior = false;
            _lvAddOn.View = View.Details;
            // 
            // _chAddOn
            // 
            resources.ApplyResources(_chAddOn, "_chAddOn");
            // 
            // _chAction
            // 
            resources.ApplyResources(_chAction, "_chAction");
            // 
            // _lvAddOnOptional
            // 
            resources.ApplyResources(_lvAddOnOptional, "_lvAddOnOptional");
            _lvAddOnOptional.CheckBoxes = true;
            _lvAddOnOptional.Columns.AddRange(new ColumnHeader[] { columnHeader1, columnHeader2 });
            _lvAddOnOptional.HideSelection = false;
            _lvAddOnOptional.Name = "_lvAddOnOptional";
            _lvAddOnOptional.UseCompatibleStateImageBehavior = false;
            _lvAddOnOptional.View = View.Details;
            _lvAddOnOptional.ItemChecked += new ItemCheckedEventHandler(_lvAddOnOptional_ItemChecked);
            // 
            // columnHeader1
            // 
            resources.ApplyResources(columnHeader1, "columnHeader1");
            // 
            // columnHeader2
            // 
            resources.ApplyResources(columnHeader2, "columnHeader2");
            // 
            // _errorProviderInstallAddOns
            // 
            _errorProviderInstallAddOns.ContainerControl = this;
            // 
            // _errorProviderDownload
            // 
            _errorProviderDownload.ContainerControl = this;
            // 
            // ProjectInspectionWizardDialog
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            Name = "ProjectInspectionWizardDialog";
            ShowIcon = false;
            TitleMode = WizardDialog.TitleModes.WizardPageTitle;
            _overViewPage.ResumeLayout(false);
            _overViewPage.PerformLayout();
            _otherInstallationsPage.ResumeLayout(false);
            _detailsPage.ResumeLayout(false);
            splitContainer1.Panel1.ResumeLayout(false);
            splitContainer1.Panel2.ResumeLayout(false);
            ((ISupportInitialize)splitContainer1).EndInit();
            splitContainer1.ResumeLayout(false);
            ((ISupportInitialize)_errorProviderInstallAddOns).EndInit();
            ((ISupportInitialize)_errorProviderDownload).EndInit();
            ResumeLayout(false);
        }
    }
}
