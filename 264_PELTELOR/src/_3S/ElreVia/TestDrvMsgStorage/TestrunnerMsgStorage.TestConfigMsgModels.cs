/*
 * Holds the settings of the StoreMsgs action and a message paired with the name of its category.
 * StoreMsgsModel reads six string settings from an ITestDataAccess and can write them back under
 * the same keys. One Load overload resolves placeholders against the test case input arguments and
 * is the one the runner calls at execution time. MessageWithCategory wraps an IMessage with a
 * category text, so messages taken from several categories can be reported together.
 */
using System;

using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.Core.Messages;
using APEnvironment = PELTELOR.ElreVia.TestDrvLogMsgStorage.APEnvironment;

namespace PELTELOR.ElreVia.TestDrvMsgStorage
{
    /// <summary>
    /// Keeps the six StoreMsgs settings in memory. A missing entry loads as an empty string, and an
    /// empty string is what the runner treats as "no filter".
    /// </summary>
    class StoreMsgsModel
    {
        private string _stCategory;
        private string _stBackend;
        private string _stBackendOptions;
        private string _stSeverity;
        private string _stMsgKey;
        private string _stMsgFilter;

        /// <summary>
        /// Load and Save use the same key strings, so a saved model loads back unchanged. The
        /// stored key texts must stay as written, because existing configurations were saved under
        /// them.
        /// </summary>
        private const string CFG_STORE_CATEGORY = "Category";
        private const string CFG_STORE_BACKEND = "Backend";
        private const string CFG_STORE_BACKEND_OPT = "Backed_Options";
        private const string CFG_STORE_SEVERITY = "Severity";
        private const string CFG_STORE_MSG_KEY = "MessageKey";
        private const string CFG_STORE_MSG_FILTER = "MessageFilter";
        /// <summary>
        /// Reads the raw settings with no placeholder substitution, so every missing entry becomes
        /// "". An empty Backend appends a notice to _stConfigurationErrors and does not stop the
        /// loading.
        /// </summary>
        public void Load(ITestDataAccess data)
        {
            _stCategory = data.ReadString(CFG_STORE_CATEGORY, "");
            _stBackend = data.ReadString(CFG_STORE_BACKEND, "");
            if (_stBackend.Equals(String.Empty))
            {
                _stConfigurationErrors += "Missing configuration for backend.";
            }
            _stBackendOptions = data.ReadString(CFG_STORE_BACKEND_OPT, "");
            _stSeverity = data.ReadString(CFG_STORE_SEVERITY, "");
            _stMsgKey = data.ReadString(CFG_STORE_MSG_KEY, "");
            _stMsgFilter = data.ReadString(CFG_STORE_MSG_FILTER, "");
        }

        /// <summary>
        /// Only ever appended to, never reset. Each load with an empty backend adds the same text
        /// again.
        /// </summary>
        private string _stConfigurationErrors = "";

        /// <summary>
        /// Works like the other overload, but each value first goes through
        /// ArgumentsHelper.SubstitutePlaceHolders with the input arguments and its own key. The
        /// backend check runs on the substituted value, so a placeholder that resolves to "" also
        /// counts as a missing backend.
        /// </summary>
        public void Load(ITestDataAccess data, ITestCaseInputArguments inputArgs)
        {
            _stCategory = APEnvironment.ArgumentsHelper.SubstitutePlaceHolders(data.ReadString(CFG_STORE_CATEGORY, ""), inputArgs, CFG_STORE_CATEGORY);
            _stBackend = APEnvironment.ArgumentsHelper.SubstitutePlaceHolders(data.ReadString(CFG_STORE_BACKEND, ""), inputArgs, CFG_STORE_BACKEND);
            if (_stBackend.Equals(String.Empty))
            {
                _stConfigurationErrors += "Missing configuration for backend.";
            }
            _stBackendOptions = APEnvironment.ArgumentsHelper.SubstitutePlaceHolders(data.ReadString(CFG_STORE_BACKEND_OPT, ""), inputArgs, CFG_STORE_BACKEND_OPT);
            _stSeverity = APEnvironment.ArgumentsHelper.SubstitutePlaceHolders(data.ReadString(CFG_STORE_SEVERITY, ""), inputArgs, CFG_STORE_SEVERITY);
            _stMsgKey = APEnvironment.ArgumentsHelper.SubstitutePlaceHolders(data.ReadString(CFG_STORE_MSG_KEY, ""), inputArgs, CFG_STORE_MSG_KEY);
            _stMsgFilter = APEnvironment.ArgumentsHelper.SubstitutePlaceHolders(data.ReadString(CFG_STORE_MSG_FILTER, ""), inputArgs, CFG_STORE_MSG_FILTER);
        }

        /// <summary>
        /// Writes back the current property values, which may have been changed through the
        /// setters.
        /// </summary>
        public void Save(ITestDataAccess data)
        {
            data.UpdateString(CFG_STORE_CATEGORY, _stCategory);
            data.UpdateString(CFG_STORE_BACKEND, _stBackend);
            data.UpdateString(CFG_STORE_BACKEND_OPT, _stBackendOptions);
            data.UpdateString(CFG_STORE_SEVERITY, _stSeverity);
            data.UpdateString(CFG_STORE_MSG_KEY, _stMsgKey);
            data.UpdateString(CFG_STORE_MSG_FILTER, _stMsgFilter);
        }

        public string Category
        {
            get { return _stCategory; }
            set { _stCategory = value; }
        }
        public string Backend
        {
            get { return _stBackend; }
            set { _stBackend = value; }
        }
        public string BackendOptions
        {
            get { return _stBackendOptions; }
            set { _stBackendOptions = value; }
        }
        public string Severity
        {
            get { return _stSeverity; }
            set { _stSeverity = value; }
        }
        public string MessageKey
        {
            get { return _stMsgKey; }
            set { _stMsgKey = value; }
        }
        public string MessageFilter
        {
            get { return _stMsgFilter; }
            set { _stMsgFilter = value; }
        }
    }
    /// <summary>
    /// An immutable pair built by the runner for each stored message, so report output can show the
    /// category each message came from.
    /// </summary>
    class MessageWithCategory : IMessageWithCategory
    {
        IMessage _message;
        string _stCategory;
        public MessageWithCategory(IMessage msg, string stCategory)
        {
            _message = msg;
            _stCategory = stCategory;
        }
        public IMessage Message 
        {
            get { return _message; }
        }

        public string Category
        {
            get { return _stCategory; }
        }
    }

}
