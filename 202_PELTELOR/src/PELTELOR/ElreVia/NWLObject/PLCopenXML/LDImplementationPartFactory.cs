/*
 * Turns the elements of a PLCopen ladder diagram body into box trees for one network. Each
 * CreateImplementationPart overload handles one element kind: some kinds are dropped, several with
 * a warning, while blocks, vendor elements, coils, contacts, variables, jumps, returns and the
 * left rail become box, operand or assignment trees. Building a tree resolves its input
 * connection. That either reuses a tree already in the shared results map, splitting its signal
 * through paired demux nodes, or builds the referenced element recursively. Finish runs after the
 * network is built: it applies deferred output modifiers and records the network for every tree
 * this instance registered.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using ELREVIA.PLCopenXMLCommon;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.PLCopenXML;
using PELTELOR.ElreVia.PLCopenXML.XmlReader;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.NWLObject.PLCopenXML
{
    /// <summary>
    /// One instance serves one network. The results, pending and networks collections belong to the
    /// caller and are mutated in place. The flags deferrals and created ids are kept per instance
    /// and consumed by Finish.
    /// </summary>
    internal class LDImplementationPartFactory : IImplementationPartFactory<LDImplementationPart>
    {
        #region fields
        /// <summary>
        /// Element lookup by local id. An unknown id yields null, which
        /// GetOrCreateBoxTreeForConnectionPointIn treats as a missing input.
        /// </summary>
        private LD _ld;
        /// <summary>
        /// Ids not yet handled. Most overloads remove their element's id before building anything.
        /// </summary>
        private List<ulong> _pending;
        /// <summary>
        /// Maps local id to built tree and is shared with the caller. It is filled by
        /// CreateBoxTreeAndRegister and read to detect that a connection's source has already been
        /// built.
        /// </summary>
        private Dictionary<ulong, IBoxTree> _results;
        /// <summary>
        /// Maps local id to the network holding its tree. This instance writes it only in Finish,
        /// so ids from earlier networks are found here and ids of the network under construction
        /// are not.
        /// </summary>
        private Dictionary<ulong, INetwork> _networks;
        /// <summary>
        /// Network used for fork insertion when the source id has no entry in _networks.
        /// </summary>
        private INetwork _currentNetwork;
        /// <summary>
        /// Id whose registered tree is appended to the network each time ConnectToExistingBoxTree
        /// splits a signal. It must already be in _results by then, or the dictionary lookup
        /// throws.
        /// </summary>
        private ulong _nTerminalLocalId;
        private IPLCopenXMLImportReporter _reporter;
        /// <summary>
        /// Negation, edge and storage modifiers of box outputs that feed an already built tree,
        /// applied to that tree's input in Finish.
        /// </summary>
        private List<FlagsDeferral> _flagsDeferrals = new List<FlagsDeferral>();
        /// <summary>
        /// Ids registered by this instance, each mapped to the finished network in Finish.
        /// </summary>
        private List<ulong> _created = new List<ulong>();
        #endregion

        #region constructor
        /// <summary>
        /// Every reference argument is required. The collections are kept by reference, so all
        /// later additions and removals are visible to the caller.
        /// </summary>
        internal LDImplementationPartFactory(LD ld, List<ulong> pending, Dictionary<ulong, IBoxTree> results, Dictionary<ulong, INetwork> networks, INetwork currentNetwork, ulong nTerminalLocalId, IPLCopenXMLImportReporter reporter)
        {
            if (ld == null)
            {
                throw new ArgumentNullException("ld");

            }
            if (pending == null)
            {
                throw new ArgumentNullException("pending");

            }
            if (results == null)
            {
                throw new ArgumentNullException("results");

            }
            if (networks == null)
            {
                throw new ArgumentNullException("networks");

            }
            if (currentNetwork == null)
            {
                throw new ArgumentNullException("currentNetwork");

            }
            if (reporter == null)
            {
                throw new ArgumentNullException("reporter");

            }

            _ld = ld;
            _pending = pending;
            _results = results;
            _networks = networks;
            _currentNetwork = currentNetwork;
            _nTerminalLocalId = nTerminalLocalId;
            _reporter = reporter;

        }
        #endregion

        #region private methods
        /// <summary>
        /// Collects the LocalData entries of an element's additional data and hands the whole array
        /// to every add-data reader in the environment, together with the built item. A null
        /// addData, or no entries, skips the readers entirely.
        /// </summary>
        private void ReadAddData(AddData addData, INWLItem item, IPLCopenXMLImportReporter reporter)
        {
            if (addData == null)
            {
                return;

            }
            var localData = addData.GetAll<LocalData>(
                delegate(string name, string handleUnknown, XmlDocument content)
                {
                    return new LocalData(name, handleUnknown, content);

                }
            );
            if (localData == null || localData.Length == 0)
            {
                return;

            }

            foreach (IPLCopenXMLAddDataReaderNWL reader in APEnvironment.AddDataReaders)
            {
                reader.ReadAddDataObjectLDBody(localData, item, reporter);

            }

        }

        /// <summary>
        /// Creates the tree and registers it under its id before any of its inputs are resolved.
        /// GetOrCreateBoxTreeForConnectionPointIn reads _results[nLocalId] for the destination, so
        /// registering afterwards would make that lookup throw. A repeated id overwrites the
        /// earlier tree in _results and is added to _created a second time.
        /// </summary>
        private T CreateBoxTreeAndRegister<T>(ulong nLocalId, Func<T> creatorFunc) where T : IBoxTree
        {
            T box = creatorFunc();
            _results[nLocalId] = (IBoxTree)box;
            _created.Add(nLocalId);
            return box;

        }
        #endregion

        #region IImplementationPartFactory<LDImplementationPart> Members

        /// <summary>
        /// Comments, connectors, continuations and labels produce no tree; only their pending entry
        /// is cleared. A connection that points at one of them therefore resolves to an empty
        /// operand.
        /// </summary>
        public LDImplementationPart CreateImplementationPart(Comment comment)
        {
            _pending.Remove(comment.LocalId);
            return null;

        }

        /// <summary>
        /// Errors are reported as a warning and dropped.
        /// </summary>
        public LDImplementationPart CreateImplementationPart(Error error)
        {
            _reporter.ReportWarning(Resources.ImportWarning_FBD_ErrorIgnored);
            _pending.Remove(error.LocalId);
            return null;

        }

        public LDImplementationPart CreateImplementationPart(Connector connector)
        {
            _pending.Remove(connector.LocalId);
            return null;

        }

        public LDImplementationPart CreateImplementationPart(Continuation continuation)
        {
            _pending.Remove(continuation.LocalId);
            return null;

        }

        /// <summary>
        /// Action blocks are reported as a warning and dropped.
        /// </summary>
        public LDImplementationPart CreateImplementationPart(ActionBlock actionBlock)
        {
            _reporter.ReportWarning(Resources.ImportWarning_FBD_ActionBlockIgnored);
            _pending.Remove(actionBlock.LocalId);
            return null;

        }

        /// <summary>
        /// Vendor elements become boxes with no call type. CreateBoxTreeBox therefore takes its
        /// missing call type path, using the alternative text as the type name: it warns, then
        /// derives the call type from that text.
        /// </summary>
        public LDImplementationPart CreateImplementationPart(VendorElement vendorElement)
        {
            _pending.Remove(vendorElement.LocalId);
            return CreateBoxTreeBox(
                vendorElement.LocalId,
                null,
                vendorElement.AlternativeText,
                null,
                vendorElement.InputVariables,
                vendorElement.InOutVariables,
                vendorElement.OutputVariables,
                vendorElement.AddData
            );

        }

        /// <summary>
        /// The block's call type string selects the operator kind. Its type name, instance name and
        /// three variable lists pass straight through.
        /// </summary>
        public LDImplementationPart CreateImplementationPart(Block block)
        {
            _pending.Remove(block.LocalId);
            return CreateBoxTreeBox(
                block.LocalId,
                block.FBDCallType,
                block.TypeName,
                block.InstanceName,
                block.InputVariables,
                block.InOutVariables,
                block.OutputVariables,
                block.AddData
            );

        }

        /// <summary>
        /// An input variable becomes a bare operand carrying its expression and modifiers. The
        /// operand is not registered in _results, so every connection that references the same
        /// input variable builds its own operand through the element lookup.
        /// </summary>
        public LDImplementationPart CreateImplementationPart(InVariable inVariable)
        {
            _pending.Remove(inVariable.LocalId);

            IBoxTreeOperand boxOperand = (IBoxTreeOperand)new BoxTreeOperand();
            if (boxOperand.Operand != null)
            {
                boxOperand.Operand.OperandExpr = inVariable.Expression;
            }
            Common.SetFlags(boxOperand.Flags, inVariable.Negated, inVariable.Edge, inVariable.Storage);
            ReadAddData(inVariable.AddData, (INWLItem)boxOperand, _reporter);

            return new LDImplementationPart((IBoxTree)boxOperand, null);

        }

        /// <summary>
        /// An output variable becomes an assignment to its expression, with the connected tree as
        /// the right-hand side.
        /// </summary>
        public LDImplementationPart CreateImplementationPart(OutVariable outVariable)
        {
            _pending.Remove(outVariable.LocalId);

            return CreateBoxTreeAssign(
                outVariable.LocalId,
                outVariable.Expression,
                outVariable.Negated,
                outVariable.Edge,
                outVariable.Storage,
                outVariable.ConnectionPointIn,
                false,
                false,
                outVariable.AddData
            );

        }

        /// <summary>
        /// In-out variables are reported and dropped, so a connection to one ends up as an empty
        /// operand in GetOrCreateBoxTreeForConnectionPointIn.
        /// </summary>
        public LDImplementationPart CreateImplementationPart(InOutVariable inOutVariable)
        {
            _pending.Remove(inOutVariable.LocalId);
            _reporter.ReportWarning(Resources.ImportWarning_FBD_InOutVariableIgnored);
            return null;

        }

        public LDImplementationPart CreateImplementationPart(Label label)
        {
            _pending.Remove(label.LocalId);
            return null;

        }

        /// <summary>
        /// A jump is an assignment whose output operand holds the label text and has the Jump flag
        /// set.
        /// </summary>
        public LDImplementationPart CreateImplementationPart(Jump jump)
        {
            _pending.Remove(jump.LocalId);
            return CreateBoxTreeAssign(
                jump.LocalId,
                jump.Label,
                false,
                EdgeModifier.None,
                StorageModifier.None,
                jump.ConnectionPointIn,
                true,
                false,
                jump.AddData
            );

        }

        /// <summary>
        /// A return is an assignment whose output operand has no expression and has the Return flag
        /// set.
        /// </summary>
        public LDImplementationPart CreateImplementationPart(Return ret)
        {
            _pending.Remove(ret.LocalId);
            return CreateBoxTreeAssign(
                ret.LocalId,
                null,
                false,
                EdgeModifier.None,
                StorageModifier.None,
                ret.ConnectionPointIn,
                false,
                true,
                ret.AddData
            );

        }

        /// <summary>
        /// Coils and contacts are both built as assignments. The output operand carries only the
        /// negation and storage modifiers, with no expression and no edge.
        /// </summary>
        public LDImplementationPart CreateImplementationPart(Coil coil)
        {
            _pending.Remove(coil.LocalId);
            return CreateBoxTreeAssign(
                coil.LocalId,
                null,
                coil.Negated,
                EdgeModifier.None,
                coil.Storage,
                coil.ConnectionPointIn,
                false,
                false,
                coil.AddData
            );

        }

        public LDImplementationPart CreateImplementationPart(Contact contact)
        {
            _pending.Remove(contact.LocalId);
            return CreateBoxTreeAssign(
                contact.LocalId,
                null,
                contact.Negated,
                EdgeModifier.None,
                contact.Storage,
                contact.ConnectionPointIn,
                false,
                false,
                contact.AddData
            );

        }

        /// <summary>
        /// The left rail has no connection point. Its assignment therefore gets the placeholder
        /// right-hand side that CreateBoxTreeAssign adds when no input is found.
        /// </summary>
        public LDImplementationPart CreateImplementationPart(LeftPowerRail leftPowerRail)
        {
            _pending.Remove(leftPowerRail.LocalId);
            return CreateBoxTreeAssign(
                leftPowerRail.LocalId,
                null,
                false,
                EdgeModifier.None,
                StorageModifier.None,
                null,
                false,
                false,
                leftPowerRail.AddData
            );

        }

        /// <summary>
        /// The right rail yields no tree and, unlike the other overloads, leaves its id in the
        /// pending list.
        /// </summary>
        public LDImplementationPart CreateImplementationPart(RightPowerRail rightPowerRail)
        {
            return null;

        }
        #endregion

        #region private methods
        /// <summary>
        /// Builds a box in a fixed order. It maps the call type, sets the type and instance names,
        /// appends one parameter and input item per input and in-out variable, then one output item
        /// per output variable. It returns the box together with the network reported by the last
        /// input that had one.
        /// </summary>
        private LDImplementationPart CreateBoxTreeBox(
            ulong nLocalId,
            string stCallType,
            string stTypeName,
            string stInstanceName,
            IList<BoxInputVariable> inputVariables,
            IList<BoxInOutVariable> inOutVariables,
            IList<BoxOutputVariable> outputVariables,
            AddData addData)
        {
            IBoxTreeBox boxBox = (IBoxTreeBox)CreateBoxTreeAndRegister(nLocalId, () => new BoxTreeBox());
            INetwork networkInInput = null;

            // Call type strings map one to one onto operators. The "operator" case scans the type
            // name instead: it takes the operator token when the first token is an operator, and
            // InvalidOperand otherwise.
            switch (stCallType)
            {
                case "program":
                    boxBox.CallType = Operator.PouInvocation;
                    break;

                case "functionblock":
                    boxBox.CallType = Operator.FB_Invocation;
                    break;

                case "function":
                    boxBox.CallType = Operator.FC_Invocation;
                    break;

                case "action":
                    boxBox.CallType = Operator.ActionInvocation;
                    break;

                case "method":
                    boxBox.CallType = Operator.MethodCall;
                    break;

                case "super":
                    boxBox.CallType = Operator.SuperMethodCall;
                    break;

                case "operator":
                    IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(stTypeName, false, false, false, false);
                    IToken operatorToken = null;
                    if (scanner.GetNext(out operatorToken) == TokenType.Operator)
                    {
                        boxBox.CallType = scanner.GetOperator(operatorToken);

                    }
                    else
                    {
                        boxBox.CallType = Operator.InvalidOperand;

                    }
                    break;

                // With no call type, the type name decides, after a warning. An identifier gives
                // FB_Invocation when an instance name exists and FC_Invocation otherwise; for
                // example, type MyFb with instance fb1 gives FB_Invocation. An operator token
                // gives that operator. Anything else, or no type name, gives InvalidOperand. An
                // unrecognised call type string is reported as an error and also gives
                // InvalidOperand.
                default:
                    if (stCallType == null)
                    {
                        _reporter.ReportWarning(Resources.ImportWarning_CallTypeMissing);
                        if (stTypeName == null)
                        {
                            boxBox.CallType = Operator.InvalidOperand;

                        }
                        else
                        {
                            IScanner typeNameScanner = APEnvironment.LanguageModelMgr.CreateScanner(stTypeName, false, false, false, false);
                            IToken typeNameToken = null;
                            if (typeNameScanner.Match(TokenType.Identifier, false, out typeNameToken) > 0)
                            {
                                if (stInstanceName != null)
                                {
                                    boxBox.CallType = Operator.FB_Invocation;
                                }
                                else
                                {
                                    boxBox.CallType = Operator.FC_Invocation;
                                }

                            }
                            else if (typeNameToken.Type == TokenType.Operator)
                            {
                                boxBox.CallType = typeNameScanner.GetOperator(typeNameToken);
                            }
                            else
                            {
                                boxBox.CallType = Operator.InvalidOperand;

                            }
                        }
                    }
                    else
                    {
                        _reporter.ReportError(string.Format(Resources.ImportError_CallTypeMalformed, stCallType));
                        boxBox.CallType = Operator.InvalidOperand;

                    }
                    break;
            }

            if (stTypeName != null)
            {
                boxBox.BoxType = stTypeName;

            }

            boxBox.Instance.OperandExpr = null;
            if (stInstanceName != null && boxBox.Instance != null)
            {
                boxBox.Instance.OperandExpr = stInstanceName;

            }

            // If the first input's formal parameter is EN in any casing, such as "EN" or "En", the
            // box's En is switched on. That input is still appended as an ordinary parameter by
            // the loop below.
            if (inputVariables != null && boxBox.InputParams != null)
            {
                if (inputVariables.Count > 0 && inputVariables[0].FormalParameter != null
                    && inputVariables[0].FormalParameter.ToLowerInvariant() == "en" && boxBox is IBoxTreeBox5)
                {
                    ((IBoxTreeBox5)boxBox).En = true;

                }
                // Each variable appends a parameter with an empty value even when its connection
                // resolves to nothing. The parameter list therefore follows the order of the
                // variable list one to one.
                for (int i = 0; i < inputVariables.Count; i++)
                {
                    string name = inputVariables[i].FormalParameter;
                    if (name == null)
                    {
                        name = string.Empty;
                    }
                    boxBox.InputParams.AppendParam(name, string.Empty);
                    bool bConnectedToExistingBoxTree;
                    string inputFormalParameter;
                    // When the input was wired to an existing tree, ConnectToExistingBoxTree has
                    // already appended the demux output to this box, so it is not appended again
                    // here. The variable's modifiers are set only on trees appended here.
                    LDImplementationPart part = GetOrCreateBoxTreeForConnectionPointIn(nLocalId, inputVariables[i].ConnectionPointIn, out inputFormalParameter, out bConnectedToExistingBoxTree);
                    if (part != null)
                    {
                        // A later input that reports a network overwrites the one from an earlier
                        // input.
                        if (part.ConnectedToExistingNetwork != null)
                        {
                            networkInInput = part.ConnectedToExistingNetwork;

                        }

                        if (!bConnectedToExistingBoxTree && part.BoxTree != null)
                        {
                            boxBox.AppendInputItem(part.BoxTree);
                            Common.SetFlags(part.BoxTree.Flags, inputVariables[i].Negated, inputVariables[i].Edge, inputVariables[i].Storage);

                        }
                    }
                }
            }

            // In-out variables are handled exactly like inputs. Their parameters and input items
            // are appended after all inputs, into the same lists.
            if (inOutVariables != null && boxBox.InputParams != null)
            {
                for (int i = 0; i < inOutVariables.Count; i++)
                {
                    string name = inOutVariables[i].FormalParameter;
                    if (name == null)
                    {
                        name = string.Empty;
                    }
                    boxBox.InputParams.AppendParam(name, string.Empty);
                    bool bConnectedToExistingBoxTree;
                    string inputFormalParameter;
                    LDImplementationPart part = GetOrCreateBoxTreeForConnectionPointIn(nLocalId, inOutVariables[i].ConnectionPointIn, out inputFormalParameter, out bConnectedToExistingBoxTree);
                    if (part != null)
                    {
                        if (part.ConnectedToExistingNetwork != null)
                        {
                            networkInInput = part.ConnectedToExistingNetwork;

                        }

                        if (!bConnectedToExistingBoxTree && part.BoxTree != null)
                        {
                            boxBox.AppendInputItem(part.BoxTree);
                            Common.SetFlags(part.BoxTree.Flags, inOutVariables[i].Negated, inOutVariables[i].Edge, inOutVariables[i].Storage);

                        }
                    }
                }
            }

            if (outputVariables != null && boxBox.OutputParams != null)
            {
                // The same rule applies to outputs: a first output named ENO in any casing
                // switches on Eno.
                if (outputVariables.Count > 0 && outputVariables[0].FormalParameter != null
                    && outputVariables[0].FormalParameter.ToLowerInvariant() == "eno" && boxBox is IBoxTreeBox5)
                {
                    ((IBoxTreeBox5)boxBox).Eno = true;

                }
                // Each output appends exactly one output item, in list order. An expression gives
                // an operand. An output wired to another element gives a null slot. An unused
                // output gives an empty operand carrying the modifiers. ConnectToExistingBoxTree
                // later identifies the wired output by finding a null slot.
                foreach (BoxOutputVariable outputVariable in outputVariables)
                {
                    string name = outputVariable.FormalParameter;
                    if (name == null)
                    {
                        name = string.Empty;
                    }
                    boxBox.OutputParams.AppendParam(name, string.Empty);

                    if (boxBox.Outputs != null)
                    {
                        if (outputVariable.ConnectionPointOut != null && outputVariable.ConnectionPointOut.Expression != null)
                        {
                            IOperand operand = (IOperand)new Operand();
                            operand.OperandExpr = outputVariable.ConnectionPointOut.Expression;
                            Common.SetFlags(operand.Flags, outputVariable.Negated, outputVariable.Edge, outputVariable.Storage);
                            boxBox.Outputs.AppendOutputItem(operand);

                        }
                        else
                        {
                            GraphicalObjectBase connectedObject;
                            int nDestinationInputIndex;
                            // A null item marks the output as wired. When the consumer is already
                            // built, the modifiers are queued with the consumer's input index, and
                            // Finish merges them into that input's flags.
                            if (ExistsOutputConnection(nLocalId, outputVariable.FormalParameter, out connectedObject, out nDestinationInputIndex))
                            {
                                boxBox.Outputs.AppendOutputItem(null);

                                IBoxTree boxTree;
                                _results.TryGetValue(connectedObject.LocalId, out boxTree);
                                if (boxTree != null)
                                {
                                    _flagsDeferrals.Add(
                                        new FlagsDeferral(
                                            boxTree,
                                            nDestinationInputIndex,
                                            outputVariable.Negated,
                                            outputVariable.Edge,
                                            outputVariable.Storage
                                        )
                                    );
                                }
                            }
                            else
                            {
                                IOperand nullOperand = (IOperand)new Operand();
                                nullOperand.OperandExpr = string.Empty;
                                Common.SetFlags(nullOperand.Flags, outputVariable.Negated, outputVariable.Edge, outputVariable.Storage);
                                boxBox.Outputs.AppendOutputItem(nullOperand);

                            }
                        }
                    }
                }
            }

            ReadAddData(addData, (INWLItem)boxBox, _reporter);

            return new LDImplementationPart((IBoxTree)boxBox, networkInInput);

        }

        /// <summary>
        /// Builds an assignment with one output operand holding the target expression, the
        /// modifiers, and the Jump and Return flags. It then resolves the single input connection
        /// into the right-hand side.
        /// </summary>
        private LDImplementationPart CreateBoxTreeAssign(
            ulong nLocalId,
            string stExpression,
            bool bNegated,
            EdgeModifier edge,
            StorageModifier storage,
            ConnectionPointIn connectionPointIn,
            bool bJump,
            bool bReturn,
            AddData addData)
        {
            IBoxTreeAssign treeAssign = (IBoxTreeAssign)CreateBoxTreeAndRegister(nLocalId, () => new BoxTreeAssign());

            if (treeAssign.Outputs != null)
            {
                IOperand operand = (IOperand)new Operand();
                if (stExpression != null)
                {
                    operand.OperandExpr = stExpression;
                }
                Common.SetFlags(operand.Flags, bNegated, edge, storage);
                if (operand.Flags != null)
                {
                    operand.Flags.Jump = bJump;
                    operand.Flags.Return = bReturn;
                }
                treeAssign.Outputs.AppendOutputItem(operand);
            }

            bool bConnectedToExistingBoxTree;
            string inputFormalParameter;
            LDImplementationPart part = GetOrCreateBoxTreeForConnectionPointIn(nLocalId, connectionPointIn, out inputFormalParameter, out bConnectedToExistingBoxTree);
            // When the input was wired through a fork, ConnectToExistingBoxTree has already set
            // RValue to the demux output, so it is left unchanged here.
            if (!bConnectedToExistingBoxTree)
            {
                if (part != null && part.BoxTree != null)
                {
                    treeAssign.RValue = part.BoxTree;

                }
            }

            // An assignment still without a right-hand side, such as the left rail or an
            // unconnected coil, gets an operand with the text ??? so RValue is set on every
            // returned assignment.
            if (treeAssign.RValue == null)
            {
                IBoxTreeOperand boxOperand = (IBoxTreeOperand)new BoxTreeOperand();
                boxOperand.Operand.OperandExpr = "???";
                treeAssign.RValue = (IBoxTree)boxOperand;

            }

            ReadAddData(addData, (INWLItem)treeAssign, _reporter);

            // The network comes from the input part, so an assignment fed from a tree of an
            // earlier network reports that network.
            return new LDImplementationPart((IBoxTree)treeAssign, part != null ? part.ConnectedToExistingNetwork : null);

        }

        /// <summary>
        /// Resolves a connection point into the tree that feeds it, and only the first input
        /// connection is used; its formal parameter is passed back. A source already in _results is
        /// wired through ConnectToExistingBoxTree. Otherwise the referenced element is built now,
        /// and an element that yields no tree becomes an empty operand. An inline expression
        /// becomes an operand with that text. A null connection point, null connections or an empty
        /// connection list return null.
        /// </summary>
        private LDImplementationPart GetOrCreateBoxTreeForConnectionPointIn(ulong nLocalId, ConnectionPointIn connectionPointIn, out string stFormalParameter, out bool bConnectedToExistingBoxTree)
        {
            stFormalParameter = null;
            bConnectedToExistingBoxTree = false;

            if (connectionPointIn != null && connectionPointIn.ConnectionsOrExpression != null)
            {
                if (connectionPointIn.ConnectionsOrExpression is Connections)
                {
                    if (((Connections)connectionPointIn.ConnectionsOrExpression).GetInputConnections() != null
                        && ((Connections)connectionPointIn.ConnectionsOrExpression).GetInputConnections().Count > 0)
                    {
                        Connection connection = ((Connections)connectionPointIn.ConnectionsOrExpression).GetInputConnections().FirstOrDefault();
                        stFormalParameter = connection.FormalParameter;

                        IBoxTree boxTree;
                        _results.TryGetValue(connection.RefLocalId, out boxTree);
                        if (boxTree != null)
                        {
                            // The destination's own tree is read from _results, which depends on
                            // it having been registered before its inputs were resolved.
                            IBoxTree connectedTree = ConnectToExistingBoxTree(
                                new KeyValuePair<ulong, IBoxTree>(connection.RefLocalId, boxTree),
                                new KeyValuePair<ulong, IBoxTree>(nLocalId, _results[nLocalId]),
                                stFormalParameter);
                            if (connectedTree != null)
                            {
                                bConnectedToExistingBoxTree = true;
                                // The source's network is looked up by id. _networks receives
                                // entries only in Finish, so a source of the network still being
                                // built yields no existing network.
                                INetwork sourceNetwork;
                                _networks.TryGetValue(connection.RefLocalId, out sourceNetwork);
                                return new LDImplementationPart(connectedTree, sourceNetwork);
                            }
                        }

                        // The source is not built yet, so it is built now by passing this factory
                        // to the referenced element, and its tree becomes this destination's
                        // input. A reference to an unknown id returns null.
                        GraphicalObjectBase connectedObject = _ld[connection.RefLocalId];
                        if (connectedObject == null)
                        {
                            return null;

                        }
                        LDImplementationPart part = connectedObject.CreateImplementationPart<LDImplementationPart>(this);
                        if (part == null || part.BoxTree == null)
                        {
                            IBoxTreeOperand boxOperand = (IBoxTreeOperand)new BoxTreeOperand();
                            if (boxOperand.Operand != null)
                            {
                                boxOperand.Operand.OperandExpr = string.Empty;

                            }
                            part = new LDImplementationPart((IBoxTree)boxOperand, null);

                        }
                        return part;

                    }
                }
                else if (connectionPointIn.ConnectionsOrExpression is Expression)
                {
                    IBoxTreeOperand boxOperand = (IBoxTreeOperand)new BoxTreeOperand();
                    if (boxOperand.Operand != null)
                    {
                        boxOperand.Operand.OperandExpr = ((Expression)connectionPointIn.ConnectionsOrExpression).ExpressionText;

                    }
                    return new LDImplementationPart((IBoxTree)boxOperand, null);

                }
            }

            return null;

        }

        /// <summary>
        /// Shares an already built source tree with a further destination by locating the element
        /// that first consumed the source output. If that element is an assignment and the new
        /// destination is an output variable, jump or return, another output operand is added to
        /// that assignment. Otherwise the signal is split: a fork demux takes the source as input,
        /// the first consumer's input becomes a demux with the same VarId, and another demux with
        /// that VarId feeds the new destination. Returns that demux, or the source itself when no
        /// split was made.
        /// </summary>
        private IBoxTree ConnectToExistingBoxTree(KeyValuePair<ulong, IBoxTree> source, KeyValuePair<ulong, IBoxTree> destinationUnderConstruction, string stFormalParameter)
        {
            GraphicalObjectBase destinationObject = _ld[destinationUnderConstruction.Key];

            KeyValuePair<IBoxTree, int>? ret = null;
            if (source.Value is IBoxTreeBox || source.Value is IBoxTreeOperand)
            {
                bool bMatch;
                if (source.Value is IBoxTreeBox)
                {
                    // A box source matches only when the requested formal parameter names its
                    // first null output slot, which CreateBoxTreeBox uses to mark a wired output.
                    // For example, outputs [operand, null] with names [Q, ET] match only ET. An
                    // operand source always matches.
                    int nOut = -1;
                    IOperand[] outputList = ((IBoxTreeBox)source.Value).Outputs != null ? ((IBoxTreeBox)source.Value).Outputs.List : null;
                    if (outputList != null)
                    {
                        for (int j = 0; j < outputList.Length; ++j)
                        {
                            if (outputList[j] == null)
                            {
                                nOut = j;
                                break;

                            }
                        }
                    }
                    string outName = ((IBoxTreeBox)source.Value).OutputParams != null
                        && ((IBoxTreeBox)source.Value).OutputParams.Names != null
                        && nOut >= 0 && nOut < ((IBoxTreeBox)source.Value).OutputParams.Names.Length ? ((IBoxTreeBox)source.Value).OutputParams.Names[nOut] : null;
                    bMatch = (stFormalParameter == outName);
                }
                else
                {
                    bMatch = true;
                }

                GraphicalObjectBase connectedObject;
                int nDestinationInputIndex;
                if (bMatch && ExistsOutputConnection(source.Key, stFormalParameter, out connectedObject, out nDestinationInputIndex))
                {
                    IBoxTree boxTree;
                    _results.TryGetValue(connectedObject.LocalId, out boxTree);
                    if (boxTree is IBoxTreeAssign)
                    {
                        // The earlier consumer is an assignment, so this output variable, jump or
                        // return becomes one more output of that assignment instead of a second
                        // tree reading the same source.
                        if (destinationObject is OutVariable || destinationObject is Jump || destinationObject is Return)
                        {
                            // create a separate operand
                            IOperand operand = (IOperand)new Operand();
                            if (destinationObject is OutVariable)
                            {
                                operand.OperandExpr = ((OutVariable)destinationObject).Expression;
                                operand.Flags.Jump = false;
                                operand.Flags.Return = false;
                                Common.SetFlags(operand.Flags, ((OutVariable)destinationObject).Negated, ((OutVariable)destinationObject).Edge, ((OutVariable)destinationObject).Storage);
                            }
                            else if (destinationObject is Jump)
                            {
                                operand.OperandExpr = ((Jump)destinationObject).Label;
                                operand.Flags.Jump = true;
                                operand.Flags.Return = false;
                                Common.SetFlags(operand.Flags, false, EdgeModifier.None, StorageModifier.None);
                            }
                            else if (destinationObject is Return)
                            {
                                operand.Flags.Jump = false;
                                operand.Flags.Return = true;
                                Common.SetFlags(operand.Flags, false, EdgeModifier.None, StorageModifier.None);
                            }

                            if (((IBoxTreeAssign)boxTree).Outputs != null)
                            {
                                ((IBoxTreeAssign)boxTree).Outputs.AppendOutputItem(operand);

                            }
                        }
                        else
                        {
                            ret = new KeyValuePair<IBoxTree, int>(boxTree, nDestinationInputIndex);
                        }
                    }
                    else
                    {
                        ret = new KeyValuePair<IBoxTree, int>(boxTree, nDestinationInputIndex);
                    }
                }
            }

            if (ret.HasValue)
            {
                // The fork goes into the source's network when an earlier Finish recorded one, and
                // into the current network otherwise.
                INetwork network;
                if (!_networks.TryGetValue(source.Key, out network))
                {
                    network = _currentNetwork;
                }
                IBoxTreeDemux fork = null;

                // A fork already reading this source is reused. Three consumers therefore share
                // one fork and one VarId rather than each getting its own.
                for (int i = 0; i < network.NetworkItemCount; ++i)
                {
                    IBoxTree subTree = network.GetTree(i);
                    if (subTree is IBoxTreeDemux && ((IBoxTreeDemux)subTree).Input == source.Value)
                    {
                        fork = (IBoxTreeDemux)subTree;
                        break;
                    }
                }
                if (fork == null)
                {
                    // For a new fork, a random VarId ties the fork to its demux inputs. The fork
                    // is inserted first in the network. The first consumer's input, at the index
                    // found by ExistsOutputConnection, is swapped for a demux carrying that VarId.
                    int nVar = Math.Abs(Guid.NewGuid().GetHashCode());

                    fork = (IBoxTreeDemux)new BoxTreeDemux();
                    fork.SetInputTree(0, source.Value);
                    fork.VarId = nVar;
                    network.InsertTree(0, fork);

                    IBoxTreeDemux varIn = (IBoxTreeDemux)new BoxTreeDemux();
                    varIn.VarId = nVar;
                    if (ret.Value.Key is IBoxTreeAssign)
                    {
                        ((IBoxTreeAssign)ret.Value.Key).RValue = varIn;
                    }
                    else if (ret.Value.Key is IBoxTreeBox)
                    {
                        ((IBoxTreeBox)ret.Value.Key).RemoveInputItem(ret.Value.Value);
                        ((IBoxTreeBox)ret.Value.Key).InsertInputItem(ret.Value.Value, varIn);
                    }
                }

                // Each new destination gets its own demux carrying the fork's VarId, set as its
                // right-hand side or appended as a box input.
                IBoxTreeDemux varOut = (IBoxTreeDemux)new BoxTreeDemux();
                varOut.VarId = fork.VarId;
                if (destinationUnderConstruction.Value is IBoxTreeAssign)
                {
                    ((IBoxTreeAssign)destinationUnderConstruction.Value).RValue = varOut;
                }
                else if (destinationUnderConstruction.Value is IBoxTreeBox)
                {
                    ((IBoxTreeBox)destinationUnderConstruction.Value).AppendInputItem(varOut);
                }

                // After every split, the tree registered under the terminal id is appended to the
                // network.
                network.AppendTree(_results[_nTerminalLocalId]);

                return varOut;
            }

            return source.Value;
        }

        /// <summary>
        /// Scans every object for the first input connection that references nLocalId with the same
        /// formal parameter, compared with ==, so two null parameters match. The returned index is
        /// the position among that object's input connections, which is used as its input item
        /// index. No match gives null and -1.
        /// </summary>
        private bool ExistsOutputConnection(ulong nLocalId, string stFormalParameter, out GraphicalObjectBase destinationObject, out int nDestinationInputIndex)
        {
            foreach (GraphicalObjectBase current in _ld.UniqueIdGenerator.GetAllObjects())
            {
                Connection[] inputConnections = current.GetInputConnections().ToArray();
                if (inputConnections != null)
                {
                    for (int i = 0; i < inputConnections.Length; ++i)
                    {
                        if (inputConnections[i].RefLocalId == nLocalId && inputConnections[i].FormalParameter == stFormalParameter)
                        {
                            destinationObject = current;
                            nDestinationInputIndex = i;
                            return true;

                        }
                    }
                }
            }
            destinationObject = null;
            nDestinationInputIndex = -1;
            return false;

        }

        /// <summary>
        /// Runs once the network is complete. Each deferred modifier set is merged into the flags
        /// of its target input: the box input item at the recorded index, the assignment's
        /// right-hand side, or the demux or operand itself. Then every id this instance registered
        /// is mapped to the network, so later instances place forks for these sources there.
        /// </summary>
        internal void Finish(INetwork network)
        {
            foreach (FlagsDeferral deferral in _flagsDeferrals)
            {
                IFlags flags = null;
                if (deferral.BoxTree is IBoxTreeBox)
                {
                    IBoxTreeBox box = (IBoxTreeBox)deferral.BoxTree;
                    // An index past the end of the input list leaves flags null for this deferral.
                    if (box.InputItemList != null && deferral.InputIndex < box.InputItemList.Length)
                    {
                        flags = box.InputItemList[deferral.InputIndex].Flags;
                    }
                }
                else if (deferral.BoxTree is IBoxTreeAssign)
                {
                    IBoxTreeAssign assign = (IBoxTreeAssign)deferral.BoxTree;
                    if (assign.RValue != null)
                    {
                        flags = assign.RValue.Flags;
                    }
                }
                else if (deferral.BoxTree is IBoxTreeDemux)
                {
                    flags = ((IBoxTreeDemux)deferral.BoxTree).Flags;
                }
                else if (deferral.BoxTree is IBoxTreeOperand)
                {
                    flags = ((IBoxTreeOperand)deferral.BoxTree).Flags;
                }
                Common.UpgradeFlags(flags, deferral.Negated, deferral.Edge, deferral.Storage);
            }

            foreach (ulong nLocalId in _created)
            {
                _networks[nLocalId] = network;

            }

        }

        /// <summary>
        /// Steps, jump steps, transitions, divergences, convergences and actions each report a
        /// warning and are dropped.
        /// </summary>
        public LDImplementationPart CreateImplementationPart(Step step)
        {
            _reporter.ReportWarning(Resources.ImportWarning_LD_StepIgnored);
            _pending.Remove(step.LocalId);
            return null;

        }

        public LDImplementationPart CreateImplementationPart(JumpStep jumpStep)
        {
            _reporter.ReportWarning(Resources.ImportWarning_LD_JumpStepIgnored);
            _pending.Remove(jumpStep.LocalId);
            return null;

        }

        public LDImplementationPart CreateImplementationPart(Transition transition)
        {
            _reporter.ReportWarning(Resources.ImportWarning_LD_TransitionIgnored);
            _pending.Remove(transition.LocalId);
            return null;

        }

        public LDImplementationPart CreateImplementationPart(Divergence divergence)
        {
            _reporter.ReportWarning(Resources.ImportWarning_LD_DivergenceIgnored);
            _pending.Remove(divergence.LocalId);
            return null;

        }

        public LDImplementationPart CreateImplementationPart(Convergence convergence)
        {
            _reporter.ReportWarning(Resources.ImportWarning_LD_ConvergenceIgnored);
            _pending.Remove(convergence.LocalId);
            return null;

        }

        public LDImplementationPart CreateImplementationPart(global::ELREVIA.PLCopenXMLCommon.Action action)
        {
            _reporter.ReportWarning(Resources.ImportWarning_LD_ActionIgnored);
            _pending.Remove(action.LocalId);
            return null;

        }
        #endregion

        #region nested types
        /// <summary>
        /// An output's negation, edge and storage modifiers, held together with the consuming tree
        /// and input index until Finish can apply them.
        /// </summary>
        private class FlagsDeferral
        {
            internal readonly IBoxTree BoxTree;
            internal readonly int InputIndex;
            internal readonly bool Negated;
            internal readonly EdgeModifier Edge;
            internal readonly StorageModifier Storage;

            internal FlagsDeferral(IBoxTree boxTree, int nInputIndex, bool bNegated, EdgeModifier edge, StorageModifier storage)
            {
                BoxTree = boxTree;
                InputIndex = nInputIndex;
                Negated = bNegated;
                Edge = edge;
                Storage = storage;
            }
        }
        #endregion
    }

}
