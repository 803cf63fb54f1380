// Written for this build: part of 004's own code that was not shipped (a scope that stores an object opened to be changed).
using System;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ComposerSequenceEditor
{
    /// <summary>Stores (commits) the object opened to be changed when the scope ends; a null object makes it do nothing.</summary>
    internal sealed class CommitWrapper : IDisposable
    {
        IMetaObject _mo;

        public CommitWrapper(IObject o)
        {
            if (o == null)
                return;
            if (!APEnvironment.ObjectMgr.IsObjectToModify(o.MetaObject))
                throw new ArgumentException("The object is not opened to be changed.", "o");
            _mo = o.MetaObject;
        }

        public void Dispose()
        {
            if (_mo == null)
                return;
            APEnvironment.ObjectMgr.SetObject(_mo, true, null);
            _mo = null;
        }
    }
}
