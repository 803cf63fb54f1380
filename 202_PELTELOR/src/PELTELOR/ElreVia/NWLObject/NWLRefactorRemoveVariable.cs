/*
 * Removes every use of a variable from network-based implementations, working from a dictionary
 * that maps element Ids to cross-reference collections whose values are remove-variable
 * operations. Each Process override handles one element kind: IL statements, boxes, operands, box
 * operands and snippets. Depending on the variable's INPUT, OUTPUT or INOUT flag, it drops the
 * matching box input or output, deletes or unwraps an assignment, or replaces the variable text
 * with the ST_REFACTOR placeholder. IL lines that must disappear are only queued in
 * _networdIdToStatementId during Process and deleted in ProcessFinal, so the statement list is not
 * changed while it is being iterated. Every change sets the shared _bModified flag.
 */
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Refactoring;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace PELTELOR.ElreVia.NWLObject
{
    /// <summary>
    /// Overrides the Process hooks and ProcessFinal of AbstractNWLRefactorer, using the base
    /// members _dict, _currentNetwork, _ilHeadStatement, _bModified and ST_REFACTOR.
    /// </summary>
    internal class NWLRefactorRemoveVariable : AbstractNWLRefactorer
    {
        /// <summary>
        /// Passed to ProcessSnippet so that structured text snippets are handled for this owning
        /// object.
        /// </summary>
        Guid _owningObjectGuid = Guid.Empty;
        /// <summary>
        /// Pairs of (network Id, IL statement Id) queued by HandleIlStatement. The same pair can be
        /// queued twice; the second pass in ProcessFinal finds no matching line and removes
        /// nothing.
        /// </summary>
        IList<Tuple<long,long>> _networdIdToStatementId  = new Utilities.LList<Tuple<long, long>>();
        /// <summary>
        /// The cross-reference dictionary and Id generator go to the base class; only the owning
        /// object's Guid is kept here.
        /// </summary>
        internal NWLRefactorRemoveVariable(IDictionary<long, ICrossRefCollection> dict, Guid owningObjectGuid, Core.Objects.IUniqueIdGenerator idGenerator) : base(dict, idGenerator)
        {
            _owningObjectGuid = owningObjectGuid;
        }
        /// <summary>
        /// For each queued pair, scans every network with that Id that is IL-active and deletes the
        /// IL lines with the queued statement Id.
        /// </summary>
        protected override void ProcessFinal(INWLImplementationObject impl)
        {// Initially made for IL, because processing of the statements list could not be done
            // during the modification of the list (Iterator error in foreach is encountered)
            foreach(var ntl in _networdIdToStatementId)
            {
                foreach(var nw in impl.NetworkList)
                {
                    if(nw.Id == ntl.Item1)
                    {
                        var n = nw as INetworkWithIL;
                        if (n != null && n.ILActive)
                        {
                            var i = n.ILLineCount;
                            // Walks from the last line to the first, so removing line i does not
                            // shift lines not yet visited. With ILLineCount 3, indexes 2, 1 and 0
                            // are checked; with 0 the body never runs.
                            while (i-- > 0)
                            {
                                var stmt = n.GetILLine(i);
                                if(stmt != null && stmt.Id == ntl.Item2)
                                {
                                    n.RemoveILLine(i);
                                    _bModified = true;
                                }
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Acts only when the current network is an active IL network. Otherwise the statement is
        /// ignored.
        /// </summary>
        protected override void Process(IILStatement iILStatement)
        {
            ICrossRefCollection crossRefs = null;
            var network = _currentNetwork;
            var ilNetwork = network as INetworkWithIL;
            
            if (ilNetwork != null  && ilNetwork.ILActive)
            {// This is an IL Statement
                if(_ilHeadStatement != null)
                {
                    // With a head statement and an operator that is a valid IEC identifier, the
                    // cross references may hang on the head statement's operand rather than on
                    // this statement.
                    if (Common.IsValidIECIdentifier(iILStatement.Operator))
                    {
                        var operand = _ilHeadStatement.Operand;
                        // The || short-circuits: if the head operand's Id is found, the
                        // statement's own Id is not looked up.
                        if (_dict.TryGetValue(operand.Id, out crossRefs) || _dict.TryGetValue(iILStatement.Id, out crossRefs))
                            HandleIlStatement(iILStatement, crossRefs, ilNetwork);
                    }
                    else
                    {// This is an il call statment, it is not connected to a var decl
                        if (_dict.TryGetValue(iILStatement.Id, out crossRefs))
                            HandleIlStatement(iILStatement, crossRefs, ilNetwork);
                    }
                }
                else
                {
                    // Without a head statement, only the statement's own Id is used as the key.
                    if (_dict.TryGetValue(iILStatement.Id, out crossRefs))
                        HandleIlStatement(iILStatement, crossRefs, ilNetwork);
                }
                    
            }
        }
        /// <summary>
        /// For each cross-reference node, applies the remove operation to one IL statement. The
        /// INPUT flag is tested first, so a variable carrying INPUT together with OUTPUT or INOUT
        /// takes the input path.
        /// </summary>
        void HandleIlStatement(IILStatement iILStatement, ICrossRefCollection crossRefs, INetworkWithIL ilNetwork)
        {
            foreach (ICrossReferenceNode crn in crossRefs)
            {
                var removeop = crossRefs[crn] as IRefactoringRemoveVariableOperation;

                if (removeop.Variable.HasFlag(VarFlag.INPUT))
                {
                    // An input is removed only when the statement's operator is the variable name,
                    // compared ignoring case.
                    if (iILStatement.Operator.Equals(removeop.Name, StringComparison.InvariantCultureIgnoreCase))
                    {
                        // A line ending with ")" is emptied in place rather than deleted, so the
                        // closing parenthesis stays in the IL.
                        if(!string.IsNullOrEmpty(iILStatement.PostFix) && iILStatement.PostFix == ")")
                        {
                            iILStatement.Operand.OperandExpr = string.Empty;
                            iILStatement.Operator = string.Empty;
                            iILStatement.PreFix = string.Empty;
                        }
                        else
                            _networdIdToStatementId.Add(new Tuple<long,long>(ilNetwork.Id, iILStatement.Id));
                    }
                }
                else if (removeop.Variable.HasFlag(VarFlag.OUTPUT) || removeop.Variable.HasFlag(VarFlag.INOUT))
                {
                    // Output and in/out uses keep their line, but the operator becomes the
                    // placeholder.
                    iILStatement.Operator = ST_REFACTOR;
                    _bModified = true;
                }                    
            }
        }
        /// <summary>
        /// Looks up cross references for the box, then removes the first input or output parameter
        /// whose name matches the variable, ignoring case. If no name matches, nIndex stays -1 and
        /// RemoveInput or RemoveOutput changes nothing.
        /// </summary>
        protected override void Process(IBoxTreeBox ibtb)
        {
            var crossRefs = GetCrossReferencesByBox(ibtb);
            if (crossRefs == null) return;
            foreach (ICrossReferenceNode crn in crossRefs)
            {
                var nIndex = -1;
                var removeop = crossRefs[crn] as IRefactoringRemoveVariableOperation;
                // When the CrossRefernce was found on input just remove the input parameter
                if (removeop.Variable.HasFlag(VarFlag.INPUT)|| removeop.Variable.HasFlag(VarFlag.INOUT))
                {
                    for (int i = 0; i < ibtb.InputParams.Names.Length; ++i)
                    {
                        if (ibtb.InputParams.Names[i].Equals(removeop.Name, StringComparison.InvariantCultureIgnoreCase))
                        {
                            // For INOUT, a slot whose input item is an operand already set to
                            // ST_REFACTOR is skipped, so the next slot with the same name is
                            // chosen. Example: inputs A and A, with the first operand already
                            // ST_REFACTOR, give nIndex 1.
                            if (!removeop.Variable.HasFlag(VarFlag.INOUT) || !(ibtb.InputItemList[i] is IBoxTreeOperand) 
                                || !((IBoxTreeOperand)ibtb.InputItemList[i]).Operand.OperandExpr.Equals(ST_REFACTOR, StringComparison.InvariantCultureIgnoreCase))
                            {
                                nIndex = i;
                                break;

                            }
                        }
                    }
                    RemoveInput(ibtb, nIndex, removeop.Variable.HasFlag(VarFlag.INOUT));
                }
                else
                {
                    for (int i = 0; i < ibtb.OutputParams.Names.Length; ++i)
                    {

                        if (ibtb.OutputParams.Names[i].Equals(removeop.Name, StringComparison.InvariantCultureIgnoreCase))
                        {
                            nIndex = i;
                            break;
                        }
                    }
                    RemoveOutput(ibtb, nIndex);
                }                
            }
        }
        /// <summary>
        /// Removes input nIndex from the box. bUsePlaceholder is true for INOUT variables.
        /// </summary>
        void RemoveInput(IBoxTreeBox ibtb, int nIndex, bool bUsePlaceholder)
        {
            if (nIndex > -1)
            {
                _bModified = true;
                // The type is read before RemoveParam so the placeholder can be inserted with the
                // same type.
                var type = ibtb.InputParams.Types[nIndex];
                if (!bUsePlaceholder)
                {
                    ibtb.RemoveInputItem(nIndex);
                    ibtb.InputParams.RemoveParam(nIndex);
                }
                else
                    // To be able to preserve arg offset count, for std library box name is not visible to the end user
                {
                    // Only the parameter is swapped; the input item list keeps its length, so
                    // later arguments keep their positions.
                    ibtb.InputParams.RemoveParam(nIndex);
                    ibtb.InputParams.InsertParam(nIndex, ST_REFACTOR, type);// insert placeholder, this will be changed into an operand later
                }
            }
        }
        /// <summary>
        /// An unconnected output (null slot) is replaced by a placeholder parameter, keeping the
        /// count. A connected one is removed from both the output items and the parameters.
        /// Example: for outputs [x, null], removing index 1 leaves two parameters, the second named
        /// ST_REFACTOR.
        /// </summary>
        void RemoveOutput(IBoxTreeBox ibtb, int nIndex)
        {
            if (nIndex > -1)
            {
                _bModified = true;
                if (ibtb.Outputs.List[nIndex] == null)
                {
                    // To be able to preserve arg offset count, std library box name is not visible to the end user
                    var type = ibtb.OutputParams.Types[nIndex];
                    ibtb.OutputParams.RemoveParam(nIndex);
                    ibtb.OutputParams.InsertParam(nIndex, ST_REFACTOR, type);
                }
                else
                {
                    ibtb.Outputs.RemoveOutputItem(nIndex);
                    ibtb.OutputParams.RemoveParam(nIndex);
                }      
            }
        }
        /// <summary>
        /// Removes an operand's variable use. In the textual model it only rewrites the text.
        /// Otherwise it finds the expression that encloses the reference. For an assignment without
        /// side effects, it deletes the assignment or the box output that writes to the operand. If
        /// that is not possible, it falls back to a text replacement and then to removing the
        /// operand from box outputs.
        /// </summary>
        protected override void Process(IOperand iop)
        {
            ICrossRefCollection crossRefs = null;
            _dict.TryGetValue(iop.Id, out crossRefs); 
            if (crossRefs == null) return; // no cross referencing info 

            IPreCompileContext ctx = null;
            foreach (ICrossReferenceNode crn in crossRefs)
            {
                var removeop = crossRefs[crn] as IRefactoringRemoveVariableOperation;
                if (_bTextualLanguageModel)// Simply rename in place no intelligence
                {
                    var opExpr = iop.OperandExpr;
                    // Replaces crn.Length characters at crn.PositionOffset in the expression text
                    // with the placeholder. The operand is written back only when the call reports
                    // success.
                    if (DoTextChangeIfPossible(ref opExpr, ST_REFACTOR, removeop.Name, crn.PositionOffset, crn.Length, false))
                    {
                        iop.OperandExpr = opExpr;
                        _bModified = true;
                    }
                    continue;
                }
                // DoTextChangeIfPossible works on this copy by ref, so a failed attempt leaves
                // iop.OperandExpr unchanged.
                var opExpr2 = iop.OperandExpr;// Keep for if a rename is all that is possible...
                var expr = APEnvironment.LanguageModelMgr.FindExpressionAtSourcePosition(crn.AccessInfo.Position, WhatToFind.Enclosing, out ctx); // some expressions found as enclosing may not be assignments (eg. an operand)
                var assignmentExpr = expr as IAssignmentExpression;
                // ctx is filled by the lookup above. The signature of the object at the reference
                // position is needed for the side-effect check.
                var sig = (ISignature4)ctx.GetSignature(crn.AccessInfo.Position.ObjectGuid);
                if (assignmentExpr != null)
                {
                    // If the right-hand side has side effects, or _bHasSideEffects is set, the
                    // assignment is not deleted; only the variable text is replaced, or failing
                    // that the box output.
                    if (Common.PreCompileUtilities7.ExpressionHasSideEffects(assignmentExpr.RValue, sig, ctx as IPreCompileContext9)
                        || _bHasSideEffects)
                    {// Abort this operation since if the rhs is an invocation it is not save to remove
                        // or all trees have side effets...we will leave it for the programmer to handle
                        if (DoTextChangeIfPossible(ref opExpr2, ST_REFACTOR, removeop.Name, crn.PositionOffset, crn.Length, false))
                        {
                            iop.OperandExpr = opExpr2;
                            _bModified = true;
                        }
                        else
                            RemoveOutputFromBox(iop);
                        continue;
                    }

                    IEnumerable<INWLItem> tRemove = CollectItems(item => {

                        var assign = item as IBoxTreeAssign;
                        if (assign == null)
                            return false;
                        if (assign.Outputs.List == null || !assign.Outputs.List.Contains(iop))
                            return false;

                        return true;
                    });
                    // Assignments that output this operand are preferred. Boxes are searched only
                    // when no such assignment exists in the current network.
                    if (!tRemove.Any())
                    {
                        tRemove = CollectItems(item => {

                            var box = item as IBoxTreeBox;
                            if (box == null)
                                return false;
                            if (box.Outputs.List == null || !box.Outputs.List.Contains(iop))
                                return false;

                            return true;
                        });
                    }
                    foreach (INWLItem toRemove in tRemove)
                    {
                        if (toRemove is IBoxTreeAssign)
                        {
                            var assign = toRemove as IBoxTreeAssign;
                            var nIndex = -1;
                            // When an assignment has several outputs, only the slot holding this
                            // operand is dropped and the assignment stays.
                            if (assign.Outputs.List.Length > 1)
                            {
                                for (int j = 0; j < assign.Outputs.List.Length; ++j)
                                {
                                    if (assign.Outputs.List[j] != null && assign.Outputs.List[j].Equals(iop))
                                    {
                                        nIndex = j;
                                        break;
                                    }
                                }
                                assign.Outputs.RemoveOutputItem(nIndex);
                            }
                            else
                            {
                                // With a single output, the assignment tree is found in the
                                // current network by Id, walking backwards.
                                var i = _currentNetwork.NetworkItemCount;
                                while (i-- > 0)
                                {
                                    if (_currentNetwork.GetTree(i).Id == assign.Id)
                                    {
                                        if (assign.RValue is IBoxTreeOperand)
                                        {
                                            // A plain operand on the right-hand side is dropped
                                            // together with the assignment.
                                            _currentNetwork.RemoveNetworkItem(i);
                                        }
                                        else
                                        {
                                            // Any other right-hand side is kept as its own network
                                            // item. InsertTree at i shifts the assignment to i +
                                            // 1, where it is removed. Example: an assignment at 4
                                            // ends up with its RValue at 4.
                                            _currentNetwork.InsertTree(i, assign.RValue);
                                            _currentNetwork.RemoveNetworkItem(i + 1);
                                        }
                                    }
                                }
                            }
                            _bModified = true;
                        }
                        else if (toRemove is IBoxTreeBox)
                        {
                            var box = toRemove as IBoxTreeBox;
                            var nIndex = -1;
                            for (int j = 0; j < box.Outputs.List.Length; ++j)
                            {
                                if (box.Outputs.List[j] != null && box.Outputs.List[j].Equals(iop))
                                {
                                    nIndex = j;
                                    break;
                                }
                            }
                            // Box outputs go through RemoveOutput, so an unconnected slot becomes
                            // a placeholder instead of shifting the other outputs.
                            RemoveOutput(box, nIndex);
                        }
                    }

                }
                else if (DoTextChangeIfPossible(ref opExpr2, ST_REFACTOR, removeop.Name, crn.PositionOffset, crn.Length, false))
                {// No assigment expression to remove, so just replace the variable name by ST_REFACTOR
                    iop.OperandExpr = opExpr2;
                    _bModified = true;
                }
                else// Try exhaustively to remove it from boxes
                    RemoveOutputFromBox(iop);
            }
        }
        /// <summary>
        /// Fallback that clears this operand from every box in the current network that lists it as
        /// an output, using the first matching slot of each box.
        /// </summary>
        void RemoveOutputFromBox(IOperand iop)
        { 
            var tRemove = CollectItems(item =>
            {// Just try to remov any boxes with an output list containning this it Guid
                var box = item as IBoxTreeBox;
                if (box == null)
                    return false;
                if (box.Outputs.List == null || !box.Outputs.List.Contains(iop))
                    return false;

                return true;
            });
            foreach (INWLItem toRemove in tRemove)
            {
                if (toRemove is IBoxTreeBox)
                {
                    var box = toRemove as IBoxTreeBox;
                    var nIndex = -1;
                    for (int j = 0; j < box.Outputs.List.Length; ++j)
                    {
                        if (box.Outputs.List[j] != null && box.Outputs.List[j].Equals(iop))
                        {
                            nIndex = j;
                            break;
                        }
                    }
                    RemoveOutput(box, nIndex);
                }
            }
        }
        [ExcludeFromCodeCoverage]
        protected override void Process(ISTSnippet snippet)
        {
            ProcessSnippet(snippet,_owningObjectGuid);
        }
        /// <summary>
        /// Runs a collecting visitor over the current network only. Without a current network, the
        /// visitor is never run and its Result is returned as is.
        /// </summary>
        IEnumerable<INWLItem> CollectItems(System.Predicate<INWLItem> predicate)
        {
            var visitor = new CollectItemsVisitor(predicate);
            if (_currentNetwork != null) _currentNetwork.Accept(visitor);
            return visitor.Result;
        }
        /// <summary>
        /// For each cross reference of a box operand, finds the boxes whose input items include it
        /// and removes the first matching input. For INOUT variables a placeholder parameter is
        /// kept instead.
        /// </summary>
        protected override void Process(IBoxTreeOperand ibto)
        {
            ICrossRefCollection crossRefs = null;
            _dict.TryGetValue(ibto.Id, out crossRefs); 
            if (crossRefs == null) return; // no cross referencing info 

            foreach (ICrossReferenceNode crn in crossRefs)
            {
                var removeop = crossRefs[crn] as IRefactoringRemoveVariableOperation;
                var tRemove = CollectItems(item => {
                    var box = item as IBoxTreeBox;
                    if (box == null)
                        return false;
                    if (box.InputItemList == null || !box.InputItemList.Contains(ibto))
                        return false;

                    return true;
                });
                foreach (INWLItem toRemove in tRemove)
                {
                    if (toRemove is IBoxTreeBox)
                    {
                        var box = toRemove as IBoxTreeBox;
                        var nIndex = -1;
                        // Matches on the item itself rather than the parameter name, so the slot
                        // is found even when the parameter name differs from the variable.
                        for (int i = 0; i < box.InputItemList.Length; ++i)
                        {
                            if (box.InputItemList[i] != null && box.InputItemList[i].Equals(ibto))
                            {
                                nIndex = i;
                                break;
                            }
                        }
                        RemoveInput(box, nIndex, removeop.Variable.HasFlag(VarFlag.INOUT));
                    }
                }
            }
        }
   }
}
