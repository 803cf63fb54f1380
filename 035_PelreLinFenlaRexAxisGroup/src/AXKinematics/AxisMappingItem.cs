/*
 * View model for one axis-mapping row of the kinematic editor, holding an axis slot name, its
 * parameter id and the axis variable text bound to it. The text is read from the object parameter
 * service when the item is built. Every accepted change goes back through UpdateParameter, then
 * raises change notification and AxisChanged and refreshes the tooltip. Validation runs through
 * the PropertyValidate-marked method, which asks KinematicProvider about the axis group and sets
 * IsAxisLinkEnabled as a side effect; that flag then decides whether the tooltip shows anything.
 * Commands let the user pick a variable with the input assistant or open the editor of the mapped
 * axis, and Select and Replace let callers highlight or swap part of the text.
 */
#region using

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Controls;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.SoftMotion;
using PelreLin.FenlaRex.AxisGroup.AxisGroupObject;
using PelreLin.FenlaRex.AxisGroup.AXKinematics;
using PelreLin.FenlaRex.AxisGroup.Itf;
using PelreLin.FenlaRex.ControlLib;

#endregion

namespace PelreLin.FenlaRex.AxisGroup.AXKinematics
{
    public class AxisMappingItem : ValidatableViewModelBase
    {
        #region data member

        /// <summary>
        /// Application guid used with ProjectHandle to look objects up by name for the tooltip and
        /// the editor command.
        /// </summary>
        private readonly Guid _guidApp;
        private readonly IDiaAxisGroupAxisInputAssistant _inputAssistant = null;
        private readonly IDiaAxisGroupObjectParamService _objectParamService = null;

        private string _axisName;
        private string _axisDisplayName;
        private bool _isFocused = false;
        private string _axisValue = default;
        private bool _isAxisLinkEnabled;
        private string _toolTip = default;

        #endregion

        public event EventHandler AxisChanged;

        public AxisMappingItem(Guid guidApp, IDiaAxisGroupAxisInputAssistant inputAssistant,
                               IDiaAxisGroupObjectParamService objectParamService,
                               string axisName, string axisDisplayName, uint axisParamId)
        {
            _guidApp = guidApp;
            _inputAssistant = inputAssistant;
            _objectParamService = objectParamService;

            AxisName = axisName;
            AxisDisplayName = axisDisplayName;

            AxisParamId = axisParamId;
            // This assignment runs while _axisValue is still null, so the setter does not skip it
            // and writes the value it just read back through UpdateParameter. IsAxisLinkEnabled is
            // still false at this point, so the tooltip starts empty.
            AxisValue = _objectParamService.GetAxisParaValue(AxisName);

            // Runs validation once so the initial error state and IsAxisLinkEnabled match the
            // stored value.
            ValidateAxisValue();

            LostFocusCommand = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
            {
                // Resets the focus flag that Select sets when it highlights text.
                IsFocused = false;
            });
        }


        /// <summary>
        /// AxisMapping ParameterID
        /// </summary>
        public uint AxisParamId { get; private set; }

        /// <summary>
        /// Axis name
        /// </summary>
        public string AxisName
        {
            get => _axisName;
            set => Set(ref _axisName, value);
        }

        /// <summary>
        /// Axis display name
        /// </summary>
        public string AxisDisplayName
        {
            get => _axisDisplayName;
            set => Set(ref _axisDisplayName, value);
        }

        public bool IsFocused
        {
            get => _isFocused;
            set => Set(ref _isFocused, value);
        }

        private bool _isEnabled = true;
        public bool IsEnabled
        {
            get => _isEnabled;
            set => Set(ref _isEnabled, value);
        }

        /// <summary>
        /// Axis value
        /// </summary>
        public string AxisValue
        {
            get => _axisValue;
            set
            {
                // A value equal to the current one ignoring case is dropped without any write,
                // e.g. changing "axis1" to "AXIS1" keeps "axis1". The null check lets the first
                // assignment always pass.
                if (_axisValue != null && string.Compare(_axisValue, value, StringComparison.InvariantCultureIgnoreCase) == 0)
                {
                    return;
                }

                // UpdateParameter is called before the property changes, so handlers of the change
                // notification and AxisChanged run after the parameter update was made.
                _objectParamService.UpdateParameter(AxisName, AxisParamId, value);

                Set(ref _axisValue, value);
                AxisChanged?.Invoke(this, EventArgs.Empty);

                // The tooltip shows the looked-up object name only while the axis link is enabled;
                // otherwise it is cleared.
                if (IsAxisLinkEnabled)
                {
                    SetToolTip(value);
                }
                else
                {
                    SetToolTip(string.Empty);
                }
            }
        }

        private void SetToolTip(string axisName)
        {
            if (string.IsNullOrEmpty(axisName))
            {
                _toolTip = null;
            }
            else
            {
                // The tooltip is the Name of the object that the mapped text resolves to in this
                // application.
                _toolTip = ObjectHelper.FindObjByName(ProjectHandle, _guidApp, axisName).Name;
            }

            RaisePropertyChanged(nameof(ToolTip));
        }

        private string _selectedText = string.Empty;
        public string SelectedText
        {
            get => _selectedText;
            set => Set(ref _selectedText, value);
        }

        public bool IsAxisLinkEnabled
        {
            get => _isAxisLinkEnabled;
            set => Set(ref _isAxisLinkEnabled, value);
        }

        public string ToolTip => _toolTip;

        public GalaSoft.MvvmLight.Command.RelayCommand LostFocusCommand { get; private set; }

