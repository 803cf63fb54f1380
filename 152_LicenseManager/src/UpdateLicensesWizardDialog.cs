/*
 * A Windows Forms wizard that activates, requests or installs licenses for one license container,
 * chosen on its first page with three radio buttons. Initialize must run before ShowDialog: it
 * stores the container, the known license infos, the default server and firm codes, and the
 * context that is later read for the title and for firm-code choice. On the activation path,
 * OnNextClick checks the ticket id and server URL, then reads the ticket's content and fills
 * shared state: the name-to-id map, the activation contexts and the mixed-ticket flag. Either it
 * activates at once, or it fills a check list from which the user picks licenses on the next page.
 * UpdatePageSequence and CalculateVisibleWizardPages rebuild the visible page list and the button
 * states from that state each time it changes. The request and install paths finish in
 * OnFinishClick, which writes a context file or installs an update file.
 */
using System;
using System.IO;
using System.ComponentModel;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.ControlsContrib.Controls;
using PELTELOR.ElreVia.ControlsContrib.Forms;
using PELTELOR.ElreVia.MessageService;
using PELTELOR.ElreVia.LicenseManagement;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.CodeMeter;
using ILicenseInfo = PELTELOR.ElreVia.LicenseManagement.ILicenseInfo;

namespace LicenseManager
{
    /// <summary>
    /// Dialog class. Pages are never hidden by the control itself; the wizard moves only through
    /// SelectPage, using the previous and next pages computed for the current visible sequence.
    /// </summary>
    [AssociatedOnlineHelpTopicAttribute("elrevia.chm::/_cds_installing_license.htm")]
    public class UpdateLicensesWizardDialog : WizardDialog
    {
        /// <summary>
        /// Fallback server URL, used only when no license info supplies an activation URL; it stays
        /// empty if Initialize receives null or empty.
        /// </summary>
        string _stDefaultLicenseServer = string.Empty;
        /// <summary>
        /// Array copy of the license infos passed to Initialize; null when none were passed, which
        /// every reader checks for.
        /// </summary>
        ILicenseInfo[] _licenseInfos;
        ILicenseContainer _container;
        private string _stUrl = string.Empty;
        WizardPage _previousPage, _nextPage;
        /// <summary>
        /// Extra firm codes merged into AvailableFirmCodes with those of the license infos.
        /// </summary>
        IEnumerable<uint> _defaultFirmcodes;
        /// <summary>
        /// Maps each activatable license name from the ticket to a ticket license id. A repeated
        /// name keeps the id of its last activatable entry, so this holds one id per name. Its
        /// count decides whether the select-licenses page is shown.
        /// </summary>
        LDictionary<string, int> _licenseToId;
        /// <summary>
        /// While true, item-check events on the license list do not recompute the page sequence; it
        /// is set while the list is refilled and while SelectPage switches pages.
        /// </summary>
        bool _bDuringRefill;
        /// <summary>
        /// Selection made through the repository button; when set, activation uses its ticket id
        /// and license ids, and the select-licenses page is left out.
        /// </summary>
        ILicenseRepositoryResult _repositoryResult;
        /// <summary>
        /// One activation context per firm code of the typed ticket, built while scanning the
        /// ticket; it feeds ActivateMixedTicket.
        /// </summary>
        LList<ILicenseActivationContext> _allLicenseActivationContexts;
        /// <summary>
        /// Set once any ticket license carries an extended identification; it makes the select page
        /// activate by an ignore list instead of by chosen ids.
        /// </summary>
        bool _bMixedTicket = false;
        /// <summary>
        /// True only when the refilled list holds at least one license with open activations;
        /// SetEnableNext needs it to enable Next.
        /// </summary>
        bool _bOpenLicensesAvailable = false;
        ILicenseContext _context;
        private System.ComponentModel.IContainer components;


        /// <summary>
        /// The Constructor
        /// </summary>
        public UpdateLicensesWizardDialog()
        {
            // Creates the controls and pages; no license data is loaded until Initialize and
            // OnLoad run.
            InitializeComponent();
        }


        /// <summary>
        /// Call this Method before calling the ShowDialog method
        /// </summary>
        /// <param name="licenseInfos"></param>
        /// <param name="container"></param>
        /// <param name="stDefaultLicenseServer"></param>
        /// <param name="context"></param>
        public void Initialize(IEnumerable<ILicenseInfo> licenseInfos, ILicenseContainer container,
                               string stDefaultLicenseServer, IEnumerable<uint> defaultFirmCodes, ILicenseContext context)
        {
            // Only the container is checked; a null licenseInfos is allowed and leaves
            // _licenseInfos null.
            if (container == null)
                throw new ArgumentNullException("container");

            //make a copy from the received license infos array because 
            //later on the object returned from container.NeededLicenses will be enumerated on each access
            _licenseInfos = null;
            // Copy made with new List(...).ToArray() so that a lazily computed sequence is
            // enumerated only once.
            if (licenseInfos != null)
                _licenseInfos = new List<ILicenseInfo>(licenseInfos).ToArray();
            _container = container;
            if (!string.IsNullOrEmpty(stDefaultLicenseServer))
                _stDefaultLicenseServer = stDefaultLicenseServer;

            // The title is filled from a resource format with the localized target, container kind
            // and the container's serial number; unknown target or container values give empty
            // text.
            Text = string.Format(LicenseManager.Properties.Resources.UpdateLicensesWizardDialogText, GetLocalizedString(context.Target), GetLocalizedString(context.Container), _container.SerialNumber);

            _defaultFirmcodes = defaultFirmCodes;
            _context = context;
        }

        /// <summary>
        /// Get the localized string value for the given license target.
        /// </summary>
        /// <param name="target"></param>
        /// <returns></returns>
        private string GetLocalizedString(LicenseTarget target)
        {
            // Only Device and LocalPCWorkstation have a display text; any other target gives an
            // empty string.
            if (target == LicenseTarget.Device) return Strings.Device;

            if (target == LicenseTarget.LocalPCWorkstation) return Strings.Workstation;

            return string.Empty;
        }

        /// <summary>
        /// Get the localized string value for the given license container.
        /// </summary>
        /// <param name="container"></param>
        /// <returns></returns>
        private string GetLocalizedString(LicenseContainer container)
        {
            // Only Dongle and Soft have a display text; any other container kind gives an empty
            // string.
            if (container == LicenseContainer.Dongle) return Strings.Dongle;

            if (container == LicenseContainer.Soft) return Strings.Softcontainer;

            return string.Empty;
        }


