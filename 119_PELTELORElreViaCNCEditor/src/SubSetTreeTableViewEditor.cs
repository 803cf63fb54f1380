/*
 * Cell editor that edits a 16-bit flag mask as a checked list. BeginEdit adds one entry for each
 * non-empty item name, carrying the bit for its position, and checks it if that bit is set in the
 * cell value. AcceptEdit ORs the bits of the checked entries into a new ushort. Items keep their
 * original bit, so empty names leave gaps without shifting later bits.
 */
using System;
using PELTELOR.ElreVia.Controls.Controls;
using System.Windows.Forms;
using System.Collections.Generic;
using System.ComponentModel;


namespace PELTELOR.ElreVia.CNCEditor {

    /// <summary>
    /// Represents an editor for a cell in a TreeTableView control which enables choosing a subset of items by using a CheckedListBox control.
    /// </summary>
    public class SubSetTreeTableViewEditor : ITreeTableViewEditor {
        
        #region Constructors

        public SubSetTreeTableViewEditor(IEnumerable<string> items) {
            m_items = new List<string>(items);
            // At most 16 items, because item i maps to bit i of a ushort.
            if (m_items.Count > 16) {
                throw new ArgumentException("CheckedListBoxTreeTableViewEditor");
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// See <see cref="ITreeTableViewEditor.BeginEdit"/>.
        /// </summary>
        public Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete) {
            if (node == null) {
                throw new ArgumentNullException("node");
            }
            TreeTableView view = node.View;
            if (view == null) {
                throw new ArgumentException("The node is not associated with a view.");
            }

            // remember extraordinary information (other than bounds) if necessary

            object        val = node.CellValues[nColumnIndex];

            // determine bounds

            System.Drawing.Rectangle bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.Text);


            CheckedListBox clb = new CheckedListBox();
            clb.BackColor = view.BackColor;
            clb.Bounds = bounds;
            clb.Font = view.Font;
            clb.ForeColor = view.ForeColor;
            clb.IntegralHeight = true;
            clb.Sorted = false;
            clb.BorderStyle = BorderStyle.Fixed3D;
            clb.CheckOnClick = true;
            // Height is set to 100 after the bounds, so the list can extend past the cell.
            clb.Height = 100;

            // The cell value must be a boxed ushort, or the cast throws.
            ushort u = (ushort)val;
            for(int i =0; i!=m_items.Count; ++i) {
                string s = m_items[i];
                if(s != "") {
                    // With items A, "", C and value 5, A (bit 1) and C (bit 4) are checked, and
                    // only two entries appear.
                    ushort us = (ushort)(1<<i);
                    clb.Items.Add(new BitItem(s, us));
                    bool b = (u & us) != 0;
                    // Count-1 is used instead of i, because skipped names make list position and
                    // bit index differ.
                    clb.SetItemChecked(clb.Items.Count-1, b);    
                }
            }
            return clb;
        }



        /// <summary>
        /// List entry whose ToString supplies the shown name and whose Value is its single bit.
        /// </summary>
        private class BitItem {
            public BitItem(string stName, ushort usVal) {
                m_stName = stName;
                m_usVal = usVal;
            }
            public ushort Value {
                get {return m_usVal;}
            }
            public override string ToString() {
                return m_stName;
            }
            private string m_stName;
            private ushort m_usVal;
        }




        /// <summary>
        /// See <see cref="ITreeTableViewEditor.AcceptEdit"/>.
        /// </summary>
        public object AcceptEdit(TreeTableViewNode node, Control control) {
            // Every entry is a BitItem; with nothing checked the result is 0.
            ushort us = 0;
            CheckedListBox clb = (CheckedListBox)control;
            foreach(BitItem i in clb.CheckedItems) {
                us |= i.Value;
            }
            return (Object)us;
        }
        /// <summary>
        /// Returns false, because this editor doesn't implement one-click-editing.
        /// </summary>
        public bool OneClickEdit(TreeTableViewNode node, int nColumnIndex) {
            return false;
        }
        #endregion

        #region Helpers

        /// <summary>
        /// Uses the value's TypeDescriptor converter, and returns null for a null value or when no
        /// string conversion exists.
        /// </summary>
        protected virtual string ConvertToString(object value) {
            if (value != null) {
                TypeConverter conv = TypeDescriptor.GetConverter(value);
                if (conv != null && conv.CanConvertTo(typeof(string))) {
                    return conv.ConvertToString(value);
                }
            }
            return null;
        }

        #endregion

        private List<string> m_items;
    }
}
