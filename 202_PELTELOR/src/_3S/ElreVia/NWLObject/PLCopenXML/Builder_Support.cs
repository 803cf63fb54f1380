/*
 * Graph queries over the imported LD objects that the insert and walking methods rely on. They
 * look up successors and predecessors by reference id, filter by _processedElements, find shared
 * nodes and terminals with matching inputs, and collect the elements that feed box inputs.
 * Successor lookups go through GetInputConnections and its redirected parallel-branch connections,
 * and they divert intermediate terminals into _intermediates. Predecessor lookups read each
 * element's own connections. PrepareSubTreeGobs fills _boxSubTreeGobList, and CreateBoxTreeBox
 * fills _boxSubTreeGobIdList; walks can skip the elements in either list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.PLCopenXML;
using ELREVIA.PLCopenXMLCommon;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.NWLObject.PLCopenXML
{
    internal partial class Builder
    {
        /// <summary>
        /// Returns the first element that is an InVariable, a left power rail, has no inputs, or is
        /// fed by gobTerminator, and null if none qualifies. gobTerminator must not be null once an
        /// element with inputs is checked.
        /// </summary>
        private GraphicalObjectBase GetStartingGob(List<GraphicalObjectBase> boxSubTreeGobListOfTreeOnly, GraphicalObjectBase gobTerminator)
        {
            foreach (GraphicalObjectBase gobInBox in boxSubTreeGobListOfTreeOnly)
            {
                if (gobInBox is InVariable == false
                    && (gobInBox is LeftPowerRail) == false
                    && gobInBox.GetInputConnections().Count() != 0)
                {
                    if (!gobInBox.GetInputConnections().Where(x => x.RefLocalId == gobTerminator.LocalId).Any())
                    {
                        continue;
                    }
                }
                return gobInBox;
            }
            return null;
        }

        /// <summary>
        /// Adds to _boxSubTreeGobList each element feeding the non-main inputs of the outermost
        /// blocks, following nested box inputs, and removes the left power rail. Successor and
        /// predecessor walks can then skip them, and IsValidStartingGob tells elements outside that
        /// list.
        /// </summary>
        public void PrepareSubTreeGobs()
        {
            List<GraphicalObjectBase> boxList = _objects.Where(x => x is Block).ToList();
            foreach (GraphicalObjectBase gobBox in CalculateSuperBlocks(boxList))
            {
                List<GraphicalObjectBase> gobObjsInBox = new List<GraphicalObjectBase>();
                GetPredecessors(gobBox, gobObjsInBox, true, true, null);

                foreach (GraphicalObjectBase gob in gobObjsInBox)
                {
                    if (!_boxSubTreeGobList.Contains(gob))
                        _boxSubTreeGobList.Add(gob);
                }

                GraphicalObjectBase leftPowerRail =
                    _boxSubTreeGobList.Where(x => x is LeftPowerRail).FirstOrDefault();
                if (leftPowerRail != null)
                {
                    _boxSubTreeGobList.Remove(leftPowerRail);
                }
            }
        }
        /// <summary>
        /// Picks the outermost blocks and empties the list passed in. Each round starts at the
        /// first block and moves to any block whose predecessors include the current candidate. It
        /// keeps the final candidate if it has inputs, then removes it and all blocks among its
        /// predecessors. For example, A feeding B feeding C keeps C and removes A, B and C in one
        /// round.
        /// </summary>
        private List<GraphicalObjectBase> CalculateSuperBlocks(List<GraphicalObjectBase> gobBlockList)
        {
            List<GraphicalObjectBase> realBoxes = new List<GraphicalObjectBase>();

            if (gobBlockList == null || gobBlockList.Count == 0)
                return realBoxes;

            int nCountIn;
            int nCountOut;
            do
            {
                nCountIn = gobBlockList.Count;
                GraphicalObjectBase gobToCheck = gobBlockList.First();
                List<GraphicalObjectBase> gobObjBuffer = new List<GraphicalObjectBase>();

                foreach (var gobInBlock in gobBlockList)
                {
                    if (gobInBlock != gobToCheck)
                    {
                        gobObjBuffer.Clear();
                        GetPredecessors(gobInBlock, gobObjBuffer, true, true, null);
                        if (gobObjBuffer.Contains(gobToCheck))
                        {
                            gobToCheck = gobInBlock;
                        }
                    }
                }
                // A block with no input connections is dropped without being kept as an outermost
                // block.
                if (gobToCheck.GetInputConnections().Count() > 0)
                {
                    realBoxes.Add(gobToCheck);
                }
                gobBlockList.Remove(gobToCheck);

                gobObjBuffer.Clear();
                GetPredecessors(gobToCheck, gobObjBuffer, true, false, null);
                foreach (var gobSub in gobObjBuffer.Where(x => x is Block))
                {
                    gobBlockList.Remove(gobSub);
                }
                nCountOut = gobBlockList.Count;
            }
            while (nCountIn != nCountOut && gobBlockList.Count > 0);

            return realBoxes;
        }

        /// <summary>
        /// Elements not yet processed, sorted by ascending local id, so RunOneLine follows the
        /// lowest-id successor first.
        /// </summary>
        public List<GraphicalObjectBase> GetUnProcessedElements(List<GraphicalObjectBase> gobList)
        {
            List<GraphicalObjectBase> startingGobs = new List<GraphicalObjectBase>();
            foreach (GraphicalObjectBase gobInBox in gobList)
            {
                if (this._processedElements.Contains(gobInBox.LocalId) == false)
                {
                    startingGobs.Add(gobInBox);
                }
            }

            return startingGobs.OrderBy(x => x.LocalId).ToList();
        }

        /// <summary>
        /// Processed elements, kept in the order of the given list.
        /// </summary>
        public List<GraphicalObjectBase> GetProcessedElements(List<GraphicalObjectBase> gobList)
        {
            List<GraphicalObjectBase> startingGobs = new List<GraphicalObjectBase>();
            foreach (GraphicalObjectBase gobInBox in gobList)
            {
                if (this._processedElements.Contains(gobInBox.LocalId) == true)
                {
                    startingGobs.Add(gobInBox);
                }
            }

            return startingGobs;
        }

        /// <summary>
        /// Checks every other coil, jump or return in _objects, processed or not, for exactly the
        /// same set of input ids.
        /// </summary>
        public bool IsSimilarTerminalAlreadyAdded(GraphicalObjectBase gobTerminal)
        {
            foreach (GraphicalObjectBase gob in _objects)
            {
                if (gob != gobTerminal)
                {
                    if (gob is Coil || gob is Jump || gob is Return)
                    {
                        if (HasSameInputConnection(gob, gobTerminal))
                        {
                            return true;
                        }
                    }

                }
            }
            return false;
        }

        /// <summary>
        /// Like the check above, but one shared input id is enough.
        /// </summary>
        public bool IsTerminalWithAtLeastOneSimilarConnectionAlreadyAdded(GraphicalObjectBase gobTerminal)
        {
            foreach (GraphicalObjectBase gob in _objects)
            {
                if (gob != gobTerminal)
                {
                    if (gob is Coil || gob is Jump || gob is Return)
                    {
                        if (HasAtLeastOneSameInputConnection(gob, gobTerminal))
                        {
                            return true;
                        }
                    }

                }
            }
            return false;
        }

        /// <summary>
        /// Intersect yields distinct ids, so equal counts mean both lists hold the same ids without
        /// repeats. [1,2] and [2,1] match; [1,1] and [1] do not.
        /// </summary>
        private bool HasSameInputConnection(GraphicalObjectBase gob1, GraphicalObjectBase gob2)
        {
            List<UInt64> listOfSimilarInputs = gob1.GetInputConnections().Select(x => x.RefLocalId).Intersect(
                                                   gob2.GetInputConnections().Select(x => x.RefLocalId)).ToList();

            if (listOfSimilarInputs.Count == gob1.GetInputConnections().Count()
                && listOfSimilarInputs.Count == gob2.GetInputConnections().Count())
            {
                return true;
            }
            return false;
        }

        private bool HasAtLeastOneSameInputConnection(GraphicalObjectBase gob1, GraphicalObjectBase gob2)
        {
            List<UInt64> listOfSimilarInputs = gob1.GetInputConnections().Select(x => x.RefLocalId).Intersect(
                                                 gob2.GetInputConnections().Select(x => x.RefLocalId)).ToList();

            if (listOfSimilarInputs.Count() > 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns the processed elements wired into the right power rail. Returns null when no
        /// right power rail exists, and an empty list when it has no input connections.
        /// </summary>
        public List<GraphicalObjectBase> GetElementsAllreadyAddedEndingInRightPowerRail()
        {

            List<GraphicalObjectBase> processedElements = GetProcessedElements(_objects);

            List<GraphicalObjectBase> gobTerminatorPredecessorsAdded = new List<GraphicalObjectBase>();
            GraphicalObjectBase gobTerminator = _objects.Where(x => x is RightPowerRail).FirstOrDefault();
            RightPowerRail gobRightPowerRail = gobTerminator as RightPowerRail;

            if(gobRightPowerRail == null)
            {
                return null;
            }
            if (gobRightPowerRail.GetInputConnections() == null)
            {
                return gobTerminatorPredecessorsAdded;
            }
            foreach (Connection connection in gobRightPowerRail.GetInputConnections().ToList())
            {
                GraphicalObjectBase gobPredecessor =
                  processedElements
                  .Where(x => x.LocalId == connection.RefLocalId)
                  .FirstOrDefault();

                if (gobPredecessor != null)
                {
                    gobTerminatorPredecessorsAdded.Add(gobPredecessor);
                }
            }
            return gobTerminatorPredecessorsAdded;
        }

        /// <summary>
        /// Follows the first successor of each element until it reaches a processed element or the
        /// right power rail, and returns it. Returns null when the chain ends first. For example,
        /// k1 to k2 to an already inserted c3 returns c3.
        /// </summary>
        internal GraphicalObjectBase GetSharedNode(GraphicalObjectBase gob, out long branchId)
        {
            branchId = -1;

            while (true)
            {
                List<GraphicalObjectBase> continuingGobs = GetSuccessors(gob, false, false);

                if (continuingGobs == null || continuingGobs.Count == 0)
                {
                    return null;
                }

                GraphicalObjectBase successor = continuingGobs.FirstOrDefault();

                if (_processedElements.Contains(successor.LocalId) || successor is RightPowerRail)
                {
                    if (successor is RightPowerRail)
                    { // parallel part of the demux or of the exit of the network
                        // At the right power rail, branchId is the BranchId of the rail's
                        // connection from the last element walked. It stays -1 otherwise.
                        Connection connection =
                            successor.GetInputConnections().ToList().Where(x => x.RefLocalId == gob.LocalId)
                            .FirstOrDefault();

                        if (connection != null)
                        {
                            branchId = (long)connection.BranchId;
                        }
                    }
                    return successor;
                }
                gob = successor;
            }

        }

        /// <summary>
        /// Only the id list filled by CreateBoxTreeBox is checked here, not _boxSubTreeGobList.
        /// </summary>
        private bool IsGobPartOfSubTreeContext(GraphicalObjectBase gob)
        {
            if (_boxSubTreeGobIdList.Contains(gob.LocalId))
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Collects, recursively, the processed successors of gobStart that are present in the
        /// current network, stopping at a level that contains gobEnd; that level is not added.
        /// Elements reachable on several paths can appear more than once. CreateSubTree intersects
        /// this with the reverse walk to get the elements between both nodes.
        /// </summary>
        public List<GraphicalObjectBase> GetSelectionBetween2Nodes(GraphicalObjectBase gobStart, GraphicalObjectBase gobEnd)
        {
            List<GraphicalObjectBase> successors = new List<GraphicalObjectBase>();

            bool isGobEndPartOfCurrentBoxSubTree = IsGobPartOfSubTreeContext(gobStart);


            List<GraphicalObjectBase> currentSuccessors = GetSuccessors(gobStart, false, isGobEndPartOfCurrentBoxSubTree);

            currentSuccessors = GetProcessedObjectsFromCurrentNetwork(currentSuccessors);

            if (!currentSuccessors.Contains(gobEnd))
            {
                successors.AddRange(currentSuccessors);
                foreach (GraphicalObjectBase gob in currentSuccessors)
                {
                    successors.AddRange(GetSelectionBetween2Nodes(gob, gobEnd));
                }
                return successors;
            }
            return successors;
        }

        /// <summary>
        /// Mirror of the forward walk using predecessors. Here gobEnd's sub-tree membership decides
        /// whether sub-tree elements are skipped.
        /// </summary>
        public List<GraphicalObjectBase> GetSelectionBetween2NodesReverse(GraphicalObjectBase gobStart, GraphicalObjectBase gobEnd)
        {
            List<GraphicalObjectBase> successors = new List<GraphicalObjectBase>();

            bool isGobEndPartOfCurrentBoxSubTree = IsGobPartOfSubTreeContext(gobEnd);

            List<GraphicalObjectBase> currentSuccessors = GetPredecessors(gobStart, false, isGobEndPartOfCurrentBoxSubTree, null);

            currentSuccessors = GetProcessedObjectsFromCurrentNetwork(currentSuccessors);

            if (!currentSuccessors.Contains(gobEnd))
            {
                successors.AddRange(currentSuccessors);
                foreach (GraphicalObjectBase gob in currentSuccessors)
                {
                    successors.AddRange(GetSelectionBetween2NodesReverse(gob, gobEnd));
                }
                return successors;
            }
            return successors;
        }

        /// <summary>
        /// Keeps the elements that are processed and have an item with their id in the network of
        /// _currentNetworkId. The list passed in loses the missing elements in place, and a new
        /// filtered list is returned.
        /// </summary>
        private List<GraphicalObjectBase> GetProcessedObjectsFromCurrentNetwork(List<GraphicalObjectBase> objects)
        {
            INetwork network = GetNetwork(_currentNetworkId);

            List<GraphicalObjectBase> missingObjects = new List<GraphicalObjectBase>();
            foreach (GraphicalObjectBase gob in objects)
            {
                if (network.GetItemById((long)gob.LocalId) == null)
                {
                    missingObjects.Add(gob);
                }
            }
            foreach (GraphicalObjectBase gob in missingObjects)
            {
                objects.Remove(gob);
            }

            objects = GetProcessedElements(objects);
            return objects;

        }
        /// <summary>
        /// For a parallel branch, the elements fed by the first element of its first tree are
        /// collected as well, followed by the direct successors of the element itself.
        /// </summary>
        public List<GraphicalObjectBase> GetSuccessors(
                GraphicalObjectBase currentGob,
                bool ignoreAlreadyAddedGobs,
                bool ignoreSubTreeGobs)
        {
            List<GraphicalObjectBase> followers = new List<GraphicalObjectBase>();
            if (Common.IsParallelBranch(currentGob))
            {
                ParallelBranchStub parallelBranchStub = null;
                ParallelBranchStubs.TryGetValue(currentGob, out parallelBranchStub);
                var firstInputConnection = parallelBranchStub.Trees.FirstOrDefault()?.GetInputConnections().FirstOrDefault();
                if (firstInputConnection != null)
                {
                    CollectSuccessors(firstInputConnection.RefLocalId, followers, ignoreAlreadyAddedGobs, ignoreSubTreeGobs);
                }
            }

            CollectSuccessors(currentGob.LocalId, followers, ignoreAlreadyAddedGobs, ignoreSubTreeGobs);

            return followers;
        }

        /// <summary>
        /// Finds the objects whose input, possibly redirected, refers to id. Intermediate terminals
        /// are never returned; each unprocessed one is queued in _intermediates instead, whatever
        /// id is asked for. Parallel branches whose stub input refers to id are added. Processed
        /// objects are added only when ignoreAlreadyAddedGobs is false, and sub-tree objects are
        /// removed when ignoreSubTreeGobs is true.
        /// </summary>
        private void CollectSuccessors(ulong id, List<GraphicalObjectBase> followers, bool ignoreAlreadyAddedGobs, bool ignoreSubTreeGobs)
        {
            foreach (GraphicalObjectBase gob in _objects)
            {
                if ((gob is Coil && (gob as Coil).Intermediate)
                    || (gob is Jump && (gob as Jump).Intermediate)
                    || (gob is Return && (gob as Return).Intermediate)
                    || (gob is OutVariable && (gob as OutVariable).Intermediate))
                {
                    if (this._intermediates.Contains(gob) == false)
                    {
                        if (_processedElements.Contains(gob.LocalId) == false)
                        {
                            this._intermediates.Add(gob);
                        }
                    }
                    continue;
                } // mixed terminal end

                if (Common.IsParallelBranch(gob))
                {
                    ParallelBranchStub parallelBranchStub = null;
                    if (ParallelBranchStubs.TryGetValue(gob, out parallelBranchStub))
                    {
                        if (parallelBranchStub.Input.GetInputConnections().Where(connection => connection.RefLocalId == id).FirstOrDefault() != null)
                        {
                            followers.Add(gob);
                        }
                    }
                }

                IEnumerable<Connection> inputConnections = GetInputConnections(gob);

                if (inputConnections == null) continue;

                if (inputConnections.Where(x => x.RefLocalId == id).Count() >= 1)
                {
                    if (_processedElements.Contains(gob.LocalId) == false)
                    {
                        followers.Add(gob);
                    }
                    else
                    {
                        if (ignoreAlreadyAddedGobs == false)
                        {
                            followers.Add(gob);
                        }

                    }

                    if ((followers.Contains(gob)
                        && (_boxSubTreeGobIdList.Contains(gob.LocalId) || _boxSubTreeGobList.Contains(gob)))
                        && ignoreSubTreeGobs)
                    {
                        followers.Remove(gob);
                    }
                }
            }

            return;
        }


        /// <summary>
        /// Gets the predecessors (that means the input) of the given <see cref="GraphicalObjectBase"/> element.
        /// </summary>
        /// <param name="currentGob">
        /// The element to get the predecessors for.
        /// </param>
        /// <param name="ignoreAlreadyAddedGobs">
        /// If set to true all elements that are marked as processed will be ignored.
        /// </param>
        /// <param name="ignoreSubTreeGobs">
        /// If set to true all elements that belong to a box sub tree will be ignored.
        /// </param>
        /// <param name="gobTerminator">
        /// The terminator of the tree. The tree cannot grow further than this
        /// element.
        /// </param>
        /// <returns>
        /// The predecessors for the given element. 
        /// </returns>
        public List<GraphicalObjectBase> GetPredecessors(GraphicalObjectBase currentGob, bool ignoreAlreadyAddedGobs, bool ignoreSubTreeGobs, GraphicalObjectBase gobTerminator)
        {
            // Direct predecessors only, read from each element's own connections without the
            // redirected parallel-branch connections. Processed ones are left out when
            // ignoreAlreadyAddedGobs is true, and sub-tree ones when ignoreSubTreeGobs is true.
            if (gobTerminator == null)
            {
                gobTerminator = _gobTerminator;
            }

            List<GraphicalObjectBase> precedingElements = new List<GraphicalObjectBase>();
            foreach (Connection connection in currentGob.GetInputConnections().ToList())
            {
                GraphicalObjectBase foreRunnerGob =
                        _objects
                        .Where(x => x.LocalId == connection.RefLocalId)
                        .FirstOrDefault();

                if (foreRunnerGob != null)
                {
                    if (_processedElements.Contains(foreRunnerGob.LocalId) == false)
                    {
                        precedingElements.Add(foreRunnerGob);
                    }
                    else
                    {
                        if (ignoreAlreadyAddedGobs == false)
                        {
                            precedingElements.Add(foreRunnerGob);
                        }
                    }


                    if ((precedingElements.Contains(foreRunnerGob)
                        && (_boxSubTreeGobIdList.Contains(foreRunnerGob.LocalId) || _boxSubTreeGobList.Contains(foreRunnerGob)))
                        && ignoreSubTreeGobs)
                    {
                        precedingElements.Remove(foreRunnerGob);
                    }
                }
            }
            return precedingElements;
        }


        /// <summary>
        /// Collects all predecessors (that means the input) of the given <see cref="GraphicalObjectBase"/> element recursively.
        /// </summary>
        /// <param name="gobStart">
        /// The element to get the predecessors for.
        /// </param>
        /// <param name="foreRunnersFound">
        /// The list the found elements are added to.
        /// </param>
        /// <param name="bIncludeSubBoxes">
        /// Indicates whether the inputs of boxes are followed.
        /// </param>
        /// <param name="ignoreMainInput">
        /// Indicates whether the main input of a box at the start is ignored.
        /// </param>
        /// <param name="gobTerminator">
        /// The element at which the search stops.
        /// </param>
        public void GetPredecessors(GraphicalObjectBase gobStart, List<GraphicalObjectBase> foreRunnersFound, bool bIncludeSubBoxes, bool ignoreMainInput, GraphicalObjectBase gobTerminator)
        {
            // The walk stops at the left power rail, at input variables and at the terminator.
            if (gobStart is LeftPowerRail || gobStart is InVariable || gobStart == gobTerminator)
                return;

            List<Connection> foreRunners = new List<Connection>();

            foreRunners = gobStart.GetInputConnections().ToList();

            Block block = gobStart as Block;

            if (block != null)
            {
                if (!(bIncludeSubBoxes || ignoreMainInput))
                {
                    foreRunners.Add(gobStart.GetInputConnections().First());
                }
                else if (block.InputVariables.Count > 0 && ignoreMainInput)
                {
                    // When ignoring the main input at the start box, the first connection is
                    // dropped if each input variable has one connection. Otherwise all connections
                    // of the first input variable are dropped. Recursion passes false, so only the
                    // start box skips its main input.
                    if (block.InputVariables.Count == foreRunners.Count)
                    {
                        Connection connectionIn = foreRunners.First();
                        foreRunners.Remove(connectionIn);
                    }
                    else
                    {
                        List<Connection> removeBuffer =
                            block.InputVariables.FirstOrDefault()
                            .GetInputConnections()
                            .ToList();
                        foreach (Connection connectionIn in removeBuffer)
                        {
                            foreRunners.Remove(connectionIn);                            
                        }
                    }
                }
            }

            foreach (Connection connection in foreRunners)
            {
                GraphicalObjectBase foreRunnerGob =
                        _objects
                        .Where(x => x.LocalId == connection.RefLocalId)
                        .FirstOrDefault();

                if (foreRunnerGob != null)
                {
                    // The terminator and the left power rail are not recorded, but the walk still
                    // enters them and stops there at once.
                    if (foreRunnerGob != gobTerminator
                            && !(foreRunnerGob is LeftPowerRail))
                    {
                        foreRunnersFound.Add(foreRunnerGob);
                    }

                    GetPredecessors(foreRunnerGob, foreRunnersFound, bIncludeSubBoxes, false, gobTerminator);
                }
            }
        }

        /// <summary>
        /// Marks the element with the given <paramref name="localId"/> as processed. This functions has to be called
        /// manually.
        /// </summary>
        /// <param name="localId">The element to mark as visited.</param>
        /// <param name="ibt">The tree created for the element, may be null.</param>
        internal void MarkProcessed(ulong localId, IBoxTree ibt)
        {
            // Ids are appended without a duplicate check. A given tree overwrites the _worldMap
            // entry, so the last tree recorded for an id wins.
            this._processedElements.Add(localId);
            if (ibt != null) { _worldMap[localId] = ibt; }
        }

        private void MarkGobAsSubTreeElement(ulong localId)
        {
            if (!this._boxSubTreeGobIdList.Contains(localId))
                this._boxSubTreeGobIdList.Add(localId);
        }

        /// <summary>
        /// Throws for kinds other than coil, jump, return and output variable. Processed ids are
        /// walked in the order they were marked, and the first processed coil, jump or return with
        /// the same input ids is returned. gob itself is returned if it is already processed.
        /// </summary>
        private GraphicalObjectBase GetAlreadyInsertedAssign(GraphicalObjectBase gob)
        {
            if (!(gob is Coil) && !(gob is Jump) && !(gob is Return) && !(gob is OutVariable)) { throw new Exception(String.Format(Resources.ImportVisitor_GetAlreadyInsertedAssgin_The_assigned__gob__is_not_of_type__Coil__or__Jump)); }
            foreach (ulong insertedId in _processedElements)
            {
                GraphicalObjectBase insertedGob = _objects.Where(x => x.LocalId == insertedId && (x is Coil || x is Jump || x is Return)).FirstOrDefault();
                if (insertedGob != null && ReferencingSameForeRunners(insertedGob, gob))
                {
                    return insertedGob;
                }
            }
            return null;
        }

        /// <summary>
        /// Counts must match, and every id of gob1 must occur in gob2; repeats are not told apart,
        /// so [1,1] and [1,2] match.
        /// </summary>
        private bool ReferencingSameForeRunners(GraphicalObjectBase gob1, GraphicalObjectBase gob2)
        {
            if (gob1.GetInputConnections().Count() != gob2.GetInputConnections().Count())
            { return false; }

            List<Connection> gob1Input = gob1.GetInputConnections().ToList();
            List<Connection> gob2Input = gob2.GetInputConnections().ToList();
            foreach (Connection con in gob1Input)
            {
                if (!gob2Input.Select(x => x.RefLocalId).Contains(con.RefLocalId))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// True only when sub-tree elements were prepared and gob is not one of them. With an empty
        /// list, it is false for every element.
        /// </summary>
        public bool IsValidStartingGob(GraphicalObjectBase gob)
        {
            //if coming along any other element
            if (this._boxSubTreeGobList.Count > 0
                && !this._boxSubTreeGobList.Contains(gob))
            {
                //we are ready
                return true;
            }
            return false;
        }
    }
}
