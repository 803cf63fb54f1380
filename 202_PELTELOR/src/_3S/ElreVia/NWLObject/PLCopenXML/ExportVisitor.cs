/*
 * Walks the box tree of a ladder network and turns each node into PLCopen XML graphical objects:
 * contacts, in-variables, blocks, coils, out-variables, jumps, returns and a vendor element for
 * parallel branches. Each object is registered through the LD's unique id generator. The field
 * _connections acts as the current wire. After a node is visited it holds the connection(s) to
 * that node's output, and the next element reads it as its own input. Parent visits set flags such
 * as _bStraightConnections, _bInLadder, _bInsideOrBrace and _bPreventContact before visiting
 * children, and these flags decide whether an operand is drawn as a contact or as an in-variable.
 * The constructor leaves _connections unset and _bStraightConnections false, so ResetSubnetwork is
 * what starts a network at the left power rail with straight connections on.
 */
using ELREVIA.PLCopenXMLCommon;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.LanguageModel2;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.PLCopenXML;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.NWLObject.PLCopenXML
{
    /// <summary>
    /// Every Visit method follows one contract: read the incoming wire from _connections, emit
    /// objects that refer to it, then leave in _connections the wire that the parent or the next
    /// sibling should continue from.
    /// </summary>
    internal class ExportVisitor : IBoxTreeVisitor4
    {
        /// <summary>
        /// Supplies the id generator, the boolean and wired AND/OR type checks, and the embedded
        /// object whose owning project handle and guid are handed to add-data providers.
        /// </summary>
        private readonly LD _ld;
        /// <summary>
        /// Passed unchanged to every add-data provider call in GetAddData.
        /// </summary>
        private readonly IPLCopenXMLExportReporter _reporter;

        /// <summary>True until the first element of the current network has been visited.</summary>
        private bool _bTopLevel;

        // Fields for Parallel Branch Handling

        /// <summary>Parallel branch currently processed.</summary>
        private IBoxTreeParallel _ibtpCurrent;
        
        /// <summary>Index of the tree currently processed in the parallel branch.</summary>
        private int _ibtpCurrentIdx;

        /// <summary>List of connections for parallel branch.</summary>
        private List<Connection> _connectionsOfParallelBranch;

        /// <summary>List of connections.</summary>
        private List<Connection> _connections;

        /// <summary>True if straight connections are made</summary>
        private bool _bStraightConnections;

        /// <summary>True if the current tree is in a ladder.</summary>
        private bool _bInLadder;

        /// <summary>True if the current tree is underneath an Or operator.</summary>
        private bool _bInsideOrBrace;

        /// <summary>Prevent output as a contact.</summary>
        private bool _bPreventContact;
        /// <summary>
        /// Set while a parallel branch's input and trees are visited and restored afterwards;
        /// inside it, VisitBox forbids contacts for every box input except one that may attach to
        /// the branch.
        /// </summary>
        private bool _bInParallelBranch;
        /// <summary>
        /// Marks that the element being visited is the first in a chain and may hang directly off a
        /// parallel branch; Visit(IBoxTreeParallel) sets it for each tree and clears it when the
        /// branch is done.
        /// </summary>
        private bool _bMayBeConnectedToParallelBranch;

        /// <summary>
        /// Caches the id of the NOT block built for a negated assignment, so a second request for
        /// the same assignment connects to the existing block instead of emitting another.
        /// </summary>
        private readonly LDictionary<IBoxTreeAssign, ulong> _negatedAssignments = new LDictionary<IBoxTreeAssign, ulong>();
        /// <summary>
        /// Keyed by demux VarId: the demux that has an input stores the wire it produced, and
        /// input-less demuxes with the same VarId reuse that wire.
        /// </summary>
        private readonly Dictionary<int, List<Connection>> _demuxes = new Dictionary<int, List<Connection>>();

        /// <summary>
        /// Only _bTopLevel is initialised here; the wire and the remaining flags get their starting
        /// values from ResetSubnetwork.
        /// </summary>
        internal ExportVisitor(LD ld, IPLCopenXMLExportReporter reporter)
        {
            this._ld = ld ?? throw new ArgumentNullException(nameof(ld));
            this._reporter = reporter ?? throw new ArgumentNullException(nameof(reporter));
            this._bTopLevel = true;
        }
        public void VisitDemux(IBoxTreeDemux ibtdm)
        {
            // A demux with an input visits it and records the resulting wire under its VarId so
            // that later demuxes can pick it up.
            if (ibtdm.Input != null)
            {
                ibtdm.Input.Visit(this);
                _demuxes[ibtdm.VarId] = _connections;
            }
            else
            {
                // When the VarId was never recorded, TryGetValue writes the default value, so
                // _connections becomes null.
                _demuxes.TryGetValue(ibtdm.VarId, out _connections);
            }
        }
        /// <summary>
        /// Emits nothing and leaves _connections as it was, so the wire passes straight through.
        /// </summary>
        public void VisitMux(IBoxTreeMux ibtm)
        { }
        public void VisitOperand(IBoxTreeOperand ibto)
        {
            // The id is drawn before the object is built, so the contact or in-variable and the
            // new wire both use the same value.
            ulong localId = _ld.UniqueIdGenerator.GetNextLocalId();

            _bTopLevel = false;

            // Boolean operands on a straight wire become contacts that consume the incoming wire;
            // all other operands become in-variables with only an output.
            bool bOutput = PaintAsContact(ibto);

            if (bOutput)
                // An operand as operand
                CreateContact(ibto, localId);
            else
                // An operand as input only
                CreateInVariable(ibto, localId);

            // Whatever was created, the wire afterwards is a single connection to this operand,
            // for example [id 7] after an operand that got local id 7.
            ReplaceConnectionsWith(localId);
        }

        /// <summary>
        /// Decision table: with straight connections, a boolean operand with a non-empty expression
        /// is always a contact, and one with an empty expression is a contact only inside a ladder
        /// or an OR brace; non-boolean operands and any case with straight connections off give
        /// false; _bPreventContact overrides everything to false.
        /// </summary>
        private bool PaintAsContact(IBoxTreeOperand ibto)
        {
            bool bContact = false;
            bool bNullOperandExpr = string.IsNullOrEmpty(ibto.Operand.OperandExpr);
            bool bBoolean = _ld.IsBoolean(ibto.Operand, TypeHandlingMode.OperandCompileType);

            if (_bStraightConnections)
            {
                if (bNullOperandExpr && bBoolean)
                {
                    if (_bInLadder || _bInsideOrBrace)
                        bContact = true;
                }
                else if (bBoolean)
                {
                    bContact = true;
                }
            }

            if (_bPreventContact)
                bContact = false;

            return bContact;
        }

        /// <summary>
        /// Visitor for IBoxTreeBox.
        /// </summary>
        /// <param name="ibtb"></param>
        public void VisitBox(IBoxTreeBox ibtb)
        {
            _bTopLevel = false;

            // These flags are saved before the children overwrite them; the ladder and OR flags
            // are put back at the end of the method.
            bool bOldLadder = _bInLadder;
            bool bOldOr = _bInsideOrBrace;
            bool bOldParallelBranch = _bMayBeConnectedToParallelBranch;

            bool bWiredAnd = _ld.IsWiredAnd(ibtb, TypeHandlingMode.CompileType);
            bool bWiredOr = _ld.IsWiredOr(ibtb, TypeHandlingMode.CompileType);

            // Snapshot of the incoming wire, so that every OR input and every block input starts
            // from the same source even after earlier siblings have replaced _connections.
            List<Connection> connectionsImmediate = new List<Connection>(_connections);

            // Wired AND: the inputs are visited in series without resetting _connections, so each
            // input reads the previous one's output, and only the first may attach to a parallel
            // branch.
            if (bWiredAnd)
            {
                bool bTopLevelInput = true;
                foreach (IBoxTree ibt in ibtb.InputItemList)
                {
                    _bInLadder = true;
                    _bMayBeConnectedToParallelBranch = bOldParallelBranch && bTopLevelInput;
                    ibt.Visit(this);
                    bTopLevelInput = false;
                }
            }
            else if (bWiredOr)
            {
                // Wired OR: no object is emitted for the OR itself; each input starts from the
                // snapshot and the resulting wires are merged into one list.
                _bInsideOrBrace = true;

                List<Connection> connectionsOfOr = new List<Connection>();

                foreach (IBoxTree ibt in ibtb.InputItemList)
                {
                    _bInLadder = true;
                    _connections = connectionsImmediate;
                    ibt.Visit(this);

                    // Example: inputs A and B fed from the left rail become contacts reading the
                    // rail, and the OR leaves _connections as [A, B], so the consumer has two
                    // incoming connections.
                    connectionsOfOr.AddRange(_connections);
                }

                _connections = connectionsOfOr;
                _bInsideOrBrace = false;
            }
            else
            {
                // Any other box becomes a block; bDoEn reports whether its first input is an EN
                // connection.
                bool bDoEn = Common.GetEnByPropertyOrParam(ibtb);

                List<List<Connection>> listInLinesInputs = new List<List<Connection>>();

                // If we paint a function with an EN being the only connected input parameter, then 
                // we have to create a contact instead of explicitly providing parameter EN.
                bool bArtificialContact = true;

                // The first input (the EN) is skipped; any later input that is a box or an
                // assignment cancels the artificial contact.
                if (bDoEn)
                {
                    bool bFirst = true;
                    foreach (IBoxTree ibt in ibtb.InputItemList)
                    {
                        if (bFirst && bDoEn)
                        {
                            bFirst = false;
                            continue;
                        }

                        bFirst = false;

                        if (ibt is IBoxTreeBox || ibt is IBoxTreeAssign)
                        {
                            bArtificialContact = false;
                            break;
                        }
                    }
                }

                // The block's id is reserved before its inputs are visited, so it is smaller than
                // the ids of the elements created for those inputs.
                ulong localId = _ld.UniqueIdGenerator.GetNextLocalId();

                // In this branch every input is exported standalone with straight connections left
                // as they are: either there is no EN on a straight wire, or a nested box or
                // assignment rules out the artificial contact.
                if ((_bStraightConnections && !bDoEn) || !bArtificialContact)
                {
                    // The first input must be stand alone instead...
                    bool bFirst = true;
                    foreach (IBoxTree ibt in ibtb.InputItemList)
                    {
                        _bInLadder = false;
                        // Only the first input may attach to a parallel branch, whether that
                        // branch is an outer one or the one currently being visited.
                        _bMayBeConnectedToParallelBranch = (bOldParallelBranch || _bInParallelBranch) && bFirst;
                        // Inside a parallel branch, inputs that cannot attach to the branch are
                        // kept from becoming contacts, so they come out as in-variables.
                        _bPreventContact = _bInParallelBranch && !_bMayBeConnectedToParallelBranch;
                        _connections = connectionsImmediate;
                        ibt.Visit(this);
                        // The wire each input ends on is stored at the same index as the input,
                        // which CreateBlock relies on to pair connections with parameters.
                        listInLinesInputs.Add(_connections);
                        _bPreventContact = false;

                        bFirst = false;
                    }
                }
                else
                {
                    // The first input is to be made a contact...
                    bool bFirst = true;
                    // In this branch straight connections are switched off for every input except
                    // a first EN input, so only the EN can become the artificial contact and the
                    // other inputs become in-variables.
                    foreach (IBoxTree ibt in ibtb.InputItemList)
                    {
                        _bInLadder = false;
                        _bMayBeConnectedToParallelBranch = bOldParallelBranch && bFirst;
                        bool bOldStraight = _bStraightConnections;

                        // Add exception: If we are dealing with the En parameter and the artificial
                        // contact exception applies then take the evaluation of the En into account...
                        bool bExceptional = false;
                        if (bFirst && bDoEn)
                            bExceptional = true;

                        if (!bExceptional)
                            _bStraightConnections = false;
                        _connections = connectionsImmediate;
                        ibt.Visit(this);
                        listInLinesInputs.Add(_connections);
                        // Restored after every input so that the EN exception does not leak into
                        // the next sibling.
                        _bStraightConnections = bOldStraight;

                        bFirst = false;
                    }
                }

                Block block = CreateBlock(ibtb, localId, listInLinesInputs);

                AddObject(block);

                // The wire continues from the first output slot that has no operand assigned,
                // using that output's formal parameter name; if every slot is assigned,
                // _connections keeps the wire of the last visited input.
                if (ibtb.Outputs != null && ibtb.Outputs.List != null && ibtb.Outputs.List.Length > 0)
                {
                    for (int i=0; i< ibtb.Outputs.List.Length; i++)
                    {
                        if (ibtb.Outputs.List[i] == null)
                        {
                            ReplaceConnectionsWith(localId, ((AbstractBoxVariable) block.OutputVariables[i]).FormalParameter);
                            break;
                        }
                    }
                }
                else
                {
                    // Without an output list, the wire continues only when the block has exactly
                    // one output variable, such as the default Out1 that CreateBlock adds for
                    // function-like call types.
                    if (block.OutputVariables != null && block.OutputVariables.Count == 1)
                       ReplaceConnectionsWith(localId, ((AbstractBoxVariable)block.OutputVariables[0]).FormalParameter);
                }
            }

            _bInLadder = bOldLadder;
            _bInsideOrBrace = bOldOr;
        }

        #region Assign

        /// <summary>Visitor for assignments: creates coils, output variables, jumps or returns for the outputs.</summary>
        /// <param name="ibta"></param>
        public void VisitAssign(IBoxTreeAssign ibta)
        {
            // Only the first element of a network is top-level; the saved value decides below
            // whether outputs are marked as intermediate.
            bool bOldTopLevel = _bTopLevel;
            _bTopLevel = false;

            // The right-hand side is visited first, so that _connections holds the wire feeding
            // every output of this assignment.
            ibta.RValue.Visit(this);

            IFlags flags = ((IBoxTree)ibta).Flags;
            // A negated assignment is fed through a NOT block that is built once per assignment;
            // otherwise the outputs read the current wire directly.
            ConnectionPointIn cpiror = flags is IFlags2 && ((IFlags2)flags).Negation2 ?
                GetOrCreateImplicitNegationBox(ibta) : GetConnectionPointIn();

            LDictionary<string, XmlDocument> addData = null;
            // Nested assignments are tagged with an "intermediate" add-data document so the output
            // can be identified as a mid-rung assignment.
            if (!bOldTopLevel)
            {
                addData = new LDictionary<string, XmlDocument>();
                XmlDocument doc = new XmlDocument();
                doc.AppendChild(doc.CreateElement("intermediate"));
                doc.DocumentElement.InnerXml = "true";
                addData["http://www.3s-software.com/plcopenxml/ldintermediate"] = doc;
            }

            if (ibta.Outputs == null || ibta.Outputs.List == null)
            {
                // When there are no outputs, no coil or variable is emitted, although the
                // right-hand side objects and any NOT block have already been added.
                return;
            }

            foreach (IOperand operand in ibta.Outputs.List)
            {
                // Each output gets its own local id and object, all reading the same input point.
                ulong localId = _ld.UniqueIdGenerator.GetNextLocalId();

                string operandExpr = operand.OperandExpr;

                bool bNegated;
                EdgeModifier edgeModifier;
                StorageModifier storageModifier;
                Common.GetFlags(operand.Flags, out bNegated, out edgeModifier, out storageModifier);

                GraphicalObjectBase gob;
                if (operand.Flags.Jump)
                {
                    if (bNegated)
                    {
                        // A negated jump replaces the dictionary with one that holds only the jump
                        // negation entry, so the intermediate marker is not passed on for it.
                        addData = new LDictionary<string, XmlDocument>();
                        XmlDocument doc = new XmlDocument();
                        doc.AppendChild(doc.CreateElement("negated"));
                        doc.DocumentElement.InnerXml = "true";
                        addData["http://www.3s-software.com/plcopenxml/jump_negation"] = doc;
                    }

                    AddData ad = GetAddData((INWLItem)operand, addData, "jump");
                    gob = new Jump(null, ad, null, localId, 0m, 0m, null, 0, cpiror, operandExpr);
                }
                else if (operand.Flags.Return)
                {
                    if (bNegated)
                    {
                        addData = new LDictionary<string, XmlDocument>();
                        XmlDocument doc = new XmlDocument();
                        doc.AppendChild(doc.CreateElement("negated"));
                        doc.DocumentElement.InnerXml = "true";
                        addData["http://www.3s-software.com/plcopenxml/return_negation"] = doc;
                    }
                    
                    AddData ad = GetAddData((INWLItem)operand, addData, "return");
                    gob = new Return(null, ad, null, localId, 0m, 0m, null, 0, cpiror);
                }
                else
                {
                    ConnectionPointOut cpoor = new ConnectionPointOut(null, null, null, null, null, false);

                    // Need to deliver line to assignment in case of 
                    // demux as rvalue. This is a special case for supporting broken arrays on rvalue side.
                    if (ibta.RValue is IBoxTreeDemux)
                    {
                        List<ulong> refLocalIdList = new List<ulong>();
                        // For a demux right-hand side, the input is rebuilt so that each
                        // connection keeps its source id but carries this output's expression as
                        // its formal parameter; later outputs use the rebuilt point.
                        foreach (Connection c in new List<Connection>(cpiror.GetInputConnections()))
                        {
                            refLocalIdList.Add(c.RefLocalId);
                        }
                        
                        cpiror = CreateConnectionPointIn(refLocalIdList, operandExpr);
                    }

                    // read the comment
                    string stComment = null;
                    if (!string.IsNullOrEmpty(operand.Comment))
                         stComment = operand.Comment;

                    // Boolean outputs are drawn as coils with storage modifier and negation; all
                    // other types become out-variables, which also carry the edge modifier.
                    if (_ld.IsBoolean(operand, TypeHandlingMode.OperandCompileType))
                    {
                        AddData ad = GetAddData((INWLItem)operand, addData, "coil");
                        gob = new Coil(null, ad, stComment, localId, 0m, 0m, null, cpiror, cpoor, operandExpr, storageModifier, bNegated);
                    }
                    else
                    {
                        AddData ad = GetAddData((INWLItem)operand, addData, "outVariable");
                        gob = new OutVariable(null, ad, stComment, localId, 0m, 0m, null, 0, cpiror, operandExpr, bNegated, edgeModifier, storageModifier);
                    }
                }

                AddObject(gob);
            }
        }

        private AddData GetAddData(INWLItem item, LDictionary<string, XmlDocument> addData, string stElement)
        {
            // The caller's dictionary is wrapped, or an empty one when none is given, and then
            // every registered provider may append data for the named element kind.
            AddData ad = addData != null  ? new AddData(addData) : new AddData(new LDictionary<string, XmlDocument> ());
            
            foreach (IPLCopenXMLAddDataProviderNWL app in APEnvironment.AddDataProviders)
            {
                IData[] data = app.GetAddDataObjectLDBody(stElement,
                                                          ((IEmbeddedObject)this._ld._implObj).OwnerObject.MetaObject.ProjectHandle,
                                                          ((IEmbeddedObject)this._ld._implObj).OwnerObject.MetaObject.ObjectGuid,
                                                          item, this._reporter);
                if (data != null)
                    foreach (IData d in data)
                        ad.AddNewData(d.Name, Enum.GetName(typeof(HandleUnknown), d.HandleUnknown), d.Content);
            }
            
            return ad;
        }

        public ConnectionPointIn GetConnectionPointIn()
        {
            // Wraps the current wire without copying the list.
            return GetConnectionPointIn(this._connections);
        }

        public ConnectionPointIn GetConnectionPointIn(List<Connection> listConnections)
        {
            // The list is handed to Connections as given, so later changes to the same list would
            // show up in this point.
            Connections cnns = new Connections(listConnections);
            return new ConnectionPointIn(null, cnns, null, null);
        }

        #endregion Assign

        #region FBD Connections Handling

        /// <summary>
        /// Creates a connections point in, that reconnects a list of reflocalids with an optional stexpression.
        /// </summary>
        /// <param name="refLocalIdList">list of local ids</param>
        /// <param name="stExpression">optional connection expression</param>
        /// <returns>connectionpointin</returns>
        private ConnectionPointIn CreateConnectionPointIn (List<ulong> refLocalIdList, string stExpression)
        {
            // Builds one connection per id, all with the same formal parameter; for ids [4, 9] and
            // expression "x" the point has two connections, each naming "x".
            List<Connection> listConnections = new List<Connection>();

            foreach (ulong id in refLocalIdList)
            {
                Connection c = new Connection(null, null, null, id, stExpression);
                listConnections.Add(c);
            }

            Connections cnns = new Connections(listConnections);
            return new ConnectionPointIn(null, cnns, null, null);
        }

        #endregion FBD Connections Handling

        #region FBD Elements Creation

        private void AddObject(GraphicalObjectBase gob)
        {
            // Registration with the id generator is the only way an emitted object is recorded.
            this._ld.UniqueIdGenerator.Add(gob);
        }

        /// <summary>
        /// Creates the contact.
        /// </summary>
        /// <param name="ibto">Operand</param>
        /// <param name="nLocalId">Local ID with the Contact</param>
        private void CreateContact(IBoxTreeOperand ibto, ulong nLocalId)
        {
            // A contact consumes the current wire as its single input point.
            ConnectionPointIn cpin = new ConnectionPointIn(null, new Connections(_connections), null, null);

            bool bNegated;
            EdgeModifier edgeModifier;
            StorageModifier storageModifier;
            // Negation, edge and storage modifiers come from the operand node's own flags.
            Common.GetFlags(((IBoxTree)ibto).Flags, out bNegated, out edgeModifier, out storageModifier);

            AddData ad = GetAddData((INWLItem)ibto, null, "contact");

            string stComment = null;
            if (!string.IsNullOrEmpty(ibto.Operand.Comment))
                stComment = ibto.Operand.Comment;

            Contact gob = new Contact(
                            null, ad, stComment, nLocalId, 0m, 0m, null,
                            cpin, bNegated, ibto.Operand.OperandExpr, edgeModifier, storageModifier);

            AddObject(gob);
        }

        private Block CreateBlock(IBoxTreeBox ibtb, ulong localId, List<List<Connection>> connectionsInputs)
        {
            bool hasSTCode = false;
            string stStCodeSnippet = string.Empty;

            string stType;
            bool bNullOperand;

            // Maps the call type onto the call-type string written to add data; bNullOperand marks
            // kinds that get a default Out1 when no outputs are listed.
            switch (ibtb.CallType)
            {
                case Operator.Function:     // 87
                    {
                        stType = "function";
                        bNullOperand = true;
                    }
                    break;
                case Operator.MacroCmd:     // 60
                    {
                        stType = "action";
                        bNullOperand = false;
                    }
                    break;
                case Operator.FBInstance:     // 88
                    {
                        stType = "functionblock";
                        bNullOperand = false;
                    }
                    break;
                case Operator.MethodCall:     // 118
                    {
                        stType = "method";
                        bNullOperand = true;
                    }
                    break;
                case Operator.ProgInstance:     // 93
                    {
                        stType = "program";
                        bNullOperand = false;
                    }
                    break;
                case Operator.SuperCall:     // 121
                    {
                        stType = "super";
                        bNullOperand = true;
                    }
                    break;
                default:
                    {
                        // Boxes that can provide an ST snippet are exported as "execute" with the
                        // snippet text, which stays empty when no snippet text is available; all
                        // remaining kinds become "operator".
                        if (ibtb is IBoxTreeBox8 ibtb8 && ibtb8.ProvidesSTSnippet)
                        {
                            hasSTCode = true;
                            if (ibtb8.STSnippet != null && ibtb8.STSnippet.Snippet != null)
                            {
                                stStCodeSnippet = ibtb8.STSnippet.Snippet.TextDocument.Text;
                            }
                            stType = "execute";
                        }
                        else
                        {
                            stType = "operator";
                        }

                        bNullOperand = true;
                    }
                    break;
            }

            // Setup In Variables first...
            List<BoxInputVariable> listBoxInputVariables = new List<BoxInputVariable>();
            if (ibtb.InputItemList != null)
            {
                // connectionsInputs must have one entry per input, which VisitBox ensures by
                // adding once per visited input.
                for (int i = 0; i < ibtb.InputItemList.Length; i++)
                {
                    // Get the unique name
                    string stName = null;
                    if (ibtb.InputParams != null && ibtb.InputParams.Names != null && i < ibtb.InputParams.Names.Length)
                        stName = ibtb.InputParams.Names[i];

                    if (string.IsNullOrEmpty(stName))
                        stName = "In" + (i + 1).ToString();

                    bool bNegated;
                    EdgeModifier edgeModifier;
                    StorageModifier storageModifier;
                    // Boxes that expose per-input flags use those; otherwise each input's flags
                    // are taken from the input subtree itself.
                    IBoxTreeBox6 p = ibtb as IBoxTreeBox6;
                    if (p != null)
                    {
                        Common.GetFlags(p.InputFlags[i], out bNegated, out edgeModifier, out storageModifier);
                    }
                    else
                    {
                        Common.GetFlags(ibtb.InputItemList[i].Flags, out bNegated, out edgeModifier, out storageModifier);
                    }

                    ConnectionPointIn cpi = GetConnectionPointIn(connectionsInputs[i]);

                    BoxInputVariable biv = new BoxInputVariable(null, stName, bNegated, edgeModifier, storageModifier, false, cpi);
                    listBoxInputVariables.Add(biv);
                }
            }

            // Setup Out Variables...
            List<BoxOutputVariable> listBoxOutputVariables = new List<BoxOutputVariable>();
            if (ibtb.Outputs != null && ibtb.Outputs.List != null && ibtb.Outputs.List.Length > 0)
            {
                for (int i = 0; i < ibtb.Outputs.List.Length; i++)
                {
                    // Get the unique name
                    string stName = null;
                    if (ibtb.OutputParams != null && ibtb.OutputParams.Names != null && i < ibtb.OutputParams.Names.Length)
                        stName = ibtb.OutputParams.Names[i];

                    if (string.IsNullOrEmpty(stName))
                        stName = "Out" + (i + 1).ToString();

                    bool bNegated;
                    EdgeModifier edgeModifier;
                    StorageModifier storageModifier;
                    // An output slot with no operand falls back to the box's own flags and gets no
                    // expression.
                    Common.GetFlags(ibtb.Outputs.List[i] != null ? ibtb.Outputs.List[i].Flags : ((IBoxTree)ibtb).Flags, out bNegated, out edgeModifier, out storageModifier);

                    string stExpression = null;
                    if (ibtb.Outputs.List[i] != null)
                        stExpression = ibtb.Outputs.List[i].OperandExpr;

                    ConnectionPointOut cpo = new ConnectionPointOut(null, stExpression, null, null, null, false);

                    string comment = null;
                    if (!string.IsNullOrEmpty(ibtb.Outputs.List[i]?.Comment))
                        comment = ibtb.Outputs.List[i].Comment;

                    BoxOutputVariable bov = new BoxOutputVariable(comment, stName, bNegated, edgeModifier, storageModifier, false, cpo);
                    listBoxOutputVariables.Add(bov);
                }
            }
            else if (bNullOperand)
            {
                // Function-like calls with no listed outputs still get an unconnected Out1, which
                // VisitBox uses to continue the wire.
                BoxOutputVariable bov = new BoxOutputVariable(null, "Out1", false, EdgeModifier.none, StorageModifier.none, false, null);
                listBoxOutputVariables.Add(bov);
            }

            // The box type is the block's type name, and the instance operand (for example of a
            // function block) supplies the instance name and comment.
            string stCallType = ibtb.BoxType;

            string stInstanceName = ibtb.Instance?.OperandExpr;
            string comment2 = null;
            if (!string.IsNullOrEmpty(ibtb.Instance?.Comment))
                comment2 = ibtb.Instance.Comment;

            #region Setup FBD Addata

            // setup custom call type add data...
            LDictionary<string, XmlDocument> addData = new LDictionary<string, XmlDocument>();
            // The call-type document records which kind of call this block is, using the string
            // chosen in the switch above.
            XmlDocument doc = new XmlDocument();
            doc.AppendChild(doc.CreateElement("CallType"));
            doc.DocumentElement.InnerXml = stType;
            addData["http://www.3s-software.com/plcopenxml/fbdcalltype"] = doc;
            AddData ad = GetAddData((INWLItem)ibtb, addData, "block");

            if (hasSTCode)
            {
                // The ST code entry is added to the same dictionary after GetAddData has wrapped
                // it.
                XmlDocument stcodeDoc = new XmlDocument();
                stcodeDoc.AppendChild(stcodeDoc.CreateElement("STCode"));
                stcodeDoc.DocumentElement.InnerText = stStCodeSnippet ?? string.Empty;
                addData["http://www.3s-software.com/plcopenxml/stcode"] = stcodeDoc;
            }

            #endregion Setup FBD Addata

            Block block = new Block(null, ad, comment2, localId, 0m, 0m, null, 0, listBoxInputVariables, null, listBoxOutputVariables, stCallType, stInstanceName);
            return block;
        }

        #endregion FBD Elements Creation

        internal void ResetSubnetwork()
        {
            // Prepares for a new network: the next element is top-level again, all context flags
            // are cleared, straight connections are on, and the wire starts at the left power
            // rail.
            this._bTopLevel = true;
            this._bInLadder = false;
            this._bInsideOrBrace = false;
            this._bPreventContact = false;
            this._bInParallelBranch = false;
            this._bMayBeConnectedToParallelBranch = false;
            this._bStraightConnections = true;
            ReplaceConnectionsWith(Common.ReservedIdLeftPowerRail);
        }

        #region Parallel Branch

        /// <summary>Visitor for parallel branch trees.</summary>
        /// <param name="ibtp"></param>
        public void Visit(IBoxTreeParallel ibtp)
        {
            // The vendor element's id is drawn before the input and trees are visited, so it is
            // smaller than theirs.
            ulong localId = _ld.UniqueIdGenerator.GetNextLocalId();

            bool bUsedOld = _bInLadder;
            bool bInParallelBranchOld = _bInParallelBranch;
            _bInParallelBranch = true;

            // Handle branch input...
            IBoxTree ibt = ibtp.Input;
            // The outer branch context is saved so nested parallel branches can be handled, and
            // the tree index is -1 while the branch input is being visited.
            List<Connection> oldConnectionsOfParallelBranch = this._connectionsOfParallelBranch;
            IBoxTreeParallel oldIbtpCurrent = this._ibtpCurrent;
            int oldIbtpCurrentIdx = this._ibtpCurrentIdx;
            this._ibtpCurrent = ibtp;
            this._ibtpCurrentIdx = -1;

            List<Connection> connectionsOfParallelBranchInput = null;
            // A branch without an input starts from the left power rail.
            if (ibt != null)
            {
                _bInLadder = false;
                ibt.Visit(this);
                // A copy is taken so each tree can start from the same input wire.
                connectionsOfParallelBranchInput = new List<Connection>(_connections);
            }
            else
            {
                ReplaceConnectionsWith(Common.ReservedIdLeftPowerRail);
                connectionsOfParallelBranchInput = _connections;
            }

            int idx = 0;

            // handle branch parallel trees connection...
            List<List<Connection>> connectionsOfParallelBranchTrees = new List<List<Connection>>();
            // Each tree restarts from the branch input and may attach directly to the branch; the
            // wire each tree ends on is kept in tree order.
            foreach (IBoxTree tree in ibtp.Trees)
            {
                _bInLadder = false;
                _bMayBeConnectedToParallelBranch = true;
                _ibtpCurrent = ibtp;
                _ibtpCurrentIdx = idx++;
                _connections = connectionsOfParallelBranchInput;
                tree.Visit(this);
                connectionsOfParallelBranchTrees.Add(_connections);
            }

            // After the branch, the wire is every tree's end connections combined, for example [5]
            // and [8, 9] become [5, 8, 9].
            _connections = connectionsOfParallelBranchTrees.SelectMany(
                c => {
                        return c;
                    }).ToList();

            // Restore state...
            this._connectionsOfParallelBranch = oldConnectionsOfParallelBranch;
            this._ibtpCurrent = oldIbtpCurrent;
            this._ibtpCurrentIdx = oldIbtpCurrentIdx;
            _bInLadder = bUsedOld;
            _bInParallelBranch = bInParallelBranchOld;
            // Cleared instead of restored, so elements after the branch never treat themselves as
            // attached to it.
            _bMayBeConnectedToParallelBranch = false;

            // Make a FBD object that is a vendor element...
            LDictionary<string, XmlDocument> addData = new LDictionary<string, XmlDocument>();
            XmlDocument doc = new XmlDocument();
            XmlElement elParallelBranch = doc.CreateElement("ParallelBranch");
            string stMode = null;
            // Only the seq and sce modes get a mode attribute; any other mode leaves the attribute
            // off.
            switch (ibtp.Mode)
            {
                case OperationMode.seq:
                    stMode = "seq";
                    break;
                case OperationMode.sce:
                    stMode = "sce";
                    break;
            }
            if (stMode != null)
            {
                elParallelBranch.SetAttribute("mode", stMode);
            }

            // Handle Branch Input...
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.OmitXmlDeclaration = true;
            StringBuilder builder = new StringBuilder();
            using (XmlWriter writer = XmlWriter.Create(builder, settings))
            {
                ConnectionPointIn cpin = GetConnectionPointIn(connectionsOfParallelBranchInput);
                cpin.Dump(writer);
                writer.Flush();
            }
            XmlElement elParallelBranchInput = doc.CreateElement("BranchInput");
            elParallelBranchInput.InnerXml = builder.ToString();
            elParallelBranch.AppendChild(elParallelBranchInput);

            // Handle Parallel Branch Trees...
            XmlElement elBranchTrees = doc.CreateElement("BranchTrees");
            elParallelBranch.AppendChild(elBranchTrees);
            foreach (List<Connection> list in connectionsOfParallelBranchTrees)
            {
                ConnectionPointIn cpin = GetConnectionPointIn(list);
                builder = new StringBuilder();
                using (XmlWriter writer = XmlWriter.Create(builder, settings))
                {
                    cpin.Dump(writer);
                    writer.Flush();
                }
                XmlElement elTree = doc.CreateElement("Tree");
                elTree.InnerXml = builder.ToString();
                elBranchTrees.AppendChild(elTree);
            }

            doc.AppendChild(elParallelBranch);
            addData["http://www.3s-software.com/plcopenxml/ldparallelbranch"] = doc;

            AddData ad = GetAddData((INWLItem)ibtp, addData, "vendorElement");
            // The branch becomes one vendor element whose input and tree wires live only inside
            // its add data.
            VendorElement ve = new VendorElement(null, ad, "ParallelBranch", localId, 0, 0, null, 0, null, null, null);
            AddObject(ve);
        }

        #endregion Paralell Branch Handling

        public void Visit(IBoxTreeTerminator ibtt)
        {
            // A terminator emits nothing of its own and passes its input's wire on.
            if (ibtt.Input != null)
            {
                ibtt.Input.Visit(this);
            }
        }

        #region Helper Methods

        private ConnectionPointIn GetOrCreateImplicitNegationBox(IBoxTreeAssign ibta)
        {
            ulong id = 0UL;

            // The NOT block is created once per assignment; later calls find its id in the cache.
            if (!this._negatedAssignments.TryGetValue(ibta, out id))
            {
                id = _ld.UniqueIdGenerator.GetNextLocalId();

                // The block's single input In0 reads whatever wire is current at the first call
                // for this assignment.
                ConnectionPointIn cpin = GetConnectionPointIn();
                LList<BoxInputVariable> boxInputVariables = new LList<BoxInputVariable>();
                BoxInputVariable boxInputVariable = new BoxInputVariable(null, "In0", false, EdgeModifier.none, StorageModifier.none, false, cpin);
                boxInputVariables.Add(boxInputVariable);
                
                LList<BoxOutputVariable> boxOutputVariables = new LList<BoxOutputVariable>();
                BoxOutputVariable boxOutputVariable = new BoxOutputVariable(null, "Out1", false, EdgeModifier.none, StorageModifier.none, false, null);
                boxOutputVariables.Add(boxOutputVariable);

                LDictionary<string, XmlDocument> addDocs = new LDictionary<string, XmlDocument>();
                XmlDocument d = new XmlDocument();
                d.AppendChild(d.CreateElement("CallType"));
                d.DocumentElement.InnerXml = "operator";
                addDocs["http://www.3s-software.com/plcopenxml/fbdcalltype"] = d;

                XmlDocument implicitNegationDoc = new XmlDocument();
                implicitNegationDoc.AppendChild(implicitNegationDoc.CreateElement("InlineNegation"));
                implicitNegationDoc.DocumentElement.InnerXml = "true";
                addDocs["http://www.3s-software.com/plcopenxml/fbdinlinemodifier"] = implicitNegationDoc;

                AddData ad = new AddData(addDocs);

                // The inline negation marker lets the output tell this generated NOT block apart
                // from a NOT the user placed.
                Block block = new Block(null, ad, null, id, 0m, 0m, null, 0, boxInputVariables, null, boxOutputVariables, "NOT", null);

                AddObject(block);
                _negatedAssignments.Add(ibta, id);
            }

            // The returned point always names the block's Out1 output as its formal parameter.
            Connection connect = new Connection(null, null, null, id, "Out1");
            Connections connections = new Connections(new LList<Connection> { connect });
            return new ConnectionPointIn(null, connections, null, null);
        }

        /// <summary>
        /// Replaces the connections list data member with the provided id.
        /// </summary>
        /// <param name="id">LocalID that replaces</param>
        /// <param name="stFormalParameter">Formalparameter that defines a relation to an earlier block</param>
        private void ReplaceConnectionsWith(ulong id, string stFormalParameter = null)
        {
            // Replaces the list instead of clearing it, so lists already stored in snapshots,
            // demux entries or earlier connection points are not changed.
            Connection c = new Connection(null, null, null, id, stFormalParameter);
            this._connections = new List<Connection> { c };
        }

        private void CreateInVariable(IBoxTreeOperand ibto, ulong nLocalId)
        {
            // An in-variable has no input; it only offers an output point for the consumer to
            // connect to.
            ConnectionPointOut connectionPointOut = new ConnectionPointOut(null, null, null, null, null, false);

            // A null operand gives a null expression and no comment instead of an exception.
            string stOperand = ibto.Operand?.OperandExpr;

            string stComment = null;
            if (!string.IsNullOrEmpty(ibto.Operand?.Comment))
                stComment = ibto.Operand.Comment;

            bool bNegated;
            EdgeModifier edgeModifier;
            StorageModifier storageModifier;
            Common.GetFlags(((IBoxTree)ibto).Flags, out bNegated, out edgeModifier, out storageModifier);

            AddData ad = GetAddData((INWLItem)ibto, null, "inVariable");

            InVariable gob = new InVariable(
                            null, ad, stComment, nLocalId, 0m, 0m, null, 0,
                            connectionPointOut, stOperand, bNegated, edgeModifier, storageModifier);

            AddObject(gob);
        }

        #endregion Helper Methods

    }
}
