/*
 * Records the guids of objects to remove and later deletes them through the object manager of the
 * primary project. Callers construct it, register ids with AddDeletion, and then call Clean,
 * either directly or through the overload that filters by toplevel. The id list and both guids are
 * serialized and deep-duplicated with the object.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing.Design;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Objects;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Composer;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.ApplicationComposerAlarmGenerator
{
    [TypeGuid("{9DE9E73F-103D-4EF6-AD15-A36037B07B0D}")]
    [StorageVersion("3.5.4.0")]
    public class AlarmCleanup : GenericObject2, ICleanupAction2
    {
        [DefaultDuplication(DuplicationMethod.Deep)]
        [DefaultSerialization("gdApp")]
        [StorageVersion("3.5.4.0")]
        [StorageIgnorable]
        Guid m_gdApp;

        [DefaultDuplication(DuplicationMethod.Deep)]
        [DefaultSerialization("DeleteObjs")]
        [StorageVersion("3.5.4.0")]
        [StorageIgnorable]
        List<Guid> m_DeleteObjs;

        [DefaultDuplication(DuplicationMethod.Deep)]
        [DefaultSerialization("m_gdToplevel")]
        [StorageVersion("3.5.8.0")]
        [StorageIgnorable]
        Guid m_gdToplevel;

        /// <summary>
        /// Leaves the toplevel guid empty, so Clean(Guid) will run the cleanup for any toplevel
        /// passed in.
        /// </summary>
        public AlarmCleanup()
        {
            m_gdToplevel = Guid.Empty;
            m_gdApp = Guid.Empty;
            m_DeleteObjs = new List<Guid>();
        }

        public AlarmCleanup(int nProj, Guid gdToplevel, Guid gdApp)
        {
            // The stored guid comes from the instance that GH.GetNotDecoupledToplevelInst returns,
            // so it need not equal gdToplevel.
            IModuleInstance toplevel = GH.GetNotDecoupledToplevelInst(GH.Resolve<IModuleInstance>(nProj, gdToplevel));
            m_gdToplevel = toplevel.InstanceGuid;
            m_gdApp = gdApp;
            m_DeleteObjs = new List<Guid>();
        }

        public void AddDeletion(Guid gd)
        {
            // Duplicate ids are not filtered out.
            m_DeleteObjs.Add(gd);
        }

        public void Clean()
        {
            int proj = GH.PrimaryProject;
            // Ids are walked through Fun.Reversed. Only ids the object manager still reports as
            // existing are removed, and they are removed from GH.PrimaryProject, not from the
            // project given to the constructor.
            foreach (Guid gd in Fun.Reversed(m_DeleteObjs))
            {
                if (APEnvironment.ObjectMgr.ExistsObject(proj, gd))
                {
                    APEnvironment.ObjectMgr.RemoveObject(proj, gd);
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
