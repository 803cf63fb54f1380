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

        /// <summary>The grid asks for the error text of the first cell (the stand-in's grid does not ask by itself).</summary>
        static void AskErrorText(DataGridView grid)
        {
            var flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic;
            var create = typeof(DataGridViewCellErrorTextNeededEventArgs).GetConstructors(flags).Single();
            object args = create.Invoke(create.GetParameters().Select(p => p.ParameterType == typeof(string) ? (object)"" : 0).ToArray());
            typeof(DataGridView).GetMethod("OnCellErrorTextNeeded", flags).Invoke(grid, new[] { args });
        }

        /// <summary>
        /// The check of a row runs beside the grid, but its marks go into the table the grid shows: they are set on the
        /// grid's thread, never while that thread is busy.
        /// </summary>
        [Fact]
        public void ARowsErrorIsMarkedOnTheGridsThread()
        {
            IMetaObject device = ListDevice("70000");
            DeviceDataGrid grid = Grid(device);
            var table = (System.Data.DataTable)((BindingSource)grid.DataSource).DataSource;
            var editor = new DeviceEditorWrapper(device);
            PELTELOR.ElreVia.Core.SystemInstances.Engine.EditorManager.AddEditor(editor);
            var form = new Form();
            form.Controls.Add(grid);
            bool markedWhileBusy = false;
            EventHandler busy = null;
            busy = (s, e) =>
            {
                Application.Idle -= busy;
                markedWhileBusy = System.Threading.SpinWait.SpinUntil(() => table.Rows[0].GetColumnError(0) != "", 2000);
            };
            var timer = new Timer { Interval = 50 };
            var started = DateTime.Now;
            timer.Tick += (s, e) =>
            {
                if (table.Rows[0].GetColumnError(0) != "" || DateTime.Now - started > TimeSpan.FromSeconds(10))
                    form.Close();
            };
            try
            {
                AskErrorText(grid); // as the grid does when it paints the row: the row's check is queued
                Application.Idle += busy;
                timer.Start();
                Application.Run(form);
            }
            finally
            {
                timer.Dispose();
                PELTELOR.ElreVia.Core.SystemInstances.Engine.EditorManager.CloseEditor(editor);
            }

            Assert.False(markedWhileBusy);
            Assert.NotEqual("", table.Rows[0].GetColumnError(0));
        }
    }
}
