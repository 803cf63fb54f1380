/*
 * Collects the sender settings of a network variable list on a wizard page: object name, task,
 * transmission modes, interval, minimum gap, event variable, list identifier, network protocol and
 * its parameters. Each control handler writes its trimmed value into the properties object held in
 * _nwProps and then usually calls CheckInputs, which sets or clears an ErrorProvider message per
 * control. Validate later reads those messages back to decide whether the page can be accepted.
 * Reset pushes default properties into the controls while _bDuringReload silences the handlers,
 * and OnLoad runs Initialize, which fills the task and protocol lists. Application and
 * NetVarTargetSettings are set by the caller before the page loads; without target settings both
 * lists stay empty.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.OnlineHelp;

using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.TaskConfig;
using PELTELOR.ElreVia.Utilities; 
using PELTELOR.ElreVia.Core.LanguageModel;  

namespace PELTELOR.ElreVia.GVLObject
{
    public partial class SenderGVLWizardPage : UserControl, IValidateableControl, IHasAssociatedOnlineHelpTopic
    {    
        #region Constructors

        /// <summary>
        /// Reset runs here so _nwProps already holds a properties object before the page is loaded
        /// or the caller reads NetVarProperties.
        /// </summary>
        public SenderGVLWizardPage()
        {
            InitializeComponent();
            Reset();
        }

        #endregion

        #region region Properties

        /// <summary>
        /// Write-only; the application is used to list tasks, to insert protocol libraries and to
        /// resolve the event variable's type.
        /// </summary>
        public IApplicationObject2 Application
        {
            set { _application = value; }
        }

        /// <summary>
        /// Write-only; supplies protocol names, library names, interval limits and duration
        /// parsing. When it is null at load time, Initialize stops right after Reset.
        /// </summary>
        public INetVarTargetSetting2 NetVarTargetSettings
        {
            set { _nwTS = value; }
        }
        /// <summary>
        /// Reset runs again from OnLoad through Initialize and replaces _nwProps with a new object,
        /// so a value assigned here before the page loads is discarded.
        /// </summary>
        public INetVarProperties3 NetVarProperties
        {
            get { return _nwProps; }
            set { _nwProps = value; }
        }

        /// <summary>
        /// Also read by the protocol settings handler, which appends the typed name to the dialog
        /// title.
        /// </summary>
        public Control ObjectNameControl
        {
            get
            {
                return this._nameTextBox;
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Initialize runs at load and not in the constructor: at construction the setters have not
        /// run yet, so _nwTS and _application would still be null.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            Initialize();
        }

        #region IValidatableControl Members

        /// <summary>
        /// Checks in a fixed order and returns at the first failure: the name must be an
        /// identifier; then, only when at least one transmission mode is on, no direct child
        /// control may carry an ErrorProvider message and the network settings button must be
        /// enabled. With all modes off, errors such as a bad list identifier do not block the page.
        /// </summary>
        public bool Validate(ref string stMessage, ref Control failedControl)
        {
            // make sure the name is a valid identifier
            string identifier = _nameTextBox.Text.Trim();

            if (!Common.CheckIdentifier(identifier))
            {
                stMessage = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "NameMustBeIdentifier");
                failedControl = this._nameTextBox;
                return false;
            }

            if (NetVarsEnabled())
            {
                string stError = String.Empty;
                // Only direct children of the page are scanned. The first control found with an
                // error is returned, together with a generic message rather than that control's
                // own text.
                foreach (Control c in this.Controls)
                {
                    stError = _errorProvider.GetError(c);
                    if (!String.IsNullOrEmpty(stError))
                    {
                        stMessage = I18N(MSGID.CanNotAddNVL);
                        failedControl = c;
                        return false;
                    }
                }

                // The protocol handler enables the button only when a library was inserted and has
                // at least one parameter. So a selected protocol without parameters also ends up
                // in this branch and reports the library insertion message, with the library name
                // taken from the target settings.
                if (!_buttonNetworkSettings.Enabled)
                {
                    if (!String.IsNullOrEmpty(_comboBoxNetworktype.Text))
                    {
                        stMessage = I18N(MSGID.ErrorInsertingNetVarLibrary, _nwTS.GetLibrary(_comboBoxNetworktype.Text));
                        failedControl = this._comboBoxNetworktype;
                        return false;
                    }
                    else
                    {
                        stMessage = I18N(MSGID.CanNotAddNVL);
                        failedControl = this._comboBoxNetworktype;
                        return false;
                    }
                }
            }
            return true;
        }

        #endregion

        #region IHasAssociatedOnlineHelpTopic members

        public string GetOnlineHelpKeyword()
        {
            return null;
        }

        /// <summary>
        /// Returns a fixed topic inside the compiled help file; no keyword is offered, since
        /// GetOnlineHelpKeyword returns null.
        /// </summary>
        public string GetOnlineHelpUrl()
        {
            return @"elrevia.chm::/_cds_obj_gvl.htm";
        }
        #endregion

        /// <summary>
        /// Creates a fresh properties object with new start and end slot GUIDs and cyclic
        /// transmission switched on. It copies the defaults into the controls, empties both combo
        /// boxes and disables the settings button.
        /// </summary>
        private void Reset()
        {
            _nwProps = new NetVarProperties();
            _nwProps.guidTaskStartSlot = Guid.NewGuid();
            _nwProps.guidTaskEndSlot = Guid.NewGuid();
            _nwProps.TransmitCyclic = true;

            // Without this flag, each Text and Checked assignment below would fire its handler,
            // which would write back into _nwProps and run CheckInputs on half-filled controls.
            _bDuringReload = true;

            _comboBoxTask.Items.Clear();
            _comboBoxTask.Text = string.Empty;
            _textBoxInterval.Text = _nwProps.Interval;
            _textBoxMinimumGap.Text = _nwProps.MinimumGap;
            _textBoxVariable.Text = string.Empty;
            _checkBoxTransmitOnEvent.Checked = _nwProps.TransmitOnEvent;
            _checkBoxTransmitOnChange.Checked = _nwProps.TransmitOnChange;
            _checkBoxCyclecTransmission.Checked = _nwProps.TransmitCyclic;
            _checkBoxAcknowledgement.Checked = _nwProps.Acknowledge;
            _checkBoxTransmitChecksum.Checked = _nwProps.Checksum;
            _checkBoxPackVariables.Checked = _nwProps.PackVariables;
            _textBoxListIdentifier.Text = _nwProps.ListIdentifier;
            _buttonNetworkSettings.Enabled = false;
            _comboBoxNetworktype.Items.Clear();
            _comboBoxNetworktype.Text = string.Empty;

            _bDuringReload = false;
        }

        /// <summary>
        /// The selections made below happen after Reset has cleared _bDuringReload, so the
        /// SelectedIndexChanged handlers run and store the initial task and protocol names in
        /// _nwProps.
        /// </summary>
        private void Initialize()
        {
            this.Reset();

            if (_nwTS == null)
                return;

            _comboBoxTask.Items.Clear();
            List<String> taskList = GetTaskNames();
            foreach (string task in taskList)
            {
                _comboBoxTask.Items.Add(task);
            }
            // A trailing empty entry is always added. CheckInputs relies on this: an item count of
            // one there means no task exists at all.
            int insertAt = _comboBoxTask.Items.Add(string.Empty);

            // Example: tasks A and B give the items A, B and an empty entry; index 0 is selected
            // and its handler stores "A" as TaskName. With no tasks, only the empty entry exists
            // and TaskName becomes empty.
            if (taskList.Count > 0)
                _comboBoxTask.SelectedIndex = 0;

            else
                _comboBoxTask.SelectedIndex = insertAt;

            _comboBoxNetworktype.Items.Clear();

            ArrayList arrprotocols = _nwTS.GetProtocolNames();
            foreach (string prot in arrprotocols)
            {
                _comboBoxNetworktype.Items.Add(prot);
            }
            insertAt = _comboBoxNetworktype.Items.Add(string.Empty);
            // The empty protocol entry is preselected, so the user must pick a protocol. Its
            // handler stores an empty ProtocolName and keeps the settings button disabled.
            _comboBoxNetworktype.SelectedIndex = insertAt;

            // Enables the text boxes to match the check states from Reset, then shows the initial
            // error markers.
            InitTransmissionTypeControls();
            CheckInputs();

        }
        /// <summary>
        /// Walks the application's direct child objects and opens only those whose object type
        /// implements ITaskConfigObject. It collects their task names in encounter order, without
        /// removing duplicates.
        /// </summary>
        private List<string> GetTaskNames()
        {
            List<String> taskNames = new List<string>();
            Guid[] childguids = _application.MetaObject.SubObjectGuids;
            
            foreach (Guid childGUID in childguids)
            {
              if (typeof(ITaskConfigObject).IsAssignableFrom(
                    APEnvironment.ObjectMgr.GetMetaObjectStub(_application.MetaObject.ProjectHandle, childGUID).ObjectType))
              {
                    ITaskConfigObject taskconfig = (ITaskConfigObject)(object)APEnvironment.ObjectMgr.GetObjectToRead(
                                                _application.MetaObject.ProjectHandle, childGUID).Object;

                    foreach (ITaskObject task in taskconfig.Tasks)
                    {
                        taskNames.Add(task.Name);
                    }
                }

            }
            return taskNames;
        }

        /// <summary>
        /// Pack variables, checksum and acknowledgement do not count as transmission modes.
        /// </summary>
        private bool NetVarsEnabled()
        {
            return _checkBoxCyclecTransmission.Checked
                || _checkBoxTransmitOnChange.Checked
                || _checkBoxTransmitOnEvent.Checked;
        }

        /// <summary>
        /// Each time-related text box is enabled only while its mode is checked. A disabled box
        /// keeps its text, and _nwProps keeps the last value stored from it.
        /// </summary>
        private void InitTransmissionTypeControls()
        {
            if (_checkBoxCyclecTransmission.Checked)
            {
                _textBoxInterval.Enabled = true;
            }
            else
            {
                _textBoxInterval.Enabled = false;
            }
            if (_checkBoxTransmitOnChange.Checked)
            {
                _textBoxMinimumGap.Enabled = true;
            }
            else
            {
                _textBoxMinimumGap.Enabled = false;
            }
            if (_checkBoxTransmitOnEvent.Checked)
            {
                _textBoxVariable.Enabled = true;
            }
            else
            {
                _textBoxVariable.Enabled = false;
            }
        }

        /// <summary>
        /// Inserts the library for the stored protocol again and copies values already stored in
        /// _nwProps into the library parameters of the same name; parameters without a stored value
        /// keep the library's own value. The edited array is assigned back to _nwProps only when
        /// the dialog closes with OK. A library with no parameters opens no dialog.
        /// </summary>
        private void _buttonNetworkSettings_Click(object sender, EventArgs e)
        {
            INetVarLibrary netVarLibrary = InsertNetVarLibrary(_nwProps.ProtocolName);
            if (netVarLibrary == null)
                return;

            INetVarParameter[] netVarParameterArr = netVarLibrary.Parameter;
            if (netVarParameterArr.Length == 0)
                return;

            foreach (INetVarParameter netvarparam in netVarParameterArr)
            {
                string stValue = String.Empty;
                if (_nwProps.GetParameterValue(netvarparam.Name, out stValue))
                    netvarparam.Value = stValue;
            }

            NetworkProtocolSettings dlg = new NetworkProtocolSettings(netVarParameterArr);
            dlg.Text = dlg.Text + ObjectNameControl.Text;
            if (dlg.ShowDialog() == DialogResult.OK)
                _nwProps.Parameter = netVarParameterArr;
        }

        /// <summary>
        /// When the protocol text is not empty, the library is inserted on every selection. A
        /// failed insertion is reported by InsertNetVarLibrary itself. With SelectedIndex -1,
        /// nothing is stored, but the inputs are still rechecked.
        /// </summary>
        private void _comboBoxNetworktype_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_bDuringReload)
                return;

            if (_comboBoxNetworktype.SelectedIndex >= 0)
            {
                _nwProps.ProtocolName = _comboBoxNetworktype.Text.Trim();

                if (_nwProps.ProtocolName != String.Empty)
                {
                    INetVarLibrary netVarLibrary = InsertNetVarLibrary(_nwProps.ProtocolName);

                    if (netVarLibrary != null && netVarLibrary.Parameter != null && netVarLibrary.Parameter.Length > 0)
                        _buttonNetworkSettings.Enabled = true;
                    else
                        _buttonNetworkSettings.Enabled = false;
                }
                else
                    _buttonNetworkSettings.Enabled = false;
            }

            CheckInputs();
        }

        /// <summary>
        /// Stores the trimmed task name; the empty entry stores an empty name, which CheckInputs
        /// then flags while a transmission mode is on.
        /// </summary>
        private void _comboBoxTask_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_bDuringReload)
                return;

            if (_comboBoxTask.SelectedIndex >= 0)
            {
                _nwProps.TaskName = _comboBoxTask.Text.Trim();
            }
            CheckInputs();
        }

        /// <summary>
        /// The three mode handlers share one pattern: store the flag, enable or disable the
        /// matching text box, then recheck. The task and protocol errors depend on whether any mode
        /// is on.
        /// </summary>
        private void _checkBoxCyclecTransmission_CheckedChanged(object sender, EventArgs e)
        {
            if( _bDuringReload )
                return;

            _nwProps.TransmitCyclic = _checkBoxCyclecTransmission.Checked;

            InitTransmissionTypeControls();
            CheckInputs();

        }

        private void _checkBoxTransmitOnChange_CheckedChanged(object sender, EventArgs e)
        {
            if (_bDuringReload)
                return;

            _nwProps.TransmitOnChange = _checkBoxTransmitOnChange.Checked;

            InitTransmissionTypeControls();
            CheckInputs();
        }

        private void _checkBoxTransmitOnEvent_CheckedChanged(object sender, EventArgs e)
        {
            if (_bDuringReload)
                return;

            _nwProps.TransmitOnEvent = _checkBoxTransmitOnEvent.Checked;

            InitTransmissionTypeControls();
            CheckInputs();
        }

        /// <summary>
        /// The text handlers store the trimmed text even when it is invalid; CheckInputs only marks
        /// the error, and Validate is what rejects it.
        /// </summary>
        private void _textBoxInterval_TextChanged(object sender, EventArgs e)
        {
            if (_bDuringReload)
                return;

            _nwProps.Interval = _textBoxInterval.Text.Trim();

            CheckInputs();
        }

        private void _textBoxMinimumGap_TextChanged(object sender, EventArgs e)
        {
            if (_bDuringReload)
                return;

            _nwProps.MinimumGap = _textBoxMinimumGap.Text.Trim();
            CheckInputs();

        }

        private void _textBoxVariable_TextChanged(object sender, EventArgs e)
        {
            if (_bDuringReload)
                return;

            _nwProps.EventVariable = _textBoxVariable.Text.Trim();
            CheckInputs();
        }

        private void _textBoxListIdentifier_TextChanged(object sender, EventArgs e)
        {
            if (_bDuringReload)
                return;

            _nwProps.ListIdentifier = _textBoxListIdentifier.Text.Trim();
            CheckInputs();
        }

        /// <summary>
        /// The pack, checksum and acknowledgement handlers only store the flag. No check in
        /// CheckInputs depends on these three boxes, so they do not recheck.
        /// </summary>
        private void _checkBoxPackVariables_CheckedChanged(object sender, EventArgs e)
        {
            if (_bDuringReload)
                return;
            _nwProps.PackVariables = _checkBoxPackVariables.Checked;
        }

        private void _checkBoxTransmitChecksum_CheckedChanged(object sender, EventArgs e)
        {
            if (_bDuringReload)
                return;
            _nwProps.Checksum = _checkBoxTransmitChecksum.Checked;
        }

        private void _checkBoxAcknowledgement_CheckedChanged(object sender, EventArgs e)
        {
            if (_bDuringReload)
                return;

            _nwProps.Acknowledge = _checkBoxAcknowledgement.Checked;
        }

        /// <summary>
        /// Recomputes every error marker from the current control values and sets or clears each
        /// one, so earlier messages do not linger. Protocol and task are required only while at
        /// least one transmission mode is on.
        /// </summary>
        private void CheckInputs()
        {
            if (NetVarsEnabled())
            {

                if (!String.IsNullOrWhiteSpace(_comboBoxNetworktype.Text))
                {
                    _errorProvider.SetError(_comboBoxNetworktype, "");
                }
                else
                {
                    string stMessage = "";
                    // One item means only the trailing empty entry exists, so "none defined" is
                    // shown instead of "none selected".
                    if (_comboBoxNetworktype.Items.Count == 1)
                        stMessage = I18N(MSGID.NoNetworkProtocolDefined);
                    else
                        stMessage = I18N(MSGID.NetworkProtocolNotDefined);

                    _errorProvider.SetError(_comboBoxNetworktype, stMessage);
                    _errorProvider.SetIconAlignment(_comboBoxNetworktype, ErrorIconAlignment.MiddleLeft);
                }

                if (!String.IsNullOrWhiteSpace(_comboBoxTask.Text))
                {
                    _errorProvider.SetError(_comboBoxTask, "");
                }
                else
                {
                    string stMessage = "";
                    if (_comboBoxTask.Items.Count == 1)
                        stMessage = I18N(MSGID.NoTaskDefined);
                    else
                        stMessage = I18N(MSGID.TaskNotDefined);

                    _errorProvider.SetError(_comboBoxTask, stMessage);
                    _errorProvider.SetIconAlignment(_comboBoxTask, ErrorIconAlignment.MiddleLeft);

                }
            }
            else
            {
                _errorProvider.SetError(_comboBoxNetworktype, "");
                _errorProvider.SetError(_comboBoxTask, "");
            }

            // Checked only for cyclic transmission. The text must first pass CheckDuration; then,
            // with target settings present, its milliseconds are compared with the limits for the
            // selected protocol. Example: an interval that scans to 5 against a lower limit that
            // scans to 10 shows MinInterval with the limit's own text.
            if (_checkBoxCyclecTransmission.Checked)
            {
                if (!CheckDuration(_textBoxInterval.Text.Trim()))
                {
                    _errorProvider.SetError(_textBoxInterval, I18N(MSGID.TimeConstantExpected));
                    _errorProvider.SetIconAlignment(_textBoxInterval, ErrorIconAlignment.MiddleLeft);
                }
                else
                {
                    bool boolerror = false;

                    // ScanDuration returning 0 is treated as unparseable input, matching
                    // CheckDuration's rejection of zero. Without target settings only the format
                    // is checked, as for the minimum gap below.
                    uint nuMilliSeconds = _nwTS != null ? _nwTS.ScanDuration(_textBoxInterval.Text.Trim()) : 0;
                    if (_nwTS != null && nuMilliSeconds == 0)
                    {
                        _errorProvider.SetError(_textBoxInterval, I18N(MSGID.TimeConstantExpected));
                        _errorProvider.SetIconAlignment(_textBoxInterval, ErrorIconAlignment.MiddleLeft);

                    }
                    else if (_nwTS != null)
                    {
                        string stLowerLimit = _nwTS.GetMinInterval(_comboBoxNetworktype.Text);
                        uint nuMinLimitInMs;
                        if (!String.IsNullOrEmpty(stLowerLimit))
                        {
                            nuMinLimitInMs = _nwTS.ScanDuration(stLowerLimit);
                            // A limit whose text scans to 0 is ignored. If both limits fail, the
                            // maximum message is written last and is the one shown.
                            if (nuMinLimitInMs > 0 && nuMilliSeconds < nuMinLimitInMs)
                            {
                                boolerror = true;
                                _errorProvider.SetError(_textBoxInterval, I18N(MSGID.MinInterval, stLowerLimit));
                                _errorProvider.SetIconAlignment(_textBoxInterval, ErrorIconAlignment.MiddleLeft);
                            }
                        }
                        string stUpperLimit = _nwTS.GetMaxInterval(_comboBoxNetworktype.Text);
                        if (!String.IsNullOrEmpty(stUpperLimit))
                        {
                            uint nuMaxLimitInMs = _nwTS.ScanDuration(stUpperLimit);
                            if (nuMaxLimitInMs > 0 && nuMilliSeconds > nuMaxLimitInMs)
                            {
                                boolerror = true;
                                _errorProvider.SetError(_textBoxInterval, I18N(MSGID.MaxInterval, stUpperLimit));
                                _errorProvider.SetIconAlignment(_textBoxInterval, ErrorIconAlignment.MiddleLeft);
                            }
                        }
                    }

                    if (!boolerror)  
                        _errorProvider.SetError(_textBoxInterval, "");
                }
            }
            else
            {
                _errorProvider.SetError(_textBoxInterval, "");
            }
            // The minimum gap is optional: an empty box clears its error. Otherwise it goes
            // through the same format check and is compared with the same interval limits as the
            // cyclic interval.
            if (_checkBoxTransmitOnChange.Checked)
            {
                if (_textBoxMinimumGap.Text.Trim() != String.Empty)
                {
                    if (!CheckDuration(_textBoxMinimumGap.Text))
                    {
                        _errorProvider.SetError(_textBoxMinimumGap, I18N(MSGID.TimeConstantExpected));
                        _errorProvider.SetIconAlignment(_textBoxMinimumGap,
                            ErrorIconAlignment.MiddleLeft);
                    }
                    else
                    {

                        bool boolerror = false;
                        // As in the interval check above, a missing target setting is tolerated
                        // and then only the format is checked.
                        if (_nwTS != null)
                        {
                            INetVarTargetSetting2 nwTS = _nwTS;
                            uint nuMilliSeconds = nwTS.ScanDuration(_textBoxMinimumGap.Text.Trim());
                            if (nuMilliSeconds == 0)
                            {
                                _errorProvider.SetError(_textBoxMinimumGap, I18N(MSGID.TimeConstantExpected));
                                _errorProvider.SetIconAlignment(_textBoxMinimumGap,
                                    ErrorIconAlignment.MiddleLeft);
                            }
                            else
                            {
                                string stLowerLimit = nwTS.GetMinInterval(_comboBoxNetworktype.Text);

                                if (!String.IsNullOrEmpty(stLowerLimit))
                                {
                                    uint nuMinLimitInMs = nwTS.ScanDuration(stLowerLimit);

                                    if (nuMinLimitInMs > 0 && nuMilliSeconds < nuMinLimitInMs)
                                    {
                                        boolerror = true;
                                        _errorProvider.SetError(_textBoxMinimumGap, I18N(MSGID.MinInterval, stLowerLimit));
                                        _errorProvider.SetIconAlignment(_textBoxMinimumGap,
                                            ErrorIconAlignment.MiddleLeft);
                                    }
                                }
                                string stUpperLimit = nwTS.GetMaxInterval(_comboBoxNetworktype.Text);
                                if (!String.IsNullOrEmpty(stUpperLimit))
                                {
                                    uint nuMaxLimitInMs = nwTS.ScanDuration(stUpperLimit);
                                    if (nuMaxLimitInMs > 0 && nuMilliSeconds > nuMaxLimitInMs)
                                    {
                                        boolerror = true;
                                        _errorProvider.SetError(_textBoxMinimumGap, I18N(MSGID.MaxInterval, stUpperLimit));
                                        _errorProvider.SetIconAlignment(_textBoxMinimumGap,
                                            ErrorIconAlignment.MiddleLeft);
                                    }
                                }
                            }
                        }

                        if (!boolerror)
                            _errorProvider.SetError(_textBoxMinimumGap, "");
                    }
                }
                else
                {
                    _errorProvider.SetError(_textBoxMinimumGap, "");
                }
            }
            else
            {
                _errorProvider.SetError(_textBoxMinimumGap, "");
            }

            // The event variable is checked only while event transmission is on; CheckVariable
            // decides whether the name resolves to a BOOL.
            if (_checkBoxTransmitOnEvent.Checked)
            {
                if (!CheckVariable(_textBoxVariable.Text.Trim()))
                {
                    _errorProvider.SetError(_textBoxVariable, I18N(MSGID.VarOfTypeBOOLExpected));
                    _errorProvider.SetIconAlignment(_textBoxVariable,
                        ErrorIconAlignment.MiddleLeft);
                }
                else
                {
                    _errorProvider.SetError(_textBoxVariable, "");
                }
            }
            else
            {
                _errorProvider.SetError(_textBoxVariable, "");
            }

            // The list identifier is checked no matter which modes are on, and it must parse as a
            // 16-bit unsigned number. Example: "12" passes, while "70000" overflows and an empty
            // string is not a number, so both are flagged.
            if (!CheckWORD(_textBoxListIdentifier.Text.Trim()))
            {
                _errorProvider.SetError(_textBoxListIdentifier, I18N(MSGID.IntegerConstantExpected));
                _errorProvider.SetIconAlignment(_textBoxListIdentifier,
                    ErrorIconAlignment.MiddleLeft);
                return;
            }
            else
            {
                _errorProvider.SetError(_textBoxListIdentifier, "");
            }
        }
        /// <summary>
        /// Any exception thrown by the parse, whether from format or overflow, is turned into
        /// false.
        /// </summary>
        private bool CheckWORD(string stDWORD)
        {
            try
            {
                UInt16.Parse(stDWORD);
                return true;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Accepts exactly one time token that does not overflow, is not zero and is followed by
        /// the end of input, so trailing text makes it fail. The scanner and token are static and
        /// are reinitialized on every call, so calls must not overlap.
        /// </summary>
        private bool CheckDuration(string stDuration)
        {
            UInt32 nuMilliSeconds = 0;
            s_scanner.Initialize(stDuration);
            if (s_scanner.GetNext(ref s_token) == TokenType.Time)
            {
                bool boolOverflow = false;
                s_scanner.GetDuration(s_token, ref nuMilliSeconds, ref boolOverflow);
                if (boolOverflow)
                    return false;

                // The end of the token must be reached
                else if (s_scanner.GetNext(ref s_token) != TokenType.Eof)
                    return false;

                else if (nuMilliSeconds == 0)
                    return false;

                return true;
            }
            return false;

        }
        /// <summary>
        /// Resolves the name in the application's precompile context and needs exactly one match
        /// with a known type. For an array, the element type is compared instead, so an array of
        /// BOOL also passes. The type name is compared case-insensitively with "BOOL", and any
        /// exception counts as failure.
        /// </summary>
        private bool CheckVariable(string stVarName)
        {
            
            if (stVarName.Length == 0)
                return false;

            string stType;
            try
            {
                IPreCompileContext pctx = (IPreCompileContext)APEnvironment.LanguageModelMgr.GetPrecompileContext(_application.MetaObject.ObjectGuid);
                IIdentifierInfo[] arrIdentInfo = pctx.GetIdentifierInfo(Guid.Empty, stVarName);
                if (arrIdentInfo.Length != 1)
                    return false;
                if (arrIdentInfo[0].Type == null)
                    return false;

                if (TypeClass.Array == arrIdentInfo[0].Type.Class)
                    stType = ((IArrayType)arrIdentInfo[0].Type).Base.ToString();
                else
                    stType = arrIdentInfo[0].Type.ToString();

                if (stType.ToUpperInvariant() != "BOOL")
                    return false;
            }
            catch (Exception)
            {
                return false;
            }
            return true;            
        }

        /// <summary>
        /// A null or blank name returns null without a message. The wait cursor is shown only
        /// during insertion, and the arrow cursor is restored even when insertion throws; the
        /// exception is not caught here.
        /// </summary>
        private INetVarLibrary InsertNetVarLibrary(string stProtocolName)
        {
            if (stProtocolName == null)
                return null;

            stProtocolName = stProtocolName.Trim();
            if (String.IsNullOrEmpty(stProtocolName))
                return null;

            INetVarLibrary netVarLibrary = null;
            try
            {
                this.Cursor = Cursors.WaitCursor;
                netVarLibrary = _application.InsertLibrary(stProtocolName);

                // Queued library precompile contexts are processed only after a successful
                // insertion.
                if (netVarLibrary != null)
                    APEnvironment.LanguageModelMgr.ProcessQueuedLibraryPreCompileContexts(true);
            }
            finally
            {
                this.Cursor = Cursors.Arrow;
            }

            if (netVarLibrary == null)
            {
                // On failure the user sees an error naming the library that the target settings
                // map to this protocol, and callers receive null.
                string stMessage = I18N(MSGID.ErrorInsertingNetVarLibrary, _nwTS.GetLibrary(stProtocolName));
                APEnvironment.Engine.MessageService.Error(stMessage);                
            }

            return netVarLibrary;
        }

        /// <summary>
        /// Each member's name is used through ToString as the resource key in Strings, so renaming
        /// a member changes the key that is looked up.
        /// </summary>
        private enum MSGID
        {
            ErrorInsertingNetVarLibrary
            , NoNetworkProtocolDefined
            , NetworkProtocolNotDefined
            , NoTaskDefined
            , TaskNotDefined
            , TimeConstantExpected
            , MinInterval
            , MaxInterval
            , VarOfTypeBOOLExpected
            , CanNotAddNVL
            , IntegerConstantExpected
        }
        private string I18N(MSGID id)
        {
            return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), id.ToString());
        }
        /// <summary>
        /// With arguments, the resource text is passed through string.Format, so its placeholders
        /// receive the library name or the limit text. With no arguments, it behaves like the
        /// overload above.
        /// </summary>
        private string I18N(MSGID id, params object[] args)
        {
            if (args == null || args.Length == 0)
                return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), id.ToString());
            return string.Format(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), id.ToString()), args);
        }
            #endregion

        #region members
        IApplicationObject2 _application;
        INetVarTargetSetting2 _nwTS;
        /// <summary>
        /// The properties object that all handlers write into; it is owned by the page and replaced
        /// on every Reset.
        /// </summary>
        INetVarProperties3 _nwProps;
        /// <summary>
        /// True only while Reset copies values into the controls; every change handler returns
        /// early while it is set.
        /// </summary>
        private bool _bDuringReload;

        /// <summary>
        /// Created once when the type is initialized and shared by all instances of this page
        /// through CheckDuration.
        /// </summary>
        static IScanner s_scanner = APEnvironment.LanguageModelMgr.CreateScanner("", false, false, false, false);
        static IToken s_token;
        #endregion


    }// end of class SenderGVLWizardPage
}
