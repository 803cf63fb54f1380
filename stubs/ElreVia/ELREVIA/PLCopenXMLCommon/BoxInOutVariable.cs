// Stand-in of the host (IDE core) type BoxInOutVariable of the PLCopen XML exchange plug-in: a plain replacement so the parts compile and run; not the real host.
using System.Xml;
using PELTELOR.ElreVia.PLCopenXML;

namespace ELREVIA.PLCopenXMLCommon
{
    /// <summary>An in-out parameter of a block: an input connection point and an output connection point.</summary>
    public class BoxInOutVariable : AbstractBoxVariable
    {
        public BoxInOutVariable(string stDocumentation, string stFormalParameter, bool bNegated, EdgeModifier edge, StorageModifier storage, bool bHidden,
                                ConnectionPointIn connectionPointIn, ConnectionPointOut connectionPointOut)
            : base(stDocumentation, stFormalParameter, bNegated, edge, storage, bHidden)
        {
            ConnectionPointIn = connectionPointIn;
            ConnectionPointOut = connectionPointOut;
        }

        internal BoxInOutVariable(XmlElement element, IPLCopenXMLImportReporter reporter)
            : base(element)
        {
            ConnectionPointIn = ConnectionPointIn.Read(element, reporter);
            ConnectionPointOut = ConnectionPointOut.Read(element);
        }

        public ConnectionPointIn ConnectionPointIn { get; }

        public ConnectionPointOut ConnectionPointOut { get; }

        protected override void DumpConnectionPoint(XmlWriter writer)
        {
            if (ConnectionPointIn != null)
                ConnectionPointIn.Dump(writer);
            if (ConnectionPointOut != null)
                ConnectionPointOut.Dump(writer);
        }
    }
}
