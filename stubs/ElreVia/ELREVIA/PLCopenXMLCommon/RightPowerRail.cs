// Stand-in of the host (IDE core) type RightPowerRail of the PLCopen XML exchange plug-in: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using PELTELOR.ElreVia.PLCopenXML;

namespace ELREVIA.PLCopenXMLCommon
{
    /// <summary>The right power rail of a ladder body (the XML element "rightPowerRail"), with the rungs that end in it.</summary>
    public class RightPowerRail : GraphicalObjectBase
    {
        public RightPowerRail(Position position, AddData addData, string stDocumentation, ulong nLocalId, decimal height, decimal width, string stGlobalId, ConnectionPointIn connectionPointIn)
            : base(position, addData, stDocumentation, nLocalId, height, width, stGlobalId)
        {
            ConnectionPointIns = new List<ConnectionPointIn>();
            if (connectionPointIn != null)
                ConnectionPointIns.Add(connectionPointIn);
        }

        public RightPowerRail(XmlElement element, IPLCopenXMLImportReporter reporter, bool bSfc)
            : base(element, reporter, bSfc)
        {
            ConnectionPointIns = PlcOpenXml.Children(element, "connectionPointIn").Select(e => new ConnectionPointIn(e, reporter)).ToList();
        }

        public List<ConnectionPointIn> ConnectionPointIns { get; }

        protected override string ElementName
        {
            get { return "rightPowerRail"; }
        }

        public override IEnumerable<Connection> GetInputConnections()
        {
            return ConnectionPointIns.SelectMany(c => c.GetInputConnections());
        }

        protected override void DumpContent(XmlWriter writer)
        {
            foreach (ConnectionPointIn connectionPointIn in ConnectionPointIns)
                connectionPointIn.Dump(writer);
        }

        public override T CreateImplementationPart<T>(IImplementationPartFactory<T> factory)
        {
            return factory.CreateImplementationPart(this);
        }
    }
}
