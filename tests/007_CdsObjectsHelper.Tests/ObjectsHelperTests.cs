using System;
using System.Collections.Generic;
using CdsObjectsHelper.Editors;
using CodeObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.STObject;
using PELTELOR.ElreVia.TextDocument;
using PELTELOR.ElreVia.VarDeclObject;
using Xunit;

namespace CdsObjectsHelper.Tests
{
    /// <summary>A device with one connector whose parameters are those of another device (input the test makes).</summary>
    public class TestDevice : IDeviceObject
    {
        public IMetaObject MetaObject { get; set; }
        public IDeviceIdentification DeviceIdentification => null;
        public IDeviceInfo DeviceInfo => null;
        public ConnectorList Connectors { get; } = new ConnectorList();
        IConnectorCollection IDeviceObject.Connectors => Connectors;
        public IParameterSet DeviceParameterSet => null;
        public bool Disable { get; set; }
        public ICommunicationSettings CommunicationSettings => null;
    }

    public class ConnectorList : List<IConnector>, IConnectorCollection
    {
    }

    public class TestConnector : IConnector
    {
        public int ConnectorId { get; set; }
        public int HostPath => -1;
        public int ModuleType => 0;
        public string Interface => "Test";
        public string VisibleInterfaceName => Interface;
        public ConnectorRole ConnectorRole => default(ConnectorRole);
        public bool IsExplicit => false;
        public IParameterSet HostParameterSet { get; set; }
        public IDeviceObject GetDeviceObject() => null;
    }

    public class TestDeclaration : PELTELOR.ElreVia.StandIn.TextVarDeclObject
    {
    }

    public class TestImplementation : IObject, ISTImplementationObject
    {
        public IMetaObject MetaObject { get; set; }
        public ITextDocument TextDocument { get; } = new PELTELOR.ElreVia.StandIn.TextDocument();
    }

    public class TestPou : IPOUObject
    {
        public IMetaObject MetaObject { get; set; }
        public IObject Implementation { get; set; } = new TestImplementation();
        public PELTELOR.ElreVia.POUObject.POULevel Level { get; set; }
        public IObject Interface { get; } = new TestDeclaration();
    }

    public class ObjectsHelperTests
    {
        static readonly Guid OBJECTSHELPER = new Guid("{380d4eed-b1b4-42b6-8d51-e7bb50b2d407}");
        static readonly Guid GROUPEDITORSMANAGER = new Guid("{4c6822ab-bd5b-4806-bfae-100a3dfbfed7}");

        readonly IObjectHelper _helper;
        readonly IObjectManager _objectManager;
        readonly int _handle;

        public ObjectsHelperTests()
        {
            ComponentManager.Singleton.CreateSystemInstances(null);
            _helper = ComponentManager.Singleton.CreateInstance<IObjectHelper>(OBJECTSHELPER);
            _objectManager = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
            _handle = SystemInstances.Engine.Projects.CreateProject("helper" + Guid.NewGuid().ToString("N") + ".project", false).Handle;
        }

        IMetaObjectStub Add(Guid parent, IObject obj, string name)
            => _objectManager.GetMetaObjectStub(_handle, _objectManager.AddObject(_handle, parent, Guid.NewGuid(), obj, name, -1));

        /// <summary>A device of the device factory with one parameter (id 7), and a device whose connector 1 holds it.</summary>
        IMetaObjectStub AddDeviceWithParameter(out IParameterSet parameters)
        {
            IDeviceObject plc = _helper.Device.CreateDevice(4096, "T1", "1.0.0.0");
            parameters = plc.DeviceParameterSet;
            parameters.AddParameter(7, "P", AccessRight.ReadWrite, AccessRight.ReadWrite, ChannelType.None, "INT");
            IMetaObjectStub plcStub = Add(Guid.Empty, plc, "PLC");
            var device = new TestDevice();
            device.Connectors.Add(new TestConnector { ConnectorId = 1, HostParameterSet = parameters });
            return Add(plcStub.ObjectGuid, device, "Device");
        }

        [Fact]
        public void DeviceHelperCreatesDevicesAndDisablesThem()
        {
            IDeviceObject plc = _helper.Device.CreateDevice(4096, "T1", "1.0.0.0");
            Assert.Equal("T1", plc.DeviceIdentification.Id);
            IMetaObjectStub stub = Add(Guid.Empty, plc, "PLC");

            _helper.Device.SetDisable(ObjectRef.ToObjectRef(stub), true);

            Assert.True(plc.Disable);
            Assert.False(_objectManager.GetObjectToRead(_handle, stub.ObjectGuid).IsToModify);
        }

