/*
 * Edits the connection settings of an OPC UA data source in a WinForms control. The endpoint is
 * either a static URI with a message security mode and policy, or a dynamic IEC configuration
 * variable. The information model comes either from an installed offline model or online from a
 * server URI. Each control's change handler writes its value into the host's ProviderSettings,
 * except while DoNotModify is set, and the Refresh methods enable dependent controls and set
 * errors through one shared ErrorProvider. Initialize must supply a host before Reload, Select or
 * the variable picker run, because those use Host directly.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DataSourcesObject;
using PELTELOR.ElreVia.DataSourcesObject.Provider;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.Utilities;
using ELREVIA.OpcUaInformationModelRepository;
using Opc.Ua;
using IAssistantCategory = PELTELOR.ElreVia.InputAssistant.IInputAssistantCategory;

namespace ELREVIA.OpcUaClientEditor.Datasources
{
    public partial class ServerConfiguration : UserControl, IProviderSettingsControlWithPositionHandling
    {
        /// <summary>
        /// While true, GetSettingsToModify returns null, so handlers fired by programmatic text or
        /// selection changes still validate and enable controls but write nothing back.
        /// </summary>
        private bool DoNotModify;
        /// <summary>
        /// Shared by every validated field; SetError with null clears a field's icon.
        /// </summary>
        private readonly ErrorProvider UriErrorProvider;
        /// <summary>
        /// Taken from the environment when the control is created; its change events are subscribed
        /// in the constructor and removed in Dispose.
        /// </summary>
        private readonly IOpcUaInformationModelRepository _repository = APEnvironment.OpcUaInformationModelRepository;

        /// <summary>
        /// Built once in the constructor and used both to set up the IEC editor and to filter the
        /// input assistant dialog.
        /// </summary>
        private readonly IAssistantCategory[] DynamicConfigVariableInputAssistantCategory;

        public IProviderSettingsControlHost Host { get; private set; }

        #region Uri Validation stuff
        /// <summary>
        /// Static means the endpoint URI and security come from this control; Dynamic means they
        /// come from the IEC variable in TxtDynamicConfigVariable.
        /// </summary>
        private enum ConfigSource
        {
            Static,
            Dynamic
        }
        /// <summary>
        /// Offline selects an installed model in ComboBoxInformationModel; Online reads the model
        /// from the URI in TxtInformationModelSource.
        /// </summary>
        private enum AddressSpaceSource
        {
            Offline,
            Online
        }
        #endregion

        /// <summary>
        /// InitializeComponent must run first because the Refresh calls fill its combo boxes. No
        /// security mode is selected yet, so RefreshSecurityPolicies takes its non-None branch and
        /// starts with Basic256Sha256.
        /// </summary>
        public ServerConfiguration()
        {
            InitializeComponent();

            UriErrorProvider = new ErrorProvider(this);

            RefreshSecurityModes();
            RefreshSecurityPolicies();
            RefreshInformationModels();
            AttachToEvents();

            DynamicConfigVariableInputAssistantCategory = new[] { InputAssistantHelper.CreateVariableImplementingInterface(Strings.DynamicConfigVariable, "Datasource OpcUa", "IUserConfiguration") };
        }

        private void SetError(Control ctrl, string error)
        {
            UriErrorProvider.SetError(ctrl, error);
            // A negative padding moves the error icon 20 pixels toward the control, so it overlaps
            // the control's right edge instead of sitting beside it.
            UriErrorProvider.SetIconPadding(ctrl, -20);
        }

        /// <summary>
        /// Called from Dispose so the repository stops calling into this control after it is gone.
        /// </summary>
        public void MyDispose()
        {
            DetachFromEvents();
        }

        /// <summary>
        /// All three repository events lead to the same handler, which rebuilds the model list;
        /// DetachFromEvents removes exactly these subscriptions.
        /// </summary>
        public void AttachToEvents()
        {
            _repository.InformationModelInstalled += OnInformationModelRepoChanged;
            _repository.InformationModelUninstalled += OnInformationModelRepoChanged;
            _repository.AliasChanged += OnInformationModelRepoChanged;
        }

        public void DetachFromEvents()
        {
            _repository.InformationModelInstalled -= OnInformationModelRepoChanged;
            _repository.InformationModelUninstalled -= OnInformationModelRepoChanged;
            _repository.AliasChanged -= OnInformationModelRepoChanged;
        }

        private void OnInformationModelRepoChanged(object sender, EventArgs args)
        {
            RefreshInformationModels();
        }

        /// <summary>
        /// Clearing first keeps the list at exactly these three modes if it is called again.
        /// </summary>
        private void RefreshSecurityModes()
        {
            ComboBoxMessageSecurityMode.Items.Clear();
            ComboBoxMessageSecurityMode.Items.Add(MessageSecurityMode.None);
            ComboBoxMessageSecurityMode.Items.Add(MessageSecurityMode.Sign);
            ComboBoxMessageSecurityMode.Items.Add(MessageSecurityMode.SignAndEncrypt);
        }
        /// <summary>
        /// Clearing the items resets the selection, so the single entry added is then always
        /// selected, which raises the policy handler. With mode None, the list holds only None and
        /// is disabled; with Sign or SignAndEncrypt, it holds only Basic256Sha256 and is enabled.
        /// </summary>
        private void RefreshSecurityPolicies()
        {
            ComboBoxSecurityPolicies.Items.Clear();
            if (MessageSecurityMode.None.Equals(ComboBoxMessageSecurityMode.SelectedItem))
            {
                ComboBoxSecurityPolicies.Enabled = false;
                ComboBoxSecurityPolicies.Items.Add(SecurityPolicy.None);
                if (ComboBoxSecurityPolicies.SelectedItem == null)
                {
                    ComboBoxSecurityPolicies.SelectedItem = SecurityPolicy.None;
                }
            }
            else
            {
                ComboBoxSecurityPolicies.Items.Add(SecurityPolicy.Basic256Sha256);
                if (ComboBoxSecurityPolicies.SelectedItem == null)
                {
                    ComboBoxSecurityPolicies.SelectedItem = SecurityPolicy.Basic256Sha256;
                }
                ComboBoxSecurityPolicies.Enabled = true;
            }
        }
        /// <summary>
        /// The model combo is usable only offline. The current config source is read from
        /// RadioDynamicConfig, because the model source text depends on both choices.
        /// </summary>
        private void RefreshAddressSpaceSource(AddressSpaceSource source)
        {
            ComboBoxInformationModel.Enabled = (source == AddressSpaceSource.Offline);
            RefreshTxtInformationModelSource(source, RadioDynamicConfig.Checked ? ConfigSource.Dynamic : ConfigSource.Static);
        }
        /// <summary>
        /// The box is editable only for Online with Dynamic. For Online with Static, it copies the
        /// endpoint URI, because the model is read from the same server. Errors are shown only
        /// while it is editable.
        /// </summary>
        private void RefreshTxtInformationModelSource(AddressSpaceSource addressSpaceSource, ConfigSource configSource)
        {
            TxtInformationModelSource.Enabled = (addressSpaceSource == AddressSpaceSource.Online) && (configSource != ConfigSource.Static);
            if (addressSpaceSource == AddressSpaceSource.Online && configSource == ConfigSource.Static)
            {
                TxtInformationModelSource.Text = TxtServerEndpointUri.Text;
            }
            if (TxtInformationModelSource.Enabled)
            {
                SetError(TxtInformationModelSource, ValidateUri(TxtInformationModelSource.Text));
            }
            else
            {
                SetError(TxtInformationModelSource, null);
            }
        }

        /// <summary>
        /// Static enables the endpoint box and security group; Dynamic enables the variable editor
        /// and its picker button. Disabled fields have their errors cleared, and the model source
        /// box is re-evaluated because its state depends on the config source.
        /// </summary>
        private void RefreshConfigSource(ConfigSource source)
        {
            GroupSecurity.Enabled = TxtServerEndpointUri.Enabled = (source == ConfigSource.Static);
            TxtDynamicConfigVariable.Enabled =
                ButtonSelectConfigVariable.Enabled = (source == ConfigSource.Dynamic);
            if (TxtServerEndpointUri.Enabled)
            {
                SetError(TxtServerEndpointUri, ValidateUri(TxtServerEndpointUri.Text));
            }
            else
            {
                SetError(TxtServerEndpointUri, null);
            }
            if (TxtDynamicConfigVariable.Enabled)
            {
                SetError(TxtDynamicConfigVariable, string.IsNullOrWhiteSpace(TxtDynamicConfigVariable.Text) ? "Please enter a valid IEC variable" : null);
            }
            else
            {
                SetError(TxtDynamicConfigVariable, null);
            }

            RefreshTxtInformationModelSource(RadioModelFromServer.Checked ? AddressSpaceSource.Online : AddressSpaceSource.Offline, source);
        }

        /// <summary>
        /// Returns null for a valid absolute URI, which clears the error; an empty string fails and
        /// yields the formatted message.
        /// </summary>
        private static string ValidateUri(string text)
        {
            if (Uri.TryCreate(text, UriKind.Absolute, out _))
            {
                return null;
            }
            return string.Format(Strings.Error_InvalidServerAddress, text);
        }

        private ProviderSettings GetSettingsToModify()
        {
            // A null result makes every caller skip its write, both during DoNotModify and when no
            // host is set.
            return DoNotModify ? null : (ProviderSettings)Host?.GetSettingsToModify();
        }

        private ProviderSettings GetSettingsToRead()
        {
            // Ignores DoNotModify, since reading never changes the settings.
            return (ProviderSettings)Host?.GetSettingsToRead();
        }

        #region IProviderSettingsControl

        public void Initialize(IProviderSettingsControlHost host)
        {
            Host = host;
            // Binds the IEC editor to the host's project and object so the input assistant can
            // offer its variables.
            TxtDynamicConfigVariable.InitializeIecTextEditor(host.ProjectHandle, host.ObjectGuid, DynamicConfigVariableInputAssistantCategory);
            // The text-change handler is hooked through the editor's own method rather than in
            // InitializeComponent.
            TxtDynamicConfigVariable.AttachTextChangedEventHandler(TxtDynamicConfigVariable_TextChanged);
        }

        #endregion

        public Control Control => this;

        public void Reload()
        {
            // Throws if no host is set, because set is then null; the finally still resets
            // DoNotModify.
            try
            {
                DoNotModify = true;
                var set = GetSettingsToRead();
                // set property for the control
                TxtServerEndpointUri.Text = set.ServerURI.Trim();
                TxtInformationModelSource.Text = set.InformationModelSourceUri.Trim();
                // Setting the mode fires its handler, which rebuilds the policy list, so the
                // stored policy is selected afterwards from the new list.
                ComboBoxMessageSecurityMode.SelectedItem = set.MessageSecurityMode;
                ComboBoxSecurityPolicies.SelectedItem = set.SecurityPolicy;
                // Checking a radio fires its CheckedChanged, which enables or disables the
                // dependent controls.
                RadioModelFromServer.Checked = set.UseOnlineAddressSpace;
                RadioFromXML.Checked = !RadioModelFromServer.Checked;
                bool success = false;
                // Linear search by ModelId; the foreach cast assumes every item is an
                // InformationModelIdListBoxItem.
                foreach (InformationModelIdListBoxItem item in ComboBoxInformationModel.Items)
                {
                    if (item.ModelId.Equals(set.OfflineModelIdentification))
                    {
                        ComboBoxInformationModel.SelectedItem = item;
                        success = true;
                        break;
                    }
                }
                if (!success)
                {
                    // set selection to none in case nothing was found
                    ComboBoxInformationModel.SelectedItem = null;
                }
                TxtInformationModelSource.Text = set.InformationModelSourceUri;
                // Both radios are set, so exactly one handler runs RefreshConfigSource for the
                // stored mode.
                RadioDynamicConfig.Checked = set.UseDynamicConfiguration;
                RadioStaticConfig.Checked = !set.UseDynamicConfiguration;
                // A null variable shows as empty text, which gets the blank-variable error while
                // Dynamic is active.
                TxtDynamicConfigVariable.Text = set.DynamicConfigVariable ?? string.Empty;
            }
            finally
            {
                DoNotModify = false;
            }
        }

        #region Event Handlers

        /// <summary>
        /// Validates on every keystroke and stores the trimmed text. Whenever the model source box
        /// is disabled (every case except Online with Dynamic), the box mirrors the endpoint, and
        /// its own handler then stores that URI too.
        /// </summary>
        private void TxtServerEndpointUri_TextChanged(object sender, EventArgs e)
        {
            var tb = (TextBox)sender;
            SetError(tb, ValidateUri(tb.Text));

            var set = GetSettingsToModify();
            if (set != null)
            {
                set.ServerURI = tb.Text.Trim();
            }
            if (!TxtInformationModelSource.Enabled)
            {
                TxtInformationModelSource.Text = tb.Text;
            }
        }

        /// <summary>
        /// Trims the displayed text under DoNotModify. The settings already hold the trimmed value,
        /// so the resulting TextChanged only revalidates and mirrors.
        /// </summary>
        private void TxtServerEndpointUri_Validated(object sender, EventArgs e)
        {
            try
            {
                DoNotModify = true;
                TxtServerEndpointUri.Text = TxtServerEndpointUri.Text.Trim();
            }
            finally
            {
                DoNotModify = false;
            }
        }

        private void ComboBoxSecurityPolicies_SelectedIndexChanged(object sender, EventArgs e)
        {
            var p = (SecurityPolicy)((ComboBox)sender).SelectedItem;
            var set = GetSettingsToModify();
            if (set != null)
            {
                set.SecurityPolicy = p;
            }
        }
        private void ComboBoxMessageSecurityMode_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The mode is read before RefreshSecurityPolicies replaces the policy list. The policy
            // reselection fires its own handler, so the policy is written before the mode.
            MessageSecurityMode p = (MessageSecurityMode)((ComboBox)sender).SelectedItem;
            RefreshSecurityPolicies();
            var set = GetSettingsToModify();
            if (set != null)
            {
                set.MessageSecurityMode = p;
            }
        }

        /// <summary>
        /// CheckedChanged also fires on the radio being unchecked; only the newly checked one acts.
        /// </summary>
        private void RadioFromXML_CheckedChanged(object sender, EventArgs e)
        {
            var tb = (RadioButton)sender;
            if (tb.Checked)
            {
                RefreshAddressSpaceSource(AddressSpaceSource.Offline);
                var set = GetSettingsToModify();
                if (set != null)
                {
                    set.UseOnlineAddressSpace = false;
                }
            }
        }
        private void RadioModelFromServer_CheckedChanged(object sender, EventArgs e)
        {
            var tb = (RadioButton)sender;
            if (tb.Checked)
            {
                RefreshAddressSpaceSource(AddressSpaceSource.Online);
                var set = GetSettingsToModify();
                if (set != null)
                {
                    set.UseOnlineAddressSpace = true;
                }
            }
        }
        private void ComboBoxInformationModel_SelectedIndexChanged(object sender, EventArgs e)
        {
            var set = GetSettingsToModify();
            if (set != null)
            {
                // An empty selection or a non-matching item type stores a null ModelId.
                set.OfflineModelIdentification = (ComboBoxInformationModel.SelectedItem as InformationModelIdListBoxItem)?.ModelId;
            }
        }

        /// <summary>
        /// Acts only when checked, for the same reason as the address-space radios.
        /// </summary>
        private void RadioStaticConfig_CheckedChanged(object sender, EventArgs e)
        {
            var rb = (RadioButton)sender;
            if (rb.Checked)
            {
                RefreshConfigSource(ConfigSource.Static);
                var set = GetSettingsToModify();
                if (set != null)
                {
                    set.UseDynamicConfiguration = false;
                }
            }
        }

        private void RadioDynamicConfig_CheckedChanged(object sender, EventArgs e)
        {
            var rb = (RadioButton)sender;
            if (rb.Checked)
            {
                RefreshConfigSource(ConfigSource.Dynamic);
                var set = GetSettingsToModify();
                if (set != null)
                {
                    set.UseDynamicConfiguration = true;
                }
            }
        }

        private void ButtonSelectConfigVariable_Click(object sender, EventArgs e)
        {
            var service = APEnvironment.CreateInputAssistantService();
            // A null result means the dialog was cancelled and the current text is kept. Setting
            // the text fires TxtDynamicConfigVariable_TextChanged, which stores it.
            string selectedVariableText = service(DynamicConfigVariableInputAssistantCategory, null, null, null, null, null, Host.ProjectHandle, Host.ObjectGuid, this);

            if (selectedVariableText != null)
            {
                TxtDynamicConfigVariable.Text = selectedVariableText;
            }
        }

        private void TxtDynamicConfigVariable_TextChanged(object sender, EventArgs e)
        {
            var set = GetSettingsToModify();
            if (set != null)
            {
                // Stored untrimmed, unlike the URI fields.
                set.DynamicConfigVariable = TxtDynamicConfigVariable.Text;
            }

            // Blank or whitespace-only text shows the error but is still stored.
            SetError(TxtDynamicConfigVariable, string.IsNullOrWhiteSpace(TxtDynamicConfigVariable.Text) ? "Please enter a valid IEC variable" : null);
        }

        private void TxtInformationModelSource_TextChanged(object sender, EventArgs e)
        {
            var tb = (TextBox)sender;
            // Runs on every change, including text mirrored from the endpoint box.
            SetError(tb, ValidateUri(tb.Text));

            var set = GetSettingsToModify();
            if (set != null)
            {
                set.InformationModelSourceUri = tb.Text.Trim();
            }
        }

        public void Select(long nPosition, int nLength)
        {
            long positionId;
            short startIndex;
            // The packed position yields an id that identifies the mapped field and a character
            // offset within that field.
            PositionHelper.SplitPosition(nPosition, out positionId, out startIndex);

            var properties = APEnvironment.ObjectMgr.GetObjectToRead(Host.ProjectHandle, Host.ObjectGuid);
            var obj = (IDataSourceObject)properties.Object;

            var info = obj.SourcePositionHelper.GetPositionInfo(positionId);
            // Only positions mapped to the dynamic config variable are handled; others are
            // ignored. A zero length only focuses the editor without selecting text.
            if (info.MappingId == DataSourceObjectPositionIdMappingId.DynamicConfigVariable)
            {
                TxtDynamicConfigVariable.Focus();
                if (nLength > 0)
                {
                    TxtDynamicConfigVariable.Select(startIndex, nLength);
                }
            }
        }

        #endregion

        #region Designer

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // Runs on both the disposing and finalizer paths, so the repository subscriptions are
            // removed either way.
            MyDispose();
            base.Dispose(disposing);
        }

        #endregion
    }
}
