/*
 * View model for the axis group editor, backed entirely by the object parameter service. The
 * constructor reads the project handle and parent object GUID, builds one InputAssistant, and
 * fills six axis items: X, Y and Z in the main group, A, B and C in the following group. It then
 * derives the bus task and loads the ramp type and four motion limits. Finally it creates the
 * online view model, whose callback enables or disables every axis item. Any axis edit raises
 * AxisChanged, which revalidates all axes and recomputes the task. Each property setter writes its
 * value back through the service, and Reload repeats the whole initialisation.
 */
using PelreLin.FenlaRex.AxisGroup.AxisGroupOnline;
using PelreLin.FenlaRex.AxisGroup.AXKinematics.View;
using PelreLin.FenlaRex.AxisGroup.Itf;
using PelreLin.FenlaRex.AxisGroup.Resources;
using PelreLin.FenlaRex.ControlLib;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;

namespace PelreLin.FenlaRex.AxisGroup.AXKinematics.ViewModel
{
    /// <summary>
    /// AxisGroupVM 轴组视图模型
    /// </summary>
    public sealed class AxisGroupVM : ValidatableViewModelBase, IDisposable
    {
        /// <summary>
        /// Both values are refreshed from the service on every InitValue, so new axis items get the
        /// current GUID.
        /// </summary>
        private int _nProjHandle;
        private Guid _guidApp;
        /// <summary>
        /// Built once in the constructor from the handle and GUID read then, and shared by every
        /// axis item; later InitValue calls do not rebuild it.
        /// </summary>
        private readonly InputAssistant _inputAssistant;
        /// <summary>
        /// Created only after InitValue has run, so the first axis items are built with IsOnline
        /// false and stay enabled until the online callback fires.
        /// </summary>
        private AxisGroupOnlineVM _axisGroupOnlineVM = null;

        /// <summary>
        /// 轴组参数服务
        /// </summary>
        private readonly IDiaAxisGroupObjectParamService _objectParamService;

        /// <summary>
        /// 轴组任务
        /// </summary>
        private BusTask _busTask;

        /// <summary>
        /// 任务参数值
        /// </summary>
        private string _task;

        /// <summary>
        /// 斜坡类型
        /// </summary>
        private RampType? _selectedRampType;

        /// <summary>
        /// 速度限制最大值
        /// </summary>
        private string _maxVelocityLimit;

        /// <summary>
        /// 加速度限制最大值
        /// </summary>
        private string _maxAccelerationLimit;

        /// <summary>
        /// 减速度限制最大值
        /// </summary>
        private string _maxDecelerationLimit;

        /// <summary>
        /// 加加速度限制最大值
        /// </summary>
        private string _maxJerkLimit;

        /// <summary>
        /// 在线状态标志
        /// </summary>
        private bool _isOnline;

        /// <summary>
        /// 主坐标轴组
        /// 坐标轴范围 X,Y,Z
        /// </summary>
        public ObservableCollection<AxisMappingItem> AxisGroupMain { get; set; } =
            new ObservableCollection<AxisMappingItem>();

        /// <summary>
        /// 随动坐标轴
        /// 坐标轴范围 A, B, C
        /// </summary>
        public ObservableCollection<AxisMappingItem> AxisGroupFollowing { get; set; } =
            new ObservableCollection<AxisMappingItem>();

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="axisGroupView">轴组界面</param>
        /// <param name="objGuid">轴组对象GUID</param>
        /// <param name="objectParamService">轴组对象参数服务</param>
        public AxisGroupVM(AxisGroupView axisGroupView, Guid objGuid, IDiaAxisGroupObjectParamService objectParamService)
        {
            // _nProjHandle and _guidApp are read before InputAssistant is built, and InitValue runs
            // after it so the axis items receive it.
            _objectParamService = objectParamService;
            _nProjHandle = _objectParamService.ProjectHandle;
            _guidApp = _objectParamService.GetAxisGroupObject().MetaObject.ParentObjectGuid;
            _inputAssistant = new InputAssistant(_nProjHandle, _guidApp);
            InitValue();
            // OnOnlineStateChanged is passed as a callback, so the online view model drives
            // IsOnline and the axis items' IsEnabled flags.
            _axisGroupOnlineVM = new AxisGroupOnlineVM(OnOnlineStateChanged, axisGroupView.AxisGroupOnlineUserControl, _objectParamService.GetAxisGroupObject());
            axisGroupView.AxisGroupOnlineUserControl.DataContext = _axisGroupOnlineVM;
        }

        /// <summary>
        /// Set only by Dispose(true); guards against disposing the online view model and unhooking
        /// the axes twice.
        /// </summary>
        private bool _isDisposed = false;

        /// <summary>
        /// 重新加载
        /// </summary>
        public void Reload()
        {
            // Rebuilds all six axis items and reloads the task and limits; the old items are
            // unhooked and dropped, not reused.
            InitValue();
        }

