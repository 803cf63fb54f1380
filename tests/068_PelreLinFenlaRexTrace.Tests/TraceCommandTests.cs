using System;
using System.IO;
using System.Linq;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PelreLin.FenlaRex.Trace.Itf;
using PelreLin.FenlaRex.Trace.View;
using Xunit;

namespace PelreLin.FenlaRex.Trace.Tests
{
    /// <summary>Job: the trace start/stop/download commands replaced so that they drive the auto-save process monitor.</summary>
    public class TraceCommandTests
    {
        static readonly Guid START = new Guid("{8DA8EC31-0F71-464A-9BEA-C46983BB24A5}");
        static readonly Guid STOP = new Guid("{4704EDF2-94BE-452F-A021-451557C0CCA2}");

        [Fact]
        public void StartAndStop_RunTheHostCommandOnTheActiveTrace_OnlyWhenItsStateAllows()
        {
            Project project = Host.NewProject();
            var start = ComponentManager.Singleton.CreateInstance<ICustomizedStandardCommand>(START);
            var stop = ComponentManager.Singleton.CreateInstance<ICustomizedStandardCommand>(STOP);
            Assert.Equal(new Guid("{32F81DC9-4D2D-4059-AA2F-FA56E4A0E3AB}"), start.OriginalCommandGuid);
            var editor = new TraceEditorDouble(project.TraceObject);
            HostTraceCommandBase.Editor = editor;
            var original = new HostTraceCommandDouble();
            // The commands run only with the main window there (created, not shown).
            PELTELOR.ElreVia.Core.SystemInstances.Engine.Frame = ComponentManager.Singleton.CreateInstance<PELTELOR.ElreVia.Core.Views.IFrame>(new Guid("{F9E83065-701C-4cb4-90D4-DDC4C1FB8EB6}"));

            start.ExecuteBatch(new string[0], original);
            start.ExecuteBatch(new string[0], original);
            Assert.Equal(1, editor.Starts);

            stop.ExecuteBatch(new string[0], original);
            stop.ExecuteBatch(new string[0], original);
            Assert.Equal(1, editor.Stops);

            Assert.Throws<BatchTooManyArgumentsException>(() => start.ExecuteBatch(new[] { "x" }, original));
            PELTELOR.ElreVia.Core.SystemInstances.Engine.Frame = null;
        }

        /// <summary>The host's download command (by its guid, as the command manager customizes it): the monitor of the trace flushes the rows it recorded before into a file.</summary>
        [Fact]
        public void Download_ThroughTheHostCommand_FlushesTheRowsRecordedBeforeIntoAFile()
        {
            Project project = Host.NewProject();
            IAutoSaveTraceConfigObject config = Utility.GetAutoSaveTraceConfigObject(project.Trace, true);
            string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "trace" + Guid.NewGuid().ToString("N"))).FullName;
            config.OutputPath = folder;
            config.IsAutoSave = true;
            var editor = new TraceEditorDouble(project.TraceObject);
            var engine = PELTELOR.ElreVia.Core.SystemInstances.Engine;
            engine.Frame = ComponentManager.Singleton.CreateInstance<PELTELOR.ElreVia.Core.Views.IFrame>(new Guid("{F9E83065-701C-4cb4-90D4-DDC4C1FB8EB6}"));
            engine.Frame.ActiveView = editor;
            using (var monitor = new TraceProcessMonitor(editor, project.TraceObject))
            {
                TraceEditorWatcher.TraceProcessMonitors = new System.Collections.Generic.Dictionary<Guid, TraceProcessMonitor> { [project.Trace] = monitor };
                var saver = (ITraceSaver)typeof(TraceProcessMonitor).GetProperty("TraceSaver", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(monitor);
                saver.StoreTraceVariableData(new[] { new SignalDouble("a", (10, 1.5), (20, 2.5)), new SignalDouble("b", (10, -1), (20, 7)) });

                engine.CommandManager.ExecuteCommand(new Guid("{1781907e-cf91-424e-a5b3-8a5b34a10194}"));

                Assert.Equal(1, editor.Downloads);
                Assert.Equal(0u, saver.DataCount);
                TraceEditorWatcher.TraceProcessMonitors = null;
            }
            engine.Frame = null;
            string file = Directory.GetFiles(folder, "Trace_*.csv").Single();
            string text = "";
            for (int i = 0; i < 50 && !text.Contains("1.5"); i++)
            {
                System.Threading.Thread.Sleep(100);
                try { text = File.ReadAllText(file); } catch (IOException) { }
            }
            Assert.Contains("1,1.5,-1", text);
        }

