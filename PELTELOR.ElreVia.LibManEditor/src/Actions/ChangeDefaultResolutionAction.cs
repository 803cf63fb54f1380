// Missing code of part 141 (library manager editor), written for this build: the undo step of s.ets the default resolution of a placeholder reference; undone, the former one
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.LibManEditor
{
    /// <summary>Sets the default resolution of a placeholder reference; undone, the former one.</summary>
    internal class ChangeDefaultResolutionAction : IUndoableAction
    {
        readonly LibManControl _control;
        readonly long _nItemId;
        readonly string _stDefaultResolution;
        string _stOld;

        public ChangeDefaultResolutionAction(LibManControl control, long nItemId, string stDefaultResolution)
        {
            _control = control;
            _nItemId = nItemId;
            _stDefaultResolution = stDefaultResolution;
        }

        public string Description
        {
            get { return string.Empty; }
        }

        public object Redo()
        {
            _stOld = _control.DoChangeDefaultResolution(_nItemId, _stDefaultResolution);
            return null;
        }

        public object Undo()
        {
            _control.DoChangeDefaultResolution(_nItemId, _stOld);
            return null;
        }

        /// <summary>Each change is an undo step of its own.</summary>
        public bool Merge(IUndoableAction action)
        {
            return false;
        }
    }
}
