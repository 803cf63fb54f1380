/*
 * Adapts a ReadDirectoryModel's list of DirectoryEntry objects into an editable two-column
 * tree-table showing type and name. The constructor registers the columns, then adds one
 * DirectoryEntryNode per entry and one trailing EmptyNode, so root row i shows Entries[i] and the
 * last row is a blank row for new input. As long as changes go through Add and RemoveAt, the entry
 * list and the root rows stay aligned by index. The type column holds an index into
 * DirectoryEntryTypeCollection rather than the enum value itself.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Online;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.TestDrvFileTransfer
{
    /// <summary>
    /// Model for UI of ReadDirectory
    /// </summary>
    public class DirectoryEntryTreeTableModel : AbstractTreeTableModel
    {
        #region constants
        /// <summary>
        /// Column indices used by both node classes in GetValue and SetValue; they must match the
        /// order of the AddColumn calls in the constructor.
        /// </summary>
        public const int CIDX_TYPE = 0;
        public const int CIDX_NAME = 1;
        #endregion
        private ReadDirectoryModel _model;
        /// <summary>
        /// One instance is shared by the type column's renderer and editor and by every node, which
        /// convert between DirEntryType and its index through it.
        /// </summary>
        private DirectoryEntryTypeCollection _types = new DirectoryEntryTypeCollection();

        public DirectoryEntryTreeTableModel(ReadDirectoryModel model)
        {
            _model = model;
            UnderlyingModel.AddColumn("Type", HorizontalAlignment.Left, new FixedChoiceTreeTableViewRenderer(_types), new FixedChoiceTreeTableViewEditor(_types), true);
            UnderlyingModel.AddColumn("Name", HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, true);

            // add the directory entries
            foreach (DirectoryEntry entry in _model.Entries)
            {
                UnderlyingModel.AddRootNode(new DirectoryEntryNode(entry, this));
            }
            // Blank row after all entries; setting a value on it creates a new entry through
            // EmptyNode.SetValue.
            UnderlyingModel.AddRootNode(new EmptyNode(this));
        }

        public DirectoryEntryTypeCollection DirEntryTypes
        {
            get { return _types; }
        }

        internal void Add(DirectoryEntry entry)
        {
            _model.Entries.Add(entry);
            // Count-1 is read after the append, so it is the row just before the trailing
            // EmptyNode; for example, with 3 entries the new node goes to row 3 and the blank row
            // moves to row 4.
            UnderlyingModel.InsertRootNode(_model.Entries.Count - 1, new DirectoryEntryNode(entry, this));
        }

        internal void RemoveAt(int nIndex)
        {
            // The list and the root rows are changed at the same index so that row i keeps showing
            // Entries[i].
            _model.Entries.RemoveAt(nIndex);
            UnderlyingModel.RemoveRootNode(nIndex);
        }

        /// <summary>
        /// Collection of possible entry types
        /// </summary>
        public class DirectoryEntryTypeCollection : ICollection
        {
            /// <summary>
            /// The array order defines the index mapping used by the type column: File is 0 and
            /// Directory is 1.
            /// </summary>
            private DirEntryType[] _allTypes= new DirEntryType[] { DirEntryType.File, DirEntryType.Directory};

            public int GetIndex(DirEntryType entry)
            {
                // Returns -1 for any type that is not in the array, such as Invalid.
                return Array.IndexOf(_allTypes, entry);
            }

            public DirEntryType this[int nIndex]
            {
                get
                {
                    // A negative index, which is what EmptyNode reports and what GetIndex returns
                    // for unknown types, maps to Invalid; an index of 2 or more still throws from
                    // the array access.
                    if (nIndex < 0)
                    {
                        return DirEntryType.Invalid;
                    }
                    return _allTypes[nIndex];
                }
            }

            public void CopyTo(Array array, int index)
            {
                _allTypes.CopyTo(array, index);
            }

            public int Count
            {
                get { return _allTypes.Length; }
            }

            public bool IsSynchronized
            {
                get { return false; }
            }

            public object SyncRoot
            {
                get { return _allTypes; }
            }

            public IEnumerator GetEnumerator()
            {
                return _allTypes.GetEnumerator();
            }
        }
    }

    /// <summary>
    /// Leaf root row for one DirectoryEntry; reads and writes go straight to the entry object that
    /// the ReadDirectoryModel list also holds.
    /// </summary>
    public class DirectoryEntryNode : ITreeTableNode
    {
        private DirectoryEntry _entry;
        private DirectoryEntryTreeTableModel _model;

        internal DirectoryEntryNode(DirectoryEntry entry, DirectoryEntryTreeTableModel model)
        {
            this._entry = entry;
            _model = model;
        }

        #region ITreeTableNode Members
        public int ChildCount
        {
            get { return 0; }
        }

        public ITreeTableNode GetChild(int nIndex)
        {
            throw new InvalidOperationException();
        }

        public int GetIndex(ITreeTableNode node)
        {
            return -1;
        }

        public object GetValue(int nColumnIndex)
        {
            switch (nColumnIndex)
            {
                case 0:
                    // Returns an index rather than the enum, because the FixedChoice renderer and
                    // editor are built on the same collection.
                    return _model.DirEntryTypes.GetIndex(_entry.Type);
                case 1:
                    return _entry.Name;
            }
            throw new IndexOutOfRangeException();
        }

        public bool HasChildren
        {
            get { return false; }
        }

        public bool IsEditable(int nColumnIndex)
        {
            return true;
        }

        public ITreeTableNode Parent
        {
            get { return null; }
        }

        public void SetValue(int nColumnIndex, object value)
        {
            switch (nColumnIndex)
            {
                case DirectoryEntryTreeTableModel.CIDX_TYPE:
                    // The editor delivers an index; a negative index stores Invalid.
                    _entry.Type = _model.DirEntryTypes[(int)value];
                    break;
                case DirectoryEntryTreeTableModel.CIDX_NAME:
                    _entry.Name = (string)value;
                    break;
                default:
                    throw new IndexOutOfRangeException();
            }
            // The row index is looked up from the model's Sentinel so the change event names this
            // row.
            _model.RaiseChanged(new TreeTableModelEventArgs(null, _model.Sentinel.GetIndex(this), this));
        }

        public void SwapChildren(int nIndex1, int nIndex2)
        {
        }
        #endregion
    }

    /// <summary>
    /// Placeholder row that shows no type (-1) and an empty name; no DirectoryEntry exists until a
    /// value is set on it.
    /// </summary>
    public class EmptyNode : ITreeTableNode
    {
        private DirectoryEntryTreeTableModel _model;
        public EmptyNode(DirectoryEntryTreeTableModel model)
        {
            _model = model;
        }

        #region ITreeTableNode Members
        public int ChildCount
        {
            get { return 0; }
        }

        public ITreeTableNode GetChild(int nIndex)
        {
            throw new InvalidOperationException();
        }

        public int GetIndex(ITreeTableNode node)
        {
            return -1;
        }

        public object GetValue(int nColumnIndex)
        {
            switch (nColumnIndex)
            {
                case DirectoryEntryTreeTableModel.CIDX_TYPE:
                    return -1;
                case DirectoryEntryTreeTableModel.CIDX_NAME:
                    return "";
            }
            throw new IndexOutOfRangeException();
        }

        public bool HasChildren
        {
            get { return false; }
        }

        public bool IsEditable(int nColumnIndex)
        {
            return true;
        }

        public ITreeTableNode Parent
        {
            get { return null; }
        }

        public void SetValue(int nColumnIndex, object value)
        {
            DirectoryEntry entry = new DirectoryEntry();
            switch (nColumnIndex)
            {
                case DirectoryEntryTreeTableModel.CIDX_TYPE:
                    // Choosing "no type" leaves the blank row unchanged and adds nothing.
                    if ((int)value < 0)
                    {
                        return;
                    }
                    entry.Type = _model.DirEntryTypes[(int)value];
                    // Picking a type creates an entry of that type with an empty name.
                    entry.Name = "";
                    break;
                case DirectoryEntryTreeTableModel.CIDX_NAME:
                    // An empty name is ignored; any other name creates a File entry.
                    if (value.Equals(""))
                    {
                        return;
                    }
                    entry.Name = (string)value;
                    entry.Type = DirEntryType.File;
                    break;
                default:
                    throw new IndexOutOfRangeException();
            }
            // Add inserts the new node in front of this one, so this object stays as the blank row
            // for the next entry.
            _model.Add(entry);
        }

        public void SwapChildren(int nIndex1, int nIndex2)
        {
        }
        #endregion
    }
}
