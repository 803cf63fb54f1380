/*
 * Checks each application download to a controller and asks the user to confirm when the
 * controller talks over the TCP/IP driver and its configured IP settings are not all equal to the
 * address used online. If the user does not choose OK, the download is cancelled. Initialize hooks
 * login-service and command-manager events. During a compound login the active application's
 * BeforeApplicationDownload is watched. While the online configuration mode command runs, newly
 * added objects are inspected so the hidden config-mode application's download can be watched too.
 * The download handler detaches itself before checking, and the on/off switch is read once from
 * the registry and cached.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Online.EventArgsImpl;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.OnlineCommands;
using PelreLin.FenlaRex.AXDeviceConfig.Resources;
using PelreLin.FenlaRex.Core.Utilities;
using Microsoft.Win32;
using System;
using System.Linq;
using static PelreLin.FenlaRex.AXDeviceConfig.DeviceMgrHelper;

namespace PelreLin.FenlaRex.AXDeviceConfig
{
    /// <summary>
    /// Used through the shared Instance; Initialize adds its handlers with plain += and never
    /// removes them, so each call adds another set.
    /// </summary>
    class CommunicationLostChecker
    {
        /// <summary>
        /// Passed as the key in the prompt's extra arguments, together with an empty argument
        /// array.
        /// </summary>
        private const string STORE_RESULT_KEY = "PelreLin.FenlaRex.AXDeviceConfig.CommunicationLostHandler";
        private const string DIA_AX_REGISTRY_KEY = @"SOFTWARE\Delta Industrial Automation\DIADesigner-AX";
        private const string ENABLE_COMM_LOST_CHECKER_KEY = "EnableCommunicationLostChecker";
        /// <summary>
        /// The registry string must parse to exactly this number for the check to run.
        /// </summary>
        private const int ENABLE_COMM_LOST_CHECKER_VALUE = 1024;
        //the device setting driver guid for TCP/IP
        private static Guid TCP_DRIVER_GUID = new Guid("{1a8061b1-cbef-4374-910e-34758a8b914c}");
        //the login serivce guid 
        private static Guid LOGIN_SERVICE = new Guid("{560CFF22-3AAB-4707-853D-91B6D702C666}");
        /// <summary>
        /// OnObjectAdded needs an object whose name contains this text and whose type name equals
        /// HIDDEN_APPLICATION_OBJECT_NAME.
        /// </summary>
        private const string HIDDEN_ONLINE_CONFIG_APPLICATION = "HiddenOnlineConfigModeApp";
        private const string HIDDEN_APPLICATION_OBJECT_NAME = "HiddenApplicationObject";
        //the "Online->Configuration mode" command guid  
        private static Guid ONLINE_CONFIG_MODE_CMD = new Guid("{e4e9aa66-6467-45be-a112-9086f990f4bc}");

        private static CommunicationLostChecker _instance;

        /// <summary>
        /// Null until CheckerEnabled is first read; after that it holds the cached registry result
        /// or a value given through the setter.
        /// </summary>
        private bool? _checkerEnabled;
        /// <summary>
        /// The service fields can be set through the protected properties; while null, each
        /// property resolves its service from the environment.
        /// </summary>
        private IMessageServiceWithKeys _messageService;
        private IProjectStructureHelper _psHelper;
        private IOnlineManager14 _onlineMgr;
        private PELTELOR.ElreVia.OnlineCommands.ILoginService3 _loginSvc;
        private PELTELOR.ElreVia.Core.ICommandManager12 _commandManager;
        private IObjectManager _objectMgr;

        /// <summary>
        /// Creates the instance on first access and returns the same one afterwards.
        /// </summary>
        public static CommunicationLostChecker Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new CommunicationLostChecker();
                }

                return _instance;
            }
        }

        /// <summary>
        /// Login events cover ordinary downloads, and command events cover the configuration-mode
        /// path; Finished and Aborted share one handler so the download hook is removed either way.
        /// </summary>
        public void Initialize()
        {
            this.LoginSvc.CompoundLoginStarted += OnCompoundLoginStarted;
            this.LoginSvc.CompoundLoginFinished += OnCompoundLoginDone;
            this.LoginSvc.CompoundLoginAborted += OnCompoundLoginDone;
            this.CommandManager.CommandExecuting += OnCmdExecuting;
            this.CommandManager.CommandExecuted += OnCmdExecuted;
        }

        /// <summary>
        /// Stops watching new objects once the configuration mode command finishes, so
        /// OnObjectAdded only runs while that command executes.
        /// </summary>
        private void OnCmdExecuted(object sender, CommandExecutedEventArgs e)
        {
            if (e.CommandGuid != ONLINE_CONFIG_MODE_CMD)
            {
                return;
            }

            UnsubscribeObjectManagerEvents();
        }

        /// <summary>
        /// Subscribes before the command runs so that the hidden application created during its
        /// execution is seen by OnObjectAdded.
        /// </summary>
        private void OnCmdExecuting(object sender, CommandExecutingEventArgs e)
        {
            if (e.CommandGuid != ONLINE_CONFIG_MODE_CMD)
            {
                return;
            }

            SubscribeObjectManagerEvents();
        }

        /// <summary>
        /// Guid.Empty makes UnsubscribeAppEvents use the primary project's active application.
        /// </summary>
        private void OnCompoundLoginDone(object sender, LoginServiceEventArgs e)
        {
            UnsubscribeAppEvents(Guid.Empty);
        }

        private void OnCompoundLoginStarted(object sender, LoginServiceEventArgs e)
        {
            SubscribeAppEvents();
        }

        /// <summary>
        /// Detaches itself first, so one subscription checks one download. The download then goes
        /// ahead when the checker is disabled, when no communication loss is expected, or when the
        /// user confirms; otherwise it is cancelled with an exception carrying the cancelled
        /// message.
        /// </summary>
        private void OnBeforeAppDownload(object sender, OnlineCancelEventArgs e)
        {
            UnsubscribeAppEvents(e.ObjectGuid);

            if (!this.CheckerEnabled)
            {
                return;
            }

            string msg;
            if (!CouldLostCommunication(e.ObjectGuid, out msg))
            {
                return;
            }

            // True means the user chose OK and accepted the risk.
            if (PromptCommunicationLost(msg))
            {
                return;
            }
            e.Cancel(new CommunicationSettingException(Resource.INFO_DOWNLOAD_CANCELLED));
        }

        /// <summary>
        /// All three conditions must hold: the stub has a type, the type name matches exactly, and
        /// the object name contains the hidden config-mode application name.
        /// </summary>
        private void OnObjectAdded(object sender, ObjectEventArgs e)
        {
            var hiddenOnlineConfigAppStub = this.ObjectMgr.GetMetaObjectStub(e.ProjectHandle, e.ObjectGuid);
            if ((hiddenOnlineConfigAppStub.ObjectType != null) &&
                (hiddenOnlineConfigAppStub.ObjectType.Name.Equals(HIDDEN_APPLICATION_OBJECT_NAME)) &&
                (hiddenOnlineConfigAppStub.Name.Contains(HIDDEN_ONLINE_CONFIG_APPLICATION)))
            {
                SubscribeAppEvents(e.ObjectGuid);
            }
        }

        /// <summary>
        /// Removing before adding keeps repeated calls from attaching the handler twice.
        /// </summary>
        private void SubscribeObjectManagerEvents()
        {
            this.ObjectMgr.ObjectAdded -= OnObjectAdded;
            this.ObjectMgr.ObjectAdded += OnObjectAdded;
        }

        private void UnsubscribeObjectManagerEvents()
        {
            this.ObjectMgr.ObjectAdded -= OnObjectAdded;
        }

        /// <summary>
        /// Watches the application with the given guid; an empty guid falls back to the active
        /// application inside GetOnlineApplication.
        /// </summary>
        private void SubscribeAppEvents(Guid appGuid)
        {
            var online_app = this.GetOnlineApplication(appGuid);
            if (online_app == null)
            {
                return;
            }

            online_app.BeforeApplicationDownload -= OnBeforeAppDownload;
            online_app.BeforeApplicationDownload += OnBeforeAppDownload;
        }

        /// <summary>
        /// A null literal cannot convert to Guid, so this calls the IDeviceObject overload, which
        /// passes Guid.Empty on and so gets the primary project's active application.
        /// </summary>
        private void SubscribeAppEvents()
        {
            var online_app = this.GetOnlineApplication(null);
            if (online_app == null)
            {
                return;
            }
            online_app.BeforeApplicationDownload -= OnBeforeAppDownload;
            online_app.BeforeApplicationDownload += OnBeforeAppDownload;
        }

        /// <summary>
        /// Both branches end at the active application for Guid.Empty, because the null path also
        /// calls GetOnlineApplication(Guid.Empty).
        /// </summary>
        private void UnsubscribeAppEvents(Guid appGuid)
        {
            IOnlineApplication22 online_app = null;
            if(appGuid == Guid.Empty)
            {
                online_app = this.GetOnlineApplication(null);
            }
            else
            {
                online_app = this.GetOnlineApplication(appGuid);
            }
            
            if (online_app == null)
            {
                return;
            }

            online_app.BeforeApplicationDownload -= OnBeforeAppDownload;
        }

        /// <summary>
        /// The prompt defaults to Cancel, so only an explicit OK returns true and lets the download
        /// proceed.
        /// </summary>
        private bool PromptCommunicationLost(string msg)
        {
            string id = string.Empty;
            var result = SystemInstances.MessageService.Prompt(
                msg,
                PromptChoice.OKCancel,
                PromptResult.Cancel,
                id,
                new object[] { CommunicationLostChecker.STORE_RESULT_KEY, new object[0] });

            if (result == PromptResult.OK)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// True only when the settings exist, a gateway can be read, and that gateway's driver guid
        /// equals TCP_DRIVER_GUID.
        /// </summary>
        private bool IsTcpIpDriver(ICommunicationSettings commSettingsObj)
        {
            if (commSettingsObj == null)
            {
                return false;
            }

            IGateway gw = null;
            if (!commSettingsObj.GetGateway(out gw))
            {
                return false;
            }

            return gw.DriverGuid == CommunicationLostChecker.TCP_DRIVER_GUID;
        }

        /// <summary>
        /// Returns false at the first failed step: no root controller, no settings, a driver other
        /// than TCP/IP, no IP entries, or no online address. It also returns false when every IP
        /// entry equals the online address. Otherwise msg is set and the result is true. Example:
        /// entries A and B with online address A gives true with the potential-loss message.
        /// </summary>
        private bool CouldLostCommunication(Guid objectGuid, out string msg)
        {
            msg = string.Empty;
            var rootObj = this.PSHelper.GetRootController(objectGuid, -1).As<IDeviceObject4>();
            if (rootObj == null)
            {
                return false;
            }

            var commSettingsFactory = new CommunicationSettingsFactory();
            var commSetting = commSettingsFactory.Create(rootObj);
            if (commSetting == null)
            {
                return false;
            }

            if (!IsTcpIpDriver(commSetting))
            {
                return false;
            }

            var ips = commSetting.GetIpSettings();
            if (!ips.Any())
            {
                return false;
            }

            IDeviceAddress onlineDeviceAddr;
            if (!commSetting.GetOnlineDeviceAddress(out onlineDeviceAddr))
            {
                return false;
            }

            // If every configured address equals the current online address, the download keeps
            // the connection.
            if (ips.All(ip => ip.Value.Equals(onlineDeviceAddr)))
            {
                return false;
            }

            // With several entries only some may differ from the online address, so the softer
            // "potential" message is used; a single differing entry gets the definite message.
            if (ips.Count > 1)
            {
                msg = Resource.PROMPT_POTENTIAL_COMMUNICATION_LOST;
            }
            else
            {
                msg = Resource.PROMPT_COMMUNICATION_LOST;
            }

            return true;
        }

        /// <summary>
        /// Virtual and settable, so the registry lookup can be replaced; the getter reads the
        /// registry only while no value is cached.
        /// </summary>
        protected virtual bool CheckerEnabled
        {
            get
            {
                if (!_checkerEnabled.HasValue)
                {
                    _checkerEnabled = CommunicationLostCheckerEnabled();
                }

                return _checkerEnabled.Value;
            }
            set { _checkerEnabled = value; }
        }

        /// <summary>
        /// True only when the key exists, the value is stored as a string, and that string converts
        /// to ENABLE_COMM_LOST_CHECKER_VALUE; a non-string value makes "as string" yield null and
        /// gives false.
        /// </summary>
        private bool CommunicationLostCheckerEnabled()
        {
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(DIA_AX_REGISTRY_KEY))
            {
                if (key == null)
                {
                    return false;
                }

                string diaAxKey = key.GetValue(ENABLE_COMM_LOST_CHECKER_KEY) as string;

                if (diaAxKey == null)
                {
                    return false;
                }

                // Convert.ToInt32 throws on text such as "abc" or a number beyond Int32 range; any
                // exception counts as disabled.
                try
                {
                    return Convert.ToInt32(diaAxKey) == ENABLE_COMM_LOST_CHECKER_VALUE;
                }
                catch
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Walks the connectors, takes each host device's IoApplication guid, and stops at the
        /// first non-empty one; with no such host the result is Guid.Empty.
        /// </summary>
        protected virtual Guid GetAppGuid(IDeviceObject deviceObj)
        {
            Guid appGuid = Guid.Empty;
            foreach (var connector in deviceObj.Connectors)
            {
                IConnector3 connector3 = connector.As<IConnector3>();
                if (connector3 == null)
                {
                    continue;
                }
                IDeviceObject2 deviceObj2 = connector3.GetHost().As<IDeviceObject2>();
                if (deviceObj2 == null)
                {
                    continue;
                }

                appGuid = deviceObj2.DriverInfo.As<IDriverInfo2>().IoApplication;
                if (appGuid != Guid.Empty)
                {
                    break;
                }
            }

            return appGuid;
        }

        /// <summary>
        /// A null device maps to the primary project's active application.
        /// </summary>
        protected virtual IOnlineApplication22 GetOnlineApplication(IDeviceObject deviceObject)
        {
            if (deviceObject == null)
            {
                return GetOnlineApplication(Guid.Empty);
            }

            var appGuid = GetAppGuid(deviceObject);

            return GetOnlineApplication(appGuid);
        }

        /// <summary>
        /// The "as" cast yields null when the returned application does not implement
        /// IOnlineApplication22, and the subscribe methods then do nothing.
        /// </summary>
        protected virtual IOnlineApplication22 GetOnlineApplication(Guid appGuid)
        {
            if (appGuid == Guid.Empty)
            {
                appGuid = SystemInstances.Engine.Projects.PrimaryProject.ActiveApplication;
            }

            return this.OnlineMgr.GetApplication(appGuid) as IOnlineApplication22;
        }

        protected IMessageServiceWithKeys MessageService
        {
            get
            {
                if (_messageService == null)
                {
                    _messageService = SystemInstances.MessageService;
                }
                return _messageService;
            }
            set { _messageService = value; }
        }

        /// <summary>
        /// Not cached: each read without an injected value asks APEnvironment again; OnlineMgr
        /// behaves the same way.
        /// </summary>
        protected IProjectStructureHelper PSHelper
        {
            get
            {
                if (_psHelper != null)
                {
                    return _psHelper;
                }

                return APEnvironment.PSHelper;
            }
            set { _psHelper = value; }
        }



        protected IOnlineManager14 OnlineMgr
        {
            get
            {
                if (_onlineMgr != null)
                {
                    return _onlineMgr;
                }

                return APEnvironment.OnlineMgr;
            }
            set { _onlineMgr = value; }
        }

        /// <summary>
        /// Created once through the component manager with LOGIN_SERVICE and then reused.
        /// </summary>
        protected ILoginService3 LoginSvc
        {
            get
            {
                if (_loginSvc == null)
                {
                    _loginSvc = ComponentManager.Singleton.
                        CreateInstance<ILoginService3>(CommunicationLostChecker.LOGIN_SERVICE);
                }

                return _loginSvc;
            }
            set { _loginSvc = value; }
        }

        /// <summary>
        /// The "as" cast leaves the field null when the engine's manager is not ICommandManager12,
        /// so the next read tries again.
        /// </summary>
        protected virtual ICommandManager12 CommandManager
        {
            get
            {
                if (_commandManager == null)
                {
                    _commandManager = SystemInstances.Engine.CommandManager as ICommandManager12;
                }
                return _commandManager;
            }
            set { _commandManager = value; }
        }

        protected virtual IObjectManager ObjectMgr
        {
            get
            {
                if (_objectMgr == null)
                {
                    _objectMgr = SystemInstances.ObjectMgr;
                }
                return _objectMgr;
            }
            set { _objectMgr = value; }
        }

    }
}
