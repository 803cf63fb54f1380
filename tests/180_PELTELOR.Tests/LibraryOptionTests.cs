using System;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Options;
using Xunit;
using LibManObject.Tests;

namespace LibManObjectHalf.Tests
{
    public class LibraryOptionTests
    {
        /// <summary>The library option page lists the library mappings (a library file mapped to an installed library), then an empty line for a new one.</summary>
        [Fact]
        public void OptionPage_ListsTheLibraryMappings()
        {
            _ = Host.Root;
            var editor = ComponentManager.Singleton.CreateInstance<IOptionEditor>(new Guid("{C02E5EF4-119F-41b2-AB63-80CDC73C02E7}"));
            Host.Libraries.SetLibraryMappingTarget("/old/Util.lib", "Util, 1.0.0.0 (Acme)");
            try
            {
                Assert.Equal("Libraries", editor.Name);
                using (Control page = editor.CreateControl())
                {
                    ITreeTableModel model = page.Controls.OfType<TreeTableView>().Single().Model;
                    Assert.Equal(2, model.Sentinel.ChildCount);
                    Assert.Equal("/old/Util.lib", model.Sentinel.GetChild(0).GetValue(0));
                    Assert.Equal("Util, 1.0.0.0 (Acme)", model.Sentinel.GetChild(0).GetValue(1));
                    Assert.Equal("", model.Sentinel.GetChild(1).GetValue(0));
                    string stMessage = null;
                    Control failed = null;
                    Assert.True(editor.Save(page, ref stMessage, ref failed));
                }
            }
            finally
            {
                Host.Libraries.RemoveLibraryMappingTarget("/old/Util.lib");
            }
        }
    }
}
