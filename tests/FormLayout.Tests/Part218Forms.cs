using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Redundancy;

namespace FormLayout.Tests
{
    public partial class FormLayoutTests
    {
        /// <summary>
        /// 218's redundancy editor pages and dialog. The pages are made as the editor makes them, on a redundancy object from
        /// its factory below an application of a project in the stand-in host, and reloaded as the editor reloads them before it
        /// shows them (the state page then lays its pictures onto its connection picture).
        /// </summary>
        static IEnumerable<Func<Control>> Forms218()
        {
            yield return () => Reloaded(new RedundancyConnectionIPSettingsTab(new RedundancySettingsPage(RedundancyEditorOnANewObject())));
            yield return () => Reloaded(new RedundancyConnectionMixSettingsTab(new RedundancySettingsPage(RedundancyEditorOnANewObject())));
            yield return () => new RegisteredVariablesTab(RedundancyEditorOnANewObject());
            yield return () => new RegisterAddressesDialog();
            yield return () =>
            {
                var page = new RedundancyCommunicationPage(RedundancyEditorOnANewObject());
                page.Reload();
                return page;
            };
        }

        static Control Reloaded(IRedundancySettingsTab tab)
        {
            tab.Reload();
            return tab.Control;
        }

        /// <summary>The editor (the pages' frame) given a new redundancy object below the application of a controller (PLC1) of a new
        /// project, naming the second controller (PLC2) as its device.</summary>
        static RedundancyEditor RedundancyEditorOnANewObject()
        {
            IProject project = SystemInstances.Engine.Projects.CreateProject("FormLayout218_" + Guid.NewGuid().ToString("N") + ".project", true);
            IObjectManager objects = SystemInstances.ObjectMgr;
            Guid plc1 = objects.AddObject(project.Handle, Guid.Empty, Guid.NewGuid(), new Controller218(), "PLC1", -1);
            Guid plc2 = objects.AddObject(project.Handle, Guid.Empty, Guid.NewGuid(), new Controller218(), "PLC2", -1);
            Guid logic = objects.AddObject(project.Handle, plc1, Guid.NewGuid(), new PELTELOR.ElreVia.StandIn.PlcLogicObject(), "Plc Logic", -1);
            Guid application = objects.AddObject(project.Handle, logic, Guid.NewGuid(), new PELTELOR.ElreVia.StandIn.ApplicationObject(), "Application", -1);
            IObjectFactory factory = objects.ObjectFactoryManager.Factories.Single(f => typeof(IRedundancyObject).IsAssignableFrom(f.ObjectType));
            var redundancyObject = (IRedundancyObject)factory.Create();
            redundancyObject.DeviceObjectGuid = plc2;
            Guid redundancy = objects.AddObject(project.Handle, application, Guid.NewGuid(), redundancyObject, "Redundancy", -1);
            factory.ObjectCreated(project.Handle, redundancy);
            var editor = new RedundancyEditor();
            editor.SetObject(project.Handle, redundancy);
            return editor;
        }
    }

    /// <summary>A controller's device object of the stand-in project (no description, no communication settings).</summary>
    class Controller218 : IDeviceObject, IDeviceInfo, IDeviceIdentification
    {
        public IMetaObject MetaObject { get; set; }
        public IDeviceIdentification DeviceIdentification => this;
        public IDeviceInfo DeviceInfo => this;
        public IConnectorCollection Connectors => null;
        public IParameterSet DeviceParameterSet => null;
        public bool Disable { get; set; }
        public ICommunicationSettings CommunicationSettings => null;
        public int Type => 4096;
        public string Id => "0218 0001";
        public string Version => "1.0.0.0";
        public string Name => "Controller";
        public string Description => string.Empty;
        public string Vendor => string.Empty;
        public string OrderNumber => string.Empty;
        public int[] Categories => new[] { 4096 };
        public string[] Families => new string[0];
        public string Custom => string.Empty;
    }
}
