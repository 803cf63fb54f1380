/*
 * Edits a controller's system settings on one scrolling page: the runtime clock, the time zone,
 * the IP settings for each network interface, the project ID and the retain settings. The
 * constructor reads the device object and creates the shell command service, the time zone helper
 * and the IP settings helper. It then builds the IP tabs and keeps or removes each group based on
 * the controller family. The clock and time zone buttons send synchronous shell commands through
 * the shared service, converting between the zone picked in the combo box and the UTC time the
 * device stores. A 300 ms timer keeps the date and time pickers on the current time until the user
 * edits one. IP refresh parses a colon-separated reply into addresses and option flags, and Save
 * pushes every tab's settings to its adapter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.Core.OnlineHelp;
using System.Globalization;
using PelreLin.FenlaRex.AXDeviceConfig.TimeZone;
using System.Net;
using PelreLin.FenlaRex.AXDeviceConfig.PLCIPSettings.PLCIPSettingsHelpers;
using PelreLin.FenlaRex.AXDeviceConfig.Itf.CustomizedEditor;
using PelreLin.FenlaRex.Core.Interface;
using PELTELOR.ElreVia.Core.Online;
using PelreLin.FenlaRex.ControlLib.Utility;
using System.Drawing;
using PelreLin.FenlaRex.AXDeviceConfig.RuntimeClock;
using PelreLin.FenlaRex.AXDeviceConfig.PLCId;
using PelreLin.FenlaRex.CommonUtilities;
using PELTELOR.ElreVia.Core;

namespace PelreLin.FenlaRex.AXDeviceConfig.SystemSettings
{
    internal partial class SystemSettingsConfigPage : UserControl, INorvaVoPage, IEditorPage, IEditorPageAppearance2, IEditorPageAppearance3, IHasAssociatedOnlineHelpTopic2
    {
        /// <summary>
        /// Identifier returned by PageIdentifier.
        /// </summary>
        public const string PAGE_ID = "System Settings";
        /// <summary>
        /// Minimum number of colon-separated fields before the mode and DNS flags are read: five
        /// addresses plus mode, auto DNS and gateway DNS make eight.
        /// </summary>
        private const int CMD_GETIP_DATA_LENGTH_WITH_MODE_DNS = 8;
        /// <summary>
        /// Passed to CreateDiaUserControlFactory to build the retain settings view. If no factory
        /// comes back, the retain panel is hidden.
        /// </summary>
        private const string RETAIN_SETTING_VIEW_FACTORY_GUID = "{2605C83C-CA03-49C7-AE8B-8B1CEE04AAC7}";
        /// <summary>
        /// The port number of the interface being refreshed fills {0}, formatted with the invariant
        /// culture.
        /// </summary>
        private static readonly string PLC_IP_SETTING_SHELL_CMD = "PlcCmdGetIpInformation {0}";
        /// <summary>
        /// Pixels added below the tab control when the IP panel is resized to fit it.
        /// </summary>
        private const int HEIGHT_PADDING = 3;
        /// <summary>
        /// Status from ExecuteShellSynchronous that counts as success. Every other status is
        /// treated as failure.
        /// </summary>
        private const int RESULT_OK = 1;

        /// <summary>
        /// A retain size view is shown on AX8 Linux controllers only when the device's parameter
        /// set contains this ID.
        /// </summary>
        private const long RETAIN_SIZE_PARAM_ID = 55006;
        /// <summary>
        /// OnParameterChanged watches this parameter so the apply-IP checkbox follows edits made
        /// elsewhere.
        /// </summary>
        private const long APPLY_IP_SETTING_PARAM_ID = 55005;

        /// <summary>
        /// Owning editor. Its DeviceEditorFrame supplies the device object, the editor handle and
        /// the ParameterChanged event.
        /// </summary>
        private readonly ControllerSettingsEditor _controllerSettingEditor;

        /// <summary>
        /// One command channel shared by the clock, time zone and IP refresh handlers and by the
        /// retain size view. Its OnLeave is hooked to this page's Leave event while the page has a
        /// handle.
        /// </summary>
        private readonly InternalShellCmdService shellCmdService;
        /// <summary>
        /// While true, the clock and IP refresh handlers return without sending a command.
        /// </summary>
        private bool _isStartingShellCmd;
        /// <summary>
        /// Set by the first picker change that did not come from the timer. Once it is set, the
        /// timer stops overwriting the pickers, so the user's entry stays in place.
        /// </summary>
        private bool _isDatetimeChanged;
        /// <summary>
        /// 避免DateTime控制項之值有變化時，觸發 Refresh 事件
        /// </summary>
        private bool _isRefreshingDatetime;
        /// <summary>
        /// Zone last chosen for a write. It is passed to TryParseResponse as the fallback, and it
        /// stays null until one of the write or sync buttons runs.
        /// </summary>
        private object _defaultTimezone;
        /// <summary>
        /// Picked from the device identification. It supplies the zone list, the default zone, the
        /// read and write shell commands and the reply parser.
        /// </summary>
        private TimeZone.ITimeZoneHelper _timezoneHelper;
        /// <summary>
        /// Obtained with an as-cast, so it is null when the factory returns another helper type. In
        /// that case the network group is hidden.
        /// </summary>
        private readonly PLCIPSettingsHelper _ipSettingsHelper;
        /// <summary>
        /// Looked up once, at construction. It is null if the lookup threw.
        /// </summary>
        private IOnlineDevice _onlineDevice;
        private bool _isOnline;
        /// <summary>
        /// Tick interval in milliseconds, applied in UpdateControlStyle.
        /// </summary>
        private readonly int RefreshTimer_Interval = 300; // ms
        /// <summary>
        /// Cache behind RetainSettingViewFactory, so the factory is created at most once per page.
        /// </summary>
        private IDiaUserControlFactory _retainSettingViewFactory;

        /// <summary>
        /// Order matters here: the controls must exist before anything touches them, and
        /// shellCmdService must exist before UpdateControlVisible, because InitRetainSize hands it
        /// to the retain view.
        /// </summary>
        public SystemSettingsConfigPage(ControllerSettingsEditor parent)
        {
            // Held true through construction so any picker ValueChanged raised during setup is not
            // taken as a user edit.
            _isRefreshingDatetime = true;
            _controllerSettingEditor = parent;
            InitializeComponent();
            // Null when there is no editor frame. The helpers below receive that null as is.
            var device = _controllerSettingEditor.DeviceEditorFrame?.GetDeviceObject(false);
            shellCmdService = new InternalShellCmdService(device);

            _onlineDevice = GetOnlineDevice();
            IsCompatibleAX8Controller = AxDeviceConfigHelper.IsCompatibleAX8Controller(device);
            _timezoneHelper = TimezoneHelperCreator.Create(device?.DeviceIdentification);
            _ipSettingsHelper = PLCIPSettingsHelperFactory.Instance.GetPLCIPSettingsHelper(device) as PLCIPSettingsHelper;
            // IP tabs are built before UpdateControlVisible. For a simulation device that method
            // clears the page, which drops these tabs along with the other groups.
            InitializeIPSettings();
            UpdateControlVisible(device);
            _isRefreshingDatetime = false;

            // Keeps the apply-IP checkbox in step with the parameter when it is changed outside
            // this page.
            _controllerSettingEditor.DeviceEditorFrame.ParameterChanged += OnParameterChanged;
        }

        /// <summary>
        /// Fixed at construction. OnRefreshIPSetting uses it to decide whether a short reply gets
        /// an error message.
        /// </summary>
        private bool IsCompatibleAX8Controller { get; }

        /// <summary>
        /// Layout is suspended while groups are removed so the page is laid out once. Retain
        /// settings are set up after any simulation pruning so the retain panel is filled either
        /// way.
        /// </summary>
        private void UpdateControlVisible(IDeviceObject devObject)
        {
            SuspendLayout();
            ChangeControlVisible(devObject);
            if (AxDeviceConfigHelper.IsSimulation(devObject))
            {
                // In simulation, every group is dropped, including any already set up, and only
                // the retain settings panel is put back.
                Controls.Clear();
                Controls.Add(this._pl_retainSetting);
            }

            InitRetainSettingsControl();
            ResumeLayout();
        }

        /// <summary>
        /// AX3, AXC and AX5 controllers keep every group. AX8 controllers keep the project ID and
        /// retain size only on Linux, and keep the clock and zone groups only when both helpers
        /// match. Any other device keeps the designer layout unchanged.
        /// </summary>
        private void ChangeControlVisible(IDeviceObject devObject)
        {
            if (AxDeviceConfigHelper.IsCompatibleAX3Controller(devObject)
                || AxDeviceConfigHelper.IsCompatibleAXCController(devObject)
                || AxDeviceConfigHelper.IsCompatibleAX5Controller(devObject))
            {
                // Both groups are shown and filled on these families, which also get their project
                // ID panel through UpdateControlContents.
                this._gb_rtc.Visible = true;
                this._gb_timezone.Visible = true;
                UpdateControlStyle();
                UpdateControlContents();
            }
            else if (AxDeviceConfigHelper.IsCompatibleAX8Controller(devObject))
            {
                // Only AX8 Linux controllers get a project ID. On other AX8 devices the panel is
                // removed from the page.
                if (AxDeviceConfigHelper.IsCompatibleAX8LinuxController(devObject))
                {
                    UpdateProjectIDControl();
                }
                else
                {
                    Controls.Remove(this._pl_projectId);
                }

                // Retain size needs both Linux and the retain size parameter in the device's
                // parameter set.
                if (AxDeviceConfigHelper.IsCompatibleAX8LinuxController(devObject) && HaveRetainSize(devObject))
                {
                    InitRetainSize();
                }

                // The non-simulation identification is needed so that both helpers test the real
                // hardware.
                IDeviceObject5 devObj5 = devObject as IDeviceObject5;
                // The clock and zone groups are kept or removed together, because reading the
                // clock needs the zone to convert the reply.
                if (LinuxTimeZoneHelper.Match(devObj5.DeviceIdentificationNoSimulation)
                    && RuntimeClockHelper.Match(devObj5.DeviceIdentificationNoSimulation))
                {
                    UpdateControlStyle();
                    UpdateRTCTZControlContents();
                }
                else
                {
                    Controls.Remove(this._gb_timezone);
                    Controls.Remove(this._gb_rtc);
                }

                this._gb_network.Text = Resources.Resource.IPSETTINGS_ROOT_GROUPBOX;
            }
        }

        /// <summary>
        /// Shows only the time, with a spinner, on the time picker, and starts the timer that keeps
        /// both pickers on the current time.
        /// </summary>
        private void UpdateControlStyle()
        {
            this._dtPicker_time.Format = DateTimePickerFormat.Time;
            this._dtPicker_time.ShowUpDown = true;
            this._refresh_timer.Interval = RefreshTimer_Interval;
            this._refresh_timer.Enabled = true;
        }

        /// <summary>
        /// Fills the clock and zone texts, the network texts and the project ID panel for the AX3,
        /// AXC and AX5 families.
        /// </summary>
        private void UpdateControlContents()
        {
            UpdateRTCTZControlContents();
            this._gb_network.Text = Resources.Resource.IPSETTINGS_ROOT_GROUPBOX;
            this._chkboxApplyIp.Text = Resources.Resource.IPSETTING_APPLY_IP_SETTINGS_WHILE_DOWNLOAD;
            UpdateProjectIDControl();
        }

        /// <summary>
        /// A new ProjectIDControl is built on each call. The panel's visibility follows its
        /// IsVisible, and the control is added only when it is visible.
        /// </summary>
        private void UpdateProjectIDControl()
        {
            var projectIDControl = new ProjectIDControl(_controllerSettingEditor);
            _pl_projectId.Visible = projectIDControl.IsVisible;
            if (projectIDControl.IsVisible)
            {
                _pl_projectId.Controls.Add(projectIDControl);
            }
        }

        private void UpdateRTCTZControlContents()
        {
            // AddRange appends to the list, so a second call would list every zone twice. Each
            // path here calls it once.
            this._cb_timezone.Items.AddRange(_timezoneHelper.GetTimezones().ToArray());
            // The combo box starts on the helper's default zone, which is also what the sync
            // button selects.
            this._cb_timezone.SelectedItem = _timezoneHelper.GetDefaultTimeZone();
            // Group title
            this._gb_rtc.Text = Resources.Resource.ST_RUNTIME_CLOCK;
            // Runtime clock
            this._lbl_plc_time.Text = Resources.Resource.ST_LBL_PLC_TIME;
            this._lbl_date.Text = Resources.Resource.ST_LBL_DATE;
            this._lbl_time.Text = Resources.Resource.ST_LBL_TIME;
            this._btn_read_rtc.Text = Resources.Resource.ST_READ_PLC_TIME;
            this._btn_write_rtc.Text = Resources.Resource.ST_WRITE_PLC_TIME;
            this._btn_sycn_rtc.Text = Resources.Resource.ST_SYNC_WITH_LOCAL_TIME;
            // Time zone
            this._gb_timezone.Text = Resources.Resource.ST_TIME_ZONE;
            this._lbl_plc_timezone.Text = Resources.Resource.ST_LBL_PLC_TIMEZONE;
            this._lbl_timezone.Text = Resources.Resource.ST_LBL_TIMEZONE;
            this._btn_read_timezone.Text = Resources.Resource.ST_READ_TIMEZONE;
            this._btn_write_timezone.Text = Resources.Resource.ST_WRITE_TIMEZONE;
        }

        /// <summary>
        /// The panel is cleared first, so a rebuild never stacks two views. The view gets the
        /// editor as its only constructor argument.
        /// </summary>
        private void InitRetainSettingsControl()
        {
            _pl_retainSetting.Controls.Clear();
            if (RetainSettingViewFactory == null)
            {
                _pl_retainSetting.Visible = false;
                return;
            }

            UserControl retainSettingView = RetainSettingViewFactory.Create(new object[] { _controllerSettingEditor });
            // The panel is hidden when the factory returns no view, as it is when there is no
            // factory at all.
            _pl_retainSetting.Visible = retainSettingView != null;
            if (retainSettingView != null)
            {
                _pl_retainSetting.Controls.Add(retainSettingView);
            }

            _pl_retainSetting.Refresh();
        }

        public Control Control
        {
            get
            {
                return this;
            }
        }

        public System.Drawing.Icon Icon
        {
            get
            {
                return null;
            }
        }

        public string PageName
        {
            get
            {
                return Resources.Resource.SYSTEM_SETTINGS;
            }
        }

        /// <summary>
        /// A new list is built on each call, holding the clock and zone groups.
        /// </summary>
        public IList<Control> OnlineModeExcludeList => new List<Control>() { _gb_rtc, _gb_timezone };

        public bool IsOnline
        {
            get
            {
                return _isOnline;
            }
            // Enabling follows the online device's connection state, not the value passed in: the
            // IP and retain controls are enabled only while the device is not connected. With no
            // online device, enabling is left as it is.
            set
            {
                if (_onlineDevice != null)
                {
                    SetEnabled(!_onlineDevice.IsConnected);
                }
                _isOnline = value;
            }
        }

        public bool HasOnlineMode
        {
            get
            {
                return true;
            }
        }

        public string PageIdentifier => PAGE_ID;

        /// <summary>
        /// Created on first use and then cached.
        /// </summary>
        private IDiaUserControlFactory RetainSettingViewFactory
        {
            get
            {
                return _retainSettingViewFactory
                    ?? (_retainSettingViewFactory = APEnvironment.CreateDiaUserControlFactory(new Guid(RETAIN_SETTING_VIEW_FACTORY_GUID)));
            }
        }

        /// <summary>
        /// Any exception from the lookup is swallowed, and null is returned.
        /// </summary>
        private IOnlineDevice GetOnlineDevice()
        {
            IOnlineDevice onlineDevice = null;
            try
            {
                onlineDevice = APEnvironment.OnlineMgr.GetOnlineDevice(_controllerSettingEditor.DeviceEditorFrame.Editor.ObjectGuid);
            }
            catch
            {
            }

            return onlineDevice;
        }

        /// <summary>
        /// The raw reply is returned through sResult. The caller parses the text after the first
        /// colon as a UTC time.
        /// </summary>
        private bool ReadRuntimeClock(out string sResult)
        {
            string sCommand = "rtc-get";
            sResult = string.Empty;
            return shellCmdService.ExecuteShellSynchronous(sCommand, out sResult) == RESULT_OK;
        }

        /// <summary>
        /// Callers pass UTC in the sortable "s" form, yyyy-MM-ddTHH:mm:ss, so the command reads
        /// "rtc-set yyyy-MM-ddTHH:mm:ss".
        /// </summary>
        private bool WriteRuntimeClock(string dateTimeNow)
        {
            // write to plc
            string sCommand = $"rtc-set {dateTimeNow}";
            string sResult = string.Empty;
            return shellCmdService.ExecuteShellSynchronous(sCommand, out sResult) == RESULT_OK;
        }

        /// <summary>
        /// The read command comes from the zone helper, so its text and reply format depend on the
        /// controller.
        /// </summary>
        private bool ReadTimezone(out string sResult)
        {
            sResult = string.Empty;
            string sCommand = _timezoneHelper.GetReadShellCmd();
            return shellCmdService.ExecuteShellSynchronous(sCommand, out sResult) == RESULT_OK;
        }

        /// <summary>
        /// The helper builds the command from the selected zone object, which may be an
        /// ITimeZoneInfo or a TimeZoneInfo.
        /// </summary>
        private bool WriteTimezone(object timezone)
        {
            string sCommand = _timezoneHelper.GetWriteShellCmd(timezone);
            string sResult = string.Empty;
            return shellCmdService.ExecuteShellSynchronous(sCommand, out sResult) == RESULT_OK;
        }

        /// <summary>
        /// The zone is read before the clock because the clock reply is converted into that zone
        /// for display. A failed zone read, or a zone of neither known type, ends the handler
        /// silently without reading the clock.
        /// </summary>
        private void _btn_rtc_get_Click(object sender, EventArgs e)
        {
            if (_isStartingShellCmd)
            {
                return;
            }

            TimeZoneInfo tzInfo = null;
            string timezone;
            if (ReadTimezone(out timezone))
            {
                object resultTimezone;
                if (_timezoneHelper.TryParseResponse(timezone, _defaultTimezone, out resultTimezone))
                {
                    this._tb_timezone.Text = resultTimezone.ToString();

                    // Zone configs are mapped to a TimeZoneInfo by their DefaultTimeZoneName.
                    if (resultTimezone is ITimeZoneInfo tzConfig)
                    {
                        tzInfo = TimeZone.TimeZoneConverter.TZConvert.GetTimeZoneInfo(tzConfig.DefaultTimeZoneName);
                    }
                    else if (resultTimezone is System.TimeZoneInfo tzInfo2)
                    {
                        tzInfo = tzInfo2;
                    }
                }
                else
                {
                    APEnvironment.Engine.MessageService.Error(
                        string.Format(
                            Resources.Resource.SHELLCMD_RESPONSE_FORMAT_ERROR,
                            Resources.Resource.ST_TIME_ZONE));
                    return;
                }
            }

            // Without a zone the clock reply cannot be converted, so the clock is not read.
            if (tzInfo == null)
            {
                return;
            }

            string result;
            if (ReadRuntimeClock(out result))
            {
                // Empty replies and one-character replies are reported as format errors.
                if (string.IsNullOrEmpty(result) || result.Count() <= 1)
                {
                    APEnvironment.Engine.MessageService.Error(
                        string.Format(
                        Resources.Resource.SHELLCMD_RESPONSE_FORMAT_ERROR,
                        Resources.Resource.ST_RUNTIME_CLOCK));
                    return;
                }

                // Everything after the first colon is taken as the time. Without a colon, the
                // reply is a format error.
                int index = result.IndexOf(':');
                if (index < 0)
                {
                    APEnvironment.Engine.MessageService.Error(
                        string.Format(
                        Resources.Resource.SHELLCMD_RESPONSE_FORMAT_ERROR,
                        Resources.Resource.ST_RUNTIME_CLOCK));
                    return;
                }


                // Commas become dots so that a comma before fractional seconds parses under the
                // invariant culture. Parse throws if the text is not a date.
                DateTime utcDt = DateTime.Parse(
                    result.Substring(index+1).Replace(',', '.'),
                    CultureInfo.InvariantCulture);
                // The UTC value is shifted into the device's zone and then shown in the user's
                // current culture.
                DateTime fromUtc = TimeZoneInfo.ConvertTimeFromUtc(
                    utcDt.ToUniversalTime(),
                    tzInfo);
                this._tb_datetime.Text = fromUtc.ToString(CultureInfo.CurrentCulture);
            }
        }

        /// <summary>
        /// Builds a local time from the two pickers, reads it in the zone chosen in the combo box
        /// and converts it to UTC. It writes the zone first, then the clock, and reads both back on
        /// success. Example: 08:00:00 picked in a UTC+8 zone is sent as 00:00:00 UTC on the same
        /// date.
        /// </summary>
        private void _btn_write_rtc_Click(object sender, EventArgs e)
        {
            if (APEnvironment.Engine.MessageService.Prompt(Resources.Resource.MODIFY_RUNTIME_CLOCK_MSG, PromptChoice.YESNO, PromptResult.NO) == PromptResult.NO)
            {
                return;
            }

            // This check comes after the prompt, so the user is still asked before a busy page
            // drops the request.
            if (_isStartingShellCmd) { return; }

            // local datetime
            CultureInfo culture = CultureInfo.CreateSpecificCulture("en-US");
            string strDate = this._dtPicker_date.Value.ToString("yyyy-MM-dd", culture);
            string strTime = this._dtPicker_time.Value.ToString("HH:mm:ss", culture);
            // Fixed en-US formats make the text parse the same way in every culture. The result
            // has Kind Unspecified, which ConvertTimeToUtc accepts for any zone. A Local kind
            // paired with a non-local zone would throw.
            DateTime dtLocal = DateTime.Parse($"{strDate}T{strTime}");

            // UTC is used when the selection is neither a zone config nor a TimeZoneInfo, for
            // example when nothing is selected.
            TimeZoneInfo tzinfo = TimeZoneInfo.Utc;

            if (this._cb_timezone.SelectedItem is ITimeZoneInfo tzConfig)
            {
                tzinfo = TimeZone.TimeZoneConverter.TZConvert.GetTimeZoneInfo(tzConfig.DefaultTimeZoneName);
            }
            else if (this._cb_timezone.SelectedItem is System.TimeZoneInfo tzInfo2)
            {
                tzinfo = tzInfo2;
            }

            // Throws if the picked time does not exist in that zone, such as a time skipped by a
            // daylight saving change.
            DateTime dtNow = TimeZoneInfo.ConvertTimeToUtc(dtLocal, tzinfo);

            // Kept as the parse fallback for later zone reads.
            _defaultTimezone = _cb_timezone.SelectedItem;
            // The clock is not written when the zone write fails.
            if (!WriteTimezone(_defaultTimezone)) { return; }

            string from = dtNow.ToString("s", CultureInfo.InvariantCulture);
            if (WriteRuntimeClock(from))
            {
                _btn_rtc_get_Click(sender, e);
            }
        }

        /// <summary>
        /// Puts the combo box on the helper's default zone and both pickers on the current time. It
        /// then writes that zone and the current UTC time, and reads them back on success.
        /// </summary>
        private void _btn_rtc_sync_Click(object sender, EventArgs e)
        {
            if (APEnvironment.Engine.MessageService.Prompt(Resources.Resource.MODIFY_RUNTIME_CLOCK_MSG, PromptChoice.YESNO, PromptResult.NO) == PromptResult.NO)
            {
                return;
            }

            if (_isStartingShellCmd) { return; }

            this._cb_timezone.SelectedItem = _timezoneHelper.GetDefaultTimeZone();
            this._dtPicker_date.Value = System.DateTime.Now;
            this._dtPicker_time.Value = System.DateTime.Now;

            // Taken before the zone write, so the time that write takes is not added to the clock
            // value sent.
            string strDtUtcNow = System.DateTime.UtcNow.ToString("s", CultureInfo.InvariantCulture);

            _defaultTimezone = _cb_timezone.SelectedItem;
            // Stops before any write when the helper has no default zone or that zone is not in
            // the list.
            if (_defaultTimezone == null) { return; }
            if (!WriteTimezone(_defaultTimezone)) { return; }

            if (WriteRuntimeClock(strDtUtcNow))
            {
                _btn_rtc_get_Click(sender, e);
            }
        }

        /// <summary>
        /// A failed read is ignored silently. Only a reply the helper cannot parse is reported.
        /// </summary>
        private void _btn_read_timezone_Click(object sender, EventArgs e)
        {
            string timezone;
            if (ReadTimezone(out timezone))
            {
                object resultTimezone;
                if (_timezoneHelper.TryParseResponse(timezone, _defaultTimezone, out resultTimezone))
                {
                    this._tb_timezone.Text = resultTimezone.ToString();
                }
                else
                {
                    APEnvironment.Engine.MessageService.Error(
                        string.Format(
                            Resources.Resource.SHELLCMD_RESPONSE_FORMAT_ERROR,
                            Resources.Resource.ST_TIME_ZONE));
                }
            }
        }

        private void _btn_write_timezone_Click(object sender, EventArgs e)
        {
            var result = APEnvironment.Engine.MessageService.Prompt(
                Resources.Resource.MODIFY_TIMEZONE_MSG,
                PromptChoice.YESNO,
                PromptResult.NO);
            // Any answer other than YES, including a closed dialog, cancels the write.
            if (result != PromptResult.YES)
            {
                return;
            }

            _defaultTimezone = _cb_timezone.SelectedItem;
            if (WriteTimezone(_defaultTimezone))
            {
                // Reads the zone back so the text box shows what the device now holds.
                _btn_read_timezone_Click(sender, e);
            }
        }

        /// <summary>
        /// 為了避免DateTimePicker跳得太頻繁
        /// </summary>
        private void _dtPicker_ValueChanged(object sender, EventArgs e)
        {
            // Changes raised by the timer are ignored, because it sets _isRefreshingDatetime
            // around its own updates.
            if(!_isRefreshingDatetime) 
                this._isDatetimeChanged = true;
        }

        /// <summary>
        /// Until the user edits a picker, each tick moves both pickers to the current time. The
        /// flag is raised around the change so those updates do not count as an edit.
        /// </summary>
        private void _refresh_timer_Tick(object sender, EventArgs e)
        {
            if (!_isDatetimeChanged)
            {
                _isRefreshingDatetime = true;
                this._dtPicker_date.Value = System.DateTime.Now;
                this._dtPicker_time.Value = System.DateTime.Now;
                _isRefreshingDatetime = false;
            }
        }

        /// <summary>
        /// The service's Leave handler is attached once the page loads and detached when its handle
        /// is destroyed.
        /// </summary>
        private void RuntimeClockConfigPage_Load(object sender, EventArgs e)
        {
            this.Leave += shellCmdService.OnLeave;
        }

        protected override void OnHandleDestroyed(EventArgs e)
        {
            base.OnHandleDestroyed(e);
            // Detached after the base call. Any Leave raised during base destruction still reaches
            // the service.
            this.Leave -= shellCmdService.OnLeave;
        }

        /// <summary>
        /// Hides the network group when there is no helper, when the device is not in the IP
        /// config's controller list, or when no interfaces are found. Otherwise it sets the
        /// apply-IP checkbox and adds one tab for each interface.
        /// </summary>
        private void InitializeIPSettings()
        {
            _gb_network.SuspendLayout();
            try
            {
                if (_ipSettingsHelper == null || NeedShowIPSettings() == false)
                {
                    HideIPSettingsControl();
                    return;
                }
                IPSettingsBuilder ipSettingsBuilder = new IPSettingsBuilder();
                IList<IPSetting> ipSettings = ipSettingsBuilder.GetIPSettings(_controllerSettingEditor.DeviceEditorFrame, null);
                // Only the count is checked here. The helper then merges these settings with the
                // device's before the tabs are built.
                if (ipSettings.Any() == false)
                {
                    HideIPSettingsControl();
                    return;
                }

                bool isNetworkInterfaceEnable;
                if (_ipSettingsHelper.GetNetworkInterfaceEnable(out isNetworkInterfaceEnable))
                {
                    _chkboxApplyIp.Enabled = true;
                    // The handler is detached while the initial value is set, so loading the page
                    // does not write that value back to the device.
                    _chkboxApplyIp.CheckedChanged -= OnApplyIPSettingsEnableChanged;
                    _chkboxApplyIp.Checked = isNetworkInterfaceEnable;
                    _chkboxApplyIp.CheckedChanged += OnApplyIPSettingsEnableChanged;
                }
                else
                {
                    // The checkbox panel is removed when the helper cannot read whether the
                    // interface is enabled.
                    _gb_network.Controls.Remove(_pl_applyIpSettings);
                }

                // 更新UI上Default Ethernet Interfaces資訊
                ipSettings = _ipSettingsHelper.GetIPSettings(ipSettings);
                // Each interface gets its own tab, built in the order the helper returns them.
                foreach (var ipSetting in ipSettings)
                {
                    InitializeIPPage(_ipSettingsHelper, ipSetting);
                }
            }
            finally
            {
                // Layout resumes even on the early returns.
                _gb_network.ResumeLayout();
            }
        }

        /// <summary>
        /// Writes the checkbox state to the device through the helper. The device object is fetched
        /// with true, and it is committed through SetObject when it was opened for modification,
        /// even if the helper threw.
        /// </summary>
        private void OnApplyIPSettingsEnableChanged(object sender, EventArgs e)
        {
            var chk = sender as CheckBox;
            if (chk == null) { return; }
            if (_ipSettingsHelper == null) { return; }
            IDeviceObject device = null;
            try
            {
                device = _controllerSettingEditor.DeviceEditorFrame.GetDeviceObject(true);
                _ipSettingsHelper.SetNetworkInterfaceEnable(device, _controllerSettingEditor.DeviceEditorFrame.Editor, chk.Checked);
            }
            finally
            {
                if (device != null && device.MetaObject.IsToModify)
                {
                    APEnvironment.ObjectMgr.SetObject(device.MetaObject, true, null);
                }
            }
        }

        /// <summary>
        /// Returns false when the device object is not an IDeviceObject5.
        /// </summary>
        private bool NeedShowIPSettings()
        {
            IDeviceObject5 deviceObj = GetControllerDeviceObj();
            if (deviceObj == null) { return false; }

            return IsTargetController(deviceObj.DeviceIdentificationNoSimulation);
        }

        /// <summary>
        /// Type, ID and version are matched against each configured controller using its compatible
        /// version. A missing config means no IP settings are shown.
        /// </summary>
        private bool IsTargetController(PELTELOR.ElreVia.Core.Device.IDeviceIdentification deviceId)
        {
            var config = PLCIPSettingsHelperFactory.Instance.GetPLCIPSettingsConfigData();
            if (config == null) { return false; }
            return config.ControllerList.Any(devObjInfo => Utility.IsMatchWithCompatibleVersion(deviceId.Type, deviceId.Id, deviceId.Version, devObjInfo.Type, devObjInfo.Id, devObjInfo.CompatibleVersion));
        }

        private void HideIPSettingsControl()
        {
            this._gb_network.Hide();
        }

        // 初始化ip setting配置的UI
        private void InitializeIPPage(PLCIPSettingsHelper ipSettingsHelper, IPSetting ipSetting)
        {
            // The tab is named and titled after the interface name. The tab control and panel
            // heights are reset to fit each new control, so the last tab built sets the size.
            TabPage tabPage = new TabPage();
            _tab_network.Controls.Add(tabPage);
            tabPage.Location = new Point(0, 22);
            tabPage.Name = ipSetting.InterfaceName;
            tabPage.TabIndex = 0;
            tabPage.Text = ipSetting.InterfaceName;
            tabPage.UseVisualStyleBackColor = true;
            IPParameterControl ipControl = new IPParameterControl(ipSettingsHelper, ipSetting);
            tabPage.Controls.Add(ipControl);
            ipControl.Location = new Point(0, 0);
            // Both handlers are wired here, so these events reach this page only for tabs created
            // through this method.
            ipControl.DNSEnableChanged += OnDNSEnableChanged;
            ipControl.RefreshIPSetting += OnRefreshIPSetting;
            _gb_network.AutoSize = true;
            // 20 pixels leave room for the tab headers. The panel then adds HEIGHT_PADDING below
            // them.
            _tab_network.Size = new Size(_tab_network.Width, ipControl.Height + 20);
            _pl_IpControl.Size = new Size(_tab_network.Width, _tab_network.Height + HEIGHT_PADDING);
        }

        /// <summary>
        /// When one interface changes its gateway DNS, every other tab is set to the opposite
        /// state. Example: enabling it on one interface disables it on all the others.
        /// </summary>
        private void OnDNSEnableChanged(object sender, IPSettingChangedEventArgs e)
        {
            var ipControl = sender as IPParameterControl;
            if (ipControl == null)
            {
                return;
            }
            var ipControls = GetIPControls(ipControl);
            foreach (var targetIPControl in ipControls)
            {
                targetIPControl.SetEnableGatewayDNS(!e.IPSetting.EnableGatewayDNS);
            }
        }

        /// <summary>
        /// Assumes the first control on each tab is the IP control. With a null source every tab's
        /// control is returned; otherwise the source itself is left out. Errors are logged and the
        /// list built so far is returned.
        /// </summary>
        private List<IPParameterControl> GetIPControls(IPParameterControl sourceIPParameterControl)
        {
            List<IPParameterControl> controls = new List<IPParameterControl>();
            try
            {
                if (this._tab_network.Controls == null) { return controls; }

                foreach (TabPage tabPage in this._tab_network.Controls)
                {
                    IPParameterControl temp = tabPage.Controls[0] as IPParameterControl;
                    if (sourceIPParameterControl == null || !temp.Equals(sourceIPParameterControl))
                    {
                        controls.Add(temp);
                    }
                }
            }
            catch (Exception ex)
            {
                APEnvironment.LogWrapper.Error(this.ToTypeFullName(), ex.Message, null);
            }

            return controls;
        }

        /// <summary>
        /// Returns the frame's device as IDeviceObject5, or null if it is not one.
        /// </summary>
        private IDeviceObject5 GetControllerDeviceObj()
        {
            var device = _controllerSettingEditor.DeviceEditorFrame.GetDeviceObject(false);
            APEnvironment.PSHelper.GetRootControllerGuid(device.MetaObject.ObjectGuid, device.MetaObject.ProjectHandle);
            return device as IDeviceObject5;
        }

        /// <summary>
        /// Exceptions are swallowed, so a failure partway through leaves earlier controls changed
        /// and later ones untouched.
        /// </summary>
        private void SetEnabled(bool isEnabled)
        {
            try
            {
                if (_tab_network.Controls == null) { return; }

                _chkboxApplyIp.Enabled = isEnabled;
                foreach (TabPage tabPage in this._tab_network.Controls)
                {
                    IPParameterControl temp = tabPage.Controls[0] as IPParameterControl;
                    temp.SetEnabled(isEnabled);
                }

                _pl_retainSetting.Enabled = isEnabled;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Sends the get-IP command for the interface's port and splits the reply on colons. Fewer
        /// than five fields is rejected, and an error is shown only on AX8 controllers.
        /// </summary>
        public void OnRefreshIPSetting(object sender, IPSettingChangedEventArgs e)
        {
            if (_isStartingShellCmd || e == null) { return; }
            var ipControl = sender as IPParameterControl;
            if (ipControl == null) { return; }
            var command = string.Format(
                CultureInfo.InvariantCulture,
                PLC_IP_SETTING_SHELL_CMD, 
                e.IPSetting.PortNumber);
            string result;
            int status = shellCmdService.ExecuteShellSynchronous(command, out result);
            if (status != RESULT_OK)
            {
                return;
            }

            // Fields 0–4 are hex addresses, and fields 5–7 are mode, auto DNS and gateway DNS when
            // present.
            string[] ipSettingArray = result.Split(':');
            if (ipSettingArray.Length < 5) // The function reads 5 IP Setting parameters anyway
            {
                if (IsCompatibleAX8Controller)
                {
                    APEnvironment.Engine.MessageService.Error(string.Format(Resources.Resource.SHELLCMD_RESPONSE_FORMAT_ERROR, Resources.Resource.IPSETTINGS_REFRESH_BUTTON));
                }

                return;
            }

            UpdateIpSettings(ipControl, ipSettingArray);
        }

        /// <summary>
        /// The five addresses are always applied. The three options are applied only when the reply
        /// has at least eight fields.
        /// </summary>
        private void UpdateIpSettings(IPParameterControl ipControl, string[] ipSettingArray)
        {
            uint index = 0;
            index = UpdateIpParameters(ipControl, ipSettingArray, index);

            if (ipSettingArray.Length < CMD_GETIP_DATA_LENGTH_WITH_MODE_DNS)
            {
                return;
            }

            UpdataIpOptions(ipControl, ipSettingArray, index);
        }

        /// <summary>
        /// Reads mode, auto DNS and gateway DNS from the fields starting at index. It returns the
        /// index of the last field read, not the one after it: starting at 5, it reads 5, 6 and 7
        /// and returns 7.
        /// </summary>
        private uint UpdataIpOptions(IPParameterControl ipControl, string[] ipSettingArray, uint index)
        {
            int temp;
            if (Int32.TryParse(ipSettingArray[index++], out temp))
            {
                // Numbers with no matching IPSettingMode value are ignored.
                var mode = (IPSettingMode)Enum.ToObject(typeof(IPSettingMode), temp);
                if (Enum.IsDefined(typeof(IPSettingMode), mode))
                {
                    ipControl.SetIPMode(mode);
                }
            }

            if (Int32.TryParse(ipSettingArray[index++], out temp))
            {
                // Any nonzero number means true.
                ipControl.SetAutoDNS(Convert.ToBoolean(temp));
            }

            if (Int32.TryParse(ipSettingArray[index], out temp))
            {
                ipControl.SetEnableGatewayDNS(Convert.ToBoolean(temp));
            }

            return index;
        }

        /// <summary>
        /// Reads five address fields in order (IP, mask, gateway, preferred DNS, alternate DNS) and
        /// returns the next index, 5 when starting at 0. A field that fails to parse leaves that
        /// value unchanged.
        /// </summary>
        private uint UpdateIpParameters(IPParameterControl ipControl, string[] ipSettingArray, uint index)
        {
            byte[] ipAddressBuffer;
            if (ParseAddress(ipSettingArray[index++], out ipAddressBuffer))
            {
                ipControl.SetIPAddress(ipAddressBuffer);
            }

            if (ParseAddress(ipSettingArray[index++], out ipAddressBuffer))
            {
                ipControl.SetSubnetMask(ipAddressBuffer);
            }

            if (ParseAddress(ipSettingArray[index++], out ipAddressBuffer))
            {
                ipControl.SetDefaultGateway(ipAddressBuffer);
            }

            if (ParseAddress(ipSettingArray[index++], out ipAddressBuffer))
            {
                ipControl.SetPreferredDNS(ipAddressBuffer);
            }

            if (ParseAddress(ipSettingArray[index++], out ipAddressBuffer))
            {
                ipControl.SetAlternateDNS(ipAddressBuffer);
            }

            return index;
        }

        /// <summary>
        /// Parses hex text as a long. IPAddress takes its low byte first, so "0100007F" becomes
        /// 127.0.0.1. Non-hex text, values above 32 bits and negative values all fail, with bytes
        /// set to null.
        /// </summary>
        protected bool ParseAddress(string address, out byte[] bytes)
        {
            try
            {
                long ipAddressValue;

                if (Int64.TryParse(address, NumberStyles.HexNumber, null, out ipAddressValue))
                {
                    bytes = new IPAddress(ipAddressValue).GetAddressBytes();
                    return true;
                }
            }
            catch (Exception ex)
            {
                String.Format("PLC IP Setting address '{0}': {1}", address, ex.ToString());
            }

            bytes = null;
            return false;
        }

        private void InitRetainSize()
        {
            // The host is sized to fit inside the retain size group's 120-pixel maximum height.
            // Dispose removes and disposes these hosts.
            var host = new ControlLib.CustomizedElementHost.CustomizedElementHost();
            host.Size = new System.Drawing.Size(480, 100);
            host.MaximumSize = new System.Drawing.Size(480, 100);
            host.Location = new Point(24, 30);
            host.Dock = DockStyle.Top;
            host.Child = new RetainSizeView(_controllerSettingEditor.DeviceEditorFrame, shellCmdService);

            this._eh_RetainSize.Controls.Add(host);
            this._eh_RetainSize.Visible = true;
            // The retain size view is locked while an application is logged in and unlocked after
            // logout.
            APEnvironment.OnlineMgr.AfterApplicationLogin += OnLogIn;
            APEnvironment.OnlineMgr.AfterApplicationLogout += OnLogOut;
        }

        /// <summary>
        /// Only checks that the parameter exists. Its value is not read.
        /// </summary>
        private bool HaveRetainSize(IDeviceObject device)
        {
            if (device.DeviceParameterSet.GetParameter(RETAIN_SIZE_PARAM_ID) == null)
            {
                return false;
            }

            return true;
        }

        private void OnParameterChanged(object sender, ParameterChangedEventArgs e)
        {
            // The change is ignored when this page is the sender's active control, which means the
            // edit came from this page's own checkbox.
            if ((sender as UserControl).ActiveControl == this)
            {
                return;
            }

            long id = e.Parameter.Id;
            bool applyIpSettingValue = false;
            // bool.TryParse ignores letter case, and any other text leaves the checkbox alone.
            // Setting Checked raises CheckedChanged, which writes the value back through the
            // helper.
            if (id.Equals(SystemSettingsConfigPage.APPLY_IP_SETTING_PARAM_ID)
                && bool.TryParse(e.Parameter.Value, out applyIpSettingValue))
            {
                _chkboxApplyIp.Checked = applyIpSettingValue;
            }
        }

        /// <summary>
        /// Disables the retain size group for as long as an application is logged in.
        /// </summary>
        private void OnLogIn(object sender, OnlineEventArgs e)
        {
            _eh_RetainSize.Enabled = false;
        }

        /// <summary>
        /// Re-enables the retain size group after logout.
        /// </summary>
        private void OnLogOut(object sender, OnlineEventArgs e)
        {
            _eh_RetainSize.Enabled = true;
        }

        /// <summary>
        /// GetOnlineHelpUrl uses the first entry.
        /// </summary>
        public IEnumerable<string> GetOnlineHelpUrls()
        {
            return new List<string>() 
            { 
                "BribeLor-AX.chm::/system_settings.htm",
                "BribeLor-AX.chm::/system_settings.htm"
            };
        }

        /// <summary>
        /// No keyword, so help is found by URL only.
        /// </summary>
        public string GetOnlineHelpKeyword()
        {
            return null;
        }

        public string GetOnlineHelpUrl()
        {
            return GetOnlineHelpUrls().FirstOrDefault();
        }

        /// <summary>
        /// Passing null returns the IP control from every tab, and each one syncs its settings to
        /// its adapter.
        /// </summary>
        public void Save()
        {
            var ipControls = GetIPControls(null);
            foreach (IPParameterControl ipc in ipControls)
            {
                ipc.SyncEthernetAdapterIPSettings();
            }
        }
    }
}
