using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using CodeBase.DeviceBinding;
using CodeBase.DeviceBinding.ParameterBinding;
using CodeBase.Tests;
using CodeBaseUI.ControlUserStatus;
using CodeBaseUI.Grid;
using PELTELOR.ElreVia.Core.Objects;
using Xunit;

namespace CodeBaseUI.Tests
{
    /// <summary>The entries of a device's parameter list (header 100), shown in the device grid.</summary>
    [DeviceBind("TEST_GRID", "")]
    [ConnectorBind("TestBus")]
    [ParametersListHeader(100)]
    public class GridEntryBinding : IDeviceBinding, IDeviceIndexed
    {
        [VisibleInGrid]
        [ParameterBind("Address")]
        public int Address { get; set; }

        public int Index { get; set; }

        public IMetaObject MetaObject { get; private set; }

        public void SetDeviceBinding(IMetaObject metaObject) => MetaObject = metaObject;
    }

    public class DeviceDataGridTests
    {
        static IMetaObject ListDevice(params string[] addresses)
        {
            var header = new Parameter { Id = 100, BaseType = "HEADER" };
            header.Elements["FirstParameterId"] = TestDevices.Param(0, "110", "UDINT");
            header.Elements["Count"] = TestDevices.Param(0, addresses.Length.ToString(), "UDINT");
            var parameters = new List<Parameter> { header };
            for (int i = 0; i < addresses.Length; i++)
            {
                var entry = new Parameter { Id = 110 + i, BaseType = "ENTRY" };
                entry.Elements["Address"] = TestDevices.Param(0, addresses[i], "UINT", "0", "65535");
                parameters.Add(entry);
            }

            return TestDevices.Add("TEST_GRID", "TestBus", parameters.ToArray());
        }

        static DeviceDataGrid Grid(IMetaObject device)
        {
            // As on a form: the grid's rows come from its data source through a binding context.
            var grid = new DeviceDataGrid { BindingContext = new BindingContext() };
            grid.Setup(new DeviceAdapter(typeof(GridEntryBinding)), device.ProjectHandle, device.ObjectGuid, isReadOnly: true);
            grid.Load();
            return grid;
        }

        [Fact]
        public void TheGridShowsOneRowForEachEntryOfTheDevicesList()
        {
            DeviceDataGrid grid = Grid(ListDevice("7", "9"));

            Assert.Equal(new[] { "Address" }, grid.Columns.Cast<DataGridViewColumn>().Select(c => c.DataPropertyName));
            Assert.Equal(new object[] { "7", "9" }, grid.Rows.Cast<DataGridViewRow>().Where(r => !r.IsNewRow).Select(r => r.Cells[0].Value));
        }

        [Fact]
        public void AColumnWidthTheUserSetIsRestoredInTheNextGridOfTheObject()
        {
            IMetaObject device = ListDevice("7");
            DeviceDataGrid first = Grid(device);
            var manager = new ControlUserStatusManager(device.ObjectGuid, "Io");
            manager.AddHandler(new DeviceDataGridUserStatusHandler(first));
            first.Columns[0].Width = 37;

            DeviceDataGrid next = Grid(device);
            var nextManager = new ControlUserStatusManager(device.ObjectGuid, "Io");
            nextManager.AddHandler(new DeviceDataGridUserStatusHandler(next));
            nextManager.RestoreAll();

            Assert.Equal(37, next.Columns[0].Width);
        }
    }
}
