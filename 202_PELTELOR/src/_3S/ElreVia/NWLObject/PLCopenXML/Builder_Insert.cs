/*
 * Builds and edits the box-tree networks inside the implementation object. It creates networks,
 * and it places contacts, boxes, assignments, demuxes, parallel branches and intermediate
 * assignments at positions found through CurrentElementSelection. InsertGOB turns the selected
 * elements into ids. Insert then dispatches by element kind, CreateArguments encodes kind,
 * position, network id and selected ids as a string array, and InsertContact, InsertBox and
 * InsertAssign find the focus from that array and splice the new node in. The insert methods
 * usually finish by removing the edited network and appending it again, and they record the
 * element in _processedElements and _worldMap, which the walking methods read to skip handled
 * elements. NormalizeBoxTree flattens and simplifies trees, and UpdateBranchVarIds renumbers demux
 * VarIds after every Insert.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.PLCopenXML;
using ELREVIA.PLCopenXMLCommon;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.NWLObject.PLCopenXML
{
    #region Insert
    /// <summary>
    /// The insert part of the <see cref="Builder"/> class.
    /// </summary>
    internal partial class Builder
    {
        /// <summary>
        /// Creates a network and inserts it into the <see cref="_implObj"/>.
        /// </summary>
        /// <param name="localId">The id for the created network.</param>
        public void InsertNetwork(UInt64 localId)
        {
            // The network's id is the caller's local id. GetNetwork, DeleteNetwork and
            // GetNetworkIndexByLocalId find networks by this id, not by position, so two networks
            // with the same id could not be told apart.
            Network network= new Network();
            ((INWLItem)network).Id = (Int64)localId;

            INetworkWithIL nw = network as INetworkWithIL;
            // The network content is flagged as valid for FBD and not for IL before it is added.
            nw.ILValid = false;
            nw.FBDValid = true;

            // The network is appended at the end of the list, and _currentNetworkId is switched to
            // it. Insert renumbers VarIds in the network of _currentNetworkId, and
            // GetProcessedObjectsFromCurrentNetwork reads that network, so later inserts act on
            // this one until the next InsertNetwork call.
            _implObj.AppendNetwork(nw);
            _currentNetworkId = localId;
        }


        #region InsertDemux

        /// <summary>
        /// Inserts the demux elements into the nwl objects.
        /// </summary>
        /// <param name="selectedNetworkId"></param>
        /// <param name="selectedLocalIds"></param>
        /// <param name="demuxToConnect"></param>
        /// <param name="pos"></param>
        /// <param name="uniqueIdGenerator"></param>
        public void InsertDemux(
            ulong selectedNetworkId,
            List<UInt64> selectedLocalIds,
            out IBoxTreeDemux demuxToConnect,
            Pos pos, UniqueIdGenerator uniqueIdGenerator)
        {
            // The array holds position, network id, then the first selected id twice, and later
            // selected ids are ignored. For example, ids [42, 57] with Pos.Right give {"Right",
            // networkId, "42", "42"}. The 1 passed to CurrentElementSelection below is the index
            // of the network id entry, matching the other callers (3 for contacts and assignments,
            // 4 for boxes).
            string[] arguments = new string[]
            {
                    pos.ToString(),
                    selectedNetworkId.ToString(),
                    selectedLocalIds.First().ToString(),
                    selectedLocalIds.First().ToString()
            };

            var implObj = ImplObj;
            IBoxTreeDemux boxTreeDemux = null;

            // Without an implementation object nothing is built, and the out value at the end is
            // null.
            if (implObj != null)
            {
                // Unlike the contact, box and assignment inserts, this selection always passes
                // false as the parallel flag, whatever _currentSubTreeIsParallel holds.
                CurrentElementSelection currentElements = new CurrentElementSelection(arguments, 1, implObj, true, _objects, false);

                // A network index of -1 means the network id was not found in the implementation
                // object. The out value is then null and nothing is changed.
                if (currentElements.IndexCurrentNetwork == -1)
                {
                    demuxToConnect = null;
                    return;
                }

                // A null work object means the selected id was not found inside the network, so
                // again no demux is returned.
                if (currentElements.WorkObject == null)
                {
                    demuxToConnect = null;
                    return;
                }

                // A work object that is not an IBoxTree, such as a bare operand, gives null here
                // and leads to the early return further down.
                IBoxTree workObject = currentElements.WorkObject as IBoxTree;
                IBoxTree parent = currentElements.Parent;
                IBoxTree parentParent = currentElements.ParentParent;

                var impl = ImplObj;

                if (impl == null)
                {
                    demuxToConnect = null;
                    return;
                }

                if (workObject == null)
                {
                    demuxToConnect = null;
                    return;
                }

                // When the focus already is a demux, no new branch variable is made. A further
                // demux with the same VarId is created and placed next to the focused network
                // item, so one more item reads that branch. For positions other than Up and Down,
                // the demux is created and returned but not placed in the network.
                if (workObject is IBoxTreeDemux)
                {


                    int selectedVarId = (workObject as IBoxTreeDemux).VarId;

                    // The reading demux gets a fresh id from the shared generator, so the id never
                    // clashes with a local id taken from the imported objects.
                    IBoxTreeDemux linkDemux = new BoxTreeDemux();
                    linkDemux.Id = (long)uniqueIdGenerator.GetNextLocalId();
                    linkDemux.VarId = selectedVarId;
                    // This demux gets no input tree of its own. The same holds for demuxResult and
                    // demuxBranch below; they are tied to the demux that stores the value only
                    // through the shared VarId.
                    linkDemux.SetInputTree(0, null);
                    boxTreeDemux = linkDemux;

                    switch (pos)
                    {
                        case Pos.Up:
                            currentElements.CurrentNetwork.InsertTree(currentElements.IndexNetworkItem, linkDemux);
                            break;
                        case Pos.Down:
                            // Down inserts directly after the focused item, or appends when the
                            // focused item is the last one. For example, with 3 items and index 2,
                            // the demux is appended as the fourth item.
                            if (currentElements.IndexNetworkItem + 1 < currentElements.CurrentNetwork.NetworkItemCount)
                            {
                                currentElements.CurrentNetwork.InsertTree(currentElements.IndexNetworkItem + 1, linkDemux);
                            }
                            else
                            {
                                currentElements.CurrentNetwork.AppendTree(linkDemux);
                            }
                            break;
                    }
                }
                else
                {
                    // Otherwise a new branch is split off with three demuxes that share one fresh
                    // VarId. demuxOriginal takes the focused tree as input and replaces the
                    // focused network item. demuxResult takes the place the tree had inside its
                    // parent. demuxBranch is appended as a new network item, and the caller
                    // connects the new branch to it.
                    IBoxTreeDemux demuxOriginal = new BoxTreeDemux();
                    demuxOriginal.Id = (long)uniqueIdGenerator.GetNextLocalId();
                    IBoxTreeDemux demuxResult = new BoxTreeDemux();
                    demuxResult.Id = (long)uniqueIdGenerator.GetNextLocalId();
                    IBoxTreeDemux demuxBranch = new BoxTreeDemux();
                    demuxBranch.Id = (long)uniqueIdGenerator.GetNextLocalId();

                    // This value ties the three demuxes together, but UpdateBranchVarIds renumbers
                    // all VarIds of the network at the end anyway. Only equality between the three
                    // matters.
                    int newBranchVarId = impl.GetNextBranchCounter();

                    // element is the whole network item holding the focus. It is kept so it can be
                    // put back after demuxOriginal once the focused part has been cut out of it.
                    IBoxTree element = currentElements.CurrentNetwork.GetTree(currentElements.IndexNetworkItem);

                    // When the selection covers a range of inputs of a wired AND box, and the
                    // focused element type is not the value excluded here, only the inputs up to
                    // EndIndex are split off into their own AND box.
                    BTRangeSelection selection = new BTRangeSelection(currentElements);
                    if (selection.RangeParent != null &&
                        currentElements.TypeOfFocusedElement != 70368744177664L)
                    {
                        IBoxTree treeItem = selection.RangeParent;
                        IBoxTreeBox treeBox = treeItem as IBoxTreeBox;

                        if (treeBox != null && _ld.IsWiredAnd(treeBox, TypeHandlingMode.Operator))
                        {
                            IBoxTreeBox newBox = new BoxTreeBox();
                            newBox.BoxType = "AND";
                            newBox.CallType = Operator.AND;
                            newBox.Instance.OperandExpr = null;

                            IBoxTree[] aInputItemList = treeBox.InputItemList;
                            // Each pass appends aInputItemList[i] to newBox and removes the
                            // current first input of treeBox. There are EndIndex + 1 passes, so
                            // with EndIndex 1 two inputs leave treeBox for newBox.
                            for (int i = 0; i <= (int)selection.EndIndex; ++i)
                            {
                                newBox.AppendInputItem(aInputItemList[i]);
                                treeBox.RemoveInputItem(0);
                            }

                            // demuxOriginal stores the split-off AND and takes over the focused
                            // network item's slot.
                            demuxOriginal.VarId = newBranchVarId;
                            demuxOriginal.SetInputTree(0, newBox);
                            currentElements.CurrentNetwork.SetTree(currentElements.IndexNetworkItem, demuxOriginal);

                            demuxResult.VarId = newBranchVarId;
                            demuxResult.SetInputTree(0, null);
                            // demuxResult becomes the first input of the remaining box, so the
                            // split-off value is read back where it was cut out. For example, the
                            // remainder AND(c) becomes AND(demuxResult, c).
                            treeBox.InsertInputItem(0, demuxResult);

                            // With a grandparent, the rebuilt box is hooked back into it, and the
                            // original network item is placed right after demuxOriginal. Without
                            // one, the rebuilt box is appended as a new network item.
                            if (parentParent != null)
                            {
                                parentParent.SetInputTree(currentElements.IndexInParentParent, treeBox);

                                if (currentElements.IndexNetworkItem + 1 < currentElements.CurrentNetwork.NetworkItemCount)
                                {
                                    currentElements.CurrentNetwork.InsertTree(currentElements.IndexNetworkItem + 1, element);
                                }
                                else
                                {
                                    currentElements.CurrentNetwork.AppendTree(element);
                                }
                            }
                            else
                            {
                                currentElements.CurrentNetwork.AppendTree(treeBox);
                            }

                            // demuxBranch, appended last, is the new branch's entry point for the
                            // caller.
                            demuxBranch.VarId = newBranchVarId;
                            demuxBranch.SetInputTree(0, null);
                            currentElements.CurrentNetwork.AppendTree(demuxBranch);

                            boxTreeDemux = (parentParent != null) ? demuxBranch : demuxResult;


                            // Both the new first item and the re-inserted element are normalized,
                            // but the returned trees are not stored. Only the in-place changes
                            // NormalizeBoxTree makes, such as flattening nested boxes, take effect
                            // here.
                            NormalizeBoxTree(currentElements.CurrentNetwork.GetTree(currentElements.IndexNetworkItem));
                            NormalizeBoxTree(element);
                            UpdateBranchVarIds(currentElements.CurrentNetwork);
                            // Moving the edited network to the end of the list is repeated at the
                            // end of every branch of this method, so an edited network ends up
                            // last in the implementation object.
                            ImplObj.RemoveNetwork(currentElements.IndexCurrentNetwork);
                            ImplObj.AppendNetwork(currentElements.CurrentNetwork);

                            boxTreeDemux.Id = boxTreeDemux.Id;
                            // This path returns early with demuxBranch, skipping the common
                            // renumbering and re-append at the end, which it has already done.
                            demuxToConnect = demuxBranch;
                            return;
                        }
                    }

                    // For a box or operand focus, demuxOriginal replaces the whole network item
                    // and stores the focused subtree. Inside the parent, the focused subtree is
                    // replaced by demuxResult, and the former network item is put back after
                    // demuxOriginal.
                    if ((workObject is IBoxTreeBox) || workObject.IsOperand())
                    {
                        demuxOriginal.VarId = newBranchVarId;
                        demuxOriginal.SetInputTree(0, workObject);
                        currentElements.CurrentNetwork.SetTree(currentElements.IndexNetworkItem, demuxOriginal);

                        demuxResult.VarId = newBranchVarId;
                        demuxResult.SetInputTree(0, null);

                        // parent.SetInputTree swaps the focused subtree for demuxResult inside
                        // element, which still holds the rest of the network item.
                        if (parent != null)
                        {
                            parent.SetInputTree(currentElements.IndexInParent, demuxResult);

                            if (currentElements.IndexNetworkItem + 1 < currentElements.CurrentNetwork.NetworkItemCount)
                            {
                                currentElements.CurrentNetwork.InsertTree(currentElements.IndexNetworkItem + 1, element);
                            }
                            else
                            {
                                currentElements.CurrentNetwork.AppendTree(element);
                            }
                        }
                        else
                        {
                            // With no parent, the focus was the network item itself, so
                            // demuxOriginal has fully replaced it. demuxResult is then appended on
                            // its own and is also what the caller receives.
                            currentElements.CurrentNetwork.AppendTree(demuxResult);
                        }

                        demuxBranch.VarId = newBranchVarId;
                        demuxBranch.SetInputTree(0, null);
                        currentElements.CurrentNetwork.AppendTree(demuxBranch);

                        // The returned demux is demuxBranch when a parent exists and demuxResult
                        // otherwise.
                        boxTreeDemux = (parent != null) ? demuxBranch : demuxResult;

                    }
                    else if (workObject is IBoxTreeAssign)
                    {
                        // For an assignment, only its right side is stored in demuxOriginal.
                        // element is then treated as that assignment: it keeps its outputs, reads
                        // demuxResult as its value, and goes back after demuxOriginal. This
                        // expects the focused assignment to be the network item itself.
                        demuxOriginal.VarId = newBranchVarId;
                        demuxOriginal.SetInputTree(0, (workObject as IBoxTreeAssign).RValue);
                        currentElements.CurrentNetwork.SetTree(currentElements.IndexNetworkItem, demuxOriginal);

                        demuxResult.VarId = newBranchVarId;
                        demuxResult.SetInputTree(0, null);
                        (element as IBoxTreeAssign).RValue = demuxResult;

                        if (currentElements.IndexNetworkItem + 1 < currentElements.CurrentNetwork.NetworkItemCount)
                        {
                            currentElements.CurrentNetwork.InsertTree(currentElements.IndexNetworkItem + 1, element);
                        }
                        else
                        {
                            currentElements.CurrentNetwork.AppendTree(element);
                        }

                        demuxBranch.VarId = newBranchVarId;
                        demuxBranch.SetInputTree(0, null);
                        currentElements.CurrentNetwork.AppendTree(demuxBranch);
                        boxTreeDemux = demuxBranch;

                    }
                    else if (workObject is IBoxTreeParallel)
                    {
                        // A parallel focus follows the same pattern as a box: demuxOriginal stores
                        // the parallel, and demuxResult takes its slot in the parent or stands
                        // alone as a network item.
                        demuxOriginal.VarId = newBranchVarId;
                        demuxOriginal.SetInputTree(0, workObject);
                        currentElements.CurrentNetwork.SetTree(currentElements.IndexNetworkItem, demuxOriginal);

                        demuxResult.VarId = newBranchVarId;
                        demuxResult.SetInputTree(0, null);

                        if (parent != null)
                        {
                            parent.SetInputTree(currentElements.IndexInParent, demuxResult);

                            if (currentElements.IndexNetworkItem + 1 < currentElements.CurrentNetwork.NetworkItemCount)
                            {
                                currentElements.CurrentNetwork.InsertTree(currentElements.IndexNetworkItem + 1, element);
                            }
                            else
                            {
                                currentElements.CurrentNetwork.AppendTree(element);
                            }
                        }
                        else
                        {
                            currentElements.CurrentNetwork.AppendTree(demuxResult);
                        }

                        demuxBranch.VarId = newBranchVarId;
                        demuxBranch.SetInputTree(0, null);
                        currentElements.CurrentNetwork.AppendTree(demuxBranch);
                        boxTreeDemux = demuxBranch;

                    }
                }

                // VarIds are renumbered and alreadyCreatedDemuxList refilled before the edited
                // network is moved to the end of the list.
                UpdateBranchVarIds(currentElements.CurrentNetwork);
                ImplObj.RemoveNetwork(currentElements.IndexCurrentNetwork);
                ImplObj.AppendNetwork(currentElements.CurrentNetwork);
            }

            // The out value is null when there is no implementation object or when the focus is of
            // a kind none of the branches above handle.
            demuxToConnect = boxTreeDemux;
        }
        #endregion // InsertDemux





        /// <summary>
        /// Removes the network with the given local id form the <see cref="_implObj"/>, if it is empty.
        /// </summary>
        /// <param name="localId">
        /// The local id of the network that should be removed.
        /// </param>
        public void RemoveEmptyNetwork(UInt64 localId)
        {
            //remove empty networks
            List<INetwork> arrayOfNetworks = _implObj.NetworkList.ToList();
            // i counts positions in the list fetched before the loop. A network is removed only
            // when both its id matches and it holds no items, which drops a network that
            // CreateNetwork opened but never filled.
            int i = 0;
            foreach (INetwork net in arrayOfNetworks)
            {
                if (net.Id == (long)localId && net.NetworkItemCount == 0)
                {
                    
                    _implObj.RemoveNetwork(i);
                }
                i++;
            }

        }


        /// <summary>
        /// Gives each group of demuxes that share a VarId one new consecutive number, starting at
        /// GetNextBranchCounter, and rebuilds alreadyCreatedDemuxList from them. For example, ids
        /// 10 and 11 on VarId 5 and id 12 on VarId 9, with a counter of 3, give 3, 3 and 4 if VarId
        /// 5 is enumerated first. Group order follows the dictionary's enumeration.
        /// </summary>
        private void UpdateBranchVarIds(INetwork inw)
        {
            // The list is replaced, not cleared, on each call. CreateSubTree reads it to reuse a
            // demux whose input is the element being branched.
            alreadyCreatedDemuxList = new List<IBoxTreeDemux>();
            LDictionary<int, LList<long>> dictionary = new LDictionary<int, LList<long>>();
            
            INetworkWithIL networkWithIL = inw as INetworkWithIL;

            // Demuxes are collected only when the network is not an INetworkWithIL or its IL view
            // is not active. Otherwise the dictionary stays empty, nothing is renumbered, and the
            // list is still emptied.
            if (networkWithIL == null || !networkWithIL.ILActive)
            {
                for (int i = 0; i < inw.NetworkItemCount; i++)
                {
                    IBoxTree boxTree = inw.GetTree(i);
                    if (boxTree != null)
                    {
                        // NWLBranchReferenceFinder adds the id of each demux it is given to the
                        // dictionary, under the demux's VarId.
                        boxTree.Visit(new NWLBranchReferenceFinder(dictionary));
                    }
                }
               
            }
            // GetNextBranchCounter is called only once per renumbering; later groups count up
            // locally from that value.
            int counter = ImplObj.GetNextBranchCounter();
            foreach (KeyValuePair<int, LList<long>> kv in dictionary)
            {
                foreach (long id in kv.Value)
                {
                    object obj = id;
                    INWLItem item = inw.GetItemById((long)obj);
                    
                    // Each collected id is looked up again in the network and is expected to
                    // resolve to a demux, since only demux ids are collected.
                    IBoxTreeDemux boxTreeDemux = item as IBoxTreeDemux;
                    alreadyCreatedDemuxList.Add(boxTreeDemux);
                    boxTreeDemux.VarId = counter;
                }
                // The counter moves on once per VarId group, so demuxes that shared a number
                // before still share one afterwards.
                counter++;
            }
        }

        /// <summary>
        /// Simplifies a tree bottom-up and returns the tree to use in its place. The result can be
        /// the same object, one of its inputs, or null, and callers that keep the result must write
        /// it back themselves.
        /// </summary>
        internal IBoxTree NormalizeBoxTree(IBoxTree ibt)
        {
            // Operands and terminators are leaves and stay as they are.
            if (ibt is IBoxTreeOperand) { return ibt; }
            if (ibt is IBoxTreeTerminator) { return ibt; }
            IBoxTreeAssign ibta = ibt as IBoxTreeAssign;
            if (ibta != null)
            {
                IBoxTree ibtAssignee = ibta.RValue;

                IBoxTreeBox ibtbAssignee = ibtAssignee as IBoxTreeBox;
                // An assignment whose right side is a wired operator box with no inputs gets the
                // BOOL constant TRUE as its right side instead.
                if (ibtbAssignee != null && _ld.IsWired(ibtbAssignee, TypeHandlingMode.Operator) && ibtbAssignee.InputItemList.Length == 0)
                {
                    IBoxTreeOperand ibto = new BoxTreeOperand();
                    ibto.Operand.OperandExpr = "TRUE";
                    ibto.Operand.Type = "BOOL";
                    ibta.RValue = ibto;
                }
                else
                {
                    // Otherwise the right side is normalized recursively and replaced only when a
                    // different tree comes back.
                    IBoxTree ibtNew = NormalizeBoxTree(ibta.RValue);
                    if (ibtNew != ibta.RValue)
                    {
                        ibta.RValue = ibtNew;
                    }
                }
                return ibta;
            }
            IBoxTreeBox ibtb = ibt as IBoxTreeBox;
            if (ibtb != null)
            {
                // Box inputs are normalized first, and an input is replaced only when normalizing
                // it returns a different tree.
                IBoxTree[] tree = ibtb.InputItemList;
                for (int i = 0; i < tree.Length; i++)
                {
                    IBoxTree ibtIn = tree[i];
                    IBoxTree ibtInNew = NormalizeBoxTree(ibtIn);
                    if (tree[i] != ibtInNew)
                    {
                        ibtb.SetInputTree(i, ibtInNew);
                    }
                }
                // For a wired box, inputs that are boxes of the same type (compared upper-case and
                // trimmed) are replaced by their own inputs, so AND(a, AND(b, c), d) becomes
                // AND(a, b, c, d). The loop runs backwards so inserting at i and after does not
                // shift the positions still to be checked.
                if (_ld.IsWired(ibtb, TypeHandlingMode.Operator))
                {
                    ibtb.Instance.OperandExpr = null;
                    tree = ibtb.InputItemList;
                    for (int i = tree.Length - 1; i >= 0; --i)
                    {
                        IBoxTree ibtIn = tree[i];
                        IBoxTreeBox ibtbIn = ibtIn as IBoxTreeBox;
                        if (ibtbIn != null && ibtbIn.BoxType.ToUpperInvariant().Trim() == ibtb.BoxType.ToUpperInvariant().Trim())
                        {
                            ibtb.RemoveInputItem(i);
                            IBoxTree[] ibtaBoxInputs = ibtbIn.InputItemList;
                            for (int j = 0; j < ibtaBoxInputs.Length; j++)
                            {
                                ibtb.InsertInputItem(i + j, ibtaBoxInputs[j]);
                            }
                        }
                    }
                    // tree is the input array fetched before the splicing, so this test uses the
                    // count from before flattening. One input returns that input in place of the
                    // box; for example, AND(AND(a,b)) returns AND(a,b). Zero inputs return null,
                    // which the parallel handling below removes.
                    if (tree.Length == 1)
                    {
                        return tree[0];
                    }
                    else if (tree.Length == 0)
                    {
                        return null;
                    }
                }
                else
                {
                    // For other boxes, such as function blocks, an input that is an empty wired
                    // box is replaced by a TRUE operand, so the pin does not read an AND or OR
                    // without inputs.
                    tree = ibtb.InputItemList;
                    for (int i = tree.Length - 1; i >= 0; --i)
                    {
                        IBoxTree ibtIn = tree[i];
                        IBoxTreeBox ibtbIn = ibtIn as IBoxTreeBox;
                        if (ibtbIn != null && _ld.IsWired(ibtbIn, TypeHandlingMode.Operator) && ibtbIn.InputItemList.Length == 0)
                        {
                            ibtb.RemoveInputItem(i);
                            IBoxTreeOperand ibto = new BoxTreeOperand();
                            ibto.Operand.OperandExpr = "TRUE";
                            ibto.Operand.Type = "BOOL";
                            ibtb.InsertInputItem(i, ibto);
                        }
                    }
                }
                return ibtb;
            }
            IBoxTreeDemux ibtd = ibt as IBoxTreeDemux;
            if (ibtd != null)
            {
                // Only a demux's input is normalized, and a demux with a null input is returned as
                // it is.
                if (ibtd.Input != null)
                {
                    IBoxTree ibtIn = this.NormalizeBoxTree(ibtd.Input);
                    ibtd.SetInputTree(0, ibtIn);
                }
                return ibt;
            }
            IBoxTreeParallel ibtp = ibt as IBoxTreeParallel;
            if (ibtp != null)
            {
                // The trees of a parallel are handled from last to first, so trees added at or
                // after i are not visited again. A tree that normalizes to null is removed. A tree
                // that becomes an OR box is split: its first input stays at i and its further
                // inputs are added as trees after i, so OR(a, b) at position i yields a at i and b
                // after it.
                for (int i = ibtp.Trees.Length - 1; i >= 0; i--)
                {
                    IBoxTree ibtiTree = ibtp.GetTree(i);
                    IBoxTree ibtiTreeNew = this.NormalizeBoxTree(ibtiTree);
                    if (ibtiTreeNew == null)
                    {
                        ibtp.Remove(i);
                        continue;
                    }
                    IBoxTreeBox ibtorBox = ibtiTreeNew as IBoxTreeBox;
                    if (ibtorBox != null && ibtorBox.BoxType.ToUpperInvariant().Trim() == "OR")
                    {
                        ibtiTreeNew = ibtorBox.InputItemList[0];
                        for (int j = 1; j < ibtorBox.InputItemList.Length; ++j)
                        {
                            IBoxTree ibtiAppendTree = ibtorBox.InputItemList[j];
                            if (i == ibtp.Trees.Length - 1)
                            {
                                ibtp.Append(ibtiAppendTree);
                            }
                            else
                            {
                                ibtp.Insert((i + 1), ibtiAppendTree);
                            }
                        }
                    }
                    if (ibtiTreeNew != ibtiTree)
                    {
                        ibtp.Set(i, ibtiTreeNew);
                    }
                }
                // A terminator as the parallel's input is replaced by null; any other input is
                // normalized and written back if it changed.
                IBoxTree ibtpInput = ibtp.Input;
                IBoxTree ibtpInputNew = ((ibtpInput is IBoxTreeTerminator) ? null : this.NormalizeBoxTree(ibtp.Input));
                if (ibtpInput != ibtpInputNew)
                {
                    ibtp.SetInputTree(0, ibtpInputNew);
                }
                // A nested parallel with no input (null or a terminator) is dissolved into this
                // one. Its first tree replaces it and its other trees are inserted after it, so
                // P(x, P'(y, z)) with an empty input on P' gives P(x, y, z). i is then moved past
                // the inserted trees.
                for (int i = 0; i < ibtp.Trees.Length; i++)
                {
                    IBoxTree ibtChild = ibtp.GetTree(i);
                    if (ibtChild is IBoxTreeParallel)
                    {
                        IBoxTreeParallel ibtChildParallel = ibtChild as IBoxTreeParallel;
                        if (ibtChildParallel.Input == null || ibtChildParallel.Input is IBoxTreeTerminator)
                        {
                            ibtp.Set(i, ibtChildParallel.Trees[0]);
                            int n;
                            for (n = 1; n < ibtChildParallel.Trees.Length; n++)
                            {
                                IBoxTree ibtComplete = ibtChildParallel.Trees[n];
                                if ((i + n) < ibtp.Trees.Length)
                                {
                                    ibtp.Insert((i + n), ibtComplete);
                                }
                                else
                                {
                                    ibtp.Append(ibtComplete);
                                }
                            }
                            i += n;
                        }
                    }
                }
                return ibtp;
            }
            // Any other tree kind gives null.
            return null;
        }

        /// <summary>
        /// Returns 2 when both boxes have a type name longer than three characters that starts with
        /// "SF_", and 0 otherwise. InsertBox reads a result above 1 as the number of output/input
        /// pairs to link between the two boxes through named split points.
        /// </summary>
        internal int SmartAppend(IBoxTreeBox ibtbFirst, IBoxTreeBox ibtbSecond)
        {
            if (ibtbFirst != null && ibtbFirst.BoxType.Length > 3 && ibtbFirst.BoxType.Substring(0, 3) == "SF_" &&
                ibtbSecond != null && ibtbSecond.BoxType.Length > 3 && ibtbSecond.BoxType.Substring(0, 3) == "SF_")
            {
                return 2;
            }
            return 0;
        }

        #region InsertGOB
        /// <summary>
        /// Inserts the gob into the selected network [output of the element].      
        /// </summary>
        /// <param name="gob">
        /// The <see cref="GraphicalObjectBase"/> element that should be inserted.
        /// </param>
        /// <param name="selectedNetworkId">
        /// The id of the network to insert the object into.
        /// </param>
        /// <param name="selectedGobs">
        /// The <see cref="GraphicalObjectBase"/> to insert relatively, non parallel.
        /// </param>
        /// <param name="parallel">
        /// Indicates whether the gob should be inserted parallel or not.
        /// </param>
        /// <param name="pos">
        /// The relative position where the gob should be inserted.
        /// </param>
        public void InsertGOB(
            GraphicalObjectBase gob,
            UInt64 selectedNetworkId,
            List<GraphicalObjectBase> selectedGobs,
            bool parallel,
            Pos pos)
        {
            // An empty selection is treated the same as no selection.
            if (selectedGobs.Count == 0)
                selectedGobs = null;

            List<UInt64> selectedGobIds = new List<ulong>();

            if (selectedGobs != null)
            {
                foreach (GraphicalObjectBase selectedElement in selectedGobs)
                {
                    selectedGobIds.Add(selectedElement.LocalId);
                }
            }
            else
            {
                // Without a selection, the network id is used three times as the selected id. The
                // argument builders, which read the first or last selected id, then see the
                // network id itself.
                for (int i = 0; i < 3; i++)
                {
                    selectedGobIds.Add(selectedNetworkId);
                }
            }

            // Every kind of element goes through Insert, which skips elements that are already
            // processed.
            Insert(gob, selectedNetworkId, parallel, pos, selectedGobIds);

        }

        #region Insert
        /// <summary>
        /// Dispatches one imported element to the insert method for its kind, then records it in
        /// the NetworkSorter and renumbers the branch VarIds of the current network. An element
        /// already in _processedElements is ignored, so it is never inserted twice.
        /// </summary>
        private void Insert(
            GraphicalObjectBase gob,
            UInt64 selectedNetworkId,
            bool parallel,
            Pos pos,
            List<UInt64> selectedGobIdList) // can be network id or one other id
        {
            // The early return also skips the sorter registration and VarId update below, so a
            // repeated call has no effect at all.
            if (_processedElements.Contains(gob.LocalId))
            {
                return;
            }

            if (gob is Contact)
            {
                Contact contact = gob as Contact;

                // The dummy contact that CreateDummyGob makes for a box input sub-tree is only
                // marked processed, with no tree, so it produces nothing in the network.
                if (gob.LocalId == Common.DummyContact)
                {
                    MarkProcessed(gob.LocalId, null);
                }
                else
                {
                    // For a real contact the arguments carry negation, variable, position, network
                    // id and the last selected id (see CreateArguments).
                    string[] arguments = CreateArguments(contact,
                        selectedNetworkId, selectedGobIdList, pos);

                    InsertContact(
                        arguments,
                        parallel,
                        contact.LocalId,
                        contact.Edge);
                }
            }
            else if (gob is Block)
            {
                if (pos == Pos.Begin)
                    pos = Pos.Begin;

                // For a block, the arguments put the position at index 3 and the network id at
                // index 4, and InsertBox builds the box with its inputs from the block.
                string[] arguments =
                    CreateArguments(gob, selectedNetworkId, selectedGobIdList, pos);
                InsertBox(arguments, gob as Block, pos, parallel);
            }

            else if (gob is Coil || gob is Jump || gob is Return)
            {
                // Coils, jumps and returns are always inserted with Pos.End, whatever pos the
                // caller gave, and with no separate right-side element.
                InsertAssign(gob, selectedNetworkId, selectedGobIdList, Pos.End, null);
            }
            else if (gob is OutVariable)
            {
                // An output variable is handled by what feeds its first connection. An InVariable
                // gives an assignment of that variable's expression. A block with exactly one
                // output, whose parameter name matches the connection's, gives an assignment of
                // the block result. A contact is passed as the right-side element. Any other feed
                // inserts nothing.
                UInt64 idInput = gob.GetInputConnections().FirstOrDefault().RefLocalId;

                GraphicalObjectBase valueSupplyingElement =
                  _objects.Where(x => x.LocalId == idInput).FirstOrDefault();

                if (valueSupplyingElement is InVariable)
                {
                    InsertAssign(gob, selectedNetworkId, selectedGobIdList, Pos.End, valueSupplyingElement);
                }
                else if (valueSupplyingElement is Block)
                {
                    Block supplyingBlock = valueSupplyingElement as Block;
                    IList<BoxOutputVariable> outputs = supplyingBlock.OutputVariables;
                    if (outputs.Count == 1 && outputs.First().FormalParameter
                        == gob.GetInputConnections().First().FormalParameter)
                    {
                        InsertAssign(gob, selectedNetworkId, selectedGobIdList, Pos.End, null);
                    }
                }
                else if (valueSupplyingElement is Contact)
                {
                    InsertAssign(gob, selectedNetworkId, selectedGobIdList, Pos.End, valueSupplyingElement as Contact);
                }
            }
            else if (gob is RightPowerRail)
            {
                // The right power rail gives no tree and, by returning here, is not registered
                // with the sorter and triggers no VarId renumbering.
                return;
            }
            else
            {
                // A parallel branch builds its whole structure in InsertParallelBranch. Any other
                // element kind reaching this branch inserts nothing but is still registered with
                // the sorter below.
                if (Common.IsParallelBranch(gob))
                {
                    IBoxTreeParallel parallel1 = InsertParallelBranch(gob, selectedNetworkId);
                    MarkProcessed(gob.LocalId, parallel1);
                }
            }


            // Add the network id to the sorter to save and say for the terminals if they have been inserted in the correct network id.
            if (gob.IsTerminal(_ld))
            {
                // Terminals are registered as terminals of the network.
                // CalculateNetworkInsertionIndex and the comment and label assignment later use
                // them to order networks and find the local id range of each network.
                _ld.NetworkSorter.AddTerminal(selectedNetworkId, gob.LocalId);
            }
            else
            {
                // Non-terminals are registered as plain local ids, except while a box input is
                // built in the temporary network SubTreeTempNetworkId, so sub-tree elements are
                // not counted in any real network.
                if (selectedNetworkId != Common.SubTreeTempNetworkId)
                {
                    _ld.NetworkSorter.AddLocalId(selectedNetworkId, gob.LocalId);
                }
            }

            // updates branch varIds in the current network
            INetwork curInw = GetNetwork(_currentNetworkId);
            // The renumbering targets the network of _currentNetworkId, set by the last
            // InsertNetwork, rather than selectedNetworkId.
            UpdateBranchVarIds(curInw);

        }
        #endregion // Insert

        #endregion // InsertGOB


        #region CreateArguments
        /// <summary>
        /// Encodes an element as the string array read by CurrentElementSelection and the insert
        /// methods: the kind-specific fields first, then all selected ids starting at argIndex. For
        /// example, a negated contact X with Pos.Right, network 7 and selection [3] gives {"1",
        /// "X", "Right", "7", "3", "3"}.
        /// </summary>
        private string[] CreateArguments(
            GraphicalObjectBase gob, ulong selectedNetworkId,
            List<UInt64> selectedGobIds, Pos pos)
        {
            int selectedElementLenth = 0;

            if (selectedGobIds != null)
                selectedElementLenth = selectedGobIds.Count;

            // An element of none of the kinds below keeps this empty array.
            string[] arguments = new string[0];
            int argIndex = 5;

            // Contact layout: [0] "1" if negated, else "0"; [1] variable; [2] position; [3]
            // network id; [4] last selected id; then the selected ids from index 5.
            if (gob is Contact)
            {
                Contact contact = gob as Contact;

                arguments = new string[5 + selectedElementLenth];
                arguments[0] = "0";
                if (contact.Negated)
                {
                    arguments[0] = "1";
                }
                arguments[1] = contact.Variable;

                arguments[2] = pos.ToString();
                arguments[3] = selectedNetworkId.ToString();
                // Contacts use the last selected id, while assignments, output variables and
                // blocks use the first.
                arguments[4] = selectedGobIds.Last().ToString();

                argIndex = 5;
            }

            // Assignment layout: [0] "assign", the coil's lower-cased storage name ("set" or
            // "reset"), "jump" or "return"; [1] the operand; [2] position; [3] network id; [4] the
            // focus id; then the selected ids from index 5. InsertAssign reads its kind from [0].
            if (gob is Coil || gob is Jump || gob is Return)
            {
                arguments = new string[5 + selectedElementLenth];

                arguments[0] = "assign";
                if (gob is Coil)
                {
                    Coil coil = gob as Coil;

                    if (coil.Storage != StorageModifier.None)
                    {
                        arguments[0] = coil.Storage.ToString().ToLower();
                    }
                }
                else if (gob is Jump)
                {
                    arguments[0] = "jump";
                }
                else if(gob is Return)
                {
                    arguments[0] = "return";
                }

                // The operand is the coil variable or the jump label. A return keeps the formal
                // parameter of its first input connection.
                string operand = gob.GetInputConnections().FirstOrDefault().FormalParameter;
                if (gob is Jump) { operand = (gob as Jump).Label; }
                if (gob is Coil) { operand = (gob as Coil).Variable; }
                arguments[1] = operand;
                arguments[2] = pos.ToString();
                arguments[3] = selectedNetworkId.ToString();
                arguments[4] = selectedGobIds.First().ToString();

                // If a coil, jump or return with the same input ids was already inserted, its id
                // becomes the focus. The selection then lands on that existing assignment, and
                // InsertAssign adds the new output to it instead of creating a second one.
                GraphicalObjectBase sameAssignment = GetAlreadyInsertedAssign(gob);
                if (sameAssignment != null)
                {
                    arguments[4] = sameAssignment.LocalId.ToString();
                }

                argIndex = 5;
            }

            // Output variables get a fixed six-entry array with the expression in [1]. With one
            // selected id it stays six long, and with three it is resized to seven.
            if (gob is OutVariable)
            {
                arguments = new string[]
                {
                    "assign", //0
                    (gob as OutVariable).Expression,//1
                    pos.ToString(),//2
                    selectedNetworkId.ToString(),//3
                    selectedGobIds.First().ToString(), //4
                    selectedGobIds.First().ToString() //5
                };
                if (4 + selectedElementLenth > arguments.Length)
                {
                    Array.Resize(ref arguments, 4 + selectedElementLenth);
                }

                // argIndex 4 goes with a 6-slot array. Two or more selected ids overwrite
                // slots 4 and 5, and more than two extend it.
                argIndex = 4;
            }

            // Block layout: [0] empty; [1] formal parameter of the first input connection; [2]
            // count of input connections; [3] position; [4] network id; [5] first selected id or
            // empty; then the selected ids from index 6.
            if (gob is Block)
            {
                arguments = new string[6 + selectedElementLenth]; ;

                arguments[0] = "";

                // Only the first connection's formal parameter and the total connection count are
                // encoded, so a block with inputs EN and IN gives "EN" and "2".
                if (gob.GetInputConnections().Count() > 0)
                {
                    string formPara = gob.GetInputConnections().FirstOrDefault().FormalParameter;
                    
                    arguments[1] = (formPara == null) ? string.Empty : (gob.GetInputConnections().FirstOrDefault().FormalParameter);
                    arguments[2] = gob.GetInputConnections().Count().ToString();
                }
                else
                {
                    arguments[1] = "";
                    arguments[2] = "0";
                }



                arguments[3] = pos.ToString();
                arguments[4] = selectedNetworkId.ToString();

                if (selectedGobIds != null)
                {
                    arguments[5] = selectedGobIds.First().ToString();
                }
                else
                {
                    arguments[5] = "";
                }

                argIndex = 6;
            }

            // The selected ids always fill the tail. With no selection, InsertGOB has already put
            // the network id there three times.
            foreach (var guiElId in selectedGobIds)
            {
                arguments[argIndex] = guiElId.ToString();
                argIndex++;
            }

            return arguments;
        }
        #endregion // CreateArguments

        #region InsertContact
        /// <summary>
        /// Builds an operand tree for a contact and joins it to the focused part of the network
        /// with an AND, or with an OR when inserted in parallel. The operand keeps the contact's
        /// local id, so it can later be found by id in the network and in _worldMap.
        /// </summary>
        private void InsertContact(
            string[] arguments,
            bool parallel,
            UInt64 localId,
            EdgeModifier edgeModifier)
        {
            // contactClosed is true when arguments[0] is "1", which CreateArguments writes for a
            // negated contact. It is passed to SetFlags in the same slot BuildTree uses for
            // Negated.
            bool contactClosed = System.Convert.ToInt32(arguments[0]) == 1;
            string variable = string.IsNullOrEmpty(arguments[1]) ? string.Empty : arguments[1];



            // The contact is placed to the right of the focused part; the position stored in the
            // arguments is not read by this method.
            Pos pos = Pos.Right;

            string boxName;
            Operator op;

         
            // A parallel insert joins the contact with the focus through OR, a serial one through
            // AND. boxName is also compared with the parent box type below to decide whether the
            // contact can simply be added to an existing box.
            if (parallel)
            {
                boxName = "OR";
                op = Operator.OR;
            }
            else
            {
                boxName = "AND";
                op = Operator.AND;
            }

            var implObj = ImplObj;

            if (implObj == null)
                return;


            // The network id is at index 3. The parallel flag is _currentSubTreeIsParallel, which
            // CreateSubTree sets while handling elements with several successors.
            CurrentElementSelection currentElements = 
                new CurrentElementSelection(arguments, 3, implObj, true, _objects, _currentSubTreeIsParallel);

            // If the network cannot be found, the contact is neither inserted nor marked
            // processed, so a later walk may try it again.
            if (currentElements.IndexCurrentNetwork == -1)
            {
                return;
            }

            // The operand takes the contact's local id, so InsertIntermediate and
            // GetProcessedObjectsFromCurrentNetwork can find it in the network by that id.
            IBoxTreeOperand ibtoContact = new BoxTreeOperand();
            ibtoContact.Operand.Type = "BOOL";
            ibtoContact.Id = (long)localId;
            if (ibtoContact.Operand is IOperand2)
            {
                (ibtoContact.Operand as IOperand2).Boolean = true;
            }

            Common.SetFlags(ibtoContact.Flags, contactClosed, edgeModifier, StorageModifier.None);


            // An empty variable leaves the operand expression unset rather than setting it to an
            // empty string.
            if (!string.IsNullOrEmpty(variable))
            {
                ibtoContact.Operand.OperandExpr = variable;
            }

            if (currentElements.WorkObject is IBoxTreeDemux && pos == Pos.Left)
            {
                pos = Pos.Right;
            }
            else if (currentElements.TypeOfFocusedElement == 193514046488576)
            {
                pos = Pos.Right;
            }
            else if (((currentElements.WorkObject is IBoxTreeBox)
            && currentElements.TypeOfFocusedElement == 35184372088832)
            && (pos == Pos.Left || pos == Pos.Inside))
            {
                pos = Pos.Right;
            }
            else if (((currentElements.WorkObject is IBoxTreeOperand) || (currentElements.WorkObject is IBoxTreeBox))
                && currentElements.TypeOfFocusedElement == 17592186044416L)
            {
                pos = Pos.Right;
            }
            else if (currentElements.WorkObject is IBoxTreeDemux
                && currentElements.TypeOfFocusedElement == 123145302310912 && pos == Pos.Inside)
            {
                pos = Pos.Right;
            }
            else if (currentElements.TypeOfFocusedElement == 158329674399744L)
            {
                pos = Pos.Right;
            }

            // If the selection spans inputs StartIndex through EndIndex of a wired box, those
            // inputs move into a copy of that box. An AND (or OR) of the copy and the contact then
            // goes where the range began. For example, range 1..2 of AND(a,b,c,d) with contact k
            // gives AND(a, AND(AND(b,c), k), d), which normalization flattens to AND(a,b,c,k,d)
            // when these boxes are wired.
            BTRangeSelection selection = new BTRangeSelection(currentElements);
            if (selection.RangeParent != null)
            {
                IBoxTree item = selection.RangeParent;
                IBoxTreeBox box = item as IBoxTreeBox;
                if (box != null && _ld.IsWired(box, TypeHandlingMode.Operator))
                {
                    IBoxTreeBox newBox = new BoxTreeBox();
                    newBox.BoxType = box.BoxType.ToUpperInvariant().Trim();
                    newBox.CallType = box.CallType;
                    newBox.Instance.OperandExpr = null;
                    IBoxTree[] aInputItemList = box.InputItemList;
                    for (int i = selection.StartIndex; i <= selection.EndIndex; ++i)
                    {
                        newBox.AppendInputItem(aInputItemList[i]);
                        box.RemoveInputItem(selection.StartIndex);
                    }

                    IBoxTreeBox andBox = new BoxTreeBox();
                    andBox.BoxType = boxName;
                    andBox.CallType = op;
                    andBox.Instance.OperandExpr = null;

                    if (pos == Pos.Right || pos == Pos.Down)
                    {
                        andBox.AppendInputItem(newBox);
                        andBox.AppendInputItem(ibtoContact);
                    }
                    else
                    {
                        andBox.AppendInputItem(ibtoContact);
                        andBox.AppendInputItem(newBox);
                    }
                    box.InsertInputItem(selection.StartIndex, andBox);

                    // Only the focused network item is normalized, and the returned tree is not
                    // stored, so only the in-place flattening takes effect.
                    NormalizeBoxTree(currentElements.CurrentNetwork.GetTree(currentElements.IndexNetworkItem));

                    // This path returns before the common code at the end, so it moves the network
                    // and marks the contact processed itself.
                    ImplObj.RemoveNetwork(currentElements.IndexCurrentNetwork);
                    ImplObj.AppendNetwork(currentElements.CurrentNetwork);


                    MarkProcessed(localId, ibtoContact);
                    return;
                }
            }

            // When the focus is an operand rather than a tree, the operand tree wrapping it is
            // looked up through the parent: a box input, an assignment's right side, or the
            // network item itself. It is used only if it really holds that same operand.
            object workObject = currentElements.WorkObject;
            IBoxTree tree = workObject as IBoxTree;
            // the work object may be the operand instead of the tree containing it.
            if (tree == null
            && currentElements.WorkObject is IOperand)
            {
                IBoxTreeOperand loadedOp = null;
                if (currentElements.Parent is IBoxTreeBox)
                {
                    IBoxTree[] arr = ((IBoxTreeBox)currentElements.Parent).InputItemList;
                    if (currentElements.IndexInParent >= 0 && currentElements.IndexInParent < arr.Length)
                    {
                        loadedOp = arr[currentElements.IndexInParent] as IBoxTreeOperand;
                    }
                }
                else if (currentElements.Parent is IBoxTreeAssign && currentElements.IndexInParent == 0)
                {
                    loadedOp = ((IBoxTreeAssign)currentElements.Parent).RValue as IBoxTreeOperand;
                }
                else if (currentElements.Parent == null)
                {
                    loadedOp = currentElements.CurrentNetwork.GetTree(currentElements.IndexNetworkItem) as IBoxTreeOperand;
                }
                if (loadedOp != null && loadedOp.Operand == currentElements.WorkObject)
                {
                    tree = loadedOp;
                }
            }

            // With no focus, the contact starts the network if the network is empty or its last
            // item is null. Otherwise it is joined onto the last item, inside the right side when
            // that item is an assignment. For example, Q := x becomes Q := AND(x, k).
            if (currentElements.WorkObject == null)
            {
                if (currentElements.CurrentNetwork.NetworkItemCount == 0 
                    || currentElements.CurrentNetwork.GetTree(currentElements.CurrentNetwork.NetworkItemCount - 1) == null)
                {
                    currentElements.CurrentNetwork.AppendTree(ibtoContact);
                }
                else
                {
                    IBoxTreeBox andBox = new BoxTreeBox();
                    andBox.BoxType = boxName;
                    andBox.CallType = op;
                    andBox.Instance.OperandExpr = null;

                    int i = currentElements.CurrentNetwork.NetworkItemCount - 1;
                    IBoxTree tre = currentElements.CurrentNetwork.GetTree(i);
                    if (tre is IBoxTreeAssign)
                    {
                        IBoxTreeAssign ibta = tre as IBoxTreeAssign;
                        andBox.AppendInputItem(ibta.RValue);
                        andBox.AppendInputItem(ibtoContact);
                        ibta.RValue = andBox;
                    }
                    else
                    {
                        andBox.AppendInputItem(currentElements.CurrentNetwork.GetTree(i));
                        andBox.AppendInputItem(ibtoContact);
                        currentElements.CurrentNetwork.SetTree(i, andBox);
                    }
                }
            }
            else if (tree != null)
            {
                // Demux and box parents are told apart here, because the contact is placed
                // differently in each.
                IBoxTreeBox parent = currentElements.Parent as IBoxTreeBox;
                IBoxTreeDemux parent2 = currentElements.Parent as IBoxTreeDemux;

                // If the parent already is a box of the same operator, the contact is added as a
                // further input right after the focused one. For example, a focus on b in
                // AND(a,b,c) gives AND(a,b,k,c).
                if (parent != null && parent.BoxType.ToUpperInvariant().Trim() == boxName)
                {
                    if (pos == Pos.Right)
                    {
                        parent.InsertInputItem(currentElements.IndexInParent + 1, ibtoContact);
                    }
                    else
                    {
                        parent.InsertInputItem(currentElements.IndexInParent, ibtoContact);
                    }
                }
                else if (parent2 != null)
                {
                    // Under a demux, the demux's input is replaced by a new AND (or OR) of the
                    // focused tree followed by the contact.
                    IBoxTreeBox andBox = new BoxTreeBox();
                    andBox.BoxType = boxName;
                    andBox.CallType = op;
                    andBox.Instance.OperandExpr = null;

                    if (pos == Pos.Right || pos == Pos.Down)
                    {
                        andBox.AppendInputItem(tree);
                        andBox.AppendInputItem(ibtoContact);
                    }
                    else
                    {
                        andBox.AppendInputItem(ibtoContact);
                        andBox.AppendInputItem(tree);
                    }

                    parent2.SetInputTree(0, andBox);
                }
                else if (tree is IBoxTreeAssign)
                {
                    // An assignment focus wraps its right side, so the contact joins the value
                    // being assigned and the outputs stay untouched.
                    IBoxTreeAssign ibta = currentElements.WorkObject as IBoxTreeAssign;

                    IBoxTreeBox andBox = new BoxTreeBox();
                    andBox.BoxType = boxName;
                    andBox.CallType = op;
                    andBox.Instance.OperandExpr = null;

                    andBox.AppendInputItem(ibta.RValue);
                    andBox.AppendInputItem(ibtoContact);
                    ibta.RValue = andBox;
                }
                else
                {
                    // Otherwise the focused tree is replaced by a new AND (or OR) of the tree and
                    // the contact, inside whatever holds the focus. For a network item, the new
                    // box is inserted before the old one and the old one is removed.
                    IBoxTreeBox andBox = new BoxTreeBox();
                    andBox.BoxType = boxName;
                    andBox.CallType = op;
                    andBox.Instance.OperandExpr = null;

                    if (pos == Pos.Right || pos == Pos.Down)
                    {
                        andBox.AppendInputItem(tree);
                        andBox.AppendInputItem(ibtoContact);
                    }
                    else
                    {
                        andBox.AppendInputItem(ibtoContact);
                        andBox.AppendInputItem(tree);
                    }

                    if (currentElements.Parent == null)
                    {
                        currentElements.CurrentNetwork.InsertTree(currentElements.IndexNetworkItem, andBox);
                        currentElements.CurrentNetwork.RemoveNetworkItem(currentElements.IndexNetworkItem + 1);
                    }
                    else if (parent != null)
                    {

                        parent.InsertInputItem(currentElements.IndexInParent, andBox);
                        parent.RemoveInputItem(currentElements.IndexInParent + 1);
                    }
                    else if (currentElements.Parent is IBoxTreeParallel ibtp)
                    {
                        // An index of -1 is taken to mean the parallel's input, which is replaced
                        // through SetInputTree(0); any other index selects one of its trees.
                        int index = currentElements.IndexInParent;
                        if (index == -1)
                        {
                            ibtp.SetInputTree(0, andBox);
                        }
                        else
                        {
                            ibtp.Set(index, andBox);
                        }
                    }
                    else if (currentElements.Parent is IBoxTreeAssign)
                    {
                        IBoxTreeAssign ibtaPar = currentElements.Parent as IBoxTreeAssign;
                        if (ibtaPar != null)
                        {
                            ibtaPar.RValue = andBox;
                        }
                    }
                }
            }


            // The edited network is moved to the end of the list, and the contact is recorded with
            // its tree in _worldMap.
            ImplObj.RemoveNetwork(currentElements.IndexCurrentNetwork);
            ImplObj.AppendNetwork(currentElements.CurrentNetwork);


            MarkProcessed(localId, ibtoContact);
        }
        #endregion //InsertContact

        #region InsertAssign
        /// <summary>
        /// Builds the argument array for a coil, jump, return or output variable and passes it on.
        /// gobRValue is the element supplying the value, if any.
        /// </summary>
        private void InsertAssign(
            GraphicalObjectBase gob,
            UInt64 selectedNetworkId,
            List<UInt64> selectedGobId,
            Pos pos,
            GraphicalObjectBase gobRValue)
        {
            string[] arguments = CreateArguments(gob, selectedNetworkId, selectedGobId, pos);
            InsertAssign(arguments, gob, gobRValue);
        }

        /// <summary>
        /// Creates an assignment with one output operand for the terminal and attaches it at the
        /// focus: as its own network item, as an extra output of an existing assignment, or wrapped
        /// around part of a box or assignment.
        /// </summary>
        private void InsertAssign(
            string[] arguments,
            GraphicalObjectBase gobAssignment,
            GraphicalObjectBase gobRValue)
        {
            // The kind comes from arguments[0] as CreateArguments writes it: "jump", "return",
            // "set", "reset" or "assign".
            bool isJump = arguments[0] == "jump";
            bool isReturn = arguments[0] == "return";
            bool set = arguments[0] == "set";
            bool reset = arguments[0] == "reset";
            string variable = string.IsNullOrEmpty(arguments[1]) ? string.Empty : arguments[1];


            var implObj = ImplObj;

            if (implObj == null)
                return;

            // The network id is at index 3, and the parallel flag is the builder's current one.
            CurrentElementSelection currentElements = new CurrentElementSelection(arguments, 3, implObj, true, _objects, _currentSubTreeIsParallel);

            if (currentElements.IndexCurrentNetwork == -1)
            {
                return;
            }
          
            // ibtaService is the new assignment. It stays unused when the output is instead added
            // to an existing assignment below.
            IBoxTreeAssign ibtaService = new BoxTreeAssign();

            IOperand ibtaAssignee = new Operand();
            if (ibtaAssignee is IOperand2)
            {
                (ibtaAssignee as IOperand2).Boolean = true;
            }
            // The output operand carries the jump and return flags, the coil's negation, and set
            // or reset storage. It is a BOOL with the variable or label as its expression.
            ibtaAssignee.Flags.Jump = isJump;
            ibtaAssignee.Flags.Return = isReturn;

            bool negated = false;
            if (gobAssignment is Coil)
            {
                negated = (gobAssignment as Coil).Negated;
            }

            Common.SetFlags(ibtaAssignee.Flags, negated, EdgeModifier.None,
                set ? StorageModifier.Set : reset ? StorageModifier.Reset : StorageModifier.None);

            ibtaAssignee.Type = "BOOL";
            if (!string.IsNullOrEmpty(variable))
            {
                ibtaAssignee.OperandExpr = variable;
            }

            ibtaService.Outputs.AppendOutputItem(ibtaAssignee);

            // The assignment is placed at network level when the network is empty, when the
            // focused element type is one of the two values checked here, or when the focus has no
            // parent. Otherwise it is spliced into the focused tree further down.
            if (currentElements.CurrentNetwork.NetworkItemCount == 0 || currentElements.TypeOfFocusedElement == 193514046488576 || currentElements.TypeOfFocusedElement == 158329674399744 || currentElements.Parent == null)
            {
                // In an empty network, an output variable fed by an InVariable assigns that
                // variable's expression, and the operand takes the output variable's id. An output
                // variable with any other feed adds nothing.
                if (currentElements.CurrentNetwork.NetworkItemCount == 0)
                {
                    if (gobAssignment is OutVariable)
                    {
                        if (gobRValue is InVariable)
                        {
                            IBoxTreeOperand valSuppElement = new BoxTreeOperand();
                            valSuppElement.Id = (long)gobAssignment.LocalId;
                            valSuppElement.Operand.OperandExpr = (gobRValue as InVariable).Expression;
                            ibtaService.RValue = valSuppElement;
                            currentElements.CurrentNetwork.AppendTree(ibtaService);
                        }
                    }
                    else
                    {
                        // A coil in an empty network reads a terminator with a fresh id, because
                        // nothing stands in front of it. A jump or return reads a BOOL operand
                        // that carries its own local id.
                        if (gobAssignment is Coil)
                        {
                            IBoxTreeTerminator terminator = new BoxTreeTerminator();

                            terminator.SetInputTree(0, null);

                            terminator.Id = (long)_ld.UniqueIdGenerator.GetNextLocalId();

                            ibtaService.RValue = terminator;
                        }
                        else
                        {
                            IBoxTreeOperand contact = new BoxTreeOperand();
                            contact.Operand.Type = "BOOL";
                            contact.Id = (long)gobAssignment.LocalId;
                            if (contact.Operand is IOperand2)
                            {
                                (contact.Operand as IOperand2).Boolean = true;
                            }
                            ibtaService.RValue = contact;
                        }

                        currentElements.CurrentNetwork.AppendTree(ibtaService);
                    }
                }
                else if (currentElements.TypeOfFocusedElement == 193514046488576)
                {


                    // For a focus of the first checked type, the focused network item becomes the
                    // assignment's right side and the assignment takes its slot.
                    IBoxTree workElement = currentElements.CurrentNetwork.GetTree(currentElements.IndexNetworkItem); ;
                    ibtaService.RValue = workElement;
                    currentElements.CurrentNetwork.SetTree(currentElements.IndexNetworkItem, ibtaService);
                }
                else if (currentElements.CurrentNetwork.GetTree(currentElements.IndexNetworkItem) is IBoxTreeAssign)
                {
                    // If the focused network item already is an assignment, the new operand
                    // becomes one more output of it, and the value is computed once for both.
                    IBoxTree sel = currentElements.CurrentNetwork.GetTree(currentElements.IndexNetworkItem);
                    (sel as IBoxTreeAssign).Outputs.AppendOutputItem(ibtaAssignee);
                }
                else
                {
                    // Otherwise the focused network item is wrapped: it becomes the right side and
                    // the assignment replaces it.
                    ibtaService.RValue = currentElements.CurrentNetwork.GetTree(currentElements.IndexNetworkItem);
                    currentElements.CurrentNetwork.SetTree(currentElements.IndexNetworkItem, ibtaService);
                }
            }
            else if (currentElements.WorkObject is IBoxTreeAssign)
            {
                (currentElements.WorkObject as IBoxTreeAssign).Outputs.AppendOutputItem(ibtaAssignee);
            }
            else
            {
                // Inside a box, when the focus is the last input of an AND, the whole AND is
                // assigned, and the assignment replaces the AND in its own parent or as the
                // network item. For any other input, only that input is assigned, and the
                // assignment takes its slot. For example, a focus on b in AND(a,b,c) gives AND(a,
                // (b assigned), c).
                IBoxTree selectedTree = currentElements.Parent;
                IBoxTreeBox bx = selectedTree as IBoxTreeBox;

                if (bx != null && currentElements.WorkObject is IBoxTree)
                {
                    if (bx.BoxType == "AND" && currentElements.IndexInParent == bx.InputItemList.Length - 1)
                    {
                        if (currentElements.ParentParent != null)
                        {
                            currentElements.ParentParent.SetInputTree(currentElements.IndexInParentParent, ibtaService);
                        }
                        else
                        {
                            currentElements.CurrentNetwork.SetTree(currentElements.IndexNetworkItem, ibtaService);
                        }

                        ibtaService.RValue = currentElements.Parent;
                    }
                    else
                    {
                        ibtaService.RValue = currentElements.WorkObject as IBoxTree;

                        bx.InsertInputItem(currentElements.IndexInParent, ibtaService);
                        bx.RemoveInputItem(currentElements.IndexInParent + 1);
                    }
                }
                // Inside an assignment with an operand focus, a fresh output is inserted at the
                // focus index of that assignment's output list. It takes the type of the first
                // existing output. With a tree focus, the new assignment becomes the parent's
                // right side, chaining the two.
                IBoxTreeAssign ibtaPar = currentElements.Parent as IBoxTreeAssign;
                if (ibtaPar != null)
                {
                    if (currentElements.WorkObject is IOperand)
                    {
                        ibtaAssignee = new Operand();
                        ibtaAssignee.Flags.Jump = isJump;
                        ibtaAssignee.Flags.Return = isReturn;
                        Common.SetFlags(ibtaAssignee.Flags, false, EdgeModifier.None,
                            set ? StorageModifier.Set : reset ? StorageModifier.Reset : StorageModifier.None);

                        if (ibtaPar.Outputs != null && ibtaPar.Outputs.List != null && ibtaPar.Outputs.List.Length > 0)
                        {
                            ibtaAssignee.Type = ibtaPar.Outputs.List[0].Type;
                        }
                        if (!string.IsNullOrEmpty(variable))
                        {
                            ibtaAssignee.OperandExpr = variable;
                        }

                        ibtaPar.Outputs.InsertOutputItem(currentElements.IndexInParent, ibtaAssignee);
                    }
                    else
                    {
                        ibtaService.RValue = currentElements.WorkObject as IBoxTree;
                        ibtaPar.RValue = ibtaService;
                    }
                }
            }

            // The edited network is moved to the end of the list in every case that got past the
            // network check.
            ImplObj.RemoveNetwork(currentElements.IndexCurrentNetwork);
            ImplObj.AppendNetwork(currentElements.CurrentNetwork);

            // The assignment is recorded under the terminal's local id in _worldMap.
            // ConnectLostTrees looks assignments up there to OR orphaned trees into their right
            // side.
            MarkProcessed(gobAssignment.LocalId, ibtaService);
        }
        #endregion //InsertAssign

        #region InsertBox
        /// <summary>
        /// Create a NWL box.
        /// </summary>
        /// <param name="arguments">
        /// The arguments describing the position of the new box in the current network.
        /// </param>
        /// <param name="block">
        /// The block from which the box is created.
        /// </param>
        /// <param name="pos">
        /// The position relative to the previously selected element.
        /// </param>
        /// <param name="bInsertEnEnoCommand">
        /// Flag for inserting the added maybe created operator as an EN is needed.
        /// </param>
        /// <returns>
        /// The id of the created box.
        /// </returns>
        internal long InsertBox(
                string[] arguments,
                Block block,
                Pos pos,
                bool bInsertEnEnoCommand)
        {
            // Creates the box for a block, with inputs built from the rung, and fits it into the
            // network at the focus. Focusing a box hands its inputs and outputs over to the new
            // one. The method returns the box id, which equals the block's local id.
            if (block == null)
            {
                throw new ArgumentNullException("block");
            }

            // CreateBoxTreeBox is called as a root call, so input 0 becomes a placeholder where
            // the tree in front of the box is inserted below. Other inputs are built as
            // sub-networks, bounded by the builder's terminator.
            IBoxTreeBox ibtbToInsert = CreateBoxTreeBox(block, true, this._gobTerminator);


            // The network id is at index 4, matching the block layout of CreateArguments.
            CurrentElementSelection currentElements = new CurrentElementSelection(arguments, 4, ImplObj, true, _objects, _currentSubTreeIsParallel);
            
            bool bIsAssign = false;

            // ibtbFocused is set only for a box focus. The flag is true when its focused element
            // type is neither of the two values listed, and it disables the two demux splice cases
            // below.
            IBoxTreeBox ibtbFocused = currentElements.WorkObject as IBoxTreeBox;
            bool ibtbCreatedCanNotBeFoundInFBD = false;

            if (ibtbFocused != null)
            {
                ibtbCreatedCanNotBeFoundInFBD = (currentElements.TypeOfFocusedElement != 35184372088832
                    && currentElements.TypeOfFocusedElement != 17592186044416);
            }

            // A focused box is kept only for focus type 0 or the third value checked here. In
            // those cases the new box takes over its inputs and outputs below; otherwise the
            // focused box is treated as a plain tree to splice into.
            if (ibtbFocused != null
                && currentElements.TypeOfFocusedElement != 105553116266496
                && currentElements.TypeOfFocusedElement != 0)
            {
                ibtbFocused = null;
            }

            object workObject = currentElements.WorkObject;

            // With no focus, or a focus of the first checked type, the box is handled at network
            // level, and the method returns early.
            if (workObject == null || currentElements.TypeOfFocusedElement == 193514046488576)
            {
                if (currentElements.CurrentNetwork.NetworkItemCount == 0)
                {
                    currentElements.CurrentNetwork.AppendTree(ibtbToInsert);
                }
                else if (currentElements.TypeOfFocusedElement == 193514046488576)
                {
                    // For a focus of the first checked type, the focused network item fills the
                    // box's first input, and the box replaces that item.
                    IBoxTree ibtbToRemove = currentElements.CurrentNetwork.GetTree(currentElements.IndexNetworkItem); ;
                    if (ibtbToInsert.InputItemList.Length > 0)
                        Common.ReplaceBoxInput(ibtbToInsert, 0, ibtbToRemove);

                    currentElements.CurrentNetwork.SetTree(currentElements.IndexNetworkItem, ibtbToInsert);
                }
                else
                {
                    // Otherwise SmartAppend decides whether the focused item's outputs are linked
                    // to the new box through split points. If not, the item fills the box's first
                    // input and the box replaces it.
                    IBoxTree workElement = currentElements.CurrentNetwork.GetTree(currentElements.IndexNetworkItem); ;
                    int nToAppend = SmartAppend(ibtbToInsert, workElement as IBoxTreeBox);
                    if (nToAppend > 1)
                    {
                        var implObj = ImplObj;
                        if (implObj != null)
                        {
                            IBoxTree ibtb = currentElements.CurrentNetwork.GetTree(currentElements.IndexNetworkItem) as IBoxTreeBox;
                            int branchCounter = 0;
                            // Each linked pair i gets a branch name from a counter formatted as
                            // "_B0000", so counter 7 gives "_B0007". Output i of the existing box
                            // is replaced by that name, a split point with that name is appended,
                            // and input i of the new box reads it. The first name comes from
                            // GetNextBranchCounter, later ones add one while still calling it once
                            // per pair.
                            for (int i = 0; i < nToAppend; i++)
                            {
                                if (i == 0)
                                {
                                    branchCounter = implObj.GetNextBranchCounter();
                                }
                                else
                                {
                                    branchCounter++;
                                    implObj.GetNextBranchCounter();
                                }
                                string strBranch = branchCounter.ToString("_B0000");

                                IOperand op = new Operand();
                                op.OperandExpr = strBranch;
                                (ibtb as IBoxTreeBox).Outputs.RemoveOutputItem(i);
                                (ibtb as IBoxTreeBox).Outputs.InsertOutputItem(i, op);

                                op = new Operand();
                                op.OperandExpr = strBranch;
                                currentElements.CurrentNetwork.AppendSplitPoint(op);

                                (ibtbToInsert.InputItemList[i] as IBoxTreeOperand).Operand.OperandExpr = strBranch;
                            }
                            // In the split-point case the new box becomes a separate network item
                            // after the existing box, rather than replacing it.
                            currentElements.CurrentNetwork.AppendTree((ibtbToInsert as IBoxTree));
                        }
                    }
                    else
                    {
                        if (ibtbToInsert.InputItemList.Length > 0)
                        {
                            Common.ReplaceBoxInput(ibtbToInsert, 0, currentElements.CurrentNetwork.GetTree(currentElements.IndexNetworkItem));
                        }

                        currentElements.CurrentNetwork.SetTree(currentElements.IndexNetworkItem, ibtbToInsert);
                    }

                }
                ImplObj.RemoveNetwork(currentElements.IndexCurrentNetwork);
                ImplObj.AppendNetwork(currentElements.CurrentNetwork);

                // The box is recorded under its own id, which is the block's local id, so later
                // walks treat the block as processed.
                MarkProcessed((ulong)ibtbToInsert.Id, ibtbToInsert);
                return ibtbToInsert.Id;

            }

            if (ibtbFocused != null)
            {
                // An instance of "???" on the new box is replaced by the focused box's non-empty
                // instance.
                if (ibtbToInsert.Instance != null &&
                    ibtbToInsert.Instance.OperandExpr == "???" &&
                    ibtbFocused.Instance != null &&
                    ibtbFocused.Instance.OperandExpr != null &&
                    ibtbFocused.Instance.OperandExpr.Trim().Length > 0)
                {
                    ibtbToInsert.Instance.OperandExpr = ibtbFocused.Instance.OperandExpr;
                }

                int inCountToInsert = ibtbToInsert.InputItemList.Length;
                int inCountFocused = ibtbFocused.InputItemList.Length;
                string[] inNamesToInsert = ibtbToInsert.InputParams.Names;
                string[] inNamesFocused = ibtbFocused.InputParams.Names;
                string[] outNamesToInsert = ibtbToInsert.OutputParams.Names;
                string[] outNamesFocused = ibtbFocused.OutputParams.Names;

                // A box with no output parameter names loses all its outputs and sets bIsAssign.
                // CreateBoxTreeBox gives no names to a terminal block with a single output.
                // Further down, bIsAssign lets the new box replace a focused box.
                if (outNamesToInsert.Length == 0)
                {
                    while (ibtbToInsert.Outputs.List.Length > 0)
                    {
                        ibtbToInsert.Outputs.RemoveOutputItem(0);
                    }
                    bIsAssign = true;
                }

                bool bMappedByName = false;

                // For the same box type called as CALC, CALN or CAL, inputs are matched by
                // parameter name. The focused input with each name moves into the new box's slot
                // for that name. For example, new (IN1, IN2) and focused (IN2, IN1) take focused
                // inputs 1 and 0.
                if (ibtbFocused.BoxType.ToUpperInvariant().Trim() == ibtbToInsert.BoxType.ToUpperInvariant().Trim()
                    && inNamesToInsert != null && inNamesFocused != null)
                {
                    if (ibtbFocused.CallType == Operator.CALC
                        || ibtbFocused.CallType == Operator.CALN
                        || ibtbFocused.CallType == Operator.CAL)
                    {
                        for (int ri = 0; ri < Math.Min(inNamesFocused.Length, inNamesToInsert.Length); ++ri)
                        {
                            string inName = inNamesToInsert[ri];

                            for (int ro = 0; ro < inCountFocused; ++ro)
                            {
                                if (inName == inNamesFocused[ro])
                                {
                                    ibtbToInsert.InsertInputItem(ri, ibtbFocused.InputItemList[ro]);
                                    ibtbToInsert.RemoveInputItem(ri + 1);
                                    break;
                                }
                            }
                        }
                        // Outputs are matched by name the same way, and the focused output is
                        // copied into slot ro.
                        for (int ro = 0; ro < ibtbToInsert.Outputs.List.Length; ++ro)
                        {
                            string outName = outNamesToInsert[ro];

                            for (int ri = 0; ri < outNamesFocused.Length; ++ri)
                            {
                                if (outName == outNamesFocused[ri])
                                {
                                    // A null focused output is the main output, which
                                    // CreateBoxTreeBox stores as null. Before it is copied, every
                                    // other null output of the new box is replaced by an empty
                                    // operand, so slot ro is the only null one.
                                    if (ibtbFocused.Outputs.List[ri] == null)
                                    {
                                        for (int rf = 0; rf < ibtbToInsert.Outputs.List.Length; ++rf)
                                        {
                                            if (ibtbToInsert.Outputs.List[rf] == null && rf != ro) 
                                            {
                                                IOperand opn = new Operand();
                                                ibtbToInsert.Outputs.InsertOutputItem(rf, opn);
                                                ibtbToInsert.Outputs.RemoveOutputItem(rf + 1);
                                            }
                                        }
                                    }

                                    ibtbToInsert.Outputs.InsertOutputItem(ro, ibtbFocused.Outputs.List[ri]);
                                    ibtbToInsert.Outputs.RemoveOutputItem(ro + 1);
                                    break;
                                }
                            }
                        }

                        if (Common.GetEnoByPropertyOrParam(ibtbToInsert))
                        {
                            int? nElreViaEnoIndex = 0;
                            if (nElreViaEnoIndex != null && nElreViaEnoIndex != 0)
                            {
                                ibtbToInsert.Outputs.RemoveOutputItem((int)nElreViaEnoIndex);
                                ibtbToInsert.Outputs.InsertOutputItem(0, null);
                            }
                        }
                        bMappedByName = true;
                    }
                }

                // Without name mapping, inputs are copied by position. Focused inputs beyond the
                // new box's count are appended only up to MaxInputPinCount of an IBoxTreeBox2.
                if (!bMappedByName)
                {
                    for (int i = 0; i < ibtbFocused.InputItemList.Length; i++)
                    {
                        if (i < inCountToInsert)
                        {
                            ibtbToInsert.RemoveInputItem(i);
                            ibtbToInsert.InsertInputItem(i, ibtbFocused.InputItemList[i]);
                        }
                        else if (ibtbToInsert is IBoxTreeBox2)
                        {
                            if (i < (ibtbToInsert as IBoxTreeBox2).MaxInputPinCount)
                            {
                                ibtbToInsert.AppendInputItem(ibtbFocused.InputItemList[i]);
                            }
                        }
                    }
                    // Outputs are copied by position: the first noibtbToInsert are swapped in
                    // place, and the rest are appended.
                    IOperand[] aOutputs = ibtbFocused.Outputs.List;
                    int noibtbToInsert = ibtbToInsert.Outputs.List.Length;
                    for (int i = 0; i < aOutputs.Length; ++i)
                    {
                        if (i < noibtbToInsert)
                        {
                            ibtbToInsert.Outputs.RemoveOutputItem(i);
                        }
                        if (i < noibtbToInsert)
                        {
                            ibtbToInsert.Outputs.InsertOutputItem(i, aOutputs[i]);
                        }
                        else
                        {
                            ibtbToInsert.Outputs.AppendOutputItem(aOutputs[i]);
                        }
                    }

                    // Outputs beyond the number of output names are dropped, from the end
                    // backwards.
                    int outCountNew = ibtbToInsert.OutputParams.Names.Length;
                    for (int i = ibtbToInsert.Outputs.List.Length - 1; i >= outCountNew; --i)
                    {
                        ibtbToInsert.Outputs.RemoveOutputItem(i);
                    }

                    // Inputs are padded with empty operands up to the number of input names.
                    int inCountNew = ibtbToInsert.InputParams.Names.Length;
                    for (int i = ibtbToInsert.InputItemList.Length; i < inCountNew; ++i)
                    {
                        ibtbToInsert.AppendInputItem(new BoxTreeOperand());
                    }

                    // Surplus inputs beyond the names are then removed, but only if their
                    // expression is "???". Inputs taken from the focused box stay even past that
                    // count.
                    if (inCountNew > 0)
                    {
                        int nOldCount = ibtbToInsert.InputItemList.Length;
                        IBoxTree[] items = ibtbToInsert.InputItemList;

                        for (int i = nOldCount - 1; i >= inCountNew; i--)
                        {
                            IBoxTree item = items[i];
                            if (item is IBoxTreeOperand && (item as IBoxTreeOperand).Operand.OperandExpr == "???")
                                ibtbToInsert.RemoveInputItem(i);
                        }
                    }
                }
            }

            // From here the box is spliced in according to the kind of focus and its parent.
            if (currentElements.WorkObject is IBoxTreeAssign)
            {
                // For an assignment focus under a box, the box takes that parent slot, and the
                // tree previously in the slot becomes the box's first input.
                if (currentElements.Parent is IBoxTreeBox)
                {
                    IBoxTree bt = currentElements.Parent as IBoxTreeBox;
                    IBoxTreeBox btb = bt as IBoxTreeBox;

                    IBoxTree ibtin = btb.InputItemList[currentElements.IndexInParent];

                    btb.SetInputTree(currentElements.IndexInParent, ibtbToInsert);
                    if (ibtbToInsert.InputItemList.Length > 0)
                        ibtbToInsert.SetInputTree(0, ibtin);
                }
                else if (currentElements.Parent is IBoxTreeAssign)
                {
                    // For an assignment focus under an assignment, and only if the box has inputs,
                    // the focused assignment becomes input 0 of the box, and the box becomes input
                    // 0 of the parent assignment.
                    object o = currentElements.WorkObject;
                    IBoxTreeAssign ibtaByWorkObject = o as IBoxTreeAssign;

                    IBoxTree ibtParent = currentElements.Parent;
                    IBoxTreeAssign ibtaByParent = ibtParent as IBoxTreeAssign;



                    if (ibtbToInsert.InputItemList.Length > 0)
                    {
                        ibtbToInsert.SetInputTree(0, ibtaByWorkObject);
                        ibtaByParent.SetInputTree(0, ibtbToInsert);
                    }
                }
                else
                {
                    // Otherwise the box wraps the assignment's right side. The old right side
                    // replaces the placeholder at input 0, and the box becomes the new right side,
                    // so Q := a turns into Q := F(a, ...).
                    object obj = currentElements.WorkObject;
                    IBoxTreeAssign ibta = obj as IBoxTreeAssign;

                    ibtbToInsert.InsertInputItem(0, ibta.RValue);

                    if (ibtbToInsert.InputItemList.Length > 1)
                    {
                        ibtbToInsert.RemoveInputItem(1);
                    }
                    ibta.RValue = ibtbToInsert;
                }
            }
            else if (currentElements.WorkObject is IBoxTreeBox
                && currentElements.Parent is IBoxTreeDemux
                && !ibtbCreatedCanNotBeFoundInFBD)
            {
                // For a box focus under a demux, the focused box replaces the new box's first
                // input, and the new box takes the focused box's place at the demux.
                object ocur = currentElements.WorkObject;
                IBoxTreeBox ibtbByWorkObeject = ocur as IBoxTreeBox;
                IBoxTree ibtParent = currentElements.Parent;
                IBoxTreeDemux ibtdByParent = ibtParent as IBoxTreeDemux;


                ibtbToInsert.RemoveInputItem(0);
                ibtbToInsert.InsertInputItem(0, ibtbByWorkObeject);
                ibtdByParent.SetInputTree(currentElements.IndexInParent, ibtbToInsert);
            }
            else if (currentElements.WorkObject is IBoxTreeDemux && currentElements.Parent is IBoxTreeAssign)
            {
                #region WorkObject_Demux_AND_Parent_Assign
                // For a demux focus under an assignment, the demux replaces the new box's first
                // input, and the box becomes the assignment's right side.
                IBoxTreeDemux ibtdByWorkObject = currentElements.WorkObject as IBoxTreeDemux;
                IBoxTree ibtParent = currentElements.Parent;
                IBoxTreeAssign ibtaByParent = ibtParent as IBoxTreeAssign;


                ibtbToInsert.InsertInputItem(0, ibtdByWorkObject);

                if (ibtbToInsert.InputItemList.Length > 1)
                {
                    ibtbToInsert.RemoveInputItem(1);
                }
                ibtaByParent.RValue = ibtbToInsert;
                #endregion
            }
            else if (currentElements.WorkObject is IBoxTreeDemux && currentElements.Parent is IBoxTreeBox 
                && !ibtbCreatedCanNotBeFoundInFBD)
            {
                #region WorkObject_Demux_AND_Parent_Box
                // For a demux focus under a box, the same wrap is done inside the parent box, but
                // only when the new box has an input to receive the demux.
                if (ibtbToInsert.InputItemList.Length > 0)
                {
                    object ocur = currentElements.WorkObject;
                    IBoxTreeDemux ibtdByWorkObject = ocur as IBoxTreeDemux;
                    IBoxTree ibtParent = currentElements.Parent;
                    IBoxTreeBox ibtbByParent = ibtParent as IBoxTreeBox;


                    ibtbToInsert.RemoveInputItem(0);
                    ibtbToInsert.InsertInputItem(0, ibtdByWorkObject);
                    ibtbByParent.SetInputTree(currentElements.IndexInParent, ibtbToInsert);
                }
                #endregion
            }
            else if (currentElements.WorkObject is IBoxTreeBox && bIsAssign)
            {
                // For a box focus with bIsAssign set, the new box replaces the focused network
                // item outright.
                currentElements.CurrentNetwork.RemoveNetworkItem(currentElements.IndexNetworkItem);
                currentElements.CurrentNetwork.InsertTree(currentElements.IndexNetworkItem, ibtbToInsert);
            }
            else if (currentElements.WorkObject is IBoxTreeDemux)
            {
                #region WorkObject_Demux
                // For any other demux focus, the demux replaces the box's first input, and the box
                // replaces the network item or becomes the input of a parent demux.
                var ocur = currentElements.WorkObject;
                IBoxTreeDemux ibtdByWorkObject = ocur as IBoxTreeDemux;

                if (ibtbToInsert.InputItemList.Length >= 1)
                {
                    ibtbToInsert.RemoveInputItem(0);
                    ibtbToInsert.InsertInputItem(0, ibtdByWorkObject);
                    if (currentElements.Parent == null)
                    {
                        currentElements.CurrentNetwork.SetTree(currentElements.IndexNetworkItem, ibtbToInsert);
                    }
                    else if (currentElements.Parent is IBoxTreeDemux)
                    {
                        var ibtdPar = currentElements.Parent;
                        (ibtdPar as IBoxTreeDemux).SetInputTree(0, ibtbToInsert);
                    }
                }
                #endregion
            }
            else if (currentElements.Parent is IBoxTreeDemux)
            {
                #region WorkObject_Box_INTO_Parent_Demux
                // With a demux parent and a box focus, the new box becomes the demux's input, and
                // the focused box is not kept as an input. The demux is then written back as the
                // network item.
                IBoxTree parent = currentElements.Parent;
                IBoxTreeDemux demuxParent = parent as IBoxTreeDemux;

                if (currentElements.WorkObject is IBoxTreeBox)
                {
                    var worki = currentElements.WorkObject;
                    demuxParent.SetInputTree(0, ibtbToInsert);
                }
                currentElements.CurrentNetwork.SetTree(currentElements.IndexNetworkItem, demuxParent);
                #endregion
            }
            else if (currentElements.Parent == null)
            {
                #region Parent_Null
                // At network level, an operand focus with Left puts the box in front of the item
                // inside a new AND.
                if (currentElements.WorkObject != null)
                {
                    if (currentElements.WorkObject is IBoxTreeOperand && pos == Pos.Left)
                    {
                        IBoxTreeBox and1 = new BoxTreeBox();
                        and1.BoxType = "AND";
                        and1.CallType = Operator.AND;
                        and1.Instance.OperandExpr = null;

                        and1.AppendInputItem(ibtbToInsert);
                        and1.AppendInputItem(currentElements.CurrentNetwork.GetTree(currentElements.IndexNetworkItem));

                        currentElements.CurrentNetwork.SetTree(currentElements.IndexNetworkItem, and1);
                    }
                    else
                    {
                        // Unless a focused box's inputs were already taken over, the network item
                        // replaces the box's first input. A box without inputs replaces the item
                        // only when it is the only item in the network.
                        if (ibtbFocused == null && ibtbToInsert.InputItemList.Length > 0)
                        {
                            ibtbToInsert.RemoveInputItem(0);
                            ibtbToInsert.InsertInputItem(0, currentElements.CurrentNetwork.GetTree(currentElements.IndexNetworkItem));
                        }
                        if (ibtbToInsert.InputItemList.Length >= 1 ||
                            (ibtbToInsert.InputItemList.Length == 0 && currentElements.CurrentNetwork.NetworkItemCount == 1))
                        {
                            currentElements.CurrentNetwork.SetTree(currentElements.IndexNetworkItem, ibtbToInsert);
                        }
                    }
                }
                else
                {
                    currentElements.CurrentNetwork.RemoveNetworkItem(currentElements.IndexNetworkItem);

                    if (currentElements.IndexNetworkItem > currentElements.CurrentNetwork.NetworkItemCount)
                    {
                        currentElements.CurrentNetwork.AppendTree(ibtbToInsert);
                    }
                    else
                    {
                        currentElements.CurrentNetwork.InsertTree(currentElements.IndexNetworkItem, ibtbToInsert);

                    }
                }
                #endregion
            }
            else
            {
                // The focus has a parent box or assignment.
                object objParent = currentElements.Parent;
                IBoxTreeBox ibtbParent = objParent as IBoxTreeBox;
                if (ibtbParent!=null)
                {
                    IBoxTreeBox ibtbDest = ibtbToInsert as IBoxTreeBox;
                    int nToAppend = SmartAppend(ibtbParent, ibtbDest);

                    // When the parent box and the new box are an SF_ pair and the focus is input
                    // 0, the first nToAppend parent inputs move to the new box. The new box's
                    // outputs are named branches, with split points inserted into the network. The
                    // parent then reads those names. For example, SF_A(x, y) with new box SF_B
                    // gives SF_B(x, y) producing "_B0007" and "_B0008", and SF_A("_B0007",
                    // "_B0008").
                    if (nToAppend > 1 && currentElements.IndexInParent == 0)
                    {
                        var implObj = ImplObj;
                        if (implObj != null)
                        {
                            int branchCounter = 0;
                            IBoxTree[] parentInputs = ibtbParent.InputItemList;
                            for (int i = 0; i < nToAppend && i < parentInputs.Length && i < ibtbDest.InputItemList.Length; i++)
                            {
                                (ibtbDest as IBoxTree).SetInputTree(i, parentInputs[i]);
                                if (i == 0)
                                {
                                    branchCounter = implObj.GetNextBranchCounter();
                                }
                                else
                                {
                                    branchCounter++;
                                    implObj.GetNextBranchCounter();
                                }
                                string strBranch = branchCounter.ToString("_B0000");

                                IOperand op = new Operand();
                                op.OperandExpr = strBranch;
                                (ibtbDest as IBoxTreeBox).Outputs.RemoveOutputItem(i);
                                (ibtbDest as IBoxTreeBox).Outputs.InsertOutputItem(i, op);

                                op = new Operand();
                                op.OperandExpr = strBranch;
                                currentElements.CurrentNetwork.InsertSplitPoint(currentElements.IndexNetworkItem + i, op);

                                IBoxTreeOperand newOp = new BoxTreeOperand();
                                newOp.Operand.OperandExpr = strBranch;
                                ibtbParent.SetInputTree(i, newOp);
                            }
                            currentElements.CurrentNetwork.InsertTree(currentElements.IndexNetworkItem, ibtbToInsert);
                        }
                    }
                    else if (currentElements.WorkObject is IBoxTreeOperand 
                        && currentElements.TypeOfFocusedElement == 105553116266496
                        && ibtbFocused == null
                        && _ld.IsWiredAnd(ibtbParent, TypeHandlingMode.Operator))
                    {
                        // For an operand focus of the third checked type in a wired AND, with no
                        // focused box, the inputs before the focus move into a new AND that
                        // becomes the box's first input; with Right, the focus moves too. The box
                        // is appended to the AND when the cut consumed everything, and put at its
                        // front otherwise. For example, Right on b in AND(a,b,c) gives
                        // AND(F(AND(a,b)), c).
                        IBoxTreeBox newBox = new BoxTreeBox();
                        int nShiftBoxIndex = 0;
                        if (pos == Pos.Right)
                        {
                            nShiftBoxIndex = 1;
                        }
                        newBox.BoxType = "AND";
                        newBox.CallType = Operator.AND;
                        newBox.Instance.OperandExpr = null;

                        IBoxTree[] boxInputChildren = ibtbParent.InputItemList;

                        for (int i = 0; i < currentElements.IndexInParent + nShiftBoxIndex;
                            ++i)
                        {
                            newBox.AppendInputItem(boxInputChildren[i]);
                            ibtbParent.RemoveInputItem(0);
                        }

                        if (newBox.InputItemList.Length > 0)
                        {
                            ibtbToInsert.InsertInputItem(0, newBox);
                            if (ibtbToInsert.InputItemList.Length > 1)
                            {
                                ibtbToInsert.RemoveInputItem(1);
                            }
                        }

                        if (currentElements.IndexInParent + nShiftBoxIndex >= boxInputChildren.Length)
                        {
                            ibtbParent.AppendInputItem(ibtbToInsert);
                        }
                        else
                        {

                            ibtbParent.InsertInputItem(0, ibtbToInsert);
                        }

                        // Here the normalized tree is written back when it differs, unlike the
                        // NormalizeBoxTree calls in InsertDemux and InsertContact.
                        IBoxTree ibt = NormalizeBoxTree
                          (currentElements.CurrentNetwork.GetTree(currentElements.IndexNetworkItem)
                        );
                        if (ibt != currentElements.CurrentNetwork.GetTree(currentElements.IndexNetworkItem))
                        {
                            currentElements
                              .CurrentNetwork.SetTree(currentElements.IndexNetworkItem, ibt);
                        }
                    }
                    else
                    {
                        // By default the focused input replaces the box's first input (unless a
                        // focused box's inputs were taken over), and the box takes that input's
                        // place in the parent.
                        if (ibtbFocused == null)
                        {
                            ibtbToInsert.InsertInputItem(0, ibtbParent.InputItemList[currentElements.IndexInParent]);
                            if (ibtbToInsert.InputItemList.Length > 1)
                            {
                                ibtbToInsert.RemoveInputItem(1);
                            }
                        }
                        ibtbParent.InsertInputItem(currentElements.IndexInParent, ibtbToInsert);
                        ibtbParent.RemoveInputItem(currentElements.IndexInParent + 1);
                    }

                }
                else
                {
                    // Under an assignment, an operand focus of the third checked type that is not
                    // Right, with no focused box, puts the box in front of the right side inside
                    // an AND.
                    IBoxTree pare = currentElements.Parent as IBoxTree;
                    IBoxTreeAssign ibtaPar = pare as IBoxTreeAssign;
                    if (ibtaPar != null)
                    {

                        if (currentElements.WorkObject is IBoxTreeOperand 
                            && currentElements.TypeOfFocusedElement == 105553116266496
                            && pos != Pos.Right 
                            && ibtbFocused == null)
                        {
                            IBoxTreeBox newBox = new BoxTreeBox();
                            newBox.BoxType = "AND";
                            newBox.CallType = Operator.AND;
                            newBox.Instance.OperandExpr = null;
                            newBox.AppendInputItem(ibtbToInsert);
                            newBox.AppendInputItem(ibtaPar.RValue);
                            ibtaPar.RValue = newBox;
                        }
                        else
                        {
                            // Otherwise the right side fills the box's first input (unless inputs
                            // were taken over), and the box becomes the new right side.
                            if (ibtbFocused == null)
                            {
                                ibtbToInsert.InsertInputItem(0, ibtaPar.RValue);
                                if (ibtbToInsert.InputItemList.Length > 1)
                                {
                                    ibtbToInsert.RemoveInputItem(1);
                                }
                            }
                            ibtaPar.RValue = ibtbToInsert;
                        }
                    }
                }
            }

            ImplObj.RemoveNetwork(currentElements.IndexCurrentNetwork);
            ImplObj.AppendNetwork(currentElements.CurrentNetwork);

            // The box is recorded under the block's local id, so ConnectLostTrees and other walks
            // find its tree in _worldMap.
            MarkProcessed((ulong)ibtbToInsert.Id, ibtbToInsert);
            return ibtbToInsert.Id;

        }
        #endregion //InsertBox

        #region CreateContact
        /// <summary>
        /// Creates an unflagged BOOL operand with id -1. BuildTree uses it as the error placeholder
        /// and sets its expression to "__import_error".
        /// </summary>
        private IBoxTreeOperand CreateContact()
        {
            IBoxTreeOperand ibtbIn = new BoxTreeOperand();
            ibtbIn.Operand.Type = "BOOL";
            ibtbIn.Id = -1;
            if (ibtbIn.Operand is IOperand2)
            {
                (ibtbIn.Operand as IOperand2).Boolean = true;
            }
            return ibtbIn;
        }

        /// <summary>
        /// Same as the overload above, but it also copies the contact's negation, edge and storage
        /// flags.
        /// </summary>
        internal IBoxTreeOperand CreateContact(Contact contact)
        {
            IBoxTreeOperand ibtbIn = new BoxTreeOperand();
            ibtbIn.Operand.Type = "BOOL";
            ibtbIn.Id = -1;
            if (ibtbIn.Operand is IOperand2)
            {
                (ibtbIn.Operand as IOperand2).Boolean = true;
            }

            Common.SetFlags(ibtbIn.Flags, contact.Negated, contact.Edge, contact.Storage);
            return ibtbIn;
        }

        #endregion // CreateContact

        #region CreateBoxTreeBox
        /// <summary>
        /// Builds a box for a block. The call type comes from the block's FBD call type, or from
        /// scanning the type name when none is given. Each input gets a tree built from what feeds
        /// its pin, and each output gets a slot. The main output slot is null, and the others hold
        /// the expression connected to them.
        /// </summary>
        internal IBoxTreeBox CreateBoxTreeBox(Block block, bool isRootCall, GraphicalObjectBase gobTerminator)
        {
            UInt64 localId = block.LocalId;
            string callType = block.FBDCallType;
            string typeName = block.TypeName;
            string instance = block.InstanceName;

            IList<BoxInputVariable> inputVariables = block.InputVariables;
            IList<BoxOutputVariable> outputVariables = block.OutputVariables;

            IBoxTreeBox ibtbToInsert = new BoxTreeBox();
            ibtbToInsert.Id = (long)localId;
            IBoxTreeBox6 ibtbv6ToInsert = ibtbToInsert as IBoxTreeBox6;

            // A null terminator falls back to the builder's own. It bounds the predecessor walks
            // below and is compared with each pin's feeding element.
            if (gobTerminator == null)
                gobTerminator = _gobTerminator;

            // Each known FBD call type string maps to one operator, and any unknown string gives
            // Operator.Error.
            switch (callType)
            {
                case "program":
                    ibtbToInsert.CallType = Operator.CAL;
                    break;
                case "functionblock":
                    ibtbToInsert.CallType = Operator.CALN;
                    break;
                case "function":
                    ibtbToInsert.CallType = Operator.CALC;
                    break;
                case "action":
                    ibtbToInsert.CallType = Operator.PRINT;
                    break;
                case "method":
                    ibtbToInsert.CallType = Operator.M_CALLA;
                    break;
                case "super":
                    ibtbToInsert.CallType = Operator.SUPER;
                    break;
                // For "operator", the type name is scanned, and the operator of its first token is
                // used if that token is an operator.
                case "operator":
                    {
                        IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(typeName, false, false, false, false);
                        IToken token = null;
                        if (scanner.GetNext(out token) == TokenType.Operator)
                        {
                            ibtbToInsert.CallType = scanner.GetOperator(token);
                        }
                        else
                        {
                            ibtbToInsert.CallType = Operator.Error;
                        }
                    }
                    break;
                // An execute block becomes an EXECUTE box with an ST snippet. The snippet's text
                // is the block's ST code, and it uses the owner object's id generator.
                case "execute":
                    ibtbToInsert.CallType = Operator.Error;
                    ibtbToInsert.BoxType = "EXECUTE";
                    IBoxTreeBox8 ibtb8ToInsert = ibtbToInsert as IBoxTreeBox8;
                    if (ibtb8ToInsert != null)
                    {
                        ibtb8ToInsert.ProvidesSTSnippet = true;
                        callType = "execute";
                        ibtb8ToInsert.STSnippet = new STSnippet();
                        ibtb8ToInsert.STSnippet.Initialize();
                        ibtb8ToInsert.STSnippet.Snippet.TextDocument.SetUniqueIdGenerator(_ld.OwnerObject.UniqueIdGenerator);
                        ibtb8ToInsert.STSnippet.Snippet.TextDocument.Text = block.STCode;
                    }
                    break;
                default:
                    ibtbToInsert.CallType = Operator.Error;
                    break;
            }
            // With no call type, a type name that scans as an identifier becomes a function block
            // call when an instance name is present and a function call otherwise. An operator
            // token gives that operator.
            if (callType == null)
            {
                if (typeName != null)
                {
                    IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(typeName, false, false, false, false);
                    IToken token = null;
                    if (scanner.Match(TokenType.Identifier, false, out token) > 0)
                    {
                        // Could be a function block or a function. Determined based on instance name
                        if (instance != null)
                        {
                            ibtbToInsert.CallType = Operator.CALN;
                        }
                        else
                        {
                            ibtbToInsert.CallType = Operator.CALC;
                        }
                    }
                    else
                    {
                        if (token.Type == TokenType.Operator)
                        {
                            ibtbToInsert.CallType = scanner.GetOperator(token);
                        }
                        else
                        {
                            ibtbToInsert.CallType = Operator.Error;
                        }
                    }
                }
                else
                {
                    ibtbToInsert.CallType = Operator.Error;
                }
            }
            if (typeName != null)
            {
                ibtbToInsert.BoxType = typeName;
            }

            // The instance is cleared first, so a block without an instance name leaves none on
            // the box.
            ibtbToInsert.Instance.OperandExpr = null;
            if (instance != null && ibtbToInsert.Instance != null)
            {
                ibtbToInsert.Instance.OperandExpr = instance;
            }
            if (inputVariables != null && ibtbToInsert.InputParams != null)
            {
                // A first input named en, in any case, sets the En flag on boxes that support it.
                if (inputVariables.Count > 0 && inputVariables[0].FormalParameter.ToLowerInvariant() == "en" && ibtbToInsert is IBoxTreeBox5)
                {
                    (ibtbToInsert as IBoxTreeBox5).En = true;
                }
                // Every pin first gets its parameter name. Its tree then depends on what the pin's
                // first connection refers to: a missing object or the terminator gives a
                // terminator. Input 0 of a root call that is not fed by an InVariable gives an
                // empty box placeholder. A single InVariable gives an operand. Anything else is
                // built as a sub-network.
                for (int i = 0; i < inputVariables.Count; i++)
                {
                    string formalParameter = inputVariables[i].FormalParameter;
                    if (formalParameter == null) formalParameter = string.Empty;

                    ibtbToInsert.InputParams.AppendParam(formalParameter, string.Empty);
                    // Indexing with [0] requires each input pin to have at least one connection.
                    ulong idInput = inputVariables[i].ConnectionPointIn.ConnectionsOrExpression.GetInputConnections()[0].RefLocalId;

                    GraphicalObjectBase gobInput = _objects.Where(x => x.LocalId == idInput).FirstOrDefault();

                    if (gobInput == null)
                    {
                        IBoxTreeTerminator terminator = new BoxTreeTerminator();
                        terminator.SetInputTree(0, null);
                        ibtbToInsert.AppendInputItem(terminator);
                        continue;
                    }
                    else if (((i == 0) && isRootCall && !(gobInput is InVariable))
                        || gobInput.LocalId == gobTerminator.LocalId)
                    {
                        // When the pin is fed by the terminator itself, the walk ends at this pin,
                        // so only a terminator is placed.
                        if (gobInput.LocalId == gobTerminator.LocalId)
                        {
                            IBoxTreeTerminator terminator = new BoxTreeTerminator();
                            terminator.SetInputTree(0, null);
                            ibtbToInsert.AppendInputItem(terminator);
                        }
                        else
                        {
                            // The empty box holds input 0 of a root call; InsertBox later replaces
                            // it with the tree in front of the box.
                            IBoxTreeBox selfRef = new BoxTreeBox();
                            ibtbToInsert.AppendInputItem(selfRef);
                        }
                        continue;
                    }
                    // All connections of the pin are gathered, because several wires into one pin
                    // are built into one sub-network.
                    List<UInt64> localIdsPreceding = new List<ulong>();
                    localIdsPreceding.AddRange(inputVariables[i].ConnectionPointIn.ConnectionsOrExpression.GetInputConnections().Select(x => x.RefLocalId));

                        gobInput = _objects.Where(x => x.LocalId == idInput).FirstOrDefault();
                        // The operand carries the variable's negation, edge and storage flags. The
                        // variable is marked processed, so it is not inserted again elsewhere.
                        if (localIdsPreceding.Count == 1 && gobInput is InVariable)
                        //case 2: only one single variable for this box input pin
                        {
                            IBoxTreeOperand newContact = new BoxTreeOperand();
                            InVariable variable = gobInput as InVariable;
                            newContact.Operand.OperandExpr = variable.Expression;
                            Common.SetFlags(newContact.Flags,
                                variable.Negated, variable.Edge, variable.Storage);
                            ibtbToInsert.AppendInputItem(newContact);
                            MarkProcessed(gobInput.LocalId, newContact);
                        }
                        else if (localIdsPreceding.Count >= 1)
                        //case 3: the input pin is connected to another box (or OR box)
                        {
                            // Each connection gives two predecessor sets. One follows nested box
                            // inputs and becomes the sub-builder's object list; its elements are
                            // marked processed here. The other does not follow box inputs and is
                            // used to find the start element. AddAssignments adds coils, jumps and
                            // returns hanging off either set.
                            List<GraphicalObjectBase> boxSubTreeGobListOfPredecessors = new List<GraphicalObjectBase>();
                            List<GraphicalObjectBase> boxSubTreeGobListOfTreeOnly = new List<GraphicalObjectBase>();

                            foreach (ulong localIdInput in localIdsPreceding)
                            {
                                var gobToFollow = _objects.Where(x => x.LocalId == localIdInput).FirstOrDefault();

                                boxSubTreeGobListOfPredecessors.Add(gobToFollow);
                                boxSubTreeGobListOfTreeOnly.Add(gobToFollow);

                                GetPredecessors(gobToFollow, boxSubTreeGobListOfPredecessors, true, false, gobTerminator);
                                GetPredecessors(gobToFollow, boxSubTreeGobListOfTreeOnly, false, false, gobTerminator);

                                AddAssignments(boxSubTreeGobListOfPredecessors);
                                AddAssignments(boxSubTreeGobListOfTreeOnly);
                            } //END foreach local id

                            // An element with local id 0, if present, is moved to the end of the
                            // list.
                            GraphicalObjectBase gobTerminatorG = boxSubTreeGobListOfPredecessors.Where(x => x.LocalId == 0UL)
                                                        .FirstOrDefault();
                            if (gobTerminatorG != null)
                            {
                                boxSubTreeGobListOfPredecessors.RemoveAll(x => x.LocalId == 0UL);
                                boxSubTreeGobListOfPredecessors.Add(gobTerminatorG);
                            }

                            // Each sub-tree element is marked processed and registered as a
                            // sub-tree element, so this builder's successor and predecessor walks
                            // skip it when asked to ignore sub-tree elements.
                            foreach (GraphicalObjectBase gobCut in boxSubTreeGobListOfPredecessors)
                            {
                                MarkProcessed(gobCut.LocalId, null);
                                MarkGobAsSubTreeElement(gobCut.LocalId);
                            }
                            NWLImplementationObject localImplObj = new NWLImplementationObject();
                            // The dummy contact takes the pin's connection point as input, so it
                            // appears as the successor of the elements feeding the pin. Insert
                            // only marks it processed, and CreateSubTree stops when it meets it.
                            GraphicalObjectBase gobDummy = CreateDummyGob(inputVariables[i]);
                            boxSubTreeGobListOfPredecessors.Add(gobDummy);
                            // The start is the first tree element that is an InVariable, a left
                            // power rail, has no inputs, or is fed by the terminator. Failing
                            // that, the first element is used.
                            GraphicalObjectBase gobStart = GetStartingGob(boxSubTreeGobListOfTreeOnly, gobTerminator);
                            if (gobStart == null)
                            {
                                gobStart = boxSubTreeGobListOfTreeOnly.FirstOrDefault();
                            }
                            // The sub-builder shares _ld, so its terminals still reach the
                            // NetworkSorter. It has its own processed set, so the elements just
                            // marked processed here are still inserted there.
                            Builder builder = new Builder(
                                (INWLImplementationObject)localImplObj,
                                _ld,
                                boxSubTreeGobListOfPredecessors,
                                _reporter,
                                gobStart);
                            // CreateNetwork inserts the start element first and walks from it. The
                            // built input is the first tree of the sub-builder's first network.
                            builder.CreateNetwork(Common.SubTreeTempNetworkId, gobStart, true);

                            IBoxTree subTreeBuilt = builder.ImplObj.GetNetwork(0).GetTree(0);
                            ibtbToInsert.AppendInputItem(subTreeBuilt);
                        }
                    } //END foreach BoxInputVariable

                // Per-pin negation, edge and storage flags are set only on boxes that support
                // input flags.
                if (ibtbv6ToInsert != null)
                {
                    for (int i = 0; i < inputVariables.Count; i++)
                    {
                        IFlags2 flags = new Flags();
                        Common.SetFlags(flags, inputVariables[i].Negated,
                            inputVariables[i].Edge, inputVariables[i].Storage);
                        ibtbv6ToInsert.SetInputFlag(i, flags);
                    }
                }
            }

            // The main output index decides which output slot stays null and which output's flags
            // go on the box itself.
            int? nMainOutputIndex = GetBlockMainOutputIndex(block);
            if (outputVariables != null && ibtbToInsert.OutputParams != null)
            {
                if (outputVariables.Count > 0 && outputVariables[0].FormalParameter.ToLowerInvariant() == "eno" && ibtbToInsert is IBoxTreeBox5)
                {
                    (ibtbToInsert as IBoxTreeBox5).Eno = true;
                }

                for (int i = 0; i < outputVariables.Count; i++)
                {
                    BoxOutputVariable bov = outputVariables[i];
                    string formalParameter = bov.FormalParameter;

                    // Output names are registered for each output, except for a terminal block
                    // with exactly one output, which gets none. InsertBox later removes the
                    // outputs of such a box and sets bIsAssign.
                    if (!(block.IsTerminal(_ld)) || (block.IsTerminal(_ld) && outputVariables.Count > 1))
                    {
                        ibtbToInsert.OutputParams.AppendParam(formalParameter, string.Empty);
                    }
                    // The main output slot holds null, and its flags are put on the box. Every
                    // other output holds an operand with its connected expression and its own
                    // flags.
                    if (nMainOutputIndex != null && nMainOutputIndex == i)
                    {
                        Common.SetFlags(ibtbToInsert.Flags,
                            bov.Negated, bov.Edge, bov.Storage);
                        ibtbToInsert.Outputs.AppendOutputItem(null);
                    }
                    else
                    {
                        IOperand paramContact = new Operand();
                        paramContact.OperandExpr = bov.ConnectionPointOut.Expression;
                        Common.SetFlags(paramContact.Flags,
                        bov.Negated, bov.Edge, bov.Storage);
                        ibtbToInsert.Outputs.AppendOutputItem(paramContact);
                    }
                }
            }
            return ibtbToInsert;
        }
        #endregion // CreateBoxTreeBox

        /// <summary>
        /// Gets the index of the output of the given block that is used as main output.
        /// </summary>
        /// <param name="block">The block to check.</param>
        /// <returns>The index of the main output or null if the block has no outputs.</returns>
        private int? GetBlockMainOutputIndex(Block block)
        {
            // Chooses the main output as follows. A first output named ENO gives 0. Otherwise the
            // output whose parameter name matches the first successor's first connection is used.
            // Otherwise, for a terminal block, the first output with no expression is used.
            // Otherwise 0. For example, outputs (Q, ET) with the successor wired to ET give 1.
            IList<BoxOutputVariable> outputVariables = block.OutputVariables;
            if (outputVariables == null || outputVariables.Count == 0)
            {
                return null;
            }

            if (outputVariables.Count > 0 && outputVariables[0].FormalParameter.ToLowerInvariant() == "eno")
            {
                return 0;
            }

            // With no successor this stays null and matches no output, because missing parameter
            // names are compared as empty strings.
            string successorFormalParameter = null;
            List<GraphicalObjectBase> successors = GetSuccessors(block, false, false);
            if (successors != null && successors.Count > 0)
            {
                successorFormalParameter = successors[0].GetInputConnections().FirstOrDefault().FormalParameter;
            }

            for (int i = 0; i < outputVariables.Count; i++)
            {
                if ((outputVariables[i].FormalParameter ?? string.Empty) == successorFormalParameter)
                {
                    return i;
                }
            }

            if (block.IsTerminal(_ld) && outputVariables.Count > 0)
            {
                for (int i = 0; i < outputVariables.Count; i++)
                {
                    if (outputVariables[i].ConnectionPointOut.Expression == null)
                    {
                        return i;
                    }
                }
            }

            return 0;
        }

        /// <summary>
        /// Creates a parallel element for the given parallel branch and puts it into the network with the given id.
        /// </summary>
        /// <param name="gobParallel">The parallel branch element.</param>
        /// <param name="networkId">The id of the network.</param>
        /// <returns>The created parallel element or null if no stub exists for the element.</returns>
        private IBoxTreeParallel InsertParallelBranch(GraphicalObjectBase gobParallel, ulong networkId)
        {
            // Places the parallel as network item 0, with the former item 0 as its main tree
            // (input index -1), or appends it to an empty network. It then builds one normalized
            // tree per connection of each branch. It returns null, with no change, when no stub
            // was collected for the element.
            IBoxTreeParallel boxTreeParallel = null;
            ParallelBranchStub parallelBranchStub = null;
            if (ParallelBranchStubs.TryGetValue(gobParallel, out parallelBranchStub))
            {
                boxTreeParallel = new BoxTreeParallel();
                boxTreeParallel.Id = (long)parallelBranchStub.Id;
                boxTreeParallel.Mode = parallelBranchStub.Mode;
                ConnectionPointIn input = parallelBranchStub.Input;
                GraphicalObjectBase start = null;

                // First requires at least one input connection on the stub, and Single throws
                // unless exactly one object has the referenced id.
                Connection connection = input.GetInputConnections().First();
                ulong idInput = connection.RefLocalId;
                start = _objects.Where(x => x.LocalId == idInput).Single();

                INetwork network = GetNetwork(networkId);
                // Network item 0 is the one wrapped, wherever the branch sits in the rung.
                IBoxTree mainTree = network.GetTree(0);
                if (mainTree != null)
                {
                    network.SetTree(0, boxTreeParallel);
                    boxTreeParallel.SetInputTree(-1, mainTree);
                }
                else
                {
                    network.AppendTree(boxTreeParallel);
                }

                foreach (ConnectionPointIn branch in parallelBranchStub.Trees)
                {
                    foreach (Connection con in branch.GetInputConnections())
                    {
                        ulong id = con.RefLocalId;
                        GraphicalObjectBase g = _objects.Where(x => x.LocalId == id).FirstOrDefault();
                        // Each branch is walked back from its element and stops at start, so the
                        // shared part before the branch appears only in the main tree.
                        IBoxTree branchTree = BuildTree(g, start);
                        branchTree = NormalizeBoxTree(branchTree);
                        boxTreeParallel.Append(branchTree);
                    }
                }
            }
            return boxTreeParallel;
        }

        /// <summary>
        /// Adds the coils, returns and jumps following the elements of the given list to the list.
        /// </summary>
        /// <param name="gobList">The list to extend.</param>
        private void AddAssignments(List<GraphicalObjectBase> gobList)
        {
            // Only direct successors of the listed elements are checked, and duplicates are
            // skipped. The found terminals are added after the loop, so the list is not changed
            // while it is being enumerated.
            List<GraphicalObjectBase> assignments = new List<GraphicalObjectBase>();
            foreach (GraphicalObjectBase gob in gobList)
            {
                foreach (GraphicalObjectBase successor in GetSuccessors(gob, false, false))
                {
                    if (successor is Coil || successor is Return || successor is Jump)
                    {
                        if (!gobList.Contains(successor) && !assignments.Contains(successor))
                        {
                            assignments.Add(successor);
                        }
                    }
                }
            }
            gobList.AddRange(assignments);
        }

        /// <summary>
        /// Creates a dummy contact connected like the given box input.
        /// </summary>
        /// <param name="boxInputVariable">The box input to use.</param>
        private Contact CreateDummyGob(BoxInputVariable boxInputVariable)
        {
            // The dummy has id Common.DummyContact, variable "__dummy", no position, and takes the
            // box input's connection point as its own input.
            return new Contact((Position)null, (AddData)null, (string)null, Common.DummyContact, decimal.Zero, decimal.Zero, (string)null,
                boxInputVariable.ConnectionPointIn, false, "__dummy", EdgeModifier.None, StorageModifier.None);
        }

        #region GetNetwork
        public INetwork GetNetwork(UInt64 localId)
        {
            // Returns null if no network has this id.
            return _implObj.NetworkList.ToList().FirstOrDefault(network => network.Id == (Int64)localId);
        }
        #endregion

        #region MoveNetworkToIndex
        public void MoveNetworkToIndex(int networkIndex, ulong networkId)
        {
            // The network is removed by id and the same object is inserted at networkIndex, which
            // counts positions after the removal. In [A,B,C,D], moving A to index 2 gives
            // [B,C,A,D]. An unknown id leaves the list unchanged.
            INetwork selectedNet = GetNetwork(networkId);

            if (selectedNet != null)
            {
                DeleteNetwork(networkId);
                _implObj.InsertNetwork(networkIndex, selectedNet);
            }
        }
        #endregion

        #region DeleteNetwork
        /// <summary>
        /// Removes the network with the given local id form the <see cref="_implObj"/>.
        /// </summary>
        /// <param name="localId">
        /// The local id of the network that should be removed.
        /// </param>
        /// <returns>
        /// True if the network was found and removed, false otherwise.
        /// </returns>
        public bool DeleteNetwork(UInt64 localId)
        {
            // Only the first network with a matching id is removed.
            List<INetwork> arrayOfNetworks = _implObj.NetworkList.ToList();
            int i = 0;
            foreach (INetwork net in arrayOfNetworks)
            {
                if (net.Id == (long)localId)
                {
                    _implObj.RemoveNetwork(i);
                    return true;
                }
                i++;
            }
            return false;
        }
        #endregion

        #region InsertIntermediate
        /// <summary>
        /// Adds the assignment for an element collected in _intermediates at the point where its
        /// input elements sit in the given network. It reuses the assignment of an already inserted
        /// terminal with the same inputs, or cuts, taps or wraps the surrounding box.
        /// </summary>
        internal void InsertIntermediate(GraphicalObjectBase gob, List<ulong> inputElements, ulong selectedNetworkId)
        {
            INWLElementExplorer explorer = new ElementExplorer();

            // ImplObj is cast to INWLImplementationObject2 for the search, and nothing happens
            // unless the id resolves to a network.
            if (explorer != null && explorer.Find((long)selectedNetworkId, (INWLImplementationObject2)ImplObj) && explorer.Element is INetwork)
            {
                INetwork innw = explorer.Element as INetwork;

                IBoxTree selectedParent = null;
                IBoxTree selectedParentParent = null;
                int selectedIndex = -1;
                int selectedParParInd = -1;
                // With one input, that input's parent and position are the anchor.
                if (inputElements.Count == 1)
                {
                    if (explorer.Find((long)inputElements[0], innw))
                    {
                        selectedParent = explorer.Parent as IBoxTree;
                        selectedParentParent = explorer.ParentParent as IBoxTree;
                        selectedIndex = explorer.IndexInParent;
                        selectedParParInd = explorer.IndexInParentParent;
                    }
                }
                else if (inputElements.Count > 1)
                {
                    // With several inputs, each one found is located, and the anchor is the
                    // position of the first found input's parent, one level higher.
                    IBoxTree[] parents = new IBoxTree[inputElements.Count];
                    IBoxTree[] parParnts = new IBoxTree[inputElements.Count];
                    int[] indices = new int[inputElements.Count];
                    int[] parParInd = new int[inputElements.Count];
                    int count = 0;
                    foreach (ulong selectedGobLocalId in inputElements)
                    {
                        if (explorer.Find((long)selectedGobLocalId, innw))
                        {
                            parents[count] = explorer.Parent as IBoxTree;
                            parParnts[count] = explorer.ParentParent as IBoxTree;
                            indices[count] = explorer.IndexInParent;
                            parParInd[count] = explorer.IndexInParentParent;
                            count++;
                        }
                    }
                    if (parents[0] != null && explorer.Find(parents[0], innw))
                    {
                        selectedParent = explorer.Parent as IBoxTree;
                        selectedParentParent = explorer.ParentParent as IBoxTree;
                        selectedIndex = explorer.IndexInParent;
                        selectedParParInd = explorer.IndexInParentParent;
                    }
                }

                // Without an anchor the element is not inserted and stays unprocessed.
                if (selectedParent == null) { return; }

                IBoxTreeAssign ibtaAssignment = null;

                // If a coil, jump or return with the same inputs is already inserted, its stored
                // assignment is reused; failing that, an anchor that is an assignment is reused.
                // The new output is then only added to it.
                GraphicalObjectBase gobToUse = GetAlreadyInsertedAssign(gob);
                if (gobToUse != null)
                {
                    // Is there an assignment we can use?
                    _intermediatesToAssignment.TryGetValue(gobToUse, out ibtaAssignment);
                    if (ibtaAssignment == null)
                    {
                        // Is the current tree part an assignment we can use?
                        ibtaAssignment = selectedParent as IBoxTreeAssign;
                    }
                }

                // A new assignment is created when nothing can be reused.
                if (ibtaAssignment == null)
                {
                    ibtaAssignment = new BoxTreeAssign();
                }


                IOperand ibtaAssignee = new Operand();
                IFlags flags = ibtaAssignee.Flags;
                IFlags2 flags2 = flags as IFlags2;
                // The output operand depends on the kind. A coil gives its variable with negation
                // and storage as BOOL. An output variable gives its expression untyped, with its
                // own flags. A jump gives its label with the jump flag. A return sets only the
                // return flag.
                if (gob is Coil)
                {
                    Coil coil = gob as Coil;
                    Common.SetFlags(flags2, coil.Negated, 
                        EdgeModifier.None, coil.Storage);

                    ibtaAssignee.Type = "BOOL";
                    (ibtaAssignee as IOperand2).Boolean = true;
                    ibtaAssignee.OperandExpr = coil.Variable;

                }
                else if (gob is OutVariable)
                {
                    OutVariable outv = gob as OutVariable;
                    Common.SetFlags(flags2, outv.Negated,
                        outv.Edge, outv.Storage);

                    ibtaAssignee.Type = string.Empty;
                    (ibtaAssignee as IOperand2).Boolean = false;
                    ibtaAssignee.OperandExpr = outv.Expression;
                }
                else if (gob is Jump)
                {
                    flags2.Jump = gob is Jump;
                    ibtaAssignee.OperandExpr = (gob as Jump).Label;
                    ibtaAssignee.Type = "BOOL";
                }
                else if (gob is Return)
                {
                    flags2.Return = gob is Return;
                    ibtaAssignee.Type = "BOOL";
                }
                ibtaAssignment.Outputs.AppendOutputItem(ibtaAssignee);
                // The tree is changed only when no assignment was reused.
                if (gobToUse == null)
                {
                    if (selectedParent is IBoxTreeBox)
                    {
                        IBoxTreeBox ibtbParent = selectedParent as IBoxTreeBox;
                        if (ibtbParent.BoxType == "AND")
                        {
                            // If the input is not last in an AND, the AND is cut after it. The
                            // assignment receives the left part and becomes the first input of the
                            // right part, which replaces the AND. For example, b in AND(a,b,c)
                            // gives AND((AND(a,b) assigned), c).
                            if (selectedIndex < ibtbParent.InputItemList.Length - 1)
                            { // This is in fact a cut
                                IBoxTreeBox btLeft;
                                IBoxTreeBox btRight;
                                this.CutBox(ibtbParent, selectedIndex + 1, out btLeft, out btRight);
                                ibtaAssignment.RValue = btLeft;
                                btRight.InsertInputItem(0, ibtaAssignment);
                                if (selectedParentParent != null)
                                {
                                    selectedParentParent.SetInputTree(selectedParParInd, btRight);
                                }
                                else
                                {
                                    explorer.Network.SetTree(explorer.NetworkItemIndex, btRight);
                                }
                            }
                            else if (selectedIndex == ibtbParent.InputItemList.Length - 1)
                            { // This is also called tapping
                                // If the input is last in the AND, the whole AND is assigned, and
                                // the assignment takes its place.
                                if (selectedParentParent != null)
                                {
                                    selectedParentParent.SetInputTree(selectedParParInd, ibtaAssignment);
                                }
                                else
                                {
                                    explorer.Network.SetTree(explorer.NetworkItemIndex, ibtaAssignment);
                                }
                                ibtaAssignment.RValue = ibtbParent;
                            }
                        }
                        else if (ibtbParent.BoxType == "OR")
                        { // Commute
                            // Under an OR, only the focused input is assigned in place, and the OR
                            // keeps its other inputs.
                            ibtaAssignment.RValue = ibtbParent.InputItemList[selectedIndex];
                            ibtbParent.SetInputTree(selectedIndex, ibtaAssignment);
                        }
                    }
                    else if (selectedParent is IBoxTreeDemux)
                    {
                        // Under a demux, a new demux with the same VarId feeds the assignment,
                        // which is appended as a separate network item.
                        IBoxTreeDemux ibtdParent = selectedParent as IBoxTreeDemux;
                        IBoxTreeDemux ibtdToUse = new BoxTreeDemux();
                        ibtdToUse.Id = (long)_ld.UniqueIdGenerator.GetNextLocalId();
                        ibtdToUse.VarId = ibtdParent.VarId;
                        ibtdToUse.SetInputTree(0, null);
                        ibtaAssignment.RValue = ibtdToUse;
                        innw.AppendTree(ibtaAssignment);
                    }
                }
                MarkProcessed(gob.LocalId, ibtaAssignment);
                // The assignment is stored, so a later intermediate with the same inputs adds its
                // output to it.
                _intermediatesToAssignment[gob] = ibtaAssignment;
            }
        }



        /// <summary>
        /// Splits a box's inputs into two new boxes with the same type and call. Inputs before
        /// nIndex go left and the rest go right, with input flags carried over when the boxes
        /// support them. For example, nIndex 2 on AND(a,b,c) gives AND(a,b) and AND(c).
        /// </summary>
        private void CutBox(IBoxTreeBox ibtb, int nIndex, out IBoxTreeBox ibtbLeft, out IBoxTreeBox ibtbRight)
        {
            IBoxTree[] tree = ibtb.InputItemList;
            ibtbLeft = new BoxTreeBox();
            ibtbLeft.BoxType = ibtb.BoxType;
            ibtbLeft.CallType = ibtb.CallType;
            ibtbLeft.Instance.OperandExpr = null;
            ibtbRight = new BoxTreeBox();
            ibtbRight.BoxType = ibtb.BoxType;
            ibtbRight.CallType = ibtb.CallType;
            ibtbRight.Instance.OperandExpr = null;

            IBoxTreeBox6 ibtb6Left = ibtbLeft as IBoxTreeBox6;
            IBoxTreeBox6 ibtb6Right = ibtbRight as IBoxTreeBox6;
            IBoxTreeBox6 ibtb6 = ibtb as IBoxTreeBox6;
            int nIndexRight = 0;

            for (int i = 0; i < tree.Length; ++i)
            {
                if (i < nIndex)
                {
                    ibtbLeft.AppendInputItem(tree[i]);
                    if (ibtb6Left != null && ibtb6 != null)
                    {
                        ibtb6Left.SetInputFlag(i, ibtb6.InputFlags[i]);
                    }
                }
                else
                {
                    ibtbRight.AppendInputItem(tree[i]);
                    if (ibtb6Right != null && ibtb6Right != null)
                    {
                        ibtb6Right.SetInputFlag(nIndexRight++, ibtb6.InputFlags[i]);
                    }
                }
            }
        }


        /// <summary>
        /// Connects all intermediate elements collected in <see cref="_intermediates"/>.
        /// </summary>
        /// <param name="selectedNetworkId">
        /// Id of the reference network.
        /// </param>
        internal void ConnectIntermediates(ulong selectedNetworkId)
        {
            // Each collected intermediate is anchored at the elements its input connections refer
            // to.
            foreach (GraphicalObjectBase intermediateElement in _intermediates)
            {
                //add connectors of type list
                List<ulong> inputElements = intermediateElement.GetInputConnections().Select(x => x.RefLocalId).ToList();

                InsertIntermediate(intermediateElement, inputElements, selectedNetworkId);
            }
            // The list is cleared, so each CreateNetwork call handles only the intermediates found
            // during its own walk.
            _intermediates.Clear();
        }
        #endregion // InsertIntermediate

   }
    #endregion
}
