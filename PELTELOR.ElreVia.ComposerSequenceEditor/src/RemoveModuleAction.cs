// Written for this build: part of 004's own code that was not shipped (the undo step of removing or adding a module instance).
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ComposerSequenceEditor
{
    /// <summary>
    /// The undo step of removing an object of the project (a module instance, a reference) with the objects below it, or
    /// of having added one. Removing keeps the objects (with their guids, names, places and data) to put them back.
    /// </summary>
    internal class RemoveModuleAction : IUndoableAction
    {
        readonly IModuleStepEditor _mse;
        readonly int _nProj;
        readonly Guid _objectGuid;
        readonly bool _bAdded;
        Snapshot _snapshot;

        RemoveModuleAction(IModuleStepEditor mse, int nProj, Guid objectGuid, bool bAdded)
        {
            _mse = mse;
            _nProj = nProj;
            _objectGuid = objectGuid;
            _bAdded = bAdded;
        }

        /// <summary>
        /// The step for the object of the primary project: when <paramref name="bAdded"/>, the object was just added (undo
        /// removes it, redo puts it back); else redo removes it and undo puts it back.
        /// </summary>
        public static IUndoableAction GenAction(Guid objectGuid, IModuleStepEditor mse, bool bAdded)
        {
            return new RemoveModuleAction(mse, Common.PrimaryProject().Handle, objectGuid, bAdded);
        }

        public string Description
        {
            get { return _bAdded ? "Add module" : "Remove module"; }
        }

        public object Redo()
        {
            if (_bAdded)
                Restore();
            else
                Remove();
            return null;
        }

        public object Undo()
        {
            if (_bAdded)
                Remove();
            else
                Restore();
            return null;
        }

        public bool Merge(IUndoableAction action)
        {
            return false;
        }

        void Remove()
        {
            IObjectManager objectMgr = APEnvironment.ObjectMgr;
            if (!objectMgr.ExistsObject(_nProj, _objectGuid))
                return;
            _snapshot = Take(objectMgr, _objectGuid);
            using (_mse == null ? null : new MSEEditWrapper(_mse))
                objectMgr.RemoveObject(_nProj, _objectGuid);
        }

        void Restore()
        {
            IObjectManager objectMgr = APEnvironment.ObjectMgr;
            if (_snapshot == null || objectMgr.ExistsObject(_nProj, _objectGuid))
                return;
            using (_mse == null ? null : new MSEEditWrapper(_mse))
                Put(objectMgr, _snapshot);
        }

        Snapshot Take(IObjectManager objectMgr, Guid objectGuid)
        {
            IMetaObject mo = objectMgr.GetObjectToRead(_nProj, objectGuid);
            int nIndex = mo.ParentObjectGuid == Guid.Empty ? -1
                : Array.IndexOf(objectMgr.GetMetaObjectStub(_nProj, mo.ParentObjectGuid).SubObjectGuids, objectGuid);
            return new Snapshot
            {
                ObjectGuid = objectGuid,
                ParentGuid = mo.ParentObjectGuid,
                Index = nIndex,
                Name = mo.Name,
                Object = mo.Object,
                Children = mo.SubObjectGuids.Select(g => Take(objectMgr, g)).ToList(),
            };
        }

        void Put(IObjectManager objectMgr, Snapshot snapshot)
        {
            objectMgr.AddObject(_nProj, snapshot.ParentGuid, snapshot.ObjectGuid, snapshot.Object, snapshot.Name, snapshot.Index);
            foreach (Snapshot child in snapshot.Children)
                Put(objectMgr, child);
        }

        sealed class Snapshot
        {
            public Guid ObjectGuid;
            public Guid ParentGuid;
            public int Index;
            public string Name;
            public IObject Object;
            public List<Snapshot> Children;
        }
    }
}
