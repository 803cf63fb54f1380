using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Execution;

namespace PELTELOR.ElreVia.TMBase
{
    /// <summary>
    /// Represents the configuration of a "online change" message handler test action.
    /// </summary>
    internal class OnlineChangeModel
    {
        /// <summary>
        /// Name of the configuration value of the answer to "location changed".
        /// </summary>
        public const string CFG_QUERY_LOCATIONCHANGED = "QueryLocationChanged";
        /// <summary>
        /// Name of the configuration value of the answer to "compile error".
        /// </summary>
        public const string CFG_QUERY_COMPILEERRORS = "QueryCompileErrors";
        /// <summary>
        /// Name of the configuration value of the answer to "project unchanged".
        /// </summary>
        public const string CFG_QUERY_NOTCHANGED = "QueryNotChanged";

        /// <summary>
        /// Load the values from a test configuration into this model.
        /// </summary>
        /// <param name="data"></param>
        public void Load(ITestDataAccess data)
        {
            // All three answers default to "Unexpected", which StringToResult does not accept;
            // reading the AsResult properties on a fresh configuration therefore throws.
            _stQueryLocationChanged = data.ReadString(CFG_QUERY_LOCATIONCHANGED, "Unexpected");
            _stQueryCompileErrors = data.ReadString(CFG_QUERY_COMPILEERRORS, "Unexpected");
            _stQueryNotChanged = data.ReadString(CFG_QUERY_NOTCHANGED, "Unexpected");
        }
        /// <summary>
        /// Store the values within this model to the configuration data in the test case.
        /// </summary>
        /// <param name="data"></param>
        public void Save(ITestDataAccess data)
        {
            data.UpdateString(CFG_QUERY_LOCATIONCHANGED, _stQueryLocationChanged);
            data.UpdateString(CFG_QUERY_COMPILEERRORS, _stQueryCompileErrors);
            data.UpdateString(CFG_QUERY_NOTCHANGED, _stQueryNotChanged);
        }

        /// <summary>
        /// Get or set the action to take when asked if the
        /// device location has changed.
        /// </summary>
        public string QueryLocationChanged
        {
            get => _stQueryLocationChanged;
            set => _stQueryLocationChanged = value;
        }
        private string _stQueryLocationChanged;

        /// <summary>
        /// Get the answer to the question if the device 
        /// location has changed as a <see cref="PromptResult"/>
        /// </summary>
        public PromptResult QueryLocationChangedAsResult => StringToResult(_stQueryLocationChanged, CFG_QUERY_LOCATIONCHANGED);



        /// <summary>
        /// Get or set the action to take when asked if there
        /// are compile errors.
        /// </summary>
        public string QueryCompileErrors
        {
            get => _stQueryCompileErrors;
            set => _stQueryCompileErrors = value;
        }
        private string _stQueryCompileErrors;

        /// <summary>
        /// Get the answer to the question if there are compile 
        /// errors as a <see cref="PromptResult"/>.
        /// </summary>
        public PromptResult QueryCompileErrorsAsResult => StringToResult(_stQueryCompileErrors, CFG_QUERY_COMPILEERRORS);



        /// <summary>
        /// Get or set the action to take when asked if the
        /// complete project is unchanged.
        /// </summary>
        public string QueryNotChanged
        {
            get => _stQueryNotChanged;
            set => _stQueryNotChanged = value;
        }
        private string _stQueryNotChanged;

        /// <summary>
        /// Get the answer to the question if the project is 
        /// complete unchanged as a <see cref="PromptResult"/>.
        /// </summary>
        public PromptResult QueryNotChangedAsResult => StringToResult(_stQueryNotChanged, CFG_QUERY_NOTCHANGED);


        /// <summary>
        /// Convert a result string from configuration to a <see cref="PromptResult"/> value.
        /// </summary>
        /// <param name="stResult"></param>
        /// <param name="stConfigEntry"></param>
        /// <returns></returns>
        private PromptResult StringToResult(string stResult, string stConfigEntry)
        {
            // Exact, case sensitive match on PromptResult member names; "Ok" or "Unexpected" are
            // rejected.
            switch (stResult)
            {
                case "Abort": return PromptResult.Abort;
                case "Cancel": return PromptResult.Cancel;
                case "Ignore": return PromptResult.Ignore;
                case "No": return PromptResult.No;
                case "OK": return PromptResult.OK;
                case "Retry": return PromptResult.Retry;
                case "Yes": return PromptResult.Yes;
                default:
                    // A null value also reaches this branch and produces a message with empty
                    // quotes.
                    throw new TestActionConfigurationEntryException("Invalid config entry \"" + stResult + "\" can't be converted to PromptResult.", stConfigEntry);
            }
        }
    }
}
