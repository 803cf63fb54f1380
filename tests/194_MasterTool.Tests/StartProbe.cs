using System;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;

namespace MasterTool.Tests
{
    /// <summary>
    /// A plug-in of the test, loaded by the program when it is started from the test's folder. When the variable
    /// MT_TEST_PROBE is set, it reports, once the main window is up, the open windows, the menus of the main window and
    /// the program's licence on the console, then ends the program.
    /// </summary>
    [TypeGuid("{7c1e5a90-3b64-4f2d-8e17-5a9c0d2b6e41}")]
    [SystemInterface("MasterTool.Tests.StartProbe")]
    public class StartProbe
    {
        readonly Timer _timer;
        int _nTicks;

        public StartProbe()
        {
            if (Environment.GetEnvironmentVariable("MT_TEST_PROBE") == null)
                return;
            _timer = new Timer { Interval = 250 };
            _timer.Tick += OnTick;
            _timer.Start();
        }

        void OnTick(object sender, EventArgs e)
        {
            Form main = SystemInstances.EngineOrNull?.Frame?.Form;
            if (main == null || !main.Visible || ++_nTicks < 8)
                return;
            _timer.Stop();
            Console.WriteLine("windows: " + string.Join(", ", Application.OpenForms.Cast<Form>().Select(f => f.GetType().Name)));
            Console.WriteLine("title: " + main.Text);
            foreach (ToolStripMenuItem menu in main.MainMenuStrip.Items)
                Console.WriteLine("menu: " + menu.Text + ": " + string.Join(", ", menu.DropDownItems.Cast<ToolStripItem>().Select(i => i.Text)));
            var license = Key.SoftwareInformation.Instance.License;
            Console.WriteLine("licence: valid=" + license.IsValid + ", edition=" + license.ProductCode.LicenseName);
            Console.WriteLine("profile: " + ComponentManager.Singleton.ActiveProfileName);
            Console.WriteLine("project: " + SystemInstances.Engine.Projects.PrimaryProject?.Path);
            Console.Out.Flush();
            Environment.Exit(3);
        }
    }
}
