// Missing vendor code (ALDARIO.WPFLibrary), written for part 086: the WPF application inside the WinForms host.
using System.Windows;

namespace ALDARIO.WPFLibrary
{
    /// <summary>
    /// The WPF application of the process. The host's main window is WinForms; WPF windows (e.g. the
    /// update dialog) need an Application object for their resources, and it must not end the
    /// process when the last WPF window closes.
    /// </summary>
    public class App : Application
    {
        /// <summary>Creates the application object once (nothing when one exists).</summary>
        public static void InitApp()
        {
            if (Current == null)
                new App { ShutdownMode = ShutdownMode.OnExplicitShutdown };
        }
    }
}
