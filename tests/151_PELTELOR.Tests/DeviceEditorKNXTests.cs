using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using Xunit;

namespace DeviceEditorKNX.Tests
{
    public class DeviceEditorKNXTests
    {
        static readonly Guid EDITOR_FACTORY = new Guid("{52C0A688-AE06-4148-8626-0968FD3B1EF6}");
        static readonly Guid KNX_FILTER = new Guid("{A47D5D0C-6BB4-4A16-B49C-0732843AD152}");

        [Fact]
        public void EditorShowsObjectsAndSavesOneAddedInTheDialog()
        {
            Host.Start();
            TestDevice coupler = TestDevice.Coupler(4);
            coupler.KnxParameters.AddObject(0, ChannelType.Input, 1, 1, 2, "Switch", "BOOL");
            var factory = ComponentManager.Singleton.CreateInstance<IConnectorEditorFactory>(EDITOR_FACTORY);
            Assert.Equal(100, factory.GetMatch(coupler, coupler.KnxConnector));
            IConnectorEditor editor = factory.Create(coupler, coupler.KnxConnector, null);
            editor.ConnectorEditorFrame = new TestEditorFrame(coupler.KnxConnector);
            editor.Reload();
            Control page = editor.Pages.Single().Control;
            TreeTableView table = page.Controls.OfType<TreeTableView>().Single();
            Assert.Equal(new object[] { 1u, "Switch", "BOOL", "Input", "DPT 1.*" }, table.Nodes.Single().CellValues);

            // The user adds an output object in the dialog: data point type 5.001, name "Dimmer", the next free channel.
            var timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && f.Name == "CommunicationObjectForm");
                if (dialog == null)
                    return;
                timer.Stop();
                ((ComboBox)dialog.Controls["_cbDataType"]).SelectedIndex = 3;
                dialog.Controls["_tbName"].Text = "Dimmer";
                ((RadioButton)dialog.Controls["_rbOutput"]).Checked = true;
                ((Button)dialog.Controls["_btOk"]).PerformClick();
            };
            timer.Start();
            page.Controls.OfType<ToolStrip>().Single().Items["_btAddPDO"].PerformClick();
            editor.Save(true);

