using System;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.STObject;
using PELTELOR.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.TextDocument;
using Xunit;

// The tests share the host and its windows: one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PELTELOR.ElreVia.InputAssistant.Tests
{
    public class InputAssistantTests
    {
        static readonly Guid GUID_IECTEXTEDITOR = new Guid("{92EABB95-1C9A-4b26-9012-3D9E8A470BE5}");

        class PouEditor : IEditor
        {
            public int ProjectHandle { get; set; }
            public Guid ObjectGuid { get; set; }
            public void Save(bool bCommit) { }
            public IMetaObject GetObjectToRead() { return Host.ObjectMgr.GetObjectToRead(ProjectHandle, ObjectGuid); }
            public IMetaObject GetObjectToModify() { return GetObjectToRead(); }
        }

        class ImplementationProvider : ITextDocumentProvider
        {
            public ITextDocument GetTextDocument(IObject obj) { return ((ISTImplementationObject)((IPOUObject)obj).Implementation).TextDocument; }
        }

        /// <summary>The job "command": in the IEC text editor of PLC_PRG (the active view, focused) the command opens the
        /// dialog; the variable found by the text search goes in at the cursor.</summary>
        [Fact]
        public void Command_InsertsTheVariableFoundByTheTextSearch_AtTheCursorOfTheEditor()
        {
            var host = new Host();
            IFrame frame = SystemInstances.Engine.Frame;
            var editor = (PELTELOR.ElreVia.IECTextEditor.IECTextEditor)ComponentManager.Singleton.CreateInstance(GUID_IECTEXTEDITOR);
            editor.Initialize(new PouEditor { ProjectHandle = host.ProjectHandle, ObjectGuid = host.PlcPrg }, null, null, new ImplementationProvider(), MonitoringMode.Monitoring, false);
            editor.Dock = DockStyle.Fill;
            frame.Form.Controls.Add(editor);
            editor.Reload();
            frame.ActiveView = editor;
            editor.Panes[0].Focus();
            Application.DoEvents();

            Host.WhenDialogOpens(dialog =>
            {
                Host.Find<TabControl>(dialog, "_tabControl").SelectedIndex = 0;
                Host.Find<TextBox>(dialog, "_tbTextSearch").Text = "cou";
                var found = Host.Find<TreeTableView>(dialog, "_textSearchView");
                Assert.Equal(new[] { "nCounter" }, Host.Rows(found));
                found.GetNodeAtRow(0).Selected = true;
                Host.Find<Button>(dialog, "_btnOK").PerformClick();
            });
            SystemInstances.Engine.CommandManager.GetBatchCommand("inputassistant").ExecuteBatch(new string[0]);

            var pou = (IPOUObject)Host.ObjectMgr.GetObjectToRead(host.ProjectHandle, host.PlcPrg).Object;
            Assert.Equal("nCounter := 0;", ((ISTImplementationObject)pou.Implementation).TextDocument.Text);
            frame.Form.Controls.Remove(editor);
        }

        /// <summary>The job "service and categories" as the monitoring pages (251) use it: the service by its guid with the
        /// watch variables category by its guid; the instance path chosen in the category's tree is the result.</summary>
        [Fact]
        public void Service_WithTheWatchVariablesCategory_GivesTheInstancePathChosenInTheTree()
        {
            var host = new Host();
            var service = ComponentManager.Singleton.CreateInstance<IInputAssistantService>(Host.GUID_SERVICE);
            var watch = Host.Category<IInputAssistantCategory>(Host.GUID_WATCHVARIABLES);

            Host.WhenDialogOpens(dialog =>
            {
                Host.Find<TabControl>(dialog, "_tabControl").SelectedIndex = 1;
                Host.Find<CheckBox>(dialog, "_cbStructuredView").Checked = true;
                var items = Host.Find<TreeTableView>(dialog, "_itemView");
                Assert.Equal(new[] { "GVL", "PLC_PRG" }, Host.Rows(items));
                Host.Row(items, "PLC_PRG.fbMotor.nSpeed").Selected = true;
                Host.Find<Button>(dialog, "_btnOK").PerformClick();
            });
            string stChosen = service.Invoke(new[] { watch }, null, null, null, null, null, host.ProjectHandle, Guid.Empty, null);

            Assert.Equal("PLC_PRG.fbMotor.nSpeed", stChosen);
        }

        /// <summary>The job "IntelliSense": the builder (by its guid) with the variables category gives what an access path
        /// reaches in PLC_PRG: without a path its own variables, the lists and their variables (global variables need no
        /// prefix); after a name its members.</summary>
        [Fact]
        public void IntelliSenseBuilder_GivesTheMembersTheAccessPathReaches()
        {
            var host = new Host();
            var builder = ComponentManager.Singleton.CreateInstance<IIntelliSenseBuilder>(new Guid("{DA319510-D724-48b0-8081-EEF7095DF53D}"));
            builder.Categories = new[] { Host.Category<IInputAssistantCategory>(Host.GUID_VARIABLES) };

            Assert.Equal(new[] { "fbMotor", "gStart", "GVL", "nCounter" }, builder.GetItems("", host.ProjectHandle, host.PlcPrg).Select(i => i.Name).OrderBy(n => n));
            Assert.Equal(new[] { "bOn", "bRunning", "nSpeed", "nTicks" }, builder.GetItems("fbMotor.", host.ProjectHandle, host.PlcPrg).Select(i => i.Name).OrderBy(n => n));
            Assert.Equal(new[] { "gStart" }, builder.GetItems("GVL.", host.ProjectHandle, host.PlcPrg).Select(i => i.Name));
        }

        /// <summary>The job "options": the dialog keeps its settings; opened again it shows the page, category and item
        /// chosen last, so OK alone gives that item again.</summary>
        [Fact]
        public void Options_TheDialogOpensAgainOnTheCategoryAndItemChosenLast()
        {
            var host = new Host();
            var service = ComponentManager.Singleton.CreateInstance<IInputAssistantService>(Host.GUID_SERVICE);
            IInputAssistantCategory[] categories =
            {
                Host.Category<IInputAssistantCategory>(new Guid("{6922267C-ED90-4ab7-B273-8DA493EA6541}")),
                Host.Category<IInputAssistantCategory>(Host.GUID_VARIABLES)
            };
            Host.WhenDialogOpens(dialog =>
            {
                Host.Find<TabControl>(dialog, "_tabControl").SelectedIndex = 1;
                Host.Find<TreeTableView>(dialog, "_categoryView").Nodes[1].Selected = true;
                Host.Row(Host.Find<TreeTableView>(dialog, "_itemView"), "GVL.gStart").Selected = true;
                Host.Find<Button>(dialog, "_btnOK").PerformClick();
            });
            Assert.Equal("GVL.gStart", service.Invoke(categories, null, null, null, null, null, host.ProjectHandle, host.PlcPrg, null));

            Host.WhenDialogOpens(dialog => Host.Find<Button>(dialog, "_btnOK").PerformClick());
            Assert.Equal("GVL.gStart", service.Invoke(categories, null, null, null, null, null, host.ProjectHandle, host.PlcPrg, null));
        }
    }
}
