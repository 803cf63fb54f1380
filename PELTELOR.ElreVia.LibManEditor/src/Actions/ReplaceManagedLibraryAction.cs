// Missing code of part 141 (library manager editor), written for this build: the undo step of r.eplaces a managed library reference by another version of the library (the same place, namespace and attributes); undone, the former version
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.LibManEditor
{
    /// <summary>Replaces a managed library reference by another version of the library (the same place, namespace and attributes); undone, the former version.</summary>
    internal class ReplaceManagedLibraryAction : IUndoableAction
    {
        readonly LibManControl _control;
        readonly long _nItemId;
        readonly string _stNewName;
        LibraryItemSnapshot _old;

        public ReplaceManagedLibraryAction(LibManControl control, long nItemId, string stNewDisplayName)
        {
            _control = control;
            _nItemId = nItemId;
            _stNewName = stNewDisplayName;
        }

        public string Description
        {
            get { return string.Empty; }
        }

        public object Redo()
        {
            ILibManItem item = _control.GetLibManObject(false).Find(_nItemId);
            if (item == null)
                return null;
            _old = LibraryItemSnapshot.Of(item);
            if (_control.DoDelete(_nItemId) == null)
                return null;
            return new[] { _control.DoAddManagedLibrary(_nItemId, _stNewName, _old.Namespace, _old.Attributes, _old.ParameterValues, false) };
        }

        public object Undo()
        {
            if (_old == null)
                return null;
            _control.DoDelete(_nItemId);
            return new[] { _old.AddTo(_control) };
        }

        /// <summary>Each change is an undo step of its own.</summary>
        public bool Merge(IUndoableAction action)
        {
            return false;
        }
    }
}
