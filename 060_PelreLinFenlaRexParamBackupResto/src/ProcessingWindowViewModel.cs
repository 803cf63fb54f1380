/*
 * Drives the progress window for one backup or restore run. Initialize picks a director for the
 * chosen action, builds one ProgressItem per step the director reports, and splits 100 percent of
 * the overall bar among those steps. The shared ProgressCallback is created in the constructor and
 * handed to the director factory, so it updates those items and TotalProgressValue while the
 * director executes. OnWindowLoaded queues Run on the dispatcher, so Initialize must be called
 * before the window loads. Until Run marks the run finished, closing the window or pressing Cancel
 * only sets the callback's Aborting flag, and only when the callback reports Abortable.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using PelreLin.FenlaRex.Core;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Threading;
using PELTELOR.ElreVia.Core.Online;
using PelreLin.FenlaRex.ControlLib;
using PELTELOR.ElreVia.Core;

namespace PelreLin.FenlaRex.ParamBackupRestore
{
    internal class ProcessingWindowViewModel : ValidatableViewModelBase
    {
        #region Fields
       
        private string _processingLabel = string.Empty;
        private double _totalProgressValue;
        private bool _isExecuted;
        private bool? _executeResult;
        private string _title = ParamBackupRestore.Resources.PROCESSING_WINDOW_TITLE;
        private readonly IParamMessageService _messageService;
        /// <summary>
        /// Set only by Initialize, and Run reads it, so Initialize must come first.
        /// </summary>
        private IParameterBackupRestoreDirector _director = null;
        /// <summary>
        /// Created once in the constructor around this view model and passed to the director
        /// factory, so step reports land in ProgressItems and TotalProgressValue.
        /// </summary>
        private readonly ProgressCallback _progressCallBack;

        private readonly Window _owner;

        public string ProcessingLable
        {
            get { return _processingLabel; }
            set { Set(ref _processingLabel, value); }
        }

        /// <summary>
        /// Holds one entry per director step, in step order; ProgressCallback finds the current
        /// entry by matching the step name against ProgressTitle.
        /// </summary>
        public ObservableCollection<ProgressItem> ProgressItems { get; } = new ObservableCollection<ProgressItem>();
        /// <summary>
        /// Accumulates the weighted increments reported through ProgressCallback; with the Percent
        /// shares from InitSubProgressBarPercent it reaches 100 once every step has completed all
        /// its items.
        /// </summary>
        public double TotalProgressValue
        {
            get { return _totalProgressValue; }
            set { Set(ref _totalProgressValue, value); }
        }

        /// <summary>
        /// 是否已执行
        /// </summary>
        public bool IsExecuted
        {
            get { return _isExecuted; }
            set { Set(ref _isExecuted, value); }
        }

        /// <summary>
        /// 执行结果
        /// true表示执行成功
        /// false表示执行失败
        /// null表示未执行
        /// </summary>
        public bool? ExecuteResult
        {
            get { return _executeResult; }
            set { Set(ref _executeResult, value); }
        }

        /// <summary>
        /// 备份还原进度框标题
        /// 动态变更,取决于选择的动作类型
        /// 备份、还原
        /// </summary>
        public string Title
        {
            get { return _title; }
            set { Set(ref _title, value); }
        }

        public ProgressCallback ProgressCallBack
        {
            get { return _progressCallBack; }
        }


        #endregion

        #region Ctors

        public ProcessingWindowViewModel(Window owner, IParamMessageService messageService)
        {
            _owner = owner;
            _messageService = messageService;
            _progressCallBack = new ProgressCallback(this);
            // An empty string makes the label show the default progress text from the start.
            SetProcessingLabel(string.Empty);
        }

        #endregion


        /// <summary>
        /// 初始化子进度框标题
        /// 动态变更,取决于选择的动作类型
        /// </summary>
        /// 备份：PROCESSING_WINDOW_TITLE_BACKUP
        /// 还原：PROCESSING_WINDOW_TITLE_RESTORE
        private void InitTitle(ActionType actionType)
        {
            // Any other action value leaves the title at its default set in the field initializer.
            if (actionType == ActionType.BACKUP_TO_FILE ||
                actionType == ActionType.BACKUP_TO_SD_CARD)
            {
                Title = ParamBackupRestore.Resources.PROCESSING_WINDOW_TITLE_BACKUP;
            }
            else if (actionType == ActionType.RESTORE_FROM_FILE ||
                actionType == ActionType.RESTORE_FROM_SD_CARD)
            {
                Title = ParamBackupRestore.Resources.PROCESSING_WINDOW_TITLE_RESTORE;
            }
        }
        /// <summary>
        /// 初始化
        /// 成功返回true
        /// 失败返回false
        /// </summary>
        public bool Initialize(IOnlineDevice22 onlineDevice,
                ActionType selectedAction, IConfigurationManager configurationManager)
        {
            // Returns true on every path that completes.
            InitTitle(selectedAction);
            var director = new ParamBackupRestoreDirectorFactory(onlineDevice,
                configurationManager.GetAllTargetDevices(), _progressCallBack);
            _director = director.GetDirector(selectedAction);

            // The sub-bars are fixed here from the step list, before Run starts, so progress
            // reports can find them by name.
            InitSubProgressBars(_director.GetAllSteps());

            return true;
        }
        public void SetProcessingLabel(string content)
        {
            // A null or empty content falls back to the generic progress text instead of blanking
            // the label.
            if (string.IsNullOrEmpty(content))
            {
                ProcessingLable = ParamBackupRestore.Resources.PROCESSING_WINDOW_PROGRESS;
                return;
            }
            ProcessingLable = content;
        }
        private void InitSubProgressBars(IEnumerable<StepInfo> steps)
        {
            foreach (var step in steps)
            {
                ProgressItems.Add(new ProgressItem { ProgressTitle = step.Name });
            }
            InitSubProgressBarPercent();
        }

        /// <summary>
        /// Shares of the overall bar are assigned by step count: one step gets 100, two get 40 and
        /// 60, and three or more give 10 to the first, 60 to the last and split 30 evenly among the
        /// middle ones, so five steps get 10, 10, 10, 10 and 60.
        /// </summary>
        private void InitSubProgressBarPercent()
        {
            var count = ProgressItems.Count;
            // With no steps, no Percent is set.
            if (count < 1)
            {
                return;
            }
            if (count == 1)
            {
                ProgressItems[0].Percent = 100;
            }
            else if (count == 2)
            {
                ProgressItems[0].Percent = 40;
                ProgressItems[1].Percent = 60;
            }
            else
            {
                ProgressItems[0].Percent = 10;
                ProgressItems[count - 1].Percent = 60;
                for (int i = 1; i < count - 1; i++)
                {
                    ProgressItems[i].Percent = 30.0 / (count - 2);
                }
            }
        }


        /// <summary>
        /// 窗口Loaded时触发
        /// </summary>
        public void OnWindowLoaded()
        {
            // 异步方式运行 备份与还原(否则,会阻塞窗口刷新,导致看不到窗口)
            DispatcherHelper.RunAsync(() =>
            {
                // This work runs from the dispatcher queue after the current work, so the window
                // can render first; the director must already be set by Initialize.
                Run();
            });
        }

        public RelayCommand<CancelEventArgs> ClosingWindowCommand
        {
            get
            {
                // Each read builds a new command; bound to the window's Closing event, it can set
                // CancelEventArgs.Cancel to keep the window open.
                return new RelayCommand<CancelEventArgs>(e => ClosingWindow(e));
            }
        }
        /// <summary>
        /// 若执行完毕,则直接关闭窗口
        /// 若中断不可用,则阻止窗体关闭
        /// 若中断可用,则提示用户是否中断执行,中断
        /// </summary>
        /// <param name="e"></param>
        private void ClosingWindow(CancelEventArgs e)
        {
            // Once Run has finished, the window closes without a prompt.
            if (IsExecuted)
            {
                return;
            }
            if (!ProgressCallBack.Abortable)
            {
                e.Cancel = true;
                return;
            }
            // Any answer other than Yes keeps the window open and the run going.
            if (MessageBox.Show(_owner, Resources.PROCESSING_WINDOW_CANCEL_MESSAGE,
            ProductName, MessageBoxButton.YesNo, MessageBoxImage.Warning)
                != MessageBoxResult.Yes)
            {
                e.Cancel = true;
                return;
            }
            // Only the flag on the shared callback is set; the window then closes without waiting
            // for the run to stop.
            ProgressCallBack.Aborting = true;
        }

        protected virtual string ProductName
        {
            get
            {
                string productName = "BribeLor-AX";
                // The first OEM customization provider that has a ProductName value supplies the
                // name; if none has one, the built-in default is kept.
                foreach (var provider in APEnvironment.OEMCustomizationProviders)
                {
                    if (!provider.HasValue(null, "ProductName"))
                    {
                        continue;
                    }
                    productName = (string)provider.GetValue(null, "ProductName");
                    break;
                }
                return productName;
            }
        }

        /// <summary>
        /// 取消按钮的Command
        /// </summary>
        public RelayCommand CancelButtonClickCommand
        {
            get
            {
                return new RelayCommand(OnCancelButtonClick);
            }
        }

        /// <summary>
        /// - 若中断不可用,则无动作
        /// - 若中断可用,则中断
        /// </summary>
        private void OnCancelButtonClick()
        {
            // While aborting is not allowed, the click is ignored.
            if (!ProgressCallBack.Abortable)
            {
                return;
            }
            ProgressCallBack.Aborting = true;
        }

        private void Run()
        {
            // The director's Execute runs the whole backup or restore in this call, reporting
            // progress through the shared callback.
            IEnumerable<IMessage> result = _director.Execute();
            foreach (IMessage message in result)
            {
                if (message != null)
                {
                    _messageService.AddMessage(message);
                }
            }
            // ExecuteResult is true only when no message carries the Error or FatalError bit, so
            // an empty result counts as success.
            ExecuteResult = !result.Any(msg => (msg.Severity &
                (Severity.Error | Severity.FatalError)) != 0);

            ProcessingLable = Resources.PROCESSING_WINDOW_FINISHED;

            // Set last, so closing the window only stops prompting after the finished label is
            // shown.
            IsExecuted = true;
        }

        protected IMessageService MessageService
        {
            get
            {
                return APEnvironment.Engine.MessageService;
            }
        }
    }
}
