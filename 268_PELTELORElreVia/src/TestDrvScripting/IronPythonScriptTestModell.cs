/*
 * Holds the IronPython script settings for a configuration view: each setter stores its field and
 * raises a change notification under its key constant, and the same constants name the entries in
 * ITestDataAccess. Load fills the fields directly, while Save and SaveConfiguration each write a
 * different subset of them, so both are needed to persist everything. Some setters also keep the
 * flags consistent with each other.
 */
namespace PELTELOR.ElreVia.TestDrvScripting
{
    using PELTELOR.ElreVia.TestManager;
    using PELTELOR.ElreVia.TestManager.Execution;
 
    /// <summary>
    /// This class represents the settings needed for an IronPython script
    /// file and dispatches and consumes them to / retrieves them from ITestDataAccess
    /// offered by the test framework.
    /// Implements the PropertyChangeNotification pattern to notify views of changes.
    /// </summary>
    internal class IronPythonScriptTestModell : AbstractPropertyChangeModel
    {
        public const string COMMAND = "Command";
        private string _stCommand;

	    /// <summary>
	    /// PythonPath has no field of its own; it is an alternate key that Load reads only when
	    /// ImportPath is absent.
	    /// </summary>
	    public const string PYTHON_PATH = "PythonPath";

        public const string SHOW_TABS = "ShowTabs";
	    private bool _bShowTabs;


	    public const string LOAD_SCRIPTDRIVERS = "LoadScriptDrivers";
	    private bool _bLoadScriptDrivers;

	    public const string IMPLICIT_IMPORT = "ImplicitImport";
	    private bool _bImplicitImport;

	    public const string ALLOW_CLR_MODULE = "AllowClrModule";
	    /// <summary>
	    /// AllowClrModule defaults to true, both here and in Load, unlike the other flags, which
	    /// default to false.
	    /// </summary>
	    private bool _bAllowClrModule = true;

	    public const string PRIVATE_BINDING = "PrivateBinding";
	    private bool _bPrivateBinding;

	    public const string IMPORT_PATH = "ImportPath";
	    private string _stImportPath;

        public const string ALLOW_USER_INPUT = "AllowUserInput";
        private bool _bAllowUserInput;

        public const string EXECUTE_IN_TM_THREAD = "ExecuteInTMThread";
        private bool _bExecuteInTMThread;

		#region Properties
        public string Command
        {
            get { return _stCommand; }
            set
            {
                _stCommand = value;
                NotifyPropertyChanged(COMMAND);
            }
        }

        public bool ShowTabs
        {
            get { return _bShowTabs; }
			set
			{
				_bShowTabs = value;
				NotifyPropertyChanged(SHOW_TABS);
			}
        }

        public bool LoadScriptDrivers
		{
			get { return _bLoadScriptDrivers; }
			set
			{
				// The equality check ends the back-and-forth with ImplicitImport, since each
				// setter can set the other.
				if (value != _bLoadScriptDrivers)
				{
					_bLoadScriptDrivers = value;
					NotifyPropertyChanged(LOAD_SCRIPTDRIVERS);

					// This keeps the rule that setters never leave ImplicitImport true while
					// LoadScriptDrivers is false.
					if (!_bLoadScriptDrivers){
						ImplicitImport = false;}
				}
			}
		}

        public bool ImplicitImport
        {
            get { return _bImplicitImport; }
			set
			{
				if (value != _bImplicitImport)
				{
					_bImplicitImport = value;
					NotifyPropertyChanged(IMPLICIT_IMPORT);

					// This enforces the same rule from the other side: with both flags false,
					// setting ImplicitImport to true raises ImplicitImport and then
					// LoadScriptDrivers.
					if (_bImplicitImport){
						LoadScriptDrivers = true;}
				}
			}
        }

        public bool AllowClrModule
        {
            get { return _bAllowClrModule; }
			set
			{
				_bAllowClrModule = value;
				NotifyPropertyChanged(ALLOW_CLR_MODULE);
			}
        }

        public bool PrivateBinding
        {
            get { return _bPrivateBinding; }
			set
			{
				_bPrivateBinding = value;
				NotifyPropertyChanged(PRIVATE_BINDING);
			}
        }

