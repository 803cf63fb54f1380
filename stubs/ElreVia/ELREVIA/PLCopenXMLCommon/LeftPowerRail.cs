// Stand-in of the host (IDE core) type LeftPowerRail of the PLCopen XML exchange plug-in: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using PELTELOR.ElreVia.PLCopenXML;

namespace ELREVIA.PLCopenXMLCommon
{
    /// <summary>The left power rail of a ladder body (the XML element "leftPowerRail").</summary>
    public class LeftPowerRail : GraphicalObjectBase
    {
        public LeftPowerRail(Position position, AddData addData, string stDocumentation, ulong nLocalId, decimal height, decimal width, string stGlobalId, ulong nExecutionOrderId, IList<ConnectionPointOut> moreConnectionPointOuts, ConnectionPointOut connectionPointOut)
            : base(position, addData, stDocumentation, nLocalId, height, width, stGlobalId)
        {
            ExecutionOrderId = nExecutionOrderId;
            ConnectionPointOuts = new List<ConnectionPointOut>();
            if (connectionPointOut != null)
                ConnectionPointOuts.Add(connectionPointOut);
            if (moreConnectionPointOuts != null)
                ConnectionPointOuts.AddRange(moreConnectionPointOuts);
        }

        public LeftPowerRail(XmlElement element, IPLCopenXMLImportReporter reporter, bool bSfc)
            : base(element, reporter, bSfc)
        {
            ConnectionPointOuts = PlcOpenXml.Children(element, "connectionPointOut").Select(e => new ConnectionPointOut(e)).ToList();
        }

        public List<ConnectionPointOut> ConnectionPointOuts { get; }

        protected override string ElementName
        {
            get { return "leftPowerRail"; }
        }

        protected override void DumpContent(XmlWriter writer)
        {
            foreach (ConnectionPointOut connectionPointOut in ConnectionPointOuts)
                connectionPointOut.Dump(writer);
        }

        public override T CreateImplementationPart<T>(IImplementationPartFactory<T> factory)
        {
            return factory.CreateImplementationPart(this);
        }
    }
}