        [Fact]
        public void TargetHelperSetsDiagnosisOnTheControllerAboveTheObject()
        {
            IMetaObjectStub device = AddDeviceWithParameter(out _);
            Assert.False(_helper.TargetHelper.GetEnableDiagnosisForDevices(device));

            _helper.TargetHelper.SetEnableDiagnosisForDevices(device, true);

            Assert.True(_helper.TargetHelper.GetEnableDiagnosisForDevices(device));
            var plc = (IDeviceObject2)_objectManager.GetObjectToRead(_handle, device.ParentObjectGuid).Object;
            Assert.True(((IDriverInfo8)plc.DriverInfo).EnableDiagnosis);
        }

        [Fact]
        public void ParameterHelperParsesAndWritesValues()
        {
            AddDeviceWithParameter(out IParameterSet parameters);

            Assert.True(_helper.Parameter.TrySetInt32Value(42, parameters, 7));
            Assert.Equal(42, _helper.Parameter.GetInt32Value(parameters, 7, -1));
            Assert.Equal(-1, _helper.Parameter.GetInt32Value(parameters, 8, -1));
            Assert.True(_helper.Parameter.TrySetValue("TRUE", parameters, 7));
            Assert.True(_helper.Parameter.GetBoolValue(new TestConnector { HostParameterSet = parameters }, 7, false));
            // Integers other than 0 and 1 are no boolean.
            Assert.True(_helper.Parameter.TrySetValue("2", parameters, 7));
            Assert.False(_helper.Parameter.TryGetBoolValue(parameters, 7, out _));
        }

        [Fact]
        public void DeviceEditorWritesOnlyChangedValuesAndRefusesUnknownParameters()
        {
            IMetaObjectStub device = AddDeviceWithParameter(out IParameterSet parameters);
            IEditorDevice editor = _helper.Editor.CreateEditorDevice(device);

            Assert.True(editor.SetValue("5", 1, 7));
            Assert.True(editor.IsToModify);
            Assert.False(editor.SetValue("5", 1, 7));
            editor.Save(true);

            Assert.False(editor.IsToModify);
            Assert.Equal("5", parameters.GetParameter(7).Value);
            Assert.Equal("5", editor.GetValue(1, 7));
            Assert.Null(editor.GetValue(2, 7));
            Assert.Throws<InvalidOperationException>(() => editor.SetValue("5", 1, 8));
        }

        [Fact]
        public void GroupEditorsShareOneEditorPerObjectAndCloseThemAtTheEnd()
        {
            IMetaObjectStub device = AddDeviceWithParameter(out IParameterSet parameters);
            var manager = ComponentManager.Singleton.CreateInstance<IGroupEditorsManager>(GROUPEDITORSMANAGER);
            IEditorManager editors = SystemInstances.Engine.EditorManager;

            bool committed = manager.RunGroupEditors(group =>
            {
                IEditorDevice editor = group.GetEditorDevice(device);
                Assert.Same(editor, group.GetEditorDevice(ObjectRef.ToObjectRef(device)));
                Assert.Contains(editor, editors.GetEditors(_handle, device.ObjectGuid));
                editor.TrySetValue("9", 1, 7);
            });

            Assert.True(committed);
            Assert.Equal("9", parameters.GetParameter(7).Value);
            Assert.Empty(editors.GetEditors(_handle, device.ObjectGuid));
            Assert.False(manager.RunGroupEditors(group => false));
        }

        [Fact]
        public void PouHelperWritesBothTextsAndTellsWhetherOneChanged()
        {
            var pou = new TestPou();
            IMetaObjectStub stub = Add(Guid.Empty, pou, "PRG");

            Assert.True(_helper.Pou.UpdateST(stub, "PROGRAM PRG\nVAR\nEND_VAR", "x := 1;"));

            Assert.Equal("PROGRAM PRG\nVAR\nEND_VAR", ((ITextVarDeclObject)pou.Interface).TextDocument.Text);
            Assert.Equal("x := 1;", ((ISTImplementationObject)pou.Implementation).TextDocument.Text);
            Assert.False(_helper.Pou.UpdateST(stub, "PROGRAM PRG\nVAR\nEND_VAR", "x := 1;"));
            Assert.True(_helper.Pou.UpdateST(stub, "PROGRAM PRG\nVAR\nEND_VAR", "x := 2;"));
        }
    }
}
