/*
 * Ties committing a project object to disposal: the constructor accepts only an object already
 * opened for modification, and Dispose then commits it, while a null object makes Dispose do
 * nothing.
 */
using System;

using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ScriptDriverApplicationComposer
{
    internal class CommitWrapper : IDisposable
    {
        private IMetaObject m_mo;

        public CommitWrapper(IObject o)
        {
            if (o != null)
            {
                if (!APEnvironment.ObjectMgr.IsObjectToModify(o.MetaObject)) { throw new ArgumentException("CommitWrapper"); }
                m_mo = o.MetaObject;
            }
        }

        public CommitWrapper(IMetaObject mo)
            :this(mo == null ? null : mo.Object)
        {

        }

        public void Dispose()
        {
            if (m_mo != null)
            {
                SDH.Commit(m_mo);
            }
        }
    }
}
