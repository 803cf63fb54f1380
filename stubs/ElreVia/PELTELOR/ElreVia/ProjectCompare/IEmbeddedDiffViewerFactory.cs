// Stand-in of the host (IDE core) type IEmbeddedDiffViewerFactory: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.ProjectCompare
{
    /// <summary>A plug-in that makes diff viewers for the object types it accepts.</summary>
    public interface IEmbeddedDiffViewerFactory
    {
        bool AcceptsObjectType(Type objectType, Type[] embeddedObjectTypes);

        IEmbeddedDiffViewer Create(int nLeftProjectHandle, Guid leftObjectGuid, int nRightProjectHandle, Guid rightObjectGuid, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties, string stLeftLabel, string stRightLabel);
    }
}
