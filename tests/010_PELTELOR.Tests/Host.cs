using System;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.STObject;
using PELTELOR.ElreVia.VarDeclObject;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CloneDetection.Tests
{
    /// <summary>The stand-in host with its main window, started from the test bin/; a primary project of structured text POUs per test.</summary>
    internal sealed class Host : IDisposable
    {
        static readonly Guid GUID_FRAME = new Guid("{F9E83065-701C-4cb4-90D4-DDC4C1FB8EB6}");
        static readonly Guid GUID_POU = new Guid("{6F9DAC99-8DE1-4efc-8465-68AC443B7D08}");
        static readonly Guid GUID_ST_IMPLEMENTATION = new Guid("{3B83B776-FB25-43b8-99F2-3C507C9143FC}");
        internal static readonly Guid GUID_RESULT_VIEW_FACTORY = new Guid("{DBEF4840-E334-4479-BE02-138ACA9BEC11}");

        static IFrame s_frame;

        public Host()
        {
            if (s_frame == null)
            {
                ComponentManager.Singleton.CreateSystemInstances(null);
                s_frame = ComponentManager.Singleton.CreateInstance<IFrame>(GUID_FRAME);
                SystemInstances.Engine.Frame = s_frame;
                s_frame.Form.Show();
            }
            foreach (IView view in s_frame.GetViews())
                s_frame.CloseView(view);
            IProject project = SystemInstances.Engine.Projects.CreateProject("010test_" + Guid.NewGuid().ToString("N") + ".project", true);
            Project = project.Handle;
            Application = SystemInstances.ObjectMgr.AddObject(Project, Guid.Empty, Guid.NewGuid(), new PELTELOR.ElreVia.StandIn.ApplicationObject(), "App", -1);
            project.ActiveApplication = Application;
        }

        public int Project { get; }

        public Guid Application { get; }

        public void Dispose()
        {
            SystemInstances.Engine.Projects.GetProjectByHandle(Project)?.Close();
        }

        /// <summary>A program of the host's POU type with the declaration and the structured text, below the application.</summary>
        public Guid Program(string stName, string stVariables, string stCode)
        {
            var pou = ComponentManager.Singleton.CreateInstance<IPOUObject>(GUID_POU);
            ((ITextVarDeclObject)pou.Interface).TextDocument.Text = "PROGRAM " + stName + "\nVAR\n" + stVariables + "END_VAR\n";
            var implementation = ComponentManager.Singleton.CreateInstance<ISTImplementationObject>(GUID_ST_IMPLEMENTATION);
            implementation.TextDocument.Text = stCode;
            pou.Implementation = (IObject)implementation;
            return SystemInstances.ObjectMgr.AddObject(Project, Application, Guid.NewGuid(), pou, stName, -1);
        }

        /// <summary>The views of the result view factory that are open.</summary>
        internal static IView[] ResultViews => s_frame.GetViews(GUID_RESULT_VIEW_FACTORY);

        internal static Control Find(Control control, string stName)
        {
            return control.Controls.Find(stName, true).Single();
        }
    }
}
