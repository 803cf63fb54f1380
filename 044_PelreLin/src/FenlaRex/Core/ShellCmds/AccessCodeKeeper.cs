/*
 * Keeps a held access code alive by running a keep task every 90 seconds until the code is
 * released. GotAccessCode stores the code and starts a repeating timer, and each tick hands the
 * code and the remembered shell executor to the keep task. A shell command whose text contains the
 * code pauses the timer when it begins and restarts it when it ends, so no keep task runs during
 * that command. ReleaseAccessCode clears the code and disposes the timer, and a later
 * GotAccessCode builds a new one.
 */
using System;
using System.Timers;
using PelreLin.FenlaRex.Core.Interface.ShellCmds;
using PelreLin.FenlaRex.Core.Interface.Services;
using PELTELOR.ElreVia.Core.Components;
namespace PelreLin.FenlaRex.Core.ShellCmds
{
    [TypeGuid("{6CCF3BD9-9560-4BCE-AB65-63D3D21390CC}")]
    public class AccessCodeKeeper : IAccessCodeKeeper, IDisposable
    {

        /// <summary>
        /// System.Timers.Timer takes its interval in milliseconds, so 90000 means 90 seconds.
        /// </summary>
        private const double ACCESS_CODE_KEEP_INTERVAL_TIME = 90000;

        private bool _disposed;

        public AccessCodeKeeper():base()
        {
            // The timer is built here but not started; only StartTimer starts it.
            this.InitKeeperTimer();
        }

        public AccessCodeKeeper(IAccessCodeKeepTask accessCodeKeepTask):this()
        {
            this.AccessCodeKeepTask = accessCodeKeepTask;
        }

        /// <summary>
        /// Create returns this same instance with its task replaced, not a new keeper.
        /// </summary>
        public IAccessCodeKeeper Create(IAccessCodeKeepTask accessCodeKeepTask)
        {
            this.AccessCodeKeepTask = accessCodeKeepTask;
            return this;
        }

        protected virtual IShellCmdExecutor CurrentExecutor { get; set; }

        protected Timer KeeperTimer { get; set; }

        protected virtual ILogWrapper Logger => APEnvironment.LogWrapper;

        private string CurrentAccessCode { get; set; }

        private IAccessCodeKeepTask AccessCodeKeepTask { get; set; }

        public void OnBeginExecuteShellCommand(IShellCmdExecutor executor, string sCmd)
        {
            // Only the first executor seen is kept, and every later tick passes that one to the
            // task; before any command begins, the task gets null.
            if(CurrentExecutor == null)
            {
                CurrentExecutor = executor;
            }
            if (string.IsNullOrWhiteSpace(sCmd))
            {
                return;
            }
            if(string.IsNullOrWhiteSpace(CurrentAccessCode))
            {
                return;
            }
            // This is a substring match, so any command text that includes the code pauses the
            // keep task.
            if (sCmd.Contains(CurrentAccessCode))
            {
                KeeperTimer?.Stop();
            }
        }

        public void OnEndExecuteShellCommand(string sCmd, IAsyncResult result)
        {
            if (string.IsNullOrWhiteSpace(sCmd))
            {
                return;
            }
            if (string.IsNullOrWhiteSpace(CurrentAccessCode))
            {
                return;
            }
            if (sCmd.Contains(CurrentAccessCode))
            {
                this.StartTimer();
            }
        }

        public void GotAccessCode(string accessCode)
        {
            this.CurrentAccessCode = accessCode;
            this.StartTimer();
        }

        public void ReleaseAccessCode(string accessCode)
        {
            this.CurrentAccessCode = string.Empty;            
            // DisposeTimer sets KeeperTimer to null, which makes StartTimer create a fresh timer
            // when the next code arrives.
            this.DisposeTimer();
        }

        private void StartTimer()
        {
            if (this.KeeperTimer == null)
            {
                this.InitKeeperTimer();
            }
            this.KeeperTimer.Start();
        }

        private void DisposeTimer()
        {
            if (this.KeeperTimer == null)
            {
                return;
            }
            this.KeeperTimer.Stop();
            this.KeeperTimer.Dispose();
            this.KeeperTimer = null;
        }

        private void Elapsed(object sender, ElapsedEventArgs e)
        {
            // A tick that fires after the code was cleared does nothing.
            if(string.IsNullOrWhiteSpace(this.CurrentAccessCode))
            {
                return;
            }
            this.AccessCodeKeepTask?.Execute(this.CurrentExecutor, this.CurrentAccessCode);
        }

        private void InitKeeperTimer()
        {
            this.KeeperTimer = new Timer();
            this.KeeperTimer.Elapsed += this.Elapsed;
            // AutoReset keeps the timer firing every interval until it is stopped.
            this.KeeperTimer.AutoReset = true;
            this.KeeperTimer.Interval = ACCESS_CODE_KEEP_INTERVAL_TIME;
        }

        public bool Disposed => this._disposed;

        protected virtual void Dispose(bool disposing)
        {
            if (this._disposed)
            {
                return;
            }
            if (disposing)
            {
                this.DisposeTimer();
            }
            this._disposed = true;
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
