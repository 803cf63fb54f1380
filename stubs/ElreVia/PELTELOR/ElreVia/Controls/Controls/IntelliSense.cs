// Stand-in of the host (IDE core) type IntelliSense: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Controls.Controls
{
    /// <summary>The open completion list of a text editor: its entries and the selected one.</summary>
    public class IntelliSense
    {
        internal IntelliSense(IntelliSenseItem[] items)
        {
            Items = items ?? new IntelliSenseItem[0];
            SelectedIndex = Items.Length > 0 ? 0 : -1;
        }

        public IntelliSenseItem[] Items { get; }

        /// <summary>The selected entry, -1 when none.</summary>
        public int SelectedIndex { get; private set; }

        /// <summary>
        /// Selects the first entry whose text starts with <paramref name="stText"/> (ignoring case; with
        /// <paramref name="bExact"/> the first entry equal to it). Nothing matching keeps the selection.
        /// </summary>
        public void SetSelection(string stText, bool bExact)
        {
            if (stText == null)
                return;
            for (int i = 0; i < Items.Length; i++)
            {
                string stItem = Items[i].MainText ?? string.Empty;
                bool bMatch = bExact
                    ? string.Equals(stItem, stText, StringComparison.OrdinalIgnoreCase)
                    : stItem.StartsWith(stText, StringComparison.OrdinalIgnoreCase);
                if (bMatch)
                {
                    SelectedIndex = i;
                    return;
                }
            }
        }

        public IntelliSenseItem SelectedItem
        {
            get { return SelectedIndex >= 0 ? Items[SelectedIndex] : null; }
        }
    }
}
