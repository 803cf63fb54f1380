// Stand-in of the host (IDE core) type SVFoldersProperty: a plain replacement so the parts compile and run; not the real host.
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>
    /// The host's structured-view folders property of a folder: the object the folder was added below. The stand-in
    /// has one structured view per project, so the parent is the same in every view. A structured view adds it to
    /// each folder it takes (see StructuredViews and SVNodes).
    /// </summary>
    [TypeGuid("{829a18f2-c514-4f6e-9634-1df173429203}")]
    public class SVFoldersProperty : GenericObject2, ISVFoldersProperty
    {
        [DefaultSerialization("ParentObject")]
        Guid _parentObjectGuid;

        public SVFoldersProperty()
        {
        }

        public SVFoldersProperty(Guid parentObjectGuid)
        {
            _parentObjectGuid = parentObjectGuid;
        }

        public Guid GetParentObject(Guid structuredViewGuid)
        {
            return _parentObjectGuid;
        }
    }
}
