using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.IEC61850Editor;
using PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.IEC61850Class;
using PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.Misc;
using PELTELOR.ElreVia.StandIn;
using Xunit;
using UiTabMain = PELTELOR.ElreVia.IEC61850Editor.uiTabMain;

namespace IEC61850Editor.Tests
{
    public class JobTests
    {
        /// <summary>The configuration page of the editor.</summary>
        static UiTabMain MainPage(DeviceEditorView view)
        {
            view.SelectEditorTab("Configuration");
            return (UiTabMain)view.GetActiveEditorPage();
        }

        static CServer Root(DeviceEditorView view) => (CServer)MainPage(view).uiMainKonfiguration.tvAuswahlTreeView.Nodes[0];

        /// <summary>The user chose the file in the editor's open dialog and pressed OK.</summary>
        static void ChooseInOpenDialog(string path)
        {
            CGlobal.OpenProjectDialog.FileName = path;
            typeof(FileDialog).GetMethod("OnFileOk", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(CGlobal.OpenProjectDialog, new object[] { new CancelEventArgs() });
        }

        [Fact]
        public void TheHostOpensTheServerConnectorInTheEditorsFivePagesAndTheEditorKeepsItsConfigurationInTheConnector()
        {
            Host.Messages();
            Server server = Host.NewServer();
            var factory = PELTELOR.ElreVia.Core.Components.ComponentManager.Singleton.CreateInstance<IConnectorEditorFactory>(Host.EDITOR_FACTORY);
            Assert.Equal(100, factory.GetMatch(server.DeviceObject, server.Connector));

            DeviceEditorView view = Host.OpenEditor(server);
            Assert.Equal(new[] { "Configuration", "DataSet", "Report", "GOOSE Publisher", "GOOSE Subscriber" },
                Enumerable.Range(0, 5).Select(i => { view.SelectEditorTab(new[] { "Configuration", "DataSet", "Report", "GOOSE Publisher", "GOOSE Subscriber" }[i]); return view.GetActiveEditorPage().PageName; }));
            CServer root = Root(view);
            Assert.Equal("Server", root.Text);

            root.lProperties.Single(p => p.gtyXMLSave.sName == "sServerName").gtyValue.sValue = "Substation1";
            CGlobal.ProjectChanged = true;
            view.Save(true);
            Host.Close(view);
            Assert.Contains("<sServerName>Substation1</sServerName>", server.Configuration);

            view = Host.OpenEditor(server);
            Assert.Equal("Substation1", Root(view).Text);
            Host.Close(view);
        }
    

        [Fact]
        public void AnArrayAttributeOfThreeElementsGetsThreeElementNodes()
        {
            Host.Messages();
            Server server = Host.NewServer();
            DeviceEditorView view = Host.OpenEditor(server);
            var attribute = new CdataAttribute();

            attribute.SetNewAttribute("arr", "ST", "INT32|ARRAY|3", "", "", 1, "", "", false, "");

            Assert.Equal(new[] { "arr[0]", "arr[1]", "arr[2]" }, attribute.Nodes.Cast<CdataAttribute>().Select(a => a.sName));
            Host.Close(view);
        }

        [Fact]
        public void SavingAServerWithoutGoosePublishersFinishesTheSave()
        {
            Host.Messages();
            Server server = Host.NewServer();
            DeviceEditorView view = Host.OpenEditor(server);
            Root(view).lProperties.Single(p => p.gtyXMLSave.sName == "sServerName").gtyValue.sValue = "Substation2";
            CGlobal.ProjectChanged = true;

            view.Save(true);

            Assert.False(CGlobal.ProjectChanged);
            Host.Close(view);
        }

        /// <summary>Imports the SCL file through the editor, as the user does with the import command's dialog.</summary>
        static DeviceEditorView OpenWithImport(Server server, string stScl)
        {
            DeviceEditorView view = Host.OpenEditor(server);
            ChooseInOpenDialog(Host.WriteFile("server.icd", stScl));
            return view;
        }

        [Fact]
        public void TheImportCommandsFileLoadsTheServerModelOfAnSclFileIntoTheEditor()
        {
            Host.Messages();
            Server server = Host.NewServer();
            DeviceEditorView view = Host.OpenEditor(server);
            var import = Host.Command(Host.IMPORT);
            Assert.Equal(IEC61850CommandCategory.TheGuid, import.Category);
            Assert.True(((PELTELOR.ElreVia.Core.Commands.IStandardCommand)import).Enabled);

            ChooseInOpenDialog(Host.WriteFile("server.icd", Host.Scl("IED7", "GGIO:1", "MMXU:2")));

            CServer root = Root(view);
            Assert.Equal("IED7", root.Text);
            var device = Assert.IsType<ClogicalDevice>(Assert.Single(root.Nodes.Cast<object>()));
            Assert.Equal("LD0", device.sName);
            Assert.Equal(new[] { "LLN0", "GGIO1", "MMXU2" }, device.Nodes.Cast<ClogicalNode>().Select(n => n.Text));
            Assert.True(CGlobal.ProjectChanged);
            Host.Close(view);
        }

        [Fact]
        public void AProjectFileThatCantBeReadIsReportedWhenTheUserOpensIt()
        {
            Messages messages = Host.Messages();
            Server server = Host.NewServer();
            DeviceEditorView view = Host.OpenEditor(server);

            ChooseInOpenDialog(Host.WriteFile("project.xml", "<IEC61850ProjectDescription><Server>"));

            Assert.Contains(messages.All, m => m.StartsWith("error: "));
            Host.Close(view);
        }

        [Fact]
        public void TheGenerateCommandWritesTheServersCodeIntoTheApplicationAndTellsThatItFinished()
        {
            Host.Messages();
            Server server = Host.NewServer();
            DeviceEditorView view = OpenWithImport(server, Host.Scl("IED1", "GGIO:1"));
            int nFinished = 0;
            var events = PELTELOR.ElreVia.Core.Components.ComponentManager.Singleton.GetSystemInstance<PELTELOR.ElreVia.DeviceEditorIEC61850.IIEC61850EventManager>();
            EventHandler finished = (sender, e) => nFinished++;
            events.FinishedCodeGeneration += finished;
            try
            {
                Host.Command(Host.GENERATE).ExecuteBatch(new string[0]);
            }
            finally
            {
                events.FinishedCodeGeneration -= finished;
            }

            Assert.Equal(1, nFinished);
            var app = Host.Children(server.Project, server.App);
            var pous = Host.Children(server.Project, app["IEC61850 Generated POUs"].ObjectGuid);
            Assert.Contains("IEC61850_LogicalDeviceFB", pous.Keys);
            Assert.Contains("IEC61850_ServerPRG", pous.Keys);
            Assert.Equal(new[] { "IEC61850_GGIO1", "IEC61850_LLN0" }, Host.Children(server.Project, pous["Logical Nodes"].ObjectGuid).Keys.OrderBy(k => k));
            Assert.Contains("IEC61850_Generated_GVL", pous.Keys);
            var task = Host.Read<PELTELOR.ElreVia.TaskConfig.ITaskObject>(server.Project, Host.Children(server.Project, app["Task Configuration"].ObjectGuid)["IEC61850Task1"].ObjectGuid);
            Assert.Equal("t#20ms", task.Interval);
            Assert.Equal("8", task.Priority);
            Assert.Equal("IEC61850_ServerPRG", task.POUs.Cast<PELTELOR.ElreVia.TaskConfig.IPouObject>().Single().Name);
            Host.Close(view);
        }

        [Fact]
        public void TheExportFromExternCommandWritesTheEditorsServerAsAnSclFile()
        {
            Host.Messages();
            Server server = Host.NewServer();
            DeviceEditorView view = OpenWithImport(server, Host.Scl("IED2", "GGIO:3"));
            view.Save(true);
            Host.Close(view);
            string stFile = Path.Combine(Host.Folder, Guid.NewGuid().ToString("N") + ".cid");

            Host.Command(Host.EXPORT_FROM_EXTERN).ExecuteBatch(new[] { stFile, server.Device.ToString() });

            var scl = System.Xml.Linq.XDocument.Load(stFile);
            System.Xml.Linq.XNamespace ns = "http://www.iec.ch/61850/2003/SCL";
            Assert.Equal("IED2", scl.Root.Element(ns + "IED").Attribute("name").Value);
            var lnClasses = scl.Descendants(ns + "LDevice").Single(e => e.Attribute("inst").Value == "LD0").Elements().Select(e => (string)e.Attribute("lnClass"));
            Assert.Contains("GGIO", lnClasses);
        }

        [Fact]
        public void TheExportKeepsTheBufferOverflowAndSegmentationFieldsOfAnImportedReportBlock()
        {
            Host.Messages();
            Server server = Host.NewServer();
            string stScl = Host.Scl("IED5", "GGIO:1").Replace(@"<LN0 lnClass=""LLN0"" inst="""" lnType=""LLN0_T"" />",
                @"<LN0 lnClass=""LLN0"" inst="""" lnType=""LLN0_T""><ReportControl name=""rcb1"" datSet="""" intgPd=""0"" rptID=""rcb1"" confRev=""1"" buffered=""true"" bufTime=""100""><TrgOps dchg=""true"" /><OptFields seqNum=""true"" bufOvfl=""true"" segmentation=""true"" /></ReportControl></LN0>");
            DeviceEditorView view = OpenWithImport(server, stScl);
            view.Save(true);
            Host.Close(view);
            string stFile = Path.Combine(Host.Folder, Guid.NewGuid().ToString("N") + ".cid");

            Host.Command(Host.EXPORT_FROM_EXTERN).ExecuteBatch(new[] { stFile, server.Device.ToString() });

            System.Xml.Linq.XNamespace ns = "http://www.iec.ch/61850/2003/SCL";
            var optFields = System.Xml.Linq.XDocument.Load(stFile).Descendants(ns + "ReportControl").Single(e => e.Attribute("name").Value == "rcb1").Element(ns + "OptFields");
            Assert.Equal("true", (string)optFields.Attribute("seqNum"));
            Assert.Equal("true", (string)optFields.Attribute("bufOvfl"));
            Assert.Equal("true", (string)optFields.Attribute("segmentation"));
        }

        [Fact]
        public void TheApplicationIdTypedForAGooseSubscriberIsExportedAsHex()
        {
            Host.Messages();
            Server server = Host.NewServer();
            DeviceEditorView view = OpenWithImport(server, Host.Scl("IED6", "GGIO:1"));
            view.SelectEditorTab("GOOSE Subscriber");
            var subscriber = ((PELTELOR.ElreVia.IEC61850Editor.uiTabGooseSubscriber)view.GetActiveEditorPage()).uiGooseSubscriber;
            BindingFlags flags = BindingFlags.Instance | BindingFlags.NonPublic;
            subscriber.GetType().GetMethod("btnGoose_Neu_Click", flags).Invoke(subscriber, new object[] { null, EventArgs.Empty });
            var applId = (TextBox)subscriber.GetType().GetField("tbxGoose_ApplID", flags).GetValue(subscriber);
            applId.Text = "16#1A";
            subscriber.GetType().GetMethod("tbxGoose_ApplID_Leave", flags).Invoke(subscriber, new object[] { applId, EventArgs.Empty });
            view.Save(true);
            Host.Close(view);
            string stFile = Path.Combine(Host.Folder, Guid.NewGuid().ToString("N") + ".cid");

            Host.Command(Host.EXPORT_FROM_EXTERN).ExecuteBatch(new[] { stFile, server.Device.ToString() });

            var subscription = System.Xml.Linq.XDocument.Load(stFile).Descendants().Single(e => e.Name.LocalName == "GooseSubscriptionInfo");
            Assert.Equal("Subs_0", (string)subscription.Attribute("cbName"));
            Assert.Equal("001A", (string)subscription.Attribute("APPID"));
        }
    }
}
