using System;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.TabularDeclarationEditor;
using PELTELOR.ElreVia.WatchList;
using PelreLin.FenlaRex.HarmonyHub.Itf;
using Xunit;

namespace PelreLin.FenlaRex.HarmonyExtension.WatcherListColWidthPatch.Tests
{
    public class WatcherListColWidthPatchTests
    {
        [Fact]
        public void WatchListOfTableEditor_GetsTheColumnWidthsSavedForItsObject()
        {
            PatchHub.Raise(EventId.UIReady);
            Guid objectGuid = Guid.NewGuid();
            IOptionKey saved = SystemInstances.OptionStorage.GetRootKey(OptionRoot.UserRegistry)
                .CreateSubKey("{EFD5A0D8-B437-41b2-87B6-1D745A74AD55}").CreateSubKey(objectGuid.ToString());
            saved["ColumnWidths"] = new[] { 150, 40, 90 };
            var editor = new TabularDeclarationEditor { ObjectGuid = objectGuid, Online = true };
            using (var form = new Form())
            {
                form.Controls.Add(editor);
                form.Show();

                editor.AdaptOnlineMode();
                editor.Reload();

                var table = (TreeTableView)((WatchListView)editor.Controls[0]).Controls[0];
                Assert.Equal(new[] { 150, 40, 90 }, table.Columns.Take(3).Select(column => column.Width));
            }
        }
    }
}