        /// <summary>
        /// 选中参数
        /// </summary>
        /// <param name="position">选中轴参数信息</param>
        /// <param name="nLength">选中文本长度</param>
        public void Select(IDiaAxisGroupPosition position, int nLength)
        {
            // A null position is ignored.
            if (position == null)
            {
                return;
            }

            // An id that matches no axis item leaves the selection unchanged.
            AxisMappingItem item = GetAxisMappingItemById(position.Id);
            item?.Select(position.Column, nLength);
        }

        /// <summary>
        /// 将选中参数替换
        /// </summary>
        /// <param name="position">替换位置信息</param>
        /// <param name="nLength">替换文本长度</param>
        /// <param name="stReplacement">将要替换文本</param>
        /// <returns>替换成功 true,失败 false</returns>
        public bool UndoableReplace(IDiaAxisGroupPosition position, int nLength, string stReplacement)
        {
            // Returns false for a null position or an unknown id; otherwise returns whatever the
            // item's Replace reports.
            if (position == null)
            {
                return false;
            }

            AxisMappingItem item = GetAxisMappingItemById(position.Id);
            return item != null && item.Replace(position.Column, nLength, stReplacement);
        }

        /// <summary>
        /// Linear search over main then following axes; the first item with a matching AxisParamId
        /// wins, and null means no match.
        /// </summary>
        private AxisMappingItem GetAxisMappingItemById(uint paramId)
        {
            foreach (AxisMappingItem item in GetAllAxes())
            {
                if (item.AxisParamId == paramId)
                {
                    return item;
                }
            }
            return null;
        }

        private void InitValue()
        {
            // Read again here although the constructor just read them, so that Reload picks up the
            // service's current handle and parent GUID.
            _nProjHandle = _objectParamService.ProjectHandle;
            _guidApp = _objectParamService.GetAxisGroupObject().MetaObject.ParentObjectGuid; ;
            // Order matters: the axis items must exist before InitTask, because DetermineBusTask
            // validates every item before computing the task.
            InitAxisMapping();
            InitTask();
            InitKinePara();
        }

        private void InitAxisMapping()
        {
            // Handlers are detached before clearing, so the discarded items can no longer trigger
            // OnAxisChanged.
            ReleaseAxisGroup(AxisGroupMain);
            AddAxis(Constants.AXIS_X, "Axis X: ", Constants.AXIS_X_PARA_ID, AxisGroupMain);
            AddAxis(Constants.AXIS_Y, "Axis Y: ", Constants.AXIS_Y_PARA_ID, AxisGroupMain);
            AddAxis(Constants.AXIS_Z, "Axis Z: ", Constants.AXIS_Z_PARA_ID, AxisGroupMain);

            ReleaseAxisGroup(AxisGroupFollowing);
            AddAxis(Constants.AXIS_A, "Axis A: ", Constants.AXIS_A_PARA_ID, AxisGroupFollowing);
            AddAxis(Constants.AXIS_B, "Axis B: ", Constants.AXIS_B_PARA_ID, AxisGroupFollowing);
            AddAxis(Constants.AXIS_C, "Axis C: ", Constants.AXIS_C_PARA_ID, AxisGroupFollowing);

            // New items take their enabled state from the current online state, e.g. a Reload
            // while online creates all six disabled.
            foreach (AxisMappingItem item in GetAllAxes())
            {
                item.IsEnabled = !IsOnline;
            }
        }

        /// <summary>
        /// Shared by InitAxisMapping and Dispose: unsubscribes each item from OnAxisChanged, then
        /// empties the collection.
        /// </summary>
        private void ReleaseAxisGroup(ObservableCollection<AxisMappingItem> axisGroup)
        {
            foreach (AxisMappingItem item in axisGroup)
            {
                item.AxisChanged -= OnAxisChanged;
            }
            axisGroup.Clear();
        }

        private void AddAxis(string axisName, string axisDisplayName, uint axisParamId, ObservableCollection<AxisMappingItem> axisGroup)
        {
            var axis = new AxisMappingItem(_guidApp, _inputAssistant, _objectParamService, axisName, axisDisplayName, axisParamId);
            // Every axis change now reruns DetermineBusTask for the whole group.
            axis.AxisChanged += OnAxisChanged;
            axisGroup.Add(axis);
        }

        private void OnAxisChanged(object sender, EventArgs e)
        {
            DetermineBusTask();
        }

        private void DetermineBusTask()
        {
            // All six items are revalidated on each change, not only the sender.
            foreach (AxisMappingItem item in GetAllAxes())
            {
                item.ValidateAxisValue();
            }

            // The task is derived from the axis group object held by the service, not from the
            // item collections.
            KinematicProvider kinematicProvider = new KinematicProvider();
            _busTask = kinematicProvider.DetermineBusTask(_objectParamService.GetAxisGroupObject());
            // _busTask is assigned first because the Task setter sends _busTask.busGuid to the
            // service; an unchanged bus name skips that write.
            Task = _busTask.busName;
        }

