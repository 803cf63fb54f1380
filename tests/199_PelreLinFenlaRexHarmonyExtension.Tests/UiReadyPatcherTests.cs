using System;
using System.IO;
using System.Reflection;
using PELTELOR.ElreVia.FileCommands;
using PelreLin.FenlaRex.HarmonyHub.Itf;
using Xunit;

namespace PelreLin.FenlaRex.HarmonyExtension.NewProjectDialogPatch.Tests
{
    public class UiReadyPatcherTests : IDisposable
    {
        readonly string _templateFolder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"), "Templates");
        readonly string _location = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"), "Work");
        readonly ProjectTemplate _template;

        static UiReadyPatcherTests()
        {
            PatchHub.Raise(EventId.AllSystemInstancesAvailable);
        }

        public UiReadyPatcherTests()
        {
            Directory.CreateDirectory(Path.Combine(_templateFolder, "Std"));
            Directory.CreateDirectory(_location);
            _template = new ProjectTemplate(Path.Combine(_templateFolder, "Std", "Standard.project"));
            File.WriteAllText(_template.Path, "");
        }

        public void Dispose()
        {
            Directory.Delete(Path.GetDirectoryName(_templateFolder), true);
            Directory.Delete(Path.GetDirectoryName(_location), true);
        }

        [Fact]
        public void OkCreatesProjectFolderAndRemembersTemplate()
        {
            using (var dialog = new NewProjectDialog(_templateFolder, _template, _location))
            {
                typeof(NewProjectDialog).GetMethod("OnOkButtonClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(dialog, new object[] { null, EventArgs.Empty });

                Assert.True(Directory.Exists(Path.Combine(_location, "Standard1")));
                Assert.Equal(Path.Combine("Std", "Standard.project"), OptionsHelper.LastProjectTemplate);
                Assert.Equal(_location, OptionsHelper.NewProjectLocations[0]);
            }
        }

        [Fact]
        public void DefaultFileNameSkipsNamesTakenInLocation()
        {
            Directory.CreateDirectory(Path.Combine(_location, "Standard1"));
            File.WriteAllText(Path.Combine(_location, "Standard2"), "");

            using (var dialog = new NewProjectDialog(_templateFolder, _template, _location))
            {
                Assert.Equal("Standard3", dialog.DefaultFileName);
            }
        }
    }
}
