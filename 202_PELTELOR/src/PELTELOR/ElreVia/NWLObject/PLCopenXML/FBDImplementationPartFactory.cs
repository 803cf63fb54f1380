/*
 * Converts the graphical objects of a PLCopen XML FBD body into box trees of the language model
 * and links them into networks. Each CreateImplementationPart overload handles one element kind:
 * unsupported kinds are dropped, some with a warning, while variables, blocks, vendor elements,
 * jumps, returns, coils and contacts become box trees registered in _results under their LocalId.
 * The box and assignment builders resolve every input by following its connection back to the
 * source object. They either reuse the source's existing tree or ask the source to build itself
 * through this same factory. When an output that feeds an already built tree is read again,
 * ConnectToExistingBoxTree inserts a demux node into the source network and hands out demux
 * references sharing one VarId. Finish must be called once a network is complete, because it
 * records that network for every LocalId created here, and later sharing looks networks up by
 * LocalId.
 */
namespace PELTELOR.ElreVia.NWLObject.PLCopenXML
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using global::ELREVIA.PLCopenXMLCommon;
    using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.PLCopenXML;
    using PELTELOR.ElreVia.Utilities;

    /// <summary>
    /// Implements the factory interface that creates implementation parts for NWL bodies.
    /// </summary>
    /// <remarks>
    /// <para>
    /// Implementation removes created box trees from <see cref="_pending"/>.
    /// When a box tree creation is successful, implementation adds it to
    /// <see cref="_results"/>. When there is no box tree to return, 
    /// implementation returns null. In both cases implementation removes the
    /// graphical object from <see cref="_pending"/> list.
    /// </para>
    /// <para>
    /// This implementation is not thread-safe.
    /// </para>
    /// </remarks>
    internal class FBDImplementationPartFactory : IImplementationPartFactory<FBDImplementationPart>
	{
        /// <summary>
        /// LocalIds of every box tree this factory instance has built, in creation order. Unlike
        /// the injected collections, it belongs to this instance alone, and Finish uses it to map
        /// each LocalId to the finished network.
        /// </summary>
        private readonly LList<ulong> _created = new LList<ulong>();
        
        private FBD _fbd;                                   // current FBD instance (source of ImplementationPart instances)
        private IList<ulong> _pending;                      // LocalIds of ImplementationParts that must be rendered later (don't exist yet) or are to-be rendered
        /// <summary>
        /// Shared with the caller. A tree is registered here before its inputs are resolved, so
        /// lookups made while it is still being built already find it.
        /// </summary>
        private IDictionary<ulong, IBoxTree> _results;      // Kept track of interim BoxTree instances associated with LocalIds
        /// <summary>
        /// Filled by Finish and read by indexer when an input connects to an existing tree, so a
        /// reused source LocalId is expected to have been mapped by Finish for an earlier network.
        /// </summary>
        private IDictionary<ulong, INetwork> _networks;     // All networks created through this instance of the factory

        private INetwork _currentNetwork;                   // Network in construction
        /// <summary>
        /// Its tree is taken from _results and appended to the source network each time a demux
        /// reference is handed out.
        /// </summary>
        private ulong _nTerminalLocalId;

        private IPLCopenXMLImportReporter _reporter;        // Records info and errors

        /// <summary>
        /// Shared with the caller and consumed here: an entry is removed the first time it matches
        /// a connection, so each queued intermediate serves at most one input.
        /// </summary>
        private LList<ulong> _queuedIntermediates;          // LocalIds of objects to render first, because otherwise connections can be made to the wrong object
        
        /// <summary>
        /// All reference arguments must be non-null, while nTerminalLocalId is stored as given. The
        /// collections are kept by reference, so the factory and its caller see each other's
        /// additions and removals.
        /// </summary>
        internal FBDImplementationPartFactory(FBD fbd,
                                              IList<ulong> pending, 
                                              IDictionary<ulong, IBoxTree> results,
                                              IDictionary<ulong, INetwork> networks,
                                              INetwork currentNetwork,
                                              ulong nTerminalLocalId,
                                              LList<ulong> queuedIntermediates,
                                              IPLCopenXMLImportReporter reporter)
        {
            // The reference checks run in parameter order, so the first null argument determines
            // which ArgumentNullException is thrown.
            if (fbd == null)
            {
                throw new ArgumentNullException("fbd");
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

            if (queuedIntermediates == null)
            {
                throw new ArgumentNullException("intermediates");
            }

            if (reporter == null)
            {
                throw new ArgumentNullException("reporter");
            }

            // Assigning the fields only after all checks have passed means a rejected construction
            // stores nothing.
            this._fbd = fbd;
            this._pending = pending;
            this._results = results;
            this._networks = networks;

            this._currentNetwork = currentNetwork;
            this._nTerminalLocalId = nTerminalLocalId;

            this._queuedIntermediates = queuedIntermediates;
            this._reporter = reporter;
        }
        
        /// <summary>
        /// Converts the element's additional data into LocalData objects and passes the whole array
        /// to every registered add-data reader, each of which may apply it to item. When addData is
        /// null, or yields no entries, no reader is called.
        /// </summary>
        private void ReadAddData(AddData addData, INWLItem item, IPLCopenXMLImportReporter reporter)
        {
            if (addData == null)
            {
                return;
            }

            // GetAll invokes the callback once per stored entry, and the callback wraps its name,
            // unknown-handling mode and XML content unchanged into a LocalData.
            var localDatas = addData.GetAll(
                (string name, string handleUnknown, System.Xml.XmlDocument content) =>
                {
                    return new LocalData(name, handleUnknown, content);
                });

            if (localDatas == null || localDatas.Length == 0)
            {
                return;
            }

            // Every reader receives the same array and the same target item, in the order
            // APEnvironment.AddDataReaders enumerates them.
            foreach (IPLCopenXMLAddDataReaderNWL reader in APEnvironment.AddDataReaders)
            {
                reader.ReadAddDataObjectFBDBody(localDatas, item, reporter);
            }
        }

        /// <summary>
        /// Builds the tree, stores it in _results under localId (replacing any earlier entry for
        /// that id) and appends localId to _created. Callers register before they connect inputs,
        /// because connection resolution reads _results[nLocalId] for the tree under construction.
        /// </summary>
        private T CreateBoxTreeAndRegister<T>(ulong localId, Func<T> creatorFunc) where T : IBoxTree
        {
            T result = creatorFunc.Invoke();
            _results[localId] = result;
            _created.Add(localId);
            return result;
        }

        #region IImplementationPartFactory Members

        /// <summary>
        /// Comments yield no box tree; removing the LocalId from _pending marks the element as
        /// handled.
        /// </summary>
        public FBDImplementationPart CreateImplementationPart(Comment comment)
        {
            _pending.Remove(comment.LocalId);
            return null;
        }

        /// <summary>
        /// Error elements are reported once as a warning, then dropped like comments.
        /// </summary>
        public FBDImplementationPart CreateImplementationPart(Error error)
        {
            _reporter.ReportWarning(Resources.ImportWarning_FBD_ErrorIgnored);
            _pending.Remove(error.LocalId);
            return null;
        }

        /// <summary>
        /// Connectors produce no tree of their own; removing the id only marks them as handled.
        /// </summary>
        public FBDImplementationPart CreateImplementationPart(Connector connector)
        {
            _pending.Remove(connector.LocalId);
            return null;
        }

        /// <summary>
        /// Continuations produce no tree of their own either; their LocalId is simply taken off
        /// _pending.
        /// </summary>
        public FBDImplementationPart CreateImplementationPart(Continuation continuation)
        {
            _pending.Remove(continuation.LocalId);
            return null;
        }

        /// <summary>
        /// Action blocks are not converted: a warning is reported and no tree is produced.
        /// </summary>
        public FBDImplementationPart CreateImplementationPart(ActionBlock actionBlock)
        {
            _reporter.ReportWarning(Resources.ImportWarning_FBD_ActionBlockIgnored);
            _pending.Remove(actionBlock.LocalId);
            return null;
        }

        /// <summary>
        /// Vendor elements become boxes with no call type and no instance name. CreateBoxTreeBox
        /// therefore reports a missing call type and classifies the box from the alternative text,
        /// which gives ExecFun for an identifier because the instance name is null.
        /// </summary>
        public FBDImplementationPart CreateImplementationPart(VendorElement vendorElement)
        {
            _pending.Remove(vendorElement.LocalId);
            return CreateBoxTreeBox(
                vendorElement.LocalId,
                null,           // 0.4.0r1: "VendorElements don't have call type."
                vendorElement.AlternativeText, // 0.4.0r1: "and alternative text is used for the type."
                null,           // 0.4.0r1: "VendorElements don't have instances." 
                vendorElement.InputVariables,
                vendorElement.InOutVariables,
                vendorElement.OutputVariables,
                null,           // 0.4.0r1: "VendorElements don't know about input parameter types..."
                null,            // 0.4.0r1: "nor output parameter types."
                null,           // 'Vendor elements cannot have ST implementation.'
                vendorElement.AddData);
        }

        /// <summary>
        /// Blocks map field by field onto a box; FBDCallType selects the operator, and STCode is
        /// only used when the call type is execute.
        /// </summary>
        public FBDImplementationPart CreateImplementationPart(Block block)
        {
            _pending.Remove(block.LocalId);
            return CreateBoxTreeBox(block.LocalId, 
                                    block.FBDCallType, 
                                    block.TypeName, 
                                    block.InstanceName,
                                    block.InputVariables,
                                    block.InOutVariables,
                                    block.OutputVariables,
                                    block.FBDInputParamTypes,
                                    block.FBDOutputParamTypes,
                                    block.STCode, 
                                    block.AddData);
        }

        /// <summary>
        /// An in-variable becomes an operand leaf holding the variable's expression, with its
        /// negation, edge and storage flags. It has no inputs, so no existing network is reported.
        /// </summary>
        public FBDImplementationPart CreateImplementationPart(InVariable inVariable)
        {
            _pending.Remove(inVariable.LocalId);
            IBoxTreeOperand boxTree = CreateBoxTreeAndRegister(inVariable.LocalId, () => new BoxTreeOperand());

            // The operand is only written when the new tree provides one, so the leaf may end up
            // without an expression.
            if (boxTree.Operand != null) {
                boxTree.Operand.OperandExpr = inVariable.Expression;
            }

            Common.SetFlags(boxTree.Flags, inVariable.Negated, inVariable.Edge, inVariable.Storage);
            
            ReadAddData(inVariable.AddData, boxTree, _reporter);
            
            return new FBDImplementationPart(boxTree, null);
        }

        /// <summary>
        /// An out-variable becomes an assignment whose left-hand side is the variable's expression
        /// and whose right-hand side comes from its single input connection; neither the jump flag
        /// nor the return flag is set.
        /// </summary>
        public FBDImplementationPart CreateImplementationPart(OutVariable outVariable)
        {
            _pending.Remove(outVariable.LocalId);
            return CreateBoxTreeAssign(outVariable.LocalId, 
                                       outVariable.Expression, 
                                       outVariable.Negated,
                                       outVariable.Edge,
                                       outVariable.Storage,
                                       outVariable.ConnectionPointIn,
                                       false,
                                       false,
                                       outVariable.AddData);
        }

        /// <summary>
        /// In-out variables are reported and skipped; no tree is registered for their LocalId.
        /// </summary>
        public FBDImplementationPart CreateImplementationPart(InOutVariable inOutVariable)
        {
            _pending.Remove(inOutVariable.LocalId);
            // 0.4.0r1: "InOutVariables cannot be linked with "regular" inputs/outputs. Report an error."
            _reporter.ReportWarning(Resources.ImportWarning_FBD_InOutVariableIgnored);
            return null;
        }

        /// <summary>
        /// Labels produce no tree; jumps refer to them only by name.
        /// </summary>
        public FBDImplementationPart CreateImplementationPart(Label label)
        {
            _pending.Remove(label.LocalId);
            return null;
        }

        /// <summary>
        /// A jump becomes an assignment whose target is the label name with the jump flag set. Only
        /// negation is taken over; edge and storage are always None.
        /// </summary>
        public FBDImplementationPart CreateImplementationPart(Jump jump)
        {
            _pending.Remove(jump.LocalId);
            return CreateBoxTreeAssign(jump.LocalId, 
                                       jump.Label, 
                                       jump.Negated,
                                       EdgeModifier.None,
                                       StorageModifier.None,
                                       jump.ConnectionPointIn,
                                       true,
                                       false,
                                       jump.AddData);
        }

        /// <summary>
        /// A return becomes an assignment with no target expression and the return flag set; its
        /// condition comes from the input connection.
        /// </summary>
        public FBDImplementationPart CreateImplementationPart(Return ret)
        {
            _pending.Remove(ret.LocalId);
            return CreateBoxTreeAssign(ret.LocalId,
                                       null,
                                       ret.Negated,
                                       EdgeModifier.None,
                                       StorageModifier.None,
                                       ret.ConnectionPointIn,
                                       false,
                                       true,
                                       ret.AddData);
        }

        /// <summary>
        /// A coil becomes an assignment with no target expression. Its negation and storage
        /// modifier are kept, while edge is always passed as None.
        /// </summary>
        public FBDImplementationPart CreateImplementationPart(Coil coil)
        {
            _pending.Remove(coil.LocalId);
            return CreateBoxTreeAssign(coil.LocalId,
                                       null,
                                       coil.Negated,
                                       EdgeModifier.None,
                                       coil.Storage,
                                       coil.ConnectionPointIn,
                                       false,
                                       false,
                                       coil.AddData);
        }

        /// <summary>
        /// A contact becomes an operand leaf whose expression is the formal parameter of its first
        /// input connection, with the contact's negation, edge and storage flags.
        /// </summary>
        public FBDImplementationPart CreateImplementationPart(Contact contact)
        {
            _pending.Remove(contact.LocalId);
            // 0.4.0r1: "Contacts can only be connected to... (normal) connections!"
            IBoxTreeOperand boxTree = CreateBoxTreeAndRegister(contact.LocalId, () => new BoxTreeOperand());

            if (boxTree.Operand != null) {
                boxTree.Operand.OperandExpr = contact.ConnectionPointIn.ConnectionsOrExpression.GetInputConnections()[0].FormalParameter;
            }

            Common.SetFlags(boxTree.Flags, contact.Negated, contact.Edge, contact.Storage);
            
            ReadAddData(contact.AddData, boxTree, _reporter);
            
            return new FBDImplementationPart(boxTree, null);
        }

        /// <summary>
        /// Power rails produce no tree, and unlike the other handlers these two leave _pending
        /// untouched.
        /// </summary>
        public FBDImplementationPart CreateImplementationPart(LeftPowerRail leftPowerRail)
        {
            // The network body, when these are used, is a contact plan...
            return null;
        }

        public FBDImplementationPart CreateImplementationPart(RightPowerRail rightPowerRail)
        {
            // The network body, when these are used, is a contact plan...
            return null;
        }

        /// <summary>
        /// Builds a box, registers it, and then sets in turn the call type, box type, instance,
        /// input and output parameter lists, input subtrees and output targets, before applying
        /// additional data. The returned part carries the network reported by the inputs; when
        /// several inputs report one, the last one processed wins.
        /// </summary>
        private FBDImplementationPart CreateBoxTreeBox(ulong nLocalId,
                                                       string stCallType,
                                                       string stTypeName,
                                                       string stInstanceName,
                                                       IList<BoxInputVariable> inputVariables,
                                                       IList<BoxInOutVariable> inOutVariables,
                                                       IList<BoxOutputVariable> outputVariables,
                                                       string stInputParameterTypes,
                                                       string stOutputParameterTypes,
                                                       string stSTCode,
                                                       AddData addData)
        {
            IBoxTreeBox boxTree = CreateBoxTreeAndRegister(nLocalId, () => new BoxTreeBox());
            // Stays null unless some input resolves to a tree that already belongs to an existing
            // network.
            INetwork network = null;

            // Exact, case-sensitive match on the PLCopen call type string; a null call type goes
            // to the default branch and is then handled by the fallback below.
            switch (stCallType)
            {
                case "program":
                    boxTree.CallType = Operator.ExecProgram;
                    break;
                case "functionblock":
                    boxTree.CallType = Operator.ExecFBInvocation;
                    break;
                case "function":
                    boxTree.CallType = Operator.ExecFun;
                    break;
                case "action":
                    boxTree.CallType = Operator.ExecAction;
                    break;
                case "method":
                    boxTree.CallType = Operator.ExecMethod;
                    break;
                case "super":
                    boxTree.CallType = Operator.ExecSuper;
                    break;
                // For operators, the first token of the type name decides: an operator token gives
                // that operator, and anything else gives Nop.
                case "operator":
                    IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(stTypeName, false, false, false, false);
                    IToken token = null;
                    if (scanner.GetNext(out token) == TokenType.Operator)
                    {
                        boxTree.CallType = scanner.GetOperator(token);
                    }
                    else
                    {
                        boxTree.CallType = Operator.Nop;
                    }
                    break;
                // Execute boxes get Nop, the box type EXECUTE and, when the tree supports
                // IBoxTreeBox8, an ST snippet. Initialize runs first, then the owner's unique id
                // generator is set, then the text is assigned, with an empty text when stSTCode is
                // null.
                case "execute":
                    boxTree.CallType = Operator.Nop;
                    boxTree.BoxType = "EXECUTE";

                    IBoxTreeBox8 boxTree8 = boxTree as IBoxTreeBox8;
                    if (boxTree8 == null)
                    {
                        break;
                    }

                    boxTree8.ProvidesSTSnippet = true;

                    stCallType = "execute";
                    boxTree8.STSnippet = new STSnippet();
                    boxTree8.STSnippet.Initialize();
                    boxTree8.STSnippet.Snippet.TextDocument.SetUniqueIdGenerator(_fbd.OwnerObject.UniqueIdGenerator);

                    // If stSTCode is null, we set the empty string.
                    boxTree8.STSnippet.Snippet.TextDocument.Text = (stSTCode == null) ? string.Empty : stSTCode;
                    break;
                // An unknown non-null call type is reported as malformed and becomes Nop, while a
                // null one falls through to the guess below.
                default:
                    if (stCallType != null)
                    {
                        _reporter.ReportError(String.Format(Resources.ImportError_CallTypeMalformed, stCallType));
                        boxTree.CallType = Operator.Nop;
                    }
                    break;
            }

            // Runs only when no call type was given, which is always the case for vendor elements.
            // An identifier type name gives an FB invocation when an instance name exists (even an
            // empty one) and a function otherwise, an operator token gives that operator, and
            // anything else gives Nop. For example, type name TON with instance name "" gives
            // ExecFBInvocation.
            if (stCallType == null)
            {
                // If we don't have a call type, do our best guess to find correct call classification.
                _reporter.ReportWarning(Resources.ImportWarning_CallTypeMissing);
                
                if (stTypeName != null)
                {
                    IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(stTypeName, false, false, false, false);
                    IToken token = null;

                    // When the identifier match fails, the token returned by Match is examined as
                    // an operator instead.
                    if (scanner.Match(TokenType.Identifier, false, out token) > 0)
                    {
                        // This is how the original code checked if something is a function block. For us this means
                        // the 'instanceName' parameter is defined (also empty string).
                        if (stInstanceName != null)
                        {
                            boxTree.CallType = Operator.ExecFBInvocation;
                        }
                        else
                        {
                            boxTree.CallType = Operator.ExecFun;
                        }
                    }
                    else if (token.Type == TokenType.Operator)
                    {
                        boxTree.CallType = scanner.GetOperator(token);
                    }
                    else
                    {
                        boxTree.CallType = Operator.Nop;
                    }
                }
                else
                {
                    boxTree.CallType = Operator.Nop;
                }
            }

            // A non-null type name replaces the box type, including the EXECUTE value set for
            // execute boxes.
            if (stTypeName != null)
            {
                boxTree.BoxType = stTypeName;
            }

            // The instance expression is cleared first, so a box without an instance name ends up
            // with no instance expression.
            boxTree.Instance.OperandExpr = null;
            
            if ((stInstanceName != null) && (boxTree.Instance != null))
            {
                boxTree.Instance.OperandExpr = stInstanceName;
            }

            // Parameter types arrive as one space-separated string whose i-th entry belongs to the
            // i-th input. For example, "INT BOOL" types input 0 as INT and input 1 as BOOL, and
            // any later input gets an empty type.
            string[] paramTypes = null;
            if (stInputParameterTypes != null && boxTree.InputParams != null)
            {
                paramTypes = stInputParameterTypes.Split(new char[] { ' ' });
            }

            string[] outputTypes = null;
            if (stOutputParameterTypes != null && boxTree.OutputParams != null)
            {
                outputTypes = stOutputParameterTypes.Split(new char[] { ' ' });
            }

            //  If this is a box with an EN-input, set boxTree.En to true.
            //  If this is a box with an ENO-output, set boxTree.Eno to true 
            //  Notice if neither "EN" nor "ENO" exist, the called function
            //  might still define parameters that could be called EN or
            //  ENO... So we first test if there is input/outputs!
            if (inputVariables != null && boxTree.InputParams != null)
            {
                // Only the first input is checked for EN, case-insensitively, and only trees
                // implementing IBoxTreeBox5 record it. The EN input is still appended as a
                // parameter in the loop below.
                if (inputVariables.Count > 0 && inputVariables[0].FormalParameter.ToLowerInvariant() == "en" &&
                    boxTree is IBoxTreeBox5)
                {
                    ((IBoxTreeBox5)boxTree).En = true;
                }

                for (int i = 0; i < inputVariables.Count; i++)
                {
                    string stIdentifier = inputVariables[i].FormalParameter;
                    string stTypeIdentifier = string.Empty;

                    if (paramTypes != null && paramTypes.Length > i)
                    {
                        stTypeIdentifier = paramTypes[i];
                    }

                    // A missing formal parameter name also discards any type found for that
                    // position, so both the name and the type stay empty.
                    if (stIdentifier == null)
                    {
                        stIdentifier = string.Empty;
                        stTypeIdentifier = string.Empty;
                    }
                    
                    boxTree.InputParams.AppendParam(stIdentifier, stTypeIdentifier);
                    
                    string stFormalParameter;
                    bool bConnectedToExistingBoxTree;
                    // Resolves what feeds this input. It either returns a fresh subtree, or sets
                    // bConnectedToExistingBoxTree when an already built tree was reused or shared
                    // through a demux.
                    FBDImplementationPart part = GetOrCreateBoxTreeForConnectionPointIn(nLocalId,
                                                                                        inputVariables[i].ConnectionPointIn,
                                                                                        out stFormalParameter,
                                                                                        out bConnectedToExistingBoxTree);
                    if (part != null)
                    {
                        if (part.ConnectedToExistingNetwork != null)
                        {
                            network = part.ConnectedToExistingNetwork;
                        }

                        // A fresh subtree becomes the next input item. Its negation, edge and
                        // storage go onto the box's input slot i when the box is an IBoxTreeBox6
                        // and the FBD supports input flags, and onto the subtree's own flags
                        // otherwise.
                        if (!bConnectedToExistingBoxTree && part.BoxTree != null)
                        {
                            boxTree.AppendInputItem(part.BoxTree);

                            IBoxTreeBox6 b6 = boxTree as IBoxTreeBox6;
                            if (b6 != null && _fbd.SupportsBoxInputFlags)
                            {
                                IFlags2 flags = new Flags();
                                Common.SetFlags(flags, inputVariables[i].Negated, inputVariables[i].Edge, inputVariables[i].Storage);
                                b6.SetInputFlag(i, flags);
                            }
                            else
                            {
                                Common.SetFlags(part.BoxTree.Flags, inputVariables[i].Negated, inputVariables[i].Edge, inputVariables[i].Storage);
                            }
                        }
                        else if (bConnectedToExistingBoxTree && part.BoxTree is IBoxTreeDemux && boxTree is IBoxTreeBox6)
                        {
                            // The input is connected to a demux: set the flags at this input of the box.
                            IFlags2 flags = new Flags();
                            Common.SetFlags(flags, inputVariables[i].Negated, inputVariables[i].Edge, inputVariables[i].Storage);
                            ((IBoxTreeBox6)boxTree).SetInputFlag(i, flags);
                        }
                    }
                }
            }

            // In-out variables are appended as extra input parameters after the plain inputs. They
            // always get an empty type, have no EN check, and always put their flags on the
            // subtree's root.
            if (inOutVariables != null && boxTree.InputParams != null)
            {
                for (int i = 0; i < inOutVariables.Count; i++)
                {
                    string stIdentifier = inOutVariables[i].FormalParameter;
                    string stTypeIdentifier = string.Empty;

                    if (stIdentifier == null)
                    {
                        stIdentifier = string.Empty;
                    }

                    boxTree.InputParams.AppendParam(stIdentifier, stTypeIdentifier);
                    
                    string stFormalParameter;
                    bool bConnectedToExistingBoxTree;
                    FBDImplementationPart part = GetOrCreateBoxTreeForConnectionPointIn(nLocalId,
                                                                                        inOutVariables[i].ConnectionPointIn,
                                                                                        out stFormalParameter,
                                                                                        out bConnectedToExistingBoxTree);
                    if (part != null)
                    {
                        if (part.ConnectedToExistingNetwork != null)
                        {
                            network = part.ConnectedToExistingNetwork;
                        }

                        if (!bConnectedToExistingBoxTree && part.BoxTree != null)
                        {
                            boxTree.AppendInputItem(part.BoxTree);
                            Common.SetFlags(part.BoxTree.Flags, inOutVariables[i].Negated, inOutVariables[i].Edge, inOutVariables[i].Storage);
                        }
                    }
                }
            }

            // Each output gets its name and type appended to OutputParams, and then becomes either
            // an explicit expression operand, the box's own result, a copy to an out-variable, or
            // an empty operand.
            if (outputVariables != null && boxTree.OutputParams != null)
            {
                // Becomes true once an output has been taken as the box's own result. After that,
                // connected outputs can only be written as copies to out-variables.
                bool eno = false;

                // The Eno property is set when the first output is named ENO case-insensitively,
                // independently of the local eno variable.
                if (outputVariables.Count > 0 && outputVariables[0].FormalParameter.ToLowerInvariant() == "eno" &&
                    boxTree is IBoxTreeBox5)
                {
                    ((IBoxTreeBox5)boxTree).Eno = true;
                }

                for (int i = 0; i < outputVariables.Count; i++)
                {
                    BoxOutputVariable output = outputVariables[i];
                    string stIdentifier = output.FormalParameter;
                    string stTypeIdentifier = string.Empty;

                    if (outputTypes != null && outputTypes.Length > i)
                    {
                        stTypeIdentifier = outputTypes[i];
                    }

                    if (stIdentifier == null)
                    {
                        stIdentifier = string.Empty;
                        stTypeIdentifier = string.Empty;
                    }

                    boxTree.OutputParams.AppendParam(stIdentifier, stTypeIdentifier);

                    // When the tree offers no Outputs collection, only the parameter names and
                    // types are recorded and no output items are added.
                    if (boxTree.Outputs != null)
                    {
                        // An expression written directly on the output point becomes an operand
                        // target with the output's own flags.
                        if (output.ConnectionPointOut != null && output.ConnectionPointOut.Expression != null)
                        {
                            IOperand op = new Operand();
                            op.OperandExpr = output.ConnectionPointOut.Expression;
                            Common.SetFlags(op.Flags, output.Negated, output.Edge, output.Storage);
                            boxTree.Outputs.AppendOutputItem(op);
                        }
                        else
                        {
                            LList<Destination> destinations;
                            // Looks for any object reading this output by name; only the first
                            // destination, in GetAllObjects order, is examined.
                            if (ExistsOutputConnection(nLocalId, output.FormalParameter, out destinations))
                            {
                                GraphicalObjectBase destination = destinations.First().Object;
                                OutVariable outVariable = (destination as OutVariable);

                                // Once the box's own result is taken, a further connected output
                                // is kept only when it leads to an out-variable whose single input
                                // connection has this output's formal parameter. That
                                // out-variable's expression then becomes an extra output target of
                                // this box.
                                if (eno)
                                {
                                    // 0.4.0r1: "Error if boxes have multiple output connections!"
                                    if (outVariable != null)
                                    {
                                        IEnumerable<Connection> inputConnections = outVariable.GetInputConnections();
                                        if (inputConnections != null)
                                        {
                                            int iInConnectionsCout = inputConnections.Count();

                                            if (iInConnectionsCout == 1) 
                                            {
                                                // 0.4.0r1: "We have a single input connection in this destination so test if this input connection is from THIS outputvariable."
                                                if (inputConnections.First().FormalParameter == output.FormalParameter)
                                                {
                                                    // Output a copy to the "OutVariable" connected to this box.
                                                    IOperand op = new Operand();
                                                    op.OperandExpr = outVariable.Expression;
                                                    bool localInFMINabnormalities = false;
                                                    EdgeModifier localInEdgeModifiersNabnormalities = EdgeModifier.None;
                                                    StorageModifier localInAssignmentAttributesNabnormalities = StorageModifier.None;

                                                    // Negation is combined by exclusive or: negating on
                                                    // exactly one side means the copy is negated, while
                                                    // negating on both sides cancels out.
                                                    if ((outVariable.Negated && !output.Negated) ||
                                                        (!outVariable.Negated && output.Negated))
                                                    {
                                                        localInFMINabnormalities = true;
                                                    }

                                                    // An edge modifier is taken from whichever side has
                                                    // one; when both sides have one, a warning is
                                                    // reported and the edge stays None.
                                                    if (outVariable.Edge != EdgeModifier.None && output.Edge == EdgeModifier.None)
                                                    {
                                                        localInEdgeModifiersNabnormalities = outVariable.Edge;
                                                    }
                                                    else if (outVariable.Edge == EdgeModifier.None && output.Edge != EdgeModifier.None)
                                                    {
                                                        localInEdgeModifiersNabnormalities = output.Edge;
                                                    }
                                                    else if ((outVariable.Edge != EdgeModifier.None) && (output.Edge != EdgeModifier.None))
                                                    {
                                                        _reporter.ReportWarning(Resources.ImportWarning_FBD_DoubleEdgeModifierNotSupported);
                                                    }

                                                    // Storage modifiers are merged the same way: the
                                                    // side that has one wins, and having one on both
                                                    // sides is reported and leaves None.
                                                    if (outVariable.Storage != StorageModifier.None && output.Storage == StorageModifier.None)
                                                    {
                                                        localInAssignmentAttributesNabnormalities = outVariable.Storage;
                                                    }
                                                    else if (outVariable.Storage == StorageModifier.None && output.Storage != StorageModifier.None)
                                                    {
                                                        localInAssignmentAttributesNabnormalities = output.Storage;
                                                    }
                                                    else if ((outVariable.Storage != StorageModifier.None) && (output.Storage !=
                                                        StorageModifier.None))
                                                    {
                                                        _reporter.ReportWarning(Resources.ImportWarning_FBD_DoubleStorageModifierNotSupported);
                                                    }

                                                    // Box outputs cannot carry an edge, so any resolved
                                                    // edge is dropped with a warning.
                                                    if (localInEdgeModifiersNabnormalities != EdgeModifier.None)
                                                    {
                                                        localInEdgeModifiersNabnormalities = EdgeModifier.None;
                                                        _reporter.ReportWarning(Resources.ImportWarning_FBD_EdgeModifierNotSupportedForBoxOutput);
                                                    }

                                                    // Negation combined with set or reset is folded into
                                                    // the opposite storage modifier. For example, a
                                                    // negated output feeding a Set variable becomes an
                                                    // un-negated Reset; with no storage modifier the
                                                    // negation stays.
                                                    if (localInFMINabnormalities)
                                                    {
                                                        if (localInAssignmentAttributesNabnormalities == StorageModifier.Set)
                                                        {
                                                            localInAssignmentAttributesNabnormalities = StorageModifier.Reset;
                                                            localInFMINabnormalities = false;
                                                            _reporter.ReportWarning(Resources.ImportWarning_FBD_ConcurrentNegationStorageModifier);
                                                        }
                                                        else if (localInAssignmentAttributesNabnormalities == StorageModifier.Reset)
                                                        {
                                                            localInAssignmentAttributesNabnormalities = StorageModifier.Set;
                                                            localInFMINabnormalities = false;

                                                            _reporter.ReportWarning(Resources.ImportWarning_FBD_ConcurrentNegationStorageModifier);
                                                        }
                                                    }

                                                    Common.SetFlags(op.Flags,
                                                                    localInFMINabnormalities,
                                                                    localInEdgeModifiersNabnormalities,
                                                                    localInAssignmentAttributesNabnormalities);
                                                    boxTree.Outputs.AppendOutputItem(op);
                                                    // The out-variable's assignment is now carried by
                                                    // this box's output, so it is marked as handled and
                                                    // will not also be built as a separate assignment.
                                                    _pending.Remove(outVariable.LocalId);
                                                }
                                                else
                                                {
                                                    _reporter.ReportWarning(Resources.ImportWarning_FBD_OutVariableIgnored);
                                                }                                        
                                            }
                                            else if (iInConnectionsCout > 1)
                                            {
                                                _reporter.ReportWarning(Resources.ImportWarning_FBD_MultipleBoxOutputConnectionNotSupported);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // The destination is not an "OutVariable".
                                        _reporter.ReportWarning(Resources.ImportWarning_FBD_MultipleBoxOutputConnectionNotSupported);
                                    }
                                }
                                else
                                {
                                    // The first connected output is the output of the box itself.
                                    boxTree.Outputs.AppendOutputItem(null);
                                    Common.SetFlags(boxTree.Flags, output.Negated, output.Edge, output.Storage);
                                    eno = true;
                                }
                            }
                            else
                            {
                                // An output point with no expression and no reader also becomes
                                // the box's own result when none has been chosen yet; otherwise an
                                // operand with empty text keeps the output position filled.
                                if ((output.ConnectionPointOut != null) && (output.ConnectionPointOut.Expression == null) && (!eno))
                                {
                                    // boxTree has a <connectionPointOut/>-tag with an empty ConnectionPointOut container.
                                    boxTree.Outputs.AppendOutputItem(null);
                                    Common.SetFlags(boxTree.Flags, output.Negated, output.Edge, output.Storage);
                                    eno = true;
                                }
                                else
                                {
                                    // Unconnected output without expression.
                                    IOperand op = new Operand();

                                    op.OperandExpr = string.Empty;
                                    Common.SetFlags(op.Flags, output.Negated, output.Edge, output.Storage);

                                    boxTree.Outputs.AppendOutputItem(op);
                                }
                            }
                        }
                    }
                }
            }

            // Additional data is applied last, after all inputs and outputs exist on the tree.
            ReadAddData(addData, boxTree, _reporter);
            return new FBDImplementationPart(boxTree, network);
        }

        /// <summary>
        /// Builds an assignment whose single output is the target operand and whose RValue is the
        /// tree feeding connectionPointIn. The literal "???" operand stands in when nothing feeds
        /// it, and the part reports the network of the resolved input, if any.
        /// </summary>
        private FBDImplementationPart CreateBoxTreeAssign(ulong nLocalId,
                                                          string stExpression,
                                                          bool bNegated,
                                                          EdgeModifier edge,
                                                          StorageModifier storage,
                                                          ConnectionPointIn connectionPointIn,
                                                          bool bJump,
                                                          bool bReturn,
                                                          AddData addData)
        {
            IBoxTreeAssign boxTree = CreateBoxTreeAndRegister(nLocalId, () => new BoxTreeAssign());

            // Without an Outputs collection the target operand is not created at all, so no flags,
            // jump or return markers are kept.
            if (boxTree.Outputs != null) 
            {
                IOperand lValue = new Operand();
                if (stExpression != null)
                {
                    lValue.OperandExpr = stExpression;
                }
                Common.SetFlags(lValue.Flags, bNegated, edge, storage);
                // The jump and return markers are written only when the operand exposes flags.
                if (lValue.Flags != null)
                {
                    lValue.Flags.Jump = bJump;
                    lValue.Flags.Return = bReturn;
                }
                boxTree.Outputs.AppendOutputItem(lValue);
            }

            string stFormalParameter;   // 0.4.0r1: "Ignored variable actually."
            bool bConnectedToExistingBoxTree;
            FBDImplementationPart part = GetOrCreateBoxTreeForConnectionPointIn(nLocalId, 
                                                                                connectionPointIn, 
                                                                                out stFormalParameter,
                                                                                out bConnectedToExistingBoxTree);

            // When the input was shared, ConnectToExistingBoxTree has already set RValue to a
            // demux reference, or has attached this target to an existing assignment instead, so
            // RValue is left as it is here.
            if (!bConnectedToExistingBoxTree && part != null && part.BoxTree != null)
            {
                boxTree.RValue = part.BoxTree;
            }

            // Covers an unconnected input and the case where sharing attached this target
            // elsewhere, so the assignment always has a right-hand side.
            if (boxTree.RValue == null)
            {
                IBoxTreeOperand rValue = new BoxTreeOperand();
                rValue.Operand.OperandExpr = "???";
                boxTree.RValue = rValue;
            }

            ReadAddData(addData, boxTree, _reporter);
            return new FBDImplementationPart(boxTree, part != null ? part.ConnectedToExistingNetwork : null);
        }

        /// <summary>
        /// Returns the tree for the first input connection of connectionPointIn, an operand for an
        /// inline expression, or null when there is no connection point, no content, no connection,
        /// or no source object. A source that already has a tree is shared through
        /// ConnectToExistingBoxTree; any other source is built now through this factory.
        /// </summary>
        private FBDImplementationPart GetOrCreateBoxTreeForConnectionPointIn(ulong nLocalId,
                                                                             ConnectionPointIn connectionPointIn,
                                                                             out string stFormalParameter,
                                                                             out bool bConnectedToExistingBoxTree)
        {
            stFormalParameter = null;
            bConnectedToExistingBoxTree = false;

            if ((connectionPointIn != null) && (connectionPointIn.ConnectionsOrExpression != null))
            {
                // we only have to consider those connections that really matter to us...
                if (connectionPointIn.ConnectionsOrExpression is Connections)
                {
                    IList<Connection> connections =
                       ((Connections)connectionPointIn.ConnectionsOrExpression).GetInputConnections();

                    if (connections != null && 
                        connections.Count > 0)
                    {
                        // Only the first input connection is followed; any further connections on
                        // the same point are ignored.
                        Connection connection = connections[0];
                        GraphicalObjectBase intermediate = null;

                        // A queued intermediate whose first input connection matches this
                        // connection's source id and formal parameter takes the source's place. It
                        // is removed from the queue and the loop stops at once, so it is used only
                        // for this one connection.
                        foreach (ulong id in _queuedIntermediates)
                        {
                            IEnumerable<Connection> conns = _fbd[id].GetInputConnections();

                            if (conns != null)
                            {
                                Connection conn = conns.First();

                                if (connection.RefLocalId == conn.RefLocalId &&
                                    connection.FormalParameter == conn.FormalParameter)
                                {
                                    intermediate = _fbd[id];
                                    _queuedIntermediates.Remove(id); // Do not use again
                                    break;
                                }
                            }
                        }

                        IBoxTree pred;
                        ulong id2;

                        // With an intermediate the formal parameter becomes empty, and the
                        // intermediate's id is used both for the _results lookup and for the
                        // network and object lookups below.
                        if (intermediate == null)
                        {
                            stFormalParameter = connection.FormalParameter;
                            _results.TryGetValue(connection.RefLocalId, out pred);
                            id2 = connection.RefLocalId;
                        }
                        else
                        {
                            stFormalParameter = string.Empty;
                            _results.TryGetValue(intermediate.LocalId, out pred);
                            id2 = intermediate.LocalId;
                        }

                        // A tree that already exists is shared. The key passed to
                        // ConnectToExistingBoxTree is always the connection's RefLocalId, while
                        // the network is looked up by id2.
                        if (pred != null)
                        {
                            IBoxTree boxTree = ConnectToExistingBoxTree(new KeyValuePair<ulong, IBoxTree>(connection.RefLocalId, pred),
                                                                        new KeyValuePair<ulong, IBoxTree>(nLocalId, _results[nLocalId]),
                                                                        stFormalParameter);
                            if (boxTree != null)
                            {                                
                                bConnectedToExistingBoxTree = true;
                                return new FBDImplementationPart(boxTree, _networks[id2]);
                            }
                        }

                        // The source has no tree yet, so it is asked to build its part through
                        // this same factory. Its handler removes it from _pending and registers it
                        // in _results before returning.
                        GraphicalObjectBase go = _fbd[id2];
                        if (go == null)
                        {
                            return null;
                        }

                        FBDImplementationPart part = go.CreateImplementationPart(this);
                        // A source that yields no tree, such as a comment or a label, is replaced
                        // by an empty operand with no network, so the input still gets an item.
                        if (part == null || part.BoxTree == null)
                        {
                            IBoxTreeOperand operand = new BoxTreeOperand();
							if (operand.Operand!= null) {
								operand.Operand.OperandExpr = string.Empty;
							}
                            part = new FBDImplementationPart(operand, null);
                        }
                        return part;
                    }
                }
                else if (connectionPointIn.ConnectionsOrExpression is Expression)
                {
                    // An inline expression becomes an operand leaf with that text and no network,
                    // and bConnectedToExistingBoxTree stays false.
                    IBoxTreeOperand operand = new BoxTreeOperand();
                    if (operand.Operand != null) {
						operand.Operand.OperandExpr = ((Expression)connectionPointIn.ConnectionsOrExpression).ExpressionText;
					}
                    return new FBDImplementationPart(operand, null);
                }
            }

            return null;
        }
        
        /// <summary>
        /// Connects a box tree that already has been created (source) to a box tree
        /// that is currently under construction (destinationUnderConstruction). Due
        /// to the fact that the engine cannot handle the same output being connected
        /// to multiple inputs, we need to create a copy of the source and connect
        /// this copy to the current destination box tree under construction.
        /// </summary>
        /// <param name="source">
        /// The existing source box tree.
        /// </param>
        /// <param name="destinationUnderConstruction">
        /// The box tree under construction which will accept a connection to the
        /// source connection IN slot indicated by stFormalParameter.
        /// </param>
        /// <param name="stFormalParameter">
        /// The connection name, for example, in or in2.
        /// </param>
        /// <returns>
        /// A copy of the source box tree.
        /// </returns>
        private IBoxTree ConnectToExistingBoxTree(KeyValuePair<ulong, IBoxTree> source,
                                                  KeyValuePair<ulong, IBoxTree> destinationUnderConstruction,
                                                  string stFormalParameter)
        {
            // Determine network index of destination
            GraphicalObjectBase destinationUnderConstructionGraphicalObject = _fbd[destinationUnderConstruction.Key];

            // Obtain destination to which to connect the source tree
            // Connection # = InputIndex into the predecessor!
            KeyValuePair<IBoxTree, int>? predecessor = null;
            // Only box and operand sources can be shared; for any other source kind, predecessor
            // stays null and the source tree is returned unchanged.
            if (source.Value is IBoxTreeBox || source.Value is IBoxTreeOperand)
            {
                // 'source.Value' could have been gotten as from an ENO-built
                bool matchesWritelnOutputs = false;

                if (source.Value is IBoxTreeBox)
                {
                    // The first null output item is the box's own result, as set by
                    // CreateBoxTreeBox. Its index selects the output parameter name, and sharing
                    // continues only when the requested formal parameter equals that name. For
                    // example, with outputs Q (null slot) and ENO, a connection to Q matches,
                    // while one to ENO returns the source as is.
                    int iLocalOutIndex = -1;

                    // Obtain the output index for the output at the unknown index...
                    IOperand[] ioOuts = ((IBoxTreeBox)source.Value).Outputs != null ? ((IBoxTreeBox)source.Value).Outputs.List : null;
                    if (ioOuts != null) {
                        for (int ii = 0; ii < ioOuts.Length; ii++)
                        {
                            if (ioOuts[ii] == null)
                            {
                                iLocalOutIndex = ii;
                                break;
                            }
                        }
                    }

                    // Record target name of output in order to be able to assign from the
                    // source tree to the destination box tree as the name of the output must
                    // be provided at this end too.
                    string targetoutname = ((IBoxTreeBox)source.Value).OutputParams != null && ((IBoxTreeBox)source.Value).OutputParams.Names != null
                        && iLocalOutIndex >= 0 && iLocalOutIndex < ((IBoxTreeBox)source.Value).OutputParams.Names.Length
                        ? ((IBoxTreeBox)source.Value).OutputParams.Names[iLocalOutIndex] : null;

                    matchesWritelnOutputs = stFormalParameter == targetoutname;
                }
                else
                {
                    // An operand has a single value, so any formal parameter counts as matching
                    // it.
                    matchesWritelnOutputs = true;
                }

                // 'source.Value' == exists and parameter causing connection == exists...
                LList<Destination> destinations;
                // Sharing is needed only when some object reads this output; without any reader
                // the source is returned unchanged.
                if (matchesWritelnOutputs && ExistsOutputConnection(source.Key, stFormalParameter, out destinations))
                {
                    // We need to determine the actual BoxTree being targeted
                    IBoxTree destination = null;

                    int iDestination = -1;
                    // Picks the first reader, other than the object being built, that already has
                    // a tree. InputIndex is that reader's position among its own input
                    // connections, as counted by ExistsOutputConnection.
                    foreach (Destination dest in destinations)
                    {
                        // Exclude the graphical object currently under construction
                        // because otherwise will connect the source to the destination
                        // as if the graphical object has already been faultlessly created
                        // (which we are still creating right now).
                        if ((dest.Object.LocalId != destinationUnderConstruction.Key) &&
                            (_results.TryGetValue(dest.Object.LocalId, out destination)))
                        {
                            // pick the *first* connect found in the enumeration
                            iDestination = dest.InputIndex;
                            break;                    
                        }
                    }

                // When the earlier reader is an assignment and the current object is an
                // out-variable, a jump or a return, no demux is made. Instead the current target
                // is appended as an extra output of that assignment, predecessor stays null and
                // the source tree is returned.
                if (destination is IBoxTreeAssign &&
                    (
                        destinationUnderConstructionGraphicalObject is OutVariable ||
                        destinationUnderConstructionGraphicalObject is Jump ||
                        destinationUnderConstructionGraphicalObject is Return
                    ) // 'Output'
                   ) {
                        IOperand ippe = new Operand();

                        // An out-variable contributes its expression and flags, a jump its label
                        // with the jump flag and negation only, and a return only the return flag
                        // and negation, with no expression.
                        if (destinationUnderConstructionGraphicalObject is OutVariable) {
							ippe.OperandExpr = ((OutVariable)destinationUnderConstructionGraphicalObject).Expression;
							ippe.Flags.Jump = false;
							ippe.Flags.Return = false;
							Common.SetFlags(ippe.Flags, 
											((OutVariable)destinationUnderConstructionGraphicalObject).Negated,
											((OutVariable)destinationUnderConstructionGraphicalObject).Edge,
											((OutVariable)destinationUnderConstructionGraphicalObject).Storage);
						}
                        else if (destinationUnderConstructionGraphicalObject is Jump)
							{
							ippe.OperandExpr = ((Jump)destinationUnderConstructionGraphicalObject).Label;
							ippe.Flags.Jump = true;
							ippe.Flags.Return = false;
							Common.SetFlags(ippe.Flags, 
											((Jump)destinationUnderConstructionGraphicalObject).Negated,
											EdgeModifier.None,
											StorageModifier.None);
						}
                        else if (destinationUnderConstructionGraphicalObject is Return)
							{
							ippe.Flags.Jump = false;
							ippe.Flags.Return = true;
							Common.SetFlags(ippe.Flags, 
											((Return)destinationUnderConstructionGraphicalObject).Negated,
											EdgeModifier.None,
											StorageModifier.None);
						}

                        if (((IBoxTreeAssign)destination).Outputs != null)
						{
							((IBoxTreeAssign)destination).Outputs.AppendOutputItem(ippe);

						}
					}
			else {					
                        // Otherwise the earlier reader and its input index are kept so that its
                        // link can be rerouted through a demux.
                        predecessor = new KeyValuePair<IBoxTree, int>(destination, iDestination);
					}
                }
            }

            // Demux path: the source tree is placed once under a demux node in its network, and
            // every reader, old and new, receives a separate demux reference carrying the same
            // VarId.
            if (predecessor != null)
            {
                // Determine source network index
                INetwork network = _networks[source.Key];

                // Find demux
                IBoxTreeDemux demux = null;

                // An existing demux whose input is this source is reused, so all readers of one
                // output share a single VarId and the earlier reader is not rerouted a second
                // time.
                for (int i = 0; i < network.NetworkItemCount; i++)
                {
                    IBoxTree loBoxTree = network.GetTree(i);
                    if (loBoxTree is IBoxTreeDemux &&
                        ((IBoxTreeDemux)loBoxTree).Input == source.Value)
                    {
                        demux = (IBoxTreeDemux)loBoxTree;
                        break;
                    }
                }
                

                if (demux == null)
                {
                    // Create demux node
                    // Gets some unique ID to identify the Demux- outputs
                    int nVarId = System.Math.Abs(System.Guid.NewGuid().GetHashCode());

                    // Insert as node 0 because creating a BoxTree box automaticly adds
                    // node 0 as an assign node which the source box tree will then
                    // connect to which is totally bogus.
                    demux = new BoxTreeDemux();

                    ((IBoxTree)demux).SetInputTree(0, source.Value);

                    // 0.4.0r1: "We input the matching Demux-x variable-id"
                    demux.VarId = nVarId;
                    // See the explanation above on why the demux is inserted at index 0 rather
                    // than appended.
                    network.InsertTree(0, demux);

                    // Adjust predecessors (source) link to point to new demux node
                    // and then restore (destination) link to demux node if not
                    // already restored
                    IBoxTreeDemux tmp = new BoxTreeDemux();
                    tmp.VarId = nVarId;

                    // The earlier reader's link to the source is replaced by a demux reference:
                    // the RValue for an assignment, or the input at InputIndex for a box, through
                    // ReplaceInput when available and otherwise by removing and re-inserting at
                    // the same index.
                    if (predecessor.Value.Key is IBoxTreeAssign)
                    {
                        ((IBoxTreeAssign)predecessor.Value.Key).RValue = tmp;
                    }
                    else if (predecessor.Value.Key is IBoxTreeBox)
                    {
                        IBoxTree bxt = predecessor.Value.Key;
                        IBoxTreeBox6 b6 = bxt as IBoxTreeBox6;

                        // 0.4.0r1: "IBoxTreeBox6 resolves issue, where \"!Contact\" is not same as \"(Contact OR FCt)\"."
                        if (b6 != null)
                        {
                            b6.ReplaceInput(predecessor.Value.Value, tmp);
                        }
                        else
						{
							((IBoxTreeBox)predecessor.Value.Key).RemoveInputItem(predecessor.Value.Value);
							((IBoxTreeBox)predecessor.Value.Key).InsertInputItem(predecessor.Value.Value, tmp);
						}
                    }
                }

                // Each call creates a new reference for the destination under construction, even
                // when the demux already existed.
                IBoxTreeDemux tmp2 = new BoxTreeDemux();

                // 0.4.0r1: "We've already resolved the necessary Demux-x-ID."
                tmp2.VarId = demux.VarId;

                // A box appends the reference as its next input; this keeps the input order
                // because CreateBoxTreeBox appends nothing itself for a shared input.
                if (destinationUnderConstruction.Value is IBoxTreeAssign)
                {
                    ((IBoxTreeAssign)destinationUnderConstruction.Value).RValue = tmp2;
                }
                else if (destinationUnderConstruction.Value is IBoxTreeBox)
                {
                    ((IBoxTreeBox)destinationUnderConstruction.Value).AppendInputItem(tmp2);
                }

                // The tree registered under the terminal LocalId is appended to the source network
                // after each sharing.
                network.AppendTree(_results[_nTerminalLocalId]);

                // The caller receives the demux reference and treats the input as connected to an
                // existing tree.
                return tmp2;
            }

            return source.Value;
        }

        /// <summary>
        /// Scans every object in the FBD and records each input connection that reads output
        /// stFormalParameter of nLocalId, together with its position among that object's input
        /// connections. An object that reads the output twice appears twice. Returns false with a
        /// null list when nothing reads the output.
        /// </summary>
        private bool ExistsOutputConnection(ulong nLocalId, string stFormalParameter, out LList<Destination> destinations)
        {
            destinations = null;

            IList<GraphicalObjectBase> objects = _fbd.GetAllObjects().ToList();
            foreach (GraphicalObjectBase obj in objects)
            {
                IEnumerable<Connection> connections = obj.GetInputConnections();
                if (connections != null)
                {
                    int index = 0;
                    foreach (Connection connection in connections)
                    {
                        if ((connection.RefLocalId == nLocalId) && 
                            (connection.FormalParameter == stFormalParameter))
                        {
                            if (destinations == null)
                            {
                                destinations = new LList<Destination>();
                            }
                            destinations.Add(new Destination(obj, index));
                        }
                        // The index counts every input connection of the object, matching or not,
                        // so it is the position ConnectToExistingBoxTree later replaces.
                        index++;
                    }
                }
            }
                        
            return (destinations != null);
        }

        #endregion

        /// <summary>
        /// Maps every LocalId created so far to network, overwriting earlier mappings. _created is
        /// not cleared, so a second call remaps all earlier ids as well.
        /// </summary>
        internal void Finish(INetwork network)
        {
            foreach (ulong id in _created)
            {
                _networks[id] = network;
            }
        }

        /// <summary>
        /// SFC steps have no FBD equivalent; each is reported and dropped.
        /// </summary>
        public FBDImplementationPart CreateImplementationPart(Step step)
        {
            _reporter.ReportWarning(Resources.ImportWarning_FBD_StepIgnored);
            _pending.Remove(step.LocalId);
            return null;
        }

        /// <summary>
        /// Jump steps are handled the same way: a warning is reported and no tree is produced.
        /// </summary>
        public FBDImplementationPart CreateImplementationPart(JumpStep jumpStep)
        {
            _reporter.ReportWarning(Resources.ImportWarning_FBD_JumpStepIgnored);
            _pending.Remove(jumpStep.LocalId);
            return null;
        }

        /// <summary>
        /// Transitions are reported and produce no tree; their LocalId is removed from _pending.
        /// </summary>
        public FBDImplementationPart CreateImplementationPart(Transition transition)
        {
            _reporter.ReportWarning(Resources.ImportWarning_FBD_TransitionIgnored);
            _pending.Remove(transition.LocalId);
            return null;
        }

        /// <summary>
        /// Divergences are reported and skipped, so no network item is made for them.
        /// </summary>
        public FBDImplementationPart CreateImplementationPart(Divergence divergence)
        {
            _reporter.ReportWarning(Resources.ImportWarning_FBD_DivergenceIgnored);
            _pending.Remove(divergence.LocalId);
            return null;
        }

        /// <summary>
        /// Convergences are reported and skipped in the same way as divergences.
        /// </summary>
        public FBDImplementationPart CreateImplementationPart(Convergence convergence)
        {
            _reporter.ReportWarning(Resources.ImportWarning_FBD_ConvergenceIgnored);
            _pending.Remove(convergence.LocalId);
            return null;
        }

        /// <summary>
        /// SFC actions are reported and dropped; the fully qualified type distinguishes them from
        /// System.Action.
        /// </summary>
        public FBDImplementationPart CreateImplementationPart(global::ELREVIA.PLCopenXMLCommon.Action action)
        {
            _reporter.ReportWarning(Resources.ImportWarning_FBD_ActionIgnored);
            _pending.Remove(action.LocalId);
            return null;
        }
    }
}
