using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Views;
using Xunit;

namespace PELTELOR.ElreVia.SafetyVersion.Tests
{
    /// <summary>
    /// The program folder holds no signed safety manifest, so the installation check refuses: each job ends in the
    /// refusal message and the request to close the program (Application.Exit, which closes the main window and
    /// leaves the test process running).
    /// </summary>
    public class SafetyVersionTests
    {
        /// <summary>Starts the host with its main window shown, runs the action and returns the captions of the
        /// other windows that opened meanwhile (each is closed as soon as it shows).</summary>
        static List<string> RunInProgram(Action<IFrame> action, out bool bMainWindowClosed)
        {
            // Each on a thread of its own: after Application.Exit, Mono ends at once every later message loop of the thread.
            List<string> result = null;
            bool bClosed = false;
            Exception error = null;
            var thread = new Thread(() =>
            {
                try { result = RunOnThisThread(action, out bClosed); }
                catch (Exception ex) { error = ex; }
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            thread.Join();
            if (error != null)
                throw new AggregateException(error);
            bMainWindowClosed = bClosed;
            return result;
        }

        static List<string> RunOnThisThread(Action<IFrame> action, out bool bMainWindowClosed)
        {
            ComponentManager.Singleton.CreateSystemInstances(null);
            var frame = ComponentManager.Singleton.CreateInstance<IFrame>(new Guid("{F9E83065-701C-4cb4-90D4-DDC4C1FB8EB6}"));
            SystemInstances.Engine.Frame = frame;
            frame.Form.Show();
            var captions = new List<string>();
            using (var timer = new System.Windows.Forms.Timer { Interval = 100 })
            {
                timer.Tick += (s, e) =>
                {
                    foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f != frame.Form).ToList())
                    {
                        captions.Add(form.Text);
                        form.Close();
                    }
                };
                timer.Start();
                action(frame);
            }
            bMainWindowClosed = !frame.Form.Visible;
            frame.Form.Dispose();
            return captions;
        }

        [Fact]
        public void AboutSafetyCommand_InTheHelpMenu_RefusesTheUncheckedInstallation()
        {
            bool bClosed;
            List<string> captions = RunInProgram(frame =>
            {
                var help = frame.Form.MainMenuStrip.Items.Cast<ToolStripMenuItem>().Single(m => m.Text == "Help");
                help.DropDownItems.Cast<ToolStripItem>().Single(i => i.Text == "Safety Version Information").PerformClick();
            }, out bClosed);

            Assert.Equal(new[] { "ELREVIA Safety" }, captions);
            Assert.True(bClosed);
        }

        [Fact]
        public void VersionService_WithoutSignedManifest_GivesNullAndAsksTheProgramToExit()
        {
            string stVersion = "unset";
            bool bClosed;
            List<string> captions = RunInProgram(frame =>
            {
                var service = ComponentManager.Singleton.CreateInstance<ISafetyVersionService>(new Guid("{865521D4-F39C-42B3-A803-984784EB391D}"));
                stVersion = service.GetPartialVersionString();
            }, out bClosed);

            Assert.Null(stVersion);
            Assert.Equal(new[] { "ELREVIA Safety" }, captions);
            Assert.True(bClosed);
        }
    }
}
