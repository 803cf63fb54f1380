using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.ProjectCompare;
using Xunit;

namespace ProjectCompare.Tests
{
    /// <summary>
    /// One test per job of the project compare (185), through its command, its command-line switch (the program
    /// started from this test's bin/ folder), its views and its services as the host creates them; then the rules
    /// they rest on.
    /// </summary>
    public partial class ProjectCompareTests
    {
        static readonly Guid GUID_DIFFENGINE = new Guid("{7C7CB79F-1A93-490b-A445-0323F024BFD1}");
        static readonly Guid GUID_GENERICDIFFVIEWFACTORY = new Guid("{A09B03C2-B477-4f36-A580-B7A945440AB0}");
        static readonly Guid GUID_SNAPSHOTSERVICE = new Guid("{00B877BD-28D0-4256-8FF8-BC91C9EE47DC}");
        static readonly Guid GUID_IECTEXTCOMPARER = new Guid("{0DE75C6C-57AC-4718-806D-B36009CA45DE}");
        static readonly Guid GUID_GENERICDIFFSERVICE = new Guid("{6F22383A-E8FE-44B3-A74F-658FADF8824D}");

        static IStandardCommand CompareCommand => (IStandardCommand)SystemInstances.Engine.CommandManager.GetBatchCommand("project", "compare");

        class TextComparer : IDiffComparer
        {
            public bool Equals(object leftItem, object rightItem, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties) =>
                bIgnoreWhitespace ? ((string)leftItem).Trim() == ((string)rightItem).Trim() : (string)leftItem == (string)rightItem;

            public int GetHashCode(object item, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties) => 0;
        }

        static string State(DiffState state) => state == DiffState.Unchanged ? "=" : state == DiffState.Inserted ? "+" : state == DiffState.Deleted ? "-" : state == DiffState.Changed ? "~" : "?";

        static string[] Items(IDiffItem[] diff) => diff.Select(d => State(d.DiffState) + d.LeftItem + "|" + d.RightItem).ToArray();

        static IDiffView OpenDiffView(int nLeft, int nRight, bool bIgnoreComments = false)
        {
            var view = (IDiffView)SystemInstances.Engine.Frame.OpenView(Host.GUID_DIFFVIEWFACTORY, null);
            Application.DoEvents();
            view.DisplayTwoProjects(view.CreateCompareProject(nLeft, "left", false, false), view.CreateCompareProject(nRight, "right", false, false), false, bIgnoreComments, false);
            return view;
        }

        static IEmbeddedDiffViewer2 ProjectViewer(IView view = null) => Host.OpenViewers(view).OfType<ProjectDiffView>().Single();

        static string Counts(IEmbeddedDiffViewer viewer) => string.Format("+{0} -{1} ~{2}", viewer.AdditionsCount, viewer.DeletionsCount, viewer.ChangesCount);

        [Fact]
        public void CompareCommand_ComparesThePrimaryProjectWithAProjectFile()
        {
            Host.Start();
            Host.CreateProject(true, ("A", "same"), ("B", "old"), ("C", "only left"));
            string stFile = Host.SaveAndClose(Host.CreateProject(false, ("A", "same"), ("B", "new"), ("D", "only right")));

            CompareCommand.ExecuteBatch(new[] { "FILE", stFile, "False", "False", "False" });

            IEmbeddedDiffViewer viewer = ProjectViewer();
            Assert.Single(Host.DiffViews());
            Assert.Equal("+1 -1 ~1", Counts(viewer));
            Assert.Equal(string.Format("{0} ({1})", Path.GetFileName(stFile), Path.GetDirectoryName(stFile)), viewer.RightLabel);
        }