        private GalaSoft.MvvmLight.Command.RelayCommand _openAxisEditorViewCommand = default;
        public GalaSoft.MvvmLight.Command.RelayCommand OpenAxisEditorViewCommand => _openAxisEditorViewCommand ??
            (_openAxisEditorViewCommand = new GalaSoft.MvvmLight.Command.RelayCommand(OnOpenAxisEditorViewCommand));

        public void OnOpenAxisEditorViewCommand()
        {
            try
            {
                // Resolves the mapped text to a project object and acts only when it is an axis
                // device.
                var axisObj = ObjectHelper.FindObjByName(ProjectHandle, _guidApp, AxisValue);
                if (axisObj != null && ObjectHelper.IsAxisDevice(axisObj))
                {
                    var actuatorObj = ObjectHelper.ObtainTarget<IDeviceObject>(axisObj);
                    // For a device of type PO_AXIS, the editor is opened on the object two levels
                    // up instead of on the axis itself, reached through two parent stub lookups.
                    if (actuatorObj.DeviceIdentification.Type.Equals(AxisGroupConstants.PO_AXIS))
                    {
                        axisObj = ObjectHelper.GetStub(ProjectHandle,
                                                        ObjectHelper.GetStub(ProjectHandle, axisObj.ParentObjectGuid).
                                                                    ParentObjectGuid);
                    }
                    ObjectHelper.OpenEditorView(axisObj);
                }
            }
            catch (Exception e)
            {
                // Lookup or editor failures are only written to debug output, so the command shows
                // no error to the user.
                Debug.WriteLine($"{e}");
            }
        }

        private GalaSoft.MvvmLight.Command.RelayCommand _axisMappingButtonClickCommand = default;
        public GalaSoft.MvvmLight.Command.RelayCommand AxisMappingButtonClickCommand =>
            _axisMappingButtonClickCommand ??
            (_axisMappingButtonClickCommand = new GalaSoft.MvvmLight.Command.RelayCommand(OnAxisMappingButtonClickCommand));

        private void OnAxisMappingButtonClickCommand()
        {
            try
            {
                string variableName = _inputAssistant.InvokeInputAssistant(_inputAssistant.AxisCategories);
                // When the assistant returns nothing, the current mapping is kept.
                if (string.IsNullOrEmpty(variableName))
                {
                    return;
                }
                // Going through the setter stores the pick and raises AxisChanged.
                AxisValue = variableName;
            }
            catch (Exception exCatched)
            {
                Debug.WriteLine($"{exCatched}");
            }
        }

        public bool Replace(IDiaAxisGroupPositionHelper ph, int column, int nLength, string stReplacement)
        {
            return true;
        }

        public void Select(uint pos, int nLength)
        {
            // pos equal to the length is allowed, which with nLength 0 selects an empty string.
            if (pos > AxisValue.Length)
            {
                return;
            }

            // E.g. "Axis_1" with pos 5 and nLength 1 selects "1" and marks the field focused.
            var subStr = AxisValue.Substring((int)pos, nLength);
            IsFocused = true;
            SelectedText = subStr;
        }

        public bool Replace(uint pos, int nLength, string stReplacement)
        {
            // Positions past the end report failure without touching the value.
            if (pos > AxisValue.Length)
            {
                return false;
            }

            // Only the text at pos is swapped, e.g. "AB_AB" with pos 3, nLength 2 and
            // replacement "C" gives "AB_C". Assigning through the setter writes the result to the
            // object.
            AxisValue = AxisValue.Remove((int)pos, nLength).Insert((int)pos, stReplacement);
            return true;
        }

        public void ValidateAxisValue()
        {
            // Runs the PropertyValidate method for AxisValue on the current text, then raises a
            // change so bound controls re-read the value and its error state.
            ValidateProperty(nameof(AxisValue), AxisValue);
            RaisePropertyChanged(nameof(AxisValue));
        }

        #region validation methods
        /// <summary>
        /// Returns an empty string when the mapping is acceptable and otherwise the first message
        /// from the failed check. IsAxisLinkEnabled ends true only when the text is non-empty and
        /// both checks pass.
        /// </summary>
        [PropertyValidate(nameof(AxisValue))]
        public string ValidateAxisValue(string newValue)
        {
            string msg = string.Empty;

            List<AxisGroupObject.Msg> listMsg = new List<AxisGroupObject.Msg>();

            var kinematicProvider = new KinematicProvider();
            var proAGObject = _objectParamService.GetAxisGroupObject();

            // Enabled first, then turned off by the early return or a failed check below.
            IsAxisLinkEnabled = true;

            // An empty mapping is not an error, but there is nothing to link to.
            if (string.IsNullOrEmpty(newValue))
            {
                IsAxisLinkEnabled = false;
                return msg;
            }

            // Both checks read the axis group object by AxisName, so newValue only decides the
            // empty case. The bus task is checked only after the axis passes, and a failure with
            // no message gives empty text but still disables the link.
            if (!kinematicProvider.ValidateSpecificAxis(proAGObject, AxisName, ref listMsg))
            {
                msg = listMsg.Count > 0 ? listMsg[0].Text : string.Empty;
                IsAxisLinkEnabled = false;
            }
            else if (!kinematicProvider.ValidateSpecificBusTask(proAGObject, AxisName, ref listMsg))
            {
                msg = listMsg.Count > 0 ? listMsg[0].Text : string.Empty;
                IsAxisLinkEnabled = false;
            }

            return msg;
        }
        #endregion

        #region private methods
        /// <summary>
        /// Project handle from the object parameter service, read on each use.
        /// </summary>
        protected int ProjectHandle => _objectParamService.ProjectHandle;

        /// <summary>
        /// Object helper from the application environment, resolved on each access.
        /// </summary>
        private IDiaObjectHelperProvider ObjectHelper => APEnvironment.AxisGroupObjectHelper;
        #endregion
    }
}
