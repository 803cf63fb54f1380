// Stand-in of the host's application composer (an IDE core plug-in, not in the repository), type ModuleReferenceObject: a plain replacement so the parts compile and run; not the real host.
using System;
using PELTELOR.ElreVia.Composer;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ComposerEngine
{
    /// <summary>
    /// A reference in a slot to a module instance that lies elsewhere (decoupled: a toplevel instance of its own). It is
    /// itself the slot's connection to that instance.
    /// </summary>
    [TypeGuid("{6E9A3D52-1C84-4F7B-B2E6-0A5D9C3F7E18}")]
    public class ModuleReferenceObject : GenericObject2, IModuleReferenceObject
    {
        public IMetaObject MetaObject { get; set; }

        /// <summary>The instance referred to (in the same project).</summary>
        [DefaultSerialization("Target")]
        public Guid TargetGuid { get; set; }

        [DefaultSerialization("Decoupled")]
        public bool Decoupled { get; set; }

        /// <summary>The path of the instance referred to when the reference was made ('/'-separated instance names).</summary>
        [DefaultSerialization("TargetPath")]
        public string StoredTargetPath { get; set; }

        /// <summary>The instance referred to; null when it is gone.</summary>
        public IModuleInstance Target
        {
            get
            {
                if (MetaObject == null || TargetGuid == Guid.Empty || !SystemInstances.ObjectMgr.ExistsObject(MetaObject.ProjectHandle, TargetGuid))
                    return null;
                return SystemInstances.ObjectMgr.GetObjectToRead(MetaObject.ProjectHandle, TargetGuid).Object as IModuleInstance;
            }
        }

        public ESlotOwnership Ownership
        {
            get { return Decoupled ? ESlotOwnership.Decouple : ESlotOwnership.Reference; }
        }

        /// <summary>The path of the instance referred to: as it is now, or as stored when the instance is gone.</summary>
        public string TargetPath
        {
            get
            {
                IModuleInstance target = Target;
                return target == null ? StoredTargetPath ?? string.Empty : new ComposerModuleHelpers().GetInstancePath(target);
            }
        }
    }
}
