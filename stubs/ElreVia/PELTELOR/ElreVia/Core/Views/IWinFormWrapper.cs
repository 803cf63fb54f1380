// Stand-in of the host (IDE core) type IWinFormWrapper : a plain replacement so the parts compile and run; not the real host.
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Core.Views
{
    /// <summary>The main window as owner of dialogs.</summary>
    public interface IWinFormWrapper : IWin32Window
    {
        /// <summary>True when the caller is on another thread than the main window's.</summary>
        bool InvokeRequired { get; }

        /// <summary>Runs the method on the window's thread and returns its result.</summary>
        object Invoke(System.Delegate method, params object[] args);


        System.Windows.Forms.Cursor Cursor { get; set; }
    }
}
