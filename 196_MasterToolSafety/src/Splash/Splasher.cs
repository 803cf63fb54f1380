// Missing file of this part (not shipped), written for this build.
using System;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;

namespace MasterToolSafety.Splash
{
    /// <summary>
    /// Shows the splash screen on the calling (UI) thread while the program starts; other threads
    /// report their progress to it.
    /// </summary>
    public static class Splasher
    {
        static SplashForm s_form;

        /// <summary>
        /// Shows the splash screen. <paramref name="progressBarColor"/> is "red; green; blue" (e.g.
        /// "255; 216; 0"), read in <paramref name="culture"/>.
        /// </summary>
        public static void Show(CultureInfo culture, string progressBarColor)
        {
            if (s_form != null)
                return;
            int[] rgb = progressBarColor.Split(';').Select(part => int.Parse(part.Trim(), NumberStyles.Integer, culture)).ToArray();
            if (rgb.Length != 3)
                throw new FormatException(string.Format(CultureInfo.InvariantCulture, "'{0}' is no colour of the form 'red; green; blue'.", progressBarColor));
            s_form = new SplashForm(Color.FromArgb(rgb[0], rgb[1], rgb[2]));
            s_form.Show();
            s_form.Update();
        }

        /// <summary>Shows the job and the progress on the splash screen (from any thread); nothing when it is closed.</summary>
        public static void SetStatusInfo(string currentJob, int completedJobs, int totalJobs)
        {
            SplashForm form = s_form;
            if (form != null && !form.IsDisposed)
                form.SetStatusInfo(currentJob, completedJobs, totalJobs);
        }

        /// <summary>Closes the splash screen; later calls do nothing.</summary>
        public static void Close()
        {
            SplashForm form = s_form;
            s_form = null;
            if (form == null || form.IsDisposed)
                return;
            if (form.InvokeRequired)
                form.Invoke(new MethodInvoker(form.Close));
            else
                form.Close();
        }
    }
}
