// Stand-in half of the host's CFC editor plug-in (type Host): compiled into part 008 beside its
// fragment files, a plain replacement so the part compiles and runs; not the real host.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.POUObject;

namespace PELTELOR.ElreVia.CFCEditor
{
    /// <summary>The POU that a CFC editor edits, and the changes made to it (for undo).</summary>
    internal class Host : IHost
    {
        readonly List<List<IUndoableAction>> _changes = new List<List<IUndoableAction>>();
        List<IUndoableAction> _compound;
        int _nCompoundDepth;

        public Host(int nProjectHandle, Guid objectGuid)
        {
            ProjectHandle = nProjectHandle;
            ObjectGuid = objectGuid;
        }

        public int ProjectHandle { get; }

        public Guid ObjectGuid { get; }

        /// <summary>The CFC implementation of the POU in the object manager, or null when it has none.</summary>
        public ICFCImplementationObject ImplementationObject
        {
            get
            {
                IPOUObject pou = APEnvironment.ObjectMgr.GetObjectToRead(ProjectHandle, ObjectGuid).Object as IPOUObject;
                return pou == null ? null : pou.Implementation as ICFCImplementationObject;
            }
        }

        public void BeginCompoundAction()
        {
            if (_nCompoundDepth++ == 0)
                _compound = new List<IUndoableAction>();
        }

        public void EndCompoundAction()
        {
            if (_nCompoundDepth == 0 || --_nCompoundDepth > 0)
                return;
            if (_compound.Count > 0)
                _changes.Add(_compound);
            _compound = null;
        }

        /// <summary>Does the action and keeps it for undo.</summary>
        public void Do(IUndoableAction action)
        {
            action.Redo();
            if (_compound != null)
                _compound.Add(action);
            else
                _changes.Add(new List<IUndoableAction> { action });
        }

        /// <summary>Undoes the last change, its actions in reverse order.</summary>
        public void Undo()
        {
            if (_changes.Count == 0)
                return;
            List<IUndoableAction> change = _changes[_changes.Count - 1];
            _changes.RemoveAt(_changes.Count - 1);
            for (int i = change.Count - 1; i >= 0; i--)
                change[i].Undo();
        }
    }
}
