using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Execution;

namespace PELTELOR.ElreVia.TMBase
{
    /// <summary>
    /// Represents the configuration of a message handler test action for the "login" operation.
    /// </summary>
    internal class LoginModel : MessageHandlerModel
    {
        //query for online change
        /// <summary>
        /// Name of the question for online change.
        /// </summary>
        public const string CFG_QUERY_ONLINECHANGE = "QueryOnlineChange";
        //query before download
        /// <summary>
        /// Name of the question before the download.
        /// </summary>
        public const string CFG_QUERY_DOWNLOAD = "QueryDownload";
        //existing unknown application on the PLC (label 'Behaviour for unknown applications')
        /// <summary>
        /// Name of the question on existing unknown applications on the PLC.
        /// </summary>
        public const string CFG_QUERY_UNKNOWNAPPS = "UnknownApps";
        //query for initialization of new persistent Gvl variables
        /// <summary>
        /// Name of the question on initialization of variables in the persistent GVL.
        /// </summary>
        public const string CFG_QUERY_INITPERSISTENTGVL = "QueryInitPersGvl";
        //query if the PLC is in run and the projecthas a new/unknown application entry to the prject
        /// <summary>
        /// Name of the question for UnknownAppInRun.
        /// </summary>
        public const string CFG_QUERY_UNKNOWNAPPINRUN = "QueryUnknownAppInRun";
        //query if the device location has changed
        /// <summary>
        /// Name of the question for changed device location.
        /// </summary>
        public const string CFG_QUERY_LOCATIONCHANGED = "QueryLocationChanged";


        /// <summary>
        /// Control label 'update boot application'
        /// </summary>
        public const string CFG_UPDATE_BOOT_APP = "UpdateBootApp";

        //userdata
        /// <summary>
        /// Name of the user name for login.
        /// </summary>
        public const string CFG_LOGIN_USERNAME = "LoginUsername";
        /// <summary>
        /// Name of the password for login.
        /// </summary>
        public const string CFG_LOGIN_PASSWORD = "LoginPassword";

        /// <summary>
        /// Load the values from a test configuration into this model.
        /// </summary>
        /// <param name="data"></param>
        public override void Load(ITestDataAccess data)
        {
            base.Load(data);

            // Each answer defaults to "Unexpected" when absent, except the location question,
            // which defaults to "Ignore" here although the field initializer uses "Unexpected".
            _stQueryOnlineChange = data.ReadString(CFG_QUERY_ONLINECHANGE, "Unexpected");
            _stQueryDownload = data.ReadString(CFG_QUERY_DOWNLOAD, "Unexpected");
            _stQueryUnknownApps = data.ReadString(CFG_QUERY_UNKNOWNAPPS, "Unexpected");
            _stQueryInitPersistentGvl = data.ReadString(CFG_QUERY_INITPERSISTENTGVL, "Unexpected");
            _stQueryUnknownAppInRun = data.ReadString(CFG_QUERY_UNKNOWNAPPINRUN, "Unexpected");
            _stQueryLocationChanged = data.ReadString(CFG_QUERY_LOCATIONCHANGED, "Ignore");
            // A null default keeps "no boot application answer" distinct from an empty answer.
            _stUpdateBootApp = data.ReadString(CFG_UPDATE_BOOT_APP, null);

            // Credentials default to null when absent; Save treats null and empty user names
            // alike.
            UserName = data.ReadString(CFG_LOGIN_USERNAME, null);
            PassWord = data.ReadString(CFG_LOGIN_PASSWORD, null);
        }
        /// <summary>
        /// Write the configuration data stored within the model to a test configuration.
        /// </summary>
        /// <param name="data"></param>
        public override void Save(ITestDataAccess data)
        {
            base.Save(data);

            data.UpdateString(CFG_QUERY_ONLINECHANGE, _stQueryOnlineChange);
            data.UpdateString(CFG_QUERY_DOWNLOAD, _stQueryDownload);
            data.UpdateString(CFG_QUERY_UNKNOWNAPPS, _stQueryUnknownApps);
            data.UpdateString(CFG_QUERY_INITPERSISTENTGVL, _stQueryInitPersistentGvl);
            data.UpdateString(CFG_QUERY_UNKNOWNAPPINRUN, _stQueryUnknownAppInRun);
            data.UpdateString(CFG_QUERY_LOCATIONCHANGED, _stQueryLocationChanged);

            // write settings only when necessary
            if (IsUpdateBootAppNecessary)
                data.UpdateString(CFG_UPDATE_BOOT_APP, _stUpdateBootApp);
            else
                data.Remove(CFG_UPDATE_BOOT_APP);

            // Without a user name the password entry is dropped too, so a password is never stored
            // on its own.
            if (string.IsNullOrEmpty(UserName))
            {
                data.Remove(CFG_LOGIN_USERNAME);
                data.Remove(CFG_LOGIN_PASSWORD);
            }
            else
            {
                data.UpdateString(CFG_LOGIN_USERNAME, UserName);
                // The password is written as given, possibly null, whenever a user name exists.
                data.UpdateString(CFG_LOGIN_PASSWORD, PassWord);
            }
        }

