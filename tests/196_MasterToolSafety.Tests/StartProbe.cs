using System;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;

namespace MasterToolSafety.Tests
{
    /// <summary>
    /// A plug-in of the test, loaded by the program when it is started from the test's folder. When the
    /// variable MTS_TEST_PROBE is set, it reports, once the main window is up, the open windows and the menus of
    /// the main window on the console, then ends the program. When MTS_TEST_FAILING_UIREADY is set, its handler of the
    /// engine's UIReady (called before the program's own) fails.
    /// </summary>
    [TypeGuid("{0d6f4b8e-5a21-4f3c-9c4e-2b7d1e6a9f30}")]
    [SystemInterface("MasterToolSafety.Tests.StartProbe")]
    public class StartProbe : ISystemInstanceRequiresInitialization
    {
        readonly Timer _timer;
        int _nTicks;

        public StartProbe()
        {
            if (Environment.GetEnvironmentVariable("MTS_TEST_PROBE") == null)
                return;
            _timer = new Timer { Interval = 250 };
            _timer.Tick += OnTick;
            _timer.Start();
        }

        public void OnAllSystemInstancesAvailable()
        {
            if (Environment.GetEnvironmentVariable("MTS_TEST_FAILING_UIREADY") != null)
                SystemInstances.Engine.UIReady += FailAtStart;
        }

        void FailAtStart()
        {
            throw new InvalidOperationException("the probe's start fails");
        }

        void OnTick(object sender, EventArgs e)
        {
            Form[] forms = Application.OpenForms.Cast<Form>().ToArray();
            Form main = SystemInstances.EngineOrNull?.Frame?.Form;
            bool bDialogOpen = forms.Any(f => f != main && f.Modal);
            if (main == null || !main.Visible || (!bDialogOpen && ++_nTicks < 40))
                return;
            _timer.Stop();
            Console.WriteLine("windows: " + string.Join(", ", forms.Select(f => f.GetType().Name + (f.Modal ? " (modal)" : ""))));
            foreach (ToolStripMenuItem menu in main.MainMenuStrip.Items)
                Console.WriteLine("menu: " + menu.Text + ": " + string.Join(", ", menu.DropDownItems.Cast<ToolStripItem>().Select(i => i.Text)));
            Console.Out.Flush();
            Environment.Exit(3);
        }
    }
}
