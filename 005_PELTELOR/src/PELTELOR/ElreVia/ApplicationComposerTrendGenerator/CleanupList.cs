/*
 * Collects cleanup actions and later runs all of them in the reverse of the order they were added.
 * When a toplevel GUID is given, each action that also implements ICleanupAction2 receives that
 * GUID and can decide for itself whether to act. Actions that only implement ICleanupAction are
 * always run through their plain Clean().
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
    [TypeGuid("{B4B2A104-5567-4C7C-966E-D8DE4109BC29}")]
    [StorageVersion("3.5.11.0")]
    public class CleanupList : GenericObject2, ICleanupAction2
    {
        [StorageIgnorable]
        [DefaultDuplication(DuplicationMethod.Deep)]
        [DefaultSerialization("Cleanups")]
        [StorageVersion("3.5.11.0")]
        private List<ICleanupAction> m_Cleanups;

        public CleanupList() : base()
        {
            m_Cleanups = new List<ICleanupAction>();
        }

        public void Add(ICleanupAction cleanup)
        {
            m_Cleanups.Add(cleanup);
        }

        public void Clean()
        {
            CleanInternal(null);
        }

        public void Clean(Guid gdToplevel)
        {
            CleanInternal(gdToplevel);
        }

        /// <summary>
        /// Reversed order undoes the newest action first. When gdToplevel is null, even
        /// ICleanupAction2 actions get the plain Clean(), so Clean() without arguments cleans
        /// everything. For example, a TrendCleanup receiving Clean(guid) deletes nothing unless
        /// that GUID matches its stored toplevel.
        /// </summary>
        public void CleanInternal(Guid? gdToplevel)
        {
            foreach (ICleanupAction it in Fun.Reversed(m_Cleanups))
            {
                var it2 = it as ICleanupAction2;
                if (it2 != null && gdToplevel.HasValue)
                {
                    it2.Clean(gdToplevel.Value);
                }
                else
                {
                    it.Clean();
                }
            }
        }
    }
}