        [Fact]
        public void CommandLineCompare_OpensTheFirstSubjectAndComparesItWithTheSecond()
        {
            Host.Start();
            string stLeft = Host.SaveAndClose(Host.CreateProject(false, ("A", "same"), ("B", "old")));
            string stRight = Host.SaveAndClose(Host.CreateProject(false, ("A", "same"), ("B", "new"), ("D", "only right")));
            string stFolder = Path.GetDirectoryName(typeof(ProjectCompareTests).Assembly.Location);

            var psi = new ProcessStartInfo("mono", string.Format("\"{0}\" --profile={1} --compare \"{2}\" \"{3}\" --ignorewhitespace=true \"--executecommand=test diffresult\"",
                Path.Combine(stFolder, "031_PelreLinFenlaRex.exe"), ProfileList.DefaultProfileName, stLeft, stRight))
            { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true, WorkingDirectory = stFolder };
            using (Process process = Process.Start(psi))
            {
                var error = process.StandardError.ReadToEndAsync();
                string output = process.StandardOutput.ReadToEnd();
                Assert.True(process.WaitForExit(120000), "the program did not end");
                Assert.True(process.ExitCode == 0, output + error.Result);
                Assert.Contains("diff: additions=0 deletions=1 changes=1 left=Current Project primary=" + Path.GetFileName(stLeft), output);
            }
        }

        [Fact]
        public void DiffViews_ShowTheObjectDiffAndWriteTheAcceptedDifferencesIntoTheLeftProject()
        {
            Host.Start();
            int nLeft = Host.CreateProject(true, ("A", "same"), ("B", "old"), ("C", "only left"));
            int nRight = Host.CreateProject(false, ("A", "same"), ("B", "new"), ("D", "only right"));
            IDiffView view = OpenDiffView(nLeft, nRight);

            var objectViewer = ComponentManager.Singleton.CreateInstance<IEmbeddedDiffViewerFactory>(GUID_GENERICDIFFVIEWFACTORY).Create(
                nLeft, Host.ObjectMgr.GetAllObjects(nLeft, "B").Single(), nRight, Host.ObjectMgr.GetAllObjects(nRight, "B").Single(), false, false, false, "l", "r");
            objectViewer.UpdateContents(true);
            Assert.Equal("+0 -0 ~1", Counts(objectViewer));

            ProjectViewer().SetAllAcceptStates(AcceptState.Yes);
            Host.Messages.PromptAnswer = PromptResult.Yes;
            Assert.True(((DiffView)view).CommitChanges(nLeft, false, true));

            Assert.Equal(new[] { "A=same", "B=new", "D=only right" }, Host.Content(nLeft));
        }

        [Fact]
        public void DiffEngine_ComparesTwoListsItemByItem()
        {
            var engine = ComponentManager.Singleton.CreateInstance<IDiffEngine>(GUID_DIFFENGINE);

            IDiffItem[] diff = engine.Compare(new[] { "a", "b", "c", "d" }, new[] { "a", "x", "c" }, new TextComparer(), false, false, false, true);

            Assert.Equal(new[] { "=a|a", "~b|x", "=c|c", "+d|" }, Items(diff));
        }

        static T Make<T>(Guid typeGuid = default(Guid)) => (T)ComponentManager.Singleton.CreateInstance(typeGuid != Guid.Empty ? typeGuid : ComponentManager.Singleton.PlugInCache.GetTypes(typeof(T).FullName)[0]);

        static Guid Add(int nProject, Guid parent, IObject obj, string stName) => Host.ObjectMgr.AddObject(nProject, parent, Guid.NewGuid(), obj, stName, -1);

