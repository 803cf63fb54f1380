/*
 * Serves as the shared view-model for an online download dialog that lists files from a chosen
 * server and blocks closing, refreshing or switching servers while downloads run unless the user
 * agrees to cancel them. Subclasses supply the server list, the server switch and the file-list
 * fetch. The base class runs that fetch on a BackgroundWorker and fills DownloadItems when it
 * completes. Setting SelectedServer calls SetSelectedServer and then Refresh, which stops any
 * fetch still running, clears the list and starts a new one. Init must run first, so the worker
 * has its handlers before any selection starts it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using GalaSoft.MvvmLight.Command;
using PelreLin.FenlaRex.ControlLib;

namespace PelreLin.FwPkg.Update
{
    internal abstract class OnlineDownloadVMBase : ValidatableViewModelBase, IOnlineDownloadVM, IDisposable
    {
        /// <summary>
        /// 文件下载器
        /// </summary>
        private readonly Lazy<IFileDownloader> _downloadManager = new Lazy<IFileDownloader>(() => new FileDownloader());

        /// <summary>
        /// 简易后台文件刷新器
        /// </summary>
        private readonly BackgroundWorker _worker = new BackgroundWorker();

        /// <summary>
        /// 文件下载器
        /// </summary>
        public IFileDownloader DownloadManager
        {
            get { return _downloadManager.Value; }
        }

        public Window Owner { get; set; }

        public abstract string Base_Url { get; }

        /// <summary>
        /// 服务器列表
        /// </summary>
        public ObservableCollection<ServerItem> ServerList { get; } = new ObservableCollection<ServerItem>();

        /// <summary>
        /// 文件列表
        /// </summary>
        public ObservableCollection<IDownloadItem> DownloadItems { get; } = new ObservableCollection<IDownloadItem>();

        internal OnlineDownloadVMBase(Window owner)
        {
            Owner = owner;
        }

        internal OnlineDownloadVMBase() { }

        /// <summary>
        /// 初始化
        /// </summary>
        public void Init()
        {
            // The handlers are attached before InitServerList. Choosing a server there would start
            // the worker through Refresh.
            _worker.DoWork += OnRefresh;
            _worker.RunWorkerCompleted += OnRefreshCompleted;
            // Without this flag, the CancelAsync call in Refresh would throw instead of asking
            // OnRefresh to stop.
            _worker.WorkerSupportsCancellation = true;

            InitServerList();
        }

        /// <summary>
        /// 当前选中服务器
        /// </summary>
        public virtual ServerItem SelectedServer
        {
            get { return _selectedServer; }
            set
            {
                var origServer = _selectedServer;
                Set(ref _selectedServer, value);
                RaisePropertyChanged(nameof(SelectedServer));
                // Assigning the current server again, as OnServerSelectionChanged does to revert,
                // skips the server switch and the reload. The property-change notification still
                // fires, so the view re-syncs.
                if (origServer != value)
                {
                    SetSelectedServer(value.ServerType);
                    Refresh();
                }
            }
        }
        private ServerItem _selectedServer;

        /// <summary>
        /// 对话框返回结果
        /// </summary>
        public bool? DialogResult
        {
            get { return _dialogResult; }
            set { Set(ref _dialogResult, value); }
        }
        private bool? _dialogResult;

        /// <summary>
        /// 关闭窗口事件命令
        /// </summary>
        public RelayCommand<System.ComponentModel.CancelEventArgs> ClosingWindowCommand
        {
            get
            {
                return new RelayCommand<System.ComponentModel.CancelEventArgs>(
                    (e) =>
                    {
                        ClosingWindow(e);
                    });
            }
        }

        private void ClosingWindow(System.ComponentModel.CancelEventArgs e)
        {
            // When the user refuses to cancel active downloads, the close is vetoed and
            // DialogResult is reset to null.
            if (!PromptCancelDownloadingMessage())
            {
                DialogResult = null;
                e.Cancel = true;
            }
        }

        /// <summary>
        /// 弹出将丢失数据提示框
        /// </summary>
        /// <returns>返回用户选择</returns>
        private bool PromptCancelDownloadingMessage()
        {
            // The query is not run here. It runs in Any and again in the foreach, so the loop sees
            // the items that are downloading at that moment.
            var disposings = DownloadItems.Where(item => item.IsDownloading);
            if (disposings.Any())
            {
                var result = MessageBoxResult.None;
                if (Owner == null)
                {
                    result = MessageBox.Show(Properties.Resources.ONLINE_DOWNLOAD_WINDOW_CLOSING_WARNING, Properties.Resources.PRODUCT_NAME, MessageBoxButton.YesNo, MessageBoxImage.Warning);
                }
                else
                {
                    result = MessageBox.Show(Owner, Properties.Resources.ONLINE_DOWNLOAD_WINDOW_CLOSING_WARNING, Properties.Resources.PRODUCT_NAME, MessageBoxButton.YesNo, MessageBoxImage.Warning);
                }
                // Only Yes lets the caller go ahead, and only then are the active downloads
                // cancelled. No keeps them running.
                var flag = result == MessageBoxResult.Yes;
                if (flag)
                {
                    foreach (var disposing in disposings)
                    {
                        disposing.CancelDownload();
                     }
                }
                return flag;
            }
            // With nothing downloading, no prompt is shown and the caller may continue.
            return true;
        }

        public RelayCommand EscKeyDownCommand
        {
            get
            {
                return new RelayCommand(
                    () => OnEscKeyDown());
            }
        }

        private void OnEscKeyDown()
        {
            // Escape sets DialogResult to false, while the closing guard reports null for a vetoed
            // close.
            DialogResult = false;
        }

        /// <summary>
        /// 是否有错误产生(控制是否显示错误提示信息)
        /// </summary>
        public bool HasError
        {
            get { return _hasError; }
            set { Set(ref _hasError, value); }
        }
        private bool _hasError = false;

        /// <summary>
        /// 刷新按钮命令
        /// </summary>
        public RelayCommand RefreshBtnClickCommand
        {
            get
            {
                return new RelayCommand(() => OnRefreshBtnClick());
            }
        }

        private void OnRefreshBtnClick()
        {
            // A refresh clears DownloadItems, so the user must first agree to cancel any active
            // downloads.
            if (!PromptCancelDownloadingMessage())
            {
                return;
            }
            Refresh();
        }

        /// <summary>
        /// 请求文件列表方法
        /// </summary>
        abstract protected void OnRefresh(object sender, DoWorkEventArgs e);

        /// <summary>
        /// 初始化服务器列表
        /// </summary>
        abstract protected void InitServerList();

        /// <summary>
        /// 设置当前选中的服务器
        /// </summary>
        /// <param name="type"></param>
        abstract protected void SetSelectedServer(OnlineDownloadServerType type);

        /// <summary>
        /// 刷新下载器文件列表看板
        /// </summary>
        private async Task Refresh()
        {
            // A fetch that is still running is asked to cancel. The new fetch starts only after it
            // ends, because RunWorkerAsync throws on a busy worker.
            if (_worker.IsBusy)
            {
                _worker.CancelAsync();
                if (!await WaitWorkThread())
                {
                    // If the old fetch has not stopped within the wait, the refresh is dropped and
                    // the old fetch's results stay in place.
                    return;
                }
            }
            // The error flag is reset, the loading flag set and the old list cleared before the
            // new fetch starts. This lets the view show a loading state instead of stale results.
            HasError = false;
            IsLoading = true;
            DownloadItems.Clear();
            _worker.RunWorkerAsync();
        }

        /// <summary>
        /// 文件列表刷新完成回调
        /// </summary>
        private void OnRefreshCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Loading ends on every outcome. Cancellation leaves the error flag as it was, because
            // Refresh has already started or is starting a new fetch.
            IsLoading = false;
            if (e.Cancelled)
            {
                return;
            }
            if (e.Error != null)
            {
                HasError = true;
                return;
            }
            var list = e.Result as IList<IDownloadItem>;
            // A fetch that returns no list, or an empty one, counts as an error, the same as one
            // that threw.
            if (list == null || !list.Any())
            {
                HasError = true;
                return;
            }
            foreach (var item in list)
            {
                DownloadItems.Add(item);
            }
        }

        /// <summary>
        /// 等待线程运行完成与否
        /// </summary>
        /// <returns></returns>
        async private Task<bool> WaitWorkThread()
        {
            // The busy check polls on a pool thread so the UI thread stays free while the worker
            // finishes.
            return await Task.Run(() =>
            {
                var count = 0;
                while (_worker.IsBusy)
                {
                    // Example: the count goes 0 through 5 with a 500 ms sleep after each check,
                    // and the seventh check (6 > 5) gives up. So a busy worker gets about 3
                    // seconds before false is returned.
                    if (count++ > 5)
                    {
                        return false;
                    }
                    Thread.Sleep(500);
                }
                return true;
            });
        }

        /// <summary>
        /// 加载中
        /// </summary>
        public bool IsLoading
        {
            get { return _isLoading; }
            set { Set(ref _isLoading, value); }
        }
        private bool _isLoading;

        virtual public string WindowTitle
        {
            get
            {
                return Properties.Resources.ONLINE_DOWNLOAD_WINDOW_TITLE;
            }
        }

        /// <summary>
        /// 服务器切换命令
        /// </summary>
        public RelayCommand<SelectionChangedEventArgs> SeverSelectionChangedCommand
        {
            get
            {
                return new RelayCommand<SelectionChangedEventArgs>(
                    (e) =>
                    {
                        OnServerSelectionChanged(e);
                    });
            }
        }

        /// <summary>
        /// 当前选中的服务器发生切换
        /// </summary>
        /// <param name="e"></param>
        private void OnServerSelectionChanged(SelectionChangedEventArgs e)
        {
            // A change with no added ServerItem, such as a cleared selection, is treated as
            // invalid and reverts to the current server.
            var item = e.AddedItems?.Count > 0 ? e.AddedItems[0] as ServerItem : null;
            if (item == null)
            {
                SelectedServer = _selectedServer;
                e.Handled = true;
                return;
            }

            // Reselecting the same server needs no prompt. Switching to another server reloads the
            // list, so active downloads must be cancelled first or the switch is reverted.
            if (item != SelectedServer && !PromptCancelDownloadingMessage())
            {
                SelectedServer = _selectedServer;
                e.Handled = true;
                return;
            }

            SelectedServer = item;

            // Marking the event handled stops it from reaching other handlers of the selection
            // change.
            e.Handled = true;
        }

        #region 释放处理
        // 标准实现
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
            // The flag makes repeated Dispose calls do nothing. Only the worker is released, and
            // only when called through Dispose().
            if (!_disposed)
            {
                if (disposing)
                {
                    _worker.Dispose();
                }
                _disposed = true;
            }
        }

        private bool _disposed;
        #endregion
    }
}
