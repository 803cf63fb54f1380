using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Composer;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ApplicationComposerDeviceDiagnosis
{
    /// <summary>A cleanup object, which collects guids of objects, which are no longer needed</summary>
    [TypeGuid("{64388222-B3D8-4B59-9A82-14E10286B7E1}")]
    [StorageVersion("3.5.3.0")]
    public class CleanupRemoves : GenericObject2, ICleanupAction2
    {
        [DefaultSerialization("Guids")]
        [StorageVersion("3.5.3.0")]
        [StorageIgnorable]
        [DefaultDuplication(DuplicationMethod.Reference)]
        private List<Guid> m_Guids;

        [DefaultSerialization("m_gdToplevel")]
        [StorageVersion("3.5.8.0")]
        [DefaultDuplication(DuplicationMethod.Reference)]
        [StorageIgnorable]
        private Guid m_gdToplevel;

        /// <summary>Default constructor, used only during project read</summary>
        public CleanupRemoves()
        {
            // An empty toplevel makes Clean(Guid) match every toplevel, so objects read without
            // this field are cleaned for all of them.
            m_gdToplevel = Guid.Empty;
            m_Guids = new List<Guid>();
        }

        /// <summary>Instantiate a new cleanup action for a toplevel device</summary>
        /// <param name="nProj">project handle</param>
        /// <param name="gdToplevel">guid of the toplevel instance this cleanup action belongs to</param>
        /// <remarks>It's important that the action only touches nodes that are inside the toplevel! Otherwise
        /// we might delete still needed objects</remarks>
        public CleanupRemoves(int nProj, Guid gdToplevel, IEnumerable<Guid> guids)
        {
            // The stored guid is the outermost parent instance; throws if gdToplevel does not
            // resolve to a module instance.
            IModuleInstance toplevelInst = GH.GetNotDecoupledToplevelInst(GH.Resolve<IModuleInstance>(nProj, gdToplevel));
            m_gdToplevel = toplevelInst.InstanceGuid;
            m_Guids = new List<Guid>(guids);
        }

        /// <summary>Add an object to the list of objects which will be removed on cleanup</summary>
        /// <param name="gd">guid of the object to remove</param>
        public void Add(Guid gd)
        {
            // Duplicates are allowed; Clean skips guids already removed via the ExistsObject
            // check.
            m_Guids.Add(gd);
        }

        /// <summary>Remove all marked objects at project save</summary>
        public void Clean()
        {
            // Removal always targets the primary project, not the project handle passed at
            // construction.
            int nPrimProj = GH.PrimaryProjectHandle;
            if (nPrimProj > -1)
            {
                // Removes in reverse order of addition, so objects added later (e.g. children
                // added after their parents) go first.
                foreach (Guid gd in Fun.Reversed<Guid>(m_Guids))
                {
                    if (APEnvironment.ObjectMgr.ExistsObject(nPrimProj, gd))
                    {
                        GH.RemoveObject(nPrimProj, gd);
                    }
                }
            }
        }

        /// <summary>Remove objects at project save taking into account there different toplevels</summary>
        /// <param name="gdToplevel">guid of the toplevel</param>
        public void Clean(Guid gdToplevel)
        {
            // Runs only for the matching toplevel, or for every toplevel when none was recorded.
            if (gdToplevel == m_gdToplevel || m_gdToplevel == Guid.Empty)
            {
                Clean();
            }
        }
    }
}
