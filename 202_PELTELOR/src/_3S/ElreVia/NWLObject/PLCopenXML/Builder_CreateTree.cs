using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.PLCopenXML;
using ELREVIA.PLCopenXMLCommon;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.NWLObject.PLCopenXML
{
    #region CreateTree


    internal partial class Builder
    {

        /// <summary>
        /// Runs along the line beginning with the given starting <see cref="GraphicalObjectBase"/>
        /// within the current created network and inserts the successors into it.
        /// </summary>
        /// <param name="selectedNetworkId">
        /// The network id in which the tree should be created.
        /// </param>
        /// <param name="selectedGob">
        /// The gob at which the tree should be put.
        /// </param>
        /// <param name="gobStack">
        ///  A stack of <see cref="GraphicalObjectBase"/> to accommodate handling of tree splitting.
        ///  Elements with more than one successor are pushed onto this stack and handled later by CreateSubTree.
        ///</param>
        /// <remarks>
        /// <para>
        ///  The method will treat all given elements as valid nwl elements.
        /// </para>
        /// </remarks>
        private void RunOneLine(UInt64 selectedNetworkId, GraphicalObjectBase selectedGob, Stack<GraphicalObjectBase> gobStack)

        {
            while (true)
            {
                //Find next element of the line,i.e. find the next element to use as well as the follower of this element. 
                List<GraphicalObjectBase> successors = GetSuccessors(selectedGob, true, true);
                // Processed successors are dropped, so a line never passes back through an
                // element.
                successors = GetUnProcessedElements(successors);

                if (successors == null || successors.Count == 0)
                {
                    break;
                }

                // If there is more than one successor, the element is pushed onto the stack.
                if (successors.Count > 1)
                {
                    // An element with several successors is kept to be finished by CreateSubTree;
                    // only the first successor is followed here.
                    gobStack.Push(selectedGob);
                }

                // Insert the element into the network.
                // Select the first successor for now into the BTree, as we want to try
                // to run through the network first.
                GraphicalObjectBase successorTemp = successors.First();

                // The successor goes inside, next to its predecessor, which chains it into the
                // current tree.
                InsertGOB(successorTemp, selectedNetworkId, new List<GraphicalObjectBase> { selectedGob }, false, Pos.Inside);

                selectedGob = successorTemp;
            }
        }

/// <summary>
        /// Takes the stack of gob elements in which objects have been pushed, if RunOneline is unable to accommodate them. 
        /// </summary>
        /// <param name="networkLocalId">
        /// The network id in which the operation takes place.
        /// </param>
        /// <param name="gobStack">
        /// The stack of gob elements this method should handle.
        /// </param>
        private void CreateSubTree(ulong networkLocalId, Stack<GraphicalObjectBase> gobStack)
        {
            while (gobStack.Count > 0)
            {
                // Branch elements are inserted in parallel mode unless a branch case turns it back
                // off.
                _currentSubTreeIsParallel = true;

                GraphicalObjectBase gob = gobStack.Pop();

                foreach (GraphicalObjectBase successor in GetUnProcessedElements(GetSuccessors(gob, false, true)))
                {
                    // Reaching the dummy contact ends the whole expansion, including the elements
                    // still on the stack.
                    if (successor.LocalId == Common.DummyContact)
                    {
                        return;
                    }

                    long branchId = -1;
                    GraphicalObjectBase tempGobEnd =
                        GetSharedNode(successor, out branchId);

                    Membership member = GetMembership(successor, tempGobEnd, branchId);


                    // A terminal that is not the start of a branch hangs below the split point as
                    // an extra assignment.
                    if ((successor is Coil || successor is Jump  || successor is Return)
                        && member != Membership.PartOfBranch)
                    {
                        //insert successor as "== x"
                        List<GraphicalObjectBase> tempList = new List<GraphicalObjectBase>();
                        tempList.Add(gob);
                        InsertGOB(successor, networkLocalId, tempList, false, Pos.Down);
                        continue;
                    }

                    switch (member)
                    {
                        // The next element is the beginning of a branch.
                        case Membership.PartOfBranch:
                            _currentSubTreeIsParallel = false;

                            List<GraphicalObjectBase> tempList = new List<GraphicalObjectBase>();
                            tempList.Add(gob);
                            ulong innerNetworkIdDemux = 0UL;

                            bool isReplaced = false;

                            // A demux that already has this element as input is reused. The demux
                            // with the highest id for its variable is the one linked below, so no
                            // second split point is made.
                            if (alreadyCreatedDemuxList != null)
                            {
                                foreach (IBoxTreeDemux treeDemux in alreadyCreatedDemuxList)
                                {
                                    if (treeDemux.Input != null && treeDemux.Input.Id == (long)gob.LocalId)
                                    {
                                        IBoxTreeDemux demuxMax = alreadyCreatedDemuxList.Where(x => x.VarId == treeDemux.VarId).OrderByDescending(y => y.Id).FirstOrDefault();
                                        isReplaced = true;
                                        innerNetworkIdDemux = (ulong)demuxMax.Id;
                                    }
                                }

                            }

                            List<ulong> nwDemuxRefIds = ConvertFromGobToLocalIdList(tempList);

                            IBoxTreeDemux selectedTreeDemux;
                            if (!isReplaced)
                            {
                                InsertDemux(networkLocalId,
                                nwDemuxRefIds,
                                out selectedTreeDemux, Pos.Right, _ld.UniqueIdGenerator);
                            }
                            else
                            {
                                InsertDemux(networkLocalId,
                                new List<ulong>() { innerNetworkIdDemux},
                                out selectedTreeDemux, Pos.Down, _ld.UniqueIdGenerator);
                            }

                            Insert(successor, networkLocalId, false, Pos.Right, new List<ulong>() { (ulong)selectedTreeDemux.Id });

                            // A nested split found while walking this branch is expanded here,
                            // before the outer stack goes on.
                            int intemGobCount = gobStack.Count;
                            RunOneLine(networkLocalId, successor, gobStack);
                            if (intemGobCount < gobStack.Count)
                            {
                                //there are still gobs in the gob object stack.
                                CreateSubTree(networkLocalId, gobStack);
                            }
                            break;

                       

                        // There are more then one input/output to the given element.
                        case Membership.PartOfOr:
                        case Membership.PartOfDirectAssignment:
                            {
                                // The OR range is the set of elements reachable forward from gob
                                // and backward from the shared node, which means the nodes between
                                // the two.
                                List<GraphicalObjectBase> orTree1 = GetSelectionBetween2Nodes(gob, tempGobEnd);
                                List<GraphicalObjectBase> orTree2 = GetSelectionBetween2NodesReverse(tempGobEnd, gob);
                                List<GraphicalObjectBase> orTreeToUse = orTree1.Intersect(orTree2).ToList();

                                InsertGOB(successor, networkLocalId, orTreeToUse, true, Pos.Down);
                                RunOneLine(networkLocalId, successor, gobStack);
                            }
                            break;
                    }
                }
            }

        }

        /// <summary>
        /// Converts the given list of objects into the list of their local ids.
        /// </summary>
        /// <param name="graphicalObjectBaseList">The objects to convert.</param>
        /// <returns>The local ids, or an empty list if the given list is null.</returns>
        public List<ulong> ConvertFromGobToLocalIdList(List<GraphicalObjectBase> graphicalObjectBaseList)
        {
            List<ulong> localIds = new List<ulong>();
            // With null the result is an empty list, never null.
            if (graphicalObjectBaseList != null)
            {
                localIds = graphicalObjectBaseList.Select(gob => gob.LocalId).ToList();
            }
            return localIds;
        }

        /// <summary>
        /// Determines how the next element relates to the already inserted part of the network.
        /// </summary>
        /// <param name="gobNext">The next element to insert.</param>
        /// <param name="gobEnd">The shared node of the next element, may be null.</param>
        /// <param name="branchId">The branch id at the right power rail, or -1.</param>
        private Membership GetMembership(GraphicalObjectBase gobNext, GraphicalObjectBase gobEnd, long branchId)
        {
            List<GraphicalObjectBase> elementsEndingInRightPowerRail = GetElementsAllreadyAddedEndingInRightPowerRail();

            // A shared node other than the right rail means the successor joins an already built
            // path, so it is an OR.
            if (gobEnd != null && !(gobEnd is RightPowerRail))
            {
                return Membership.PartOfOr;
            }

            // With no shared node and input from something other than the left rail, a terminal
            // either copies an assignment with the same inputs or shares some of them. Anything
            // else starts a branch.
            if (gobEnd == null
                && gobNext.GetInputConnections().Any()
                && gobNext.GetInputConnections().FirstOrDefault().RefLocalId != Common.ReservedIdLeftPowerRail)
            {
                if (gobNext is Coil || gobNext is Jump || gobNext is Return)
                {
                    if (IsSimilarTerminalAlreadyAdded(gobNext))
                    {
                        return Membership.PartOfDirectAssignment;
                    }
                    if (IsTerminalWithAtLeastOneSimilarConnectionAlreadyAdded(gobNext))
                    {
                        // PartOfCommonOr is not handled in CreateSubTree, so such successors are
                        // skipped there.
                        return Membership.PartOfCommonOr;
                    }
                }
                return Membership.PartOfBranch;
            }

            if (gobEnd is RightPowerRail)
            {
                GraphicalObjectBase rightPowerRail = gobEnd;
                foreach (GraphicalObjectBase gobEndingAndAdded in elementsEndingInRightPowerRail)
                {
                    // FirstOrDefault is used with .BranchId, which assumes each element found has
                    // a connection on the right rail.
                    // GetElementsAllreadyAddedEndingInRightPowerRail only returns such elements.
                    long endingBranchId = (long)rightPowerRail.GetInputConnections().ToList()
                        .Where(x => x.RefLocalId == gobEndingAndAdded.LocalId)
                        .FirstOrDefault().BranchId;

                    // Sharing a rail branch id with an inserted element means both end on the same
                    // rung output, so it is an OR.
                    if (branchId == endingBranchId)
                    {
                        return Membership.PartOfOr;
                    }
                }
            }

            if (gobNext.GetInputConnections().Any()
                && gobNext.GetInputConnections().FirstOrDefault().RefLocalId != Common.ReservedIdLeftPowerRail)
            {
                return Membership.PartOfBranch;
            }

            // Only a successor fed straight by the left rail, with no shared node, starts a new
            // network.
            return Membership.PartOfNewNetwork;
        }
}
    #endregion
}
