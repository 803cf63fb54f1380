/*
 * Adds a new parameter to existing calls inside the networks of an NWL implementation, driven by
 * the add-variable operations found in the cross-reference dictionary. The Process overloads
 * handle one IL statement, box or ST snippet at a time, reading the base-class state
 * _currentNetwork and _ilHeadStatement. Box inputs and outputs, and empty IL operands, are changed
 * in place. New IL lines and new assignment trees are instead queued in _networdIdToItemId, with a
 * (network id, new item id) pair in _affectedNetworks, and ProcessFinal inserts them after the
 * implementation has been walked. _bModified records whether anything was changed.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Refactoring;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VarDeclObject;

namespace PELTELOR.ElreVia.NWLObject
{
    /// <summary>
    /// Refactors variable declarations and parameter lists in NWL.
    /// </summary>
    internal class NWLRefactorAddVariable : AbstractNWLRefactorer
    {
        /// <summary>
        /// The owning object's GUID.
        /// </summary>
        private Guid _owningObjectGuid = Guid.Empty;

        /// <summary>
        /// Store NWLItem id and exists in owning impl.
        /// </summary>
        private IList<NWLItemData> _networdIdToItemId = new LList<NWLItemData>();

        /// <summary>
        /// Network and exists in owning impl.
        /// </summary>
        private LHashSet<Tuple<long, long>> _affectedNetworks = new LHashSet<Tuple<long, long>>();

        /// <summary>
        /// Class for nwl item data. 
        /// </summary>
        private class NWLItemData
        {
            /// <summary>
            /// NWLItem
            /// </summary>
            internal INWLItem Item { get; private set; }

            /// <summary>
            /// NetwordrId.
            /// </summary>
            internal long NetworkId { get; private set; }

            /// <summary>
            /// Network item index.
            /// </summary>
            internal int NetworkItemIndex { get; private set; }

            /// <summary>
            /// Initializes a new instance of the <see cref="NWLItemData"/> class.
            /// </summary>
            /// <param name="item">NWLItem</param>
            /// <param name="nNetworkId">NetwordkId</param>
            /// <param name="nNetworkItemIndex">Network item index</param>
            internal NWLItemData(INWLItem item, long nNetworkId, int nNetworkItemIndex = -1)
            {
                // Callers below store different ids in NetworkId. For IL items it is the id of the
                // statement the new line must follow. For assignment trees it is the id of the
                // current network. The index stays -1 for IL items, because only assignment trees
                // use it.
                Item = item;
                NetworkId = nNetworkId;
                NetworkItemIndex = nNetworkItemIndex;
            }
        }

        /// <summary>
        /// Initialize a new instance of the <see cref="NWLRefactorAddVariable"/> class. 
        /// </summary>
        /// <param name="dict">The dictionary containing the mapping from ID to refactoring operation.</param>
        /// <param name="owningObjectGuid">The owning object's GUID.</param>
        /// <param name="idGenerator">The ID generator for NWL items.</param>
        internal NWLRefactorAddVariable(IDictionary<long, ICrossRefCollection> dict, Guid owningObjectGuid, IUniqueIdGenerator idGenerator) : base(dict, idGenerator)
        {
            // The GUID is used only when ST snippets are handed on to ProcessSnippet.
            _owningObjectGuid = owningObjectGuid;
        }

        /// <summary>
        /// Called after implementation was processed.
        /// </summary>
        /// <param name="impl">The implementation.</param>
        protected override void ProcessFinal(INWLImplementationObject impl)
        {
            // Each queued item is placed at most once. isOk ends the network scan after a
            // successful insertion, and the item's pair is removed from _affectedNetworks so it
            // cannot match again.
            foreach (NWLItemData nwlItemToAdd in _networdIdToItemId)
            {
                // Loop process until added subnetwork if case subnetwork not exist
                bool isOk = false;
                foreach (INetwork network in impl.NetworkList)
                {
                    // Only the network recorded when the item was queued is considered, because
                    // pairs are (network id, new item id).
                    if (!_affectedNetworks.Any(p => p.Item1 == network.Id && p.Item2 == nwlItemToAdd.Item.Id))
                    {
                        continue;
                    }
                    // The IL branch's break only leaves the line loop, so this check ends the
                    // network scan on the next pass.
                    if (isOk) break;
                    if (nwlItemToAdd.Item is IILStatement && network is INetworkWithIL nwil && nwil.ILActive)
                    {
                        for (int i = 0; i < nwil.ILLineCount; i++)
                        {
                            IILStatement linect = nwil.GetILLine(i);
                            // The anchor is the line whose id was stored as NetworkId, and it must
                            // have an operator that is not a valid IEC identifier and must not be
                            // the last line. For example, an anchor at index 2 of 5 lines puts the
                            // new line at index 3 and shifts the later lines down by one. If no
                            // line qualifies, nothing is inserted.
                            if (!Common.IsValidIECIdentifier(linect.Operator) && nwil.ILLineCount > i + 1 && linect.Id == nwlItemToAdd.NetworkId)
                            {
                                nwil.InsertILLine(i + 1, nwlItemToAdd.Item as IILStatement);
                                _bModified = true;
                                isOk = true;
                                _affectedNetworks.RemoveWhere(p => p.Item1 == network.Id && p.Item2 == nwlItemToAdd.Item.Id);
                                break;
                            }
                        }
                    }
                    else if (nwlItemToAdd.Item is IBoxTreeAssign)
                    {
                        // NetworkItemIndex is the position ElementExplorer found for the box.
                        // SetTree replaces the tree at that position with the queued assignment,
                        // which holds the box as its RValue.
                        int nNetworkItemIndex = nwlItemToAdd.NetworkItemIndex;
                        network.SetTree(nNetworkItemIndex,
                            nwlItemToAdd.Item as IBoxTreeAssign);
                        _affectedNetworks.RemoveWhere(p => p.Item1 == network.Id && p.Item2 == nwlItemToAdd.Item.Id);
                        _bModified = true;
                        isOk = true;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Processes an IL statement.
        /// </summary>
        /// <param name="iILStatement">The IL statement.</param>
        protected override void Process(IILStatement iILStatement)
        {
            // Three cases are handled. A line whose operator is a valid IEC identifier, under a
            // head statement, is looked up by the head's operand id and gets a new parameter line
            // queued after the head. A line with a non-identifier operator is looked up by its own
            // id and has its operand filled, or gets a value line queued after it. Any other line
            // found by its own id also gets a new parameter line.
            ICrossRefCollection refs = null;
            INetwork4 network4 = _currentNetwork;
            INetworkWithIL ilNetwork = network4 as INetworkWithIL;

            if (ilNetwork != null && ilNetwork.ILActive)
            {
                if (_ilHeadStatement != null && Common.IsValidIECIdentifier(iILStatement.Operator) && _dict.TryGetValue(_ilHeadStatement.Operand.Id, out refs))
                {
                    this.HandleIlStatement(refs, ilNetwork, null); 
                }
                else if (!Common.IsValidIECIdentifier(iILStatement.Operator) && _dict.TryGetValue(iILStatement.Id, out refs))
                {
                    this.HandleIlStatement(refs, ilNetwork, iILStatement);
                }
                else if (_dict.TryGetValue(iILStatement.Id, out refs))
                {
                    this.HandleIlStatement(refs, ilNetwork, null);
                }
            }
        }
        /// <summary>
        /// Handle IL statement.
        /// </summary>
        /// <param name="crossRefs">Cross refs.</param>
        /// <param name="ilNetwork">IL network.</param>
        /// <param name="iILStatement">IolStatement.</param>
        private void HandleIlStatement(ICrossRefCollection crossRefs, INetworkWithIL ilNetwork, IILStatement iILStatement)
        {
            // When iILStatement is null, a full parameter line is built and queued after the head
            // statement. When the operand is empty, it is filled in place. Otherwise a bare value
            // line is queued after the statement.
            if (crossRefs == null) return;

            foreach (ICrossReferenceNode node in crossRefs)
            {
                IRefactoringAddVariableOperation op = crossRefs[node] as IRefactoringAddVariableOperation;
                // In STruct mode the value is the base class's ST_REFACTOR text. Otherwise it is
                // the operation's default parameter value.
                string stValue = op.CallParameterMode == AddCallParameterMode.STruct ? ST_REFACTOR : op.DefaultParameterValue;
                if (iILStatement == null)
                {   
                    IILStatement newlItem = new ILStatement();
                    newlItem.Operator = op.Name;
                    newlItem.PostFix = ",";
                    this.AssignId(newlItem);
                    newlItem.Operand = new Operand();
                    newlItem.Operand.OperandExpr = stValue;
                    this.AssignId(newlItem.Operand);

                    // Inputs and in-outs are written as "Name := value,". Outputs are written as
                    // "Name => value,".
                    if (op.VariableDeclaration.Scope == VarDeclarationScope.InOut
                        || op.VariableDeclaration.Scope == VarDeclarationScope.Input)
                    {
                        newlItem.PreFix = ":=";
                    }
                    else
                    {
                        newlItem.PreFix = "=>";
                    }
                    // Only one line is queued per anchor statement. A later operation on the same
                    // head statement in the same run is not queued.
                    if (!_networdIdToItemId.Any(p => p.NetworkId == _ilHeadStatement.Id))
                    {
                        _networdIdToItemId.Add(new NWLItemData(newlItem, _ilHeadStatement.Id));
                        _affectedNetworks.Add(new Tuple<long, long>(((INWLItem)ilNetwork).Id, ((INWLItem)newlItem).Id));
                    }

                }
                else if (string.IsNullOrEmpty(iILStatement.Operand.OperandExpr))
                {
                    // The existing line is edited directly, so nothing is queued for ProcessFinal.
                    iILStatement.Operand.OperandExpr = stValue;
                    _bModified = true;
                }
                else
                {
                    // This line has an empty operator and no prefix or postfix. It is queued to
                    // follow iILStatement.
                    IILStatement newlItem = new ILStatement();
                    // The new line carries only the value, with no operator, prefix or postfix, so
                    // it continues the operand of the statement it follows.
                    newlItem.Operator = string.Empty;
                    this.AssignId(newlItem);
                    newlItem.Operand = new Operand();
                    newlItem.Operand.OperandExpr = stValue;
                    this.AssignId(newlItem.Operand);
                    // As for head statements, at most one line is queued after a given statement.
                    if (!_networdIdToItemId.Any(p => p.NetworkId == iILStatement.Id))
                    {
                        _networdIdToItemId.Add(new NWLItemData(newlItem, iILStatement.Id));
                        _affectedNetworks.Add(new Tuple<long, long>(((INWLItem)ilNetwork).Id, ((INWLItem)newlItem).Id));
                    }
                }
            }
        }

        /// <summary>
        /// Processes a box.
        /// </summary>
        /// <param name="ibtb">The box.</param>
        protected override void Process(IBoxTreeBox ibtb)
        {
            // Every operation found for the box marks the implementation as modified, whichever
            // branch it takes.
            ICrossRefCollection crossRefs = this.GetCrossReferencesByBox(ibtb);
            if (crossRefs == null) return;

            foreach (ICrossReferenceNode node in crossRefs)
            {
                _bModified = true;
                IRefactoringAddVariableOperation op = crossRefs[node] as IRefactoringAddVariableOperation;
                // VariablePosition is treated as 1-based. Position 3 gives index 2, and both 0 and
                // 1 give index 0.
                int insertIdx = Math.Max(0, op.VariablePosition - 1);
                string stValue = op.CallParameterMode == AddCallParameterMode.STruct ? ST_REFACTOR : op.DefaultParameterValue;

                if (op.VariableDeclaration.Scope == VarDeclarationScope.InOut
                   || op.VariableDeclaration.Scope == VarDeclarationScope.Input)
                {
                    if (ibtb is IBoxTreeBox6)
                    {
                        // With EN enabled the index moves one place to the right past EN. For
                        // example, position 1 becomes index 1.
                        if (((IBoxTreeBox6)ibtb).En.HasValue)
                            if ((((IBoxTreeBox6)ibtb).En.Value))
                            {
                                insertIdx++;
                            }
                    }
                    BoxTreeOperand item = new BoxTreeOperand();
                    item.Operand.OperandExpr = stValue;
                    AssignId(item);
                    AssignId(item.Operand);
                    // An index past the last slot appends. For example, with 2 inputs and
                    // insertIdx 5 the item becomes the third input. The item list and the
                    // parameter list change at the same index so they stay aligned.
                    if (insertIdx > ibtb.InputItemList.Length - 1)
                    {
                        ibtb.AppendInputItem(item);
                        ibtb.InputParams.AppendParam(op.Name, op.VariableDeclaration.Type);
                    }
                    else
                    {
                        ibtb.InsertInputItem(insertIdx, item);
                        ibtb.InputParams.InsertParam(insertIdx, op.Name, op.VariableDeclaration.Type);
                    }

                }
                else
                {
                    if (ibtb is IBoxTreeBox6)
                    {
                        // ENO shifts output indexes in the same way EN shifts input indexes.
                        if (((IBoxTreeBox6)ibtb).Eno.HasValue)
                            if (((IBoxTreeBox6)ibtb).Eno.Value)
                            {
                                insertIdx++;
                            }
                    }
                    var item = new Operand();
                    item.OperandExpr = stValue;
                    AssignId(item);
                    // If output length is 0 then use rvalue box
                    if (ibtb.OutputParams.Names.Length == 0)
                    { // Need add new rvalue
                        // For a box with no outputs, the operand becomes output 0 of a new
                        // BoxTreeAssign whose RValue is the box. The box itself gets the parameter
                        // name plus a null output slot. The assignment is queued for ProcessFinal
                        // to put in the box's place.
                        BoxTreeAssign newItem = new BoxTreeAssign();
                        this.AssignId(newItem);
                        newItem.Outputs.InsertOutputItem(0, item);
                        newItem.RValue = ibtb;
                        
                        ibtb.OutputParams.AppendParam(op.Name, op.VariableDeclaration.Type);
                        ibtb.Outputs.AppendOutputItem(null);
                        // The box's index in the current network is recorded now, so ProcessFinal
                        // knows which tree to replace.
                        INWLElementExplorer finding = new ElementExplorer();
                        finding.Find(ibtb.Id, _currentNetwork);
                        _networdIdToItemId.Add(new NWLItemData(
                            newItem, _currentNetwork.Id, finding.NetworkItemIndex));
                        _affectedNetworks.Add(new Tuple<long, long>(((INWLItem)_currentNetwork).Id, newItem.Id));
                    }
                    else if (insertIdx > ibtb.Outputs.List.Length - 1)
                    {
                        ibtb.OutputParams.AppendParam(op.Name, op.VariableDeclaration.Type);
                        ibtb.Outputs.AppendOutputItem(item);
                    }
                    else
                    {
                        ibtb.OutputParams.InsertParam(insertIdx, op.Name, op.VariableDeclaration.Type);
                        ibtb.Outputs.InsertOutputItem(insertIdx, item);
                    }
                }   
            }
        }

        /// <summary>
        /// Processes an ST snippet.
        /// </summary>
        /// <param name="snippet">The ST snippet.</param>
        protected override void Process(ISTSnippet snippet)
        {
            // ST text is refactored by the base class's snippet handling, scoped to the owning
            // object.
            ProcessSnippet(snippet, _owningObjectGuid);
        }

        /// <summary>
        /// Assign Id
        /// </summary>
        /// <param name="item"></param>
        private void AssignId(INWLItem item)
        {
            if (item != null)
            {
                // -1 marks an unassigned id. Only such items get a fresh id from the generator, so
                // items that already have an id keep it.
                if (item.Id == -1)
                {
                    item.Id = _idGenerator.GetNext(true);
                }
            }
        }
    }
}