        /// <summary>
        /// Returns a fresh list, main axes first, then following axes.
        /// </summary>
        private IList<AxisMappingItem> GetAllAxes()
        {
            List<AxisMappingItem> allAxes = new List<AxisMappingItem>();
            allAxes.AddRange(AxisGroupMain);
            allAxes.AddRange(AxisGroupFollowing);
            return allAxes;
        }

        private void InitTask()
        {
            DetermineBusTask();
        }

        private void InitKinePara()
        {
            // These assignments go through the property setters, so each one writes to the service
            // unless its value is unchanged; on the first load the fields are null, so all five
            // are written.
            SelectedRampType = GetRampType();
            MaxVelocityLimit = _objectParamService.GetKineParaValue(Constants.MAX_VELOCITY_LIMIT);
            MaxAccelerationLimit = _objectParamService.GetKineParaValue(Constants.MAX_ACCELERATION_LIMIT);
            MaxDecelerationLimit = _objectParamService.GetKineParaValue(Constants.MAX_DECELERATION_LIMIT);
            MaxJerkLimit = _objectParamService.GetKineParaValue(Constants.MAX_JERK_LIMIT);
        }

        private RampType GetRampType()
        {
            // A null or empty stored value falls back to the default ramp type.
            string rampType = _objectParamService.GetRampTypeValue();
            if (string.IsNullOrEmpty(rampType))
            {
                return Constants.RAMP_TYPE_PARAMETER_DEFAULT_VALUE;
            }
            // Parses the text after the first '.', e.g. "Prefix.Name" gives "Name"; without a '.',
            // IndexOf returns -1, so the whole string is parsed. A name that is not a RampType
            // member makes Enum.Parse throw.
            return (RampType)Enum.Parse(typeof(RampType), rampType.Substring(rampType.IndexOf(".") + 1));
        }

        public string Task
        {
            get { return _task; }
            set
            {
                // Ordinal comparison; while _task is still null, any value is stored and written.
                if (null != _task && _task.Equals(value, StringComparison.Ordinal))
                {
                    return;
                }
                Set(ref _task, value);
                // Requires _busTask to be set already, which DetermineBusTask ensures before
                // assigning Task.
                _objectParamService.UpdateTask(value, _busTask.busGuid);
            }
        }

        public RampType? SelectedRampType
        {
            get { return _selectedRampType; }
            set
            {
                // While the field is null, any value is stored and written.
                if (_selectedRampType != null && _selectedRampType.Equals(value))
                {
                    return;
                }
                Set(ref _selectedRampType, value);
                // The stored value is the ramp-type prefix followed by the enum name; a null value
                // gives just the prefix, because a Nullable with no value formats as an empty
                // string.
                string rampTypeValue = string.Format("{0}{1}", Constants.RAMP_TYPE_PREFIX, value.ToString());
                _objectParamService.UpdateParameter(Constants.RAMP_TYPE_LIMIT, Constants.RAMP_TYPE_PARA_ID, rampTypeValue);
            }
        }

        /// <summary>
        /// 全局速度限制
        /// </summary>
        public string MaxVelocityLimit
        {
            get { return _maxVelocityLimit; }
            set
            {
                if (null != _maxVelocityLimit && _maxVelocityLimit.Equals(value))
                {
                    return;
                }
                // The service is updated before the backing field and change notification, and the
                // same order holds in the other three limit setters.
                _objectParamService.UpdateParameter(Constants.MAX_VELOCITY_LIMIT, Constants.MAX_VELOCITY_LIMIT_PARA_ID, value.ToString());               
                Set(ref _maxVelocityLimit, value);
            }
        }

        /// <summary>
        /// Returns an empty string when the limit is valid, otherwise the first validation message.
        /// </summary>
        [PropertyValidate(nameof(MaxVelocityLimit))]
        public string ValidateMaxVelocityLimit(string newValue)
        {
            // The other three validators follow the same pattern, differing only in the parameter
            // constant and display name passed here.
            return ValidateParameterValue(newValue, Constants.MAX_VELOCITY_LIMIT, Resource.MAX_VELOCITY_LIMIT);
        }

        /// <summary>
        /// 全局加速度限制
        /// </summary>
        public string MaxAccelerationLimit
        {
            get { return _maxAccelerationLimit; }
            set
            {
                if (null != _maxAccelerationLimit && _maxAccelerationLimit.Equals(value))
                {
                    return;
                }
                _objectParamService.UpdateParameter(Constants.MAX_ACCELERATION_LIMIT, Constants.MAX_ACCELERATION_LIMIT_PARA_ID, value.ToString());
                Set(ref _maxAccelerationLimit, value);
            }
        }

