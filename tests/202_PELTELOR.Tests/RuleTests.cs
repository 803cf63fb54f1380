using System;
using System.Linq;
using System.Text;
using System.Xml;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.NWLObject.PLCopenXML;
using PELTELOR.ElreVia.PLCopenXML;
using Xunit;

namespace PELTELOR.ElreVia.NWLObject.Tests
{
    public class RuleTests
    {
        class Reporter : IPLCopenXMLExportReporter, IPLCopenXMLImportReporter
        {
            public readonly System.Collections.Generic.List<string> Errors = new System.Collections.Generic.List<string>();
            public void ReportError(int nProjectHandle, Guid objectGuid, string stMessage) => Errors.Add(stMessage);
            public void ReportError(string stMessage) => Errors.Add(stMessage);
            public void ReportWarning(string stMessage) { }
        }

        [Fact]
        public void AnIlNetworkIsTurnedIntoABoxNetwork()
        {
            var impl = Nwl.CreateImplementation(Nwl.IlFactory);
            var network = (INetworkWithIL)impl.NetworkList.Single();
            while (network.ILLineCount > 0)
                network.RemoveILLine(0);
            network.AppendILLine(Nwl.IlLine("LD", "a"));
            network.AppendILLine(Nwl.IlLine("AND", "b"));
            network.AppendILLine(Nwl.IlLine("ST", "x"));
            Nwl.Embed(impl);

            ((Network)network).ActivateFBD(Guid.Empty);

            Assert.False(network.ILActive);
            Assert.Contains("x:=(aANDb);", Nwl.Snippet(impl));
        }
    
        [Fact]
        public void AnIlNetworkWithACallOfAMethodWithoutReturnTypeIsTurnedIntoABoxNetwork()
        {
            var impl = Nwl.CreateImplementation(Nwl.IlFactory);
            var network = (INetworkWithIL)impl.NetworkList.Single();
            while (network.ILLineCount > 0)
                network.RemoveILLine(0);
            IILStatement call = Nwl.IlLine("CAL", "M1");
            call.Operand.Type = "";
            network.AppendILLine(call);
            network.AppendILLine(Nwl.IlLine("LD", "a"));
            network.AppendILLine(Nwl.IlLine("ST", "x"));
            Nwl.Embed(impl);

            ((Network)network).ActivateFBD(Guid.Empty);

            Assert.False(network.ILActive);
            Assert.Contains("M1();x:=a;", Nwl.Snippet(impl));
        }
    
        static XmlElement Export(INWLImplementationObject impl, Reporter reporter, out bool bWritten)
        {
            var exporter = Nwl.Create<IPLCopenXMLBodyExporter>("{99BCF1B2-0574-4221-ACD8-48CCE3E34107}");
            var text = new StringBuilder();
            using (XmlWriter writer = XmlWriter.Create(text, new XmlWriterSettings { OmitXmlDeclaration = true, ConformanceLevel = ConformanceLevel.Fragment }))
                bWritten = exporter.ExportBody(writer, 0, Guid.Empty, impl, reporter);
            var doc = new XmlDocument();
            if (text.Length > 0)
                doc.LoadXml(text.ToString());
            return doc.DocumentElement;
        }

        static INWLImplementationObject Import(string stBody, Reporter reporter)
        {
            var doc = new XmlDocument();
            doc.LoadXml(stBody);
            var importer = Nwl.Create<IPLCopenXMLBodyImporter>("{6551B71A-58E6-4E9F-8669-AB8D80CAB98A}");
            var owner = Nwl.CreateImplementation(Nwl.LdFactory);
            Nwl.Embed(owner);
            var imported = (INWLImplementationObject)importer.ImportBody(doc.DocumentElement, owner.OwnerObject, reporter);
            Nwl.Embed(imported);
            return imported;
        }

        [Fact]
        public void NegatedContactsAndSetCoilsKeepTheirModifiersThroughExportAndImport()
        {
            var impl = Nwl.CreateImplementation(Nwl.LdFactory);
            impl.RemoveNetwork(0);
            IBoxTreeOperand contact = Nwl.Leaf("a");
            contact.Operand.Type = "BOOL";
            ((IFlags2)contact.Flags).Negation2 = true;
            IBoxTreeAssign coil = Nwl.Assign(contact, "x");
            coil.Outputs.List[0].Type = "BOOL";
            ((IFlags2)coil.Outputs.List[0].Flags).Set2 = true;
            impl.AppendNetwork(Nwl.Network(coil));
            Nwl.Embed(impl);
            var reporter = new Reporter();

            XmlElement body = Export(impl, reporter, out bool bWritten);
            Assert.Equal("true", body.SelectSingleNode("//contact/@negated").Value);
            Assert.Equal("set", body.SelectSingleNode("//coil/@storage").Value);

            Assert.Contains("xS=NOT(a);", Nwl.Snippet(Import(body.OuterXml, reporter)));
            Assert.Empty(reporter.Errors);
        }

