using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using HarmonyLib;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Views;
using Xunit;

namespace PelreLin.FenlaRex.Tests
{
    public class AddMenuPatchTests
    {
        static readonly Guid GUID_FRAME = new Guid("{F9E83065-701C-4cb4-90D4-DDC4C1FB8EB6}");

        static void StartHost()
        {
            if (SystemInstances.EngineOrNull != null)
                return;
            // This assembly goes into the add-on folder, where part 032's hub imports its user-management add-on.
            string folder = Path.Combine(ComponentManager.Singleton.RootFolder, "Common", "AddOns");
            Directory.CreateDirectory(folder);
            File.Copy(typeof(AddMenuPatchTests).Assembly.Location, Path.Combine(folder, Path.GetFileName(typeof(AddMenuPatchTests).Assembly.Location)), true);
            ComponentManager.Singleton.CreateSystemInstances(null);
        }

        [Fact]
        public void AllSystemInstancesAvailable_PatchesTheMenuRebuild()
        {
            StartHost();

            var rebuild = AccessTools.Method("PELTELOR.ElreVia.Frame.MenuHandler:Rebuild");
            Assert.Contains(Harmony.GetPatchInfo(rebuild).Postfixes, p => p.PatchMethod.DeclaringType.Name == "AddMenuPatch");
        }

        [Fact]
        public void MenuRebuild_AddsTheLoginButton_ThatSignsIn()
        {
            StartHost();

            using (Form form = ComponentManager.Singleton.CreateInstance<IFrame>(GUID_FRAME).Form)
            {
                var button = form.MainMenuStrip.Items.OfType<ToolStripDropDownButton>().Last();
                Assert.Equal("Anonymous", button.Text);
                Assert.Equal(new[] { "Log in" }, button.DropDownItems.Cast<ToolStripItem>().Select(i => i.Text));

                button.DropDownItems[0].PerformClick();

                Assert.Equal("Ada.Lovelace", button.Text);
                Assert.Equal(new[] { "Log out" }, button.DropDownItems.Cast<ToolStripItem>().Select(i => i.Text));
            }
        }
    }
}
