using System;
using System.IO;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace ALDARIO.Combivis.AddOns.Studio.Tests
{
    /// <summary>Starts the host as the launcher does (profile, system instances) and gives a test a primary project and the main window.</summary>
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

        /// <summary>Runs the action with a new primary project and the main window (not shown); both are gone afterwards.</summary>
        public static void WithProjectAndFrame(Action<IProject> action)
        {
            Ensure();
            IProject project = SystemInstances.Engine.Projects.CreateProject(Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".project"), true);
            SystemInstances.Engine.Frame = ComponentManager.Singleton.CreateInstance<IFrame>(GUID_FRAME);
            try
            {
                action(project);
            }
            finally
            {
                SystemInstances.Engine.Frame = null;
                project.Close();
            }
        }

        /// <summary>The object of the project with that name.</summary>
        public static IObject Find(IProject project, string name)
        {
            Guid guid = SystemInstances.ObjectMgr.GetAllObjects(project.Handle, name).Single();
            return SystemInstances.ObjectMgr.GetObjectToRead(project.Handle, guid).Object;
        }
    }
}
