// Stand-in of the host (IDE core) type ICustomizedEmbeddedDiffViewerFactorySelector: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.ProjectCompare
{
    /// <summary>A plug-in that reorders, adds or drops the diff viewer factories (by type guid) offered for an object type; the first one left is used.</summary>
    public interface ICustomizedEmbeddedDiffViewerFactorySelector
    {
        void EditEmbeddedDiffViewerFactoryList(List<Guid> factoryGuids, Type objectType, Type[] embeddedObjectTypes);
    }
}
