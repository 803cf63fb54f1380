/*
 * Backs one device's resource-monitor view. The device keeps its full variable list, a filtered
 * copy of it for display, and a CPU alarm threshold that is saved per device GUID. Each filter
 * property setter reruns the whole filter chain, which rebuilds the filtered list from the full
 * list. Double-clicking a variable finds its project object and opens its default editor at the
 * variable's position. The alarm value is checked against Constants both when it is saved and when
 * it is validated for the UI.
 */
using PELTELOR.ElreVia.Core; // (this build: the frame's views are extension members there)
using PelreLin.FenlaRex.ControlLib;
using RALLAVIK.CommonUtilities; // (this build: ObservableCollectionAdv is declared there, in 042)
using GalaSoft.MvvmLight;
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Variables;
using System.Windows.Threading;

namespace PelreLin.FenlaRex.ResourceMonitor
{
    /// <summary>
    /// View model for one controller device; DeviceGuid is the key used for its stored alarm value.
    /// </summary>
    class DeviceItem : ValidatableViewModelBase
    {
        private string _deviceName;

        private string _cpuAverageUsage;

        private string _alarmCpuUsage;

        private MemoryNameTypes _selectedArea;

        private VariableStatus _selectedStatus;

        private string _searchText;

        private bool _isOnlyShowUserVariable;

        private bool _isLoggedIn;

        private bool _isSimulationMode;

        /// <summary>
        /// Applications of this device that the user can select between.
        /// </summary>
        public ObservableCollectionAdv<ApplicationItem> MultiApplicationList { get; set; } = new ObservableCollectionAdv<ApplicationItem>();

        /// <summary>
        /// Unfiltered source list; DoFilter always rebuilds SpecificVariableItemList from this, so
        /// it must be filled before filtering.
        /// </summary>
        public List<VariableItem> AllVariableItemList { get; set; } = new List<VariableItem>();

        /// <summary>
        /// Filtered result that DoFilter clears and refills on every run.
        /// </summary>
        public ObservableCollectionAdv<VariableItem> SpecificVariableItemList { get; set; } = new ObservableCollectionAdv<VariableItem>();

        /// <summary>
        /// Upper-case substrings of a variable's scope that mark CodeData variables as system data
        /// rather than user variables.
        /// </summary>
        private readonly string[] _systemDataSigName = { "IMPLICIT", "IOCONFIG_GLOBALS", "__SYMBOLS", "__SYMBOLCONFIGCHANGEDETECTION", "GVL_FOR_CAM" };

        internal DeviceItem(string name, Guid guid)
        {
            DeviceName = name;
            // DeviceGuid must be set before AlarmCpuUsage, because that setter and the
            // stored-value lookup are both keyed by it.
            DeviceGuid = guid;
            // Each of these filter setters runs DoFilter, which has no effect while
            // AllVariableItemList is still empty.
            SelectedArea = MemoryNameTypes.All;
            SelectedStatus = VariableStatus.All;
            IsOnlyShowUserVariable = true;
            // Uses the stored alarm value for this device if there is one, otherwise "80";
            // assigning it through the setter also writes a valid value back to the store.
            AlarmCpuUsage = ProjectControllerOptionsHelper.AlarmValueDic.ContainsKey(DeviceGuid) ? ProjectControllerOptionsHelper.AlarmValueDic[DeviceGuid] : Constants.DEFAULT_ALARM_CPU_USAGE;
        }

        public string DeviceName
        {
            get { return _deviceName; }
            set
            {
                _deviceName = value;
                RaisePropertyChanged(nameof(DeviceName));
            }
        }

        public Guid DeviceGuid { get; set; }

        public string CpuAverageUsage
        {
            get { return _cpuAverageUsage; }
            set
            {
                _cpuAverageUsage = value;
                RaisePropertyChanged(nameof(CpuAverageUsage));
            }
        }

        public string AlarmCpuUsage
        {
            get { return _alarmCpuUsage; }
            set
            {
                // Only values that parse to 1 to 99 are stored, so the last valid threshold stays
                // saved while the user types something invalid.
                if (IsValidAlarmValueToSave(value))
                {
                    ProjectControllerOptionsHelper.AlarmValueDic[DeviceGuid] = value;
                }

                // The field is updated even for invalid input, so the UI keeps what was typed and
                // can show the validation message for it.
                Set(ref _alarmCpuUsage, value, false, nameof(AlarmCpuUsage));
            }
        }

