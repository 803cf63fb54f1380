using System;

namespace PELTELOR.ElreVia.TestTableEditor
{
    /// <summary>
    /// ComboBoxItem with an optional description.
    /// </summary>
    /// <remarks>The description is shown at the right of the item
    /// in the drop down list.
    /// </remarks>
    internal class ComboBoxItem
    {
        /// <summary>
        /// A null item is rejected, so ToString never has to handle a null _item after
        /// construction.
        /// </summary>
        public ComboBoxItem(object item, string stDescription = null)
        {
            if (item == null)
                throw new ArgumentNullException("item");
            _item = item;
            _description = stDescription;
        }

        public object Item
        {
            get { return _item; }
            set
            {
                if (value == null)
                    throw new ArgumentNullException("value");
                _item = value;
            }
        }

        public string Description
        {
            get { return _description; }
            set { _description = value; }
        }

        public override string ToString()
        {
            // The null check is defensive: both the constructor and the setter prevent a null
            // _item.
            return _item != null ? _item.ToString() : "";
        }

        private object _item;
        private string _description;
    }
}