        [Fact]
        public void OnlyLdAndFbdViewsOfNetworkImplementationsAreExported()
        {
            var impl = Nwl.CreateImplementation(Nwl.IlFactory);
            Nwl.Embed(impl);
            var exporter = Nwl.Create<IPLCopenXMLBodyExporter>("{99BCF1B2-0574-4221-ACD8-48CCE3E34107}");

            Assert.True(exporter.CanExportBody(0, Guid.Empty, impl));
            Assert.False(exporter.CanExportBody(0, Guid.Empty, Nwl.Create<PELTELOR.ElreVia.ImplementationObject.IImplementationObject>("{3B83B776-FB25-43b8-99F2-3C507C9143FC}")));
            Assert.Null(Export(impl, new Reporter(), out bool bWritten));
            Assert.False(bWritten);
        }

        [Fact]
        public void AnImportReportsDuplicateLocalIdsAndUnknownElementsAndKeepsTheFirstElement()
        {
            var reporter = new Reporter();
            var imported = Import(
                "<LD>" +
                "<leftPowerRail localId=\"0\"><position x=\"0\" y=\"0\" /><connectionPointOut formalParameter=\"none\" /></leftPowerRail>" +
                "<contact localId=\"1\"><position x=\"0\" y=\"0\" /><connectionPointIn><connection refLocalId=\"0\" /></connectionPointIn><variable>a</variable></contact>" +
                "<contact localId=\"1\"><position x=\"0\" y=\"0\" /><connectionPointIn><connection refLocalId=\"0\" /></connectionPointIn><variable>b</variable></contact>" +
                "<coil localId=\"2\"><position x=\"0\" y=\"0\" /><connectionPointIn><connection refLocalId=\"1\" /></connectionPointIn><variable>x</variable></coil>" +
                "<lamp localId=\"3\" />" +
                "<rightPowerRail localId=\"2147483646\"><position x=\"0\" y=\"0\" /><connectionPointIn><connection refLocalId=\"2\" /></connectionPointIn></rightPowerRail>" +
                "</LD>", reporter);

            Assert.Equal(new[] { string.Format(Resources.ImportError_LocalIdNotUnique, 1), string.Format(Resources.LD_LD_Unknown__LD__element____0, "lamp") }, reporter.Errors);
            Assert.Contains("x:=a;", Nwl.Snippet(imported));
        }

        [Fact]
        public void TwoCommentsOutsideTheRungsOfAnLdBodyAreEachImportedIntoANetwork()
        {
            var reporter = new Reporter();
            var imported = Import(
                "<LD>" +
                "<leftPowerRail localId=\"0\"><position x=\"0\" y=\"0\" /><connectionPointOut formalParameter=\"none\" /></leftPowerRail>" +
                "<contact localId=\"1\"><position x=\"0\" y=\"0\" /><connectionPointIn><connection refLocalId=\"0\" /></connectionPointIn><variable>a</variable></contact>" +
                "<coil localId=\"2\"><position x=\"0\" y=\"0\" /><connectionPointIn><connection refLocalId=\"1\" /></connectionPointIn><variable>x</variable></coil>" +
                "<rightPowerRail localId=\"3\"><position x=\"0\" y=\"0\" /><connectionPointIn><connection refLocalId=\"2\" /></connectionPointIn></rightPowerRail>" +
                "<comment localId=\"5\"><position x=\"0\" y=\"0\" /><content><xhtml xmlns=\"http://www.w3.org/1999/xhtml\">first</xhtml></content></comment>" +
                "<comment localId=\"6\"><position x=\"0\" y=\"0\" /><content><xhtml xmlns=\"http://www.w3.org/1999/xhtml\">second</xhtml></content></comment>" +
                "</LD>", reporter);

            Assert.Equal(new[] { "first", "second" }, imported.NetworkList.Select(nw => nw.Comment).Where(c => !string.IsNullOrEmpty(c)));
            Assert.Contains("x:=a;", Nwl.Snippet(imported));
        }

        [Fact]
        public void TheDefaultLdContentOptionTakesOnlyItsThreeValues()
        {
            Nwl.StartHost();
            IOptionKey options = ComponentManager.Singleton.GetSystemInstance<IOptionStorage>().GetRootKey(OptionRoot.User).CreateSubKey("{E364D5B6-081C-495e-B183-7B798ACF5144}");
            try
            {
                options["DefaultLDContent"] = 2;
                IBoxTreeBox box = Assert.IsAssignableFrom<IBoxTreeBox>(Nwl.CreateImplementation(Nwl.LdFactory).NetworkList.Single().GetTree(0));
                Assert.Equal("???", box.BoxType);
                Assert.Equal(2, box.InputItemList.Length);

                options["DefaultLDContent"] = 3;
                Assert.Equal(0, Nwl.CreateImplementation(Nwl.LdFactory).NetworkList.Single().NetworkItemCount);
            }
            finally
            {
                options["DefaultLDContent"] = 0;
            }
        }

