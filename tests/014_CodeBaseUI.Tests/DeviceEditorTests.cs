using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using CodeBase.ThreeS.Utilities;
using CodeBaseUI.DeviceEditor;
using PELTELOR.ElreVia.DeviceEditor;
using Xunit;

namespace CodeBaseUI.Tests
{
    public class DeviceEditorTests
    {
        [Fact]
        public void PagesAreBuiltOnFirstReloadAndAPositionIsSelectedOnTheFirstPageHoldingIt()
        {
            PositionHelperWrapper.SetPositionHelper(new HostPositionHelper());
            var editor = new TwoPageEditor();

            editor.Reload();
            editor.Reload();
            IEditorPage selected = editor.Select(7, 0, 1);

            Assert.Equal(new[] { "lazy", "added" }, editor.Pages.Select(p => p.PageName));
            Assert.Equal(new[] { 2, 2 }, editor.Pages.Cast<Page>().Select(p => p.Reloads));
            Assert.Same(editor.Pages[1], selected);
            Assert.Equal(PELTELOR.ElreVia.Utilities.PositionHelper.CombinePosition(7, 0), ((Page)selected).Selected);
        }

        /// <summary>The program's position helper (as the launcher sets it at start).</summary>
        class HostPositionHelper : IPositionHelper
        {
            public long CombinePosition(long positionId, short positionOffset) => PELTELOR.ElreVia.Utilities.PositionHelper.CombinePosition(positionId, positionOffset);
            public void SplitPosition(long position, out long positionId, out short positionOffset) => PELTELOR.ElreVia.Utilities.PositionHelper.SplitPosition(position, out positionId, out positionOffset);
        }

        class TwoPageEditor : AbstractDeviceEditor
        {
            protected override IEnumerable<ICodeBaseEditorPage> CreateEditorPages()
            {
                yield return new Page("lazy", positionId: 3);
            }

            protected override void CreatePages()
            {
                AddEditorPages(new Page("added", positionId: 7));
            }
        }

        class Page : ICodeBaseEditorPage
        {
            readonly long _positionId;
            public Page(string name, long positionId) { PageName = name; _positionId = positionId; }
            public int Reloads;
            public long? Selected;
            public Control Control => null;
            public System.Drawing.Icon Icon => null;
            public string PageName { get; }
            public void Reload() => Reloads++;
            public void Save() { }
            public bool CanSelect(long position, int length) => PELTELOR.ElreVia.Utilities.PositionHelper.CombinePosition(_positionId, 0) == position;
            public void Select(long nPosition, int nLength) => Selected = nPosition;
        }
    }
}
