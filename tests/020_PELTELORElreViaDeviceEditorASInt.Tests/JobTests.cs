using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using Xunit;

namespace DeviceEditorASInterface.Tests
{
    [Collection("Program")]
    public class JobTests
    {
        static readonly Guid MASTER_EDITOR_FACTORY = new Guid("{357ED4F9-BC16-4e75-8AE0-A8F62F128F3A}");
        static readonly Guid MESSAGE_CATEGORY = new Guid("{AB7E1BE9-5B66-49a8-865F-81C856677EB6}");

        [Fact]
        public void TheMasterEditorShowsAndSavesAutoAddressing()
        {
            Guid plc;
            int nProject = Host.NewProject(out plc);
            IConnector master = Host.Connector(nProject, plc, 130, true);
            master.HostParameterSet.AddParameter(256, "EnableAutoAddressing", AccessRight.ReadWrite, AccessRight.ReadWrite, ChannelType.NoChannel, "std:BOOL").Value = "TRUE";
            Host.ObjectMgr.SetObject(Host.ObjectMgr.GetObjectToModify(nProject, plc), true, null);
            var factory = ComponentManager.Singleton.CreateInstance<IConnectorEditorFactory>(MASTER_EDITOR_FACTORY);
            IDeviceObject device = (IDeviceObject)Host.ObjectMgr.GetObjectToRead(nProject, plc).Object;
            IConnector connector = Host.Connector(device, 130);

            Assert.Equal(100, factory.GetMatch(device, connector));
            IConnectorEditor editor = factory.Create(device, connector, null);
            var frame = new Host.Frame(nProject, plc, 130);
            editor.ConnectorEditorFrame = frame;
            editor.Reload();
            CheckBox autoAddressing = Host.Find<CheckBox>(editor.Pages.Single().Control);

            Assert.True(autoAddressing.Checked);
            autoAddressing.Checked = false;
            editor.Save(true);
            frame.Commit();
            Assert.Equal("FALSE", Host.Connector(nProject, plc, 130, false).HostParameterSet.GetParameter(256).Value);
        }

        [Fact]
        public void TheSlaveEditorLoadsTheSlaveConfiguration_AndSavesItsProfileAsANumber()
        {
            Guid plc;
            int nProject = Host.NewProject(out plc);
            Guid slave = Host.AddSlave(nProject, plc, "Slave5", "5", "16#3", "16#7A35");
            var factory = ComponentManager.Singleton.CreateInstance<IConnectorEditorFactory>(new Guid(typeof(PELTELOR.ElreVia.DeviceEditorASInterface.ASiSlaveEditorFactory)
                .GetCustomAttributes(typeof(TypeGuidAttribute), false).Cast<TypeGuidAttribute>().Single().Guid.ToString()));
            IDeviceObject device = (IDeviceObject)Host.ObjectMgr.GetObjectToRead(nProject, slave).Object;

            IConnectorEditor editor = factory.Create(device, Host.Connector(device, 131), null);
            var frame = new Host.Frame(nProject, slave, 131);
            editor.ConnectorEditorFrame = frame;
            editor.Reload();
            editor.Save(true);
            frame.Commit();

            Assert.Equal("Slave Configuration", editor.Pages.Single().PageName);
            IParameter config = Host.Connector(nProject, slave, 131, false).HostParameterSet.GetParameter(256);
            Assert.Equal(new[] { "5", "3", "31285" }, new[] { "Address", "Parameter", "Profile" }.Select(e => config.SubElements[e].Value));
        }

        [Fact]
        public void TheSlavePageShowsTheAddressTheCodesAndTheParameterInsideThePageAndOverNoOther()
        {
            Guid plc;
            int nProject = Host.NewProject(out plc);
            Guid slave = Host.AddSlave(nProject, plc, "Slave7", "7", "16#3", "16#7A35");
            var factory = ComponentManager.Singleton.CreateInstance<IConnectorEditorFactory>(new Guid(typeof(PELTELOR.ElreVia.DeviceEditorASInterface.ASiSlaveEditorFactory)
                .GetCustomAttributes(typeof(TypeGuidAttribute), false).Cast<TypeGuidAttribute>().Single().Guid.ToString()));
            IDeviceObject device = (IDeviceObject)Host.ObjectMgr.GetObjectToRead(nProject, slave).Object;
            IConnectorEditor editor = factory.Create(device, Host.Connector(device, 131), null);
            editor.ConnectorEditorFrame = new Host.Frame(nProject, slave, 131);
            editor.Reload();
            Control page = editor.Pages.Single().Control;

            using (var form = new Form { ClientSize = page.Size })
            {
                form.Controls.Add(page);
                form.PerformLayout();
                Assert.Single(page.Controls.Find("addressTextBox", false));
                foreach (Control parent in new[] { page }.Concat(page.Controls.OfType<GroupBox>()))
                {
                    Control[] controls = parent.Controls.Cast<Control>().ToArray();
                    Assert.NotEmpty(controls);
                    foreach (Control c in controls)
                    {
                        Assert.True(c.Width > 0 && c.Height > 0 && parent.ClientRectangle.Contains(c.Bounds), c.Name + " " + c.Bounds + " in " + parent.Name);
                        Assert.False(string.IsNullOrEmpty(c.Text) && (c is Label || c is ButtonBase), c.Name + " has no text");
                        Assert.DoesNotContain(controls, o => o != c && o.Bounds.IntersectsWith(c.Bounds));
                    }
                }
            }
        }

