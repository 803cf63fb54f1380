// Missing file of this part (not shipped), written for this build from its caller (Program): the splash screen of the
// start, made by the factory the program set up (SplashSetup).
using System.Globalization;
using System.Threading;

namespace MasterTool
{
    internal static class Splasher
    {
        static ISplash s_splash;

        /// <summary>The icon, title and factory of the splash (set by SetUserInterface).</summary>
        public static SplashSetup SplashSetup { get; set; }

        /// <summary>Shows the splash in the given culture; nothing when no splash was set up or one is shown.</summary>
        public static void Show(CultureInfo culture)
        {
            if (s_splash != null || SplashSetup?.Factory == null)
                return;
            CultureInfo previous = Thread.CurrentThread.CurrentUICulture;
            Thread.CurrentThread.CurrentUICulture = culture;
            try
            {
                s_splash = SplashSetup.Factory.CreateSplash();
                s_splash.ShowSplash();
            }
            finally
            {
                Thread.CurrentThread.CurrentUICulture = previous;
            }
        }

        /// <summary>Shows the job and the progress (from any thread); nothing when no splash is shown.</summary>
        public static void SetStatusInfo(string currentJob, int completedJobs, int totalJobs)
        {
            s_splash?.SetStatusInfo(currentJob, completedJobs, totalJobs);
        }

        /// <summary>Closes the splash; later calls do nothing.</summary>
        public static void Close()
        {
            ISplash splash = s_splash;
            s_splash = null;
            splash?.CloseSplash();
        }
    }
}
