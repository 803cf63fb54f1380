using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceEditor;
using PelreLin.FenlaRex.HarmonyHub.Itf;
using Xunit;

namespace PelreLin.FenlaRex.HarmonyExtension.DeviceEditorPatch.Tests
{
    /// <summary>
    /// The host started from the test bin/; the hub (019) hands the UI-ready event to the part's patcher, which patches
    /// the device editor (and the other host classes it names).
    /// </summary>
    public class DeviceEditorPatchTests
    {
        [Fact]
        public void OnlineDeviceEditorDisablesANumericUpDownAsAWhole()
        {
            ComponentManager.Singleton.CreateSystemInstances(null);
            ((HarmonyHub.HarmonyHub)ComponentManager.Singleton.GetSystemInstance<IHarmonyHub>()).Raise(EventId.UIReady, null);
            var cycleTime = new NumericUpDown();
            var name = new TextBox();
            var page = new Panel();
            page.Controls.Add(cycleTime);
            page.Controls.Add(name);
            using (var editor = new DeviceEditor())
            {
                editor.AddPage("General", page);
                editor.Online = true;

                editor.UpdateOnlineState();

                Assert.False(cycleTime.Enabled);
                Assert.False(name.Enabled);
            }
        }
    }
}
