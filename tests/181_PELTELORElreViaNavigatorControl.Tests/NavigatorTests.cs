using System;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.NavigatorControl;
using PELTELOR.ElreVia.Refactoring;
using TreeTableModel = PELTELOR.ElreVia.NavigatorControl.TreeTableModel;
using Xunit;

namespace Navigator.Tests
{
    public class NavigatorTests
    {
        static T Create<T>(string typeGuid) => ComponentManager.Singleton.CreateInstance<T>(new Guid(typeGuid));

        /// <summary>The tree table view of the program's navigator of the primary project's POUs view (the objects the tests add at the top).</summary>
        static TreeTableView Navigator()
        {
            var navigator = (Control)Create<IViewFactory>("{21AF5390-2942-461a-BF89-951AAF6999F1}").Create();
            return navigator.Controls.OfType<TreeTableView>().Single();
        }

        [Fact]
        public void CombinedModel_WrapsTheProjectStructureAndRenames()
        {
            int handle = Host.NewProject();
            Guid folder = Host.Add(handle, Guid.Empty, "Folder");
            Guid pou = Host.Add(handle, folder, "Pou");
            IProjectModel model = Create<IProjectModelProvider>("{946F754D-85B8-4999-8901-BCBEAA61E889}").CreateProjectModel(null, handle, Guid.Empty);
            Guid renamed = Guid.Empty;
            model.NodeRenamed += (s, e) => renamed = e.Node.ObjectGuid;

            Assert.Equal(new[] { "Folder" }, model.GetNodes().Select(n => n.Name));
            IProjectModelNode node = model.GetNode(pou);
            Assert.Equal(folder, node.ParentNode.ObjectGuid);
            node.Rename("Main");

            Assert.Equal("Main", Host.ObjectMgr.GetMetaObjectStub(handle, pou).Name);
            Assert.Equal(pou, renamed);
        }

        [Fact]
        public void CombinedModel_PastesIntoTheDestinationNode()
        {
            int handle = Host.NewProject();
            Guid folder = Host.Add(handle, Guid.Empty, "Folder");
            Guid pou = Host.Add(handle, Guid.Empty, "Pou", "x := 1;");
            IProjectModel model = Create<IProjectModelProvider>("{946F754D-85B8-4999-8901-BCBEAA61E889}").CreateProjectModel(null, handle, Guid.Empty);
            var stream = new System.IO.MemoryStream();
            model.CopyToStream(new[] { model.GetNode(pou) }, stream, false, true);
            stream.Position = 0;

            model.PasteFromStream(model.GetNode(folder), stream, false, out bool skipped);

            Guid copied = Host.ObjectMgr.GetMetaObjectStub(handle, folder).SubObjectGuids.Single();
            Assert.Equal("x := 1;", ((TestPou)Host.ObjectMgr.GetObjectToRead(handle, copied).Object).Code);
            Assert.False(skipped);
        }

        [Fact]
        public void TreeModel_ShowsSortedObjectsWithTheirMessagesAndRenamesInline()
        {
            int handle = Host.NewProject();
            Guid b = Host.Add(handle, Guid.Empty, "B");
            Host.Add(handle, Guid.Empty, "A");
            TreeTableView view = Navigator();
            var model = (TreeTableModel)view.Model;
            var category = ComponentManager.Singleton.CreateInstance<IMessageCategory>(new Guid("{97F48D64-A2A3-4856-B640-75C046E37EA9}"));
            ComponentManager.Singleton.GetSystemInstance<IMessageStorage>().AddMessage(category, new TestMessage(handle, b, Severity.Error, "C0032: Type mismatch"));
            model.ProcessQueuedNodesToUpdate(); // as the navigator does when the program is idle
            TreeTableViewNode row = view.Nodes[0].Nodes[1];
            var data = (INavigatorControlObjectNodeData2)row.CellValues[0];
            var renderer = (ITreeTableViewRenderer3)model.GetColumn(0).Renderer;

            Assert.Equal(new[] { "A", "B" }, Enumerable.Range(0, 2).Select(i => ((ObjectNode)model.TopLevelNode.GetChild(i)).OrgName));
            Assert.Equal("B", renderer.GetSerializedRepresentation(row, 0)["Label"]);
            Assert.Equal("C0032: Type mismatch", data.AssociatedMessages.Single().Message.Text);

            var editor = (TextBoxTreeTableViewEditor)model.GetColumn(0).Editor;
            bool complete = false;
            Control box = editor.BeginEdit(row, 0, '\0', ref complete);
            box.Text = "Main";
            model.GetObjectNode(b).SetValue(0, editor.AcceptEdit(row, box));

            Assert.Equal("Main", Host.ObjectMgr.GetMetaObjectStub(handle, b).Name);
        }

