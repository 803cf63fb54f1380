using System;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.VisualStyles.Editor;
using Xunit;

namespace PELTELOR.ElreVia.VisualStyles.Tests
{
    public class VisualStylesTests
    {
        static readonly Guid GUID_EDIT_UNDO = new Guid("{9ECCAF22-3293-4165-943E-88C2C40B4A58}");
        static readonly Guid GUID_EDIT_COPY = new Guid("{E76B8E0B-9247-41e7-93D5-80FE36AF9449}");
        static readonly Guid GUID_EDIT_PASTE = new Guid("{73A7678B-2707-44f6-963B-8A4B3C05A331}");

        static VisualStylesTests()
        {
            if (ComponentManager.Singleton.ActiveProfile == null)
                ComponentManager.Singleton.ActiveProfileName = ProfileList.DefaultProfileName;
            if (SystemInstances.EngineOrNull == null)
                ComponentManager.Singleton.CreateSystemInstances(null);
        }

        static LocalizationTable TableOf(string language, string key, string text)
        {
            var table = new LocalizationTable();
            table.AddLanguage(language).AddText(key, text);
            return table;
        }

        [Fact]
        public void DerivedStyleSeesBaseTextsForCurrentCultureUntilBaseContentIsDropped()
        {
            LocalizationTable derived = TableOf("de", "Own", "Eigen");
            derived.MergeWithBase(TableOf("de", "Inherited", "Geerbt"));
            ComponentManager.Singleton.CultureOverride = CultureInfo.GetCultureInfo("de-AT");
            try
            {
                ILocalizationTable texts = derived.GetLocalizationTableForCurrentCulture();
                Assert.Equal("Geerbt", texts.GetLocalizedText("Inherited"));
                Assert.Equal("Eigen", texts.GetLocalizedText("Own"));
                Assert.Equal("Missing", texts.GetLocalizedText("Missing", out bool bLocalized));
                Assert.False(bLocalized);

                derived.RemoveBaseOnlyContent();
                Assert.Null(derived.GetLocalizedText("de", "Inherited"));
                Assert.Equal("Eigen", derived.GetLocalizedText("de", "Own"));
            }
            finally
            {
                ComponentManager.Singleton.CultureOverride = null;
            }
        }

        [Fact]
        public void StringsPageEditsStyleTextsWithUndoAndClipboard()
        {
            LocalizationTable table = TableOf("de", "Hello", "Hallo");
            table.AddLanguage("en");
            var editor = new StyleControl();
            editor.SetModel(new StyleModel(new StyleDataModel(table), null, false));
            TreeTableView view = editor.LocalizationPage.Controls.OfType<TreeTableView>().Single();
            ITreeTableModel rows = view.Model;
            Func<string, ITreeTableNode> row = key => Enumerable.Range(0, rows.Sentinel.ChildCount)
                .Select(rows.Sentinel.GetChild).Single(n => (string)n.GetValue(0) == key);

            row(string.Empty).SetValue(0, "Bye");
            row("Bye").SetValue(2, "Goodbye");

            Assert.Equal(new[] { "Bye", "Hello", string.Empty }, Enumerable.Range(0, rows.Sentinel.ChildCount).Select(i => (string)rows.Sentinel.GetChild(i).GetValue(0)));
            Assert.Equal("Goodbye", table.GetLocalizedText("en", "Bye"));

            editor.ExecuteStandardCommand(GUID_EDIT_UNDO);
            Assert.Equal(string.Empty, table.GetLocalizedText("en", "Bye"));
            Assert.Equal(string.Empty, row("Bye").GetValue(2));
            Assert.Throws<InvalidOperationException>(() => row("Bye").SetValue(0, "Hello"));

            view.GetViewNode(row("Hello")).Selected = true;
            editor.ExecuteStandardCommand(GUID_EDIT_COPY);
            editor.ExecuteStandardCommand(GUID_EDIT_PASTE);
            Assert.Equal("Hallo", table.GetLocalizedText("de", "Hello_1"));
        }

        [Fact]
        public void StringsPageShowsTheHintOfAnUnresolvedBaseStyleAboveTheTable()
        {
            var data = new StyleDataModel(TableOf("de", "Hello", "Hallo")) { BaseResolutionError = true };
            var editor = new StyleControl();
            editor.SetModel(new StyleModel(data, null, false));
            using (var form = new Form { ClientSize = new Size(600, 400) })
            {
                editor.Dock = DockStyle.Fill;
                form.Controls.Add(editor);
                form.PerformLayout();
                form.Controls.Remove(editor);

                Control page = editor.LocalizationPage;
                Button hint = page.Controls.OfType<Button>().Single();
                TreeTableView view = page.Controls.OfType<TreeTableView>().Single();
                Assert.True(hint.Visible);
                Assert.NotEmpty(hint.Text);
                Assert.Equal(new Rectangle(0, 0, 600, hint.Height), hint.Bounds);
                Assert.Equal(new Rectangle(0, hint.Height, 600, 400 - hint.Height), view.Bounds);
                Assert.True(hint.Height > 0);
            }
        }
    }
}
