using System;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

namespace PelreLin.FenlaRex
{
    internal class Splasher
    {
        /// <summary>
        /// The splash form shown by <see cref="Splasher"/>.
        /// </summary>
        static SplashForm _form;

        /// <summary>
        /// The <see cref="Splasher"/> instance setup thread.
        /// </summary>
        static Thread _thread;

        /// <summary>
        /// Signalled once the splash form's window handle exists.
        /// </summary>
        static readonly ManualResetEvent _ready = new ManualResetEvent(false);

        /// <summary>
        /// Event fires when instance of <see cref="Splasher"/> is ready.
        /// </summary>
        public static event EventHandler<EventArgs> FormCreated;

        /// <summary>
        /// Shows the <see cref="Splasher"/> instance in threaded manner.
        /// </summary>
        public static void Show()
        {
            // Only one splash thread is started; later calls do nothing until Close clears the
            // thread reference.
            if (_thread != null) return;

            // Windows Forms needs a single-threaded apartment, and IsBackground keeps the splash
            // thread from holding the process open once the main thread ends.
            _ready.Reset();
            _thread = new Thread(ThreadProc);
            _thread.IsBackground = true;
            _thread.SetApartmentState(ApartmentState.STA);
            _thread.Start();
        }

        /// <summary>
        /// Hide the <see cref="Splasher"/> instance from desktop.
        /// </summary>
        public static void Close()
        {
            if (_thread == null) return;
            _ready.WaitOne();

            // The form belongs to the splash thread, so Close is marshalled onto it with Invoke;
            // any failure there is swallowed so shutdown continues.
            try { _form.Invoke(new MethodInvoker(_form.Close)); }
            catch { }
            _form = null;
            _thread = null;
        }

        public static void SetStatusInfo(string stCurrentJob, int nCompletedJobs, int nTotalJobs)
        {
            // Status updates before the form exists, or after Close, are ignored.
            if (_form == null) return;
            _form.SetStatusInfo(stCurrentJob, nCompletedJobs, nTotalJobs);
        }


        /// <summary>
        /// Runs on the splash thread: FormCreated is raised there before the message loop starts,
        /// so handlers run on this thread.
        /// </summary>
        static void ThreadProc()
        {
            _form = new SplashForm();
            _form.HandleCreated += delegate { _ready.Set(); };
            OnFormCreated();
            Application.Run(_form);
        }
        protected static void OnFormCreated()
        {
            if (null != FormCreated)
                FormCreated(typeof(Splasher), EventArgs.Empty);
        }
    }
}
