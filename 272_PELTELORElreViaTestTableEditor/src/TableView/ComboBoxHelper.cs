/*
 * Pairs each display entry with a stored value of type T by index and maps between the two. Any
 * stored value that is not in the list is treated as the default value's position.
 */
using System;

namespace PELTELOR.ElreVia.TestTableEditor.TableView
{
    internal class ComboBoxHelper<T> : AbstractComboBoxHelper
    {
        public ComboBoxHelper(string[] displayTypes, string[] descriptions, T[] storageTypes, GetItemForKey itemForKey, T defaultStorageType)
            : base(displayTypes, descriptions, itemForKey)
        {
            this._storageTypes = storageTypes;
            // The default must appear in storageTypes; otherwise the constructor throws
            // ArgumentOutOfRangeException.
            _indexOfDefaultStorageType = Array.IndexOf(_storageTypes, defaultStorageType);
            if (_indexOfDefaultStorageType < 0)
                throw new ArgumentOutOfRangeException("defaultStorageType", "Default storage type is wrong");
        }

        public T GetStorageValue(int nIndex)
        {
            return  _storageTypes[nIndex];
        }

        public ComboBoxItem GetDisplayValue(T storageValue)
        {
            int nArrayIndex = GetIndex(storageValue);
            return _items[nArrayIndex];
        }

        /// <summary>
        /// Unknown values fall back to the default's index. For BoolHelper's helpers, whose default
        /// is null, that is index 0.
        /// </summary>
        public int GetIndex(T storageValue)
        {
            int i = Array.IndexOf(_storageTypes, storageValue);
            if (i < 0)
                return _indexOfDefaultStorageType;
            else 
                return i;
        }

        #region Fields

        private readonly T[] _storageTypes;
        private int _indexOfDefaultStorageType;

        #endregion Fields
    }
}
