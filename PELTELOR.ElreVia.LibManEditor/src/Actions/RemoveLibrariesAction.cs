// Missing code of part 141 (library manager editor), written for this build: the undo step of r.emoves library references; undone, they are added again as they were
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.LibManEditor
{
    /// <summary>Removes library references; undone, they are added again as they were.</summary>
    internal class RemoveLibrariesAction : IUndoableAction
    {
        readonly LibManControl _control;
        readonly long[] _itemIds;
        readonly List<LibraryItemSnapshot> _removed = new List<LibraryItemSnapshot>();

        public RemoveLibrariesAction(LibManControl control, long[] itemIds)
        {
            _control = control;
            _itemIds = itemIds ?? new long[0];
        }

        public string Description
        {
            get { return string.Empty; }
        }

        public object Redo()
        {
            _removed.Clear();
            foreach (long nId in _itemIds)
            {
                ILibManItem item = _control.GetLibManObject(false).Find(nId);
                if (item == null)
                    continue;
                LibraryItemSnapshot snapshot = LibraryItemSnapshot.Of(item);
                if (_control.DoDelete(nId) != null)
                    _removed.Add(snapshot);
            }
            return null;
        }

        public object Undo()
        {
            var ids = new List<long>();
            foreach (LibraryItemSnapshot snapshot in _removed)
                ids.Add(snapshot.AddTo(_control));
            return ids.ToArray();
        }

        /// <summary>Each change is an undo step of its own.</summary>
        public bool Merge(IUndoableAction action)
        {
            return false;
        }
    }
}
