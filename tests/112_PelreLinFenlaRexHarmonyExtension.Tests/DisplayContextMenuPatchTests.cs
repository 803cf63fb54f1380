using System;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Frame;
using PelreLin.FenlaRex.HarmonyExtension.DisplayContextMenuPatch;
using PelreLin.FenlaRex.HarmonyHub.Itf;
using Xunit;

namespace PelreLin.FenlaRex.HarmonyExtension.Tests
{
    public class DisplayContextMenuPatchTests
    {
        [Fact]
        public void ContextMenu_OpensAgain_WhileAnEarlierOneIsStillMarkedOpen()
        {
            PatchHub.Raise(EventId.UIReady);
            using (var form = new MainForm())
            using (var first = new ContextMenuStrip())
            using (var second = new ContextMenuStrip())
            {
                form.Show();
                first.Items.Add("Cut");
                second.Items.Add("Copy");

                form.DisplayContextMenu(first, form, Point.Empty, new Guid[0], true);
                form.DisplayContextMenu(second, form, Point.Empty, new Guid[0], true);

                Assert.True(second.Visible);
            }
        }
    }
}
