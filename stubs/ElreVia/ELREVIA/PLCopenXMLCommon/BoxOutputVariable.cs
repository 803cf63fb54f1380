// Stand-in of the host (IDE core) type BoxOutputVariable of the PLCopen XML exchange plug-in: a plain replacement so the parts compile and run; not the real host.
using System.Xml;

namespace ELREVIA.PLCopenXMLCommon
{
    /// <summary>An output of a block, with its output connection point.</summary>
    public class BoxOutputVariable : AbstractBoxVariable
    {
        public BoxOutputVariable(string stDocumentation, string stFormalParameter, bool bNegated, EdgeModifier edge, StorageModifier storage, bool bHidden, ConnectionPointOut connectionPointOut)
            : base(stDocumentation, stFormalParameter, bNegated, edge, storage, bHidden)
        {
            ConnectionPointOut = connectionPointOut;
        }

        internal BoxOutputVariable(XmlElement element)
            : base(element)
        {
            ConnectionPointOut = ConnectionPointOut.Read(element);
        }

        public ConnectionPointOut ConnectionPointOut { get; }

        protected override void DumpConnectionPoint(XmlWriter writer)
        {
            (ConnectionPointOut ?? new ConnectionPointOut(null, null, null, null, null, false)).Dump(writer);
        }
    }
}
