using System;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using HarmonyLib;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.TabularDeclarationEditor;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.WatchList;
using PelreLin.FenlaRex.HarmonyHub.Itf;
using Xunit;

namespace PelreLin.FenlaRex.HarmonyExtension.TabularEditorSelectPatch.Tests
{
    public class UiReadyPatcherTests
    {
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

        static UiReadyPatcherTests()
        {
            PatchHub.Raise(EventId.UIReady);
        }

        static TreeTableModel Model(params Row[] rows)
        {
            var model = new TreeTableModel();
            foreach (string stColumn in new[] { "Line", "Scope", "Name", "Type" })
                model.AddColumn(stColumn, HorizontalAlignment.Left, null, null);
            foreach (Row row in rows)
                model.AddRootNode(row);
            return model;
        }

        [Fact]
        public void SelectingDeclarationLineSelectsVariableInWatchList()
        {
            using (var editor = new TabularDeclarationEditor { Online = true })
            {
                editor.AdaptOnlineMode();
                editor.DeclarationTable.Model = Model(new Row(1, "VAR", "nCount", "INT"), new Row(2, "VAR", "rSpeed", "REAL"));

                editor.Select(PositionHelper.CombinePosition(1, 0), 0);

                string stExpression = editor.Controls.OfType<IWatchListView4>().Single().GetSelectedExpression(false, out bool bFound);
                Assert.Equal("rSpeed", stExpression);
            }
        }

        [Fact]
        public void UnreadableDeclarationGivesMessageInsteadOfException()
        {
            var text = new PELTELOR.ElreVia.StandIn.TextDocument { Text = "VAR\n  nCount : INT;\n  rSpeed REAL\nEND_VAR" };
            int nListeners = Trace.Listeners.Count;
            string stMessage = null;

            new TabularDeclarationModel().ReadText(text, ref stMessage);

            Assert.Equal("The declaration can't be shown in the table.", stMessage);
            Assert.Equal(nListeners, Trace.Listeners.Count);
        }

        [Fact]
        public void ImeCharacterAndPunctuationGoIntoImmediateEdit()
        {
            using (var table = new TreeTableView { ImmediateEdit = true, Model = Model(new Row(1, "VAR", "nCount", "INT")) })
            {
                table.FocusedNode = table.Nodes[0];
                Control listView = table.Controls[0];
                MethodInfo wndProc = listView.GetType().GetMethod("WndProc", BindingFlags.Instance | BindingFlags.NonPublic);

                wndProc.Invoke(listView, new object[] { Message.Create(IntPtr.Zero, 0x286, (IntPtr)'n', IntPtr.Zero) });
                wndProc.Invoke(listView, new object[] { Message.Create(IntPtr.Zero, 0x102, (IntPtr)'_', IntPtr.Zero) });

                Assert.Equal("n_", Traverse.Create(listView).Field("_editControl").GetValue<Control>().Text);
            }
        }
    }
}
