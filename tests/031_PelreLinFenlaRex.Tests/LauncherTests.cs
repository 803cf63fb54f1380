using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;
using Xunit;

namespace PelreLin.FenlaRex.Tests
{
    /// <summary>
    /// One test per job of the launcher. Starts are run as the program itself (mono
    /// 031_PelreLinFenlaRex.exe) in this test's bin/ folder; the dialogs and the deferred
    /// installation report run in this process.
    /// </summary>
    public class LauncherTests
    {
        const string PROFILE = "--profile=" + ProfileList.DefaultProfileName;

        static readonly string s_folder = Path.GetDirectoryName(new Uri(typeof(LauncherTests).Assembly.CodeBase).LocalPath);
        static readonly Assembly s_launcher = typeof(BugReport).Assembly;

        static string Text(string stName)
        {
            return new ResourceManager("PelreLin.FenlaRex.Properties.Resources", s_launcher).GetString(stName);
        }

        static (int ExitCode, string Out, string Err, int Pid) Run(params string[] args)
        {
            var psi = new ProcessStartInfo("mono", "\"" + Path.Combine(s_folder, "031_PelreLinFenlaRex.exe") + "\" " + string.Join(" ", args.Select(a => "\"" + a + "\"")))
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                WorkingDirectory = s_folder
            };
            using (Process process = Process.Start(psi))
            {
                var err = process.StandardError.ReadToEndAsync();
                string output = process.StandardOutput.ReadToEnd();
                Assert.True(process.WaitForExit(120000), "the launcher did not end");
                return (process.ExitCode, output, err.Result, process.Id);
            }
        }

        static string TempFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "031test_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        [Fact]
        public void StartWithWindow_ShowsMenusOfTheLoadedCommands()
        {
            var result = Run(PROFILE, "--executecommand=test menus");

            Assert.Equal(0, result.ExitCode);
            Assert.Contains("menu: Test: Crash, Echo, Menus", result.Out);
        }

        [Fact]
        public void StartWithoutUI_RunsTheCommandAndExitsWith0()
        {
            var result = Run("--noUI", PROFILE, "--executecommand=test echo a b");

            Assert.Equal(0, result.ExitCode);
            Assert.Contains("echo: a b", result.Out);
        }

        [Theory]
        [InlineData("PleaseSpecifyAProfile", "--noUI")]
        [InlineData("InvalidProfile", "--noUI", "--profile=NoSuchProfile")]
        [InlineData(null, "--noUI", "--culture=xx-no-culture", PROFILE)]
        public void StartWithoutUI_ErrorExits(string stMessage, params string[] args)
        {
            var result = Run(args.Concat(new[] { "--executecommand=test echo ran" }).ToArray());

            Assert.Equal(1, result.ExitCode);
            Assert.DoesNotContain("echo:", result.Out);
            if (stMessage != null)
                Assert.Contains(string.Format(Text(stMessage), "NoSuchProfile"), result.Err);
        }

        [Fact]
        public void CultureAndProfile_GivenOnTheCommandLine_AreUsed()
        {
            var result = Run("--noUI", "--culture=de-DE", PROFILE, "--executecommand=test echo x");

            Assert.Equal(0, result.ExitCode);
            Assert.Contains("echo: x | de-DE | " + ProfileList.DefaultProfileName, result.Out);
        }

