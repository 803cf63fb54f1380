/*
 * Hosts the axis group editor and hands every editor request to an AxisGroupVM. Initial must run
 * first: it builds the view model and makes it the DataContext. Until then, and again after
 * Dispose clears it, Reload and Select do nothing and UndoableReplace returns false.
 */
using PelreLin.FenlaRex.AxisGroup.AXKinematics.ViewModel;
using PelreLin.FenlaRex.AxisGroup.Itf;
using System;
using System.Windows.Controls;

namespace PelreLin.FenlaRex.AxisGroup.AXKinematics.View
{
    /// <summary>
    /// AxisGroupView.xaml 的交互逻辑
    /// </summary>
    public partial class AxisGroupView : UserControl, IDiaAxisGroupView, IDisposable
    {
        private AxisGroupVM _axisGroupVM;
        protected bool _isDisposed = false;

        /// <summary>
        /// 构造函数
        /// </summary>
        public AxisGroupView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 初始化AxisGroupView
        /// </summary>
        /// <param name="objGuid">AxisGroup对象GUID</param>
        /// <param name="objectParamService">对象参数服务</param>
        public void Initial(Guid objGuid, IDiaAxisGroupObjectParamService objectParamService)
        {
            // The view model takes this view so it can reach the online sub-control and set that
            // control's own DataContext.
            _axisGroupVM = new AxisGroupVM(this, objGuid, objectParamService);
            DataContext = _axisGroupVM;
        }

        /// <inheritdoc/>
        public void Reload()
        {
            _axisGroupVM?.Reload();
        }

        /// <inheritdoc/>
        public void Select(IDiaAxisGroupPosition position, int nLength)
        {
            _axisGroupVM?.Select(position, nLength);
        }

        /// <inheritdoc/>
        public bool UndoableReplace(IDiaAxisGroupPosition position, int nLength, string stReplacement)
        {
            // Short-circuits to false when no view model exists; otherwise returns the view
            // model's replace result.
            return _axisGroupVM != null && _axisGroupVM.UndoableReplace(position, nLength, stReplacement);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // A second Dispose call returns here, so the view model is disposed at most once.
            if (_isDisposed)
            {
                return;
            }

            if (disposing)
            {
                // Free managed resources.
                if (_axisGroupVM != null)
                {
                    _axisGroupVM.Dispose();
                    // Clearing the field turns later Reload, Select and UndoableReplace calls into
                    // no-ops or false.
                    _axisGroupVM = null;
                }

                _isDisposed = true;
            }
        }
    }
}
