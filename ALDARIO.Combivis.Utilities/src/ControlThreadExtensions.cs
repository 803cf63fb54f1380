// Missing vendor code (ALDARIO.Combivis.Utilities), written for part 091's parameter-list editor: running work off and on a control's UI thread.
using System;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace ALDARIO.Combivis.Utilities
{
    public static class ControlThreadExtensions
    {
        /// <summary>Runs the action on a worker thread.</summary>
        public static Task AsyncExecute(this Control control, Action action)
        {
            return Task.Run(action);
        }

        /// <summary>Runs the action on the control's UI thread without waiting (at once when already there or when the control has no window).</summary>
        public static void GUIThread(this Control control, Action action)
        {
            if (control.InvokeRequired && control.IsHandleCreated)
                control.BeginInvoke(action);
            else
                action();
        }

        /// <summary>Runs the action on the control's UI thread and waits for it.</summary>
        public static void GUIThreadSync(this Control control, Action action)
        {
            if (control.InvokeRequired && control.IsHandleCreated)
                control.Invoke(action);
            else
                action();
        }
    }
}
