using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PELTELOR.ElreVia.CNCEditor;
using PELTELOR.ElreVia.CNCEditor.dxf;
using PELTELOR.ElreVia.CNCFBInstance;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;
using Xunit;

namespace CNCEditor.Tests
{
    /// <summary>One test per job of 119, through its classes as the host creates them.</summary>
    public class JobTests
    {
        [Fact]
        public void ObjectFactory_CreatesADin66025ProgramAndStoresTheWizardsCompileMode()
        {
            using (var host = new Host())
            {
                Guid guid = host.AddWithFactory(Host.CNC_OBJECT_FACTORY, Guid.Empty, "Path");

                IMetaObject mo = host.Read(guid);
                var cnc = Assert.IsType<CNCObject>(mo.Object);
                Assert.IsType<CNCDin66025Object>(cnc.SourceObject);
                Assert.Equal(CNCCompileMode.SMC_OUT_QUEUE, CNCProperty.GetCNCPropertyToRead(mo).CompileMode);
            }
        }

        [Fact]
        public void SettingsFactory_CreatesSettingsWhosePreprocessingIsTheLibrarysVelocityCheckAndIsStored()
        {
            using (var host = new Host())
            {
                Guid guid = host.AddWithFactory(Host.CNC_SETTINGS_FACTORY, Guid.Empty, "CNC_Settings");

                IMetaObject mo = host.ObjectMgr.GetObjectToModify(host.Project, guid);
                var settings = (ICNCSettings)mo.Object;
                Assert.Equal(new[] { "SMC_CheckVelocities" }, settings.PathPreprocessors.Select(c => c.GetName()));
                settings.PathPreprocessors = new[] { settings.Access.Factory.GetDefVals("SMC_RoundPath"), settings.Access.Factory.GetDefVals("SMC_CheckVelocities") };
                host.ObjectMgr.SetObject(mo, true, null);

                var stored = (ICNCSettings)host.Read(guid).Object;
                Assert.Equal(new[] { "SMC_RoundPath", "SMC_CheckVelocities" }, stored.PathPreprocessors.Select(c => c.GetName()));
            }
        }

        [Fact]
        public void GCodeProgram_IsDecodedIntoItsPathElements()
        {
            using (var host = new Host())
            {
                host.AddWithFactory(Host.CNC_SETTINGS_FACTORY, Guid.Empty, "CNC_Settings");
                Guid guid = host.AddWithFactory(Host.CNC_OBJECT_FACTORY, Guid.Empty, "Path");
                IMetaObject mo = host.ObjectMgr.GetObjectToModify(host.Project, guid);
                var cnc = (CNCObject)mo.Object;
                cnc.ASCIIRepresentation = "N10 G01 X10 Y0 F100\nN20 G01 X10 Y20\n";
                host.ObjectMgr.SetObject(mo, true, null);

                List<IGeoInfo> queue = ((CNCObject)host.Read(guid).Object).SourceObject.Queue;

                Assert.NotNull(queue);
                var lines = queue.Where(gi => gi.MOVTYP == 1).ToList();
                Assert.Equal(2, lines.Count);
                Assert.Equal(10, lines[0].DEST_POS.X, 6);
                Assert.Equal(20, lines[1].DEST_POS.Y, 6);
            }
        }

        static readonly Guid EDITOR_FACTORY = new Guid("{8A821CE7-F42B-4ff8-9982-C13F623DAB7A}");
        static readonly Guid MOVE_PROGRAM = new Guid("{33EC10EA-3503-4f83-B0A2-608AC01AE4C9}");
        static readonly Guid PAINT_GRID = new Guid("{66E7A180-84C6-410c-B892-5F2CF54D731E}");

        /// <summary>A CNC program with the text (and the CNC settings beside it) opened in the CNC editor of the host's editor factory, as the
        /// host's editor framework opens it (object set, contents loaded) and made the active view.</summary>
        static ICNCEditorI OpenEditor(Host host, string stGCode, out Guid guid)
        {
            host.AddWithFactory(Host.CNC_SETTINGS_FACTORY, Guid.Empty, "CNC_Settings");
            guid = host.AddWithFactory(Host.CNC_OBJECT_FACTORY, Guid.Empty, "Path");
            IMetaObject mo = host.ObjectMgr.GetObjectToModify(host.Project, guid);
            ((CNCObject)mo.Object).ASCIIRepresentation = stGCode;
            host.ObjectMgr.SetObject(mo, true, null);
            var editor = (PELTELOR.ElreVia.CNCEditor.CNCEditor)SystemInstances.Engine.Frame.OpenView(EDITOR_FACTORY, null);
            editor.SetObject(host.Project, guid);
            editor.Reload();
            SystemInstances.Engine.Frame.ActiveView = editor;
            return editor;
        }