        [Fact]
        public void OutputsAreWrittenAsSetResetJumpAndReturn()
        {
            var impl = Nwl.CreateImplementation(Nwl.FbdFactory);
            impl.RemoveNetwork(0);
            IBoxTreeAssign assign = Nwl.Assign(Nwl.Leaf("a"), "s", "r", "lbl", "???");
            ((IFlags2)assign.Outputs.List[0].Flags).Set2 = true;
            ((IFlags2)assign.Outputs.List[1].Flags).Reset = true;
            assign.Outputs.List[2].Flags.Jump = true;
            assign.Outputs.List[3].Flags.Return = true;
            impl.AppendNetwork(Nwl.Network(assign));
            Nwl.Embed(impl);

            Assert.Contains("sS=a;rR=a;JMP(a)lbl;RETURN(a);", Nwl.Snippet(impl));
        }

        [Fact]
        public void AMissingOperandOrJumpTargetIsWrittenAsAnErrorAndKeepsTheNetworkFromIl()
        {
            var impl = Nwl.CreateImplementation(Nwl.FbdFactory);
            impl.RemoveNetwork(0);
            IBoxTreeAssign assign = Nwl.Assign(Nwl.Leaf("???"), "x", "???");
            assign.Outputs.List[1].Flags.Jump = true;
            var network = (INetworkWithIL)Nwl.Network(assign);
            impl.AppendNetwork(network);
            Nwl.Embed(impl);

            string st = ((PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelSnippetProvider)impl).GetImplementationSnippet();
            network.ActivateIL(Guid.Empty);

            Assert.Contains("{ error '" + Resources.NWLErrInvalidIdentifier + "' }", st);
            Assert.Contains("{ error '" + Resources.NWLErrJumpTargetNotSpecified + "' }", st);
            Assert.DoesNotContain("JMP", st);
            Assert.False(network.ILActive);
        }

        [Fact]
        public void EmbeddingGivesEveryItemItsOwnId()
        {
            var impl = Nwl.CreateImplementation(Nwl.FbdFactory);
            impl.AppendNetwork(Nwl.Network(Nwl.Assign(Nwl.Box("OR", Nwl.Leaf("a"), Nwl.Leaf("b")), "x")));

            Nwl.Embed(impl);

            var ids = new System.Collections.Generic.List<long>();
            var finder = new NWLItemVisitor(new IdCollector(ids));
            ((INWLImplementationObject2)impl).Accept(finder);
            Assert.All(ids, id => Assert.True(id >= 0));
            Assert.Equal(ids.Count, ids.Distinct().Count());
        }

        [Fact]
        public void TheCheckerFindsADuplicateIdInTheInputsOfAMux()
        {
            Nwl.StartHost();
            IBoxTreeOperand a = Nwl.Leaf("a");
            IBoxTreeOperand b = Nwl.Leaf("b");
            a.Id = 2;
            b.Id = 2;
            IBoxTreeMux mux = Nwl.Create<IBoxTreeMux>("{B8388F1E-AD41-4a8e-B259-44C35321E2E5}");
            mux.SetInputTree(0, Nwl.Box("ADD", a, b));
            var checker = new GeneralNWLChecker();
            checker.Initialize(CheckingOptions.IgnoreFreeIDs);

            Assert.False(checker.Check(mux));
        }

        class IdCollector : AbstractItemProcessor
        {
            readonly System.Collections.Generic.List<long> _ids;
            public IdCollector(System.Collections.Generic.List<long> ids) { _ids = ids; }
            public override void Process(INWLItem inwlItem) { _ids.Add(inwlItem.Id); }
        }

        [Fact]
        public void FormatCheckWarningsAreStoredUnderTheirCategoryUntilTheStateIsReset()
        {
            Nwl.StartHost();
            var storage = ComponentManager.Singleton.GetSystemInstance<PELTELOR.ElreVia.Core.Messages.IMessageStorage>();
            NWLSystemInterface.ResetState();
            IAdapterFormatCheck check = new AdapterFormatCheck();
            check.Initialize(7, Guid.Empty);

            check.ReportFormatCheckWarning(42, "negation moved", 42, -1, -1, GuessAction.TransferRight, "hint");

            var message = Assert.Single(storage.GetMessages(NWLSystemInterface.s_formatCheckMessageCategory));
            Assert.Equal("negation moved", message.Text);
            NWLSystemInterface.ResetState();
            Assert.Empty(storage.GetMessages(NWLSystemInterface.s_formatCheckMessageCategory));
        }
    }
}
