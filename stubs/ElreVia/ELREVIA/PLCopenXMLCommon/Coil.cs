// Stand-in of the host (IDE core) type Coil of the PLCopen XML exchange plug-in: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using PELTELOR.ElreVia.PLCopenXML;

namespace ELREVIA.PLCopenXMLCommon
{
    /// <summary>A coil of a rung (the XML element "coil"): writes its variable.</summary>
    public class Coil : GraphicalObjectBase
    {
        public Coil(Position position, AddData addData, string stDocumentation, ulong nLocalId, decimal height, decimal width, string stGlobalId, ConnectionPointIn connectionPointIn, ConnectionPointOut connectionPointOut, string stVariable, StorageModifier storage, bool bNegated)
            : base(position, addData, stDocumentation, nLocalId, height, width, stGlobalId)
        {
            ConnectionPointIn = connectionPointIn;
            ConnectionPointOut = connectionPointOut;
            Variable = stVariable;
            Storage = storage;
            Negated = bNegated;
        }

        public Coil(XmlElement element, IPLCopenXMLImportReporter reporter, bool bSfc)
            : base(element, reporter, bSfc)
        {
            ConnectionPointIn = ConnectionPointIn.Read(element, reporter);
            ConnectionPointOut = ConnectionPointOut.Read(element);
            Variable = PlcOpenXml.Text(PlcOpenXml.Child(element, "variable"));
            Negated = PlcOpenXml.Bool(element, "negated");
            Storage = PlcOpenXml.Storage(element);
        }

        public ConnectionPointIn ConnectionPointIn { get; }

        public ConnectionPointOut ConnectionPointOut { get; }

        public string Variable { get; }

        public bool Negated { get; }

        public StorageModifier Storage { get; }

        /// <summary>True when its additional data marks it as an intermediate element of a rung (an entry "ldintermediate" with "true").</summary>
        public bool Intermediate
        {
            get { return AddDataFlag("ldintermediate"); }
        }

        protected override string ElementName
        {
            get { return "coil"; }
        }

        public override IEnumerable<Connection> GetInputConnections()
        {
            return ConnectionPointIn == null ? Enumerable.Empty<Connection>() : ConnectionPointIn.GetInputConnections();
        }

        protected override void DumpAttributes(XmlWriter writer)
        {
            PlcOpenXml.WriteModifiers(writer, Negated, EdgeModifier.None, Storage);
        }

        protected override void DumpContent(XmlWriter writer)
        {
            if (ConnectionPointIn != null)
                ConnectionPointIn.Dump(writer);
            if (ConnectionPointOut != null)
                ConnectionPointOut.Dump(writer);
            writer.WriteElementString("variable", Variable ?? string.Empty);
        }

        public override T CreateImplementationPart<T>(IImplementationPartFactory<T> factory)
        {
            return factory.CreateImplementationPart(this);
        }
    }
}