        [Fact]
        public void RunScript_RunsTheScriptWithTheSystemObject()
        {
            string folder = TempFolder();
            try
            {
                string script = Path.Combine(folder, "hello.py");
                File.WriteAllText(script, "system.write_message(Severity.Script, 'hello from ' + system.executable_filename)\n");

                var result = Run("--noUI", PROFILE, "--runscript=" + script);

                Assert.Equal(0, result.ExitCode);
                Assert.Contains("hello from 031_PelreLinFenlaRex.exe", result.Out);
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void RunScript_WithASyntaxError_IsReportedAndExitsWith1()
        {
            string folder = TempFolder();
            try
            {
                string script = Path.Combine(folder, "broken.py");
                File.WriteAllText(script, "def f(:\n    pass\n");

                var result = Run("--noUI", PROFILE, "--runscript=" + script, "--executecommand=test echo ran");

                Assert.Equal(1, result.ExitCode);
                Assert.Contains("The script '" + script + "' cannot be run: invalid syntax (line 1", result.Err);
                Assert.DoesNotContain("echo:", result.Out);
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void ProfileDialog_OffersTheInstalledProfile()
        {
            Type type = s_launcher.GetType("PelreLin.FenlaRex.SelectProfileDialog");
            using (var dialog = (Form)Activator.CreateInstance(type, true))
            {
                dialog.Show();
                ((Button)type.GetField("_continueButton", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(dialog)).PerformClick();

                Assert.Equal(ProfileList.DefaultProfileName, type.GetProperty("Profile").GetValue(dialog));
            }
        }

        [Fact]
        public void CorruptedMarker_StopsTheStart()
        {
            string folder = TempFolder();
            try
            {
                File.WriteAllText(Path.Combine(folder, "Corrupted"), "");

                var result = Run("--noUI", PROFILE, "--additionalfolder=" + folder, "--executecommand=test echo ran");

                Assert.Contains(Text("InstallationCorruptedMessage"), result.Out);
                Assert.DoesNotContain("echo:", result.Out);
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void UnhandledException_WithAutoSaveCrashReport_SavesTheReport()
        {
            var result = Run("--noUI", PROFILE, "--autoSaveCrashReport", "--executecommand=test crash");

            Assert.Equal(1, result.ExitCode);
            string reports = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "AP", "CrashReports");
            string archive = Directory.GetFiles(reports, "CrashReport_*_" + result.Pid + ".zip").Single();
            try
            {
                using (ZipArchive zip = ZipFile.OpenRead(archive))
                using (var reader = new StreamReader(zip.GetEntry("Exception").Open()))
                {
                    Assert.Contains("test crash", reader.ReadToEnd());
                    Assert.NotNull(zip.GetEntry("Versions"));
                }
            }
            finally
            {
                File.Delete(archive);
            }
        }

        [Fact]
        public void CrashDialog_Save_ClosesWithOkAndKeepsRestart()
        {
            using (var bug = new BugReport(new InvalidOperationException("boom"), ComponentManager.Singleton))
            using (var dialog = new CrashDialog())
            {
                dialog.SetBugReport(bug);
                var save = (Button)typeof(CrashDialog).GetField("_saveButton", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(dialog);
                dialog.Shown += (s, e) => save.PerformClick();

                Assert.Equal(DialogResult.OK, dialog.ShowDialog());
                Assert.True(dialog.Restart);
            }
        }

        /// <summary>The user at the message boxes: keeps what was shown.</summary>
        class User : PELTELOR.ElreVia.Core.IMessageService
        {
            internal readonly System.Collections.Generic.List<string> Shown = new System.Collections.Generic.List<string>();
            public void Error(string stMessage) { Shown.Add(stMessage); }
            public void Warning(string stMessage) { Shown.Add(stMessage); }
            public void Information(string stMessage) { Shown.Add(stMessage); }
            public PELTELOR.ElreVia.Core.PromptResult Prompt(string stMessage, PELTELOR.ElreVia.Core.PromptChoice choice, PELTELOR.ElreVia.Core.PromptResult defaultResult) { Shown.Add(stMessage); return defaultResult; }
            public PELTELOR.ElreVia.Core.PromptResult Prompt(string stMessage, object[] items, PELTELOR.ElreVia.Core.PromptChoice choice, PELTELOR.ElreVia.Core.PromptResult defaultResult, out bool[] selection)
            {
                Shown.Add(stMessage);
                selection = new bool[items == null ? 0 : items.Length];
                return defaultResult;
            }
        }

        [Fact]
        public void MainWindow_NewProjectCancelledInItsDialog_DoesNothingAndShowsNoError()
        {
            ComponentManager.Singleton.ActiveProfileName = ProfileList.DefaultProfileName;
            ComponentManager.Singleton.CreateSystemInstances(null);
            var engine = PELTELOR.ElreVia.Core.SystemInstances.Engine;
            engine.Initialize();
            var user = new User();
            ((PELTELOR.ElreVia.Core.IEngine2)engine).SetMessageService(user);
            engine.Frame = ComponentManager.Singleton.CreateInstance<PELTELOR.ElreVia.Core.Views.IFrame>(new Guid("{F9E83065-701C-4cb4-90D4-DDC4C1FB8EB6}"));
            try
            {
                ToolStripMenuItem file = engine.Frame.Form.MainMenuStrip.Items.OfType<ToolStripMenuItem>().Single(m => m.Text == "File");
                bool bCancelled = false;
                using (var timer = new Timer { Interval = 100 })
                {
                    // As the user: Cancel in the New Project dialog.
                    timer.Tick += (s, e) =>
                    {
                        Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Text == "New Project" && f.Visible);
                        if (dialog == null)
                            return;
                        timer.Stop();
                        dialog.CancelButton.PerformClick();
                        bCancelled = true;
                    };
                    timer.Start();
                    file.DropDownItems.Cast<ToolStripItem>().Single(i => i.Text == "New Project...").PerformClick();
                }

                Assert.True(bCancelled);
                Assert.Empty(user.Shown);
                Assert.Null(engine.Projects.PrimaryProject);
            }
            finally
            {
                engine.Frame.Form.Dispose();
                engine.Frame = null;
                ((PELTELOR.ElreVia.Core.IEngine2)engine).SetMessageService(null);
            }
        }

        [Fact]
        public void PendingDeferredInstallations_AreReported()
        {
            string folder = TempFolder();
            TextWriter stdout = Console.Out;
            try
            {
                Directory.CreateDirectory(Path.Combine(folder, "DeferredInstallations", "SomePlugIn"));
                File.WriteAllText(Path.Combine(folder, "DeferredInstallations", "SomePlugIn", "Some.plugin.dll"), "");
                ComponentManager.SetAdditionalRootFolder(folder);
                var output = new StringWriter();
                Console.SetOut(output);
                Type type = s_launcher.GetType("PelreLin.FenlaRex.FenlaRex");
                type.GetMethod("ReportPendingDeferredInstallations", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(Activator.CreateInstance(type, true), new object[] { true, false });

                Assert.Contains(Text("PendingDeferredInstallationsFound"), output.ToString());
            }
            finally
            {
                Console.SetOut(stdout);
                ComponentManager.SetAdditionalRootFolder(null);
                Directory.Delete(folder, true);
            }
        }
    }
}
