using System;
using System.IO;
using Aldario.PdfViewer.UI.Desktop.Models.Layouts;
using Aldario.PdfViewer.WpfApp.Settings;
using Xunit;

namespace Aldario.PdfViewer.WpfApp.Tests
{
    /// <summary>
    /// The program's code that runs without WPF: reading the command line, and saving and restoring
    /// the panel layout in the settings file as the application does on exit and start.
    /// </summary>
    public class PdfViewerWpfAppTests
    {
        [Fact]
        public void ReadsAFileAndASearchFromTheCommandLine()
        {
            var parser = new ArgParser();

            parser.ParseArgs(new[] { "manual.pdf" });
            Assert.True(parser.ArgsValid);
            Assert.Equal("manual.pdf", parser.ArgFilePath);
            Assert.Null(parser.ArgSearchTerm);

            parser.ParseArgs(new[] { "viewer", "search=motor cable", "manual.pdf" });
            Assert.True(parser.ArgsValid);
            Assert.Equal("manual.pdf", parser.ArgFilePath);
            Assert.Equal("motor cable", parser.ArgSearchTerm);

            parser.ParseArgs(new[] { "viewer", "motor", "manual.pdf" });
            Assert.False(parser.ArgsValid);
        }

        [Fact]
        public void SavesThePanelWidthsAndRestoresThemAtTheNextStart()
        {
            // Mono places the application data folder below XDG_CONFIG_HOME.
            string oldConfigHome = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
            string configHome = Path.Combine(Path.GetTempPath(), "PdfViewerWpfAppTests-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", configHome);
            try
            {
                var fileManager = new PdfViewerXmlSettingsFileManager();
                Assert.Null(fileManager.Load());

                // On exit: layout -> settings -> XML -> file.
                var settings = new MainViewLayoutSettings();
                new PdfViewerSettingsManager().ApplyLayout(new MainViewLayoutModel { SearchViewWidth = 240, BookmarksViewWidth = 180 }, settings);
                var file = fileManager.Create();
                new PdfViewerXmlSettingsManager().ApplySettings(settings, file.LayoutSettings.MainViewLayoutSettings);
                fileManager.Save(file);

                // At start: file -> XML -> settings -> layout.
                var restored = new MainViewLayoutSettings();
                var layout = new MainViewLayoutModel();
                new PdfViewerXmlSettingsManager().ApplyXmlSettings(fileManager.Load().LayoutSettings.MainViewLayoutSettings, restored);
                new PdfViewerSettingsManager().ApplySettings(restored, layout);

                Assert.Equal(240, layout.SearchViewWidth);
                Assert.Equal(180, layout.BookmarksViewWidth);
            }
            finally
            {
                Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", oldConfigHome);
                if (Directory.Exists(configHome))
                    Directory.Delete(configHome, true);
            }
        }
    }
}
