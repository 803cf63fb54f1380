using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.POUEditor;
using PelreLin.FenlaRex.HarmonyHub.Itf;
using Xunit;

namespace PelreLin.FenlaRex.HarmonyExtension.TypeHint.Tests
{
    /// <summary>
    /// The program's host with its main window: the hub (019) hands the UI-ready event and the switch to a new primary
    /// project to the part's patcher, which then follows the editors opened in the main window.
    /// </summary>
    public class TypeHintTests
    {
        static readonly Guid FRAME = new Guid("{F9E83065-701C-4cb4-90D4-DDC4C1FB8EB6}");
        const string POU_EDITOR_FACTORY = "{7A3C5E91-2D84-4B6F-A0E3-C9158D27F4B6}";

        /// <summary>The host's view factory of the POU editor.</summary>
        [TypeGuid(POU_EDITOR_FACTORY)]
        public class PouEditorFactory : IViewFactory
        {
            public IView Create() => new POUEditor();
        }

        class Row : ITreeTableNode
        {
            readonly object[] _values;
            public Row(params object[] values) => _values = values;
            public ITreeTableNode Parent => null;
            public bool HasChildren => false;
            public int ChildCount => 0;
            public ITreeTableNode GetChild(int nIndex) => throw new ArgumentOutOfRangeException();
            public int GetIndex(ITreeTableNode node) => -1;
            public void SwapChildren(int nIndex1, int nIndex2) { }
            public object GetValue(int nColumnIndex) => _values[nColumnIndex];
            public void SetValue(int nColumnIndex, object value) => _values[nColumnIndex] = value;
            public bool IsEditable(int nColumnIndex) => true;
        }

        /// <summary>Lets the window's messages (the hint's timer) run until the condition holds (at most 5 s).</summary>
        static void PumpUntil(Func<bool> condition)
        {
            var watch = Stopwatch.StartNew();
            while (!condition() && watch.ElapsedMilliseconds < 5000)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(20);
            }
        }

        static System.Collections.Generic.IEnumerable<Control> Descendants(Control control)
        {
            return control.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(Descendants(c)));
        }

        [Fact]
        public void TypingInTheTypeCellOffersTheMatchingTypes_AndTabTakesTheFirst()
        {
            ComponentManager.Singleton.CreateSystemInstances(null);
            SystemInstances.Engine.Frame = ComponentManager.Singleton.CreateInstance<IFrame>(FRAME);
            SystemInstances.FrameForm.Show();
            ((HarmonyHub.HarmonyHub)ComponentManager.Singleton.GetSystemInstance<IHarmonyHub>()).Raise(EventId.UIReady, null);
            string location = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(location);
            SystemInstances.Engine.Projects.CreateProject(location, "TypeHint", ProjectAttributes.Primary);

            var editor = (POUEditor)SystemInstances.Engine.Frame.OpenView(new Guid(POU_EDITOR_FACTORY), null);
            // The declaration part of the editor, shown in the main window.
            SystemInstances.FrameForm.Controls.Add(editor.InterfaceEditorView);
            TreeTableView table = editor.InterfaceEditorView.Table.DeclarationTable;
            var model = new TreeTableModel();
            foreach (string stColumn in new[] { "Line", "Scope", "Name", "Address", "Type", "Comment" })
                model.AddColumn(stColumn, HorizontalAlignment.Left, null, null);
            var row = new Row(1, "VAR", "nCount", "", "INT", "");
            model.AddRootNode(row);
            table.Model = model;

            table.Nodes[0].BeginEdit(4);
            Control editBox = Descendants(table).Single(c => c.GetType().Name == "TreeTableViewCellEditControl");
            PumpUntil(() => editBox.Controls.Count > 1);
            Control typed = editBox.Controls[0];
            typed.Text = "dint";
            ListView hint = table.Controls.OfType<ListView>().Single(l => l.AccessibleName == "TypeList");
            // The hint follows the text at the next tick of its timer: the list shown for "INT" is replaced.
            PumpUntil(() => hint.Items.Count > 0 && hint.Items[0].Text != "INT");

            Assert.Equal(new[] { "DINT", "UDINT" }, hint.Items.Cast<ListViewItem>().Select(i => i.Text).Take(2));
            typeof(Control).GetMethod("OnKeyDown", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(typed, new object[] { new KeyEventArgs(Keys.Tab) });
            Assert.Equal("DINT", row.GetValue(4));
            Assert.False(hint.Visible);
        }
    }
}