        public bool AllowUserInput
        {
            get { return _bAllowUserInput; }
			set
			{
				_bAllowUserInput = value;
				NotifyPropertyChanged(ALLOW_USER_INPUT);
			}
        }

        public string ImportPath
        {
            get { return _stImportPath; }
            set
            {
                _stImportPath = value;
                NotifyPropertyChanged(IMPORT_PATH);
            }
        }

		public bool ExecuteInTMThread
		{
			get { return _bExecuteInTMThread; }
			set
			{
				if (value != _bExecuteInTMThread)
				{
					_bExecuteInTMThread = value;
					NotifyPropertyChanged(EXECUTE_IN_TM_THREAD);

					// Each of the five flags is cleared through its setter, so each one raises its
					// own notification. Setting this flag back to false restores none of them.
					if (_bExecuteInTMThread)
					{
						LoadScriptDrivers = false;
						ImplicitImport = false;
						PrivateBinding = false;
						AllowClrModule = false;
						AllowUserInput = false;
					}
				}
			}
		}
		#endregion

		#region Methods

		public void Load (ITestDataAccess data, ITestCaseInputArguments inputArgs)
        {
			// The fields are assigned directly, so no notifications are raised and the flag
			// coupling is skipped. A stored ImplicitImport true with LoadScriptDrivers false is
			// kept exactly as read.
			_stCommand = data.ReadString(COMMAND, "");
	        // If the data has an ImportPath entry, that value is read; otherwise PythonPath is
	        // read, and the default is "".
	        _stImportPath = ReadStringSubstituted(data, data.Exists(IMPORT_PATH) ? IMPORT_PATH : PYTHON_PATH, "", inputArgs);
	        _bShowTabs = data.ReadBool (SHOW_TABS, false);

	        _bAllowClrModule = data.ReadBool(ALLOW_CLR_MODULE, true);
	        _bLoadScriptDrivers = data.ReadBool(LOAD_SCRIPTDRIVERS, false);
	        _bImplicitImport = data.ReadBool(IMPLICIT_IMPORT, false);
	        _bPrivateBinding = data.ReadBool(PRIVATE_BINDING, false);
	        _bAllowUserInput = data.ReadBool(ALLOW_USER_INPUT, false);
			_bExecuteInTMThread = data.ReadBool(EXECUTE_IN_TM_THREAD, false);
        }

        /// <summary>
        /// Only Command and ShowTabs are written here; the import path and the remaining flags are
        /// written by SaveConfiguration.
        /// </summary>
        public void Save (ITestDataAccess data)
        {
			data.UpdateString(COMMAND, _stCommand);
            data.UpdateBool (SHOW_TABS, _bShowTabs);
        }

        public void SaveConfiguration (ITestDataAccess data)
        {
			data.UpdateString(IMPORT_PATH, _stImportPath);
			// Removing PythonPath after ImportPath is written means a later Load reads ImportPath.
			if (data.Exists(PYTHON_PATH))
			{
				data.Remove(PYTHON_PATH);
			}

	        data.UpdateBool(ALLOW_CLR_MODULE, _bAllowClrModule);
	        data.UpdateBool(LOAD_SCRIPTDRIVERS, _bLoadScriptDrivers);
	        data.UpdateBool(IMPLICIT_IMPORT, _bImplicitImport);
	        data.UpdateBool(PRIVATE_BINDING, _bPrivateBinding);

	        // AllowUserInput is stored only when it is true, and a false value removes the entry.
	        // A later Load then falls back to its default of false.
	        if (_bAllowUserInput)
	        {
		        data.UpdateBool(ALLOW_USER_INPUT, true);
	        }
	        else
	        {
		        data.Remove(ALLOW_USER_INPUT);
	        }

			// ExecuteInTMThread follows the same pattern: it is written only when true and removed
			// otherwise.
			if (_bExecuteInTMThread)
			{
				data.UpdateBool(EXECUTE_IN_TM_THREAD, true);
			}
			else
			{
				data.Remove(EXECUTE_IN_TM_THREAD);
			}
        }
        #endregion
    }

}