        [Fact]
        public void Editor_ShowsTheProgramsPathAndSelectsTheElementOfALine()
        {
            using (var host = new Host())
            {
                ICNCEditorI editor = OpenEditor(host, "N10 G01 X10 Y0 F100\nN20 G01 X10 Y20\n", out Guid guid);

                editor.SelectObject(1);

                Assert.Equal(2, editor.GetOrigQueue().Count(gi => gi.MOVTYP == 1));
                Assert.Equal(1, editor.Selection.LineNumber);
                Assert.Equal(20, editor.DimensionXYZ().Max.y, 6);
            }
        }

        [Fact]
        public void MoveProgramCommand_MovesEveryElementOfTheActiveEditorsProgram()
        {
            using (var host = new Host())
            {
                ICNCEditorI editor = OpenEditor(host, "N10 G01 X10 Y0 F100\nN20 G01 X10 Y20\n", out Guid guid);
                var command = ComponentManager.Singleton.CreateInstance<PELTELOR.ElreVia.Core.Commands.ICommand>(MOVE_PROGRAM);

                command.ExecuteBatch(new[] { "5", "-2", "0", "0", "0", "0", "0", "0", "0", "0", "0" });

                var lines = editor.GetOrigQueue().Where(gi => gi.MOVTYP == 1).ToList();
                Assert.Equal(15, lines[0].DEST_POS.X, 6);
                Assert.Equal(18, lines[1].DEST_POS.Y, 6);
            }
        }

        [Fact]
        public void PaintGridCommand_TogglesTheGridOfTheActiveEditor()
        {
            using (var host = new Host())
            {
                ICNCEditorI editor = OpenEditor(host, "N10 G01 X10 Y0 F100\n", out Guid guid);
                var command = (PELTELOR.ElreVia.Core.Commands.IToggleCommand)ComponentManager.Singleton.CreateInstance<PELTELOR.ElreVia.Core.Commands.ICommand>(PAINT_GRID);
                bool bBefore = command.Checked;

                command.ExecuteBatch(command.CreateBatchArguments());

                Assert.True(bBefore);
                Assert.False(editor.PaintGrid);
                Assert.False(command.Checked);
            }
        }

        static readonly Guid SHOW_PREPROCESSED_PATH = new Guid("{06EA453D-5927-49a6-9401-9655164F6843}");
        static readonly Guid CNC_OBJECT_COMPARER = new Guid("{C64BE1B3-59FE-48E1-AA7A-90A1ACC0466D}");

        [Fact]
        public void ShowPreprocessedPathCommand_RunsTheConfiguredBlocksOfTheLibraryOverThePath()
        {
            using (var host = new Host())
            {
                ICNCEditorI editor = OpenEditor(host, "N10 G01 X10 Y0 F100\nN20 G01 X10 Y20\n", out Guid guid);
                var command = ComponentManager.Singleton.CreateInstance<PELTELOR.ElreVia.Core.Commands.ICommand>(SHOW_PREPROCESSED_PATH);

                command.ExecuteBatch(command.CreateBatchArguments());

                Assert.True(editor.ShowPreprocessedPath);
                List<IGeoInfo> preprocessed = editor.GetPreprocessedQueue();
                Assert.NotNull(preprocessed);
                Assert.Equal(editor.GetOrigQueue().Select(gi => gi.DEST_POS.Y), preprocessed.Select(gi => gi.DEST_POS.Y));
            }
        }

        [Fact]
        public void ObjectComparer_ComparesTheGCodeOfTwoProgramsIgnoringWhitespaceAndCommentsOnRequest()
        {
            using (var host = new Host())
            {
                Guid left = host.AddWithFactory(Host.CNC_OBJECT_FACTORY, Guid.Empty, "Left");
                Guid right = host.AddWithFactory(Host.CNC_OBJECT_FACTORY, Guid.Empty, "Right");
                ((CNCObject)host.Read(left).Object).ASCIIRepresentation = "N10 G01 X10 Y0 F100\n";
                ((CNCObject)host.Read(right).Object).ASCIIRepresentation = "N10  G01 X10 Y0 F100 (to the right)\n";
                var comparer = ComponentManager.Singleton.CreateInstance<PELTELOR.ElreVia.ProjectCompare.IObjectComparer>(CNC_OBJECT_COMPARER);

                Assert.True(comparer.AcceptsObjectType(typeof(CNCObject), null));
                Assert.True(comparer.CheckEquality(host.Read(left).Object, host.Read(right).Object, true, true, false));
                Assert.False(comparer.CheckEquality(host.Read(left).Object, host.Read(right).Object, true, false, false));
            }
        }

