using System;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.IEC61850Editor.ElreVia;

namespace PELTELOR.ElreVia.IEC61850Editor
{
    /// <summary>
    /// Helper Class for editing _M_-members of meta objects.
    /// </summary>
    /// <seealso cref="CObjHelper.Commit(IObject,bool)"/>
    internal class CommitWrapper: IDisposable
    {
        /// <summary>
        /// Commits given object. 
        /// </summary>
        /// <param name="o">The object to commit</param>
        /// <exception cref="System.ArgumentNullException">if <c>o</c> is null</exception>
        /// <exception cref="System.ArgumentException">if <c>o</c> does not support _M_-members.</exception>
        public CommitWrapper(IObject o)
        {
            if (o == null) throw new ArgumentNullException("CommitWrapper");
            // Only objects that support _M_-member editing can be wrapped, so Dispose never
            // commits an object that refuses modification.
            if (!CObjHelper.IsToModify(o)) throw new ArgumentException("CommitWrapper");
            // Stores the meta object rather than o, and Dispose commits through m_mo.Object.
            m_mo = o.MetaObject;
        }

        /// <summary>
        /// Commits meta object.
        /// </summary>
        /// <param name="mo">the meta object to commit</param>
        /// <exception cref="System.ArgumentException">if <c>mo</c> does not support _M_-members.</exception>
        public CommitWrapper(IMetaObject mo): this(mo.Object) { }

        /// <summary>
        /// Commits object from construction.
        /// </summary>
        public void Dispose()
        {
            // Intended for a using block: the commit runs once edits inside the block are done,
            // even when they throw.
            CObjHelper.Commit(m_mo.Object, true);
        }

        private IMetaObject m_mo;
    }
}