            Assert.Equal(new object[] { 2u, "Dimmer", "USINT(0..100)", "Output", "DPT 5.001" }, table.Nodes[1].CellValues);
            TestParameterSet parameters = coupler.KnxParameters;
            Assert.Equal(ChannelType.Output, parameters.GetParameter(10010).ChannelType);
            Assert.Equal(new[] { "2", "5", "1" }, new[] { "ChannelNumber", "DataPointType", "DataPointSubType" }.Select(n => parameters.GetParameter(10011)[n].Value));
            Assert.Equal("'Dimmer'", parameters.GetParameter(10012)["ObjectName"].Value);
            Assert.Null(parameters.GetParameter(10020));
        }

        [Fact]
        public void EditorReloadedShowsEachObjectOnce()
        {
            Host.Start();
            TestDevice coupler = TestDevice.Coupler(4);
            coupler.KnxParameters.AddObject(0, ChannelType.Input, 1, 1, 2, "Switch", "BOOL");
            var factory = ComponentManager.Singleton.CreateInstance<IConnectorEditorFactory>(EDITOR_FACTORY);
            IConnectorEditor editor = factory.Create(coupler, coupler.KnxConnector, null);
            editor.ConnectorEditorFrame = new TestEditorFrame(coupler.KnxConnector);
            editor.Reload();

            editor.Reload();

            TreeTableView table = editor.Pages.Single().Control.Controls.OfType<TreeTableView>().Single();
            Assert.Equal(new object[] { 1u, "Switch", "BOOL", "Input", "DPT 1.*" }, table.Nodes.Single().CellValues);
        }

        [Fact]
        public void EditingAnObjectInTheDialogKeepsItsNameAndFunction()
        {
            Host.Start();
            TestDevice coupler = TestDevice.Coupler(4);
            coupler.KnxParameters.AddObject(0, ChannelType.Output, 3, 9, 1, "Temperature", "Heating");
            var factory = ComponentManager.Singleton.CreateInstance<IConnectorEditorFactory>(EDITOR_FACTORY);
            IConnectorEditor editor = factory.Create(coupler, coupler.KnxConnector, null);
            editor.ConnectorEditorFrame = new TestEditorFrame(coupler.KnxConnector);
            editor.Reload();
            Control page = editor.Pages.Single().Control;
            TreeTableView table = page.Controls.OfType<TreeTableView>().Single();
            table.Nodes[0].Selected = true;

            // The user opens the object (data point type 9.001) in the dialog and confirms it unchanged.
            var timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && f.Name == "CommunicationObjectForm");
                if (dialog == null)
                    return;
                timer.Stop();
                ((Button)dialog.Controls["_btOk"]).PerformClick();
            };
            timer.Start();
            page.Controls.OfType<ToolStrip>().Single().Items["_btEdit"].PerformClick();
            editor.Save(true);

            Assert.Equal(new object[] { 3u, "Temperature", "Heating", "Output", "DPT 9.*" }, table.Nodes.Single().CellValues);
            Assert.Equal(new[] { "'Temperature'", "'Heating'" }, new[] { "ObjectName", "ObjectFunction" }.Select(n => coupler.KnxParameters.GetParameter(10002)[n].Value));
        }

        [Fact]
        public void SavingAnEditThatCannotBeWrittenToTheConnectorTellsTheUser()
        {
            RecordingMessageService messages = Host.Start();
            TestDevice coupler = TestDevice.Coupler(4);
            coupler.KnxParameters.AddObject(0, ChannelType.Output, 3, 9, 1, "Temperature", "Heating");
            var factory = ComponentManager.Singleton.CreateInstance<IConnectorEditorFactory>(EDITOR_FACTORY);
            IConnectorEditor editor = factory.Create(coupler, coupler.KnxConnector, null);
            var frame = new TestEditorFrame(coupler.KnxConnector);
            editor.ConnectorEditorFrame = frame;
            editor.Reload();
            Control page = editor.Pages.Single().Control;
            page.Controls.OfType<TreeTableView>().Single().Nodes[0].Selected = true;
            var timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && f.Name == "CommunicationObjectForm");
                if (dialog == null)
                    return;
                timer.Stop();
                ((Button)dialog.Controls["_btOk"]).PerformClick();
            };
            timer.Start();
            page.Controls.OfType<ToolStrip>().Single().Items["_btEdit"].PerformClick();

            frame.Failure = new InvalidOperationException("The connector is locked by another user.");
            editor.Save(true);

            Assert.Equal(new[] { "error: The connector is locked by another user." }, messages.Messages);
        }

        [Fact]
        public void ExportXmlCommandWritesTheCouplersObjects()
        {
            RecordingMessageService messages = Host.Start();
            int handle = Host.NewProject().Handle;
            TestDevice coupler = TestDevice.Coupler(4);
            coupler.KnxParameters.AddObject(0, ChannelType.Input, 1, 1, 2, "Switch", "BOOL");
            coupler.KnxParameters.AddObject(1, ChannelType.Output, 3, 9, 1, "Temperature", "REAL");
            Guid guid = Host.Add(handle, Guid.Empty, coupler, "Coupler");
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".xml");
            try
            {
                ICommand command = SystemInstances.Engine.CommandManager.GetBatchCommand(new[] { "export", "xml" });
                command.ExecuteBatch(new[] { path, "false", handle.ToString(), guid.ToString() });

                XElement export = XDocument.Load(path).Root;
                Assert.Equal("ELREVIA_ETS_Export", export.Name.LocalName);
                Assert.Equal(new[] { "1:Read:Switch", "3:Write:Temperature" },
                    export.Elements("CommunicationObject").Select(o => o.Element("ChannelNumber").Value + ":" + o.Element("Direction").Value + ":" + o.Element("Name").Value));
                Assert.Equal("123456789", export.Element("MetaData").Element("Identification").Value);
                Assert.Equal("ELREVIA KNX", export.Element("MetaData").Element("Name").Value);
                Assert.Equal("information: The project has no project information; the export uses default name and version.", messages.Messages.Single());
            }
            finally
            {
                File.Delete(path);
                SystemInstances.Engine.Projects.PrimaryProject.Close();
            }
        }

        [Fact]
        public void OnlyOneCouplerPerController()
        {
            Host.Start();
            int handle = Host.NewProject().Handle;
            try
            {
                Guid controller = Host.Add(handle, Guid.Empty, new TestDevice(4096, "plc"), "PLC");
                Host.Add(handle, controller, TestDevice.Coupler(1), "Coupler");

                Assert.ThrowsAny<Exception>(() => Host.Add(handle, controller, TestDevice.Coupler(1), "Coupler2"));
                var filter = ComponentManager.Singleton.CreateInstance<IDeviceCatalogueFactory2>(KNX_FILTER);
                bool bHide;
                Assert.True(filter.Match(Host.ObjectMgr.GetMetaObjectStub(handle, controller), new TestDeviceDescription(TestDevice.KNX_TYPE), null, out bHide, AddDeviceContext.AddDevice));
                Assert.True(bHide);
                Assert.False(filter.Match(Host.ObjectMgr.GetMetaObjectStub(handle, controller), new TestDeviceDescription(TestDevice.KNX_TYPE), null, out bHide, AddDeviceContext.RepositoryManager));
                Assert.False(bHide);
            }
            finally
            {
                SystemInstances.Engine.Projects.PrimaryProject.Close();
            }
        }
    }
}
