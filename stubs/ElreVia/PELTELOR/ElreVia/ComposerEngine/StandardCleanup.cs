// Stand-in of the host's application composer (an IDE core plug-in, not in the repository), type StandardCleanup: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Composer;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ComposerEngine
{
    /// <summary>Removes what the standard generator generated (the objects, last first) from the primary project.</summary>
    [TypeGuid("{3C8E1A57-B94F-4D26-8E73-A05D6F2C9B81}")]
    public class StandardCleanup : GenericObject2, ICleanupAction2
    {
        [DefaultSerialization("Objects")]
        public List<Guid> Objects { get; set; } = new List<Guid>();

        public void Clean()
        {
            IProject primary = SystemInstances.Engine.Projects.PrimaryProject;
            if (primary == null)
                return;
            for (int i = Objects.Count - 1; i >= 0; i--)
                if (SystemInstances.ObjectMgr.ExistsObject(primary.Handle, Objects[i]))
                    SystemInstances.ObjectMgr.RemoveObject(primary.Handle, Objects[i]);
        }

        public void Clean(Guid gdToplevel)
        {
            Clean();
        }
    }
}