        /// <summary>
        /// File > Compare of the saved primary project with its file: a project of the Standard template's objects (controller,
        /// PLC logic, application, PLC_PRG, task configuration with MainTask) and one object of each loaded factory (below the
        /// first object that takes it, if one does) shows every object equal; after PLC_PRG is changed, it differs.
        /// </summary>
        [Fact]
        public void CompareCommand_ShowsTheObjectsOfASavedProjectEqualToItsFile()
        {
            Host.Start();
            int nProject = Host.CreateProject(true);
            Guid device = Add(nProject, Guid.Empty, Make<IObjectFactory>(new Guid("{A7C3E1F4-2B6D-4E89-9F05-3D8B1C6E4A72}")).Create("4096", "1000 0001", "1.0.0.0"), "Controller_1");
            Guid plcLogic = Add(nProject, device, Make<IObjectFactory>(new Guid("{8ceeba4e-ac7a-4fbd-9415-bfb2d98668ab}")).Create(), "Plc Logic");
            Guid application = Add(nProject, plcLogic, Make<IObjectFactory>(new Guid("{6D3B0F52-9A1E-4C7B-8E24-1F5A9C3D7B40}")).Create(), "Application");
            var plcPrg = Make<PELTELOR.ElreVia.POUObject.IPOUObject>();
            plcPrg.Implementation = new PELTELOR.ElreVia.StandIn.STImplementationObject();
            Guid plcPrgGuid = Add(nProject, application, plcPrg, "PLC_PRG");
            Add(nProject, Add(nProject, application, Make<PELTELOR.ElreVia.TaskConfig.ITaskConfigObject>(), "Task Configuration"), Make<PELTELOR.ElreVia.TaskConfig.ITaskObject>(), "MainTask");
            // Twice over the factories: an object may take one that the first round adds (an alarm configuration its groups).
            foreach (IObjectFactory factory in Host.ObjectMgr.ObjectFactoryManager.Factories.Concat(Host.ObjectMgr.ObjectFactoryManager.Factories)
                .Where(f => Host.ObjectMgr.GetAllObjects(nProject, f.GetType().Name).Length == 0))
            {
                IObject obj = factory.Create();
                Host.ObjectMgr.GetAllObjects(nProject).Prepend(Guid.Empty).Any(parent =>
                {
                    try { return Add(nProject, parent, obj, factory.GetType().Name) != Guid.Empty; }
                    catch (AddObjectConstraintException) { return false; }
                });
            }
            string stFile = SystemInstances.Engine.Projects.GetProjectByHandle(nProject).Path;
            using (var file = File.Create(stFile))
                Host.ObjectMgr.SaveProject(nProject, file, Path.GetFileName(stFile));

            CompareCommand.ExecuteBatch(new[] { "FILE", stFile, "False", "False", "False" });
            string stEqual = Counts(ProjectViewer());
            SystemInstances.Engine.Frame.CloseView(Host.DiffViews().Single());
            IMetaObject pou = Host.ObjectMgr.GetObjectToModify(nProject, plcPrgGuid);
            ((PELTELOR.ElreVia.VarDeclObject.ITextVarDeclObject)((PELTELOR.ElreVia.POUObject.IPOUObject)pou.Object).Interface).TextDocument.Text = "PROGRAM PLC_PRG";
            Host.ObjectMgr.SetObject(pou, true, null);
            CompareCommand.ExecuteBatch(new[] { "FILE", stFile, "False", "False", "False" });

            Assert.True(Host.ObjectMgr.GetAllObjects(nProject).Length > 15, "objects: " + Host.ObjectMgr.GetAllObjects(nProject).Length);
            Assert.Equal("+0 -0 ~0", stEqual);
            Assert.Equal("+0 -0 ~1", Counts(ProjectViewer()));
        }

        [Fact]
        public void CompareCommand_RejectsWrongArgumentsAndMissingServices()
        {
            IFrame frame = Host.Start();
            Host.CreateProject(true, ("A", "same"));
            string stFile = Host.SaveAndClose(Host.CreateProject(false, ("A", "same")));

            Assert.Throws<BatchTooFewArgumentsException>(() => CompareCommand.ExecuteBatch(new string[0]));
            Assert.Throws<BatchWrongArgumentTypeException>(() => CompareCommand.ExecuteBatch(new[] { "file" }));
            Assert.Throws<BatchTooFewArgumentsException>(() => CompareCommand.ExecuteBatch(new[] { "FILE", stFile, "False", "False" }));
            Assert.Throws<BatchTooManyArgumentsException>(() => CompareCommand.ExecuteBatch(new[] { "FILE", stFile, "False", "False", "False", "False" }));
            Assert.Throws<BatchWrongArgumentTypeException>(() => CompareCommand.ExecuteBatch(new[] { "FILE", stFile, "False", "maybe", "False" }));
            // No source control in the profile (the stand-in host has none): refused before the port is read.
            Assert.Throws<BatchTooFewArgumentsException>(() => CompareCommand.ExecuteBatch(new[] { "SC", "server", "1", "/trunk" }));
            Assert.Throws<BatchExecutionException>(() => CompareCommand.ExecuteBatch(new[] { "SC", "server", "port", "/trunk", "False", "False", "False" }));
            SystemInstances.Engine.Frame = null;
            Assert.Throws<BatchInteractiveException>(() => CompareCommand.ExecuteBatch(new[] { "FILE", stFile, "False", "False", "False" }));
            SystemInstances.Engine.Frame = frame;
            Assert.Empty(Host.DiffViews());
        }

