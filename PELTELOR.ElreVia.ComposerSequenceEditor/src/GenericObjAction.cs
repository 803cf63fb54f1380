// Written for this build: part of 004's own code that was not shipped (an undo step that changes one object).
using System;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ComposerSequenceEditor
{
    /// <summary>
    /// An undo step that changes one object of a project: redo and undo each open the object to be changed, hand it to
    /// their procedure and store it.
    /// </summary>
    internal class GenericObjAction<T> : IUndoableAction where T : class
    {
        readonly IModuleStepEditor _mse;
        readonly int _nProj;
        readonly Guid _objectGuid;
        readonly Action<T> _redo;
        readonly Action<T> _undo;
        readonly string _stRedo;
        readonly string _stUndo;

        public GenericObjAction(IModuleStepEditor mse, int nProj, Guid objectGuid, Action<T> redo, Action<T> undo, string stRedoDescription, string stUndoDescription)
        {
            _mse = mse;
            _nProj = nProj;
            _objectGuid = objectGuid;
            _redo = redo ?? throw new ArgumentNullException("redo");
            _undo = undo ?? throw new ArgumentNullException("undo");
            _stRedo = stRedoDescription;
            _stUndo = stUndoDescription;
        }

        public string Description
        {
            get { return _stRedo; }
        }

        public object Redo()
        {
            Change(_redo);
            return null;
        }

        public object Undo()
        {
            Change(_undo);
            return null;
        }

        void Change(Action<T> change)
        {
            IObjectManager objectMgr = APEnvironment.ObjectMgr;
            using (_mse == null ? null : new MSEEditWrapper(_mse))
            {
                IMetaObject mo = objectMgr.GetObjectToModify(_nProj, _objectGuid);
                try
                {
                    change((T)(object)mo.Object);
                }
                finally
                {
                    objectMgr.SetObject(mo, true, null);
                }
            }
        }

        public bool Merge(IUndoableAction action)
        {
            return false;
        }
    }
}
