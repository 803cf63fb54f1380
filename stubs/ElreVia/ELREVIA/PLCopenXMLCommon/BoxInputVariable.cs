// Stand-in of the host (IDE core) type BoxInputVariable of the PLCopen XML exchange plug-in: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;
using System.Xml;
using PELTELOR.ElreVia.PLCopenXML;

namespace ELREVIA.PLCopenXMLCommon
{
    /// <summary>An input of a block, with its input connection point.</summary>
    public class BoxInputVariable : AbstractBoxVariable
    {
        public BoxInputVariable(string stDocumentation, string stFormalParameter, bool bNegated, EdgeModifier edge, StorageModifier storage, bool bHidden, ConnectionPointIn connectionPointIn)
            : base(stDocumentation, stFormalParameter, bNegated, edge, storage, bHidden)
        {
            ConnectionPointIn = connectionPointIn;
        }

        internal BoxInputVariable(XmlElement element, IPLCopenXMLImportReporter reporter)
            : base(element)
        {
            ConnectionPointIn = ConnectionPointIn.Read(element, reporter);
        }

        public ConnectionPointIn ConnectionPointIn { get; }

        public IEnumerable<Connection> GetInputConnections()
        {
            return ConnectionPointIn == null ? new Connection[0] : ConnectionPointIn.GetInputConnections();
        }

        protected override void DumpConnectionPoint(XmlWriter writer)
        {
            (ConnectionPointIn ?? new ConnectionPointIn(null, null, null, null)).Dump(writer);
        }
    }
}
