using System;
using System.Linq;
using System.Xml.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using Xunit;

namespace PELTELOR.ElreVia.DeviceObject.Tests
{
    /// <summary>
    /// The I/O language model of a device as the compiler asks for it: the device object created by
    /// the component manager under its type guid, placed in a project of the object manager.
    /// </summary>
    public class DeviceObjectTests
    {
        static readonly Guid DEVICEOBJECT = new Guid("{3F8A2D61-9C4B-4E17-B2A5-6D0E8F1C7A39}");

        static IObjectManager ObjectMgr()
        {
            ComponentManager.Singleton.CreateSystemInstances(null);
            return ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
        }

        static int NewProject()
        {
            return SystemInstances.Engine.Projects.CreateProject("DeviceObjectTests" + Guid.NewGuid() + ".project", false).Handle;
        }

        static Guid AddDevice(IObjectManager objectMgr, int nProject, Guid parentGuid, string stName)
        {
            var device = ComponentManager.Singleton.CreateInstance<IDeviceObject16>(DEVICEOBJECT);
            return objectMgr.AddObject(nProject, parentGuid, Guid.NewGuid(), device, stName, -1);
        }

        [Fact]
        public void GetLanguageModel_WritesModuleListAndIoConfigGlobalsOfTheApplication()
        {
            IObjectManager objectMgr = ObjectMgr();
            int nProject = NewProject();
            Guid deviceGuid = AddDevice(objectMgr, nProject, Guid.Empty, "Device");
            Guid logicGuid = objectMgr.AddObject(nProject, deviceGuid, Guid.NewGuid(), new PELTELOR.ElreVia.StandIn.PlcLogicObject(), "Plc Logic", -1);
            Guid appGuid = objectMgr.AddObject(nProject, logicGuid, Guid.NewGuid(), new PELTELOR.ElreVia.StandIn.ApplicationObject(), "App", -1);
            AddDevice(objectMgr, nProject, deviceGuid, "Module");

            var device = (ILanguageModelProvider)objectMgr.GetObjectToRead(nProject, deviceGuid).Object;
            XElement root = XElement.Parse("<root>" + device.GetLanguageModel() + "</root>");

            XElement lm = root.Element("language-model");
            Assert.Equal(appGuid.ToString(), lm.Attribute("application-id").Value);
            Assert.Equal(logicGuid.ToString(), lm.Attribute("plclogic-id").Value);
            Assert.Equal(deviceGuid.ToString(), lm.Attribute("object-id").Value);

            string mapping = lm.Elements("global-varlist").Single(e => e.Attribute("name").Value == "IoConfig_Globals_Mapping").Value;
            Assert.Contains("moduleList : ARRAY [0..2] OF IoConfigConnector := [", mapping);
            Assert.Contains("pFather := ADR(moduleList[0])", mapping);

            string globals = lm.Elements("global-varlist").Single(e => e.Attribute("name").Value == "IoConfig_Globals").Value;
            Assert.Contains("{error 'The library IoStandard (3.0.0.0) could not be added to the application.'}", globals);
            Assert.Contains("bUpdateIoInStop : BOOL := False;", globals);
            Assert.Contains("pIoConfigTaskMap: POINTER TO IoConfigTaskMap;", globals);
            // No definition code and no messages of handlers: no error POU.
            Assert.Empty(lm.Elements("pou"));
        }

        [Fact]
        public void GetLanguageModel_WithoutPlcLogic_WritesNothing()
        {
            IObjectManager objectMgr = ObjectMgr();
            int nProject = NewProject();
            Guid deviceGuid = AddDevice(objectMgr, nProject, Guid.Empty, "Device");

            var device = (ILanguageModelProvider)objectMgr.GetObjectToRead(nProject, deviceGuid).Object;

            Assert.Equal(string.Empty, device.GetLanguageModel());
        }

        [Fact]
        public void DeviceOfASavedProject_IsTheDeviceOfItsDescriptionWhenTheProjectIsOpenedAgain()
        {
            IObjectManager objectMgr = ObjectMgr();
            string stPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "DeviceObjectTests" + Guid.NewGuid().ToString("N") + ".project");
            IProject project = SystemInstances.Engine.Projects.CreateProject(stPath, false);
            IObject device = ComponentManager.Singleton.CreateInstance<IObjectFactory>(new Guid("{A7C3E1F4-2B6D-4E89-9F05-3D8B1C6E4A72}")).Create(new[] { "4096", "PLC-1", "1.2.0.0" });
            objectMgr.AddObject(project.Handle, Guid.Empty, Guid.NewGuid(), device, "PLC", -1);
            try
            {
                project.Save();
                IProject reopened = SystemInstances.Engine.Projects.OpenProject(stPath);

                var identification = ((IDeviceObject)objectMgr.GetObjectToRead(reopened.Handle, objectMgr.GetAllObjects(reopened.Handle).Single()).Object).DeviceIdentification;
                Assert.Equal(new object[] { 4096, "PLC-1", "1.2.0.0" }, new object[] { identification.Type, identification.Id, identification.Version });
            }
            finally
            {
                System.IO.File.Delete(stPath);
            }
        }
    }
}
