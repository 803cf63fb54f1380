using System;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.TestTableEditor.TableView
{
    #region Delegates
    /// <summary>
    /// Previous key and time are passed by reference so an implementation can read and update them,
    /// letting the caller carry keystroke state from one call to the next.
    /// </summary>
    public delegate string GetItemForKey(Keys currentKey, ref Keys previousKey, ref DateTime previousTime);
    #endregion

    #region Interfaces
    /// <summary>
    /// Simple interface to allow concrete implementations to provide items values.
    /// </summary>
    internal interface IComboBoxHelper
    {
        /// <summary>
        /// Gets the items to be shown in the helper combobox.
        /// </summary>
        ComboBoxItem[] Items { get; }

        /// <summary>
        /// Gets the item based on the key/keystroke.
        /// </summary>
        GetItemForKey ItemForKey { get; }
    }
    #endregion
}
