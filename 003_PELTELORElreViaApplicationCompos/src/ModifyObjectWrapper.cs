using System;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Composer;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ApplicationComposerDeviceDiagnosis
{
    /// <summary>A wrapper for modifying an object in a using(){} block, which offers its temporary modifiable version via the public
    /// property and commits it after returning to user code</summary>
    /// <typeparam name="T">the type of the object to modify</typeparam>
    public class ModifyObjectWrapper<T> : IDisposable
    {
        private int m_nProj;
        private Guid m_gdObj;
        private T m_Obj;

        /// <summary>Instantiate a new modifying wrapper</summary>
        /// <param name="userObj">user visible object to modify in the using block</param>
        /// <remarks>DONT USE THE USER VISIBLE OBJECT DIRECTLY!</remarks>
        public ModifyObjectWrapper(T userObj)
        {
            // Throws NullReferenceException if T's instance is not an IObject; the wrapper only
            // supports project objects.
            IObject o = userObj as IObject;
            m_nProj = o.MetaObject.ProjectHandle;
            m_gdObj = o.MetaObject.ObjectGuid;
            // A fresh writable copy is fetched by guid; edits must go through Obj, because changes
            // to userObj are never committed.
            m_Obj = GH.ResolveW<T>(m_nProj, m_gdObj);
        }

        /// <summary>Access the object you want to modify</summary>
        /// <remarks>Only use it within a using(thiswrapper){}</remarks>
        public T Obj => m_Obj;

        /// <summary>Commits the object on returning to user code</summary>
        /// <remarks>Shouldn't be used manually outside dispose since then dispose still gets called
        /// and commits the object twice</remarks>
        public void Dispose()
        {
            // Commit dereferences the object, so a failed ResolveW (null) makes Dispose throw.
            GH.Commit(m_Obj as IObject);
        }
    }

    /// <summary>A class for getting an object inline and resolving it to no changing if needed for readonly access in a using(){} block</summary>
    /// <typeparam name="T">type of the object to read</typeparam>
    public class ResolveObjectWrapper<T> : IDisposable
    {
        private int m_nProj;
        private Guid m_gdObj;
        private T m_Obj;

        /// <summary>Instantiate a new resolving wrapper</summary>
        /// <param name="userObj">user visible object to read in the using block</param>
        public ResolveObjectWrapper(T userObj)
        {
            IObject o = userObj as IObject;
            m_nProj = o.MetaObject.ProjectHandle;
            m_gdObj = o.MetaObject.ObjectGuid;
        }

        /// <summary>Access the object you want to read via Resolve</summary>
        /// <remarks>Only use it within a using(thiswrapper){}</remarks>
        public T Obj => m_Obj == null || ((m_Obj as IObject).MetaObject == null) ?
                    m_Obj = GH.Resolve<T>(m_nProj, m_gdObj) :
                    m_Obj;

        /// <summary>Makes the object reference void after returning to user code</summary>
        /// <remarks>Shouldn't be used manually outside dispose since then dispose still gets called
        /// and makes the reference void a second time</remarks>
        public void Dispose()
        {
            // Only drops the reference; nothing is written back, as the object was read-only.
            m_Obj = default(T);
        }
    }
}
