// Stand-in of the host (IDE core) type ActionBlock of the PLCopen XML exchange plug-in: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using PELTELOR.ElreVia.PLCopenXML;

namespace ELREVIA.PLCopenXMLCommon
{
    /// <summary>An action block of an SFC step (the XML element "actionBlock").</summary>
    public class ActionBlock : GraphicalObjectBase
    {
        public ActionBlock(XmlElement element, IPLCopenXMLImportReporter reporter, bool bSfc)
            : base(element, reporter, bSfc)
        {
            ConnectionPointIn = ConnectionPointIn.Read(element, reporter);
        }

        public ConnectionPointIn ConnectionPointIn { get; }

        protected override string ElementName
        {
            get { return "actionBlock"; }
        }

        public override IEnumerable<Connection> GetInputConnections()
        {
            return ConnectionPointIn == null ? Enumerable.Empty<Connection>() : ConnectionPointIn.GetInputConnections();
        }

        protected override void DumpContent(XmlWriter writer)
        {
            if (ConnectionPointIn != null)
                ConnectionPointIn.Dump(writer);
        }

        public override T CreateImplementationPart<T>(IImplementationPartFactory<T> factory)
        {
            return factory.CreateImplementationPart(this);
        }
    }
}
