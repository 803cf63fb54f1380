using System;
using System.Linq;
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