        /// <summary>
        /// Overridden OnLoad method
        /// Do the configuration of the wizard
        /// </summary>
        /// <param name="e"></param>
        protected override void OnLoad(EventArgs e)
        {
            // base.OnLoad runs first so the wizard control is ready before pages are selected.
            base.OnLoad(e);
            // The initial call selects the first visible page, the what-to-do page, and sets the
            // buttons for it.
            UpdatePageSequence(true);
            // Called directly so the ticket box gets focus and the buttons match the page selected
            // above.
            OnWizardPageEnter(wizardControl.WizardPages[wizardControl.SelectedIndex], wizardControl);
            Activate();
            // Initialize license server combo box
            Dictionary<string, string> serverList = new Dictionary<string, string>();
            // One server per company: the first license info of a company that has a non-empty
            // activation URL wins; later ones of the same company are skipped.
            if (_licenseInfos != null)
            {
                foreach (ILicenseInfo license in _licenseInfos)
                    if (!serverList.ContainsKey(license.Company))
                        if (!string.IsNullOrEmpty(license.ActivationUrl))
                            serverList[license.Company] = license.ActivationUrl;
            }
            // The default server is offered only when no license info gave a URL, under the
            // display name "Default".
            if (serverList.Count == 0 && !string.IsNullOrEmpty(_stDefaultLicenseServer))
                serverList["Default"] = _stDefaultLicenseServer;
            foreach (KeyValuePair<string, string> serverEntry in serverList)
                _licenseServerComboBox.Items.Add(new LicenseServer(serverEntry.Key, serverEntry.Value));
            // The combo box is sorted, so index 0 is the alphabetically first server, not the
            // first one added.
            if (_licenseServerComboBox.Items.Count > 0) _licenseServerComboBox.SelectedIndex = 0;

            // Initialize vendor combo box
            Dictionary<string, KeyValuePair<uint, string>> vendorList = new Dictionary<string, KeyValuePair<uint, string>>();
            // One vendor per company, taken from the first license info of that company, whether
            // or not it has a mail address.
            if (_licenseInfos != null)
            {
                foreach (ILicenseInfo license in _licenseInfos)
                    if (!vendorList.ContainsKey(license.Company))
                        vendorList[license.Company] = new KeyValuePair<uint, string>(license.FirmCode, license.ActivationMail);
            }
            foreach (KeyValuePair<string, KeyValuePair<uint, string>> vendorEntry in vendorList)
                _vendorComboBox.Items.Add(new SoftwareVendor(vendorEntry.Key, vendorEntry.Value.Key, vendorEntry.Value.Value));
            if (_vendorComboBox.Items.Count > 0) _vendorComboBox.SelectedIndex = 0;
            // Default request file path on the desktop: for serial 123 it is
            // Container_123.WibuCmRaC.
            _contextFileTextBox.Text = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Desktop), string.Format("Container_{0}", _container.SerialNumber + ".WibuCmRaC"));
        }

        /// <summary>
        /// Overridden OnNextClick method
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected override void OnNextClick(object sender, CancelEventArgs e)
        {
            // Navigation is cancelled up front, so every early return below keeps the current
            // page; moving on is done only by SelectPage at the end.
            e.Cancel = true;
            string stErrorText = string.Empty;

            WizardPage selectedPage = GetSelectedPage();
            if (selectedPage == _activationPage)
            {
                // Per-ticket state is reset on each attempt, so a second Next with another ticket
                // does not mix in old contexts.
                _bMixedTicket = false;
                _allLicenseActivationContexts = new LList<ILicenseActivationContext>();
                string stTicketId = _ticketIdTextBox.Text;
                // Requires exactly 29 characters: five groups of five letters or digits joined by
                // hyphens at positions 5, 11, 17 and 23, for example
                // AAAAA-11111-BBBBB-22222-CCCCC.
                if (stTicketId.Length != 29 ||
                    !char.IsLetterOrDigit(stTicketId[0]) ||
                    !char.IsLetterOrDigit(stTicketId[1]) ||
                    !char.IsLetterOrDigit(stTicketId[2]) ||
                    !char.IsLetterOrDigit(stTicketId[3]) ||
                    !char.IsLetterOrDigit(stTicketId[4]) ||
                    stTicketId[5] != '-' ||
                    !char.IsLetterOrDigit(stTicketId[6]) ||
                    !char.IsLetterOrDigit(stTicketId[7]) ||
                    !char.IsLetterOrDigit(stTicketId[8]) ||
                    !char.IsLetterOrDigit(stTicketId[9]) ||
                    !char.IsLetterOrDigit(stTicketId[10]) ||
                    stTicketId[11] != '-' ||
                    !char.IsLetterOrDigit(stTicketId[12]) ||
                    !char.IsLetterOrDigit(stTicketId[13]) ||
                    !char.IsLetterOrDigit(stTicketId[14]) ||
                    !char.IsLetterOrDigit(stTicketId[15]) ||
                    !char.IsLetterOrDigit(stTicketId[16]) ||
                    stTicketId[17] != '-' ||
                    !char.IsLetterOrDigit(stTicketId[18]) ||
                    !char.IsLetterOrDigit(stTicketId[19]) ||
                    !char.IsLetterOrDigit(stTicketId[20]) ||
                    !char.IsLetterOrDigit(stTicketId[21]) ||
                    !char.IsLetterOrDigit(stTicketId[22]) ||
                    stTicketId[23] != '-' ||
                    !char.IsLetterOrDigit(stTicketId[24]) ||
                    !char.IsLetterOrDigit(stTicketId[25]) ||
                    !char.IsLetterOrDigit(stTicketId[26]) ||
                    !char.IsLetterOrDigit(stTicketId[27]) ||
                    !char.IsLetterOrDigit(stTicketId[28]))
                {
                    APEnvironment.MessageService.Error(LicenseManager.Properties.Resources.InvalidTicketId, "InvalidTicketId");
                    _ticketIdTextBox.Focus();
                    return;
                }
                // Get Url
                LicenseServer cur = _licenseServerComboBox.SelectedItem as LicenseServer;
                // A listed server supplies its URL; text typed into the combo box is used as is.
                string url = cur != null ? cur.Url : _licenseServerComboBox.Text;
                url = (url ?? string.Empty).Trim();
                if (string.IsNullOrEmpty(url))
                {
                    APEnvironment.MessageService.Error(LicenseManager.Properties.Resources.LicenseServerRequired, "LicenseServerRequired");
                    _licenseServerComboBox.Focus();
                    return;
                }
                try
                {
                    // Only checks that the URL parses as an absolute Uri; the object is discarded
                    // and parse errors are shown as messages.
                    new Uri(url);
                }
                catch (Exception ex)
                {
                    APEnvironment.MessageService.Error(ex.Message, "ExceptionOnOnNextClickCreateUri");
                    _licenseServerComboBox.Focus();
                    return;
                }
                try
                {
                    _stUrl = url;
                    // The web communication layer is pointed at the chosen URL before the ticket
                    // is queried.
                    CodeMeterWebCommunicationManager.Initialize(_stUrl, LicenseHelper.GetTemporaryAbsoluteFilename);
                    _licenseToId = new LDictionary<string, int>();
                    _lvLicenses.Items.Clear();
                    Cursor = Cursors.WaitCursor;
                    Dictionary<string, int> totalLicenses = new Dictionary<string, int>();
                    Dictionary<string, int> alreadyActiveLicenses = new Dictionary<string, int>();
                    // Determine open licenses
                    ITicketInformation ticketInformation = CodeMeterWebCommunicationManager.GetTicketInformation(stTicketId);
                    string licenseName;
                    string companyName = "";
                    if (ticketInformation != null && !ticketInformation.TempBlocked)
                    {
                        foreach (ITicketLicense ticketLicense in ticketInformation.TicketLicenses)
                        {
                            // totalLicenses counts every entry per license name, whether or not it
                            // can still be activated.
                            licenseName = ticketLicense.Name;
                            if (totalLicenses.ContainsKey(licenseName))
                            {
                                int nTime = totalLicenses[licenseName];
                                ++nTime;
                                totalLicenses[licenseName] = nTime;
                            }
                            else
                                totalLicenses.Add(licenseName, 1);

                            // A ticket license's own URL overrides the server chosen in the dialog
                            // for its activation context.
                            string licenseUrl = url;
                            if (ticketLicense.Url != null)
                                licenseUrl = ticketLicense.Url;

                            if (ticketLicense.CanBeActivated)
                            {
                                if (ticketLicense.TicketIdentificationExt == null)
                                    companyName = companyName + ticketLicense.TicketLicenseId.ToString() + ";";
                                // Later entries with the same name overwrite the id stored here.
                                _licenseToId[licenseName] = ticketLicense.TicketLicenseId;

                                foreach (var licensingSystem in ticketLicense.LicensingSystems)
                                {
                                    // A context is reused only when one already exists for the
                                    // same firm code and the typed ticket id.
                                    LicenseActivationContext contextActivation = _allLicenseActivationContexts.FirstOrDefault(p => p.FirmCode == licensingSystem.FirmCode && p.TicketId == stTicketId) as LicenseActivationContext;
                                    if (contextActivation == null)
                                    {
                                        // The activation scheme id is passed only when a licensing
                                        // system has exactly one scheme; otherwise it is an empty
                                        // string.
                                        if (licensingSystem.ActivationSchemes.Count == 1)
                                        {
                                            if (ticketLicense.TicketIdentificationExt != null)
                                                contextActivation = new LicenseActivationContext(licenseUrl, ticketLicense.TicketIdentificationExt, licensingSystem.FirmCode, licensingSystem.ActivationSchemes[0].CmActId);
                                            else
                                                contextActivation = new LicenseActivationContext(licenseUrl, stTicketId, licensingSystem.FirmCode, licensingSystem.ActivationSchemes[0].CmActId);
                                        }
                                        else
                                        {
                                            if (ticketLicense.TicketIdentificationExt != null)
                                                contextActivation = new LicenseActivationContext(licenseUrl, ticketLicense.TicketIdentificationExt, licensingSystem.FirmCode, "");
                                            else
                                                contextActivation = new LicenseActivationContext(licenseUrl, stTicketId, licensingSystem.FirmCode, "");
                                        }
                                    }

                                    if (ticketLicense.TicketIdentificationExt != null)
                                    {
                                        // An extended identification has the form
                                        // ticket|licenseId: the part before the bar becomes the
                                        // context's ticket id, and the number after it is added
                                        // once to its license ids. A non-numeric id makes
                                        // int.Parse throw, which the outer catch reports.
                                        string[] tokens = ticketLicense.TicketIdentificationExt.Split('|');
                                        if (tokens.Count() > 1)
                                        {
                                            int licenseId = int.Parse(tokens[1]);
                                            if (contextActivation.LicenseIds == null)
                                                contextActivation.InternalList =
                                                    new LList<int> { licenseId };
                                            else if (contextActivation.LicenseIds.Contains(licenseId) == false)
                                                contextActivation.InternalList.Add(licenseId);
                                        }
                                        contextActivation.TicketId = tokens[0];
                                        _bMixedTicket = true;
                                    }
                                    else
                                    {
                                        // Plain entries add their ticket license id to the
                                        // context, skipping ids it already holds.
                                        if (contextActivation.LicenseIds == null)
                                            contextActivation.InternalList =
                                                    new LList<int> { ticketLicense.TicketLicenseId };
                                        else if (contextActivation.LicenseIds.Contains(ticketLicense.TicketLicenseId) == false)
                                            contextActivation.InternalList.Add(ticketLicense.TicketLicenseId);
                                    }
                                    // The same context can be appended again for each further
                                    // entry that reuses it; the list is passed through Distinct
                                    // before it is used.
                                    if (contextActivation != null)
                                        _allLicenseActivationContexts.Add(contextActivation);
                                }
                            }
                            else
                            {
                                // Entries that cannot be activated are counted per name as already
                                // active.
                                if (alreadyActiveLicenses.ContainsKey(licenseName))
                                {
                                    int nTime = alreadyActiveLicenses[licenseName];
                                    ++nTime;
                                    alreadyActiveLicenses[licenseName] = nTime;
                                }
                                else
                                    alreadyActiveLicenses.Add(licenseName, 1);
                            }
                        }

                        // A ticket whose entries all share one name is activated at once, without
                        // the select page.
                        if (totalLicenses.Count == 1)
                        {
                            // Returns null unless that single name is activatable; null selects
                            // the legacy activation without license ids.
                            IList<int> singleIdToUse = GetRelevantLicenseIdForSubscriptionRenewal(ticketInformation.TicketLicenses, totalLicenses, _licenseToId);
                            HashSet<uint> codes = AvailableFirmCodes;
                            HashSet<uint> alternativeSingleCodeToUse;
                            HashSet<uint> singleCodeToUse = TryToPickSingleFirmCodeToUse(codes, ticketInformation, out alternativeSingleCodeToUse);

                            // A false result means the legacy path already reported its error, so
                            // navigation stays put; exceptions go to the catch below.
                            if (!TryToPerformActivation(stTicketId, url, singleIdToUse, singleCodeToUse, alternativeSingleCodeToUse))
                                return;
                        }
                        else
                        {
                            // Refill license list view
                            _bDuringRefill = true;
                            foreach (KeyValuePair<string, int> pair in totalLicenses)
                            {
                                ListViewItem itemLicense = new ListViewItem(pair.Key);
                                int nTimeAlreadyActive = 0;
                                int nTimes = 0;
                                if (alreadyActiveLicenses.ContainsKey(pair.Key))
                                    nTimeAlreadyActive = alreadyActiveLicenses[pair.Key];
                                // Open count = total minus already active. For a name with 3
                                // entries and 1 active, the row shows 2, 1 and 3; names with
                                // nothing open get no row.
                                nTimes = pair.Value - nTimeAlreadyActive;
                                if (nTimes != 0)
                                {
                                    _lvLicenses.Items.Add(itemLicense);
                                    itemLicense.SubItems.Add(nTimes.ToString());
                                    itemLicense.SubItems.Add(nTimeAlreadyActive.ToString());
                                    itemLicense.SubItems.Add(pair.Value.ToString());
                                }
                            }
                            if (_lvLicenses.Items.Count == 0)
                            {
                                // A placeholder row stands in for an empty list, and the flag
                                // keeps Next disabled.
                                _lvLicenses.Items.Add(new ListViewItem(LicenseManager.Properties.Resources.NoOpenLicenseFound));
                                _bOpenLicensesAvailable = false;
                            }
                            else
                            {
                                _bOpenLicensesAvailable = true;
                            }

                            //remove duplicates that goes in tickets with combinations, like codes 5000304, 600437
                            _allLicenseActivationContexts = _allLicenseActivationContexts.Distinct().ToLList();
                            _bDuringRefill = false;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any failure while querying or activating the ticket resets the cursor, shows
                    // the message and stays on the page.
                    Cursor = Cursors.Default;
                    APEnvironment.MessageService.Error(ex.Message, "ExceptionOnOnNextClick");
                    return;
                }
                // Activate license
                if (_repositoryResult != null)
                {
                    try
                    {
                        if (_repositoryResult.MixedTicket)
                            _container.ActivateMixedTicket(_allLicenseActivationContexts.Distinct(), _repositoryResult.UnselectedLicenseIds);
                        else
                            _container.Activate(_stUrl, _repositoryResult.TicketId, new HashSet<uint>(_repositoryResult.FirmCodes), _repositoryResult.SelectedLicenseIds);
                    }
                    catch (Exception ex)
                    {
                        Cursor = Cursors.Default;
                        stErrorText = ex.Message;
                    }
                }

                // Activation errors are shown, but the method still goes on to the page change
                // below.
                if (!string.IsNullOrEmpty(stErrorText))
                {
                    APEnvironment.MessageService.Error(stErrorText, "ErrorOnOnNextClickWithActivationPage");
                }
                Cursor = Cursors.Default;
            }
            else if (selectedPage == _selectLicensesPage)
            {
                Cursor = Cursors.WaitCursor;
                // At least one checked row is required; otherwise an error is shown and the list
                // gets focus.
                if (_lvLicenses.CheckedItems.Count > 0)
                {
                    //multiple license attribution
                    if (_bMixedTicket)
                    {
                        // Mixed tickets are activated by exclusion: the ids of unchecked rows,
                        // looked up by name, are passed as the licenses to ignore.
                        List<int> licensesToIgnore = new List<int>();
                        foreach (ListViewItem item in _lvLicenses.Items)
                        {
                            int id;
                            if (!item.Checked && _licenseToId.TryGetValue(item.Text, out id))
                                licensesToIgnore.Add(id);
                        }
                        try
                        {
                            _container.ActivateMixedTicket(_allLicenseActivationContexts.Distinct(), licensesToIgnore);
                        }
                        catch (Exception ex)
                        {
                            stErrorText = ex.Message;
                        }
                    }
                    else
                    {
                        // Other tickets are activated by inclusion, with the id mapped to each
                        // checked row name.
                        LList<int> licIds = new LList<int>();
                        foreach (ListViewItem item in _lvLicenses.CheckedItems)
                        {
                            int id;
                            if (_licenseToId.TryGetValue(item.Text, out id))
                                licIds.Add(id);
                        }
                        string stTicketId = _ticketIdTextBox.Text;
                        stErrorText = string.Empty;
                        try
                        {
                            // AvailableFirmCodes builds a fresh set from the license infos and
                            // default codes for this call.
                            _container.Activate(_stUrl, stTicketId, AvailableFirmCodes, licIds);
                        }
                        catch (Exception ex)
                        {
                            stErrorText = ex.Message;
                        }
                    }
                    Cursor = Cursors.Default;

                    if (!string.IsNullOrEmpty(stErrorText))
                    {
                        APEnvironment.MessageService.Error(stErrorText, "ErrorOnOnNextClickWithSelectLicensesPage");
                        _licenseServerComboBox.Focus();
                        return;
                    }
                }
                else
                {
                    APEnvironment.MessageService.Error(LicenseManager.Properties.Resources.SelectAtLeastOneLicense, "SelectAtLeastOneLicense");
                    _lvLicenses.Focus();
                    return;
                }
            }

            // With the state built above, the page sequence is recomputed before moving, so
            // _nextPage may now be the select page or the finish page.
            UpdatePageSequence(false);
            SelectPage(_nextPage);
            e.Cancel = true;

            // On leaving the activation page, Next is set again from the check state of the new
            // list, overriding what UpdatePageSequence set.
            if (selectedPage == _activationPage)
                SetEnableNext();
        }

        /// <summary>
        /// Try to perform activation with the first firm code. If it fails try again with alternative firm code.
        /// </summary>
        private bool TryToPerformActivation(string stTicketId, string url, IList<int> licIds, HashSet<uint> pickedCode, HashSet<uint> alternativelyPickedCode)
        {
            // Without an alternative code, exceptions from the first attempt go straight to the
            // caller.
            if (alternativelyPickedCode == null)
            {
                return DoPerformActivation(stTicketId, url, licIds, pickedCode);
            }

            try
            {
                // A failing first attempt is retried once with the alternative firm codes; if that
                // also fails, the first exception is rethrown, so the error shown belongs to the
                // preferred code.
                return DoPerformActivation(stTicketId, url, licIds, pickedCode);
            }
            catch (Exception firstException)
            {
                try
                {
                    return DoPerformActivation(stTicketId, url, licIds, alternativelyPickedCode);
                }
                catch
                {
                    throw firstException;
                }
            }
        }

        /// <summary>
        /// Perform the real activation with the passed license & firm codes
        /// </summary>
        private bool DoPerformActivation(string stTicketId, string url, IList<int> licIds, HashSet<uint> code)
        {
            // With license ids the container activates those ids; without them the legacy path
            // activates the whole ticket, and its failures come back as false, not as an
            // exception.
            if (licIds != null)
                return _container.Activate(url, stTicketId, code, licIds);
            else
                return PerformLegacyLicenseActivation(stTicketId, url, code);
        }

        /// <summary>
        /// Special case: subscription update within given ticket with only one license containing.
        ///               => use always this license ID for activation.
        /// </summary>
        private IList<int> GetRelevantLicenseIdForSubscriptionRenewal(IList<ITicketLicense> ticketLicenses, IDictionary<string, int> totalLicenses, IDictionary<string, int> licenseToId)
        {
            // Applies only when the ticket has exactly one license name and that name is
            // activatable; in every other case null is returned.
            IList<int> licIds = null;
            if (totalLicenses.Count == 1 && licenseToId.ContainsKey(totalLicenses.Keys.First()))
            {
                // For example, with three entries of one name where the first two have
                // activations, the id of the third is returned as a single-element list.
                foreach (ITicketLicense licenseFromTicket in ticketLicenses)
                {
                    // Take the first one which is not activated before
                    if (licenseFromTicket.Activations == null || licenseFromTicket.Activations.Count == 0)
                    {
                        licIds = new List<int> { licenseFromTicket.TicketLicenseId };
                        break;
                    }
                }
                // No entry without activations means the single license is used up, which is
                // reported as an exception.
                if (licIds == null)
                {
                    throw new InvalidOperationException(Strings.Error_AllLicensesAlreadyActivated);
                }
            }

            return licIds;
        }

        /// <summary>
        /// Determines, if only one from several possible firm codes (in auth file) should be activated.
        /// </summary>
        private HashSet<uint> TryToPickSingleFirmCodeToUse(HashSet<uint> codes, ITicketInformation ticketInformation, out HashSet<uint> alternativeSingleCodeToUse)
        {
            // The alternative stays null unless the soft-container branch finds both of its codes.
            alternativeSingleCodeToUse = null;

            // Without ticket licenses the available codes are returned unchanged.
            if (ticketInformation == null || ticketInformation.TicketLicenses == null)
                return codes;

            HashSet<uint> singlePickedCode = new HashSet<uint>();
            HashSet<uint> ticketCodes = new HashSet<uint>();
            // Only the licensing systems of the ticket's first license are examined.
            foreach (ILicensingSystem licSys in ticketInformation.TicketLicenses[0].LicensingSystems)
            {
                ticketCodes.Add(licSys.FirmCode);
            }

            // 101597 preferred for dongles
            if ((_context.Container == LicenseContainer.Dongle) && TicketsContentMatches(ticketCodes, codes, 101597u))
            {
                // Checks run in order and the first match wins: for a dongle, 101597 if the ticket
                // and the available codes both have it.
                singlePickedCode.Add(101597u);
                return singlePickedCode;
            }

            // 6000437 preferred for soft containers, 5000304 as alternative
            if ((_context.Container == LicenseContainer.Soft) && TicketsContentMatches(ticketCodes, codes, 6000437u))
            {
                // For a soft container with 6000437 in both sets, that code is picked; 5000304
                // becomes the retry code when it is also in both sets. For example, ticket
                // {6000437, 5000304} and available {5000304, 6000437} give {6000437} with
                // alternative {5000304}.
                singlePickedCode.Add(6000437u);
                if (TicketsContentMatches(ticketCodes, codes, 5000304u))
                    alternativeSingleCodeToUse = new HashSet<uint> { 5000304u };
                return singlePickedCode;
            }

            // 5000304 preferred for soft containers
            if ((_context.Container == LicenseContainer.Soft) && TicketsContentMatches(ticketCodes, codes, 5000304u))
            {
                // Reached only when 6000437 did not match, so 5000304 is used alone, with no
                // alternative.
                singlePickedCode.Add(5000304u);
                return singlePickedCode;
            }

            // for device targets, firm code 6000437 is never used
            if (_context.Target == LicenseTarget.Device && codes.Contains(6000437u))
                codes.Remove(6000437u);

            return codes;
        }

        /// <summary>
        /// Check if a set of firm codes from auth file exists in the given ticket
        /// </summary>
        private bool TicketsContentMatches(HashSet<uint> ticketCodes, HashSet<uint> codesToMatch, uint firmCodeToCheck)
        {
            // A code matches only if it is both in the ticket and among the available codes.
            return ticketCodes.Contains(firmCodeToCheck) && codesToMatch.Contains(firmCodeToCheck);
        }

        private void SetEnableNext()
        {
            // Next is enabled only when at least one row is checked and the list holds real open
            // licenses, not the placeholder row.
            if (_lvLicenses.CheckedItems.Count > 0 && _bOpenLicensesAvailable)
                wizardControl.EnableNextButton = WizardControl.Status.Enabled;
            else
                wizardControl.EnableNextButton = WizardControl.Status.Disabled;
        }
        /// <summary>
        /// Perfom legacy license activation ("single ticket only" scenario) without specific license ids.
        /// </summary>
        private bool PerformLegacyLicenseActivation(string stTicketId, string url, HashSet<uint> relevantFirmCodes)
        {
            // Errors are reported here and turned into false, so callers do not see an exception
            // from this path.
            Cursor = Cursors.WaitCursor;
            try
            {
                // A null id list asks the container to activate without specific license ids.
                _container.Activate(url, stTicketId, relevantFirmCodes, null);
            }
            catch (Exception ex)
            {
                APEnvironment.MessageService.Error(ex.Message, "ExceptionOnPerformLegacyLicenseActivation");
                _licenseServerComboBox.Focus();
                return false;
            }
            finally
            {
                Cursor = Cursors.Default;
            }
            return true;
        }

        /// <summary>
        /// Assemble AvailableFirmCodes for ActivationContext
        /// </summary>
        HashSet<uint> AvailableFirmCodes
        {
            get
            {
                // A new set on every read: the firm codes of all license infos plus the default
                // codes, each code once.
                HashSet<uint> codes = new HashSet<uint>();
                if (_licenseInfos != null)
                {
                    foreach (ILicenseInfo info in _licenseInfos)
                        codes.Add(info.FirmCode);
                }
                codes.AddRange(_defaultFirmcodes);
                return codes;
            }
        }

        /// <summary>
        /// Overridden OnBackClick method
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected override void OnBackClick(object sender, CancelEventArgs e)
        {
            // Clearing the map drops its count to zero, so the select page is hidden again unless
            // the user is on it or a new ticket is read.
            if (_licenseToId != null)
                _licenseToId.Clear();
            UpdatePageSequence(false);
            SelectPage(_previousPage);
            e.Cancel = true;
        }

        private string TempContextFileName
        {
            get
            {
                // Temporary request file named after the container serial in the user's temp
                // folder; the request path writes here first and deletes it afterwards.
                return Path.Combine(Path.GetTempPath(), _container.SerialNumber + ".WibuCmRaC");
            }
        }

        /// <summary>
        /// Overridden OnFinishClick method
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected override void OnFinishClick(object sender, EventArgs e)
        {
            WizardPage page = GetSelectedPage();
            // Setting DialogResult to None on each error path keeps the dialog open so the user
            // can correct the input.
            if (page == _requestPage)
            {
                // Get firm code
                SoftwareVendor vendor = _vendorComboBox.SelectedItem as SoftwareVendor;
                uint? firmCode = null;
                // A listed vendor supplies its firm code; otherwise the typed text must parse as
                // an unsigned integer, so "abc" or "-1" yields no firm code.
                if (vendor != null) firmCode = vendor.FirmCode;
                else
                {
                    uint number;
                    if (uint.TryParse(_vendorComboBox.Text, out number))
                        firmCode = number;
                }
                if (!firmCode.HasValue)
                {
                    APEnvironment.MessageService.Error(LicenseManager.Properties.Resources.FirmCodeRequired, "FirmCodeRequired");
                    _vendorComboBox.Focus();
                    DialogResult = DialogResult.None;
                    return;
                }
                // Create context file in temp folder
                string stTempContextFileName = TempContextFileName;
                try
                {
                    Cursor = Cursors.WaitCursor;
                    // The context file is created in the temp folder before the target path is
                    // checked; the finally block deletes it on every path.
                    _container.CreateContextFile(firmCode.Value.ToEnumerable(), stTempContextFileName);
                    // Copy
                    if (_contextFileTextBox.Text.Trim().Length == 0)
                    {
                        APEnvironment.MessageService.Error(LicenseManager.Properties.Resources.FilePathRequired, "FilePathRequired");
                        _contextFileTextBox.Focus();
                        DialogResult = DialogResult.None;
                        return;
                    }
                    // Copies the request to the chosen path, overwriting an existing file.
                    AuthFile.Copy(stTempContextFileName, _contextFileTextBox.Text, true);
                }
                catch (Exception ex)
                {
                    APEnvironment.MessageService.Error(ex.Message, "ExceptionOnOnFinishClickWithRequestPage");
                    DialogResult = DialogResult.None;
                    return;
                }
                finally
                {
                    // Delete context file in temp folder
                    try { AuthFile.Delete(stTempContextFileName); }
                    catch { }
                    Cursor = Cursors.Default;
                }
            }
            else if (page == _installationPage)
            {
                if (_installLicenseTextBox.Text.Trim().Length == 0)
                {
                    APEnvironment.MessageService.Error(LicenseManager.Properties.Resources.FilePathRequired, "FilePathRequired");
                    _installLicenseTextBox.Focus();
                    DialogResult = DialogResult.None;
                    return;
                }
                try
                {
                    Cursor = Cursors.WaitCursor;
                    // A false return from the install is reported as not installed, and the dialog
                    // stays open.
                    if (_container.InstallUpdateFile(_installLicenseTextBox.Text))
                        APEnvironment.MessageService.Information(LicenseManager.Properties.Resources.LicenseSuccessfullyInstalled, "LicenseSuccessfullyInstalled", _container.DisplayName);
                    else
                    {
                        APEnvironment.MessageService.Error(LicenseManager.Properties.Resources.LicenseNotInstalled, "LicenseNotInstalled", _container.DisplayName);
                        _installLicenseTextBox.Focus();
                        DialogResult = DialogResult.None;
                        return;
                    }
                }
                catch (Exception ex)
                {
                    APEnvironment.MessageService.Error(ex.Message, "ExceptionOnOnFinishClickWithInstallationPage");
                    DialogResult = DialogResult.None;
                    return;
                }
                finally
                {
                    Cursor = Cursors.Default;
                }
            }
            // Reached for the activation finish page, or after a successful request or install,
            // and closes the dialog with OK.
            DialogResult = DialogResult.OK;
        }

        protected override void OnWizardPageEnter(WizardPage wp, WizardControl wc)
        {
            // Each page entry recomputes the buttons for that page; focus moves to the ticket box
            // only when activation is chosen.
            base.OnWizardPageEnter(wp, wc);
            UpdatePageSequence(false);
            if (_activateLicenseRadioButton.Checked)
                _ticketIdTextBox.Focus();
        }

        /// <summary>
        /// Computes the previous and next pages and sets every wizard button for the current page.
        /// </summary>
        private void UpdatePageSequence(bool bInitialCall)
        {
            WizardPage[] visiblePages = CalculateVisibleWizardPages();
            WizardPage currentPage;
            if (bInitialCall)
            {
                SelectPage(visiblePages[0]);
                currentPage = visiblePages[0];
            }
            else
                currentPage = GetSelectedPage();
            // A current page not in the visible list gives index -1: Back is disabled and Next
            // leads to the first visible page.
            int nIndex = Array.IndexOf(visiblePages, currentPage);

            // calculate the previous page
            _previousPage = null;
            if (nIndex > 0)
                _previousPage = visiblePages[nIndex - 1];

            _nextPage = null;
            if (nIndex < visiblePages.Length - 1)
                _nextPage = visiblePages[nIndex + 1];

            wizardControl.EnableBackButton = _previousPage != null ? WizardControl.Status.Enabled : WizardControl.Status.Disabled;
            wizardControl.EnableCancelButton = WizardControl.Status.Enabled;
            wizardControl.EnableCloseButton = WizardControl.Status.Disabled;
            // Finish is never offered on the select page; elsewhere only on the last visible page,
            // for example the request or installation page.
            if (currentPage == _selectLicensesPage)
                wizardControl.EnableFinishButton = WizardControl.Status.Disabled;
            else
                wizardControl.EnableFinishButton = _nextPage == null ? WizardControl.Status.Enabled : WizardControl.Status.Disabled;
            // Help, Update and Close stay disabled in every state.
            wizardControl.EnableHelpButton = WizardControl.Status.Disabled;
            wizardControl.EnableNextButton = _nextPage != null ? WizardControl.Status.Enabled : WizardControl.Status.Disabled;
            wizardControl.EnableUpdateButton = WizardControl.Status.Disabled;
        }

        private WizardPage[] CalculateVisibleWizardPages()
        {
            // Activation path: the select page appears when more than one license name can be
            // activated and no repository selection exists, or while the user is already on it.
            if (_activateLicenseRadioButton.Checked)
            {
                // For example, two activatable names and no repository selection give what-to-do,
                // activation, select, finish; one name gives what-to-do, activation, finish.
                if (_licenseToId != null && _licenseToId.Count() > 1)
                {
                    if (_repositoryResult == null)
                        return new WizardPage[] { _whatToDoPage, _activationPage, _selectLicensesPage, _activationFinishPage };
                    else
                        return new WizardPage[] { _whatToDoPage, _activationPage, _activationFinishPage };
                }
                if (GetSelectedPage() == _selectLicensesPage)
                {
                    return new WizardPage[] { _whatToDoPage, _activationPage, _selectLicensesPage, _activationFinishPage };
                }
                else
                {
                    return new WizardPage[] { _whatToDoPage, _activationPage, _activationFinishPage };
                }
            }
            // Install and request each add a single page after the what-to-do page; with no option
            // checked only that first page remains.
            if (_installLicenseRadioButton.Checked)
            {
                return new WizardPage[] { _whatToDoPage, _installationPage };
            }
            else if (_requestLicenseRadioButton.Checked)
            {
                return new WizardPage[] { _whatToDoPage, _requestPage };
            }
            else
            {
                return new WizardPage[] { _whatToDoPage };
            }

        }

        private void SelectPage(WizardPage wizardPage)
        {
            // The flag keeps check events raised by the page switch from recomputing the sequence
            // in the middle of it.
            _bDuringRefill = true;
            wizardControl.SelectedIndex = wizardControl.WizardPages.IndexOf(wizardPage);
            _bDuringRefill = false;
        }

        /// <summary>
        /// The current page is looked up by the selected index in the wizard's page collection.
        /// </summary>
        private WizardPage GetSelectedPage()
        {
            return wizardControl.WizardPages[wizardControl.SelectedIndex];
        }

        private void _saveRequestButton_Click(object sender, EventArgs e)
        {
            // The save dialog opens at the current path and writes back only on OK.
            _saveRequestFileDialog.FileName = _contextFileTextBox.Text;
            if (_saveRequestFileDialog.ShowDialog(this) == DialogResult.OK)
            {
                _contextFileTextBox.Text = _saveRequestFileDialog.FileName;
            }
        }

        private void _installLicenseButton_Click(object sender, EventArgs e)
        {
            // The open dialog starts from the current text and writes back only on OK.
            _installLicenseFileDialog.FileName = _installLicenseTextBox.Text;
            if (_installLicenseFileDialog.ShowDialog(this) == DialogResult.OK)
            {
                _installLicenseTextBox.Text = _installLicenseFileDialog.FileName;
            }
        }

        private void OnLvLicensesItemChecked(object sender, ItemCheckedEventArgs e)
        {
            // Check changes made by the user recompute the sequence; those made during a refill or
            // page switch only update Next.
            if (_bDuringRefill == false)
            {
                UpdatePageSequence(false);
            }

            SetEnableNext();
        }

        /// <summary>
        /// The service is a delegate returned by the environment; when none is available nothing
        /// changes.
        /// </summary>
        private void OnBtnSelectFromRepClick(object sender, EventArgs e)
        {
            ILicenseRepositoryService licenseRepositoryService = APEnvironment.TryCreateLicenseRepositoryService();
            if (licenseRepositoryService != null)
            {
                // A null result clears the ticket id and count label; a non-null result fills the
                // ticket id and shows how many licenses were selected.
                _repositoryResult = licenseRepositoryService(); 
                if (_repositoryResult != null)
                {
                    _ticketIdTextBox.Text = _repositoryResult.TicketId;
                    _lbSelectedLicenses.Text = string.Format(LicenseManager.Properties.Resources.NumberSelectedText, _repositoryResult.SelectedLicenseIds.Count());
                }
                else
                {
                    _ticketIdTextBox.Text = string.Empty;
                    _lbSelectedLicenses.Text = string.Empty;
                }
            }
        }

        /// <summary>
        /// ItemCheck fires before the check state changes, so the count read here is still the old
        /// one; ItemChecked runs afterwards and sets Next again.
        /// </summary>
        private void OnLvLicensesItemCheck(object sender, ItemCheckEventArgs e)
        {
            SetEnableNext();
        }


        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Disposes designer components only on explicit disposal, then the base form.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #region Windows Form Designer generated code


        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UpdateLicensesWizardDialog));
            this._whatToDoPage = new PELTELOR.ElreVia.ControlsContrib.Controls.WizardPage();
            this._installLicenseRadioButton = new System.Windows.Forms.RadioButton();
            this._requestLicenseRadioButton = new System.Windows.Forms.RadioButton();
            this._activateLicenseRadioButton = new System.Windows.Forms.RadioButton();
            this._activationPage = new PELTELOR.ElreVia.ControlsContrib.Controls.WizardPage();
            this._lbSelectedLicenses = new System.Windows.Forms.Label();
            this._btnSelectFromRep = new System.Windows.Forms.Button();
            this._licenseServerComboBox = new System.Windows.Forms.ComboBox();
            this._ticketIdTextBox = new System.Windows.Forms.MaskedTextBox();
            this._requestPage = new PELTELOR.ElreVia.ControlsContrib.Controls.WizardPage();
            this._contextFileButton = new System.Windows.Forms.Button();
            this._contextFileTextBox = new System.Windows.Forms.TextBox();
            this._vendorComboBox = new System.Windows.Forms.ComboBox();
            this._installationPage = new PELTELOR.ElreVia.ControlsContrib.Controls.WizardPage();
            this._installLicenseButton = new System.Windows.Forms.Button();
            this._installLicenseTextBox = new System.Windows.Forms.TextBox();
            this._activationFinishPage = new PELTELOR.ElreVia.ControlsContrib.Controls.WizardPage();
            this._saveRequestFileDialog = new System.Windows.Forms.SaveFileDialog();
            this._installLicenseFileDialog = new System.Windows.Forms.OpenFileDialog();
            this._selectLicensesPage = new PELTELOR.ElreVia.ControlsContrib.Controls.WizardPage();
            this.label12 = new System.Windows.Forms.Label();
            this._lvLicenses = new System.Windows.Forms.ListView();
            this.columnHeader1 = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.columnHeader2 = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.columnHeader3 = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.columnHeader4 = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            System.Windows.Forms.Label label1 = new System.Windows.Forms.Label();
            System.Windows.Forms.Label label2 = new System.Windows.Forms.Label();
            System.Windows.Forms.Label label3 = new System.Windows.Forms.Label();
            System.Windows.Forms.Label label4 = new System.Windows.Forms.Label();
            System.Windows.Forms.Label label6 = new System.Windows.Forms.Label();
            System.Windows.Forms.Label label7 = new System.Windows.Forms.Label();
            System.Windows.Forms.Label label8 = new System.Windows.Forms.Label();
            System.Windows.Forms.Label label9 = new System.Windows.Forms.Label();
            System.Windows.Forms.Label label10 = new System.Windows.Forms.Label();
            System.Windows.Forms.Label label11 = new System.Windows.Forms.Label();
            System.Windows.Forms.Label label5 = new System.Windows.Forms.Label();
            System.Windows.Forms.Label label15 = new System.Windows.Forms.Label();
            this._whatToDoPage.SuspendLayout();
            this._activationPage.SuspendLayout();
            this._requestPage.SuspendLayout();
            this._installationPage.SuspendLayout();
            this._activationFinishPage.SuspendLayout();
            this._selectLicensesPage.SuspendLayout();
            this.SuspendLayout();
            // 
            // wizardControl
            // 
            this.wizardControl.Picture = ((System.Drawing.Image)(resources.GetObject("wizardControl.Picture")));
            this.wizardControl.SelectedIndex = 0;
            resources.ApplyResources(this.wizardControl, "wizardControl");
            this.wizardControl.WizardPages.AddRange(new PELTELOR.ElreVia.ControlsContrib.Controls.WizardPage[] {
            this._whatToDoPage,
            this._activationPage,
            this._selectLicensesPage,
            this._requestPage,
            this._installationPage,
            this._activationFinishPage});
            // 
            // label1
            // 
            label1.FlatStyle = System.Windows.Forms.FlatStyle.System;
            resources.ApplyResources(label1, "label1");
            label1.Name = "label1";
            // 
            // label2
            // 
            label2.FlatStyle = System.Windows.Forms.FlatStyle.System;
            resources.ApplyResources(label2, "label2");
            label2.Name = "label2";
            // 
            // label3
            // 
            label3.FlatStyle = System.Windows.Forms.FlatStyle.System;
            resources.ApplyResources(label3, "label3");
            label3.Name = "label3";
            // 
            // label4
            // 
            label4.FlatStyle = System.Windows.Forms.FlatStyle.System;
            resources.ApplyResources(label4, "label4");
            label4.Name = "label4";
            // 
            // label6
            // 
            resources.ApplyResources(label6, "label6");
            label6.FlatStyle = System.Windows.Forms.FlatStyle.System;
            label6.Name = "label6";
            // 
            // label7
            // 
            resources.ApplyResources(label7, "label7");
            label7.FlatStyle = System.Windows.Forms.FlatStyle.System;
            label7.Name = "label7";
            // 
            // label8
            // 
            label8.FlatStyle = System.Windows.Forms.FlatStyle.System;
            resources.ApplyResources(label8, "label8");
            label8.Name = "label8";
            // 
            // label9
            // 
            label9.FlatStyle = System.Windows.Forms.FlatStyle.System;
            resources.ApplyResources(label9, "label9");
            label9.Name = "label9";
            // 
            // label10
            // 
            resources.ApplyResources(label10, "label10");
            label10.FlatStyle = System.Windows.Forms.FlatStyle.System;
            label10.Name = "label10";
            // 
            // label11
            // 
            label11.FlatStyle = System.Windows.Forms.FlatStyle.System;
            resources.ApplyResources(label11, "label11");
            label11.Name = "label11";
            // 
            // label5
            // 
            resources.ApplyResources(label5, "label5");
            label5.FlatStyle = System.Windows.Forms.FlatStyle.System;
            label5.Name = "label5";
            // 
            // label15
            // 
            resources.ApplyResources(label15, "label15");
            label15.Name = "label15";
            // 
            // _whatToDoPage
            // 
            resources.ApplyResources(this._whatToDoPage, "_whatToDoPage");
            this._whatToDoPage.Controls.Add(label3);
            this._whatToDoPage.Controls.Add(this._installLicenseRadioButton);
            this._whatToDoPage.Controls.Add(label2);
            this._whatToDoPage.Controls.Add(this._requestLicenseRadioButton);
            this._whatToDoPage.Controls.Add(label1);
            this._whatToDoPage.Controls.Add(this._activateLicenseRadioButton);
            this._whatToDoPage.FullPage = false;
            this._whatToDoPage.Name = "_whatToDoPage";
            // 
            // _installLicenseRadioButton
            // 
            resources.ApplyResources(this._installLicenseRadioButton, "_installLicenseRadioButton");
            this._installLicenseRadioButton.Name = "_installLicenseRadioButton";
            this._installLicenseRadioButton.UseVisualStyleBackColor = true;
            // 
            // _requestLicenseRadioButton
            // 
            resources.ApplyResources(this._requestLicenseRadioButton, "_requestLicenseRadioButton");
            this._requestLicenseRadioButton.Name = "_requestLicenseRadioButton";
            this._requestLicenseRadioButton.UseVisualStyleBackColor = true;
            // 
            // _activateLicenseRadioButton
            // 
            resources.ApplyResources(this._activateLicenseRadioButton, "_activateLicenseRadioButton");
            this._activateLicenseRadioButton.Checked = true;
            this._activateLicenseRadioButton.Name = "_activateLicenseRadioButton";
            this._activateLicenseRadioButton.TabStop = true;
            this._activateLicenseRadioButton.UseVisualStyleBackColor = true;
            // 
            // _activationPage
            // 
            resources.ApplyResources(this._activationPage, "_activationPage");
            this._activationPage.Controls.Add(this._lbSelectedLicenses);
            this._activationPage.Controls.Add(this._btnSelectFromRep);
            this._activationPage.Controls.Add(label7);
            this._activationPage.Controls.Add(this._licenseServerComboBox);
            this._activationPage.Controls.Add(label6);
            this._activationPage.Controls.Add(this._ticketIdTextBox);
            this._activationPage.Controls.Add(label4);
            this._activationPage.FullPage = false;
            this._activationPage.Name = "_activationPage";
            this._activationPage.Selected = false;
            // 
            // _lbSelectedLicenses
            // 
            resources.ApplyResources(this._lbSelectedLicenses, "_lbSelectedLicenses");
            this._lbSelectedLicenses.Name = "_lbSelectedLicenses";
            // 
            // _btnSelectFromRep
            // 
            resources.ApplyResources(this._btnSelectFromRep, "_btnSelectFromRep");
            this._btnSelectFromRep.Name = "_btnSelectFromRep";
            this._btnSelectFromRep.UseVisualStyleBackColor = true;
            this._btnSelectFromRep.Click += new System.EventHandler(this.OnBtnSelectFromRepClick);
            // 
            // _licenseServerComboBox
            // 
            this._licenseServerComboBox.FormattingEnabled = true;
            resources.ApplyResources(this._licenseServerComboBox, "_licenseServerComboBox");
            this._licenseServerComboBox.Name = "_licenseServerComboBox";
            this._licenseServerComboBox.Sorted = true;
            // 
            // _ticketIdTextBox
            // 
            resources.ApplyResources(this._ticketIdTextBox, "_ticketIdTextBox");
            this._ticketIdTextBox.Name = "_ticketIdTextBox";
            // 
            // _requestPage
            // 
            resources.ApplyResources(this._requestPage, "_requestPage");
            this._requestPage.Controls.Add(label5);
            this._requestPage.Controls.Add(this._contextFileButton);
            this._requestPage.Controls.Add(this._contextFileTextBox);
            this._requestPage.Controls.Add(label10);
            this._requestPage.Controls.Add(this._vendorComboBox);
            this._requestPage.Controls.Add(label9);
            this._requestPage.Controls.Add(label8);
            this._requestPage.FullPage = false;
            this._requestPage.Name = "_requestPage";
            this._requestPage.Selected = false;
            // 
            // _contextFileButton
            // 
            resources.ApplyResources(this._contextFileButton, "_contextFileButton");
            this._contextFileButton.Name = "_contextFileButton";
            this._contextFileButton.UseVisualStyleBackColor = true;
            this._contextFileButton.Click += new System.EventHandler(this._saveRequestButton_Click);
            // 
            // _contextFileTextBox
            // 
            resources.ApplyResources(this._contextFileTextBox, "_contextFileTextBox");
            this._contextFileTextBox.Name = "_contextFileTextBox";
            // 
            // _vendorComboBox
            // 
            this._vendorComboBox.FormattingEnabled = true;
            resources.ApplyResources(this._vendorComboBox, "_vendorComboBox");
            this._vendorComboBox.Name = "_vendorComboBox";
            this._vendorComboBox.Sorted = true;
            // 
            // _installationPage
            // 
            resources.ApplyResources(this._installationPage, "_installationPage");
            this._installationPage.Controls.Add(this._installLicenseButton);
            this._installationPage.Controls.Add(this._installLicenseTextBox);
            this._installationPage.Controls.Add(label11);
            this._installationPage.FullPage = false;
            this._installationPage.Name = "_installationPage";
            this._installationPage.Selected = false;
            // 
            // _installLicenseButton
            // 
            resources.ApplyResources(this._installLicenseButton, "_installLicenseButton");
            this._installLicenseButton.Name = "_installLicenseButton";
            this._installLicenseButton.UseVisualStyleBackColor = true;
            this._installLicenseButton.Click += new System.EventHandler(this._installLicenseButton_Click);
            // 
            // _installLicenseTextBox
            // 
            resources.ApplyResources(this._installLicenseTextBox, "_installLicenseTextBox");
            this._installLicenseTextBox.Name = "_installLicenseTextBox";
            // 
            // _activationFinishPage
            // 
            resources.ApplyResources(this._activationFinishPage, "_activationFinishPage");
            this._activationFinishPage.Controls.Add(label15);
            this._activationFinishPage.FullPage = false;
            this._activationFinishPage.Name = "_activationFinishPage";
            this._activationFinishPage.Selected = false;
            // 
            // _saveRequestFileDialog
            // 
            this._saveRequestFileDialog.DefaultExt = "WibuCmRaC";
            resources.ApplyResources(this._saveRequestFileDialog, "_saveRequestFileDialog");
            // 
            // _installLicenseFileDialog
            // 
            this._installLicenseFileDialog.DefaultExt = "WibuCmRaU";
            this._installLicenseFileDialog.FileName = "openFileDialog1";
            resources.ApplyResources(this._installLicenseFileDialog, "_installLicenseFileDialog");
            // 
            // _selectLicensesPage
            // 
            resources.ApplyResources(this._selectLicensesPage, "_selectLicensesPage");
            this._selectLicensesPage.Controls.Add(this.label12);
            this._selectLicensesPage.Controls.Add(this._lvLicenses);
            this._selectLicensesPage.FullPage = false;
            this._selectLicensesPage.Name = "_selectLicensesPage";
            this._selectLicensesPage.Selected = false;
            // 
            // label12
            // 
            resources.ApplyResources(this.label12, "label12");
            this.label12.Name = "label12";
            // 
            // _lvLicenses
            // 
            this._lvLicenses.CheckBoxes = true;
            this._lvLicenses.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2,
            this.columnHeader3,
            this.columnHeader4});
            resources.ApplyResources(this._lvLicenses, "_lvLicenses");
            this._lvLicenses.Name = "_lvLicenses";
            this._lvLicenses.UseCompatibleStateImageBehavior = false;
            this._lvLicenses.View = System.Windows.Forms.View.Details;
            this._lvLicenses.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.OnLvLicensesItemCheck);
            this._lvLicenses.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(this.OnLvLicensesItemChecked);
            // 
            // columnHeader1
            // 
            resources.ApplyResources(this.columnHeader1, "columnHeader1");
            // 
            // columnHeader2
            // 
            resources.ApplyResources(this.columnHeader2, "columnHeader2");
            // 
            // columnHeader3
            // 
            resources.ApplyResources(this.columnHeader3, "columnHeader3");
            // 
            // columnHeader4
            // 
            resources.ApplyResources(this.columnHeader4, "columnHeader4");
            // 
            // UpdateLicensesWizardDialog
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "UpdateLicensesWizardDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this._whatToDoPage.ResumeLayout(false);
            this._whatToDoPage.PerformLayout();
            this._activationPage.ResumeLayout(false);
            this._activationPage.PerformLayout();
            this._requestPage.ResumeLayout(false);
            this._requestPage.PerformLayout();
            this._installationPage.ResumeLayout(false);
            this._installationPage.PerformLayout();
            this._activationFinishPage.ResumeLayout(false);
            this._activationFinishPage.PerformLayout();
            this._selectLicensesPage.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
        /// <summary>
        /// Controls created by InitializeComponent. The six pages are added to the wizard in the
        /// order what-to-do, activation, select licenses, request, installation and activation
        /// finish, and SelectPage finds them by their index in that collection.
        /// </summary>
        private WizardPage _whatToDoPage;
        private RadioButton _activateLicenseRadioButton;
        private RadioButton _requestLicenseRadioButton;
        private RadioButton _installLicenseRadioButton;
        private WizardPage _activationPage;
        /// <summary>
        /// Masked box whose text is checked against the 29-character ticket format in OnNextClick.
        /// </summary>
        private MaskedTextBox _ticketIdTextBox;
        private ComboBox _licenseServerComboBox;
        private WizardPage _requestPage;
        private ComboBox _vendorComboBox;
        private Button _contextFileButton;
        private TextBox _contextFileTextBox;
        private WizardPage _installationPage;
        private Button _installLicenseButton;
        private TextBox _installLicenseTextBox;
        private WizardPage _activationFinishPage;
        private SaveFileDialog _saveRequestFileDialog;
        private OpenFileDialog _installLicenseFileDialog;
        private WizardPage _selectLicensesPage;
        private Label label12;
        /// <summary>
        /// Check list of ticket licenses; each row shows the name, open count, already-active count
        /// and total, and both of its check events update Next.
        /// </summary>
        private ListView _lvLicenses;
        private ColumnHeader columnHeader1;
        private ColumnHeader columnHeader2;
        private ColumnHeader columnHeader3;
        private ColumnHeader columnHeader4;
        private Button _btnSelectFromRep;
        private Label _lbSelectedLicenses;
    }
}