        /// <summary>
        /// Validation hook for AlarmCpuUsage: an empty string means valid, anything else is the
        /// message to show; for example "80" passes, while "0", "100" and "abc" all get the range
        /// message.
        /// </summary>
        [PropertyValidate(nameof(AlarmCpuUsage))]
        public string ValidateAlarmCpuUsage(string newValue)
        {
            if (string.IsNullOrEmpty(newValue))
            {
                // Null or empty input gets its own message, separate from the range message.
                return ControlLib.Resources.VALUE_SHOULD_NOT_BE_EMPTY;
            }

            int result;
            if (!int.TryParse(newValue, out result))
            {
                return Resources.Resource.VALID_RANGE;
            }

            if (result < Constants.MIN_ALARM_CPU_USAGE ||
                result > Constants.MAX_ALARM_CPU_USAGE)
            {
                return Resources.Resource.VALID_RANGE;
            }

            return string.Empty;
        }

        /// <summary>
        /// Same 1 to 99 rule as the validator, but it gives a yes or no answer for whether the
        /// value may be stored.
        /// </summary>
        private bool IsValidAlarmValueToSave(string value)
        {
            int result;
            return int.TryParse(value, out result)
                && result >= Constants.MIN_ALARM_CPU_USAGE
                && result <= Constants.MAX_ALARM_CPU_USAGE;
        }

        public MemoryNameTypes SelectedArea
        {
            get { return _selectedArea; }
            set
            {
                _selectedArea = value;
                // Filtering runs before the change notification, so listeners see the list already
                // updated.
                DoFilter();
                RaisePropertyChanged(nameof(SelectedArea));
            }
        }

        public VariableStatus SelectedStatus
        {
            get { return _selectedStatus; }
            set
            {
                _selectedStatus = value;
                DoFilter();
                RaisePropertyChanged(nameof(SelectedStatus));
            }
        }

        public string SearchText
        {
            get { return _searchText; }
            set
            {
                _searchText = value;
                // Each change to the search text refilters straight away.
                DoFilter();
            }
        }

        public bool IsOnlyShowUserVariable
        {
            get { return _isOnlyShowUserVariable; }
            set
            {
                _isOnlyShowUserVariable = value;
                DoFilter();
                RaisePropertyChanged(nameof(IsOnlyShowUserVariable));
            }
        }

        public bool IsLoggedIn
        {
            get { return _isLoggedIn; }
            set
            {
                _isLoggedIn = value;
                RaisePropertyChanged(nameof(IsLoggedIn));
            }
        }

        public bool IsSimulationMode
        {
            get { return _isSimulationMode; }
            set
            {
                _isSimulationMode = value;
                RaisePropertyChanged(nameof(IsSimulationMode));
            }
        }

        /// <summary>
        /// Order matters: the memory-area step clears the list and refills it from
        /// AllVariableItemList, and the later steps only remove items from what remains.
        /// </summary>
        public void DoFilter()
        {
            FilterVariableByMemoryArea();
            FilterVariableByStatus();
            FilterVariableBySearchText();
            FilterVariableByUserDefined();
            RaisePropertyChanged(nameof(SpecificVariableItemList));
        }

        private void FilterVariableByMemoryArea()
        {
            // Starts again from scratch, so earlier filter results never carry over.
            SpecificVariableItemList.Clear();
            if (SelectedArea == MemoryNameTypes.All)
            {
                AllVariableItemList.ForEach(v => {
                    SpecificVariableItemList.Add(v);
                });
                return;
            }
            AllVariableItemList.ForEach(v => {
                if (v.MemoryName == SelectedArea)
                {
                    SpecificVariableItemList.Add(v);
                }
            });
        }

        private void FilterVariableByStatus()
        {
            if (SelectedStatus != VariableStatus.All)
            {
                var removeList = new List<VariableItem>();
                // ToList takes a snapshot, so removing items does not change the collection while
                // it is being enumerated.
                SpecificVariableItemList.ToList().ForEach(v => {
                    if (v.Status != SelectedStatus)
                    {
                        removeList.Add(v);
                    }
                });

                removeList.ForEach(v => {
                    SpecificVariableItemList.Remove(v);
                });
            }
        }

        private void FilterVariableBySearchText()
        {
            if (!string.IsNullOrEmpty(SearchText))
            {
                var removeList = new List<VariableItem>();
                SpecificVariableItemList.ToList().ForEach(v => {
                    // Keeps an item if the search text is found in its address range, scope or
                    // name; string.Contains is ordinal and case-sensitive, so "abc" does not match
                    // "ABC".
                    if (!v.AddressRange.Contains(SearchText) && !v.Scope.Contains(SearchText) && !v.Name.Contains(SearchText))
                    {
                        removeList.Add(v);
                    }
                });

                removeList.ForEach(v => {
                    SpecificVariableItemList.Remove(v);
                });
            }
        }

