// Stand-in of the host (IDE core) type CrossReferenceNode: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LanguageModelUtilities;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>A cross-reference node: the place of its access.</summary>
    internal class CrossReferenceNode : ICrossReferenceNode
    {
        public CrossReferenceNode(IAccessInfo2 accessInfo)
        {
            AccessInfo = accessInfo;
        }

        public long Position
        {
            get { return ((IAccessInfo2)AccessInfo).SourcePosition.Position; }
        }

        public short PositionOffset
        {
            get { return ((IAccessInfo2)AccessInfo).SourcePosition.PositionOffset; }
        }

        public short Length
        {
            get { return ((IAccessInfo2)AccessInfo).SourcePosition.Length; }
        }

        public IAccessInfo AccessInfo { get; }

        public int ProjectHandle
        {
            get { return ((IAccessInfo2)AccessInfo).SourcePosition.ProjectHandle; }
        }

        public System.Guid ObjectGuid
        {
            get { return ((IAccessInfo2)AccessInfo).SourcePosition.ObjectGuid; }
        }
    }
}
