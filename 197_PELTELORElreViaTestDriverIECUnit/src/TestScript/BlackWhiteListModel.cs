/*
 * Presents a list of strings as a one-column editable tree table. Each entry becomes a
 * BlackWhiteListNode root row, and one EmptyBlackWhiteListNode row always sits last. The model
 * keeps the caller's list itself rather than a copy, so every edit changes that list, and row
 * index i must match list index i.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.Controls.Controls;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.TestDriverIECUnitTestWin.TestScript
{
    internal class BlackWhiteListModel : AbstractTreeTableModel
    {
        private readonly List<string> _entries;

        public BlackWhiteListModel(List<string> entries)
        {
            _entries = entries;
            base.UnderlyingModel.AddColumn("", HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, true);

            foreach (var entry in _entries)
            {
                base.UnderlyingModel.AddRootNode(new BlackWhiteListNode(entry, this));
            }

            base.UnderlyingModel.AddRootNode(new EmptyBlackWhiteListNode(this));
        }

        internal void Update(string stOldName, string stNewName)
        {
            var nIdx = _entries.IndexOf(stOldName);
            // Looks up by value, so the first equal entry is the one replaced.
            _entries[nIdx] = stNewName;
        }

        internal void Remove(BlackWhiteListNode blackWhiteListNode)
        {
            var nIndex = base.UnderlyingModel.Sentinel.GetIndex(blackWhiteListNode);
            _entries.RemoveAt(nIndex);
            base.UnderlyingModel.RemoveRootNode(nIndex);
        }

        internal void Add(string stName)
        {
            if (!string.IsNullOrEmpty(stName))
            {
                _entries.Add(stName);
                // ChildCount - 1 is the blank row's position, so the new row goes just before it:
                // with rows a, b and the blank row, adding c inserts at 2, where the list also
                // holds c.
                var nIndex = base.UnderlyingModel.Sentinel.ChildCount - 1;
                base.UnderlyingModel.InsertRootNode(nIndex, new BlackWhiteListNode(stName, this));
            }
        }
    }
}