        /// <summary>
        /// Get or set the action to take when asked if an
        /// online change shall be performed.
        /// </summary>
        public string QueryOnlineChange
        {
            get => _stQueryOnlineChange;
            set => _stQueryOnlineChange = value;
        }
        string _stQueryOnlineChange = "Unexpected";



        /// <summary>
        /// Get or set the action to take when asked if the
        /// application shall be downloaded.
        /// </summary>
        public string QueryDownload
        {
            get => _stQueryDownload;
            set => _stQueryDownload = value;
        }
        string _stQueryDownload = "Unexpected";



        /// <summary>
        /// Get or set the action to take when asked if the
        /// unknown applications shall be removed.
        /// </summary>
        public string QueryUnknownApps
        {
            get => _stQueryUnknownApps;
            set => _stQueryUnknownApps = value;
        }
        string _stQueryUnknownApps = "Unexpected";



        /// <summary>
        /// Get or set the action to take when asked if the
        /// new variables of the persistent GVL should be initialized.
        /// </summary>
        public string QueryInitPersistentGvl
        {
            get => _stQueryInitPersistentGvl;
            set => _stQueryInitPersistentGvl = value;
        }
        string _stQueryInitPersistentGvl = "Unexpected";



        /// <summary>
        /// Get or set the action to take when asked if an 
        /// unknown application in the project shall be added
        /// when the PLC is in RUN state.
        /// </summary>
        public string QueryUnknownAppInRun
        {
            get => _stQueryUnknownAppInRun;
            set => _stQueryUnknownAppInRun = value;
        }
        string _stQueryUnknownAppInRun = "Unexpected";


        /// <summary>
        /// Get or set the action to take when asked if the
        /// device location has changed.
        /// </summary>
        public string QueryLocationChanged
        {
            get => _stQueryLocationChanged;
            set => _stQueryLocationChanged = value;
        }
        /// <summary>
        /// Note that Load replaces this initial value with "Ignore" when the entry is missing.
        /// </summary>
        string _stQueryLocationChanged = "Unexpected";






        /// <summary>
        /// Password for entering to a protected device.
        /// </summary>
        public string PassWord
        {
            get => _stPassWord;
            set => _stPassWord = value;
        }
        private string _stPassWord = null;
        /// <summary>
        /// User name for entering to a protected device.
        /// </summary>
        public string UserName
        {
            get => _stUserName;
            set => _stUserName = value;
        }
        private string _stUserName = null;

        /// <summary>
        /// Get or set the action to take when asked if the boot
        /// application should be updated.
        /// </summary>
        public string UpdateBootApp
        {
            get => _stUpdateBootApp;
            set => _stUpdateBootApp = value;
        }
        string _stUpdateBootApp = null;

        /// <summary>
        /// true, if an answer to the online change question is configured
        /// and the boot application setting has to be stored.
        /// </summary>
        public bool IsUpdateBootAppNecessary => (_stQueryOnlineChange.Equals(Strings.DLG_LOGIN_OPTION_UNEXPECTED) ? false : true);


        /// <summary>
        /// Convert a string to a prompt result.
        /// Used to map configuration values to a result.
        /// </summary>
        /// <param name="stQuery">The string representation of the answer.</param>
        /// <param name="stConfigEntryName">The name of the configuration value where the string comes from.</param>
        /// <returns></returns>
        public PromptResult ParsePromptResult(string stQuery, string stConfigEntryName)
        {
            // Matching is exact and case sensitive; "Ok" is accepted here while OnlineChangeModel
            // expects "OK".
            switch (stQuery)
            {
                // "All", "None" and "Ok" all map to OK, so the original choice cannot be recovered
                // from the result.
                case "All":
                    return PromptResult.OK;
                case "None":
                    return PromptResult.OK;
                case "Cancel":
                    return PromptResult.Cancel;
                case "No":
                    return PromptResult.No;
                case "Ok":
                    return PromptResult.OK;
                // "Unexpected" maps to Abort, meaning the question is not expected to appear.
                case "Unexpected":
                    return PromptResult.Abort;
                case "Yes":
                    return PromptResult.Yes;
                case "Ignore":
                    return PromptResult.Ignore;
                default:
                    // Any other value, including null, raises a configuration error naming the
                    // entry it came from.
                    throw new MissingTestActionConfigurationEntryException(string.Format("Invalid value '{0}' for configuration value", stQuery), "", stConfigEntryName, "ElreVia.Base");
            }
        }
    }
}