        /// <summary>A folder changed in the settings dialog while the trace is saved: the next rows go to a file in the new folder.</summary>
        [Fact]
        public void Monitor_WritesIntoTheNewFolder_AfterTheDialogChangesTheOutputPath()
        {
            Project project = Host.NewProject();
            IAutoSaveTraceConfigObject config = Utility.GetAutoSaveTraceConfigObject(project.Trace, true);
            string first = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "trace" + Guid.NewGuid().ToString("N"))).FullName;
            string second = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "trace" + Guid.NewGuid().ToString("N"))).FullName;
            config.OutputPath = first;
            config.IsAutoSave = true;
            var editor = new TraceEditorDouble(project.TraceObject);
            using (var monitor = new TraceProcessMonitor(editor, project.TraceObject))
            {
                var saver = (ITraceSaver)typeof(TraceProcessMonitor).GetProperty("TraceSaver", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(monitor);
                saver.StoreTraceVariableData(new[] { new SignalDouble("a", (10, 1.5)) });
                saver.ExportCurrentData(saver.DataCount, true);

                var vm = new TraceAutoSaveConfigVM(project.Trace);
                vm.OutputPath = second;
                vm.SaveConfig();
                saver.StoreTraceVariableData(new[] { new SignalDouble("a", (10, 1.5), (20, 2.5)) });
                saver.ExportCurrentData(saver.DataCount, true);
            }
            Assert.Single(Directory.GetFiles(first, "Trace_*.csv"));
            Assert.Single(Directory.GetFiles(second, "Trace_*.csv"));
        }

        [Fact]
        public void Monitor_OfAnAutoSavedTrace_WritesTheCsvFileWithTheSettingsHeader()
        {
            Project project = Host.NewProject();
            IAutoSaveTraceConfigObject config = Utility.GetAutoSaveTraceConfigObject(project.Trace, true);
            string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "trace" + Guid.NewGuid().ToString("N"))).FullName;
            config.OutputPath = folder;
            config.IsAutoSave = true;

            var writer = new CSVWriter("Trace", new DiskSpaceChecker("Trace"));
            writer.ExportToCSVAsync(config, new[] { "PLC_PRG.a", "PLC_PRG.b" }, new[] { new[] { "10", "1", "2" }, new[] { "20", "3", "4" } }).Wait();

            string file = Directory.GetFiles(folder, "Trace_*.csv").Single();
            string text = File.ReadAllText(file);
            Assert.Contains(folder, text);
            Assert.Contains("500000", text);
            Assert.Contains("PLC_PRG.a", text);
        }
    
        [Fact]
        public void Saver_JoinsTheSignalsByTimestamp_AndExportsOnlyCompleteRows()
        {
            Project project = Host.NewProject();
            IAutoSaveTraceConfigObject config = Utility.GetAutoSaveTraceConfigObject(project.Trace, true);
            string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "trace" + Guid.NewGuid().ToString("N"))).FullName;
            config.OutputPath = folder;
            config.IsAutoSave = true;
            var saver = new TraceSaver("Trace", config, new SignalValuesConverter(project.TraceObject, null));

            // b has no sample at 20: that row stays incomplete; 30 lies past b's newest time and waits.
            saver.StoreTraceVariableData(new[]
            {
                new SignalDouble("a", (10, 1.5), (20, 2.5), (30, 3.5)),
                new SignalDouble("b", (10, -1), (25, 7)),
            });
            Assert.Equal(2u, saver.DataCount);
            saver.ExportCurrentData(saver.DataCount, true);
            Assert.Equal(0u, saver.DataCount);

            string file = Directory.GetFiles(folder, "Trace_*.csv").Single();
            string text = "";
            for (int i = 0; i < 50 && !text.Contains("1.5"); i++)
            {
                System.Threading.Thread.Sleep(100);
                try { text = File.ReadAllText(file); } catch (IOException) { }
            }
            Assert.Contains("a,b", text);
            Assert.Contains("1,1.5,-1", text);
            Assert.DoesNotContain("2.5", text);
        }
    }
}
