using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.StandIn;
using Xunit;

namespace PelreLin.FenlaRex.AXDeviceConfig.Tests
{
    /// <summary>
    /// The I/O mapping page of the host's device editor (not in the repository) as the test plays it, in the shape the
    /// part's command reads it by reflection: the page's mapping table (_mappingTreeTableView, its Nodes, GetModelNode of
    /// its base type), its selected rows (GetSelectedNodes), each row's Value with its DataElement, and SetValue(0, variable)
    /// that maps the channel to a variable.
    /// </summary>
    public class TestIOMappingPage : UserControl, IEditorPage3
    {
        public class MappingTable { public object GetModelNode(object node) => node; }
        public class MappingTreeTableView : MappingTable { public List<Row> Nodes { get; } = new List<Row>(); }

        public class Row
        {
            public Row(IDataElement dataElement) { DataElement = dataElement; }
            public IDataElement DataElement { get; }
            public object Value => this;
            public object Parent => null;
            public bool HasChildren => false;
            public IList Nodes => new ArrayList();
            public string Variable { get; private set; }
            public void SetValue(int nColumn, object value) { if (nColumn == 0) Variable = (string)value; }
        }

        private readonly MappingTreeTableView _mappingTreeTableView = new MappingTreeTableView();
        internal readonly List<Row> Selected = new List<Row>();

        public TestIOMappingPage(IEnumerable<IDataElement> channels)
        {
            _mappingTreeTableView.Nodes.AddRange(channels.Select(c => new Row(c)));
        }

        internal IList<Row> Rows => _mappingTreeTableView.Nodes;
        public string PageIdentifier => "IOMappingEditor";
        private IEnumerable GetSelectedNodes() => Selected;
        public Control Control => this;
        public Icon Icon => null;
        public string PageName => "I/O Mapping";
        public void Select(long nPosition, int nLength) { }
    }

    /// <summary>The host's device editor showing one device, with its I/O mapping page in front.</summary>
    public class TestDeviceEditorView : UserControl, IEditorView, IEditor
    {
        readonly int _nProject;
        readonly Guid _device;

        public TestDeviceEditorView(int nProject, Guid device, TestIOMappingPage page)
        {
            _nProject = nProject;
            _device = device;
            Controls.Add(page);
            ActiveControl = page;
        }

        public IEditor Editor => this;
        public Guid ObjectGuid => _device;
        public int ProjectHandle => _nProject;
        public IMetaObject GetObjectToRead() => SystemInstances.ObjectMgr.GetObjectToRead(_nProject, _device);
        public IMetaObject GetObjectToModify() => SystemInstances.ObjectMgr.GetObjectToModify(_nProject, _device);
        public void Save(bool bCommit) { }
    }

    /// <summary>Job: "Create I/O Variable Command": names variables for the selected I/O channels of the mapping page.</summary>
    public class IOVariableTests
    {
        [Fact]
        public void CreateIOVariables_ByDefault_NamesEachSelectedChannelAfterTheDeviceAndTheChannel_Uniquely()
        {
            IProject project = Host.NewProject();
            int nProject = project.Handle;
            Guid controller = Devices.Add(nProject, Guid.Empty, Devices.New(Devices.CONTROLLER_TYPE, Devices.CONTROLLER_ID), "PLC");
            Guid app = SystemInstances.ObjectMgr.AddObject(nProject, controller, Guid.NewGuid(), new TestApplication(), "Application", -1);
            IDeviceObject16 module = Devices.New(Devices.MODULE_TYPE, Devices.MODULE_ID);
            foreach (var (id, name) in new[] { (1L, "Bit0"), (2L, "Bit 1"), (3L, "Bit0") })
                module.DeviceParameterSet.AddParameter(id, name, AccessRight.Read, AccessRight.Read, ChannelType.Input, "std:BOOL");
            Guid device = Devices.Add(nProject, controller, module, "DI16");
            // What the program's background precompile has ready for the application.
            ((LanguageModelManager)SystemInstances.LanguageModelMgr).Precompile(nProject, app);

            IDeviceObject read = Devices.Read(nProject, device);
            var page = new TestIOMappingPage(new[] { 1L, 2L, 3L }.Select(id => (IDataElement)read.DeviceParameterSet.GetParameter(id)));
            page.Selected.AddRange(page.Rows);
            SystemInstances.Engine.Frame.ActiveView = new TestDeviceEditorView(nProject, device, page);

            ICommand command = SystemInstances.Engine.CommandManager.GetBatchCommand("Create I/O Variable Command");
            var list = (IListCommand)command;
            Assert.True(list.Enabled);
            command.ExecuteBatch(list.CreateBatchArguments(0));

            Assert.Equal(new[] { "DI16_Bit0", "DI16_Bit_1", "DI16_Bit0_1" }, page.Rows.Select(r => r.Variable).ToArray());
        }

        [Fact]
        public void CreateIOVariables_IsOffForAMappedChannel_AndSkipsNamesThatTheTableAlreadyMaps()
        {
            int nProject = Host.NewProject().Handle;
            Guid controller = Devices.Add(nProject, Guid.Empty, Devices.New(Devices.CONTROLLER_TYPE, Devices.CONTROLLER_ID), "PLC");
            Guid app = SystemInstances.ObjectMgr.AddObject(nProject, controller, Guid.NewGuid(), new TestApplication(), "Application", -1);
            IDeviceObject16 module = Devices.New(Devices.MODULE_TYPE, Devices.MODULE_ID);
            module.DeviceParameterSet.AddParameter(1L, "Bit0", AccessRight.Read, AccessRight.Read, ChannelType.Input, "std:BOOL");
            module.DeviceParameterSet.AddParameter(2L, "Bit1", AccessRight.Read, AccessRight.Read, ChannelType.Input, "std:BOOL");
            Guid device = Devices.Add(nProject, controller, module, "DI16");
            ((LanguageModelManager)SystemInstances.LanguageModelMgr).Precompile(nProject, app);
            IDeviceObject read = Devices.Read(nProject, device);
            // Bit1 is mapped already, to the name the default naming would give Bit0.
            ((IDataElement)read.DeviceParameterSet.GetParameter(2L)).IoMapping.VariableMappings.AddMapping("DI16_Bit0", false);
            var page = new TestIOMappingPage(new[] { 1L, 2L }.Select(id => (IDataElement)read.DeviceParameterSet.GetParameter(id)));
            SystemInstances.Engine.Frame.ActiveView = new TestDeviceEditorView(nProject, device, page);
            ICommand command = SystemInstances.Engine.CommandManager.GetBatchCommand("Create I/O Variable Command");
            var list = (IListCommand)command;

            page.Selected.AddRange(page.Rows);
            Assert.False(list.Enabled);

            page.Selected.Remove(page.Rows[1]);
            Assert.True(list.Enabled);
            command.ExecuteBatch(list.CreateBatchArguments(0));
            Assert.Equal("DI16_Bit0_1", page.Rows[0].Variable);
        }
    }
}