        [Fact]
        public void ProjectCompare_EqualProjectsAreReportedAndIgnoredCommentsDontCount()
        {
            Host.Start();
            int nLeft = Host.CreateProject(true, ("A", "same"));
            int nRight = Host.CreateProject(false, ("A", "same"));
            Host.Find(nRight, "A").Comment = "(* a comment *)";

            IDiffView ignoringComments = OpenDiffView(nLeft, nRight, bIgnoreComments: true);
            IDiffView withComments = OpenDiffView(nLeft, nRight, bIgnoreComments: false);

            Assert.Equal("+0 -0 ~0", Counts(ProjectViewer(ignoringComments)));
            Assert.Equal("+0 -0 ~1", Counts(ProjectViewer(withComments)));
            Assert.Equal(new[] { "Information: Projects are identical!" }, Host.Messages.All);
        }

        [Fact]
        public void ProjectCompare_DictionariesWithTheSameNullEntryAreEqual()
        {
            Host.Start();
            int nLeft = Host.CreateProject(true, ("A", "same"));
            int nRight = Host.CreateProject(false, ("A", "same"));
            Host.Find(nLeft, "A").Settings = new Hashtable { ["unset"] = null };
            Host.Find(nRight, "A").Settings = new Hashtable { ["unset"] = null };

            Assert.Equal("+0 -0 ~0", Counts(ProjectViewer(OpenDiffView(nLeft, nRight))));
        }

        [Fact]
        public void TreeDiffView_CommitsTheAcceptedDifferencesOfTheProjects()
        {
            Host.Start();
            int nLeft = Host.CreateProject(true, ("A", "same"), ("B", "old"), ("C", "only left"));
            int nRight = Host.CreateProject(false, ("A", "same"), ("B", "new"));
            var view = ComponentManager.Singleton.CreateInstance<ITreeDiffView>(new Guid("{8BDD6093-A998-483E-B4F1-FA9180272D14}"));
            using (var form = new Form())
            {
                form.Controls.Add((Control)view);
                form.Show();
                view.DisplayTwoProjects(view.CreateCompareProject(nLeft, "left", false, false), view.CreateCompareProject(nRight, "right", false, false), view.CreateProjectDiffOptions());
                Assert.Equal("+1 -0 ~1", Counts(ProjectViewer(view)));

                ((TreeDiffView)view).SetAllAccepted();
                ((TreeDiffView)view).Finish(true);
            }

            Assert.Equal(new[] { "A=same", "B=new" }, Host.Content(nLeft));
        }

