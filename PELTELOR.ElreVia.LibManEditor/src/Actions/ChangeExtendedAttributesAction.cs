// Missing code of part 141 (library manager editor), written for this build: the undo step of s.ets the attributes (optional, qualified only, ...) of a library reference; undone, the former ones
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.LibManEditor
{
    /// <summary>Sets the attributes (optional, qualified only, ...) of a library reference; undone, the former ones.</summary>
    internal class ChangeExtendedAttributesAction : IUndoableAction
    {
        readonly LibManControl _control;
        readonly long _nItemId;
        readonly ExtendedLibManItemAttributes _attributes;
        ExtendedLibManItemAttributes _oldAttributes;

        public ChangeExtendedAttributesAction(LibManControl control, long nItemId, ExtendedLibManItemAttributes attributes)
        {
            _control = control;
            _nItemId = nItemId;
            _attributes = attributes;
        }

        public string Description
        {
            get { return string.Empty; }
        }

        public object Redo()
        {
            _control.DoChangeExtendedAttributes(_nItemId, _attributes, out _oldAttributes);
            return null;
        }

        public object Undo()
        {
            ExtendedLibManItemAttributes unused;
            if (_oldAttributes != null)
                _control.DoChangeExtendedAttributes(_nItemId, _oldAttributes, out unused);
            return null;
        }

        /// <summary>Each change is an undo step of its own.</summary>
        public bool Merge(IUndoableAction action)
        {
            return false;
        }
    }
}