        /// <summary>The slave page's address table (the button beside the address): a click on the B cell of row 9 picks 9B (stored as 41).</summary>
        [Fact]
        public void AClickOnTheBCellOfTheAddressTable_PicksTheBAddress()
        {
            Guid plc;
            int nProject = Host.NewProject(out plc);
            Guid slave = Host.AddSlave(nProject, plc, "Slave7", "7", "16#3", "16#7A35");
            var factory = ComponentManager.Singleton.CreateInstance<IConnectorEditorFactory>(new Guid(typeof(PELTELOR.ElreVia.DeviceEditorASInterface.ASiSlaveEditorFactory)
                .GetCustomAttributes(typeof(TypeGuidAttribute), false).Cast<TypeGuidAttribute>().Single().Guid.ToString()));
            IDeviceObject device = (IDeviceObject)Host.ObjectMgr.GetObjectToRead(nProject, slave).Object;
            IConnectorEditor editor = factory.Create(device, Host.Connector(device, 131), null);
            var frame = new Host.Frame(nProject, slave, 131);
            editor.ConnectorEditorFrame = frame;
            editor.Reload();
            Control page = editor.Pages.Single().Control;
            using (var form = new Form { ClientSize = page.Size })
            {
                form.Controls.Add(page);
                form.Show();
                ((Button)page.Controls.Find("selectAddressButton", true).Single()).PerformClick();
                var made = (List<WeakReference>)typeof(ToolStripManager).GetField("toolstrips", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
                var popup = made.Select(w => w.Target).OfType<ToolStripDropDown>().Single(d => d.Visible && d.Items.Count == 1 && d.Items[0] is ToolStripControlHost);
                form.Disposed += (s, e) => popup.Dispose();
                ListView list = ((ToolStripControlHost)popup.Items[0]).Control.Controls.OfType<ListView>().Single();
                Application.DoEvents();

                // The mouse moved onto the cell "9B" and its left button pressed and let go there (Mono's list view takes the
                // buttons in its item control and reads the point from the mouse's position).
                ListViewItem.ListViewSubItem cell = list.Items[8].SubItems[1];
                Assert.Equal("9B", cell.Text);
                var items = (Control)typeof(ListView).GetField("item_control", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(list);
                Point screen = list.PointToScreen(new Point(cell.Bounds.X + 5, cell.Bounds.Y + cell.Bounds.Height / 2));
                Cursor.Position = screen;
                Point point = items.PointToClient(screen);
                foreach (int message in new[] { 0x201, 0x202 })
                    typeof(Control).GetMethod("WndProc", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(items,
                        new object[] { Message.Create(items.Handle, message, (IntPtr)(message == 0x201 ? 1 : 0), (IntPtr)((point.Y << 16) | point.X)) });
                Application.DoEvents();

                Assert.False(popup.Visible);
                editor.Save(true);
                frame.Commit();
                Assert.Equal("41", Host.Connector(nProject, slave, 131, false).HostParameterSet.GetParameter(256).SubElements["Address"].Value);
            }
        }

        [Fact]
        public void TwoSlavesAtOneAddressAreACompileErrorOfTheASiErrorsProgram()
        {
            Guid plc;
            int nProject = Host.NewProject(out plc);
            Host.AddSlave(nProject, plc, "SlaveA", "7", "0", "16#7A35");
            Host.AddSlave(nProject, plc, "SlaveB", "7", "0", "16#7A35");
            Host.AddSlave(nProject, plc, "SlaveC", "9", "0", "16#7A35");
            var provider = (ILanguageModelProvider)ComponentManager.Singleton.GetSystemInstance("PELTELOR.ElreVia.DeviceEditorASInterface.IASiAddressManagerFactory");

            SystemInstances.LanguageModelMgr.Compile(plc);

            string model = provider.GetLanguageModel();
            Assert.Contains("name=\"ASi_Errors\"", model);
            Assert.Equal(2, model.Split(new[] { "show_compile" }, StringSplitOptions.None).Length - 1);
            Assert.Equal("ASI Error", ComponentManager.Singleton.CreateInstance<IMessageCategory>(MESSAGE_CATEGORY).Text);
        }
    }
}