        /// <summary>
        /// When enabled, removes every variable that IsUserDefinedVariable rejects.
        /// </summary>
        private void FilterVariableByUserDefined()
        {
            if (IsOnlyShowUserVariable)
            {
                var removeList = new List<VariableItem>();
                SpecificVariableItemList.ToList().ForEach(v => {
                    if (!IsUserDefinedVariable(v))
                    {
                        removeList.Add(v);
                    }
                });

                removeList.ForEach(v => {
                    SpecificVariableItemList.Remove(v);
                });
            }
        }

        /// <summary>
        /// A variable whose object cannot be found in the primary project is never treated as
        /// user-defined.
        /// </summary>
        private bool IsUserDefinedVariable(VariableItem v)
        {
            var metaObject = GetVariableMetaObject(v);
            if (metaObject == null)
            {
                return false;
            }

            // For CodeData, a variable is user-defined only if its object is not a device object,
            // it has no "hide" attribute, and its upper-cased scope contains none of the system
            // names.
            if (v.MemoryName == MemoryNameTypes.CodeData)
            {
                return APEnvironment.DeviceObjectHelper.GetDeviceObject(metaObject.ObjectGuid) == null &&
                    v.VarModel.Variable.HasAttribute("hide") == false &&
                    IsSystemDataVariable(v.Scope.ToUpper(System.Globalization.CultureInfo.InvariantCulture)) == false;
            }

            // A hidden Persistent variable counts as system data unless it also has "map_to".
            if (v.MemoryName == MemoryNameTypes.Persistent
                && v.VarModel.Variable.HasAttribute("hide")
                && v.VarModel.Variable.HasAttribute("map_to") == false)
            {
                return false;
            }


            // For inputs and outputs, the signature name is the scope text after the first "."; if
            // there is no ".", IndexOf returns -1 and the whole scope is used.
            if (v.MemoryName == MemoryNameTypes.I || v.MemoryName == MemoryNameTypes.Q)
            {
                int index = v.Scope.IndexOf(".", StringComparison.InvariantCulture);
                var signatureName = v.Scope.Substring(index + 1);

                // Example: scope "App.IOCONFIG_GLOBALS_MAPPING" with name "map_in" gives "MAP_IN",
                // which is treated as a mapping variable and so is not user-defined.
                return IsMappingVariable(signatureName, v.Name.ToUpper(System.Globalization.CultureInfo.InvariantCulture)) == false;
            }

            // Any other memory area, with a found object, counts as user-defined.
            return true;
        }

        /// <summary>
        /// Returns true as soon as the scope contains any one of the system names; the caller
        /// passes the scope already upper-cased.
        /// </summary>
        private bool IsSystemDataVariable(string scopeName)
        {
            foreach (var n in _systemDataSigName)
            {
                if (scopeName.Contains(n))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Only varName is upper-cased by the caller, so the signature names must match exactly in
        /// upper case.
        /// </summary>
        private bool IsMappingVariable(string signatureName, string varName)
        {
            return varName.Contains("MAP_")
                && (signatureName.Contains("IOCONFIG_GLOBALS_MAPPING") || signatureName.Contains("IOCONFIG_APPLICATION_MAPPINGS"));
        }

        /// <summary>
        /// Handles a double-click on a variable by opening its object's default editor with the
        /// variable's source range selected.
        /// </summary>
        public void OnDoubleClickVariable(VariableItem varItem)
        {
            var metaObject = GetVariableMetaObject(varItem);
            // A Position of -1 means there is no source position to select, so nothing is opened.
            if (metaObject == null || metaObject.ObjectType == null || varItem.Position == -1L)
            {
                return;
            }

            Guid viewFactoryFuid = APEnvironment.Engine.Frame.ViewFactoryManager.GetDefaultEditorViewFactory(metaObject.ObjectType, metaObject.EmbeddedObjectTypes);
            // Queues the opening on the current thread's dispatcher, so it runs after the current
            // input handling has finished.
            Dispatcher.CurrentDispatcher.InvokeAsync(() => {
                IEditorView editorView = APEnvironment.Engine.Frame.OpenEditorView(metaObject, viewFactoryFuid, null);
                if (editorView != null)
                {
                    editorView.Select(varItem.Position, (int)varItem.PositionLength);
                }
            });
        }

        /// <summary>
        /// Returns null for a null item or for an object GUID not found in the primary project.
        /// </summary>
        private IMetaObjectStub GetVariableMetaObject(VariableItem varItem)
        {
            if (varItem != null)
            {
                var projectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
                var objectGuid = varItem.ObjectGuid;
                // Checks that the object exists before asking for its stub.
                if (APEnvironment.ObjectMgr.ExistsObject(projectHandle, objectGuid))
                {
                    var metaObject = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, objectGuid);
                    if (metaObject != null)
                    {
                        return metaObject;
                    }
                }
            }

            return null;
        }
    }
}
