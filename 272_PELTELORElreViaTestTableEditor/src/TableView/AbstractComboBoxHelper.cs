/*
 * Base for combo-box helpers: the constructor turns parallel display and description arrays into
 * ComboBoxItem entries, and the static GetItem finds the entry to select for a display string.
 */
using System;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.TestTableEditor.TableView
{
    internal abstract class AbstractComboBoxHelper : IComboBoxHelper
    {
        #region Fields

        /// <summary>
        /// This is the time window for multi-key shortcuts. Key handlers forget the previous key
        /// when more than 750 ms have passed since it was recorded.
        /// </summary>
        public static readonly TimeSpan MAXTIME = TimeSpan.FromMilliseconds(750);

        #endregion Fields

        #region Constructor

        public AbstractComboBoxHelper(string[] displayTypes, string[] descriptions, GetItemForKey itemForKey)
        {
            _items = new ComboBoxItem[displayTypes.Length];
            for (int i = 0; i < displayTypes.Length; i++)
            {
                // descriptions may be null, which gives items without a description; otherwise it
                // must be at least as long as displayTypes.
                _items[i] = new ComboBoxItem(displayTypes[i], descriptions != null ? descriptions[i] : null);
            }
            _itemForKey = itemForKey;
        }
        #endregion

        #region Protected Fields

        protected readonly ComboBoxItem[] _items;
        protected readonly GetItemForKey _itemForKey;

        #endregion Protected Fields

        #region IComboBoxHelper Members

        public static ComboBoxItem GetItem(ComboBox.ObjectCollection items, String stDisplayType)
        {
            foreach (Object obj in items)
            {
                ComboBoxItem item = obj as ComboBoxItem;
                if (item == null)
                    continue;
                // The cast to Object makes this a reference comparison, so stDisplayType must be
                // the very string instance stored in the item, as the shared display constants
                // are.
                if (item.Item == (Object)stDisplayType)
                    return item;
            }
            return null;
        }

        public ComboBoxItem[] Items
        {
            get { return _items; }
        }

        public GetItemForKey ItemForKey
        {
            get { return _itemForKey; }
        }
        #endregion
    }
}
