using System;
using System.IO;
using System.Linq;
using ALDARIO.Combivis.Base.ParameterList;
using PELTELOR.ElreVia.CNCEditor;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using Xunit;

namespace ALDARIO.Combivis.Base.Tests
{
    /// <summary>A project with a parameter list and 119's CNC program, through the host's Save Project and Open Project.</summary>
    public class SaveProjectTests
    {
        static readonly Guid CNC_OBJECT_FACTORY = new Guid("{D0395884-BF1B-498b-A8B1-B6216B403120}");
        static readonly Guid SAVE_PROJECT_COMMAND = new Guid("{C5F08A31-7E62-4B9D-8D14-2A6E9F0B7C58}");
        static readonly Guid OPEN_PROJECT_COMMAND = new Guid("{3E6B0F7A-2C41-4D8E-9A15-7B2C9D0E4F61}");

        static SaveProjectTests()
        {
            HostStart.Ensure();
            ListBuilder.LoadDescription();
        }

        /// <summary>Fix: the archive refused the CNC program's text document and the list's entry helper, so Save Project left both out.</summary>
        [Fact]
        public void SavedProject_OpensWithTheCncProgramsTextAndTheParameterListsEntries()
        {
            IProject project = ListBuilder.NewProject("Saved");
            string stPath = Path.GetFullPath(project.Path);
            Guid list = ListBuilder.AddList(project, "L", ListBuilder.Parameter(0x2000, 1, 11), ListBuilder.Parameter(0x2001, 1, 22)).MetaObject.ObjectGuid;
            var factory = ComponentManager.Singleton.CreateInstance<IObjectFactory>(CNC_OBJECT_FACTORY);
            Guid cnc = SystemInstances.ObjectMgr.AddObject(project.Handle, Guid.Empty, Guid.NewGuid(), factory.Create(), "Path", -1);
            factory.ObjectCreated(project.Handle, cnc);
            IMetaObject mo = SystemInstances.ObjectMgr.GetObjectToModify(project.Handle, cnc);
            ((CNCObject)mo.Object).ASCIIRepresentation = "N10 G01 X10 Y0 F100\nN20 G01 X10 Y20";
            SystemInstances.ObjectMgr.SetObject(mo, true, null);
            try
            {
                ComponentManager.Singleton.CreateInstance<IStandardCommand>(SAVE_PROJECT_COMMAND).ExecuteBatch();
                project.Close();
                ComponentManager.Singleton.CreateInstance<IStandardCommand>(OPEN_PROJECT_COMMAND).ExecuteBatch(stPath);
                int nReopened = SystemInstances.Engine.Projects.PrimaryProject.Handle;

                Assert.Equal("N10 G01 X10 Y0 F100\nN20 G01 X10 Y20", ((CNCObject)SystemInstances.ObjectMgr.GetObjectToRead(nReopened, cnc).Object).ASCIIRepresentation);
                var entries = ((IPelteVia)SystemInstances.ObjectMgr.GetObjectToRead(nReopened, list).Object).GetViewModel().Entries.Cast<IDefaultParameterListEntry>();
                Assert.Equal(new[] { "8192:11", "8193:22" }, entries.Select(e => e.Address + ":" + e.OfflineValue));
                SystemInstances.Engine.Projects.PrimaryProject.Close();
            }
            finally
            {
                File.Delete(stPath);
            }
        }
    }
}
