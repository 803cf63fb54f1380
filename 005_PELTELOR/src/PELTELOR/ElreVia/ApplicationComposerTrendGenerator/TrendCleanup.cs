/*
 * Records the GUIDs of objects created while generating trends and, on cleanup, deletes them from
 * the primary project, newest first. Any object that no longer exists is skipped. Each instance is
 * bound to a toplevel instance GUID, and Clean(Guid) acts only for that toplevel or, when none is
 * stored, for any toplevel.
 */
using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.Composer;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.ApplicationComposerTrendGenerator
{
    [TypeGuid("{22561389-8540-4A52-B9BD-27F575AF6435}")]
    [StorageVersion("3.5.11.0")]
    public class TrendCleanup : GenericObject2, ICleanupAction2
    {
        [StorageIgnorable]
        [DefaultDuplication(DuplicationMethod.Deep)]
        [DefaultSerialization("gdApp")]
        [StorageVersion("3.5.11.0")]
        private Guid m_gdApp;

        /// <summary>
        /// Kept in creation order; Clean walks this list backwards.
        /// </summary>
        [StorageIgnorable]
        [DefaultDuplication(DuplicationMethod.Deep)]
        [DefaultSerialization("DeleteObjs")]
        [StorageVersion("3.5.11.0")]
        private List<Guid> m_DeleteObjs;

        [StorageIgnorable]
        [DefaultDuplication(DuplicationMethod.Deep)]
        [DefaultSerialization("m_gdToplevel")]
        [StorageVersion("3.5.11.0")]
        private Guid m_gdToplevel;

        /// <summary>
        /// With an empty toplevel GUID, Clean(Guid) deletes regardless of which toplevel is passed.
        /// </summary>
        public TrendCleanup() : base()
        {
            m_gdToplevel = Guid.Empty;
            m_gdApp = Guid.Empty;
            m_DeleteObjs = new List<Guid>();
        }

        /// <summary>
        /// Stores the GUID of the not-decoupled toplevel resolved from gdToplevel in project nProj,
        /// which may differ from the GUID that was passed in.
        /// </summary>
        public TrendCleanup(int nProj, Guid gdApp, Guid gdToplevel)
        {
            var toplevel = GH.GetNotDecoupledToplevelInst(GH.Resolve<IModuleInstance>(nProj, gdToplevel));
            m_gdToplevel = toplevel.InstanceGuid;
            m_gdApp = gdApp;
            m_DeleteObjs = new List<Guid>();
        }

        public void AddObject(Guid gdObj)
        {
            m_DeleteObjs.Add(gdObj);
        }

        /// <summary>
        /// Deletes in the primary project, not the project handle given to the constructor. Going
        /// in reverse removes later objects first. For example, TrendCreator adds the folder before
        /// the manager and the recordings, so the recordings are removed before the folder. The
        /// ExistsObject check avoids removing an object that is already gone.
        /// </summary>
        public void Clean()
        {
            int nPrimaryProj = GH.PrimaryProjectHandle;
            foreach (var gdObj in Fun.Reversed(m_DeleteObjs))
            {
                if (APEnvironment.ObjectMgr.ExistsObject(nPrimaryProj, gdObj))
                {
                    APEnvironment.ObjectMgr.RemoveObject(nPrimaryProj, gdObj);
                }
            }
        }

        public void Clean(Guid gdToplevel)
        {
            if (gdToplevel == m_gdToplevel || m_gdToplevel == Guid.Empty)
                Clean();
        }
    }
}
