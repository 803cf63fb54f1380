/*
 * Process-wide static map that remembers the last selected tree node for each view type ID, shared
 * by every caller of its two methods.
 */
using RALLAVIK.ToolBoxView2.Implementation;
using System.Collections.Generic;

namespace PelreLin.FenlaRex.EvvoLia.Addon
{
    public static class SelectedItemsManager
    {
        private static readonly Dictionary<string, ICalleTiaTreeNodeItem> SelectedItems = new Dictionary<string, ICalleTiaTreeNodeItem>();
        /// <summary>
        /// Overwrites any earlier entry for the same ID; a null ID throws from the dictionary.
        /// </summary>
        public static void SetSelectedItem(string viewTypeID, ICalleTiaTreeNodeItem selectedNode)
        {
            if (SelectedItems.ContainsKey(viewTypeID))
            {
                SelectedItems[viewTypeID] = selectedNode;
                return;
            }
            SelectedItems.Add(viewTypeID, selectedNode);
        }
        /// <summary>
        /// Returns null for an ID that was never set.
        /// </summary>
        public static ICalleTiaTreeNodeItem GetSelectedItem(string viewTypeID)
        {
            if (SelectedItems.ContainsKey(viewTypeID))
            {
                return SelectedItems[viewTypeID];
            }
            return null;
        }
    }
}
