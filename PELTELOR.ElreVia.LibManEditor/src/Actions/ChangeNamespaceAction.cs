// Missing code of part 141 (library manager editor), written for this build: the undo step of s.ets the namespace of a library reference; undone, the former one
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.LibManEditor
{
    /// <summary>Sets the namespace of a library reference; undone, the former one.</summary>
    internal class ChangeNamespaceAction : IUndoableAction
    {
        readonly LibManControl _control;
        readonly long _nItemId;
        readonly string _stNamespace;
        string _stOldNamespace;

        public ChangeNamespaceAction(LibManControl control, long nItemId, string stNamespace)
        {
            _control = control;
            _nItemId = nItemId;
            _stNamespace = stNamespace;
        }

        public string Description
        {
            get { return string.Empty; }
        }

        public object Redo()
        {
            _stOldNamespace = _control.DoChangeNamespace(_nItemId, _stNamespace);
            return null;
        }

        public object Undo()
        {
            _control.DoChangeNamespace(_nItemId, _stOldNamespace);
            return null;
        }

        /// <summary>Each change is an undo step of its own.</summary>
        public bool Merge(IUndoableAction action)
        {
            return false;
        }
    }
}
