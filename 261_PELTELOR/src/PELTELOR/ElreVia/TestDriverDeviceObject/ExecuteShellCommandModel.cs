/*
 * Holds the settings of a test action that sends a shell command to a device: device name,
 * command, timeout, expected result, one of three result modes, and an output variable. It loads
 * them from test data and saves them back under the same keys. The three mode flags behave like a
 * radio group when changed through their setters: turning one on turns the other two off.
 */
using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager;


namespace PELTELOR.ElreVia.TestDriverDeviceObject
{
    /// <summary>
    /// Model to support execution of shell commands.
    /// </summary>
    public class ExecuteShellCommandModel : AbstractModel
    {
        /// <summary>
        /// Used as the timeout text when the stored data has no Timeout entry. The timeout is kept
        /// as a string and is not parsed here.
        /// </summary>
        private const string DEFAULT_TIMEOUT = "500";

        public const string DEVICE_NAME = "DeviceName";
        public const string SHELL_COMMAND = "ShellCommand";
        public const string TIMEOUT = "Timeout";
        /// <summary>
        /// The key text is "ExpectedResult", even though the constant's name is spelled
        /// differently; stored data depends on the key text.
        /// </summary>
        public const string EXPEXTED_RESULT = "ExpectedResult";
        public const string IGNORE_RESULT = "IgnoreResult";
        public const string STRING_COMPARE = "StringCompare";
        public const string REGEX_COMPARE = "RegexCompare";
        public const string OUTPUT_VAR = "OutputVar";

        private string _stDeviceName;
        private string _stCommand;
        private string _stTimeout;
        private string _stExpectedResult;
        private bool _bIgnoreResult;
        private bool _bStringCompare;
        private bool _bRegexCompare;
        private string _stOutputVar;

        // properties //////////////////////////////////////////////////
        public string stDeviceName
        {
            get { return _stDeviceName; }
            set 
            { 
                _stDeviceName = value;
                NotifyPropertyChanged("stDeviceName");
            }
        }

        /// <summary>
        /// The command-string which will be transmitted to the target device.
        /// </summary>
        public string stCommand
        {
            get { return _stCommand; }
            set 
            {
                _stCommand = value;
                NotifyPropertyChanged("stCommand");
            }
        }

        /// <summary>
        /// The expected result string transmitted by the target device.
        /// Will be ignored if "Ignore" checkbox is checked.
        /// </summary>
        public string stExpectedResult
        {
            get { return _stExpectedResult; }
            set 
            { 
                _stExpectedResult = value;
                NotifyPropertyChanged("stExpectedResult");
            }
        }

        /// <summary>
        /// How long the client waits for a result
        /// </summary>
        public string stTimeout
        {
            get { return _stTimeout; }
            set 
            {
                _stTimeout = value;
                NotifyPropertyChanged("stTimeout");
            }
        }

        /// <summary>
        /// Don't compare the shell-command result with the expected result,
        /// return ok in any case. The result will be stored in the output variable, if an output
        /// variable was given in the test action arguments tab.
        /// </summary>
        public bool bIgnoreResult
        {
            get { return _bIgnoreResult; }
            set 
            { 
                _bIgnoreResult = value;
                // Turning this off leaves the other two flags unchanged, so all three can end up
                // false.
                if (value)
                {
                    _bStringCompare = false;
                    _bRegexCompare = false;
                }
                NotifyPropertyChanged("bIgnoreResult");
            }
        }

        public bool bStringCompare
        {
            get { return _bStringCompare; }
            set 
            { 
                _bStringCompare = value;
                if (value)
                {
                    _bIgnoreResult = false;
                    _bRegexCompare = false;
                }
                NotifyPropertyChanged("bStringCompare");
            }
        }

        public bool bRegexCompare
        {
            get { return _bRegexCompare; }
            set 
            {
                _bRegexCompare = value;
                if (value)
                {
                    _bIgnoreResult = false;
                    _bStringCompare = false;
                }
                NotifyPropertyChanged("bRegexCompare");
            }
        }

        public string stOutputVar
        {
            get { return _stOutputVar; }
            set 
            { 
                _stOutputVar = value;
                NotifyPropertyChanged("stOutputVar");
            }
        }

        // functions /////////////////////////////////////////////////////
        public void Load(ITestDataAccess data, ITestCaseInputArguments inputArgs)
        {
            // Fields are assigned directly, so no notifications are raised and the setters' mutual
            // clearing does not apply; stored flags are taken as they are. The four strings are
            // read through ReadStringSubstituted with the input arguments.
            _stDeviceName = ReadStringSubstituted(data, DEVICE_NAME, "", inputArgs);
            _stCommand = ReadStringSubstituted(data, SHELL_COMMAND, "", inputArgs);
            _stTimeout = ReadStringSubstituted(data, TIMEOUT, DEFAULT_TIMEOUT, inputArgs);
            _stExpectedResult = ReadStringSubstituted(data, EXPEXTED_RESULT, "", inputArgs);
            // With no stored entries, ignore mode is on and both compare modes are off.
            _bIgnoreResult = data.ReadBool(IGNORE_RESULT, true);
            _bStringCompare = data.ReadBool(STRING_COMPARE, false);
            _bRegexCompare = data.ReadBool(REGEX_COMPARE, false);
            // The output variable name is read as plain text, without the input arguments.
            _stOutputVar = data.ReadString(OUTPUT_VAR, "");
        }

        /// <summary>
        /// Writes the fields unchanged, under the same keys Load reads, so a Save followed by a
        /// Load restores the same values.
        /// </summary>
        public void Save(ITestDataAccess data)
        {
            data.UpdateString(DEVICE_NAME, _stDeviceName);
            data.UpdateString(SHELL_COMMAND, _stCommand);
            data.UpdateString(TIMEOUT, _stTimeout);
            data.UpdateString(EXPEXTED_RESULT, _stExpectedResult);
            data.UpdateBool(IGNORE_RESULT, _bIgnoreResult);
            data.UpdateBool(STRING_COMPARE, _bStringCompare);
            data.UpdateBool(REGEX_COMPARE, _bRegexCompare);
            data.UpdateString(OUTPUT_VAR, _stOutputVar);
        }
    }
}
