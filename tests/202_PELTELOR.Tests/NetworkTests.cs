using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.ImplementationObject;
using PELTELOR.ElreVia.PLCopenXML;
using PELTELOR.ElreVia.POUObject;
using Xunit;

// The host stand-in is one per process: its component model is started once, so the tests run one after the other.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PELTELOR.ElreVia.NWLObject.Tests
{
    /// <summary>Builds networks from the plug-in's own classes, created by the component model by their type guids.</summary>
    internal static class Nwl
    {
        public const string LdFactory = "{29148BEB-8DD2-4bb8-8B77-AB9FE196C1BA}";
        public const string FbdFactory = "{C2E2244B-C806-41b4-8AD3-7A0E25CE1393}";
        public const string IlFactory = "{7CED0289-1A1E-4049-AFC8-6B798C73F499}";

        public static void StartHost()
        {
            ComponentManager.Singleton.CreateSystemInstances(null);
        }

        public static T Create<T>(string stGuid)
        {
            return (T)ComponentManager.Singleton.CreateInstance(new Guid(stGuid));
        }

        public static INWLImplementationObject CreateImplementation(string stFactoryGuid)
        {
            StartHost();
            return (INWLImplementationObject)Create<IImplementationObjectFactory>(stFactoryGuid).Create();
        }

        /// <summary>Puts the implementation into a host POU of a new project, as the host does (its items get their ids then).</summary>
        public static IProject Embed(INWLImplementationObject impl)
        {
            IPOUObject pou = Create<IPOUObject>("{6F9DAC99-8DE1-4efc-8465-68AC443B7D08}");
            pou.Implementation = impl;
            IProject project = ComponentManager.Singleton.GetSystemInstance<IEngine>().Projects.CreateProject("nwl" + Guid.NewGuid().ToString("N") + ".project", true);
            ComponentManager.Singleton.GetSystemInstance<IObjectManager>().AddObject(project.Handle, Guid.Empty, Guid.Empty, pou, "PLC_PRG", -1);
            return project;
        }

        public static IOperand Operand(string stExpr)
        {
            IOperand operand = Create<IOperand>("{C9B2F165-48A2-4a45-8326-3952D8A3D708}");
            operand.OperandExpr = stExpr;
            return operand;
        }

        public static IBoxTreeOperand Leaf(string stExpr)
        {
            IBoxTreeOperand leaf = Create<IBoxTreeOperand>("{9DE7F100-1B87-424c-A62E-45B0CFC85ED2}");
            leaf.Operand.OperandExpr = stExpr;
            return leaf;
        }

        public static IBoxTreeBox Box(string stType, params IBoxTree[] inputs)
        {
            IBoxTreeBox box = Create<IBoxTreeBox>("{ACFC6F68-8E3A-4af5-BF81-3DD512095A46}");
            box.BoxType = stType;
            foreach (IBoxTree input in inputs)
                box.AppendInputItem(input);
            return box;
        }

        public static IBoxTreeAssign Assign(IBoxTree value, params string[] outputs)
        {
            IBoxTreeAssign assign = Create<IBoxTreeAssign>("{9873C309-1F09-4ebf-9078-42D8057EF11B}");
            assign.SetInputTree(0, value);
            foreach (string output in outputs)
                assign.Outputs.AppendOutputItem(Operand(output));
            return assign;
        }

        public static INetwork Network(params IBoxTree[] trees)
        {
            INetwork network = Create<INetwork>("{D9A99D73-B633-47db-B876-A752ACB25871}");
            foreach (IBoxTree tree in trees)
                network.AppendTree(tree);
            return network;
        }

        public static IILStatement IlLine(string stOperator, string stOperand)
        {
            IILStatement line = Create<IILStatement>("{6A53A656-0ED2-439d-9798-F11DA86E9F5E}");
            line.Operator = stOperator;
            line.PreFix = "";
            line.PostFix = "";
            line.Operand = Operand(stOperand);
            return line;
        }

        /// <summary>The implementation's structured text without position pragmas, blanks and line ends.</summary>
        public static string Snippet(INWLImplementationObject impl)
        {
            string st = System.Text.RegularExpressions.Regex.Replace(((ILanguageModelSnippetProvider)impl).GetImplementationSnippet(), @"\{p -?\d+\}", "");
            return new string(st.Where(c => !char.IsWhiteSpace(c)).ToArray());
        }
    }

    public class NetworkObjectTests
    {
        [Fact]
        public void TheLdFactoryMakesAnLdImplementationWithOneContactAndCoilNetwork()
        {
            Nwl.StartHost();
            IOptionKey options = ComponentManager.Singleton.GetSystemInstance<IOptionStorage>().GetRootKey(OptionRoot.User).CreateSubKey("{E364D5B6-081C-495e-B183-7B798ACF5144}");
            options["DefaultLDContent"] = 1;
            try
            {
                var impl = Nwl.CreateImplementation(Nwl.LdFactory);

                Assert.Equal("Ld", impl.DefaultViewMode);
                INetwork network = impl.NetworkList.Single();
                IBoxTreeAssign coil = Assert.IsAssignableFrom<IBoxTreeAssign>(network.GetTree(0));
                Assert.IsAssignableFrom<IBoxTreeOperand>(coil.RValue);
                Assert.True(((IOperand2)coil.Outputs.List.Single()).Boolean);
            }
            finally
            {
                options["DefaultLDContent"] = 0;
            }
        }

        [Fact]
        public void AnFbdNetworkIsWrittenAsStructuredText()
        {
            var impl = Nwl.CreateImplementation(Nwl.FbdFactory);
            impl.RemoveNetwork(0);
            IBoxTreeBox and = Nwl.Box("AND", Nwl.Leaf("a"), Nwl.Leaf("b"));
            ((IBoxTreeBox6)and).SetInputFlag(1, new Flags(FlagsModifier.Negation, Edge.None));
            impl.AppendNetwork(Nwl.Network(Nwl.Assign(and, "x")));
            Nwl.Embed(impl);

            Assert.Contains("x:=(aANDNOT(b));", Nwl.Snippet(impl));
        }
    
        [Fact]
        public void AnIlNetworkIsWrittenAsStructuredTextThroughItsAccumulator()
        {
            var impl = Nwl.CreateImplementation(Nwl.IlFactory);
            var network = (INetworkWithIL)impl.NetworkList.Single();
            while (network.ILLineCount > 0)
                network.RemoveILLine(0);
            network.AppendILLine(Nwl.IlLine("LD", "a"));
            network.AppendILLine(Nwl.IlLine("AND", "b"));
            network.AppendILLine(Nwl.IlLine("ST", "x"));
            Nwl.Embed(impl);

            Assert.Contains("x:=(aANDb);", Nwl.Snippet(impl));
        }

        [Fact]
        public void ALabelledNetworkIsWrittenWithAColonAfterItsLabel()
        {
            var impl = Nwl.CreateImplementation(Nwl.FbdFactory);
            impl.RemoveNetwork(0);
            INetwork network = Nwl.Network(Nwl.Assign(Nwl.Leaf("a"), "x"));
            network.Label = "start";
            impl.AppendNetwork(network);
            Nwl.Embed(impl);

            Assert.Contains("start:", Nwl.Snippet(impl));
        }

        [Fact]
        public void ABoxOfThreeInputsIsTurnedIntoIlWithItsArgumentsSeparatedByCommas()
        {
            var impl = Nwl.CreateImplementation(Nwl.FbdFactory);
            impl.RemoveNetwork(0);
            IBoxTreeBox add = Nwl.Box("ADD", Nwl.Leaf("a"), Nwl.Leaf("b"), Nwl.Leaf("c"));
            add.CallType = Common.GetOperator("ADD");       // an operator box, as the editor makes it
            add.Instance.OperandExpr = null;
            var network = (INetworkWithIL)Nwl.Network(Nwl.Assign(add, "x"));
            impl.AppendNetwork(network);
            Nwl.Embed(impl);

            network.ActivateIL(Guid.Empty);

            Assert.True(network.ILActive);
            var lines = Enumerable.Range(0, network.ILLineCount).Select(i => network.GetILLine(i)).Select(l => l.Operator + " " + l.Operand.OperandExpr + l.PostFix);
            Assert.Equal(new[] { "LD a", "ADD b,", " c", "ST x" }, lines);
        }

        class Reporter : IPLCopenXMLExportReporter, IPLCopenXMLImportReporter
        {
            public readonly System.Collections.Generic.List<string> Errors = new System.Collections.Generic.List<string>();
            public void ReportError(int nProjectHandle, Guid objectGuid, string stMessage) => Errors.Add(stMessage);
            public void ReportError(string stMessage) => Errors.Add(stMessage);
            public void ReportWarning(string stMessage) { }
        }

        [Fact]
        public void AnLdBodyIsExportedAsPlcOpenXmlAndImportedBack()
        {
            var impl = Nwl.CreateImplementation(Nwl.LdFactory);
            impl.RemoveNetwork(0);
            IBoxTreeOperand contact = Nwl.Leaf("a");
            contact.Operand.Type = "BOOL";
            IBoxTreeAssign coil = Nwl.Assign(contact, "x");
            coil.Outputs.List[0].Type = "BOOL";
            impl.AppendNetwork(Nwl.Network(coil));
            Nwl.Embed(impl);
            var exporter = Nwl.Create<IPLCopenXMLBodyExporter>("{99BCF1B2-0574-4221-ACD8-48CCE3E34107}");
            var reporter = new Reporter();
            var text = new StringBuilder();
            using (XmlWriter writer = XmlWriter.Create(text, new XmlWriterSettings { OmitXmlDeclaration = true }))
                Assert.True(exporter.ExportBody(writer, 0, Guid.Empty, impl, reporter));

            var doc = new XmlDocument();
            doc.LoadXml(text.ToString());
            Assert.Equal("a", doc.SelectSingleNode("//contact/variable").InnerText);
            Assert.Equal("x", doc.SelectSingleNode("//coil/variable").InnerText);

            var importer = Nwl.Create<IPLCopenXMLBodyImporter>("{6551B71A-58E6-4E9F-8669-AB8D80CAB98A}");
            var imported = (INWLImplementationObject)importer.ImportBody(doc.DocumentElement, impl.OwnerObject, reporter);
            Nwl.Embed(imported);
            Assert.Empty(reporter.Errors);
            Assert.Contains("x:=a;", Nwl.Snippet(imported));
        }
    
        [Fact]
        public void TheAutomaticFormatCorrectionMovesABoxNegationToItsAssignmentAndReportsIt()
        {
            var impl = Nwl.CreateImplementation(Nwl.FbdFactory);
            impl.RemoveNetwork(0);
            var compiler = ComponentManager.Singleton.GetSystemInstance<ICompilerVersionManager7>();
            Version current = compiler.CompilerVersionToUse();
            IBoxTreeBox and = Nwl.Box("AND", Nwl.Leaf("a"), Nwl.Leaf("b"));
            compiler.SetCompilerVersionExact(new Version(3, 5, 1, 0));
            ((IFlags2)and.Flags).Negation2 = true;          // a negation of the old semantics (the box's own output)
            compiler.SetCompilerVersionExact(current);
            IBoxTreeAssign assign = Nwl.Assign(and, "x");
            impl.AppendNetwork(Nwl.Network(assign));
            IProject project = Nwl.Embed(impl);
            Assert.IsType<NWLSystemInterface>(ComponentManager.Singleton.GetSystemInstance("PELTELOR.ElreVia.NWLObject.NWLSystemInterface"));

            NWLSystemInterface.ResetState();
            NWLSystemInterface.PerformAutoconvert(project, false);

            Assert.True(((IFlags2)assign.Flags).Negation2);
            Assert.False(((IFlags2)and.Flags).Negation2);
            var messages = ComponentManager.Singleton.GetSystemInstance<PELTELOR.ElreVia.Core.Messages.IMessageStorage>().GetMessages(NWLSystemInterface.s_autoformatCorrectionResultsMessageCategory);
            Assert.Contains(messages, m => m.Text == string.Format(Resources.NWLObjectAutoConvertedSuccesfully, "PLC_PRG"));
            Assert.Contains("x:=NOT((aANDb));", Nwl.Snippet(impl));
        }
    }
}