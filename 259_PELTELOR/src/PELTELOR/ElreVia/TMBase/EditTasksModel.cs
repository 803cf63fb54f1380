/*
 * Holds the settings of a task-editing test action as pairs of flags and texts: each enable switch
 * for priority, interval, watchdog, adding a POU and removing a POU sits beside the string values
 * it governs. Load and Save name no setting; both walk the public properties by reflection and use
 * each property name as the configuration key, so renaming a property changes which stored entry
 * it reads and writes. Every setter raises a change notification, and string setters turn null
 * into an empty string.
 */
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Execution;

namespace PELTELOR.ElreVia.TMBase
{
	/// <summary>
	/// Represents the configuration of an "EditTasks" test action.
	/// </summary>
	internal class EditTasksModel : AbstractPropertyChangedModel
	{
        /// <summary>
        /// Load the values from a test configuration into this model.
        /// </summary>
        /// <param name="data"></param>
        /// <param name="inputArgs"></param>
        internal void Load(ITestDataAccess data, ITestCaseInputArguments inputArgs)
		{
			// Type.GetProperties returns the public properties, including inherited ones, in no
			// guaranteed order; order does not matter here because each key is read on its own.
			foreach (System.Reflection.PropertyInfo pInfo in this.GetType().GetProperties())
			{
				// Keys absent from the data are skipped, so the property keeps its current value,
				// which for a fresh model is the field default of an empty string or false.
				if (data.Exists(pInfo.Name))
				{
					if (pInfo.PropertyType == typeof(string))
					{
						// String values go through placeholder substitution with the test case's
						// input arguments; SetValue calls the property setter, so each loaded
						// property raises its change notification.
						pInfo.SetValue(this, TMBaseHelper.ReadStringAndSubstituePlaceholders(data, pInfo.Name, "", inputArgs), null);
					}
					else
					{
						// Every non-string property is taken to be bool; a property of any other
						// type would fit neither this read nor the cast in Save.
						pInfo.SetValue(this, data.ReadBool(pInfo.Name), null);
					}					
				}
			}
		}

        /// <summary>
        /// Write the configuration data stored within the model to a test configuration.
        /// </summary>
        /// <param name="data"></param>
        internal virtual void Save(ITestDataAccess data)
		{
			// Unlike Load, Save writes every property whether or not the key existed before, so
			// the first save adds all entries.
			foreach (System.Reflection.PropertyInfo pInfo in this.GetType().GetProperties())
			{
				if (pInfo.PropertyType == typeof(string))
				{
					data.UpdateString(pInfo.Name, (string)pInfo.GetValue(this, null));
				}
				else
				{
					data.UpdateBool(pInfo.Name, (bool)pInfo.GetValue(this, null));
				}
			}
		}

	    private string _stTask = "";
	    public string Task
	    {
	        get => _stTask;
	        set
	        {
	            // Null is stored as an empty string, so Save never hands null to UpdateString for
	            // this or any other string property of this model.
	            _stTask = value ?? "";
	            NotifyPropertyChanged(nameof(Task));
	        }
	    }

	    private bool _bPriorityEnabled = false;
	    public bool PriorityEnabled
	    {
	        get => _bPriorityEnabled;
	        set
	        {
	            _bPriorityEnabled = value;
	            NotifyPropertyChanged(nameof(PriorityEnabled));
	        }
	    }

	    private string _stPriority = "";
		public string Priority
		{
			get => _stPriority;
			set
			{
				_stPriority = value ?? "";
				NotifyPropertyChanged(nameof(Priority));
			}
		}


        private bool _bIntervalEnabled = false;
        public bool IntervalEnabled
		{
			get => _bIntervalEnabled;
			set
			{
				_bIntervalEnabled = value;
				NotifyPropertyChanged(nameof(IntervalEnabled));
			}
		}

	    /// <summary>
	    /// Interval and watchdog times, units and the sensitivity are kept as text; no parsing or
	    /// range check happens in this model.
	    /// </summary>
	    private string _stIntervalTime = "";
	    public string IntervalTime
	    {
	        get => _stIntervalTime;
	        set
	        {
	            _stIntervalTime = value ?? "";
	            NotifyPropertyChanged(nameof(IntervalTime));
	        }
	    }

	    private string _stIntervalUnit = "";
	    public string IntervalUnit
	    {
	        get => _stIntervalUnit;
	        set
	        {
	            _stIntervalUnit = value ?? "";
	            NotifyPropertyChanged(nameof(IntervalUnit));
	        }
	    }


	    private bool _bWatchdogEnabled = false;
	    public bool WatchdogEnabled
	    {
	        get => _bWatchdogEnabled;
	        set
	        {
	            _bWatchdogEnabled = value;
	            NotifyPropertyChanged(nameof(WatchdogEnabled));
	        }
	    }


	    private bool _bWatchdogEnableState = false;
	    public bool WatchdogEnableState
	    {
	        get => _bWatchdogEnableState;
	        set
	        {
	            _bWatchdogEnableState = value;
	            NotifyPropertyChanged(nameof(WatchdogEnableState));
	        }
	    }

	    private string _stWatchdogTime = "";
	    public string WatchdogTime
	    {
	        get => _stWatchdogTime;
	        set
	        {
	            _stWatchdogTime = value ?? "";
	            NotifyPropertyChanged(nameof(WatchdogTime));
	        }
	    }

	    private string _stWatchdogUnit = "";
	    public string WatchdogUnit
	    {
	        get => _stWatchdogUnit;
	        set
	        {
	            _stWatchdogUnit = value ?? "";
	            NotifyPropertyChanged(nameof(WatchdogUnit));
	        }
	    }

	    private string _stWatchdogSensitivity = "";
	    public string WatchdogSensitivity
	    {
	        get => _stWatchdogSensitivity;
	        set
	        {
	            _stWatchdogSensitivity = value ?? "";
	            NotifyPropertyChanged(nameof(WatchdogSensitivity));
	        }
	    }


	    private bool _bAddPouEnabled = false;
	    public bool AddPouEnabled
	    {
	        get => _bAddPouEnabled;
	        set
	        {
	            _bAddPouEnabled = value;
	            NotifyPropertyChanged(nameof(AddPouEnabled));
	        }
	    }

	    private string _stAddPouName = "";
	    public string AddPouName
	    {
	        get => _stAddPouName;
	        set
	        {
	            _stAddPouName = value ?? "";
	            NotifyPropertyChanged(nameof(AddPouName));
	        }
	    }

	    private bool _bRemovePouEnabled = false;
	    public bool RemovePouEnabled
	    {
	        get => _bRemovePouEnabled;
	        set
	        {
	            _bRemovePouEnabled = value;
	            NotifyPropertyChanged(nameof(RemovePouEnabled));
	        }
	    }

	    private string _stRemovePouName = "";
	    public string RemovePouName
	    {
	        get => _stRemovePouName;
	        set
	        {
	            _stRemovePouName = value ?? "";
	            NotifyPropertyChanged(nameof(RemovePouName));
	        }
	    }
    }
}
