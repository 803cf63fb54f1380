using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Crash;
using MasterTool.ElreviaLicensing;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Licensing;
using Xunit;

namespace MasterTool.Tests
{
    public class ProgramTests
    {
        static readonly string s_folder = Path.GetDirectoryName(new Uri(typeof(ProgramTests).Assembly.CodeBase).LocalPath);

        static (int ExitCode, string Out) Run(params string[] args)
        {
            var psi = new ProcessStartInfo("mono", "\"" + Path.Combine(s_folder, "194_MasterTool.exe") + "\" " + string.Join(" ", args.Select(a => "\"" + a + "\"")))
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                WorkingDirectory = s_folder
            };
            psi.EnvironmentVariables["MT_TEST_PROBE"] = "1";
            using (Process process = Process.Start(psi))
            {
                var err = process.StandardError.ReadToEndAsync();
                string output = process.StandardOutput.ReadToEnd();
                if (!process.WaitForExit(180000))
                {
                    process.Kill();
                    Assert.True(false, "the program did not end");
                }
                return (process.ExitCode, output + err.Result);
            }
        }

        [Fact]
        public void StartsTheProductsMainWindowWithoutAKeyAsItsDefaultEdition()
        {
            var result = Run();

            Assert.Equal(3, result.ExitCode);
            Assert.Contains("profile: MasterTool IEC XE 1.00", result.Out);
            Assert.Contains("menu: Help: Configure License...", result.Out);
            Assert.Contains("licence: valid=False, edition=Lite", result.Out);
        }

        [Fact]
        public void FileOptionOpensTheProjectAtStart()
        {
            string project = Path.Combine(Path.GetTempPath(), "start-" + Guid.NewGuid().ToString("N") + ".project");
            using (var file = File.Create(project))
            using (new System.IO.Compression.ZipArchive(file, System.IO.Compression.ZipArchiveMode.Create))
            {
            }
            try
            {
                var result = Run("--file=" + project);

                Assert.Equal(3, result.ExitCode);
                Assert.Contains("project: " + project, result.Out);
            }
            finally
            {
                File.Delete(project);
            }
        }

        [Fact]
        public void LicenseCheckAtStartRefusesPlugInsProtectedByADongle()
        {
            var reporter = new LicensingInitializationReporter();
            var plugIn = new PlugInInformation(new PlugInName(Guid.NewGuid(), new Version(1, 0)), "Protected", "", "", new[] { "CodeMeter", "5000", "7", "", "", "AllowNetwork" }, null);

            Assert.False(reporter.CheckLicense(plugIn));
            Assert.False(reporter.ReportMissingLicenses(new[] { plugIn }));
        }

        [Fact]
        public void ConsoleModeWithoutAProfileStopsWithCode1()
        {
            var result = Run("--noUI");

            Assert.Equal(1, result.ExitCode);
            Assert.Contains("Please specify a profile!", result.Out);
        }

        [Fact]
        public void ConsoleModeStartsAndShutsTheEngineDown()
        {
            var result = Run("--noUI", "--profile=any");

            Assert.Equal(0, result.ExitCode);
            Assert.DoesNotContain("Frame instantiation failed", result.Out);
        }

        [Fact]
        public void CrashReportGetsTheOpenProjectAndAVersionsFile()
        {
            string project = Path.Combine(Path.GetTempPath(), "crash-" + Guid.NewGuid().ToString("N") + ".project");
            File.WriteAllText(project, "x");
            try
            {
                if (PELTELOR.ElreVia.Core.SystemInstances.EngineOrNull == null)
                    ComponentManager.Singleton.CreateSystemInstances(null);
                HandleExceptions.SetCallbacks(null, () => project);
                ICrashExtraFiles extraFiles = new MasterToolExtraFiles();

                CrashExtraFile[] files = extraFiles.GetExtraFiles().ToArray();

                Assert.Equal(new[] { Path.GetFileName(project), "Versions.txt" }, files.Select(f => f.FileName));
                Assert.Equal(project, files[0].File);
                Assert.Contains(File.ReadAllLines(files[1].File), l => l.StartsWith("OS Version: ....", StringComparison.Ordinal));
            }
            finally
            {
                HandleExceptions.SetCallbacks(null, null);
                File.Delete(project);
            }
        }
    }
}