        /// <summary>A placeholder of an object whose type no plug-in has is sorted under its own type.</summary>
        [Fact]
        public void TreeModel_SortsAPlaceholderOfAnUnknownTypeUnderItsOwnType()
        {
            int handle = Host.NewProject();
            Host.Add(handle, Guid.Empty, "A");
            Host.ObjectMgr.AddObject(handle, Guid.Empty, Guid.NewGuid(), new Placeholder(), "B", -1);
            var model = (TreeTableModel)Navigator().Model;

            Assert.Equal(new[] { "B", "A" }, Enumerable.Range(0, 2).Select(i => ((ObjectNode)model.TopLevelNode.GetChild(i)).OrgName));
        }

        /// <summary>A folder keeps the warning of one child when a later child's messages have been emptied (by a change of it).</summary>
        [Fact]
        public void MessageIndicator_KeepsAChildsWarning_WhenALaterChildHasNone()
        {
            int handle = Host.NewProject();
            Guid folder = Host.Add(handle, Guid.Empty, "Folder");
            Guid a = Host.Add(handle, folder, "A");
            Guid b = Host.Add(handle, folder, "B");
            using (var service = new MessageIndicatorService())
            {
                var category = ComponentManager.Singleton.CreateInstance<IMessageCategory>(new Guid("{97F48D64-A2A3-4856-B640-75C046E37EA9}"));
                var storage = ComponentManager.Singleton.GetSystemInstance<IMessageStorage>();
                storage.AddMessage(category, new TestMessage(handle, a, Severity.Warning, "C0371: Unused variable"));
                storage.AddMessage(category, new TestMessage(handle, b, Severity.Error, "C0032: Type mismatch"));
                Host.ObjectMgr.SetObject(Host.ObjectMgr.GetObjectToModify(handle, b), true, null);

                IAssociatedMessage message = service.GetReferenceSubMessage(handle, folder);

                Assert.Equal("C0371: Unused variable", message?.Message.Text);
            }
        }

        [Fact]
        public void DragAndDrop_CopiesTheDraggedObjectIntoTheTarget()
        {
            int handle = Host.NewProject();
            Guid folder = Host.Add(handle, Guid.Empty, "Folder");
            Guid pou = Host.Add(handle, Guid.Empty, "Pou", "x := 1;");
            var model = (TreeTableModel)Navigator().Model;
            ObjectNode target = model.GetObjectNode(folder);

            IDataObject data = model.NodesDrag(new[] { model.GetObjectNode(pou) });
            model.DragOver(target, data, out bool move, out bool copy, out bool foreign);
            Guid[] dropped = model.DragDrop(target, data, false, out bool effective);

            Assert.True(move && copy && !foreign && effective);
            Assert.Equal(new[] { pou }, dropped);
            Guid copied = Host.ObjectMgr.GetMetaObjectStub(handle, folder).SubObjectGuids.Single();
            Assert.Equal("x := 1;", ((TestPou)Host.ObjectMgr.GetObjectToRead(handle, copied).Object).Code);
            Assert.True(Host.ObjectMgr.ExistsObject(handle, pou));
        }

        [Fact]
        public void RefactoringDefinitions_OfferTheRenameInTheNavigator()
        {
            Host.NewProject();
            var definer = Create<IAutomaticRefactoringOperationDefiner>("{6792203A-646E-45E7-9317-C6A5024A2E00}");

            Assert.Empty(definer.DefinedContexts);
            Assert.Equal(new Guid("{0BBE53AD-89AE-479A-8D87-804E90B5F3C0}"), definer.AvailableOperations.Single(p => p.Key == new Guid("{5146F6D9-6EE8-4406-B2EF-E0096E431E34}")).Value);
        }

        [Fact]
        public void LazyLoadStatusField_ShowsNothingOnceTheProjectIsLoaded()
        {
            Host.NewProject();
            var field = Create<ITextStatusField>("{1C276AB8-1268-4a97-BFE3-6A3838E26C4B}");
            Host.NewProject();

            Assert.Equal(string.Empty, field.Text);
            Assert.False(field.Visible);
        }
    }
}
