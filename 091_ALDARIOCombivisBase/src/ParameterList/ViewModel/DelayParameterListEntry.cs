/*
 * View-model row for a delay entry in a parameter list, wrapping one
 * SpecialListParameterStorageItem. Its properties read and write the storage item directly and
 * raise change notifications only when a value differs. Index is the only state held in the
 * wrapper itself. GetColumnContent and IsColumnEditable tell a grid what each column shows and
 * whether it may be edited, and the Name column text depends on OfflineValue.
 */
using ALDARIO.Combivis.Base.ParameterList.StorageModel;
using ALDARIO.Combivis.Base.Properties;
using ALDARIO.Utilities.NotifyPropertyChanged;

namespace ALDARIO.Combivis.Base.ParameterList.ViewModel
{
    public class DelayParameterListEntry : NPCBase, IDelayParameterListEntry
    {
        private SpecialListParameterStorageItem _storageItem;
        private int _index;

        public DelayParameterListEntry(SpecialListParameterStorageItem storageItem)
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

        public string GetColumnContent(ParameterListColumnIndex column)
        {
            switch (column)
            {
                case ParameterListColumnIndex.Index: return Index.ToString();
                // A non-negative OfflineValue shows the user-input text, and a negative one shows
                // the pause text. For example, 0 shows user input and -1 shows pause.
                case ParameterListColumnIndex.Name: return OfflineValue >= 0 ? Resources.rsUserInput : Resources.rsPause;
                case ParameterListColumnIndex.UserDefinedName: return UserDefinedName;
                case ParameterListColumnIndex.OfflineValue: return OfflineValue.ToString();
                case ParameterListColumnIndex.Comment: return Comment;
                // Columns a delay row has no value for, such as Address or Set, show an empty
                // string.
                default: return string.Empty;
            }
        }

        /// <summary>
        /// Only the user-defined name, the offline value and the comment can be edited; every other
        /// column returns false.
        /// </summary>
        public bool IsColumnEditable(ParameterListColumnIndex column)
        {
            switch (column)
            {
                case ParameterListColumnIndex.UserDefinedName:
                case ParameterListColumnIndex.OfflineValue:
                case ParameterListColumnIndex.Comment:
                    return true;
            }

            return false;
        }

        /// <summary>
        /// A delay row belongs to no device: it reads -1 and ignores writes.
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
            // Index lives only in this wrapper, not in the storage item, so it is not kept when
            // the row is rebuilt.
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
            // Returns false only while the stored name is null. The getter shows null as empty, so
            // this is the way to tell an unset name from an empty one.
            return _storageItem.UserDefinedName != null;
        }

        public int OfflineValue
        {
            get { return _storageItem.OfflineValue; }
            set
            {
                if (_storageItem.OfflineValue != value)
                {
                    _storageItem.OfflineValue = value;
                    // Also notifies Name, because the Name column text is chosen by the sign of
                    // OfflineValue.
                    NotifyChanged("OfflineValue", "Name");
                }
            }
        }

        /// <summary>
        /// Fixed to delay, whatever the wrapped item's stored Type holds.
        /// </summary>
        public SpecialListParameterType Type { get { return SpecialListParameterType.delay; } }
    }
}