        /// <summary>
        /// A new comparison in the tree diff view of the main window: cancelled at the commit prompt, it leaves the shown one (and
        /// its projects) as it was; once made, closing the view with accepted differences still asks to commit them.
        /// </summary>
        [Fact]
        public void TreeDiffView_NewComparison_KeepsTheShownOneOnCancelAndPromptsOnClose()
        {
            IFrame frame = Host.Start();
            int nLeft = Host.CreateProject(true, ("A", "same"), ("B", "old"));
            int nRight = Host.CreateProject(false, ("A", "same"), ("B", "new"));
            int nOther = Host.CreateProject(false, ("A", "other"));
            var view = (TreeDiffView)frame.OpenView(new Guid("{C1F9F023-ACF4-4C3F-9CD1-4F4BEC5D5763}"), null);
            view.DisplayTwoProjects(view.CreateCompareProject(nLeft, "left", false, false), view.CreateCompareProject(nRight, "right", true, false), view.CreateProjectDiffOptions());
            view.SetAllAccepted();

            Host.Messages.PromptAnswer = PromptResult.Cancel;
            view.DisplayTwoProjects(view.CreateCompareProject(nLeft, "left", false, false), view.CreateCompareProject(nOther, "other", true, false), view.CreateProjectDiffOptions());
            Assert.NotNull(SystemInstances.Engine.Projects.GetProjectByHandle(nRight));
            Assert.Null(SystemInstances.Engine.Projects.GetProjectByHandle(nOther));

            Host.Messages.PromptAnswer = PromptResult.No;
            view.DisplayTwoProjects(view.CreateCompareProject(nLeft, "left", false, false), view.CreateCompareProject(nRight, "right", true, false), view.CreateProjectDiffOptions());
            view.SetAllAccepted();
            Host.Messages.PromptAnswer = PromptResult.Yes;
            frame.CloseView(view);

            Assert.Empty(frame.GetViews());
            Assert.Equal(new[] { "A=same", "B=new" }, Host.Content(nLeft));
        }

        [Theory]
        [InlineData(false, false, "c", new[] { "=a|a", "+b|", "-|x", "=c|c" })]
        [InlineData(true, false, "c", new[] { "=a|a", "~b|x", "=c|c" })]
        [InlineData(true, false, "c ", new[] { "=a|a", "~b|x", "~c |c" })]
        [InlineData(true, true, "c ", new[] { "=a|a", "~b|x", "=c |c" })]
        public void DiffEngine_OpposeChangesAndIgnoreWhitespace(bool bOpposeChanges, bool bIgnoreWhitespace, string stLeftLast, string[] expected)
        {
            var engine = ComponentManager.Singleton.CreateInstance<IDiffEngine>(GUID_DIFFENGINE);

            IDiffItem[] diff = engine.Compare(new[] { "a", "b", stLeftLast }, new[] { "a", "x", "c" }, new TextComparer(), bIgnoreWhitespace, false, false, bOpposeChanges);

            Assert.Equal(expected, Items(diff));
        }

        [Fact]
        public void EmbeddedObject3WayMerger_MergesPartByPartWithTheMergerOfEachPartType()
        {
            var merger = ComponentManager.Singleton.CreateInstance<IGenericEmbeddedObject3WayMerger>(new Guid("{b980a497-2e85-482c-9b19-adc34b1499fc}"));
            Func<string[], PartsObject> parts = texts => new PartsObject { EmbeddedObjects = texts.Select(t => (IEmbeddedObject)new TextPart { Text = t }).ToArray() };

            Assert.True(merger.AcceptsObjectType(new[] { typeof(TextPart) }));
            Assert.False(merger.AcceptsObjectType(new[] { typeof(TextPart), typeof(string) }));
            Assert.Equal(MergeResult.NoDifferences, merger.Merge(MergeFlags.None, parts(new[] { "a", "b" }), parts(new[] { "a", "x" }), parts(new[] { "a", "b" })));
            Assert.Equal(MergeResult.Conflict, merger.Merge(MergeFlags.None, parts(new[] { "a", "b" }), parts(new[] { "a", "b" }), parts(new[] { "a", "c" })));
            Assert.Equal(MergeResult.Conflict, merger.Merge(MergeFlags.None, parts(new[] { "a" }), parts(new[] { "a" }), parts(new[] { "a", "b" })));
        }

