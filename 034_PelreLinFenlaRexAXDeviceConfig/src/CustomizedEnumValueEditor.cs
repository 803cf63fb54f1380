/*
 * Edits an enumeration cell through a drop-down and stores the selected item's position rather
 * than its text. The list comes from the raw editor's items; an item is shown only if its position
 * is a key in the values dictionary. When the raw editor allows empty values, a blank first entry
 * shifts every position up by one: GetIndex adds one when reading the cell, and AcceptEdit
 * subtracts it again. BeginEdit works out the start position, creates a ComboxBoxWithData that
 * carries it as Data, then fills the list and selects the entry. The raw items and the empty-value
 * flag are read through the proxy once and then cached.
 */
using PELTELOR.ElreVia.Controls.Controls;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace PelreLin.FenlaRex.AXDeviceConfig
{
    /// <summary>
    /// Set the index as the content 
    /// </summary>
    internal class CustomizedEnumValueEditor : ITreeTableViewEditor
    {
        private readonly ITreeTableViewEditor _rawEditor;
        /// <summary>
        /// Maps a shifted position to a value string. Positions that have no key are left out of
        /// the drop-down.
        /// </summary>
        private readonly IDictionary<int, string> _values;
        /// <summary>
        /// AcceptEdit returns this only when there is no selected item and the control carries no
        /// Data.
        /// </summary>
        private readonly int _defaultIndex;

        /// <summary>
        /// Null proxies are allowed; the lazy getters then create the default implementations.
        /// </summary>
        public CustomizedEnumValueEditor(ITreeTableViewEditor rawEditor, IDictionary<int, string> values, int defaultIndex, ITreeTableViewEditorProxy editorProxy = null, ICellValueProxy cellValueProxy = null)
        {
            _rawEditor = rawEditor;
            _values = values;
            _treeTableViewEditorProxy = editorProxy;
            _cellValueProxy = cellValueProxy;
            _defaultIndex = defaultIndex;
        }


        /// <summary>
        /// With empty values allowed, picking the item with Index 3 returns 2, and the blank entry,
        /// which is not a ComboboxObjectItem, returns -1. Without them, the item's Index is
        /// returned as is. If nothing is selected, the method falls back to the start position kept
        /// in Data, which may be -1.
        /// </summary>
        public object AcceptEdit(TreeTableViewNode node, Control control)
        {
            ComboBox comboBox = control as ComboBox;

            ComboboxObjectItem item = comboBox.SelectedItem as ComboboxObjectItem;
            if (AllowEmptyValue)
            {
                return item != null ? item.Index - 1 : -1;
            }
            else
            {
                if (item != null)
                {
                    return item.Index;
                }
                else
                {
                    ComboxBoxWithData comboxBoxWithDataControl = comboBox as ComboxBoxWithData;
                    if (comboxBoxWithDataControl != null)
                    {
                        return (int)comboxBoxWithDataControl.Data;
                    }
                }
            }
            return _defaultIndex;
        }

        /// <summary>
        /// The steps run in order: the position is computed first so it can be stored in Data, and
        /// the list is filled before selection because SetSelectedItem searches the items.
        /// </summary>
        public Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
        {
            if (node == null)
            {
                throw new System.ArgumentNullException("node");
            }

            TreeTableView view = node.View;
            if (view == null)
            {
                throw new System.ArgumentException("The node is not associated with a view.");
            }

            // Already shifted by one when empty values are allowed, so it matches the Index
            // numbering of the items.
            var index = GetIndex(node, nColumnIndex, AllowEmptyValue);

            ComboBox comboBox = CreateComboBox(node, view, nColumnIndex, index);

            BuildItemList(comboBox);

            SetSelectedItem(comboBox, index);

            return comboBox;
        }

   
        public bool OneClickEdit(TreeTableViewNode node, int nColumnIndex)
        {
            return _rawEditor.OneClickEdit(node, nColumnIndex);
        }

        /// <summary>
        /// The counter moves for every entry, the blank string entry too, so it is the entry's
        /// position in the list. If no item matches, the selection is left unset.
        /// </summary>
        protected static void SetSelectedItem(ComboBox comboBox, int selectedIndex)
        {
            int num = 0;
            foreach (object obj in comboBox.Items)
            {
                ComboboxObjectItem item = obj as ComboboxObjectItem;

                if (item != null)
                {
                    if (item.Index == selectedIndex)
                    {
                        comboBox.SelectedIndex = num;
                        return;
                    }
                }
                num++;
            }
        }

        /// <summary>
        /// For example, raw items [A, B, C] with empty values allowed and keys {1, 3} give the
        /// entries "", A (Index 1) and C (Index 3). The entry text is the converted raw item; the
        /// dictionary string is kept as Value.
        /// </summary>
        protected void BuildItemList(ComboBox comboBox)
        {
            int itemIndex = 0;
            if (AllowEmptyValue)
            {
                comboBox.Items.Add("");
                itemIndex = 1;
            }
            var list = new List<ComboboxObjectItem>();
            foreach (var item in Items)
            {
                var identifier = ConvertToString(item);
                // The lookup uses the shifted position, so with a blank entry the first raw item
                // is key 1.
                if (_values.ContainsKey(itemIndex))
                {
                    list.Add(new ComboboxObjectItem(identifier, _values[itemIndex], itemIndex));
                }
                itemIndex++;
            }
            // The items are added after the blank string, so the blank entry stays first.
            comboBox.Items.AddRange(list.ToArray());
        }

       

        /// <summary>
        /// DropDownList blocks free text, and Sorted is false so the entries keep the order their
        /// positions rely on. Data holds the start position for the AcceptEdit fallback.
        /// </summary>
        protected static ComboBox CreateComboBox(TreeTableViewNode node, TreeTableView view, int nColumnIndex, object data)
        {
            return new ComboxBoxWithData
            {
                BackColor = view.BackColor,
                Bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.Value),
                DropDownStyle = ComboBoxStyle.DropDownList,
                Font = view.Font,
                ForeColor = view.ForeColor,
                IntegralHeight = true,
                Sorted = false,
                Data = data

            };
        }

        /// <summary>
        /// A null cell gives -1. An int is shifted, so a stored 2 becomes 3 when empty values are
        /// allowed. The empty string maps to 0 without shifting. Any other value is resolved by the
        /// cell value proxy, and -1 is returned if that fails.
        /// </summary>
        protected int GetIndex(TreeTableViewNode node, int valueColumIndex, bool allowEmptyValue)
        {
            int num = -1;
            var nodeValue = node.CellValues[valueColumIndex];
            if (nodeValue == null)
            {
                return -1;
            }
            if (nodeValue is int)
            {
                num = (int)(nodeValue);
                if (allowEmptyValue)
                {
                    num++;
                }
            }
            else if ("".Equals(nodeValue))
            {
                num = 0;
            }
            else
            {
                int num2;
                if (cellValueProxy.GetIndex(nodeValue, out num2))
                {
                    num = num2;
                    if (allowEmptyValue)
                    {
                        num++;
                    }
                }
            }
            return num;
        }

        /// <summary>
        /// Returns null when the value is null or its TypeDescriptor converter cannot produce a
        /// string.
        /// </summary>
        protected virtual string ConvertToString(object value)
        {
            if (value != null)
            {
                TypeConverter converter = System.ComponentModel.TypeDescriptor.GetConverter(value);
                if (converter != null)
                {
                    if (converter.CanConvertTo(typeof(string)))
                    {
                        return converter.ConvertToString(value);
                    }
                }
            }
            return null;
        }

        internal class ComboxBoxWithData : ComboBox
        {
            /// <summary>
            /// Holds the position computed in BeginEdit so AcceptEdit can still return it when
            /// nothing is selected.
            /// </summary>
            internal object Data { get; set; }
        }

        internal class ComboboxObjectItem
        {
            public ComboboxObjectItem(string identifier, string value, int index)
            {
                Identifier = identifier;
                Value = value;
                Index = index;
            }

            public string Identifier { get; private set; }
            public string Value { get; private set; }
            /// <summary>
            /// The entry's position in the shifted numbering; AcceptEdit returns it, minus one when
            /// empty values are allowed.
            /// </summary>
            public int Index { get; private set; }

            public override string ToString()
            {
                // The combo box shows this text for the entry.
                return Identifier;
            }
        }

        #region Members
        /// <summary>
        /// Read once from the raw editor; later changes to its item list are not seen.
        /// </summary>
        private ArrayList _items;
        protected ArrayList Items
        {
            get
            {
                if (_items == null)
                {
                    _items = treeTableViewEditorProxy.GetItems(_rawEditor);
                }
                return _items;
            }
        }

        /// <summary>
        /// Nullable, so a false result is cached too and the proxy is asked only once.
        /// </summary>
        private bool? _allowEmptyValue;
        protected bool AllowEmptyValue
        {
            get
            {
                if (!_allowEmptyValue.HasValue)
                {
                    _allowEmptyValue = treeTableViewEditorProxy.IsAllowEmptyValue(_rawEditor);
                }
                return _allowEmptyValue.Value;
            }
        }

        private ICellValueProxy _cellValueProxy;
        protected virtual ICellValueProxy cellValueProxy
        {
            get
            {
                if (_cellValueProxy == null)
                {
                    _cellValueProxy = new CellValueProxy();
                }

                return _cellValueProxy;
            }
        }

        private ITreeTableViewEditorProxy _treeTableViewEditorProxy;
        protected virtual ITreeTableViewEditorProxy treeTableViewEditorProxy
        {
            get
            {
                if (_treeTableViewEditorProxy == null)
                {
                    _treeTableViewEditorProxy = new TreeTableViewEditorProxy();
                }

                return _treeTableViewEditorProxy;
            }
        }
        #endregion
    }
}
