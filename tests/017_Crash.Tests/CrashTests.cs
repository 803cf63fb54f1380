using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Crash;
using Xunit;

namespace Crash.Tests
{
    public class CrashTests
    {
        private sealed class ExtraFiles : ICrashExtraFiles
        {
            public readonly List<CrashExtraFile> Files = new List<CrashExtraFile>();

            public IEnumerable<CrashExtraFile> GetExtraFiles()
            {
                return Files;
            }
        }

        private static Exception Thrown(string message)
        {
            try
            {
                throw new InvalidOperationException(message, new ArgumentException("inner cause"));
            }
            catch (Exception ex)
            {
                return ex;
            }
        }

        private static string TempFile(string extension, string text)
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + extension);
            File.WriteAllText(path, text);
            return path;
        }

        // Save() asks for the target through a modal SaveFileDialog; the archive is written by the method it hands the
        // chosen name to.
        private static void WriteArchive(CrashReport report, string zipPath)
        {
            typeof(CrashReport).GetMethod("CreateBugReportArchive", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(report, new object[] { zipPath });
        }

        private static Dictionary<string, string> ReadArchive(string zipPath)
        {
            using (ZipArchive archive = ZipFile.OpenRead(zipPath))
            {
                return archive.Entries.ToDictionary(e => e.FullName, e =>
                {
                    using (StreamReader reader = new StreamReader(e.Open()))
                    {
                        return reader.ReadToEnd();
                    }
                });
            }
        }

        [Fact]
        public void BoundHandlerReportsDrawingErrorsAsMessage()
        {
            CrashCustom.ProductName = "TestIde";
            List<string> messages = new List<string>();
            HandleExceptions.BindUnhandleExceptionsEvents(messages.Add);

            Exception drawingError = new InvalidOperationException("bad pen") { Source = "System.Drawing" };
            Application.OnThreadException(drawingError);

            Assert.Single(messages);
            Assert.Contains("TestIde", messages[0]);
        }

        [Fact]
        public void CrashReportArchiveHoldsExceptionScreenshotAndExtraFiles()
        {
            CrashCustom.ProductName = "TestIde";
            ExtraFiles extra = new ExtraFiles();
            extra.Files.Add(new CrashExtraFile("settings.txt", TempFile(".txt", "setting=1")));
            extra.Files.Add(new CrashExtraFile("Main.project", TempFile(".project", "project data")));
            CrashCustom.CrashExtraFiles = extra;
            string zipPath = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".zip");

            using (CrashReport report = new CrashReport(Thrown("disk on fire")))
            {
                report.SetOptions("opened a project", true);
                WriteArchive(report, zipPath);
            }

            Dictionary<string, string> entries = ReadArchive(zipPath);
            Assert.Equal(new[] { "ExceptionFile.txt", "Main.project", "ScreenShot.jpg", "UserDescription.txt", "settings.txt" },
                entries.Keys.OrderBy(k => k, StringComparer.Ordinal));
            Assert.Contains("TestIde Exception File", entries["ExceptionFile.txt"]);
            Assert.Contains("Message:    disk on fire", entries["ExceptionFile.txt"]);
            Assert.Contains("Message:    inner cause", entries["ExceptionFile.txt"]);
            Assert.Equal("opened a project", entries["UserDescription.txt"].Trim());
            Assert.Equal("project data", entries["Main.project"]);
            File.Delete(zipPath);
        }

        [Fact]
        public void CrashDialogShowsProductAndSaveStoresTheUsersChoices()
        {
            CrashCustom.ProductName = "TestIde";
            ExtraFiles extra = new ExtraFiles();
            extra.Files.Add(new CrashExtraFile("Main.project", TempFile(".project", "project data")));
            CrashCustom.CrashExtraFiles = extra;
            string zipPath = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".zip");

            using (CrashReport report = new CrashReport(Thrown("disk on fire")))
            using (CrashDialog dialog = new CrashDialog())
            {
                dialog.SetCrashReport(report);
                dialog.Show();
                Assert.Equal("TestIde", dialog.Text);
                Assert.Contains("TestIde", dialog.Controls.Find("_captionLabel", true).Single().Text);
                Assert.Equal("Restart TestIde", dialog.Controls.Find("_restartCheckBox", true).Single().Text);
                Assert.False(dialog.Controls.Find("_sendButton", true).Single().Visible);

                dialog.Controls.Find("_descriptionTextBox", true).Single().Text = "clicked build";
                ((CheckBox)dialog.Controls.Find("_includeProjectFileCheckBox", true).Single()).Checked = false;
                ((Button)dialog.Controls.Find("_saveButton", true).Single()).PerformClick();

                Assert.Equal(DialogResult.OK, dialog.DialogResult);
                Assert.True(dialog.Restart);
                WriteArchive(report, zipPath);
            }

            Dictionary<string, string> entries = ReadArchive(zipPath);
            Assert.Equal("clicked build", entries["UserDescription.txt"].Trim());
            Assert.DoesNotContain("Main.project", entries.Keys);
            File.Delete(zipPath);
        }
    }
}
