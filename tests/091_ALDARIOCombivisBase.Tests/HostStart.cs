using System;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Views;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace ALDARIO.Combivis.Base.Tests
{
    /// <summary>Starts the host as the launcher does: its profile, its system instances, and (for a test that needs it) the main window.</summary>
    static class HostStart
    {
        static readonly Guid GUID_FRAME = new Guid("{F9E83065-701C-4cb4-90D4-DDC4C1FB8EB6}");

        public static void Ensure()
        {
            if (ComponentManager.Singleton.ActiveProfile == null)
                ComponentManager.Singleton.ActiveProfileName = ProfileList.DefaultProfileName;
            if (SystemInstances.EngineOrNull == null)
                ComponentManager.Singleton.CreateSystemInstances(null);
        }

        public static void WithFrame(Action action)
        {
            SystemInstances.Engine.Frame = ComponentManager.Singleton.CreateInstance<IFrame>(GUID_FRAME);
            try
            {
                action();
            }
            finally
            {
                SystemInstances.Engine.Frame = null;
            }
        }

        /// <summary>Runs the action while a timer on this thread clicks the accept button of the first open form of type T (as the user would).</summary>
        public static void AcceptingDialog<T>(Action action) where T : class
        {
            using (var timer = new Timer { Interval = 100 })
            {
                timer.Tick += (s, e) =>
                {
                    Form form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f is T && f.Visible);
                    if (form != null && form.AcceptButton != null)
                    {
                        timer.Stop();
                        form.AcceptButton.PerformClick();
                    }
                };
                timer.Start();
                action();
            }
        }
    }
}
