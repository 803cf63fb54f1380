// Stand-in of the host (IDE core) type ISVFoldersProperty: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>The property that holds the folders of an object in the structured views. (Members are added as parts need them.)</summary>
    public interface ISVFoldersProperty : IObjectProperty
    {
        /// <summary>The object the folder hangs below in the structured view of the guid (Guid.Empty: at the top).</summary>
        Guid GetParentObject(Guid structuredViewGuid);
    }
}
