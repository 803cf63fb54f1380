/*
 * View-model row for an empty line in a parameter list, wrapping one
 * SpecialListParameterStorageItem. It shows only its index, user-defined name and comment, and
 * lets the last two be edited. Changes go straight to the storage item, with a change notification
 * only when the value differs.
 */
using ALDARIO.Combivis.Base.ParameterList.StorageModel;
using ALDARIO.Utilities.NotifyPropertyChanged;

namespace ALDARIO.Combivis.Base.ParameterList.ViewModel
{
    public class EmptyLineParameterListEntry : NPCBase, IEmptyLineParameterListEntry
    {
        private SpecialListParameterStorageItem _storageItem;
        private int _index;

        public EmptyLineParameterListEntry(SpecialListParameterStorageItem storageItem)
        {
            _storageItem = storageItem;
        }

        /// <summary>
        /// returns the item in the storage model that is encapsulated by this
        /// view model item - if there is one...
        /// </summary>
        public PELTELOR.ElreVia.Core.Objects.GenericObject2 GetStorageModelEntry()
        {
            return _storageItem;
        }

        /// <summary>
        /// All other columns, including Name and OfflineValue, show an empty string for an empty
        /// line.
        /// </summary>
        public string GetColumnContent(ParameterListColumnIndex column)
        {
            switch (column)
            {
                case ParameterListColumnIndex.Index: return Index.ToString();
                case ParameterListColumnIndex.UserDefinedName: return UserDefinedName;
                case ParameterListColumnIndex.Comment: return Comment;
                default: return string.Empty;
            }
        }

        public bool IsColumnEditable(ParameterListColumnIndex column)
        {
            switch (column)
            {
                case ParameterListColumnIndex.Comment:
                case ParameterListColumnIndex.UserDefinedName:
                    return true;
            }

            return false;
        }



        /// <summary>
        /// An empty line belongs to no device: it reads -1 and ignores writes.
        /// </summary>
        public int DeviceReference
        {
            get { return -1; }
            set { }
        }

        public long PositionID
        {
            get { return _storageItem.PositionID; }
            set { _storageItem.PositionID = value; }
        }

        public string Comment
        {
            get { return _storageItem.Comment ?? string.Empty; }
            set
            {
                // Compares before writing, so assigning the same text raises no notification.
                if (_storageItem.Comment != value)
                {
                    _storageItem.Comment = value;
                    NotifyChanged("Comment");
                }
            }
        }

        public int Index
        {
            get { return _index; }
            // Index is held only in this wrapper, not in the storage item.
            set { SetProperty(ref _index, value, "Index"); }
        }

        public string UserDefinedName
        {
            get { return _storageItem.UserDefinedName ?? string.Empty; }
            set
            {
                if (_storageItem.UserDefinedName != value)
                {
                    _storageItem.UserDefinedName = value;
                    NotifyChanged("UserDefinedName");
                }
            }
        }

        /// <summary>
        /// method required for the property editor to determine, whether
        /// the property shall be serialized or not.
        /// </summary>
        public bool ShouldSerializeUserDefinedName()
        {
            // Returns false only while the stored name is null, which the getter would otherwise
            // show as empty.
            return _storageItem.UserDefinedName != null;
        }

        /// <summary>
        /// Fixed to emptyLine, whatever the wrapped item's stored Type holds.
        /// </summary>
        public SpecialListParameterType Type { get { return SpecialListParameterType.emptyLine; } }
    }
}