        [Fact]
        public void Compare3Way_MergesWhatOneSideChangedAndFormatsConflicts()
        {
            var engine = (DiffEngine)ComponentManager.Singleton.CreateInstance<IDiffEngine>(GUID_DIFFENGINE);
            string[] common = { "a", "b", "c" };
            ConflictFormatter formatter = engine.CreateSimpleConflictFormatter("<<<", "|||", ">>>", "===");

            IList merged = engine.Merge(engine.Compare3Way(new[] { "a", "B", "c" }, common, new[] { "a", "b", "c", "d" }, new TextComparer(), DiffFlags.None), formatter);
            IList conflict = engine.Merge(engine.Compare3Way(new[] { "a", "X", "c" }, common, new[] { "a", "Y", "c" }, new TextComparer(), DiffFlags.None), formatter);

            Assert.Equal(new object[] { "a", "B", "c", "d" }, merged.Cast<object>());
            Assert.Equal(new object[] { "a", "<<<", "X", "|||", "b", ">>>", "Y", "===", "c" }, conflict.Cast<object>());
        }

        [Fact]
        public void CreateDiff3Item_KeepsTheBaseAndTheRightItemInTheirPlaces()
        {
            var engine = (DiffEngine)ComponentManager.Singleton.CreateInstance<IDiffEngine>(GUID_DIFFENGINE);

            IDiff3Item item = engine.CreateDiff3Item("l", "r", "b", DiffState.Changed, DiffState.Changed, DiffState.Changed, Diff3ItemState.Changed, Diff3SequenceState.Conflicting);

            Assert.Equal(new object[] { "l", "b", "r" }, new[] { item.LeftItem, item.BaseItem, item.RightItem });
        }

        [Fact]
        public void DiffView_WithAcceptedDifferences_LetsAnotherViewCloseWithoutAsking()
        {
            IFrame frame = Host.Start();
            int nLeft = Host.CreateProject(true, ("A", "same"), ("B", "old"));
            int nRight = Host.CreateProject(false, ("A", "same"), ("B", "new"));
            IDiffView other = OpenDiffView(Host.CreateProject(false, ("A", "one")), Host.CreateProject(false, ("A", "two")));
            IDiffView accepted = OpenDiffView(nLeft, nRight);
            ProjectViewer(accepted).SetAllAcceptStates(AcceptState.Yes);

            Host.Messages.PromptAnswer = PromptResult.Cancel;
            frame.CloseView(other);
            string[] views = frame.GetViews().Select(v => v == other ? "other" : "accepted").ToArray();
            string[] prompts = Host.Messages.All.Where(m => m.StartsWith("Prompt: ")).ToArray();
            Host.Messages.PromptAnswer = PromptResult.No;
            frame.CloseView(accepted);

            Assert.Equal(new[] { "accepted" }, views);
            Assert.Empty(prompts);
        }

        [Fact]
        public void CommandLineCompare_AHiddenPromptOfferingYesToAllIsAnsweredYes()
        {
            Type type = typeof(DiffEngine).Assembly.GetType("PELTELOR.ElreVia.ProjectCompare.FilteringMessageService");
            var service = (IMessageService3)Activator.CreateInstance(type, new MessageRecorder(), new[] { "LossOfDataWarning" });

            Assert.Equal(PromptResult.Yes, service.Prompt("Data may be lost.", PromptChoice.YesYesAllNoNoAll, PromptResult.No, "LossOfDataWarning"));
        }

        [Fact]
        public void CommandLineCompare_AHiddenAbortRetryIgnorePromptIsAnsweredIgnore()
        {
            Type type = typeof(DiffEngine).Assembly.GetType("PELTELOR.ElreVia.ProjectCompare.FilteringMessageService");
            var service = (IMessageService3)Activator.CreateInstance(type, new MessageRecorder(), new[] { "UnserializableDataError" });

            Assert.Equal(PromptResult.Ignore, service.Prompt("Data can't be read.", PromptChoice.AbortRetryIgnore, PromptResult.Abort, "UnserializableDataError"));
        }

