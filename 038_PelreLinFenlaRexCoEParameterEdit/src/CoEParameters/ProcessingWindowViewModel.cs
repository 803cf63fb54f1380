/*
 * Runs one supplied operation against a CoE online service and a parameter list while a progress
 * window is shown. The constructor stores the inputs and creates a ProgressCallback bound to this
 * view model. When the window loads, Run is queued on the dispatcher: it invokes the action with
 * that callback, shows the finished label, sets IsExecuted and closes the owner window. Until
 * then, a close request is refused unless the callback reports Abortable and the user confirms.
 * Confirming, or pressing Cancel, only sets Aborting on the callback.
 */
using GalaSoft.MvvmLight.Threading;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using PelreLin.FenlaRex.ControlLib;
using PelreLin.FenlaRex.CoEParameterEditor.Resources;
using PELTELOR.ElreVia.Core;
using GalaSoft.MvvmLight.Command;

namespace PelreLin.FenlaRex.CoEParameterEditor.CoEParameters
{
    internal class ProcessingWindowViewModel : ValidatableViewModelBase
    {
        private double _totalProgressValue;
        private string _processingLabel = string.Empty;
        /// <summary>
        /// 是否执行过
        /// </summary>
        private bool _isExecuted;
        /// <summary>
        /// 窗口标题
        /// </summary>
        private string _title = Resource.PROCESSING_WINDOW_TITLE;
        /// <summary>
        /// This callback is handed to the run action as its IProgressCallback2. Its Abortable and
        /// Aborting flags are what the close and cancel handlers check and set.
        /// </summary>
        private readonly ProgressCallback _progressCallBack;
        /// <summary>
        /// 父窗口
        /// </summary>
        private readonly Window _owner = null;
        private readonly ICoEOnlineService _coeOnlineService = null;
        private readonly ObservableCollection<ConfigGridItem> _parameters = null;
        /// <summary>
        /// This may be null. Run then skips the operation but still marks the window finished and
        /// closes it.
        /// </summary>
        private readonly Action<ICoEOnlineService, ObservableCollection<ConfigGridItem>, IProgressCallback2> _runAction = null;


        /// <summary>
        /// 上载/下载/二值闪存
        /// </summary>
        public string ProcessingLable
        {
            get { return _processingLabel; }
            set { this.Set(ref _processingLabel, value); }
        }

        /// <summary>
        /// 总进度
        /// </summary>
        public double TotalProgressValue
        {
            get { return _totalProgressValue; }
            set { this.Set(ref _totalProgressValue, value); }
        }

        /// <summary>
        /// 是否执行过
        /// </summary>
        public bool IsExecuted
        {
            get { return _isExecuted; }
            set { this.Set(ref _isExecuted, value); }
        }

        /// <summary>
        /// 窗口标题
        /// </summary>
        public string Title
        {
            get { return _title; }
            set { this.Set(ref _title, value); }
        }

        /// <summary>
        /// 向服务传递的回调函数
        /// </summary>
        public ProgressCallback ProgressCallBack
        {
            get { return _progressCallBack; }
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="owner"></param>
        /// <param name="coeOnlineService"></param>
        /// <param name="parameters"></param>
        /// <param name="runAction"></param>
        public ProcessingWindowViewModel(Window owner, ICoEOnlineService coeOnlineService, ObservableCollection<ConfigGridItem> parameters, Action<ICoEOnlineService,
            ObservableCollection<ConfigGridItem>, IProgressCallback2> runAction)
        {
            _owner = owner;
            _coeOnlineService = coeOnlineService;
            _parameters = parameters;
            _runAction = runAction;

            // Passing this lets the callback reach the view model that owns the window.
            _progressCallBack = new ProgressCallback(this);
            // An empty string selects the default progress text, so the label is never blank
            // before work starts.
            SetProcessingLabel(string.Empty);
        }


        /// <summary>
        /// 设置进度条标志文字
        /// </summary>
        /// <param name="content"></param>
        public void SetProcessingLabel(string content)
        {
            // Callers can pass null or an empty string to restore the default progress text
            // instead of clearing the label.
            if (string.IsNullOrEmpty(content))
            {
                ProcessingLable = Resource.PROCESSING_WINDOW_PROGRESS;
                return;
            }

            ProcessingLable = content;
        }

        /// <summary>
        /// 窗口Load事件调用
        /// </summary>
        public void OnWindowLoaded()
        {
            // DispatcherHelper.RunAsync queues Run on the UI dispatcher instead of running it
            // inside the Loaded handler, so the handler returns first. Run itself still executes
            // on the UI thread.
            DispatcherHelper.RunAsync(() =>
            {
                Run();
            });
        }

        /// <summary>
        /// 关闭或取消窗口
        /// </summary>
        public RelayCommand<CancelEventArgs> ClosingWindowCommand => new RelayCommand<CancelEventArgs>(e => ClosingWindow(e));

        /// <summary>
        /// 处理完之后窗口关闭事件
        /// </summary>
        /// <param name="e"></param>
        private void ClosingWindow(CancelEventArgs e)
        {
            // Once Run has finished, any close is allowed. This is what lets the _owner.Close()
            // call at the end of Run go through without a prompt.
            if (IsExecuted)
            {
                return;
            }

            // While the operation cannot be aborted, the close is cancelled silently.
            if (!ProgressCallBack.Abortable)
            {
                e.Cancel = true;
                return;
            }

            // Any answer other than Yes, including closing the message box, keeps the window open.
            if (MessageBox.Show(_owner, Resource.PROCESSING_WINDOW_CANCEL_MESSAGE, ProductName,
                  MessageBoxButton.YesNo, MessageBoxImage.Warning) != MessageBoxResult.Yes)
            {
                e.Cancel = true;
                return;
            }

            // The close proceeds, and the running operation is only told to abort through the
            // callback flag.
            ProgressCallBack.Aborting = true;
        }

        /// <summary>
        /// 产品名称 (reference from IDEWindow.ProductName).
        /// </summary>
        protected virtual string ProductName
        {
            get
            {
                // This default is kept unless a customization provider supplies its own
                // ProductName.
                string productName = "DIADesigner-AX";
                // The first provider that has a ProductName wins; the break ignores any later
                // providers.
                foreach (IOEMCustomizationProvider oEMCustomizationProvider in APEnvironment.OEMCustomizationProviders)
                {
                    if (oEMCustomizationProvider.HasValue(null, "ProductName"))
                    {
                        productName = (string)oEMCustomizationProvider.GetValue(null, "ProductName");
                        break;
                    }
                }

                return productName;
            }
        }

        /// <summary>
        /// 取消按钮command
        /// </summary>
        public RelayCommand CancelButtonClickCommand => new RelayCommand(OnCancelButtonClick);

        /// <summary>
        /// 取消按钮click事件
        /// </summary>
        private void OnCancelButtonClick()
        {
            // The button does nothing while the operation cannot be aborted. Otherwise it only
            // sets the flag, and the window stays open until Run returns.
            if(!ProgressCallBack.Abortable)
            {
                return;
            }

            ProgressCallBack.Aborting = true;
        }

        /// <summary>
        /// 操作
        /// </summary>
        private void Run()
        {
            // The action runs synchronously on the dispatcher thread, and the lines below execute
            // only after it returns.
            _runAction?.Invoke(_coeOnlineService, _parameters, _progressCallBack);
            ProcessingLable = Resource.PROCESSING_WINDOW_FINISHED;
            // IsExecuted must be true before Close, otherwise ClosingWindow would prompt or cancel
            // the close.
            IsExecuted = true;
            _owner.Close();
        }
    }
}
