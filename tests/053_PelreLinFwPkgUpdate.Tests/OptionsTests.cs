using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Options;
using Xunit;

namespace PelreLin.FwPkg.Update.Tests
{
    /// <summary>The options page of the firmware and extension updates (053's OptionEditor) and its exportable option.</summary>
    public class OptionsTests
    {
        static readonly Guid OPTION_EDITOR = new Guid("{674E0697-52B0-4D14-B141-6BA434B53259}");
        static readonly Guid EXPORTABLE_OPTION = new Guid("{090D8AC2-0BF4-4735-8F91-9D9F123EF6CB}");

        [Fact]
        public void FoldersSavedOnThePageAreKeptInTheExportedUserOptions()
        {
            Host.Start();
            var editor = ComponentManager.Singleton.CreateInstance<IOptionEditor>(OPTION_EDITOR);
            string firmwareFolder = Path.Combine(Path.GetTempPath(), "fw-" + Guid.NewGuid().ToString("N"));
            string extensionFolder = Path.Combine(Path.GetTempPath(), "ext-" + Guid.NewGuid().ToString("N"));

            Control page = editor.CreateControl();
            page.Controls.Find("TBDefaultDirectory", true).Single().Text = firmwareFolder;
            page.Controls.Find("TBExtensionDefaultDirectory", true).Single().Text = extensionFolder;
            string message = null;
            Control failed = null;
            Assert.True(editor.Save(page, ref message, ref failed));

            Control reopened = editor.CreateControl();
            Assert.Equal(firmwareFolder, reopened.Controls.Find("TBDefaultDirectory", true).Single().Text);
            Assert.Equal(extensionFolder, reopened.Controls.Find("TBExtensionDefaultDirectory", true).Single().Text);

            // What the export takes (the user options under the exportable option's path) holds the saved folder.
            var exportable = ComponentManager.Singleton.CreateInstance<IExportableOption>(EXPORTABLE_OPTION);
            IOptionKey key = ComponentManager.Singleton.GetSystemInstance<IOptionStorage>().GetRootKey(exportable.Root);
            foreach (string name in exportable.Path)
                key = key.OpenSubKey(name);
            Assert.Equal(firmwareFolder, key["FirmwareDefaultDirectory"]);
        }
    }
}
