using System;
using System.Linq;
using System.Xml;
using ELREVIA.PLCopenXMLCommon;
using PELTELOR.ElreVia.NWLObject;
using PELTELOR.ElreVia.NWLObject.PLCopenXML;
using PELTELOR.ElreVia.NWLObject.Tests;
using PELTELOR.ElreVia.PLCopenXML;
using Xunit;

namespace PELTELOR.ElreVia.PLCopenXML.Ladder.Tests
{
    /// <summary>Part 123: the PLCopen XML ladder visitors (a piece of the network object plug-in).</summary>
    public class LadderVisitorTests
    {
        class Reporter : IPLCopenXMLExportReporter, IPLCopenXMLImportReporter
        {
            public readonly System.Collections.Generic.List<string> Errors = new System.Collections.Generic.List<string>();
            public void ReportError(int nProjectHandle, Guid objectGuid, string stMessage) => Errors.Add(stMessage);
            public void ReportError(string stMessage) => Errors.Add(stMessage);
            public void ReportWarning(string stMessage) { }
        }

        const string Rung =
            "<LD>" +
            "<leftPowerRail localId=\"0\"><position x=\"0\" y=\"0\" /><connectionPointOut formalParameter=\"none\" /></leftPowerRail>" +
            "<contact localId=\"1\"><position x=\"0\" y=\"0\" /><connectionPointIn><connection refLocalId=\"0\" /></connectionPointIn><connectionPointOut /><variable>a</variable></contact>" +
            "<coil localId=\"2\"><position x=\"0\" y=\"0\" /><connectionPointIn><connection refLocalId=\"1\" /></connectionPointIn><connectionPointOut /><variable>x</variable></coil>" +
            "<rightPowerRail localId=\"2147483646\"><position x=\"0\" y=\"0\" /><connectionPointIn><connection refLocalId=\"2\" /></connectionPointIn></rightPowerRail>" +
            "</LD>";

        static LD Read(string stBody, Reporter reporter, PELTELOR.ElreVia.Core.Objects.IObject owner)
        {
            var doc = new XmlDocument();
            doc.LoadXml(stBody);
            return new LD(doc.DocumentElement, owner, reporter);
        }

        [Fact]
        public void TheLadderVisitorsExportAContactAndCoilRungAndImportItBack()
        {
            var source = Nwl.CreateImplementation(Nwl.LdFactory);
            source.RemoveNetwork(0);
            IBoxTreeOperand contact = Nwl.Leaf("a");
            contact.Operand.Type = "BOOL";
            IBoxTreeAssign coil = Nwl.Assign(contact, "x");
            coil.Outputs.List[0].Type = "BOOL";
            source.AppendNetwork(Nwl.Network(coil));
            Nwl.Embed(source);
            var reporter = new Reporter();

            LD exported = Read("<LD />", reporter, source.OwnerObject);
            exported._implObj = source;
            var export = new Export.ExportVisitor(exported, reporter);
            export.Initialize();
            coil.Visit(export);

            Contact writtenContact = exported.Objects.OfType<Contact>().Single();
            Coil writtenCoil = exported.Objects.OfType<Coil>().Single();
            Assert.Equal("a", writtenContact.Variable);
            Assert.Equal("x", writtenCoil.Variable);
            Assert.Equal(writtenContact.LocalId, writtenCoil.GetInputConnections().Single().RefLocalId);

            var target = Nwl.CreateImplementation(Nwl.LdFactory);
            target.RemoveNetwork(0);
            Nwl.Embed(target);
            LD read = Read(Rung, reporter, target.OwnerObject);
            var import = new ImportVisitor(target, read, read.Objects);
            import.PrepareSubTreeGobs();
            GOBHelper.CreateNetwork(read, read.UniqueIdGenerator.GetNextLocalId(), import, read.Objects.OfType<LeftPowerRail>().Single(), false);

            Assert.Empty(reporter.Errors);
            Assert.Contains("x:=a;", Nwl.Snippet(target));
        }
    }
}
