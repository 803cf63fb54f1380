using System;
using System.IO;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PelreLin.FenlaRex.Trace.Itf;
using PelreLin.FenlaRex.Trace.View;
using Xunit;

namespace PelreLin.FenlaRex.Trace.Tests
{
    /// <summary>Job: the auto-save settings of a trace (local disk folder, samples or size per file, disk limit, overwrite) stored beside it.</summary>
    public class AutoSaveConfigTests
    {
        [Fact]
        public void Settings_AreMadeOnceBesideTheTrace_AndTheDialogSavesTheEditedValues()
        {
            Project project = Host.NewProject();
            IAutoSaveTraceConfigObject made = Utility.GetAutoSaveTraceConfigObject(project.Trace, true);
            Assert.False(made.IsAutoSave);
            Assert.Equal(500000u, made.SamplePerFile);
            Assert.Same(made, Utility.GetAutoSaveTraceConfigObject(project.Trace, true));

            string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "trace" + Guid.NewGuid().ToString("N"))).FullName;
            var vm = new TraceAutoSaveConfigVM(project.Trace);
            Assert.True(vm.IsEditable);
            vm.IsAutoSave = true;
            vm.OutputPath = folder;
            vm.SamplePerFile = 200000;
            vm.IsOverwrite = true;
            vm.SaveConfig();

            IAutoSaveTraceConfigObject stored = Utility.GetAutoSaveTraceConfigObject(project.Trace, false);
            Assert.True(stored.IsAutoSave);
            Assert.Equal(folder, stored.OutputPath);
            Assert.Equal(200000u, stored.SamplePerFile);
            Assert.True(stored.IsOverWrite);
            Assert.Equal(project.Trace, stored.TraceObjectGuid);
            var configs = SystemInstances.ObjectMgr.GetObjectToRead(project.Handle, project.Application).SubObjectGuids
                .Select(g => SystemInstances.ObjectMgr.GetObjectToRead(project.Handle, g).Object).OfType<IAutoSaveTraceConfigObject>();
            Assert.Single(configs);
        }

        [Fact]
        public void Settings_AreNotMadeWhileTheApplicationIsLoggedIn()
        {
            Project project = Host.NewProject(loggedIn: true);
            Assert.Null(Utility.GetAutoSaveTraceConfigObject(project.Trace, true));
            Assert.False(new TraceAutoSaveConfigVM(project.Trace).IsEditable);
        }

        [Fact]
        public void Dialog_ChecksTheFolderAndTheLimits()
        {
            Project project = Host.NewProject();
            Utility.GetAutoSaveTraceConfigObject(project.Trace, true);
            var vm = new TraceAutoSaveConfigVM(project.Trace);
            vm.IsAutoSave = true;

            Assert.NotEmpty(vm.ValidateOutputPath(""));
            Assert.NotEmpty(vm.ValidateOutputPath(Path.Combine(Path.GetTempPath(), "missing" + Guid.NewGuid().ToString("N"))));
            Assert.Empty(vm.ValidateOutputPath(Path.GetTempPath()) ?? "");
            Assert.NotEmpty(vm.ValidateSamplePerFile(Utility.MIN_SAMPLE_PER_FILE - 1));
            Assert.NotEmpty(vm.ValidateSamplePerFile(Utility.MAX_SAMPLE_PER_FILE + 1));
            Assert.Empty(vm.ValidateSamplePerFile(Utility.DEFAULT_SAMPLE_PER_FILE) ?? "");
            // The file size is checked only when files are split by size.
            Assert.Empty(vm.ValidateSizePerFile(Utility.MAX_SIZE_PER_FILE + 1) ?? "");
            vm.IsSamperPerFile = false;
            Assert.NotEmpty(vm.ValidateSizePerFile(Utility.MAX_SIZE_PER_FILE + 1));
            Assert.Empty(vm.ValidateSamplePerFile(Utility.MAX_SAMPLE_PER_FILE + 1) ?? "");
        }
    }
}
