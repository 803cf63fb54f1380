/*
 * Holds the display state of one axis in an axis group's online view and opens that axis's editor
 * on request. The constructor turns an axis type key into a display label once.
 * AxisGroupAxisWatcher then fills AxisName from the group's kinematic parameters on login, and
 * pushes ActPosition and AxisState from online variable callbacks, clearing both to empty on
 * logout. HyperlinkClickCommand looks the axis up by AxisName, so the object it finds depends on
 * the name the watcher last wrote.
 */
using GalaSoft.MvvmLight.Command;
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PelreLin.FenlaRex.AxisGroup.AxisGroupOnline
{
    /// <summary>
    /// The AxisGroup axis view model
    /// </summary>
    internal class AxisGroupAxisVM : FenlaRex.ControlLib.ValidatableViewModelBase
    {
        #region Constructor
        /// <summary>
        /// Convert axis type once
        /// </summary>
        /// <param name="axisType"></param>
        public AxisGroupAxisVM(Guid appGuid, string axisType)
        {
            this._appGuid = appGuid;
            // The lookup can run here because field initializers, including _axisTypeDic, run
            // before the constructor body; an unknown key such as "AxisQ" leaves AxisType empty.
            this._axisType = ConvertAxisType(axisType);
        }
        #endregion

        #region Command
        public RelayCommand HyperlinkClickCommand
        {
            get
            {
                // Each read builds a new RelayCommand around OnHyperlinkClickCommand.
                return new RelayCommand(new Action(OnHyperlinkClickCommand));
            }
        }

        private void OnHyperlinkClickCommand()
        {
            // The lookup uses the primary project's handle at click time and the current AxisName;
            // the editor opens only when an object is found and it is an axis device.
            var axisObj = ObjectHelper.FindObjByName(ProjectHandle, _appGuid, AxisName);
            if (axisObj != null && ObjectHelper.IsAxisDevice( axisObj))
            {
                ObjectHelper.OpenEditorView(axisObj);
            }
        }
        #endregion

        #region Private helper
        /// <summary>
        /// Convert the axis type from xml format
        /// </summary>
        /// <param name="axisType"></param>
        /// <returns></returns>
        private string ConvertAxisType(string axisType)
        {
            string convertedType;
            // Keys match ordinally and case-sensitively, so "AxisB" yields "Axis B" but "axisb"
            // yields an empty string; a null axisType makes TryGetValue throw
            // ArgumentNullException.
            if (_axisTypeDic.TryGetValue(axisType, out convertedType))
            {
                return convertedType;
            }

            return string.Empty;
        }

        #endregion

        #region Private  fields
        private Guid _appGuid;
        private readonly Dictionary<string, string> _axisTypeDic = new Dictionary<string, string>()
        {
            { "AxisX", "Axis X" },
            { "AxisY", "Axis Y" },
            { "AxisZ", "Axis Z" },
            { "AxisA", "Axis A" },
            { "AxisB", "Axis B" },
            { "AxisC", "Axis C" }
        };

        private string _axisType = string.Empty;
        private string _axisName = string.Empty;
        private string _actPosition = string.Empty;
        private string _axisState = string.Empty;

        #endregion

        #region Public properties
        /// <summary>
        /// The axis type of subtree "Axis X...C" item
        /// </summary>
        public string AxisType
        {
            get
            {
                return _axisType;
            }
            set
            {
                // Each setter in this class compares before calling the base Set, so assigning the
                // current value returns early; the comparison calls Equals on the stored field,
                // which starts as an empty string.
                if (_axisType.Equals(value))
                {
                    return;
                }

                Set(ref _axisType, value);
            }
        }

        /// <summary>
        /// The associated axis name
        /// </summary>
        public string AxisName
        {
            get
            {
                return _axisName;
            }
            set
            {
                if (_axisName.Equals(value))
                {
                    return;
                }

                Set(ref _axisName, value);
            }
        }
       
        /// <summary>
        /// The axis current position
        /// </summary>
        public string ActPosition
        {
            get
            {
                return _actPosition;
            }
            set
            {
                if (_actPosition.Equals(value))
                {
                    return;
                }

                Set(ref _actPosition, value);
            }
        }
       
        /// <summary>
        /// The axis module state
        /// </summary>
        public string AxisState
        {
            get
            {
                return _axisState;
            }
            set
            {
                if (_axisState.Equals(value))
                {
                    return;
                }

                Set(ref _axisState, value);
            }
        }

        /// <summary>
        /// The active project's handle
        /// </summary>
        protected int ProjectHandle { get => APEnvironment.Engine.Projects.PrimaryProject.Handle; }

        /// <summary>
        /// Axis group associated object helper
        /// </summary>
        private Itf.IDiaObjectHelperProvider ObjectHelper { get => APEnvironment.AxisGroupObjectHelper; }
        #endregion
    }
}