        [Fact]
        public void DiffEngine_ReversesAndExpandsADiff()
        {
            var engine = (DiffEngine)ComponentManager.Singleton.CreateInstance<IDiffEngine>(GUID_DIFFENGINE);
            IDiffItem[] diff = engine.Compare(new[] { "a", "b", "c", "d" }, new[] { "a", "x", "c" }, new TextComparer(), false, false, false, true);
            var compact = engine.CompactDiff(diff, -1, false);

            Assert.Equal(new[] { "=a|a", "~x|b", "=c|c", "-|d" }, Items(engine.ReverseDiff(diff).ToArray()));
            Assert.Equal(new[] { "=a|a", "~b|x", "=c|c", "+d|" }, Items(engine.ExpandDiff(compact).ToArray()));
            Assert.Equal(new[] { "=a|a", "~x|b", "=c|c", "-|d" }, Items(engine.ExpandDiff(engine.ReverseDiff(compact)).ToArray()));
        }

        [Fact]
        public void SnapShotService_KeepsTheObjectsAsTheyWereWhenTheSourceChanges()
        {
            Host.Start();
            int nSource = Host.CreateProject(true, ("A", "before"), ("B", "b"));
            var service = ComponentManager.Singleton.CreateInstance<IProjectSnapShotService>(GUID_SNAPSHOTSERVICE);

            int nSnapshot = service.CreateSnapShotProject(nSource);
            IMetaObject a = Host.ObjectMgr.GetObjectToModify(nSource, Host.ObjectMgr.GetAllObjects(nSource, "A").Single());
            ((TextObject)a.Object).Text = "after";
            Host.ObjectMgr.SetObject(a, true, null);

            Assert.Equal(new[] { "A=before", "B=b" }, Host.Content(nSnapshot));
            Assert.Equal(new[] { "A=after", "B=b" }, Host.Content(nSource));
        }

        [Fact]
        public void ComparisonServices_CompareTextsByTokensAndTreesByNodes()
        {
            Host.Start();
            var textComparer = ComponentManager.Singleton.CreateInstance<IIECTextComparer>(GUID_IECTEXTCOMPARER);
            var service = ComponentManager.Singleton.CreateInstance<IDiffGenericComparisonService>(GUID_GENERICDIFFSERVICE);

            Assert.True(textComparer.CheckEquality("x := y + 1;", "x:=y+1;", true, false));
            Assert.False(textComparer.CheckEquality("x := y + 1;", "x := z + 1;", true, false));
            IDiffGenericComparisonResult result = service.Compare(new TreeProvider(new[] { "p", "q", "r" }, new[] { "p", "s" }), false, false, false);
            Assert.Equal("~1 +1 -0", string.Format("~{0} +{1} -{2}", result.Modifications, result.Insertions, result.Deletions));
        }

        /// <summary>Two flat trees of texts (the root's children are compared).</summary>
        class TreeProvider : IDiffGenericReadOnlyContentProvider
        {
            readonly string[] _left, _right;

            internal TreeProvider(string[] left, string[] right)
            {
                _left = left;
                _right = right;
            }

            class Node : IDiffGenericNode
            {
                readonly string _text;
                internal Node(string stText) { _text = stText; }
                public System.Collections.Generic.IList<IDiffGenericNode> ChildNodes { get; } = new System.Collections.Generic.List<IDiffGenericNode>();
                public System.Drawing.Icon Icon => null;
                public bool EqualsFlat(IDiffGenericNode other) => (other as Node)?._text == _text;
                public string GetString() => _text;
            }

            static IDiffGenericNode Tree(string[] texts)
            {
                var root = new Node(null);
                foreach (string text in texts)
                    root.ChildNodes.Add(new Node(text));
                return root;
            }

            public IDiffGenericViewer ParentViewer { get; set; }
            public IDiffGenericNode GetLeftTree() => Tree(_left);
            public IDiffGenericNode GetRightTree() => Tree(_right);
            public bool CanAcceptSingle(IDiffGenericNodePair selection) => false;
            public bool AcceptSingle(IDiffGenericNodePair selection) => false;
            public bool IsDirty() => false;
            public void Finish(bool bCommit) { }
        }
    }
}
