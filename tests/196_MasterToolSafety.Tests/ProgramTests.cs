using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Licensing;
using Xunit;

namespace MasterToolSafety.Tests
{
    public class ProgramTests
    {
        static readonly string s_folder = Path.GetDirectoryName(new Uri(typeof(ProgramTests).Assembly.CodeBase).LocalPath);

        static (int ExitCode, string Out) Run(params string[] args) => RunWith(null, args);

        /// <summary>Runs the program with the environment variable (when given) set.</summary>
        static (int ExitCode, string Out) RunWith(string stVariable, params string[] args)
        {
            var psi = new ProcessStartInfo("mono", "\"" + Path.Combine(s_folder, "196_MasterToolSafety.exe") + "\" " + string.Join(" ", args.Select(a => "\"" + a + "\"")))
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                WorkingDirectory = s_folder
            };
            psi.EnvironmentVariables["MTS_TEST_PROBE"] = "1";
            if (stVariable != null)
                psi.EnvironmentVariables[stVariable] = "1";
            using (Process process = Process.Start(psi))
            {
                var err = process.StandardError.ReadToEndAsync();
                string output = process.StandardOutput.ReadToEnd();
                if (!process.WaitForExit(120000))
                {
                    process.Kill();
                    Assert.True(false, "the program did not end");
                }
                return (process.ExitCode, output + err.Result);
            }
        }

        [Fact]
        public void StartWithoutLicenseOpensTheLicenseDialogOverTheMainWindow()
        {
            var result = Run("--profile=MasterTool Safety");

            Assert.Equal(3, result.ExitCode);
            Assert.Contains("windows: MainWindow, LicenseForm (modal)", result.Out);
            Assert.Contains("menu: Help: Configure License...", result.Out);
        }

        [Fact]
        public void APlugInsFailingStartHandlerIsReportedAndTheLicenseDialogStillOpens()
        {
            var result = RunWith("MTS_TEST_FAILING_UIREADY", "--profile=MasterTool Safety");

            Assert.Equal(3, result.ExitCode);
            Assert.Contains("windows: MainWindow, LicenseForm (modal)", result.Out);
            Assert.Contains("A handler of UIReady failed (MasterToolSafety.Tests.StartProbe.FailAtStart): the probe's start fails", result.Out);
        }

        [Fact]
        public void LicenseCheckAtStartRefusesPlugInsProtectedByADongle()
        {
            Type reporterType = typeof(Program).GetNestedType("LicensingInitializationReporter", BindingFlags.NonPublic);
            var reporter = (ILicensingInitializationReporter)Activator.CreateInstance(reporterType, true);
            var plugIn = new PlugInInformation(new PlugInName(Guid.NewGuid(), new Version(1, 0)), "Protected", "", "", new[] { "CodeMeter", "5000", "7", "", "", "AllowNetwork" }, null);

            Assert.False(reporter.CheckLicense(plugIn));
            Assert.False(reporter.ReportMissingLicenses(new[] { plugIn }));
        }
    }
}