        /// <summary>
        /// Fix: the CNC diff viewer is built on the host's embedded IEC diff viewer, which was not loaded ("No plug-in type
        /// with guid {cfe9061f-...}"). The project compare's diff view takes the diff viewer factory accepting the type.
        /// </summary>
        [Fact]
        public void DiffViewer_ShowsTheChangedLineOfTwoPrograms_AndWritesTheAcceptedLineIntoTheLeftOne()
        {
            using (var host = new Host())
            {
                Guid left = host.AddWithFactory(Host.CNC_OBJECT_FACTORY, Guid.Empty, "Left");
                Guid right = host.AddWithFactory(Host.CNC_OBJECT_FACTORY, Guid.Empty, "Right");
                ((CNCObject)host.Read(left).Object).ASCIIRepresentation = "N10 G01 X10 Y0 F100\nN20 G01 X10 Y20\nN30 G01 X0 Y20\n";
                ((CNCObject)host.Read(right).Object).ASCIIRepresentation = "N10 G01 X10 Y0 F100\nN20 G01 X15 Y20\nN30 G01 X0 Y20\n";
                var factory = ComponentManager.Singleton.PlugInCache.GetTypes(typeof(PELTELOR.ElreVia.ProjectCompare.IEmbeddedDiffViewerFactory).FullName)
                    .Select(g => ComponentManager.Singleton.CreateInstance<PELTELOR.ElreVia.ProjectCompare.IEmbeddedDiffViewerFactory>(g))
                    .Single(f => f.AcceptsObjectType(typeof(CNCObject), null));

                var viewer = (PELTELOR.ElreVia.ProjectCompare.IEmbeddedDiffViewer2)factory.Create(host.Project, left, host.Project, right, false, false, false, "Left", "Right");
                viewer.UpdateContents(false);
                Assert.Equal((0, 0, 1), (viewer.AdditionsCount, viewer.DeletionsCount, viewer.ChangesCount));
                Assert.Equal(PELTELOR.ElreVia.ProjectCompare.DiffState.Changed, ((CNCDiffViewer)viewer).CurrentDiffState);
                viewer.AcceptBlock();
                Assert.True(viewer.IsDirty());
                viewer.Finish(true);

                Assert.Equal("N10 G01 X10 Y0 F100\nN20 G01 X15 Y20\nN30 G01 X0 Y20\n", ((CNCObject)host.Read(left).Object).ASCIIRepresentation);
            }
        }

        [Fact]
        public void DxfImport_ReadsLinesAndArcsOfADrawingIntoOneConnectedPath()
        {
            string stFile = Path.Combine(Path.GetTempPath(), "119-" + Guid.NewGuid().ToString("N") + ".dxf");
            File.WriteAllText(stFile, string.Join("\n", new[] {
                "0", "SECTION", "2", "HEADER", "9", "$ACADVER", "1", "AC1009", "0", "ENDSEC",
                "0", "SECTION", "2", "ENTITIES",
                "0", "LINE", "8", "0", "10", "0.0", "20", "0.0", "30", "0.0", "11", "10.0", "21", "0.0", "31", "0.0",
                "0", "ARC", "8", "0", "10", "10.0", "20", "5.0", "30", "0.0", "40", "5.0", "50", "270.0", "51", "90.0",
                "0", "ENDSEC", "0", "EOF", "" }));
            try
            {
                var log = new List<string>();
                Logger logger = (type, pos, msg) => log.Add(type + ": " + msg);
                DXFDocument doc;
                using (var ascii = new DXFASCIIFile(new FileStream(stFile, FileMode.Open, FileAccess.Read)))
                    doc = DXFParser.Parse(ascii, logger, new Progress());
                List<GElement> elems = DXFTranslator.Translate(doc, logger, new Progress());
                List<IGeoInfo> path = DXFSorter.Sort(elems, new Vector3(0, 0, 0), 0.001, logger, new Progress());

                Assert.Equal("$ACADVER", doc.Header.Vars.Single().Type);
                Assert.Equal(2, elems.Count);
                Assert.Equal(2, path.Count(gi => gi.MOVTYP == 1 || gi.MOVTYP == 2 || gi.MOVTYP == 3));
                IGeoInfo last = path.Last(gi => gi.MOVTYP == 2 || gi.MOVTYP == 3);
                Assert.Equal(10, last.DEST_POS.X, 6);
                Assert.Equal(10, last.DEST_POS.Y, 6);
            }
            finally
            {
                File.Delete(stFile);
            }
        }
    }

    /// <summary>A progress callback that is never aborted.</summary>
    internal sealed class Progress : IProgressCallback
    {
        public bool Abortable { get; set; }
        public bool Aborting => false;
        public void NextTask(string stTask, int nItemsTotal, string stItemsUnit) { }
        public void TaskProgress(string stItem) { }
        public void TaskProgress(string stItem, int nItemsCompletedIncrement) { }
        public void Finish() { }
    }
}