        [PropertyValidate(nameof(MaxAccelerationLimit))]
        public string ValidateMaxAccelerationLimit(string newValue)
        {
            return ValidateParameterValue(newValue, Constants.MAX_ACCELERATION_LIMIT, Resource.MAX_ACCELERATION_LIMIT);
        }

        /// <summary>
        /// 全局减速度限制
        /// </summary>
        public string MaxDecelerationLimit
        {
            get { return _maxDecelerationLimit; }
            set
            {
                if (null != _maxDecelerationLimit && _maxDecelerationLimit.Equals(value))
                {
                    return;
                }
                _objectParamService.UpdateParameter(Constants.MAX_DECELERATION_LIMIT, Constants.MAX_DECELERATION_LIMIT_PARA_ID, value.ToString());
                Set(ref _maxDecelerationLimit, value);
            }
        }

        [PropertyValidate(nameof(MaxDecelerationLimit))]
        public string ValidateMaxDecelerationLimit(string newValue)
        {
            return ValidateParameterValue(newValue, Constants.MAX_DECELERATION_LIMIT, Resource.MAX_DECELERATION_LIMIT);
        }

        /// <summary>
        /// 全局加加速度限制
        /// </summary>
        public string MaxJerkLimit
        {
            get { return _maxJerkLimit; }
            set
            {
                if (null != _maxJerkLimit && _maxJerkLimit.Equals(value))
                {
                    return;
                }
                _objectParamService.UpdateParameter(Constants.MAX_JERK_LIMIT, Constants.MAX_JERK_LIMIT_PARA_ID, value.ToString());
                Set(ref _maxJerkLimit, value);
            }
        }

        [PropertyValidate(nameof(MaxJerkLimit))]
        public string ValidateMaxJerkLimit(string newValue)
        {
            return ValidateParameterValue(newValue, Constants.MAX_JERK_LIMIT, Resource.MAX_JERK_LIMIT);
        }

        /// <summary>
        /// 验证TextBox输入的值是否合法
        /// </summary>
        /// <param name="newValue">新值</param>
        /// <param name="parameterName">参数名称</param>
        /// <param name="parameterDisplayName">界面限制文本显示名称</param>
        private string ValidateParameterValue(string newValue, string parameterName, string parameterDisplayName)
        {
            // An empty string means valid.
            string errorMessage = string.Empty;
            List<AxisGroupObject.Msg> messageList = new List<AxisGroupObject.Msg>();
            KinematicProvider kinematicProvider = new KinematicProvider();
            IDiaAxisGroupObject axisGroupObject = _objectParamService.GetAxisGroupObject();
            // Validation runs against the axis group object from the service, using the parameter
            // name, not against newValue.
            if (!kinematicProvider.ValidateMotionParameter(axisGroupObject, parameterName, parameterDisplayName, ref messageList))
            {
                // Only the first message is reported, even if several are returned.
                errorMessage = messageList[0].Text;
            }
            return errorMessage;
        }

        /// <summary>
        /// 在线状态改变时调用函数
        /// </summary>
        /// <param name="isOnline">在线状态</param>
        public void OnOnlineStateChanged(bool isOnline)
        {
            // While online, every axis item is disabled; going offline enables them all again.
            IsOnline = isOnline;
            foreach (AxisMappingItem item in GetAllAxes())
            {
                item.IsEnabled = !isOnline;
            }
        }

        /// <summary>
        /// 编辑器Online状态
        /// </summary>
        public bool IsOnline
        {
            get
            {
                return _isOnline;
            }
            set
            {
                // Unchanged values skip Set and so raise no notification.
                if (_isOnline == value)
                {
                    return;
                }
                Set(ref _isOnline, value);
            }
        }

        /// <summary>
        /// 多语言
        /// </summary>
        public CultureInfo CultureInfo
        {
            get
            {
                // Read from the ELREVIA component manager on every get, so it follows the current
                // effective culture.
                return PELTELOR.ElreVia.Core.Components.ComponentManager.Singleton.EffectiveCulture;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// release memory resource
        /// </summary>
        private void Dispose(bool disposing)
        {
            // A second call returns immediately.
            if (_isDisposed)
            {
                return;
            }
            // Free any other managed objects here.
            if (disposing)
            {
                // dispose axisGroupOnlineVM 
                if (_axisGroupOnlineVM != null)
                {
                    // The online view model is disposed first; then the axis items are unhooked
                    // and both collections emptied.
                    _axisGroupOnlineVM.Dispose();
                    _axisGroupOnlineVM = null;
                }

                ReleaseAxisGroup(AxisGroupMain);
                ReleaseAxisGroup(AxisGroupFollowing);

                _isDisposed = true;
            }
        }
    }
}
