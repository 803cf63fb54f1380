/*
 * Converts function block diagram bodies between a network-based implementation object and a list
 * of PLCopen XML graphical elements. On export, the second constructor feeds each network's box
 * trees through ExportVisitor, which emits input variables, blocks, outputs, jumps and returns
 * wired by local id, and Dump writes them out. On import, the first constructor parses the XML
 * children. Build then maps each source to its consumers, lets ExternalTopology split reconverging
 * fan-outs in external bodies, groups elements into networks by combined network id or by terminal
 * elements, and reorders subnetworks with SubnetworkSorter. _objects and _table hold the element
 * state shared by all of these steps.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ELREVIA.PLCopenXMLCommon;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.PLCopenXML;
using PELTELOR.ElreVia.Utilities;
using System.Text;
using System.Xml;

namespace PELTELOR.ElreVia.NWLObject.PLCopenXML
{
    /// <summary>
    /// An instance is built either from an XML body (import) or from an implementation object
    /// (export). Only the import path sets OwnerObject, and only the export path sets _implObj,
    /// which ExportVisitor needs for its add-data lookups.
    /// </summary>
    internal class FBD : IGraphicalLanguage
    {
        /// <summary>
        /// Returns null for an unknown local id rather than throwing, unlike the direct _table
        /// lookups used elsewhere in this class.
        /// </summary>
        public GraphicalObjectBase this[ulong nLocalId] { get
            {
                GraphicalObjectBase gob = null;
                _table.TryGetValue(nLocalId, out gob);
                return gob;
            }
        }

        /// <summary>
        /// Set only by the import constructor, so it stays null for an FBD created for export.
        /// </summary>
        public IObject OwnerObject {
            get {
                return _ownerObject;
            }
        }

        /// <summary>
        /// Filled by CreateConnectionsMap. The key is the local id of a source element, and the
        /// value lists the local ids of the elements whose inputs reference it. It stays empty
        /// until that method runs.
        /// </summary>
        public LDictionary<ulong, LList<ulong>> Map { get {
            return _map;
        } }

        /// <summary>
        /// Elements in insertion order, which is the order Dump writes them; _table serves lookups
        /// by local id, and AddObject keeps the two in step.
        /// </summary>
        private LList<GraphicalObjectBase> _objects = new LList<GraphicalObjectBase>();
        /// <summary>
        /// Keyed by LocalId. On import, duplicate ids are rejected before insertion, so each id
        /// maps to the first element that claimed it.
        /// </summary>
        private LDictionary<ulong, GraphicalObjectBase> _table = new LDictionary<ulong, GraphicalObjectBase>();
        private LDictionary<ulong, LList<ulong>> _map = new LDictionary<ulong, LList<ulong>>();
        /// <summary>
        /// Lower bound for the next id GetNextLocalId tries. On export it is reset to the start of
        /// each network's id range.
        /// </summary>
        private ulong _nNextLocalIdCandidate;
        /// <summary>
        /// Set only by the export constructor; ExportVisitor.GetAddData reads the owner's project
        /// handle and object guid through it.
        /// </summary>
        private INWLImplementationObject _implObj;
        private IObject _ownerObject;
        /// <summary>
        /// Set by ReadAttributes from the BoxInputFlagsSupported attribute; stays false when the
        /// imported body carries no such attribute.
        /// </summary>
        private bool _bSupportBoxFlags;

        /// <summary>
        /// This namespace contains functions to serialize network "position" as plcopen-localId
        /// </summary>
        private static class Position
        {
            /// <summary>
            /// Size of one network's id range: combined id = network number * NETWORK_START +
            /// element id. Element ids must stay below this value, or they spill into the network
            /// number when the id is split.
            /// </summary>
            public static readonly ulong NETWORK_START = 10000000000;

            /// <summary>
            /// Combines the network number of given position with a local element localId
            /// </summary>
            /// <param name="nNetworkNumber">the network number</param>
            /// <param name="ulElementId">the local element id</param>
            /// <returns>a combined id used for serialization</returns>
            public static ulong GetCombinedId(int nNetworkNumber, ulong ulElementId)
            {
                // Network 3 with element 42 gives 3 * 10000000000 + 42 = 30000000042.
                return (NETWORK_START * (ulong)nNetworkNumber) + ulElementId;
            }

            /// <summary>
            /// Gets the Networknumber from a combined id
            /// </summary>
            /// <param name="ulCombinedId">combined id</param>
            /// <returns>networknumber</returns>
            public static int GetNetworkNumber(ulong ulCombinedId)
            {
                // Integer division drops the element part: 30000000042 / 10000000000 = 3. Any id
                // below NETWORK_START yields network 0.
                return (int)(ulCombinedId / NETWORK_START);
            }

            /// <summary>
            /// Gets the local id from a combined id
            /// </summary>
            /// <param name="ulCombined">combined id</param>
            /// <returns>local id</returns>
            public static ulong GetLocalId(ulong ulCombined)
            {
                // The remainder keeps the element part: 30000000042 gives 42.
                return ulCombined % NETWORK_START;
            }

            /// <summary>
            /// Splits a combined id into its components
            /// </summary>
            /// <param name="ulCombinedId">the combined id</param>
            /// <param name="nNetworkNumber">Networknumber</param>
            /// <param name="ulLocalId">local id</param>
            public static void SplitNetworkNumberAndLocalId(ulong ulCombinedId, out int nNetworkNumber, out ulong ulLocalId)
            {
                nNetworkNumber = Position.GetNetworkNumber(ulCombinedId);
                ulLocalId = Position.GetLocalId(ulCombinedId);
            }
        }

        /// <summary>
        /// This Visitor creates a plcopen dom structure from a IBoxTree
        /// </summary>
        private class ExportVisitor : IBoxTreeVisitor2
        {
            /// <summary>
            /// Each Visit method emits graphical elements for one box-tree node. It visits a node's
            /// sources before the node itself, so that CreateConnectionPointIn can find the
            /// source's element in _map and wire to its local id.
            /// </summary>
            private FBD _fbd;
            private IPLCopenXMLExportReporter _reporter;
            /// <summary>
            /// Maps a box-tree node to the element emitted for it. Only nodes passed through
            /// AddObject(IBoxTree, ...) are recorded, so the implicit NOT and AND blocks are not in
            /// it.
            /// </summary>
            private LDictionary<IBoxTree, GraphicalObjectBase> _map = new LDictionary<IBoxTree, GraphicalObjectBase>();
            /// <summary>
            /// Demuxes that carry an input, keyed by VarId. A sourceless demux with the same VarId
            /// is later wired to this demux's input.
            /// </summary>
            private LDictionary<int, IBoxTreeDemux> _topLevelDemuxes = new LDictionary<int, IBoxTreeDemux>();
            /// <summary>
            /// Holds one implicit NOT or AND block per assignment, keyed by the assignment. Both
            /// helper methods share this cache, so an assignment gets at most one such block.
            /// </summary>
            private LDictionary<IBoxTreeAssign, ulong> _negatedAssignments = new LDictionary<IBoxTreeAssign, ulong>();

            /// <summary>
            /// Creates a new ExportVisitor
            /// </summary>
            /// <param name="fbd">the object containing all plcopen dom structures</param>
            /// <param name="reporter">to report errors while serializing</param>
            /// <exception cref="ArgumentNullException">if fbd is null</exception>
            internal ExportVisitor(FBD fbd, IPLCopenXMLExportReporter reporter)
            {
                if (fbd == null) {
                    throw new ArgumentNullException("fbd");
                }

                _fbd = fbd;
                _reporter = reporter;
            }

            /// <summary>
            /// Only a demux with an input produces output: its input is exported, and the demux is
            /// then remembered by VarId. This registration must come before any sourceless demux
            /// with the same VarId is resolved, or CreateConnectionPointIn returns an unconnected
            /// point for that demux.
            /// </summary>
            public void VisitDemux(IBoxTreeDemux ibtdm)
            {
                if (ibtdm.Input != null) {
                    ibtdm.Input.Visit(this);
                    _topLevelDemuxes[ibtdm.VarId] = ibtdm;
                }
            }

            /// <summary>
            /// Mux nodes emit nothing on export.
            /// </summary>
            public void VisitMux(IBoxTreeMux ibtm)
            {
            }

            /// <summary>
            /// Each operand becomes its own InVariable with a fresh id. Visiting the same operand
            /// node again would emit a second element and replace the first one in _map.
            /// </summary>
            public void VisitOperand(IBoxTreeOperand ibto)
            {
                // GetNextLocalId does not reserve the id. AddObject below must run before the next
                // call, or both calls return the same id.
                ulong nLocalId = _fbd.GetNextLocalId();
                // An output point without an expression; consumers reference this element by its
                // local id only.
                ConnectionPointOut po = new ConnectionPointOut(null, null, null, null, null, false);
                string stExpr = ibto.Operand != null ? ibto.Operand.OperandExpr : null;
                bool bNegated;
                EdgeModifier edge;
                StorageModifier storage;
                // Splits the operand flags into the negation, edge and storage modifiers that the
                // InVariable carries.
                Common.GetFlags(ibto.Flags, out bNegated, out edge, out storage);
                // The element kind inVariable selects what the add-data providers contribute.
                AddData ad = GetAddData(ibto, null, "inVariable");
                InVariable iv = new InVariable(null, ad, null, nLocalId, 0, 0, null, 0, po, stExpr, bNegated, edge, storage);
                AddObject(ibto, iv);
            }

            /// <summary>
            /// Builds, once per assignment, a NOT operator block whose In0 reads the assignment's
            /// right-hand side, and returns an input point wired to that block's Out1. A second
            /// call for the same assignment reuses the cached block id, so several outputs of one
            /// assignment share one NOT block.
            /// </summary>
            private ConnectionPointIn GetOrCreateImplicitNegationBox(IBoxTreeAssign ibta)
            {
                ConnectionPointIn source = null;
                ulong ulBoxLocalId = 0;
                if (!_negatedAssignments.TryGetValue(ibta, out ulBoxLocalId)) {
                    ulBoxLocalId = _fbd.GetNextLocalId();
                    // Resolves the right-hand side to an element that already exists. VisitAssign
                    // ensures this by visiting RValue before building the connection.
                    source = CreateConnectionPointIn(ibta.RValue);
                    LList<BoxInputVariable> bivs = new LList<BoxInputVariable>();
                    BoxInputVariable bivIn = new BoxInputVariable(null, "In0", false, EdgeModifier.None, StorageModifier.None, false, source);
                    bivs.Add(bivIn);
                    LList<BoxOutputVariable> bovs = new LList<BoxOutputVariable>();
                    BoxOutputVariable bovOut = new BoxOutputVariable(null, "Out1", false, EdgeModifier.None, StorageModifier.None, false, null);
                    bovs.Add(bovOut);
                    LDictionary<string, XmlDocument> addData = new LDictionary<string, XmlDocument>();

                    // Two vendor add-data documents mark the block as an operator call and as an
                    // inlined negation.
                    XmlDocument callTypeAddData = new XmlDocument();
                    callTypeAddData.AppendChild(callTypeAddData.CreateElement("CallType"));
                    callTypeAddData.DocumentElement.InnerXml = "operator";
                    addData["http://www.ixdetor.com/plcopenxml/fbdcalltype"] = callTypeAddData;

                    XmlDocument inlineNegationAddData = new XmlDocument();
                    inlineNegationAddData.AppendChild(inlineNegationAddData.CreateElement("InlineNegation"));
                    inlineNegationAddData.DocumentElement.InnerXml = "true";
                    addData["http://www.ixdetor.com/plcopenxml/fbdinlinemodifier"] = inlineNegationAddData;

                    AddData ad = new AddData(addData);
                    // Position and size are zero, and the block has no instance name.
                    Block block = new Block(null, ad, null, ulBoxLocalId, 0, 0, null, 0, bivs, null, bovs, @"NOT", null);
                    // Added directly to the FBD rather than through the visitor's AddObject, so it
                    // is not recorded in _map.
                    _fbd.AddObject(block);
                    _negatedAssignments.Add(ibta, ulBoxLocalId);
                }
                // A freshly built block and a cached one are both connected through the formal
                // parameter Out1.
                Connection c = new Connection(null, null, null, ulBoxLocalId, @"Out1");
                Connections cs = new Connections(new LList<Connection>() { c });
                return new ConnectionPointIn(null, cs, null, null);
            }

            /// <summary>
            /// Builds, once per assignment, an AND operator block. Its In0 reads the right-hand
            /// side with the edge modifier, and its In1 reads a TRUE InVariable. It returns an
            /// input point wired to that block. The cache is shared with the negation helper.
            /// </summary>
            private ConnectionPointIn GetOrCreateImplicitEdgeBox(IBoxTreeAssign ibta, EdgeModifier edge)
            {
                ConnectionPointIn source = null;
                ConnectionPointIn trueSource = null;
                ulong ulBoxLocalId = 0;
                if (!_negatedAssignments.TryGetValue(ibta, out ulBoxLocalId)) {
                    ConnectionPointOut cpoTrue = new ConnectionPointOut(null, null, null, null, null, false);

                    // This first id goes to the TRUE InVariable. AddObject registers that id in
                    // the table, so the later call for the block yields the next free id. With ids
                    // up to 10000000004 taken, the TRUE constant gets 10000000005 and the AND
                    // block gets 10000000006.
                    ulBoxLocalId = _fbd.GetNextLocalId();
                    source = CreateConnectionPointIn(ibta.RValue);

                    //trueSource for the box, which holds the TRUE constant
                    AddData adTrue = GetAddData(ibta, null, "inVariable");
                    InVariable ivTrue = new InVariable(null, adTrue, null, ulBoxLocalId, 0, 0, null, 0, cpoTrue, "true", false, EdgeModifier.None, StorageModifier.None);
                    // Recorded in _map under the assignment node itself; a later AddObject for
                    // that node replaces the entry.
                    AddObject(ibta, ivTrue);

                    // The constant is referenced by its id only, with no formal parameter.
                    Connection cTrue = new Connection(null, null, null, ulBoxLocalId, null);
                    Connections csTrue = new Connections(new LList<Connection>() { cTrue });
                    trueSource = new ConnectionPointIn(null, csTrue, null, null);

                    //Data for the box itself
                    LList<BoxInputVariable> bivs = new LList<BoxInputVariable>();
                    // The edge modifier sits on In0. ANDing with the TRUE on In1 passes the
                    // edge-detected right-hand side through unchanged.
                    BoxInputVariable bivIn = new BoxInputVariable(null, "In0", false, edge, StorageModifier.None, false, source);
                    bivs.Add(bivIn);
                    BoxInputVariable bivInT = new BoxInputVariable(null, "In1", false, EdgeModifier.None, StorageModifier.None, false, trueSource);
                    bivs.Add(bivInT);

                    // No output variables are declared, so the returned connection names no formal
                    // parameter.
                    LList<BoxOutputVariable> bovs = new LList<BoxOutputVariable>();
                    LDictionary<string, XmlDocument> addData = new LDictionary<string, XmlDocument>();

                    XmlDocument callTypeAddData = new XmlDocument();
                    callTypeAddData.AppendChild(callTypeAddData.CreateElement("CallType"));
                    callTypeAddData.DocumentElement.InnerXml = "operator";
                    addData["http://www.ixdetor.com/plcopenxml/fbdcalltype"] = callTypeAddData;

                    XmlDocument inlineNegationAddData = new XmlDocument();
                    inlineNegationAddData.AppendChild(inlineNegationAddData.CreateElement("InlineNegation"));
                    inlineNegationAddData.DocumentElement.InnerXml = "true";
                    addData["http://www.ixdetor.com/plcopenxml/fbdinlinemodifier"] = inlineNegationAddData;

                    //Box itself
                    AddData ad = new AddData(addData);
                    ulBoxLocalId = _fbd.GetNextLocalId();
                    // Same call-type and inline add data as the negation block, but the block type
                    // is AND with two inputs.
                    Block block = new Block(null, ad, null, ulBoxLocalId, 0, 0, null, 0, bivs, null, bovs, @"AND", null);
                    _fbd.AddObject(block);
                    _negatedAssignments.Add(ibta, ulBoxLocalId);
                }
                Connection c = new Connection(null, null, null, ulBoxLocalId, null);
                Connections cs = new Connections(new LList<Connection>() { c });
                return new ConnectionPointIn(null, cs, null, null);
            }

            /// <summary>
            /// Emits one block for a box. Inputs are visited first so their elements exist. Then
            /// the call type, named inputs, outputs, parameter type lists and an optional ST
            /// snippet are packed into the Block and its add data.
            /// </summary>
            public void VisitBox(IBoxTreeBox ibtb)
            {
                if (ibtb.InputItemList != null) {
                    //create all sources
                    foreach (IBoxTree ibtInput in ibtb.InputItemList) {
                        ibtInput.Visit(this);
                    }
                }
                // Taken only after all inputs are visited, so within this network's range the
                // block's id comes after every id handed out while visiting them.
                ulong nLocalId = _fbd.GetNextLocalId();

                IBoxTreeBox6 box6 = ibtb as IBoxTreeBox6;
                bool bIsMethod = false;
                bool bHasSTSnippet = false;
                string stSnippet = string.Empty;
                string stCallType;

                StringBuilder sbInputParamTypes = new StringBuilder();
                StringBuilder sbOutputParamTypes = new StringBuilder();

                // Maps the call operator to the CallType text. Functions, methods, super calls and
                // every unlisted operator count as method-like, which guarantees at least one
                // output variable below.
                switch (ibtb.CallType) {
                    case Operator.Function://Function and/or SystemFunction
                        stCallType = @"function";
                        bIsMethod = true;
                        break;
                    case Operator.Invocation://actions
                        stCallType = @"action";
                        break;
                    case Operator.ValueCall://function blocks
                        stCallType = @"functionblock";
                        break;
                    case Operator.MethodCall://method
                        stCallType = @"method";
                        bIsMethod = true;
                        break;
                    case Operator.ProgramCall://program
                        stCallType = @"program";
                        break;
                    case Operator.SUPERCALL: //method super
                        stCallType = "super";
                        bIsMethod = true;
                        break;
                    default:
                        // An unlisted operator that provides an ST snippet is exported with call
                        // type execute and the snippet's text; any other unlisted operator becomes
                        // operator.
                        IBoxTreeBox8 boxEx = ibtb as IBoxTreeBox8;
                        if (boxEx != null && boxEx.ProvidesSTSnippet) {
                            bHasSTSnippet = true;
                            if (boxEx.STSnippet != null && boxEx.STSnippet.Snippet != null) {
                                stSnippet = boxEx.STSnippet.Snippet.TextDocument.Text;
                            }
                            stCallType = @"execute";
                        } else {
                            stCallType = @"operator";
                        }
                        bIsMethod = true;
                        break;
                }

                LDictionary<string, XmlDocument> addData = new LDictionary<string, XmlDocument>();
                //call type
                XmlDocument callTypeAddData = new XmlDocument();
                callTypeAddData.AppendChild(callTypeAddData.CreateElement("CallType"));
                callTypeAddData.DocumentElement.InnerXml = stCallType;
                addData["http://www.ixdetor.com/plcopenxml/fbdcalltype"] = callTypeAddData;

                //type inputs
                LList<BoxInputVariable> lbivs = new LList<BoxInputVariable>();
                if (ibtb.InputItemList != null) {
                    // Names come from InputParams by index. A missing or empty name falls back to
                    // In plus its position, so an unnamed third input becomes In3. Types are
                    // collected only for inputs that have a name entry.
                    for (int i = 0; i < ibtb.InputItemList.Length; i++) {
                        string sInputName = null;
                        if (ibtb.InputParams != null && ibtb.InputParams.Names != null && i < ibtb.InputParams.Names.Length) {
                            sInputName = ibtb.InputParams.Names[i];
                            // Types is read at the same index as Names. Each type is followed by a
                            // space, and the result is trimmed once at the end: INT and BOOL give
                            // "INT BOOL".
                            sbInputParamTypes.Append(ibtb.InputParams.Types[i]);
                            sbInputParamTypes.Append(" ");
                        }
                        if (string.IsNullOrEmpty(sInputName)) {
                            sInputName = "In" + (i + 1);
                        }

                        bool bNegated;
                        EdgeModifier edge;
                        StorageModifier storage;
                        // Box6 nodes carry per-input flags on the box itself; otherwise the flags
                        // come from the input node.
                        if (box6 != null) {
                            Common.GetFlags(box6.InputFlags[i], out bNegated, out edge, out storage);
                        } else {
                            Common.GetFlags(ibtb.InputItemList[i].Flags, out bNegated, out edge, out storage);
                        }

                        // Resolves to the element emitted for this input while it was visited
                        // above.
                        ConnectionPointIn cpi = CreateConnectionPointIn(ibtb.InputItemList[i]);
                        BoxInputVariable biv = new BoxInputVariable(null, sInputName, bNegated, edge, storage, false, cpi);
                        lbivs.Add(biv);
                    }
                }

                //box type outputs
                LList<BoxOutputVariable> lbovs = new LList<BoxOutputVariable>();
                // All listed outputs are emitted when there is more than one, when the first entry
                // is null, when output names exist, or when the box is method-like. An action,
                // function block or program with one non-null output and no output names takes
                // neither branch and gets no output variable.
                if (ibtb.Outputs != null && ibtb.Outputs.List != null && ibtb.Outputs.List.Length > 0
                    && (ibtb.Outputs.List.Length > 1 || ibtb.Outputs.List[0] == null || ibtb.OutputParams.Names.Length > 0 || bIsMethod)) {
                    //box has at least one named or more outputs -> create all outputs
                    for (int i = 0; i < ibtb.Outputs.List.Length; i++) {
                        string sOutputName = null;
                        if (ibtb.OutputParams != null && ibtb.OutputParams.Names != null && i < ibtb.OutputParams.Names.Length) {
                            sOutputName = ibtb.OutputParams.Names[i];
                            sbOutputParamTypes.Append(ibtb.OutputParams.Types[i]);
                            sbOutputParamTypes.Append(" ");
                        }
                        // Same fallback as for inputs: an unnamed second output becomes Out2.
                        if (string.IsNullOrEmpty(sOutputName)) {
                            sOutputName = "Out" + (i + 1);
                        }

                        bool bNegated;
                        EdgeModifier edge;
                        StorageModifier storage;
                        // A null entry stands for the box's own result and takes the box's flags;
                        // any other entry takes its operand's flags.
                        Common.GetFlags(ibtb.Outputs.List[i] != null ? ibtb.Outputs.List[i].Flags : ibtb.Flags, out bNegated, out edge, out storage);
                        string expr = null;
                        if (ibtb.Outputs.List[i] != null) {
                            expr = ibtb.Outputs.List[i].OperandExpr;
                        }
                        // The output point carries the output operand's expression, or none for a
                        // null entry.
                        ConnectionPointOut cpo = new ConnectionPointOut(null, expr, null, null, null, false);
                        BoxOutputVariable bov = new BoxOutputVariable(null, sOutputName, bNegated, edge, storage, false, cpo);
                        lbovs.Add(bov);
                    }
                } else if (bIsMethod) {
                    bool bNegated = false;
                    EdgeModifier edge = EdgeModifier.None;
                    StorageModifier storage = StorageModifier.None;
                    // Only an operator with an explicitly empty output list puts the box's flags
                    // on Out1; every other case keeps plain modifiers.
                    if (stCallType == "operator" && ibtb.Outputs != null && ibtb.Outputs.List != null && ibtb.Outputs.List.Length == 0) {
                        //Combinable operator size must be increased by at least one, so add an anonymous output like ELREVIA does
                        Common.GetFlags(ibtb.Flags, out bNegated, out edge, out storage);
                    }
                    BoxOutputVariable bov = new BoxOutputVariable(null, @"Out1", bNegated, edge, storage, false, null);
                    lbovs.Add(bov);
                }

                string stTypeName = ibtb.BoxType;
                string stInstanceName = ibtb.Instance != null ? ibtb.Instance.OperandExpr : null;

                // Both type documents are written even when empty, as an element with no content.
                XmlDocument inputTypesDoc = new XmlDocument();
                inputTypesDoc.AppendChild(inputTypesDoc.CreateElement("InputParamTypes"));
                inputTypesDoc.DocumentElement.InnerXml = sbInputParamTypes.ToString().Trim();
                addData["http://www.ixdetor.com/plcopenxml/inputparamtypes"] = inputTypesDoc;

                XmlDocument outputTypesDoc = new XmlDocument();
                outputTypesDoc.AppendChild(outputTypesDoc.CreateElement("OutputParamTypes"));
                outputTypesDoc.DocumentElement.InnerXml = sbOutputParamTypes.ToString().Trim();
                addData["http://www.ixdetor.com/plcopenxml/outputparamtypes"] = outputTypesDoc;

                if (bHasSTSnippet) {
                    XmlDocument stCodeDoc = new XmlDocument();
                    stCodeDoc.AppendChild(stCodeDoc.CreateElement("STCode"));
                    // Unlike the InnerXml used for the other documents, InnerText escapes the
                    // snippet, so code containing < or & stays plain text.
                    stCodeDoc.DocumentElement.InnerText = stSnippet == null ? string.Empty : stSnippet;
                    addData["http://www.ixdetor.com/plcopenxml/stcode"] = stCodeDoc;
                }

                // Data from the add-data providers is merged on top of the call-type, type-list
                // and snippet documents.
                AddData ad = GetAddData(ibtb, addData, "block");
                Block block = new Block(null, ad, null, nLocalId, 0, 0, null, 0, lbivs, null, lbovs, stTypeName, stInstanceName);
                AddObject(ibtb, block);
            }

            /// <summary>
            /// Exports the right-hand side first, then emits one Jump, Return or OutVariable per
            /// output operand. All of them share the same input point, so for a negated or
            /// edge-flagged assignment they all read from one implicit NOT or AND block.
            /// </summary>
            public void VisitAssign(IBoxTreeAssign ibta)
            {
                ConnectionPointIn connectionPointIn = null;
                if (ibta.RValue != null) {
                    ibta.RValue.Visit(this);
                    // Passing the assignment rather than RValue lets CreateConnectionPointIn
                    // insert the implicit NOT or AND block when the assignment's flags ask for
                    // one.
                    connectionPointIn = CreateConnectionPointIn(ibta);
                }

                // With no outputs, the right-hand side has still been exported above; only the
                // targets are missing.
                if (ibta.Outputs == null || ibta.Outputs.List == null) {
                    return;
                }

                foreach (IOperand ioperand in ibta.Outputs.List) {
                    ulong nLocalId = _fbd.GetNextLocalId();

                    string expression = ioperand.OperandExpr;
                    bool bNegated;
                    EdgeModifier edge;
                    StorageModifier storage;
                    Common.GetFlags(ioperand.Flags, out bNegated, out edge, out storage);

                    GraphicalObjectBase gob;
                    // Jump is checked first, so it takes precedence when the Jump and Return flags
                    // are both set.
                    if (ioperand.Flags.Jump) {
                        LDictionary<string, XmlDocument> addData = null;
                        // A negated jump or return is passed as vendor add data holding a negated
                        // element with the value true.
                        if (bNegated) {
                            addData = new LDictionary<string, XmlDocument>();
                            XmlDocument negationData = new XmlDocument();
                            negationData.AppendChild(negationData.CreateElement("negated"));
                            negationData.DocumentElement.InnerXml = @"true";
                            addData[@"http://www.ixdetor.com/plcopenxml/jump_negation"] = negationData;
                        }
                        AddData ad = GetAddData(ibta, addData, "jump");
                        gob = new Jump(null, ad, null, nLocalId, 0, 0, null, 0, connectionPointIn, expression);
                    } else if (ioperand.Flags.Return) {
                        LDictionary<string, XmlDocument> addData = null;
                        if (bNegated) {
                            addData = new LDictionary<string, XmlDocument>();
                            XmlDocument negationData = new XmlDocument();
                            negationData.AppendChild(negationData.CreateElement("negated"));
                            negationData.DocumentElement.InnerXml = @"true";
                            addData[@"http://www.ixdetor.com/plcopenxml/return_negation"] = negationData;
                        }
                        AddData ad = GetAddData(ibta, addData, "return");
                        gob = new Return(null, ad, null, nLocalId, 0, 0, null, 0, connectionPointIn);
                    } else {
                        AddData ad = GetAddData(ibta, null, "outVariable");
                        // Empty comments are passed on as null.
                        string stComment = null;
                        if(!string.IsNullOrEmpty(ioperand.Comment)){
                            stComment = ioperand.Comment;
                        }
                        gob = new OutVariable(null, ad, stComment, nLocalId, 0, 0, null, 0, connectionPointIn, expression, bNegated, edge, storage);
                    }

                    // Every output element is recorded under the same assignment node, so _map
                    // ends up holding the last one.
                    AddObject(ibta, gob);
                }
            }

            /// <summary>
            /// Starts from the given documents, or from an empty set, and appends each provider's
            /// data for this element kind and node. Entries without content are skipped, and the
            /// HandleUnknown value is stored as its enum name.
            /// </summary>
            private AddData GetAddData(INWLItem item, LDictionary<string, XmlDocument> addData, string stElement){
                AddData ret = addData != null ? new AddData(addData) : new AddData(new LDictionary<string, XmlDocument>());
                foreach (IPLCopenXMLAddDataProviderNWL ap in APEnvironment.AddDataProviders) {
                    // Reads the owner through _fbd._implObj, which only the export constructor
                    // sets.
                    IData[] dataarray = ap.GetAddDataObjectFBDBody(stElement, _fbd._implObj.OwnerObject.MetaObject.ProjectHandle, _fbd._implObj.OwnerObject.MetaObject.ObjectGuid, item, _reporter);
                    if (dataarray != null) {
                        foreach (IData data in dataarray) {
                            if (data.Content != null) {
                                ret.AddNewData(data.Name, Enum.GetName(typeof(HandleUnknown), data.HandleUnknown), data.Content);
                            }
                        }
                    }
                }
                return ret;
            }

            /// <summary>
            /// Records the element for the node so later connection lookups find it, then adds the
            /// element to the FBD.
            /// </summary>
            private void AddObject(IBoxTree boxTree, GraphicalObjectBase gob)
            {
                _map[boxTree] = gob;
                _fbd.AddObject(gob);
            }

            /// <summary>
            /// Turns a source node into an input point that references the element emitted for it.
            /// Boxes connect to a chosen output, operands by id alone, demuxes through the
            /// registered top-level demux's input, and assignments through a NOT block, an AND
            /// block or their right-hand side. A null node or a source without an emitted element
            /// gives an unconnected point.
            /// </summary>
            private ConnectionPointIn CreateConnectionPointIn(IBoxTree boxTree)
            {
                if (boxTree != null) {
                    if (boxTree is IBoxTreeBox) {
                        GraphicalObjectBase gob = null;
                        _map.TryGetValue(boxTree, out gob);
                        // The box has not been visited yet, so there is nothing to reference.
                        if (gob == null) {
                            return new ConnectionPointIn(null, null, null, null);
                        }

                        //Create targeted connection if necessary
                        //1. find out which part of gob is being connected
                        IBoxTreeBox ibtb = boxTree as IBoxTreeBox;

                        //first, look out for methods
                        Block bg = gob as Block;
                        // When VisitBox emits all outputs, it builds them with the same indices as
                        // Outputs.List, so the entries line up with the block's output variables.
                        // The first null entry wins: for [opA, null] the connection targets
                        // OutputVariables[1], named from OutputParams or Out2. A list without a
                        // null entry yields an unconnected point.
                        if (bg != null && ibtb.Outputs != null && ibtb.Outputs.List != null && ibtb.Outputs.List.Length > 0) {
                            for (int i = 0; i < ibtb.Outputs.List.Length; i++) {
                                if (ibtb.Outputs.List[i] == null) {
                                    //found method output on index i
                                    Connection c = new Connection(null, null, null, bg.LocalId, bg.OutputVariables[i].FormalParameter);
                                    Connections cs = new Connections(new LList<Connection>() { c });
                                    return new ConnectionPointIn(null, cs, null, null);
                                }
                            }
                        } else if (bg.OutputVariables != null && bg.OutputVariables.Count == 1) {
                            Connection c = new Connection(null, null, null, bg.LocalId, bg.OutputVariables[0].FormalParameter);
                            Connections cs = new Connections(new LList<Connection>() { c });
                            return new ConnectionPointIn(null, cs, null, null);
                        }
                    } else if (boxTree is IBoxTreeOperand) {
                        GraphicalObjectBase gob = null;
                        _map.TryGetValue(boxTree, out gob);
                        if (gob != null) {
                            Connection c = new Connection(null, null, null, gob.LocalId, null);
                            Connections cs = new Connections(new LList<Connection>() { c });
                            return new ConnectionPointIn(null, cs, null, null);
                        }
                        return new ConnectionPointIn(null, null, null, null);
                    } else if (boxTree is IBoxTreeDemux) {
                        IBoxTreeDemux itd = (IBoxTreeDemux)boxTree;
                        IBoxTreeDemux topLevelDemux = null;
                        // Only demuxes registered by VisitDemux resolve. The lookup goes by VarId,
                        // so every demux with that id follows the same source.
                        _topLevelDemuxes.TryGetValue(itd.VarId, out topLevelDemux);
                        if (topLevelDemux == null) {
                            return new ConnectionPointIn(null, null, null, null);
                        } else {
                            // Recurses on the source's input, so the point resolves to whatever
                            // element feeds the top-level demux.
                            return CreateConnectionPointIn(topLevelDemux.Input);
                        }
                    } else if (boxTree is IBoxTreeAssign) {
                        IBoxTreeAssign ibta = boxTree as IBoxTreeAssign;

                        IFlags flags = ibta.Flags;
                        bool bNegated;
                        EdgeModifier edge;
                        StorageModifier storage;
                        // Only the edge modifier from this split is used below.
                        Common.GetFlags(flags as IFlags2, out bNegated, out edge, out storage);

                        IFlags flags2 = ibta.Flags;
                        IFlags2 flags3 = flags2 as IFlags2;
                        // Negation2 wins over an edge modifier when both are set.
                        if (flags3 != null && flags3.Negation2) {   //Implicit negation
                            return GetOrCreateImplicitNegationBox(ibta);
                        } else if (edge != EdgeModifier.None) { //Implicit edge
                            return GetOrCreateImplicitEdgeBox(ibta, edge);
                        } else {    //plain assignment
                            // A plain assignment adds no element of its own; its consumers connect
                            // straight to the right-hand side.
                            return CreateConnectionPointIn(((IBoxTreeAssign)boxTree).RValue);
                        }
                    }
                    return new ConnectionPointIn(null, null, null, null);
                }
                return new ConnectionPointIn(null, null, null, null);
            }
        }

        /// <summary>
        /// Creates an FBD object out of a plcopen Xml representation
        /// </summary>
        /// <param name="element">plcopen Xml representation of an FBD body</param>
        /// <param name="reporter">for reporting errors while processing</param>
        /// <exception cref="ArgumentNullException">if element is null</exception>
        internal FBD(XmlElement element, IObject owningObject, IPLCopenXMLImportReporter reporter)
        {
            // Import path: each child element of the body is parsed into its element type. Unknown
            // element names are reported and skipped. An element whose local id was already seen
            // is reported and dropped, so the first element with that id is kept.
            if (element == null) {
                throw (new ArgumentNullException("element"));
            }

            if (reporter == null) {
                throw new ArgumentNullException("reporter");
            }

            if (owningObject == null) {
                throw new ArgumentNullException("owningObject");
            }

            // Decides in Build whether ExternalTopology repairs the connections before the
            // networks are built.
            ElreviaBased = Common.ElreviaBasedOrigin(element);

            // Starts at 0 and is raised to the highest parsed id below NETWORK_START; combined ids
            // do not raise it. GetNextLocalId still skips any id that is already in the table.
            _nNextLocalIdCandidate = 0;
            _ownerObject = owningObject;

            foreach (XmlNode node in element.ChildNodes) {
                if (node.NodeType == XmlNodeType.Element) {
                    GraphicalObjectBase gbase = null;
                    switch (node.Name) {
                        case "comment":
                            gbase = new Comment((XmlElement)node, reporter, false);
                            break;
                        case "error":
                            gbase = new Error((XmlElement)node, reporter, false);
                            break;
                        case "connector":
                            gbase = new Connector((XmlElement)node, reporter, false);
                            break;
                        case "continuation":
                            gbase = new Continuation((XmlElement)node, reporter, false);
                            break;

                        case "actionBlock":
                            gbase = new ActionBlock((XmlElement)node, reporter, false);
                            break;

                        case "vendorElement":
                            gbase = new VendorElement((XmlElement)node, reporter, false);
                            break;

                        case "block":
                            gbase = new Block((XmlElement)node, reporter, false);
                            break;

                        case "inVariable":
                            gbase = new InVariable((XmlElement)node, reporter, false);
                            break;

                        case "outVariable":
                            gbase = new OutVariable((XmlElement)node, reporter, false);
                            break;

                        case "inOutVariable":
                            gbase = new InOutVariable((XmlElement)node, reporter, false);
                            break;

                        case "label":
                            gbase = new Label((XmlElement)node, reporter, false);
                            break;

                        case "jump":
                            gbase = new Jump((XmlElement)node, reporter, false);
                            break;

                        case "return":
                            gbase = new Return((XmlElement)node, reporter, false);
                            break;

                        default:
                            reporter.ReportError(String.Format(Resources.ImportError_UnknownFBDElement, node.Name));
                            break;
                    }
                    if (gbase != null) {
                        if (!_table.ContainsKey(gbase.LocalId)) {
                            _objects.Add(gbase);
                            _table[gbase.LocalId] = gbase;
                            // Ids 3, 12 and 20000000001 leave the candidate at 12.
                            if (gbase.LocalId < Position.NETWORK_START && gbase.LocalId > _nNextLocalIdCandidate) {
                                _nNextLocalIdCandidate = gbase.LocalId;
                            }
                        } else {
                            reporter.ReportError(String.Format(Resources.ImportError_LocalIdNotUnique, gbase.LocalId));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Creates a plcopen representation of a implementation object in fbd language
        /// </summary>
        /// <param name="implObj">the implementation object</param>
        /// <param name="reporter">for reporting errors while exporting</param>
        /// <exception cref="ArgumentNullException">if implObj is null</exception>
        internal FBD(INWLImplementationObject implObj, IPLCopenXMLExportReporter reporter)
        {
            // Export path: emits an attributes vendor element, then, for each network, its
            // comment, label, title and box trees, with ids drawn from that network's combined-id
            // range.
            if (implObj == null) {
                throw new ArgumentNullException("implObj");
            }
            _implObj = implObj;
            // The attributes element therefore gets id 10000000000, which splits into network 1,
            // element 0.
            _nNextLocalIdCandidate = Position.NETWORK_START;

            // A single visitor serves all networks, so its demux registry and assignment cache
            // carry over from one network to the next.
            ExportVisitor expVisitor = new ExportVisitor(this, reporter);

            int networkNr = 1;

            // With no network list the FBD stays empty, without even the attributes element.
            if (implObj.NetworkList == null) {
                return;
            }

            LDictionary<string, XmlDocument> addData = new LDictionary<string, XmlDocument>();
            FBDImplementationAttributes impl = new FBDImplementationAttributes();
            // Tells the importer that box inputs may carry flags; ReadAttributes reads this back.
            impl.AddFBDAttribute("BoxInputFlagsSupported", "true");
            addData[PELTELOR_PLCOPENXML_FBD_IMPLEMENTATION_ATTRIBUTES] = impl.Document;

            AddData ad = GetAddData(PELTELOR_PLCOPENXML_FBD_IMPLEMENTATION_ATTRIBUTES, addData, "vendorElement", implObj.OwnerObject.MetaObject.ProjectHandle, implObj.OwnerObject.MetaObject.ObjectGuid, reporter);
            VendorElement fbdAttr = new VendorElement(null, ad, "FBD Implementation Attributes", GetNextLocalId(), 0, 0, null, 0, null, null, null);
            AddObject(fbdAttr);

            foreach (INetwork nw in implObj.NetworkList) {
                // Numbers advance even for out-commented networks, so their ranges stay unused and
                // the importer fills the gap with empty networks. Network 1 starts at 10000000000,
                // where the attributes element already sits, so its first free id is 10000000001.
                // Network 2 starts at 20000000000.
                _nNextLocalIdCandidate = Position.GetCombinedId(networkNr++, 0);
                if (nw.OutCommented) {
                    continue;
                }
                // Comment, label and title are emitted before the trees in each range. On import
                // they are queued and attached to the next network created.
                if (!string.IsNullOrEmpty(nw.Comment)) {
                    AddData commentAdd = GetAddData(nw.Comment, null, "comment", implObj.OwnerObject.MetaObject.ProjectHandle, implObj.OwnerObject.MetaObject.ObjectGuid, reporter);
                    Comment c = new Comment(null, commentAdd, null, GetNextLocalId(), 0, 0, null, nw.Comment);
                    AddObject(c);
                }
                if (!string.IsNullOrEmpty(nw.Label)) {
                    AddData labelAdd = GetAddData(nw.Label, null, "label", implObj.OwnerObject.MetaObject.ProjectHandle, implObj.OwnerObject.MetaObject.ObjectGuid, reporter);
                    Label l = new Label(null, labelAdd, null, GetNextLocalId(), 0, 0, null, 0, nw.Label);
                    AddObject(l);
                }
                // A title is exported as a vendor element marked with the element type
                // networktitle, which IsNetworkTitle checks on import.
                if(!string.IsNullOrEmpty(nw.Title)){
                    LDictionary<string, XmlDocument> vendorElementData = new LDictionary<string, XmlDocument>();
                    XmlDocument netTitleXml = new XmlDocument();
                    netTitleXml.AppendChild(netTitleXml.CreateElement("ElementType"));
                    netTitleXml.DocumentElement.InnerXml = "networktitle";
                    vendorElementData["http://www.ixdetor.com/plcopenxml/fbdelementtype"] = netTitleXml;
                    AddData titleAdd = GetAddData(nw.Title, vendorElementData, "vendorElement", implObj.OwnerObject.MetaObject.ProjectHandle, implObj.OwnerObject.MetaObject.ObjectGuid, reporter);
                    VendorElement vendElem = new VendorElement(null, titleAdd, nw.Title, GetNextLocalId(), 0, 0, null, 0, null, null, null);
                    AddObject(vendElem);
                }
                // Each tree is visited in turn, and the visitor's elements take the next free ids
                // of this network.
                for (int i = 0; i < nw.NetworkItemCount; i++) {
                    nw.GetTree(i).Visit(expVisitor);
                }
            }
        }

        /// <summary>
        /// Creates a map from each source local id to the local ids of the elements connected to it
        /// </summary>
        internal void CreateConnectionsMap()
        {
            // Inverts the input connections: for each connection an element reads, its id is
            // listed under the referenced source. Blocks 7 and 9 both reading InVariable 5 give
            // _map[5] = [7, 9]. A consumer that reads the same source twice is listed twice.
            // Existing entries are appended to, which is why Build clears _map before rebuilding
            // it.
            foreach (GraphicalObjectBase gob in _objects) {
                IEnumerable<Connection> it = gob.GetInputConnections();
                if (it != null) {
                    foreach (Connection c in it) {
                        ulong ulTarget = c.RefLocalId;
                        LList<ulong> connections = null;
                        if (!_map.TryGetValue(ulTarget, out connections)) {
                            connections = new LList<ulong>();
                        }
                        connections.Add(gob.LocalId);
                        _map[ulTarget] = connections;
                    }
                }
            }
        }

        /// <summary>
        /// This algorithm extracts a valid topology of IBoxTrees out of an FBD body
        /// Can produce errors while reading bodies
        /// </summary>
        /// <param name="implObj">the implementation object, gets FBD implementation as a result</param>
        /// <param name="reporter">to report errors</param>
        /// <exception cref="ArgumentNullException">if implObj is null or reporter is null</exception>
        internal void Build(INWLImplementationObject implObj, IPLCopenXMLImportReporter reporter)
        {
            // Rebuilds the implementation object from the parsed elements and sets its default
            // view to Fbd. Networks are appended in build order, and each one is then replaced by
            // a sorted copy.
            if (implObj == null) {
                throw new ArgumentNullException("implObj");
            }

            if (reporter == null) {
                throw new ArgumentNullException("reporter");
            }

            implObj.DefaultViewMode = @"Fbd";
            // Shared by all networks created below: built subtrees by id, networks by id, texts
            // waiting for the next network, and deferred outputs.
            LDictionary<ulong, IBoxTree> lUsedByAssignOrDemux = new LDictionary<ulong, IBoxTree>();
            LDictionary<ulong, INetwork> networks = new LDictionary<ulong, INetwork>();
            LList<string> queuedComments = new LList<string>();
            LList<string> queuedLabels = new LList<string>();
            LList<string> queuedTitles = new LList<string>();
            LList<ulong> queuedIntermediates = new LList<ulong>();

            //Create map of localid to connections for network components
            CreateConnectionsMap();

            // External bodies may fan one input variable out into blocks that meet again.
            // ExternalTopology duplicates such variables, and the consumer map is then rebuilt
            // from the changed element set.
            if (!ElreviaBased) {
                ExternalTopology et = new ExternalTopology(this);
                et.Analyze();
                // Removal runs before addition because the replacement blocks reuse the ids of the
                // blocks they replace.
                foreach (GraphicalObjectBase toRemove in et.ElementsToRemove) {
                    _objects.Remove(toRemove);
                    _table.Remove(toRemove.LocalId);
                }
                foreach (GraphicalObjectBase newElement in et.NewElements) {
                    _objects.Add(newElement);
                    _table[newElement.LocalId] = newElement;
                }
                foreach (string message in et.Messages) {
                    reporter.ReportWarning(Resources.PLCopenXMLUnsupportedConnection + " " + message);
                }
                _map.Clear();
                CreateConnectionsMap();
            }

            //Now start to build net work object model
            //reading order is not like in the XML file
            LList<ulong> pendingCells = new LList<ulong>();
            // The order follows _table.Keys. ReadAttributes looks for the attributes element only
            // at the front of this list.
            pendingCells.AddRange(_table.Keys);

            // Must run before any network is built, so that SupportsBoxInputFlags is known while
            // the boxes are read.
            ReadAttributes(pendingCells, reporter);

            // True only if every remaining id is a combined id, as this class's exporter writes
            // them. It is also true when nothing remains.
            bool bThereAreCombinedIDs = true;
            foreach (ulong id in pendingCells) {
                if (id < Position.NETWORK_START) {
                    bThereAreCombinedIDs = false;
                    break;
                }
            }

            if (bThereAreCombinedIDs) {
                //the cells (now elements we want to build) are combined with their network number as combined IDs.
                pendingCells.Sort(); //so that sorting acts first on the network number and then on the position

                // Cuts the sorted ids into runs that share one network number and hands each run
                // to AppendNetwork. The ids 10000000003, 10000000001 and 30000000002 sort into one
                // run for network 1 and one for network 3.
                LList<ulong> networkBasedIterator = new LList<ulong>();
                int nLastNetworkNr = 0;
                // With no pending ids, the final call gets network 0 and an empty run, which
                // yields one empty network.
                if (pendingCells.Count > 0) {
                    nLastNetworkNr = Position.GetNetworkNumber(pendingCells[0]);
                    networkBasedIterator.Add(pendingCells[0]);
                }
                for (int i = 1; i < pendingCells.Count; i++) {
                    int nThisNetworkNr = Position.GetNetworkNumber(pendingCells[i]);
                    if (nThisNetworkNr > nLastNetworkNr) {
                        //create new network there is another one in the pendingCells list
                        AppendNetwork(implObj, reporter, nLastNetworkNr, networkBasedIterator, lUsedByAssignOrDemux, networks, queuedComments, queuedLabels, queuedTitles, queuedIntermediates);
                        nLastNetworkNr = nThisNetworkNr;
                        networkBasedIterator.Clear();
                    }
                    networkBasedIterator.Add(pendingCells[i]);
                }
                AppendNetwork(implObj, reporter, nLastNetworkNr, networkBasedIterator, lUsedByAssignOrDemux, networks, queuedComments, queuedLabels, queuedTitles, queuedIntermediates);
            } else {
                // For ids without network numbers, terminal elements are taken one at a time.
                // Texts queue for the next network, and each other terminal seeds a network. The
                // loop stops when no terminal remains, even if some ids are left.
                while (pendingCells.Count > 0) {
                    GraphicalObjectBase gobTerminal = GetNextTerminal(pendingCells);
                    if (gobTerminal == null) {
                        break;
                    } else if (gobTerminal is Comment) {
                        queuedComments.Add(((Comment)gobTerminal).Content);
                    } else if (gobTerminal is Label) {
                        queuedLabels.Add(((Label)gobTerminal).Name);
                    } else if (gobTerminal is VendorElement && IsNetworkTitle((VendorElement)gobTerminal)) {
                        queuedTitles.Add(((VendorElement)gobTerminal).AlternativeText);
                    } else {
                        INetwork network = CreateNetwork(gobTerminal, pendingCells, lUsedByAssignOrDemux, networks, queuedComments, queuedLabels, queuedTitles, queuedIntermediates, reporter);
                        // CreateNetwork returns null when the terminal joined an existing network,
                        // so nothing is appended then.
                        if (network != null) {
                            implObj.AppendNetwork(network);
                        }
                    }
                }
            }

            //check if the networks order ok. nw order might be wrong if there are label jump deps
            for(int i = 0; i < implObj.NetworkList.Length; i++){
                // Each network is replaced by a copy whose subnetworks are reordered along branch
                // sources and destinations. Unnecessary parameter names are then removed from that
                // copy's trees.
                INetwork nw = (new SubnetworkSorter(implObj.NetworkList[i])).GetSortedNetwork();
                NWLUnnecessaryParameterNamesRemover iVis = new NWLUnnecessaryParameterNamesRemover();
                for(int j = 0; j < nw.NetworkItemCount; j++){
                    IBoxTree tree = nw.GetTree(j);
                    if (tree != null) {
                        tree.Visit(iVis);
                    }
                }
                // Removing and inserting at the same index keeps the network's position in the
                // list.
                implObj.RemoveNetwork(i);
                implObj.InsertNetwork(i, nw);
            }
        }

        /// <summary>
        /// Looks only at the first pending id. If it is the attributes vendor element, it is
        /// removed from pending so it never becomes a network, and its BoxInputFlagsSupported
        /// attribute sets _bSupportBoxFlags. Any other first element leaves pending untouched.
        /// </summary>
        private void ReadAttributes(LList<ulong> pending, IPLCopenXMLImportReporter reporter)
        {
            if (pending == null || pending.Count <= 0) {
                return;
            }
            ulong id = pending[0];
            //we need to do this first to know if box inputs may have const input flags
            GraphicalObjectBase gob = _table[id];
            if (!(gob is VendorElement && IsFBDAttributes((VendorElement)gob))) {
                return;
            }
            VendorElement ve = (VendorElement)gob;
            pending.RemoveAt(0);
            XmlDocument docData = ve.AddData[FBD.PELTELOR_PLCOPENXML_FBD_IMPLEMENTATION_ATTRIBUTES];
            if (docData["fbdattributes"] == null) {
                return;
            }
            foreach (XmlNode n in docData["fbdattributes"].ChildNodes) {
                if (n.NodeType == XmlNodeType.Element && n.Name == "attribute") {
                    XmlElement e = (XmlElement)n;
                    if (e.HasAttribute("name") && e.HasAttribute("value")) {
                        string name = e.GetAttribute("name");
                        string value = e.GetAttribute("value");
                        if (name == "BoxInputFlagsSupported") {
                            try {
                                // XmlConvert accepts true, false, 1 and 0. Anything else is
                                // reported, and the flag keeps its earlier value.
                                _bSupportBoxFlags = XmlConvert.ToBoolean(value);
                            } catch {
                                reporter.ReportError(Resources.ImportError_BoxInputFlagsSupported_Malformed);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds the networks for one network number's ids. Texts are queued up front. Outputs,
        /// returns and jumps whose source also feeds another block are deferred, and they are built
        /// last in, first out once no terminal is left, so the block side of a branching source is
        /// built first.
        /// </summary>
        private void AppendNetwork(INWLImplementationObject implObj, IPLCopenXMLImportReporter reporter, int nStart,
            LList<ulong> pending, LDictionary<ulong, IBoxTree> results, LDictionary<ulong, INetwork> networks, LList<string> queuedComments, LList<string> queuedLabels, LList<string> queuedTitles, LList<ulong> queuedIntermediates)
        {
            GraphicalObjectBase gobTerminal = null;

            // Texts are queued but stay pending; if GetNextTerminal later returns them, the loop
            // below skips them.
            foreach (ulong id in pending) {
                gobTerminal = _table[id];
                if (gobTerminal is Comment) {
                    queuedComments.Add(((Comment)gobTerminal).Content);
                } else if (gobTerminal is Label) {
                    queuedLabels.Add(((Label)gobTerminal).Name);
                } else if (gobTerminal is VendorElement && IsNetworkTitle((VendorElement)gobTerminal)) {
                    queuedTitles.Add(((VendorElement)gobTerminal).AlternativeText);
                }
            }
            bool bWaitForLast = false;
            while (true) {
                gobTerminal = GetNextTerminal(pending);
                if (gobTerminal is Label) {
                    continue;
                } else if (gobTerminal is Comment) {
                    continue;
                } else if (gobTerminal is VendorElement && IsNetworkTitle((VendorElement)gobTerminal)) {
                    continue;
                } else if (gobTerminal is OutVariable || gobTerminal is Return || gobTerminal is Jump) {
                    bool bWait = true;
                    // An output, return or jump without an input connection gives a null
                    // connection here.
                    Connection c = gobTerminal.GetInputConnections().FirstOrDefault();
                    if (c != null) {
                        ulong ulRef = c.RefLocalId;
                        LList<ulong> iL = null;
                        if(_map.TryGetValue(ulRef, out iL)){
                            foreach (ulong ul in iL) {
                                // Block 7 feeding OutVariable 8 and block 9 gives _map[7] = [8,
                                // 9]. When 8 comes up as a terminal, it is deferred because 9 is a
                                // Block.
                                if (ul != gobTerminal.LocalId && _table[ul] is Block) {
                                    bWait = false;
                                    break;
                                }
                            }
                        }
                    }
                    if (!bWait) {
                        queuedIntermediates.Add(gobTerminal.LocalId);
                        continue;
                    }
                }

                // When no terminal is left, the most recently deferred output is built next. When
                // none remain, the loop ends.
                if(gobTerminal == null){
                    int c = queuedIntermediates.Count;
                    if (c > 0) {
                        //tell build mech to handle queued intermediates
                        ulong id = queuedIntermediates[c - 1];
                        queuedIntermediates.Remove(id);
                        gobTerminal = this[id];
                        CreateOrUpdateNetwork(implObj, nStart, gobTerminal, pending, results, networks, queuedComments, queuedLabels, queuedTitles, queuedIntermediates, reporter);
                    } else {
                        break;  //nothing pending, so exit that function
                    }
                } else if (CreateOrUpdateNetwork(implObj, nStart, gobTerminal, pending, results, networks, queuedComments, queuedLabels, queuedTitles, queuedIntermediates, reporter)) {
                    bWaitForLast = true;
                    continue;
                }
            }

            // After the loop gobTerminal is null. If networks were appended, CreateNetwork runs
            // with that null terminal and its result is not added; with nothing pending, this only
            // applies and clears the queued texts. Otherwise the same call goes through
            // CreateOrUpdateNetwork, which appends a network holding only texts, such as a network
            // that contains just a comment.
            if (bWaitForLast) {
                CreateNetwork(gobTerminal, pending, results, networks, queuedComments, queuedLabels, queuedTitles, queuedIntermediates, reporter);
            } else {
                CreateOrUpdateNetwork(implObj, nStart, gobTerminal, pending, results, networks, queuedComments, queuedLabels, queuedTitles, queuedIntermediates, reporter);
            }
        }

        /// <summary>
        /// Builds a network from a terminal and appends it at position nStart, adding empty
        /// networks first where needed. It returns whether a new network was appended. With one
        /// network present and nStart 4, two fillers are added, so the new network becomes the
        /// fourth.
        /// </summary>
        private bool CreateOrUpdateNetwork(INWLImplementationObject implObj, int nStart, GraphicalObjectBase gob,
            IList<ulong> pending, IDictionary<ulong, IBoxTree> results, IDictionary<ulong, INetwork> networks, LList<string> queuedComments, IList<string> queuedLabels, LList<string> queuedTitles, LList<ulong> queuedIntermediates, IPLCopenXMLImportReporter reporter)
        {
            INetwork net = CreateNetwork(gob, pending, results, networks, queuedComments, queuedLabels, queuedTitles, queuedIntermediates, reporter);
            if (net != null) {
                while (implObj.NetworkList.Length + 1 < nStart) {
                    INetwork filler = new Network();//filler to reach nStart value, queues go first
                    implObj.AppendNetwork(filler);
                }
                implObj.AppendNetwork(net);
                return true;
            } else {
                return false;
            }
        }

        /// <summary>
        /// Same merging as ExportVisitor.GetAddData, but for network-level texts identified by a
        /// string, with the project handle and object guid passed in.
        /// </summary>
        private AddData GetAddData(string stItem, LDictionary<string, XmlDocument> addData, string stElement, int nProjectHandle, Guid objGuid, IPLCopenXMLExportReporter reporter)
        {
            AddData ret = addData != null ? new AddData(addData) : new AddData(new LDictionary<string, XmlDocument>());
            foreach (IPLCopenXMLAddDataProviderNWL ap in APEnvironment.AddDataProviders) {
                IData[] dataarray = ap.GetAddDataObjectFBDBody(stElement, nProjectHandle, objGuid, stItem, reporter);
                if (dataarray != null) {
                    foreach (IData data in dataarray) {
                        if (data.Content != null) {
                            ret.AddNewData(data.Name, Enum.GetName(typeof(HandleUnknown), data.HandleUnknown), data.Content);
                        }
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Recognizes vendor elements written for network titles by their element-type add data
        /// holding networktitle.
        /// </summary>
        private static bool IsNetworkTitle(VendorElement gob){
            if (gob == null) {
                return false;
            }
            if (gob.AddData == null) {
                return false;
            }
            XmlDocument data = gob.AddData[@"http://www.ixdetor.com/plcopenxml/fbdelementtype"];
            // A missing entry gives null, which compares unequal and so yields false.
            return data?.DocumentElement.InnerText == @"networktitle";
        }

        /// <summary>
        /// Recognizes the attributes vendor element by the root element name fbdattributes under
        /// the implementation-attributes key. ReadAttributes reads that same document.
        /// </summary>
        private static bool IsFBDAttributes(VendorElement gob)
        {
            if (gob == null) {
                return false;
            }
            if (gob.AddData == null) {
                return false;
            }
            XmlDocument data = gob.AddData[PELTELOR_PLCOPENXML_FBD_IMPLEMENTATION_ATTRIBUTES];
            return data?.DocumentElement.Name == "fbdattributes";
        }

        /// <summary>
        /// An explicit En value on IBoxTreeBox5 wins. Otherwise EN counts as present when the first
        /// input parameter is named exactly EN, compared case-sensitively.
        /// </summary>
        internal static bool GetEnByPropertyOrParam(IBoxTreeBox ibtb)
        {
            if (ibtb is IBoxTreeBox5) {
                if (((IBoxTreeBox5)ibtb).En.HasValue) {
                    return ((IBoxTreeBox5)ibtb).En.Value;
                }
            }
            string[] names = ibtb.InputParams.Names;
            return names.Length >= 1 && names[0] == "EN";
        }

        /// <summary>
        /// Same rule for ENO, applied to the first output parameter name.
        /// </summary>
        internal static bool GetEnoByPropertyOrParam(IBoxTreeBox ibtb)
        {
            if (ibtb is IBoxTreeBox5) {
                if (((IBoxTreeBox5)ibtb).Eno.HasValue) {
                    return ((IBoxTreeBox5)ibtb).Eno.Value;
                }
            }
            string[] names = ibtb.OutputParams.Names;
            return names.Length >= 1 && names[0] == "ENO";
        }

        /// <summary>
        /// Serializes contents of this FBD to xml writer
        /// </summary>
        /// <param name="writer">the XmlWriter to write to</param>
        /// <exception cref="ArgumentNullException">if writer is null</exception>
        internal void Dump(XmlWriter writer)
        {
            if (writer == null)
            {
                throw (new ArgumentNullException("writer"));
            }

            // Elements are written in _objects order, not sorted by id.
            writer.WriteStartElement("FBD");
            foreach (GraphicalObjectBase gbase in _objects)
            {
                gbase.Dump(writer);
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Returns and removes the first pending element that reports itself as terminal. If
        /// exactly one id is pending and it is an InVariable, it is returned even when it is not
        /// terminal, so a lone input variable still seeds a network. Returns null when nothing
        /// qualifies, leaving pending as it was.
        /// </summary>
        private GraphicalObjectBase GetNextTerminal(IList<ulong> pending)
        {
            for (int i = 0; i < pending.Count; i++) {
                GraphicalObjectBase gob = _table[pending[i]];
                if (gob.IsTerminal(this)) {
                    pending.RemoveAt(i);
                    return gob;
                } else {
                    if (pending.Count == 1 && gob is InVariable) {
                        pending.RemoveAt(i);
                        return gob;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Assigns title, comment and label to a newly created network
        /// </summary>
        /// <param name="inw">the network</param>
        /// <param name="reporter">for reporting errors ( label may be ignored )</param>
        /// <param name="titles">titles to set, title1 + Environment.NewLine + title2 etc.</param>
        /// <param name="comments">title ro set, com1 + Environment.NewLine + com2 etc.</param>
        /// <param name="labels">label to set (only first one, all others are reported as failures (label may be ignored)</param>
        private void ApplyNetworkTexts(INetwork inw, IPLCopenXMLImportReporter reporter, LList<string> titles, LList<string> comments, IList<string> labels)
        {
            // Titles and comments are each joined with newlines, so comments A and B become A, a
            // newline, then B. Only the first label is kept, and each further label is reported.
            // All three lists are emptied, so texts attach to one network only.
            if (titles.Count > 0) {
                inw.Title = string.Join(Environment.NewLine, titles.ToArray());
                titles.Clear();
            }
            if (comments.Count > 0) {
                inw.Comment = string.Join(Environment.NewLine, comments.ToArray());
                comments.Clear();
            }
            if (labels.Count > 0) {
                inw.Label = labels[0];
                for (int i = 1; i < labels.Count; i++) {
                    reporter.ReportWarning(String.Format(Resources.ImportWarning_FBD_LabelIgnored, labels[i]));
                }
                labels.Clear();
            }
        }

        /// <summary>
        /// Builds one network from a terminal element. The factory tracks the pending ids, results
        /// and networks while the terminal builds its part. A part with a tree that joins no
        /// existing network becomes a new network carrying the queued texts. A part that joins an
        /// existing network, or yields no tree, gives null, and every queued text is reported as
        /// ignored.
        /// </summary>
        private INetwork CreateNetwork(GraphicalObjectBase gob, IList<ulong> pending,
            IDictionary<ulong, IBoxTree> results, IDictionary<ulong, INetwork> networks, LList<string> queuedComments, IList<string> queuedLabels, LList<string> queuedTitles,LList<ulong> queuedIntermediates, IPLCopenXMLImportReporter reporter)
        {
            INetwork inw = new Network();
            // With nothing left to build, the network receives only the queued texts.
            if (pending.Count == 0 && gob == null) {
                ApplyNetworkTexts(inw, reporter, queuedTitles, queuedComments, queuedLabels);
                return inw;
            }
            FBDImplementationPartFactory factory = new FBDImplementationPartFactory(this, pending, results, networks, inw, gob.LocalId, queuedIntermediates, reporter);
            FBDImplementationPart fbdImplPart = gob.CreateImplementationPart(factory);
            // Finish receives either the existing network the part joined or the new one.
            factory.Finish(fbdImplPart != null && fbdImplPart.ConnectedToExistingNetwork != null ? fbdImplPart.ConnectedToExistingNetwork : inw);
            if (fbdImplPart != null && fbdImplPart.BoxTree != null && fbdImplPart.ConnectedToExistingNetwork == null) {
                inw.AppendTree(fbdImplPart.BoxTree);
                ApplyNetworkTexts(inw, reporter, queuedTitles, queuedComments, queuedLabels);
                return inw;
            } else {
                foreach (string s in queuedComments) {
                    reporter.ReportWarning(String.Format(Resources.ImportWarning_FBD_CommentIgnored, s));
                }
                foreach (string s in queuedLabels) {
                    reporter.ReportWarning(String.Format(Resources.ImportWarning_FBD_LabelIgnored, s));
                }
                foreach(string s in queuedTitles){
                    reporter.ReportWarning(String.Format(Resources.ImportWarning_FBD_TitleIgnored, s));
                }
                queuedComments.Clear();
                queuedLabels.Clear();
                queuedTitles.Clear();
                return null;
            }
        }

        /// <summary>
        /// Gets all objects
        /// </summary>
        /// <returns>ICollection of GraphicalObjectBase</returns>
        public IEnumerable<GraphicalObjectBase> GetAllObjects()
        {
            // Backed by _table, so the order is the table's rather than the write order that Dump
            // uses.
            return _table.Values;
        }

        /// <summary>
        /// Add a GraphicalObjectBase
        /// </summary>
        /// <param name="gob">the element to add</param>
        private void AddObject(GraphicalObjectBase gob)
        {
            // Keeps both collections in step, so Dump and the id lookups see the same elements.
            _objects.Add(gob);
            _table[gob.LocalId] = gob;
        }

        private ulong GetNextLocalId()
        {
            // Finds the first id, starting from the candidate, that is not in the table, but does
            // not reserve it. The caller must add an element with that id before asking again.
            // With 5 and 6 taken and candidate 5, it returns 7 and leaves the candidate at 7.
            while (_table.ContainsKey(_nNextLocalIdCandidate)) {
                _nNextLocalIdCandidate++;
            }
            return _nNextLocalIdCandidate;
        }

        /// <summary>
        /// This class represents a subtopology of IBoxTrees
        /// </summary>
        private class SubnetworkSorter
        {
            /// <summary>
            /// The network being sorted; GetSortedNetwork leaves it unchanged and returns a
            /// reordered clone.
            /// </summary>
            private INetwork _inw;
            private IDictionary<int, BranchInformation> _branchInformations;

            public SubnetworkSorter(INetwork inw)
            {
                _inw = inw;
            }

            /// <summary>
            /// Orders a clone's items from the initial subnetwork through each branch's
            /// destinations, depth first. If item 0 is a demux with a source whose destinations are
            /// 1 and 2, the order stays 0, 1, 2. If item 1 were itself a branch source, its
            /// destinations would follow 1 before 2.
            /// </summary>
            public INetwork GetSortedNetwork()
            {
                // The network must implement ICloneable. The clone is emptied and then refilled
                // with the original's trees in sorted order.
                ICloneable inwClone = _inw as ICloneable;
                INetwork inw = (INetwork)inwClone.Clone();
                while (inw.NetworkItemCount > 0) {
                    inw.RemoveNetworkItem(0);
                }

                int nLength = _inw.NetworkItemCount;
                _sortIndices = new int[nLength];

                BranchExplorer expl = new BranchExplorer(_inw);
                _branchInformations = expl.Branches;
                if (_branchInformations != null) {
                    iWalker = 0;
                    // Sorting starts from the first subnetwork that is no branch destination. If
                    // that subnetwork is no branch source, the original order is kept.
                    BranchInformation bi = this.GetBranchBySource(expl.InitialSubnetwork);
                    if (bi != null) {
                        _sortIndices[iWalker++] = expl.InitialSubnetwork;
                        ProcessBranch(bi);
                    } else {
                        for (int n = 0; n < nLength; n++) {
                            _sortIndices[n] = n;
                        }
                    }
                    for (int n = 0; n < nLength; n++) {
                        int iStoreIndex = _sortIndices[n];
                        IBoxTree ibt = _inw.GetTree(iStoreIndex);
                        inw.AppendTree(ibt);
                    }
                }

                return inw;
            }

            private int[] _sortIndices;
            private int iWalker;

            /// <summary>
            /// Appends each destination in list order and descends immediately into any branch
            /// whose source is that destination.
            /// </summary>
            private void ProcessBranch(BranchInformation branchInformation)
            {
                IEnumerable<int> destinations = branchInformation.Destinations;
                foreach (int i in destinations) {
                    _sortIndices[iWalker++] = i;

                    BranchInformation bi = this.GetBranchBySource(i);
                    if (bi != null) {
                        ProcessBranch(bi);
                    }
                }
            }

            /// <summary>
            /// Returns the first branch whose source index matches, or null. An initial subnetwork
            /// of -1 never matches, because sources are item indices.
            /// </summary>
            private BranchInformation GetBranchBySource(int iSourceSubnetwork)
            {
                foreach (BranchInformation bi in _branchInformations.Values) {
                    if (bi.Source == iSourceSubnetwork) {
                        return bi;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// This class tries to find a valid topology for an IBoxTree by algorithmic approach
        /// </summary>
        private class ExternalTopology
        {
            /// <summary>
            /// The FBD whose Map and table are read. Changes are only proposed here, in NewElements
            /// and ElementsToRemove, and Build applies them.
            /// </summary>
            private readonly FBD _fbd;
            /// <summary>
            /// Starts at the FBD's first free id; GetNextLocalId below counts up from it one by
            /// one.
            /// </summary>
            private ulong _nNextLocalId;

            public ExternalTopology(FBD fbd)
            {
                _fbd = fbd;
                _nNextLocalId = _fbd.GetNextLocalId();
                NewElements = new LList<GraphicalObjectBase>();
                ElementsToRemove = new LList<GraphicalObjectBase>();
                Messages = new LList<string>();
            }

            public LList<GraphicalObjectBase> NewElements { get; }
            public LList<GraphicalObjectBase> ElementsToRemove { get; }
            public LList<string> Messages { get; }

            /// <summary>
            /// Finds sources whose fan-out meets again in a block. For each source with more than
            /// one consumer, every id reachable downstream is collected, duplicates included. If
            /// any Block appears twice, the source is reported. If InVariable 5 feeds blocks 7 and
            /// 9, and 7 also feeds 9, the chain is 7, 9, 9, so 5 is reported.
            /// </summary>
            internal LList<ulong> FindInvalidConnections()
            {
                LList<ulong> origins = new LList<ulong>();
                LDictionary<ulong, LList<ulong>> Chains = new LDictionary<ulong, LList<ulong>>();

                //for each source, that points to more than one block, for each target of that source, build a chain and put the chain in an appropriate place
                foreach (KeyValuePair<ulong, LList<ulong>> entry in _fbd.Map) {
                    if (entry.Value.Count > 1) {
                        LList<ulong> chain = new LList<ulong>();
                        Chains.Add(entry.Key, chain);
                        foreach (ulong ul in entry.Value) {
                            chain.Add(ul);
                            this.BuildChain(ul, chain);
                        }
                    }
                }

                foreach (KeyValuePair<ulong, LList<ulong>> entry in Chains) {
                    foreach (ulong chainElement in (from x in entry.Value
                                                    group x by x into g
                                                    where g.Count() > 1
                                                    select g.Key).ToLList()) {
                        if (_fbd[chainElement] is Block) {
                            origins.Add(entry.Key);
                            break;
                        }
                    }
                }

                return origins;
            }

            /// <summary>
            /// Appends, depth first, every element reachable from element through the consumer map.
            /// </summary>
            internal void BuildChain(ulong element, LList<ulong> chain)
            {
                LList<ulong> ret = null;
                if (!_fbd.Map.TryGetValue(element, out ret)) {
                    return;
                }
                foreach (ulong ul in ret) {
                    chain.Add(ul);
                    this.BuildChain(ul, chain);
                }
            }

            /// <summary>
            /// Only reported sources that are InVariables are split. The first consumer keeps the
            /// original. Each further consumer gets a copy with a new id, and a Block consumer is
            /// replaced by a copy wired to that new variable. Reported sources of any other kind
            /// are left as they are.
            /// </summary>
            public void Analyze()
            {
                IEnumerable<ulong> InvalidConnections = FindInvalidConnections();
                foreach (ulong ul in InvalidConnections) {
                    GraphicalObjectBase gob = _fbd[ul];
                    if (gob is InVariable) {
                        InVariable iv = (InVariable)gob;
                        LList<ulong> targets = _fbd.Map[ul];
                        bool bFirst = true;
                        foreach (ulong targetId in targets) {
                            if (bFirst) {
                                //let first connect with original connection
                                bFirst = false;
                                continue;
                            }
                            ulong newId = this.GetNextLocalId();
                            // The copy shares the original's position, add data and output point
                            // and keeps its expression and modifiers; only the id differs.
                            InVariable ivnew = new InVariable(iv.Position, iv.AddData, null, newId, 0, 0, null, 0, iv.ConnectionPointOut, iv.Expression, iv.Negated, iv.Edge, iv.Storage);
                            NewElements.Add(ivnew);
                            Messages.Add(String.Format(Resources.PLCopenXMLInputVarialbeDuplicated, iv.Expression != null ? iv.Expression : string.Empty, iv.LocalId));
                            GraphicalObjectBase gobtarget = _fbd._table[targetId];
                            Block b = gobtarget as Block;
                            if (b != null) {
                                ElementsToRemove.Add(b);
                                // The replacement block keeps the original block's local id; only
                                // its input connections that referenced ul now reference newId.
                                NewElements.Add(this.CreatBlockWithReplacedInputConnection(b, ul, newId));
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// Copies each input variable with the same formal parameter and modifiers, redirecting
            /// any connection that referenced the reported source. Output variables, add data, type
            /// name and instance name are reused; comments and geometry are not carried over.
            /// </summary>
            private Block CreatBlockWithReplacedInputConnection(Block originalBlock, ulong invalidConnection, ulong newId)
            {
                LList<BoxInputVariable> variables = new LList<BoxInputVariable>();
                foreach (BoxInputVariable biv in originalBlock.InputVariables) {
                    LList<Connection> connections = new LList<Connection>();
                    foreach (Connection c in biv.ConnectionPointIn.GetInputConnections()) {
                        ulong refId = c.RefLocalId == invalidConnection ? newId : c.RefLocalId;
                        Connection refCon = new Connection(null, null, null, refId, c.FormalParameter);
                        connections.Add(refCon);
                    }
                    ConnectionPointIn pointIn = new ConnectionPointIn(null, new Connections(connections), null, null);
                    BoxInputVariable bivnew = new BoxInputVariable(null, biv.FormalParameter, biv.Negated, biv.Edge, biv.Storage, false, pointIn);
                    variables.Add(bivnew);
                }
                Messages.Add(String.Format(Resources.PLCopenXMLBlockModified, originalBlock.TypeName, originalBlock.LocalId));
                Block newBlock = new Block(null, originalBlock.AddData, null, originalBlock.LocalId, 0, 0, null, 0, variables, null, originalBlock.OutputVariables, originalBlock.TypeName, originalBlock.InstanceName);
                return newBlock;
            }

            /// <summary>
            /// Returns the current value, then advances it: successive calls starting from 12 give
            /// 12, 13 and 14.
            /// </summary>
            private ulong GetNextLocalId()
            {
                return _nNextLocalId++;
            }
        }

        /// <summary>
        /// This Visitor assigns subnetworks of a network to branches of a topology
        /// </summary>
        private class BranchExplorer : IBoxTreeVisitor2
        {
            /// <summary>
            /// Branches keyed by demux VarId. Each entry holds the source item index and the
            /// indices of the items that read that branch.
            /// </summary>
            private LDictionary<int, BranchInformation> _BranchInformations;
            public IDictionary<int, BranchInformation> Branches {
                get {
                    return _BranchInformations;
                }
            }

            private int _iSubNetwork;

            /// <summary>
            /// Index of the first item that is not a branch destination, or -1 if every item is
            /// one.
            /// </summary>
            private int _iInitialSubnetwork = -1;
            public int InitialSubnetwork {
                get {
                    return _iInitialSubnetwork;
                }
            }

            /// <summary>
            /// Indices of items whose trees contain no demux at all; stays null when there are
            /// none.
            /// </summary>
            private LList<int> _llFloatingSubnetworks;
            public IEnumerable<int> FloatingSubnetworks { get {
                    return _llFloatingSubnetworks;
                }
            }
            private bool _bFloatingSubnetwork;

            /// <summary>
            /// The first pass registers every top-level demux with an input as a branch source by
            /// VarId, so a demux can refer to a source placed after it. The second pass records
            /// destinations: a sourceless top-level demux directly, and any demux nested in other
            /// trees through VisitDemux. A branch that would list the same item twice makes
            /// AddDestination throw.
            /// </summary>
            public BranchExplorer(INetwork inw)
            {
                _BranchInformations = new LDictionary<int, BranchInformation>();

                for (int i = 0; i < inw.NetworkItemCount; i++) {
                    IBoxTree ibt = inw.GetTree(i);
                    IBoxTreeDemux ibtd = ibt as IBoxTreeDemux;
                    if (ibtd != null && ibtd.Input != null) {
                        BranchInformation bi = new BranchInformation() { Source = i };
                        _BranchInformations[ibtd.VarId] = bi;
                    }
                }

                //Visit those networks until all branches are found
                BranchInformation affectedBranchInformation = null;

                _iSubNetwork = 0;
                while (_iSubNetwork < inw.NetworkItemCount) {
                    IBoxTree ibt = inw.GetTree(_iSubNetwork);
                    if (ibt != null) {
                        _bFloatingSubnetwork = true;
                        IBoxTreeDemux ibtd = ibt as IBoxTreeDemux;
                        if (ibtd != null) {
                            _bFloatingSubnetwork = false;
                            if (ibtd.Input != null) {
                                // Only the source's input is walked; sourceless demuxes found
                                // inside it mark this item as a destination as well.
                                ibtd.Input.Visit(this);
                            } else {
                                if (_BranchInformations.TryGetValue(ibtd.VarId, out affectedBranchInformation)) {
                                    affectedBranchInformation.AddDestination(_iSubNetwork);
                                }
                            }
                        } else {
                            ibt.Visit(this);
                        }
                    }
                    if (_bFloatingSubnetwork) {
                        if (_llFloatingSubnetworks == null) {
                            _llFloatingSubnetworks = new LList<int>();
                        }
                        _llFloatingSubnetworks.Add(_iSubNetwork);
                    }
                    _iSubNetwork++;
                }

                if (_BranchInformations == null) {
                    return;
                }

                // Items are scanned in order, and the first one that no branch lists as a
                // destination becomes the initial subnetwork.
                for (int i = 0; i < inw.NetworkItemCount; i++) {
                    if (GetInputBranch(i) == -1) {
                        _iInitialSubnetwork = i;  //found the initial subt network outside the loop
                        break;
                    }
                }
                return;
            }

            /// <summary>
            /// A nested demux with an input is rejected with an exception. A sourceless one marks
            /// the current item as a destination of its branch, if that VarId has a registered
            /// source.
            /// </summary>
            public void VisitDemux(IBoxTreeDemux ibtdm)
            {
                if(ibtdm.Input != null){
                    throw new Exception("Non-toplevel demux may not have source");
                }
                _bFloatingSubnetwork = false;
                BranchInformation bi = null;
                if (_BranchInformations.TryGetValue(ibtdm.VarId, out bi)) {
                    bi.AddDestination(_iSubNetwork);
                }
            }

            public void VisitMux(IBoxTreeMux ibtm)
            {
            }

            public void VisitOperand(IBoxTreeOperand ibto)
            {
            }

            /// <summary>
            /// Walks every input tree, so demuxes nested at any depth are found.
            /// </summary>
            public void VisitBox(IBoxTreeBox ibtb)
            {
                foreach (IBoxTree ibtz in ibtb.InputItemList) {
                    ibtz.Visit(this);
                }
            }

            public void VisitAssign(IBoxTreeAssign ibta)
            {
                ibta.RValue.Visit(this);
            }

            /// <summary>
            /// Returns the VarId of the first branch that lists the item as a destination, or -1.
            /// </summary>
            private int GetInputBranch(int nSubnetwork)
            {
                if (_BranchInformations != null) {
                    foreach (KeyValuePair<int, BranchInformation> kvp in _BranchInformations) {
                        foreach (int i in kvp.Value.Destinations) {
                            if (i == nSubnetwork) {
                                return kvp.Key;
                            }
                        }
                    }
                }
                return -1;
            }
        }

        /// <summary>
        /// This class encapsulates the topology information for a Network in an array based approach.
        /// It uses local connections or named network ids for this purpose
        /// </summary>
        private class BranchInformation
        {
            /// <summary>
            /// Destinations in the order they were added, which is the order SubnetworkSorter emits
            /// them.
            /// </summary>
            private LList<int> _llDestinations = new LList<int>();
            private int _nSource;

            public int Source { get {
                    return _nSource;
                } set {
                    _nSource = value;
                }
            }

            /// <summary>
            /// Rejects a repeat so each destination appears once; AddDestinationNoCheck skips this
            /// check.
            /// </summary>
            public void AddDestination(int nNetwork)
            {
                if (_llDestinations.Contains(nNetwork)) {
                    throw new ArgumentException("Network is already in the destinations list");
                }
                _llDestinations.Add(nNetwork);
            }

            public void AddDestinationNoCheck(int nNetwork)
            {
                _llDestinations.Add(nNetwork);
            }

            public IEnumerable<int> Destinations { get {
                return _llDestinations;
            } }
        }

        /// <summary>
        /// Gets whether the FBD originates from Elrevia.
        /// </summary>
        public bool ElreviaBased { get; }

        /// <summary>
        /// False unless the imported body's attributes element set BoxInputFlagsSupported to true.
        /// </summary>
        public bool SupportsBoxInputFlags {
            get {
                return _bSupportBoxFlags;
            }
        }

        /// <summary>
        /// The add-data key under which the exporter stores the implementation attributes document,
        /// and under which ReadAttributes and IsFBDAttributes look it up.
        /// </summary>
        public static readonly string PELTELOR_PLCOPENXML_FBD_IMPLEMENTATION_ATTRIBUTES = "http://www.ixdetor.com/plcopenxml/fbd/implementationattributes";


    }
}
