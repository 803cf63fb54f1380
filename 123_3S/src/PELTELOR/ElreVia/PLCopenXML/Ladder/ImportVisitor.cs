/*
 * Rebuilds ladder objects (contacts, coils, jumps, returns, blocks, in- and out-variables, power
 * rails) as box-tree networks inside an implementation object. CreateNetwork opens one network,
 * and RunOneLine follows the first unprocessed successor of each object as a series (AND) line,
 * pushing every fork onto a stack that CreateSubTree later drains. There each remaining successor
 * becomes a demux branch, a parallel OR group or an extra output. Each insert path builds a string
 * argument array, lets CurrentElementSelection locate the target, rewrites the tree, moves the
 * network to the end of the list and records the object's local id in _processedElements, which
 * the successor searches consult. Block inputs fed by whole subtrees are built by a nested
 * ImportVisitor on a temporary implementation object, and intermediate terminals are deferred to
 * ConnectIntermediates. Later passes give networks comments, titles and labels by local-id ranges
 * and create empty networks for leftover comments.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.NWLObject;
using PELTELOR.ElreVia.NWLObject.PLCopenXML;
using ELREVIA.PLCopenXMLCommon;
using Common = PELTELOR.ElreVia.NWLObject.PLCopenXML.Common;
using NWLBranchReferenceFinder = PELTELOR.ElreVia.NWLObject.PLCopenXML.NWLBranchReferenceFinder;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.LanguageModel;
using System.Diagnostics;
using PELTELOR.ElreVia.Core.DeclarationEditor;

namespace PELTELOR.ElreVia.PLCopenXML.Ladder
{    
    /// <summary>
    /// Holds the state of one import pass: the object list being converted, the ids already turned
    /// into tree nodes, the fork and subtree bookkeeping, and the implementation object whose
    /// networks are edited. Each CreateNetwork call builds one network. CreateBoxTreeBox spawns
    /// separate instances for block-input subtrees, so their own processed-id lists stay apart from
    /// this one's.
    /// </summary>
    [System.Runtime.InteropServices.Guid("581C3725-415D-4D66-A1E1-D80BE2E7C787")]
    class ImportVisitor
    {
        // fields
        LD _ld = null;
        /// <summary>
        /// Every successor and predecessor search scans this list, so its order decides which
        /// successor RunOneLine follows first. The constructor keeps the caller's list itself, not
        /// a copy. A nested visitor receives only the subtree objects of one block input plus its
        /// dummy contact.
        /// </summary>
        internal List<GraphicalObjectBase> _objects;
        /// <summary>
        /// Local ids already placed into a tree. Insert returns at once for an id found here.
        /// MarkGobAsInserted throws when any id other than the reserved left power rail id is added
        /// twice. GetSuccessors and GetPredecessors use this list to drop or keep objects that are
        /// already inserted. Lookups are linear because it is a List.
        /// </summary>
        readonly List<ulong> _processedElements = new List<ulong>();
        /// <summary>
        /// Implementation object whose network list every insertion rewrites; it is set once by the
        /// constructor.
        /// </summary>
        INWLImplementationObject _implObj = null;
        /// <summary>
        /// Id of the network opened by the last InsertNetwork call. Insert renumbers branch
        /// variables in this network after every insertion, and
        /// GetProcessedObjectsFromCurrentNetwork tests membership against it. InsertNetwork must
        /// therefore run before any insertion.
        /// </summary>
        private ulong _currentNetworkId;
        /// <summary>
        /// Demuxes of the current network, rebuilt from scratch by every UpdateBranchVarIds call.
        /// CreateSubTree scans it for a demux whose input is the fork object. That decides between
        /// opening a new branch and adding another reader of an existing branch variable.
        /// </summary>
        public List<IBoxTreeDemux> alreadyCreatedDemuxList = new List<IBoxTreeDemux>();
        /// <summary>
        /// Objects that feed the non-main inputs of top-level blocks, gathered by
        /// PrepareSubTreeGobs. Searches drop them when asked to ignore subtree objects, so the
        /// main-line walk does not wander into a block's input subtree. IsValidStartingGob rejects
        /// them.
        /// </summary>
        readonly List<GraphicalObjectBase> SubTreeGobList = new List<GraphicalObjectBase>();
        /// <summary>
        /// Local ids consumed by block-input subtrees built in CreateBoxTreeBox. The searches treat
        /// them like SubTreeGobList, and IsGobPartOfSubTreeContext checks them.
        /// </summary>
        readonly List<ulong> SubTreeIdList = new List<ulong>();
        /// <summary>
        /// Coils, jumps, returns and out-variables flagged Intermediate. GetSuccessors never
        /// returns them and collects them here instead. ConnectIntermediates inserts them once the
        /// rest of the network exists and then clears the list.
        /// </summary>
        internal List<GraphicalObjectBase> _intermediates = new List<GraphicalObjectBase>();
        /// <summary>
        /// Links each inserted intermediate to the assignment that received its output. A later
        /// intermediate that matches it can then add its output to that same assignment instead of
        /// creating a new one.
        /// </summary>
        internal LDictionary<GraphicalObjectBase, IBoxTreeAssign> _intermediatesToAssignment = new LDictionary<GraphicalObjectBase, IBoxTreeAssign>();
       
        // properties
        public INWLImplementationObject ImplObj
        {
            get { return _implObj; }
        }

        /// <summary>
        /// Passed to every CurrentElementSelection that the insert methods build. CreateNetwork and
        /// the branch case of CreateSubTree set it to false. CreateSubTree sets it to true while it
        /// drains the fork stack.
        /// </summary>
        public bool CurrentSubTreeIsParallel { get; set; }
        
        public ulong CurrentNetworkId
        {
            get { return _currentNetworkId; }
        }
        
        /// <summary>
        /// Stores the list reference as given, so objects added to objectsToUse after construction
        /// are visible to the searches. The parallel flag starts false, so the first line is built
        /// as a series chain.
        /// </summary>
        public ImportVisitor(INWLImplementationObject implObj, LD ld, List<GraphicalObjectBase> objectsToUse)
        {            
            CurrentSubTreeIsParallel = false;
            _implObj = implObj;
            _ld = ld;
            _objects = objectsToUse;
        }

        /// <summary>
        /// The order is fixed: open the network, optionally place the starting object at the
        /// beginning, walk the main line, process the forks recorded on the way, attach deferred
        /// intermediates, and drop the network if it stayed empty. ConnectIntermediates comes after
        /// CreateSubTree because each intermediate is located through the finished tree positions
        /// of its input elements.
        /// </summary>
        public void CreateNetwork(ulong localId, GraphicalObjectBase startingGob, bool appendStartingGob)
        {
            // Reset here because a previous CreateNetwork on this instance may have left the flag
            // true after draining its forks.
            CurrentSubTreeIsParallel = false;
            // Receives each object that has more than one unprocessed successor while the main
            // line is walked; CreateSubTree pops them later.
            var gobStack = new Stack<GraphicalObjectBase>();
            // Also sets _currentNetworkId, which the insertion steps below read.
            InsertNetwork(localId);
            // Nested subtree visitors pass true so that their starting in-variable, left power
            // rail or input-less object becomes the first node. The empty selection list turns
            // into three copies of the network id inside InsertGOB.
            if (appendStartingGob == true)
            {
                InsertGOB(startingGob, localId, new List<GraphicalObjectBase> { }, false, Pos.Begin);
            }
            // Walks the successors of the starting object until a dead end, building the AND chain
            // and filling gobStack with forks.
            RunOneLine(localId, startingGob, gobStack);
            // Handles the remaining successors of every fork recorded on the main line, and on any
            // line started from a fork.
            CreateSubTree(localId, gobStack);
            // Runs after all builders because each intermediate is attached next to its already
            // inserted input elements.
            ConnectIntermediates(localId);
            // Removes the network only when it holds no items after all insertions.
            RemoveEmptyNetwork(localId);            
        }

        /// <summary>
        /// Builds one series line. Each step takes the successors of the current object while
        /// skipping processed and subtree objects. It inserts the first one in series with the
        /// current object and makes that one current. The loop stops at the first object that has
        /// no such successor.
        /// </summary>
        private void RunOneLine(ulong selectedNetworkId, GraphicalObjectBase selectedGob, Stack<GraphicalObjectBase> gobStack)
        {
            while (true)
            {
                var successorGobs = GetSuccessors(selectedGob, true, true);
                successorGobs = GetUnProcessedElements(successorGobs);
                // No unprocessed successor is left, so the line ends here, for example at a coil
                // or at an object whose successors are all inserted.
                if (successorGobs == null || successorGobs.Count == 0)
                {
                    break;
                }
                // A fork: only the first successor is followed now. Pushing the current object
                // lets CreateSubTree revisit it and pick up the other successors. For contact A
                // feeding B and C, A is pushed, B is inserted here, and C is handled when A is
                // popped.
                if (successorGobs.Count > 1)
                {
                    gobStack.Push(selectedGob);
                }
                // The order of _objects decides which successor continues the line, because
                // GetSuccessors keeps that order.
                GraphicalObjectBase successorGob = successorGobs.First();
                // The previous object is the selection and parallel is false, so the successor is
                // combined with it by AND.
                InsertGOB(successorGob, selectedNetworkId, new List<GraphicalObjectBase> { selectedGob }, false, Pos.Inside);
                selectedGob = successorGob;
            }
        }

        /// <summary>
        /// Pops fork objects until the stack is empty. For each unprocessed successor of the popped
        /// object, GetSharedNode and GetMembership decide how it joins the tree. It becomes an
        /// extra output below the fork, the start of a new demux branch walked with RunOneLine, or
        /// an OR group parallel to the elements between the fork and the point where the paths
        /// meet.
        /// </summary>
        private void CreateSubTree(ulong networkLocalId, Stack<GraphicalObjectBase> gobStack)
        {
            while (gobStack.Count > 0)
            {
                // Set for each popped fork so that the selections built for parallel insertions
                // know they work inside a fork; the branch case turns it off again.
                CurrentSubTreeIsParallel = true;
                var initialGob = gobStack.Pop();
                // GetSuccessors is asked to keep processed successors here, and they are filtered
                // out right after, so only successors not yet in the tree are handled.
                var successors = GetUnProcessedElements(GetSuccessors(initialGob, false, true));
                foreach (var successor in successors)
                {
                    // The dummy contact closes a nested block-input subtree. Returning here leaves
                    // the whole method, including the outer while loop.
                    if (successor.LocalId == Common.DummyContact)
                    { return; }
                    // GetSharedNode walks forward from the successor to the first processed object
                    // or the right power rail. In the rail case branchId receives the rail
                    // connection's branch id; otherwise it stays -1.
                    long branchId = -1;
                    var sharedNode = GetSharedNode(successor, out branchId);
                    var membership = GetMembership(successor, sharedNode, branchId);
                    // A terminal that does not open its own branch is inserted below the fork
                    // object as an additional output and is not walked further. This also covers
                    // terminals classed PartOfCommonOr or PartOfDirectAssignment.
                    if ((successor is Coil || successor is Jump || successor is Return) && membership != Membership.PartOfBranch)
                    {
                        List<GraphicalObjectBase> selectionBetweenNodes = new List<GraphicalObjectBase>();
                        selectionBetweenNodes.Add(initialGob);
                        InsertGOB(successor, networkLocalId, selectionBetweenNodes, false, Pos.Down);
                        continue;
                    }
                    // The successor starts a separate line that reads the fork's value through a
                    // demux branch variable.
                    if (membership == Membership.PartOfBranch)
                    {
                        // The new branch line is built as a series chain, not as an OR group.
                        CurrentSubTreeIsParallel = false;
                        List<GraphicalObjectBase> selectionBetweenNodes = new List<GraphicalObjectBase>();
                        selectionBetweenNodes.Add(initialGob);
                        // Stack size before the branch is walked; a larger size afterwards means
                        // the branch line produced forks of its own.
                        var gobNumberBeforeInQueue = gobStack.Count;
                        IBoxTreeDemux demuxToConnect;
                        ulong varIdDemuxFromList = 0;
                        bool demuxExistsAlready = false;
                        // Looks for a demux already fed by the fork object. When one is found, the
                        // newest demux (highest Id) sharing its VarId is used, so a third or later
                        // branch from the same fork is placed below the previous reader. The
                        // foreach keeps the result of the last match.
                        if (alreadyCreatedDemuxList != null)
                        {
                            foreach (var treeDemux in alreadyCreatedDemuxList)
                            {
                                if (treeDemux.Input != null)
                                {
                                    if (treeDemux.Input.Id == (long)initialGob.LocalId)
                                    {
                                        var wantedDemux = alreadyCreatedDemuxList.Where(x => x.VarId == treeDemux.VarId).OrderByDescending(y => y.Id).FirstOrDefault();
                                        demuxExistsAlready = true;
                                        varIdDemuxFromList = (ulong)wantedDemux.Id;
                                    }
                                }
                            }
                        }
                        List<ulong> selectedLocalIds = ConvertFromGobToLocalIdList(selectionBetweenNodes);
                        // First branch from this fork: InsertDemux splits the tree at the fork
                        // object and returns the empty demux that the new line starts from.
                        if (!demuxExistsAlready)
                        {
                            InsertDemux(networkLocalId, selectedLocalIds, out demuxToConnect, Pos.Right, _ld.UniqueIdGenerator);
                        }
                        else
                        {
                            // Later branch from the same fork: a new demux with the same VarId is
                            // added below the newest existing one, so the new line reads the same
                            // branch variable.
                            InsertDemux(networkLocalId, new List<ulong> { varIdDemuxFromList }, out demuxToConnect, Pos.Down, _ld.UniqueIdGenerator);
                        }
                        // The successor is attached to the returned demux by the demux's id, and
                        // parallel=false puts it in series after the demux.
                        InsertGOB(successor, networkLocalId, new List<ulong> { (ulong)demuxToConnect.Id }, false, Pos.Right);
                        // Walks the new branch line, which may push further forks onto the same
                        // stack.
                        RunOneLine(networkLocalId, successor, gobStack);
                        // The recursive call keeps popping until the stack is empty. It therefore
                        // also handles forks pushed before this branch, and the outer while loop
                        // then finds nothing left.
                        if (gobNumberBeforeInQueue < gobStack.Count)
                        {
                            CreateSubTree(networkLocalId, gobStack);
                        }
                    }
                    else if (membership == Membership.PartOfOr || membership == Membership.PartOfDirectAssignment)
                    {
                        // Collects the inserted elements on the path between the fork and the
                        // shared node: forward from the fork, backward from the shared node,
                        // keeping only objects found both ways. Take fork A with lines A-B-C-D and
                        // A-E-D, where B, C and D are inserted. Both searches yield B and C, and E
                        // is inserted as an OR around them.
                        var selectedGobsToSharedNode = GetSelectionBetween2Nodes(initialGob, sharedNode);
                        var selectedGobsSharedNodeToInitalGob = GetSelectionBetween2NodesReverse(sharedNode, initialGob);
                        var selectionBetweenNodes = selectedGobsToSharedNode.Intersect(selectedGobsSharedNodeToInitalGob).ToList();
                        // parallel=true makes InsertContact combine the new element with the
                        // selection by OR instead of AND.
                        InsertGOB(successor, networkLocalId, selectionBetweenNodes, true, Pos.Down);
                        // Continues along the OR member's own line; the walk stops at the first
                        // object whose successors are all inserted, such as the shared node.
                        RunOneLine(networkLocalId, successor, gobStack);
                    }
                }
            }
        }

        /// <summary>
        /// Returns an empty list for null input; otherwise the local ids in the same order.
        /// </summary>
        public List<ulong> ConvertFromGobToLocalIdList(List<GraphicalObjectBase> graphicalObjectBaseList)
        {
            List<ulong> localIdList = new List<ulong>();
            if (graphicalObjectBaseList != null)
            {
                localIdList = graphicalObjectBaseList.Select(gob => gob.LocalId).ToList<ulong>();
            }
            return localIdList;
        }
        
        /// <summary>
        /// Decides how a fork successor joins the tree, checked in this order. A shared node other
        /// than the right power rail means the path rejoins inserted logic (PartOfOr). With no
        /// shared node and an input not from the left rail, terminals become
        /// PartOfDirectAssignment, PartOfCommonOr or PartOfBranch, and other objects PartOfBranch.
        /// A rail end whose branch id matches that of an inserted element on the rail gives
        /// PartOfOr. Otherwise a non-rail input gives PartOfBranch and a left-rail input
        /// PartOfNewNetwork.
        /// </summary>
        private Membership GetMembership(GraphicalObjectBase gobNext, GraphicalObjectBase gobEnd, long branchId)
        {
            // Inserted objects wired into the right power rail; null when the object list has no
            // right power rail.
            var elementsAllreadyAdded = GetElementsAllreadyAddedEndingInRightPowerRail();
            if (gobEnd != null && (gobEnd as RightPowerRail == null))
            {
                return Membership.PartOfOr;
            }
            // gobEnd is null when the forward walk reached a dead end without meeting inserted
            // logic. Only the first input connection is compared with the left power rail id.
            if (gobEnd == null && gobNext.GetInputConnections().FirstOrDefault().RefLocalId != Common.ReservedIdLeftPowerRail)
            {
                if (gobNext is Coil || gobNext is Jump || gobNext is Return)
                {
                    // Another terminal has exactly the same input sources, so this one can become
                    // an extra output of that assignment.
                    if (IsSimilarTerminalAlreadyAdded(gobNext))
                    {
                        return Membership.PartOfDirectAssignment;
                    }
                    // Shares only some input sources with another terminal.
                    if (IsTerminalWithAtLeastOneSimilarConnectionAlreadyAdded(gobNext))
                    {
                        return Membership.PartOfCommonOr;
                    }
                }
                return Membership.PartOfBranch;
            }
            // Both paths end at the right power rail. They form an OR when this successor's path
            // reaches the rail on the same branch id as an already inserted element. Example:
            // branchId 2 and an inserted coil whose rail connection has BranchId 2 give PartOfOr.
            if (gobEnd is RightPowerRail)
            {
                var rightPowerRail = gobEnd as RightPowerRail;
                foreach (var gobEndingAndAdded in elementsAllreadyAdded)
                {
                    // Finds the rail's input connection that comes from the inserted element and
                    // reads its BranchId.
                    var branchIdRightPowerRail = rightPowerRail.GetInputConnections().ToList().Where(x=>x.RefLocalId==gobEndingAndAdded.LocalId).FirstOrDefault().BranchId;
                    if (branchId == branchIdRightPowerRail)
                    {
                        return Membership.PartOfOr;
                    }    
                }
            }
            // Reached when the rail case found no matching branch id.
            if (gobNext.GetInputConnections() != null)
            {
                if (gobNext.GetInputConnections().FirstOrDefault().RefLocalId != Common.ReservedIdLeftPowerRail)
                {
                    return Membership.PartOfBranch;
                }
            }
            // The successor hangs directly on the left power rail, so it starts an unrelated rung.
            return Membership.PartOfNewNetwork;
        }

        /// <summary>
        /// Creates a network whose Id is the given local id and appends it at the end of the
        /// implementation object's list. The current network id is updated so that later insertions
        /// and GetNetwork find it.
        /// </summary>
        public void InsertNetwork(ulong localId)
        {
            var newNetwork = APEnvironment.CreateNetwork();
            newNetwork.Id = (long)localId;
            var newNetworkWithIL = newNetwork as INetworkWithIL;
            // Marks the content as valid graphical tree data (FBD valid) and not as valid IL.
            newNetworkWithIL.ILValid = false;
            newNetworkWithIL.FBDValid = true;
            _implObj.AppendNetwork(newNetworkWithIL);
            _currentNetworkId = localId;
        }

        /// <summary>
        /// Makes a branch point at the selected element. If the selection is already a demux, a new
        /// demux with the same VarId is placed above or below it. Otherwise the network item is
        /// rewritten: a demux takes the selected part as input, a sub-demux with the same VarId
        /// replaces that part inside the rest of the tree, the rest is reinserted after the demux,
        /// and a third demux without input is appended to head the new line. That third demux is
        /// returned, except when a box or operand selection is itself the network item, where the
        /// sub-demux is returned.
        /// </summary>
        public void InsertDemux(ulong selectedNetworkId, List<ulong> selectedLocalIds, out IBoxTreeDemux demuxToConnect, Pos pos, UniqueIdGenerator uniqueIdGenerator)
        {
            // The same id is passed twice as the selection range. The number 1 given to
            // CurrentElementSelection below matches the position of the network id in this array,
            // just as 3 and 4 match the layouts that CreateArguments builds for contacts and
            // blocks.
            string[] arguments = 
                { 
                    pos.ToString(),                                                                
                    selectedNetworkId.ToString(),
                    selectedLocalIds.First().ToString(),
                    selectedLocalIds.First().ToString()

                };
            
            IBoxTreeDemux newDemux = null;

            INWLImplementationObject implObj = ImplObj;
            if (implObj != null)
            {
                CurrentElementSelection element = new CurrentElementSelection(arguments, 1, implObj, true, _objects, false);

                // The network or the selected element could not be found; the out value is null in
                // both cases.
                if (element.IndexCurrentNetwork == -1)
                {
                    demuxToConnect = null;
                    return;
                }
                if (element.WorkObject == null)
                {
                    demuxToConnect = null;
                    return;
                }
                IBoxTree workObject = element.WorkObject as IBoxTree;
                IBoxTree parent = element.Parent;
                IBoxTree parentParent = element.ParentParent;

                INWLImplementationObject nwim;
                if ((nwim = ImplObj) == null)
                {
                    demuxToConnect = null;
                    return;
                }

                if (workObject == null)
                {
                    demuxToConnect = null;
                    return;
                }
                // The selection is itself a demux, so the new demux only reads the existing branch
                // variable: it gets the same VarId and no input tree.
                if (workObject is IBoxTreeDemux)
                {
                    int varIdDemux = (workObject as IBoxTreeDemux).VarId;
                    IBoxTreeDemux newSubDemux = APEnvironment.CreateBoxTreeDemux();                    
                    // Fresh id from the same generator that terminators and intermediate demuxes
                    // use.
                    newSubDemux.Id = (long)uniqueIdGenerator.GetNextLocalId();
                    newSubDemux.VarId = varIdDemux;                    
                    newSubDemux.SetInputTree(0, null);
                    newDemux = newSubDemux;
                    // Pos.Up inserts before the demux's network item; Pos.Down inserts after it,
                    // or at the end when it is the last item.
                    if (pos == Pos.Up)
                    {
                        element.CurrentNetwork.InsertTree(element.IndexNetworkItem, newSubDemux);
                    }
                    else if (pos == Pos.Down)
                    {
                        if (element.IndexNetworkItem + 1 < element.CurrentNetwork.NetworkItemCount)
                        {
                            element.CurrentNetwork.InsertTree(element.IndexNetworkItem + 1, newSubDemux);
                        }
                        else
                        {
                            element.CurrentNetwork.AppendTree(newSubDemux);
                        }
                    }                    
                    demuxToConnect = newSubDemux;
                }
                else
                {
                    // Three demuxes share one new branch number. demux writes the variable,
                    // subDemux reads it where the selection used to be, and wiredOrVarDemux reads
                    // it as the head of the line that the caller attaches.
                    var demux = APEnvironment.CreateBoxTreeDemux();
                    demux.Id = (long)uniqueIdGenerator.GetNextLocalId();
                    var subDemux = APEnvironment.CreateBoxTreeDemux();
                    subDemux.Id = (long)uniqueIdGenerator.GetNextLocalId();
                    var wiredOrVarDemux = APEnvironment.CreateBoxTreeDemux();
                    wiredOrVarDemux.Id = (long)uniqueIdGenerator.GetNextLocalId();
                    // One counter value names this branch; UpdateBranchVarIds renumbers all
                    // branches at the end anyway.
                    int varId = nwim.GetNextBranchCounter();
                    // The original network item, kept so it can be inserted again after the demux
                    // that replaces it.
                    var netTree = element.CurrentNetwork.GetTree(element.IndexNetworkItem);

                    // A range inside a wired AND is handled separately, except when the focus is
                    // the whole diagram.
                    var beam = new BTRangeSelection(element);                     
                    if (beam.RangeParent != null && (element.TypeOfFocusedElement != ((long)TVFocusType.Diagram))) 
                    {                   
                        IBoxTreeBox ibb = beam.RangeParent as IBoxTreeBox;

                        if (ibb != null)
                        {
                             // Splits the wired AND at the end of the range. Its inputs
                             // 0..EndIndex move into a new AND that feeds the demux, and the
                             // sub-demux takes their place. With inputs [a,b,c,d] and EndIndex 1,
                             // the demux gets AND(a,b) and the original box becomes [sub,c,d].
                             if (_ld.IsWiredAnd(ibb, TypeHandlingMode.Reconstruct))
                             {
                                var wiredAnd = APEnvironment.CreateBoxTreeBox();                                

                                wiredAnd.BoxType = "AND";
                                wiredAnd.CallType = Operator.And;
                                wiredAnd.Instance.OperandExpr = null;
                                
                                // The array is captured before the loop. Removing index 0 each
                                // time shifts the box, but inputItems[i] still addresses the
                                // original order.
                                IBoxTree[] inputItems = ibb.InputItemList;
                                for (int i = 0; i <= beam.EndIndex; ++i)
                                {
                                    wiredAnd.AppendInputItem(inputItems[i]);
                                    ibb.RemoveInputItem(0);
                                }

                                demux.VarId = varId;
                                demux.SetInputTree(0, wiredAnd);
                                element.CurrentNetwork.SetTree(element.IndexNetworkItem, demux);

                                subDemux.VarId = varId;
                                subDemux.SetInputTree(0, null);
                                ibb.InsertInputItem(0, subDemux);

                                // With a grandparent, the modified box is put back into its slot
                                // and the original item is reinserted after the demux. Without
                                // one, the modified box becomes its own network item.
                                if (parentParent != null)
                                {
                                    parentParent.SetInputTree(element.IndexInParentParent, ibb);

                                    if (element.IndexNetworkItem + 1 < element.CurrentNetwork.NetworkItemCount)
                                    {
                                        element.CurrentNetwork.InsertTree(element.IndexNetworkItem + 1, netTree);
                                    }
                                    else
                                    {
                                        element.CurrentNetwork.AppendTree(netTree);
                                    }
                                }
                                else
                                {
                                    element.CurrentNetwork.AppendTree(ibb);
                                }
                                // Head of the new branch line, appended last.
                                wiredOrVarDemux.VarId = varId;                                
                                wiredOrVarDemux.SetInputTree(0, null);
                                element.CurrentNetwork.AppendTree(wiredOrVarDemux);

                                newDemux = parentParent != null ? wiredOrVarDemux : subDemux;

                                // Normalization merges or collapses the freshly built AND boxes
                                // before branch numbers are recomputed.
                                NormalizeBoxTree(element.CurrentNetwork.GetTree(element.IndexNetworkItem));
                                NormalizeBoxTree(netTree);
                                UpdateBranchVarIds(element.CurrentNetwork);
                                // Removing and appending moves the edited network to the end of
                                // the list. GetNetwork and the argument arrays identify networks
                                // by Id, not by position.
                                ImplObj.RemoveNetwork(element.IndexCurrentNetwork);
                                ImplObj.AppendNetwork(element.CurrentNetwork);

                                newDemux.Id = newDemux.Id;
                                // Returns early and skips the common tail below, whose renumbering
                                // this branch already did.
                                demuxToConnect = wiredOrVarDemux;
                                return;
                            }
                        }
                    }
                    // Plain split of a box or operand selection. demux(selection) becomes the
                    // network item, the sub-demux replaces the selection in its parent, and the
                    // original tree follows. For item AND(x,y) with y selected, the network
                    // becomes [demux(y), AND(x,sub), head demux].
                    if (workObject is IBoxTreeBox || workObject.IsOperand())
                    {
                        demux.VarId = varId;
                        demux.SetInputTree(0, workObject);
                        element.CurrentNetwork.SetTree(element.IndexNetworkItem, demux);

                        subDemux.VarId = varId;
                        subDemux.SetInputTree(0, null);

                        // The selection has a parent, so the rest of the tree still exists and is
                        // reinserted after the demux.
                        if (parent != null)
                        {
                            parent.SetInputTree(element.IndexInParent, subDemux);
                            if (element.IndexNetworkItem + 1 < element.CurrentNetwork.NetworkItemCount)
                            {
                                element.CurrentNetwork.InsertTree(element.IndexNetworkItem + 1, netTree);
                            }
                            else
                            {
                                element.CurrentNetwork.AppendTree(netTree);
                            }
                        }
                        else
                        {
                            // The selection was the whole network item, so the sub-demux becomes
                            // its own item.
                            element.CurrentNetwork.AppendTree(subDemux);
                        }
                        wiredOrVarDemux.VarId = varId;                        
                        wiredOrVarDemux.SetInputTree(0, null);
                        element.CurrentNetwork.AppendTree(wiredOrVarDemux);

                        newDemux = parent != null ? wiredOrVarDemux : subDemux;
                    }
                    else if (workObject is IBoxTreeAssign)
                    {
                        // Assignment selection: the demux takes the right-hand side, and the
                        // assignment, placed after the demux, reads the sub-demux instead.
                        demux.VarId = varId;
                        demux.SetInputTree(0, (workObject as IBoxTreeAssign).RValue);
                        element.CurrentNetwork.SetTree(element.IndexNetworkItem, demux);

                        subDemux.VarId = varId;
                        subDemux.SetInputTree(0, null);
                        // The network item is expected to be the selected assignment itself.
                        Debug.Assert(netTree is IBoxTreeAssign);
                        (netTree as IBoxTreeAssign).RValue = subDemux;

                        if (element.IndexNetworkItem + 1 < element.CurrentNetwork.NetworkItemCount)
                        {
                            element.CurrentNetwork.InsertTree(element.IndexNetworkItem + 1, netTree);
                        }
                        else
                        {
                            element.CurrentNetwork.AppendTree(netTree);
                        }

                        wiredOrVarDemux.VarId = varId;
                        
                        wiredOrVarDemux.SetInputTree(0, null);
                        element.CurrentNetwork.AppendTree(wiredOrVarDemux);

                        newDemux = wiredOrVarDemux;
                    }
                }
                // Branch numbers are rebuilt for the whole network, which also refreshes
                // alreadyCreatedDemuxList.
                UpdateBranchVarIds(element.CurrentNetwork);
                ImplObj.RemoveNetwork(element.IndexCurrentNetwork);
                ImplObj.AppendNetwork(element.CurrentNetwork);
            }
            // Null when the implementation object is missing; otherwise the demux chosen above.
            demuxToConnect = newDemux;
        }
        
        /// <summary>
        /// Removes the network with this id only if it has no items. Indices come from a snapshot
        /// and are counted for every network.
        /// </summary>
        public void RemoveEmptyNetwork(ulong localId)
        {
            // Snapshot, so that RemoveNetwork does not change the collection being enumerated.
            var networks = ImplObj.NetworkList.ToList();
            int index = 0;
            foreach (INetwork network in networks)
            {
                // A network with content stays even when its id matches.
                if (network.Id == (long)localId && network.NetworkItemCount == 0)
                {
                    ImplObj.RemoveNetwork(index);
                }
                index++;
            }
        }

        /// <summary>
        /// Finds every fork in the network's trees with NWLBranchReferenceFinder and gives all
        /// demuxes of one fork the same VarId, numbering forks consecutively from one counter
        /// value. For two forks with demux ids {10,11,12} and {20,21} and counter value 5, one
        /// group gets 5 and the other 6. Networks with an active IL view are skipped and leave the
        /// list empty.
        /// </summary>
        private void UpdateBranchVarIds(INetwork inw)
        {            
            // Reset first, so that after the call the list only holds demuxes of this network.
            alreadyCreatedDemuxList = new List<IBoxTreeDemux>();            
                        
            // find all forks                                  
            LDictionary<int, LList<long>> branchRefBranchIds = new LDictionary<int, LList<long>>();
            {
                // The fork search runs only on networks without an active IL view; otherwise the
                // dictionary stays empty.
                INetworkWithIL inwil = inw as INetworkWithIL;
                if (inwil == null || !inwil.ILActive)
                {
                    for (int i = 0; i < inw.NetworkItemCount; i++)
                    {

                        IBoxTree ibt = inw.GetTree(i);
                        if (ibt != null)
                            ibt.Visit(new NWLBranchReferenceFinder(branchRefBranchIds));
                    }                                
                }
            }            

            // Only one value is drawn from the counter; later fork groups take the following
            // numbers.
            int branchId = ImplObj.GetNextBranchCounter();

            // Each dictionary entry is one fork, and all of its demux ids get the same number.
            foreach (KeyValuePair<int, LList<long>> forkLink in branchRefBranchIds)
            {
                foreach (object branchObject in forkLink.Value)
                {                    
                    // Each referenced id is expected to be a demux in this network.
                    var boxTreeBranchElement = inw.GetItemById((long)branchObject) as IBoxTreeDemux;
                    alreadyCreatedDemuxList.Add(boxTreeBranchElement);
                    boxTreeBranchElement.VarId = branchId;
                }
                branchId++;
            }            
        }

        /// <summary>
        /// Recursively tidies a tree and returns the node that should take its place, which may
        /// differ from the argument. Operands come back unchanged. An assignment whose right side
        /// is an empty wired box gets a TRUE operand. Wired boxes absorb nested boxes of the same
        /// type and collapse when they have one input or none. Other boxes get TRUE in place of
        /// empty wired inputs, and demuxes normalize their input. Any other node kind yields null.
        /// </summary>
        internal IBoxTree NormalizeBoxTree(IBoxTree ibt)
        {
            if (ibt is IBoxTreeOperand)
                return ibt;

            // For assignments only the right side can change; the assignment itself is always
            // returned.
            IBoxTreeAssign ibtAssign = ibt as IBoxTreeAssign;
            if (ibtAssign != null)
            {
                IBoxTreeBox ibtb1 = ibtAssign.RValue as IBoxTreeBox;
                // An empty wired box on the right side carries no condition and is replaced by the
                // constant BOOL TRUE.
                if (ibtb1 != null && _ld.IsWired(ibtb1, TypeHandlingMode.Reconstruct) && ibtb1.InputItemList.Length == 0)
                {
                    IBoxTreeOperand ibtbo = APEnvironment.CreateBoxTreeOperand();                    
                    ibtbo.Operand.OperandExpr = "TRUE";
                    ibtbo.Operand.Type = "BOOL";
                    ibtAssign.RValue = ibtbo;                   
                }
                else
                {
                    // The right side is replaced only when normalization produced a different
                    // node.
                    IBoxTree ibtRes = NormalizeBoxTree(ibtAssign.RValue);
                    if (ibtRes != ibtAssign.RValue)
                    {
                        ibtAssign.RValue = ibtRes;
                    }
                }
                return ibtAssign;
            }

            IBoxTreeBox ibox = ibt as IBoxTreeBox;

            if (ibox != null)
            {
                // Children are normalized first, so nested boxes are already flat when this box is
                // examined.
                IBoxTree[] aIbt = ibox.InputItemList;
                for (int iIbt = 0; iIbt < aIbt.Length; ++iIbt)
                {
                    IBoxTree res = NormalizeBoxTree(aIbt[iIbt]);
                    if (aIbt[iIbt] != res)
                    {
                        ibox.SetInputTree(iIbt, res);
                    }
                }

                // Wired boxes are flattened. A child box of the same type (compared in upper case
                // and trimmed) is replaced by its own inputs at the same position, so AND(a,
                // AND(b,c), d) becomes AND(a,b,c,d).
                if (_ld.IsWired(ibox, TypeHandlingMode.Reconstruct))
                {
                    // unterbaum flattenen
                    ibox.Instance.OperandExpr = null;

                    // Snapshot before merging. Walking it from the back keeps the lower indices
                    // valid while inputs are spliced in at iIbt.
                    aIbt = ibox.InputItemList;
                    // von hinten nach vorne!
                    for (int iIbt = aIbt.Length - 1; iIbt >= 0; --iIbt)
                    {
                        IBoxTreeBox ibtbIbt = aIbt[iIbt] as IBoxTreeBox;
                        if (ibtbIbt != null)
                        {
                            if (ibtbIbt.BoxType.ToUpperInvariant().Trim() == ibox.BoxType.ToUpperInvariant().Trim())
                            {
                                ibox.RemoveInputItem(iIbt);
                                IBoxTree[] aIbt2 = ibtbIbt.InputItemList;
                                for (int iIbt2 = 0; iIbt2 < aIbt2.Length; ++iIbt2)
                                {
                                    ibox.InsertInputItem(iIbt + iIbt2, aIbt2[iIbt2]);
                                }
                            }
                        }
                    }
                    // The count comes from the snapshot taken before merging, so a box with one
                    // input returns that input even if it was a same-type box. Example:
                    // AND(AND(b,c)) returns the inner AND(b,c).
                    if (aIbt.Length == 1)
                    {
                        return aIbt[0];
                    }
                    else if (aIbt.Length == 0)
                    {
                        // An empty wired box disappears.
                        return null;
                    }
                }
                else
                {
                    //----strippping empty wired input elements-----
                    aIbt = ibox.InputItemList;

                    // backwards because we want to strip from back to front!!!
                    for (int iIbt = aIbt.Length - 1; iIbt >= 0; --iIbt)
                    {
                        // Only direct children are checked. A non-wired box keeps its arity, so an
                        // empty wired child becomes TRUE instead of being removed.
                        IBoxTreeBox ibtbIbt = aIbt[iIbt] as IBoxTreeBox;
                        if (ibtbIbt != null && _ld.IsWired(ibtbIbt, TypeHandlingMode.Reconstruct) && ibtbIbt.InputItemList.Length == 0)
                        {
                            // Removing and inserting at the same index keeps the input's position.
                            ibox.RemoveInputItem(iIbt);
                            IBoxTreeOperand itboh = APEnvironment.CreateBoxTreeOperand();                            
                            itboh.Operand.OperandExpr = "TRUE";
                            itboh.Operand.Type = "BOOL";
                            ibox.InsertInputItem(iIbt, itboh);
                        }
                    }
                }
                return ibox;
            }

            // Demuxes keep their identity; only their input subtree is normalized and written
            // back.
            IBoxTreeDemux ibd = ibt as IBoxTreeDemux;

            if (ibd != null)
            {
                if (ibd.Input != null)
                {
                    IBoxTree res = NormalizeBoxTree(ibd.Input);
                    ibd.SetInputTree(0, res);
                }
                return ibt;
            }
            // Other node kinds, and null, give null.
            return null;
        }

        /// <summary>
        /// Returns how many outputs of the first box should feed the second through shared split
        /// points. The result is 2 when both box type names are longer than three characters and
        /// start with "SF_", otherwise 0. Callers act only on values above 1.
        /// </summary>
        internal int SmartAppend(IBoxTreeBox ibtbFirst, IBoxTreeBox ibtbSecond)
        {
            if ((ibtbFirst != null) && (ibtbFirst.BoxType.Length > 3) && (ibtbFirst.BoxType.Substring(0, 3) == "SF_") &&
                (ibtbSecond != null) && (ibtbSecond.BoxType.Length > 3) && (ibtbSecond.BoxType.Substring(0, 3) == "SF_"))
            {
                return 2;
            }
            return 0;
        }
        
        /// <summary>
        /// Converts the selected objects to their local ids. With no selection, the network id is
        /// used three times, so CreateArguments still has ids to write into the array.
        /// </summary>
        public void InsertGOB(GraphicalObjectBase gob, ulong selectedNetworkId, List<GraphicalObjectBase> selectedGobs, bool parallel, Pos pos)
        {
            if (selectedGobs.Count == 0)
            {
                selectedGobs = null;
            }
            var selectedIds = new List<ulong>();
            if (selectedGobs != null)
            {
                foreach (var selectedGob in selectedGobs)
                {
                    selectedIds.Add(selectedGob.LocalId);
                }
            }
            else
            {
                for (int i = 0; i < 3; i++)
                {
                    selectedIds.Add(selectedNetworkId);
                }
            }
            // Both overloads funnel into Insert.
            Insert(gob, selectedNetworkId, parallel, pos, selectedIds);            
        }

        /// <summary>
        /// Takes ids directly, as used for a demux, which has no graphical object of its own.
        /// </summary>
        public void InsertGOB(GraphicalObjectBase gob, ulong selectedNetworkId, List<ulong> selectedGobIdList, bool parallel, Pos pos)
        {
            Insert(gob, selectedNetworkId, parallel, pos, selectedGobIdList);
        }
        
        /// <summary>
        /// Dispatches by object kind and then registers the local id with the network sorter.
        /// Already processed objects are skipped. Blocks are placed at the beginning only for
        /// Pos.Begin and to the right otherwise. Coils, jumps and returns always go at the end as
        /// assignments. After every insertion the current network's branch numbers are recomputed.
        /// </summary>
        private void Insert(GraphicalObjectBase gob, ulong selectedNetworkId, bool parallel, Pos pos, List<ulong> selectedGobIdList)                            
        {
            if (_processedElements.Contains(gob.LocalId))
            {
                return;
            }
            // Contacts keep the requested position and the parallel flag, which picks AND or OR.
            if (gob is Contact)
            {
                InsertContact(gob as Contact, selectedNetworkId, selectedGobIdList, parallel, pos);
            }
            else if (gob is Block)
            {
                var posToUse = Pos.Right;
                if (pos == Pos.Begin)
                {
                    posToUse = Pos.Begin;
                }
                InsertBox(gob as Block, selectedNetworkId, selectedGobIdList, posToUse);
            }
            else if (gob is Coil || gob is Jump || gob is Return)
            {
                // Terminals ignore the requested position and the parallel flag.
                InsertAssign(gob, selectedNetworkId, selectedGobIdList, Pos.End, null);
            }
            else if (gob is OutVariable)
            {
                // An out-variable is inserted only when its source is an in-variable, a contact,
                // or a block with exactly one output whose formal parameter matches. Other sources
                // insert nothing but still reach the registration below.
                var connectionId = gob.GetInputConnections().FirstOrDefault().RefLocalId;
                // First object with the referenced id; when none matches, nothing is inserted.
                var refObject = _objects.Where(x => x.LocalId == connectionId).FirstOrDefault();
                if (refObject is InVariable)
                {
                    InsertAssign(gob, selectedNetworkId, selectedGobIdList, Pos.End, refObject);
                }
                else if (refObject is Block)
                {
                    // Despite the local name, this list holds the block's output variables.
                    var connectionInputPins = (refObject as Block).OutputVariables;
                    if (connectionInputPins.Count == 1)
                    {
                        if (connectionInputPins.First().FormalParameter == gob.GetInputConnections().First().FormalParameter)
                        {
                            InsertAssign(gob, selectedNetworkId, selectedGobIdList, Pos.End, null);
                        }
                    }
                }
                else if (refObject is Contact)
                {
                    // The contact is passed as the right-hand source, but InsertAssign uses a
                    // source only when it is an in-variable.
                    InsertAssign(gob, selectedNetworkId, selectedGobIdList, Pos.End, (Contact)refObject);
                }
            }
            else if (gob is RightPowerRail)
            { return; }
            // Terminals and ordinary elements are recorded separately with the network sorter,
            // which CalculateNetworkInsertionIndex and the comment passes query later. Ordinary
            // elements of a nested subtree network are not recorded.
            if (gob.IsTerminal(_ld))
            {
                _ld.NetworkSorter.AddTerminal(selectedNetworkId, gob.LocalId);
            }
            else if (selectedNetworkId != Common.SubTreeTempNetworkId)
            {
                _ld.NetworkSorter.AddLocalId(selectedNetworkId, gob.LocalId);
            }

            // Uses the network opened by InsertNetwork, not selectedNetworkId.
            INetwork network = GetNetwork(_currentNetworkId);
            UpdateBranchVarIds(network);
        }

        /// <summary>
        /// Builds the string array that CurrentElementSelection reads. Contacts: [negation 0/1,
        /// variable, pos, network id, last selected id, ids...], with ids from index 5. Terminals:
        /// [kind, variable or label, pos, network id, first selected id or the id of a matching
        /// inserted terminal, ids...]. Out-variables: six fixed slots, with ids copied from index
        /// 4. Blocks: ["", first input's formal parameter, input count, pos, network id, first id,
        /// ids...], with ids from index 6.
        /// </summary>
        private string[] CreateArguments(GraphicalObjectBase gob, ulong selectedNetworkId, List<ulong> selectedGobIds, Pos pos)
        {
            var idCount = 0;
            if (selectedGobIds != null)
            {
                idCount = selectedGobIds.Count;
            }
            string[] arguments = new string[0];
            int count = 5;
            if (gob is Contact)
            {
                var contact = gob as Contact;
                // Example: a negated contact on X in network 3 with selection [8] gives ["1", "X",
                // pos text, "3", "8", "8"].
                arguments = new string[5 + idCount];
                arguments[0] = "0";
                if (contact.Negated)
                {
                    arguments[0] = "1";
                }
                arguments[1] = contact.Variable;                
                arguments[2] = pos.ToString();
                arguments[3] = selectedNetworkId.ToString();
                // The last selected id is the element the contact is attached to; for a single
                // selection, first and last coincide.
                arguments[4] = selectedGobIds.Last().ToString();
                count = 5;
            }
            if (gob is Coil || gob is Jump || gob is Return)
            {
                arguments = new string[5 + idCount];
                arguments[0] = "assign";
                if (gob is Coil)
                {
                    var coil = gob as Coil;                    
                    // A set or reset coil stores its lowered storage name, which InsertAssign
                    // compares with "set" and "reset"; other coils keep "assign".
                    if (coil.Storage != StorageModifier.None)
                    {
                        arguments[0] = coil.Storage.ToString().ToLower();
                    }                    
                }
                else if (gob is Jump)
                {
                    arguments[0] = "jump";
                }
                else if (gob is Return)
                {
                    arguments[0] = "return";
                }
                // Starts from the first input's formal parameter, then prefers the jump label or
                // the coil variable.
                var variable = gob.GetInputConnections().FirstOrDefault().FormalParameter;
                if (gob is Jump)
                {
                    variable = (gob as Jump).Label;
                }
                else if (gob is Coil)
                {
                    variable = (gob as Coil).Variable;
                }

                arguments[1] = variable;
                arguments[2] = pos.ToString();
                arguments[3] = selectedNetworkId.ToString();
                arguments[4] = selectedGobIds.First().ToString();

                // if the assignment target is already in the network use the target
                var assignmentGob = GetAlreadyInsertedAssign(gob);
                // A processed coil, jump or return with the same input sources becomes the target,
                // so InsertAssign adds this terminal as another output of that assignment.
                if (assignmentGob != null)
                {
                    arguments[4] = assignmentGob.LocalId.ToString();
                }

                count = 5;
            }
            if (gob is OutVariable)
            {
                // Six slots with the first selected id in both 4 and 5. count 4 makes the id loop
                // below start at index 4, so the selected ids overwrite those two slots.
                arguments = new string[6];
                arguments[0] = "assign";
                arguments[1] = (gob as OutVariable).Expression;
                arguments[2] = pos.ToString();
                arguments[3] = selectedNetworkId.ToString();                
                arguments[4] = selectedGobIds.First().ToString();
                arguments[5] = selectedGobIds.First().ToString();
                count = 4;
            }
            if (gob is Block)
            {
                arguments = new string[6 + idCount];
                arguments[0] = "";
                // Formal parameter of the first input and the number of inputs; an input-less
                // block gets "" and "0".
                if (gob.GetInputConnections().Count() > 0)
                {
                    string formalParameter = gob.GetInputConnections().FirstOrDefault().FormalParameter;
                    arguments[1] = formalParameter == null ? string.Empty : formalParameter;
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
                count = 6;
            }
            // Copies every selected id after the fixed part, starting at count.
            var j = count;
            foreach (var selectedGobId in selectedGobIds)
            {
                arguments[j] = selectedGobId.ToString();
                j++;
            }
            return arguments;
        }

        /// <summary>
        /// The dummy contact of a nested subtree adds no node; it is only marked processed, so the
        /// walk treats it as inserted.
        /// </summary>
        private void InsertContact(Contact contact, ulong selectedNetworkId, List<ulong> selectedGobId, bool parallel, Pos pos)
        {
            if (contact.LocalId == Common.DummyContact)
            {
                MarkGobAsInserted(contact.LocalId);
                return;
            }
            // Contacts locate their attachment point through the last selected id written by
            // CreateArguments.
            string[] arguments = CreateArguments(contact, selectedNetworkId, selectedGobId, pos);
            InsertContact(arguments, parallel, contact.LocalId, contact.Edge);
        }

        /// <summary>
        /// Places a BOOL operand for the contact, flagged for negation and edge, next to the
        /// selected element, combining by AND in series or by OR in parallel. Cases: a selected
        /// range inside a wired box; no selection, which extends the last network item; a parent
        /// box of the same operator, which gets a new sibling; a parent demux or assignment, whose
        /// input is wrapped; and anything else, which is wrapped in place in a new AND/OR box. The
        /// network then moves to the end and the id is marked processed.
        /// </summary>
        private void InsertContact(string[] arguments, bool parallel, ulong localId, EdgeModifier edgeModifier)
        {
            var operatorCallType = string.Empty;
            Operator operatorAST = Operator.Zero;
            // Slot 0 holds "1" for negated contacts and "0" otherwise.
            var negated = Convert.ToInt32(arguments[0]) == 1;
            var variable = string.IsNullOrEmpty(arguments[1]) ? string.Empty : arguments[1];
            var posRelativeToElement = Pos.Right;
            // parallel is true only for the OR case of CreateSubTree.
            if (parallel)
            {
                operatorCallType = "OR";
                operatorAST = Operator.Or;
            }
            else
            {
                operatorCallType = "AND";
                operatorAST = Operator.And;
            }

            INWLImplementationObject implObj = ImplObj;
            if (implObj != null)
            {
                // 3 matches the position of the network id in the contact argument layout.
                CurrentElementSelection element = new CurrentElementSelection(arguments, 3, implObj, true, _objects, CurrentSubTreeIsParallel);
                if (element.IndexCurrentNetwork == -1)
                {
                    return;
                }
                // The operand carries the contact's local id, so lookups by id, such as
                // GetProcessedObjectsFromCurrentNetwork, find it.
                var boxTreeTr = APEnvironment.CreateBoxTreeOperand();
                boxTreeTr.Operand.Type = "BOOL";
                boxTreeTr.Id = (long)localId;
                if (boxTreeTr.Operand is IOperand2)
                {
                    ((IOperand2)boxTreeTr.Operand).Boolean = true;
                }
                // Storage modifiers are not used for contacts.
                Common.SetFlags(boxTreeTr.Flags, negated, edgeModifier, StorageModifier.None);
                if (!string.IsNullOrEmpty(variable))
                {
                    boxTreeTr.Operand.OperandExpr = variable;
                }
                if (element.WorkObject is IBoxTreeDemux && posRelativeToElement == Pos.Left)
                {
                    posRelativeToElement = Pos.Right;
                }
                else
                {
                    if (element.TypeOfFocusedElement == (long)TVFocusType.OutputConnection)
                    {
                        posRelativeToElement = Pos.Right;
                    }
                    if (element.WorkObject is IBoxTreeBox && element.TypeOfFocusedElement == (long)TVFocusType.SelectionFrame)
                    {
                        if (posRelativeToElement == Pos.Left || posRelativeToElement == Pos.Inside)
                        {
                            posRelativeToElement = Pos.Right;
                        }
                    }
                    else if (element.WorkObject is IBoxTreeOperand || element.WorkObject is IBoxTreeBox)
                    {
                        if (element.TypeOfFocusedElement == (long)TVFocusType.BoxTree)
                        {

                            posRelativeToElement = Pos.Right;
                        }
                    }
                    else if (element.WorkObject is IBoxTreeDemux && 
                        element.TypeOfFocusedElement == (long)TVFocusType.VarIdChip &&
                        posRelativeToElement == Pos.Inside)
                    { posRelativeToElement = Pos.Right; }
                    else if (element.TypeOfFocusedElement == (long)TVFocusType.OutputItemChip)
                    {
                        posRelativeToElement = Pos.Right;
                    }
                }
                // A selected range inside a wired box: the range moves into a copy of that box,
                // which is combined with the new contact and put back at the range start. For
                // wired AND [a,b,c] with b..c selected and parallel true, the box becomes [a,
                // OR(AND(b,c), contact)].
                BTRangeSelection beam = new BTRangeSelection(element);
                if (beam.RangeParent != null)
                {
                    IBoxTreeBox ibb = beam.RangeParent as IBoxTreeBox;
                    if (ibb != null && _ld.IsWired(ibb, TypeHandlingMode.Reconstruct))
                    {
                        var andOr = APEnvironment.CreateBoxTreeBox();
                        andOr.BoxType = ibb.BoxType.ToUpperInvariant().Trim();
                        andOr.CallType = ibb.CallType;
                        andOr.Instance.OperandExpr = null;
                        IBoxTree[] inputItems = ibb.InputItemList;
                        // Removing at StartIndex each time shifts the rest to the left, while the
                        // captured array still indexes the original order.
                        for (int i = beam.StartIndex; i <= beam.EndIndex; ++i)
                        {
                            andOr.AppendInputItem(inputItems[i]);
                            ibb.RemoveInputItem(beam.StartIndex);
                        }
                        var boxTreeAssgn = APEnvironment.CreateBoxTreeBox();
                        boxTreeAssgn.BoxType = operatorCallType;
                        boxTreeAssgn.CallType = operatorAST;
                        boxTreeAssgn.Instance.OperandExpr = null;
                        // Right or Down puts the existing range first and the contact second.
                        if (posRelativeToElement == Pos.Right || posRelativeToElement == Pos.Down)
                        {
                            boxTreeAssgn.AppendInputItem(andOr);
                            boxTreeAssgn.AppendInputItem(boxTreeTr);
                        }
                        else
                        {
                            boxTreeAssgn.AppendInputItem(boxTreeTr);
                            boxTreeAssgn.AppendInputItem(andOr);
                        }
                        // Normalization may merge the new box into its parent when both have the
                        // same wired type.
                        ibb.InsertInputItem(beam.StartIndex, boxTreeAssgn);
                        NormalizeBoxTree(element.CurrentNetwork.GetTree(element.IndexNetworkItem));
                        // Removing and appending moves the network to the end; the early return
                        // skips the general path below.
                        ImplObj.RemoveNetwork(element.IndexCurrentNetwork);
                        ImplObj.AppendNetwork(element.CurrentNetwork);
                        MarkGobAsInserted(localId);
                        return;
                    }
                }

                // Null when the selection is a raw operand rather than a tree node.
                var wo = element.WorkObject as IBoxTree;

                if (wo == null && element.WorkObject is IOperand)
                {
                    // possible operand contact, which is not captured by the "operator" catch 
                    // => we need to check for direct container and parents

                    IBoxTreeOperand contactContainer = null;
                    if (element.Parent is IBoxTreeBox)
                    {
                        IBoxTree[] inputItems = ((IBoxTreeBox)element.Parent).InputItemList;
                        if (element.IndexInParent >= 0 && element.IndexInParent < inputItems.Length)
                        {
                            contactContainer = inputItems[element.IndexInParent] as IBoxTreeOperand;
                        }
                    }
                    else if (element.Parent is IBoxTreeAssign && element.IndexInParent == 0)
                    {
                        contactContainer = ((IBoxTreeAssign)element.Parent).RValue as IBoxTreeOperand;
                    }
                    else if (element.Parent == null)
                    {
                        contactContainer = element.CurrentNetwork.GetTree(element.IndexNetworkItem) as IBoxTreeOperand;
                    }

                    // Used only when the container found actually owns the selected operand.
                    if (contactContainer != null && contactContainer.Operand == element.WorkObject)
                    {
                        wo = contactContainer;
                    }
                }

                // Nothing selected: the contact either starts the network or extends its last
                // item. With last item Y := a and a series contact b, the item becomes Y := AND(a,
                // b).
                if (element.WorkObject == null)
                {
                    // An empty network, or a null last item, gets the operand as its own item.
                    if (element.CurrentNetwork.NetworkItemCount == 0 || element.CurrentNetwork.GetTree(element.CurrentNetwork.NetworkItemCount - 1) == null)
                    {
                        element.CurrentNetwork.AppendTree(boxTreeTr);
                    }
                    else
                    {
                        var boxTreeAssgn = APEnvironment.CreateBoxTreeBox();
                        boxTreeAssgn.BoxType = operatorCallType;
                        boxTreeAssgn.CallType = operatorAST;
                        boxTreeAssgn.Instance.OperandExpr = null;
                        int oldNetItemIndStartTreeItem = element.CurrentNetwork.NetworkItemCount - 1;
                        var assgn = element.CurrentNetwork.GetTree(oldNetItemIndStartTreeItem) as IBoxTreeAssign;
                        // For an assignment the condition is its right side, so the new box goes
                        // there and the assignment stays the item.
                        if (assgn != null)
                        {
                            boxTreeAssgn.AppendInputItem(assgn.RValue);
                            boxTreeAssgn.AppendInputItem(boxTreeTr);
                            assgn.RValue = boxTreeAssgn;
                        }
                        else
                        {
                            boxTreeAssgn.AppendInputItem(element.CurrentNetwork.GetTree(oldNetItemIndStartTreeItem));
                            boxTreeAssgn.AppendInputItem(boxTreeTr);
                            element.CurrentNetwork.SetTree(oldNetItemIndStartTreeItem, boxTreeAssgn);
                        }
                    }
                }
                else if (wo != null)
                {
                    // The selection's parent already is the wanted operator, so the contact
                    // becomes a sibling: after the selection for Right, before it otherwise.
                    // Parent AND(a,b) with a selected gives AND(a, contact, b).
                    IBoxTreeBox ibb1 = element.Parent as IBoxTreeBox;
                    IBoxTreeDemux ibd = element.Parent as IBoxTreeDemux;
                    // The box type is compared in upper case and trimmed against "AND" or "OR".
                    if (ibb1 != null && ibb1.BoxType.ToUpperInvariant().Trim() == operatorCallType)
                    {
                        if (posRelativeToElement == Pos.Right)
                        {
                            ibb1.InsertInputItem(element.IndexInParent + 1, boxTreeTr);
                        }
                        else
                        {
                            ibb1.InsertInputItem(element.IndexInParent, boxTreeTr);
                        }
                    }
                    else if (ibd != null)
                    {
                        // Under a demux, the selection is wrapped and the wrapper becomes the
                        // demux's only input.
                        var boxTreeAssgn = APEnvironment.CreateBoxTreeBox();
                        boxTreeAssgn.BoxType = operatorCallType;
                        boxTreeAssgn.CallType = operatorAST;
                        boxTreeAssgn.Instance.OperandExpr = null;
                        if (posRelativeToElement == Pos.Right || posRelativeToElement == Pos.Down)
                        {
                            boxTreeAssgn.AppendInputItem(wo);
                            boxTreeAssgn.AppendInputItem(boxTreeTr);
                        }
                        else
                        {
                            boxTreeAssgn.AppendInputItem(boxTreeTr);
                            boxTreeAssgn.AppendInputItem(wo);
                        }
                        ibd.SetInputTree(0, boxTreeAssgn);
                    }
                    else if (wo is IBoxTreeAssign)
                    {
                        // A selected assignment keeps its place; its right side is combined with
                        // the contact.
                        IBoxTreeAssign assgn = element.WorkObject as IBoxTreeAssign;
                        var boxTreeAssgn = APEnvironment.CreateBoxTreeBox();
                        boxTreeAssgn.BoxType = operatorCallType;
                        boxTreeAssgn.CallType = operatorAST;
                        boxTreeAssgn.Instance.OperandExpr = null;
                        boxTreeAssgn.AppendInputItem(assgn.RValue);
                        boxTreeAssgn.AppendInputItem(boxTreeTr);
                        assgn.RValue = boxTreeAssgn;
                    }

                    else
                    {
                        // General case: the selection is wrapped in a new box, and the box goes
                        // where the selection was.
                        var boxTreeAssgn = APEnvironment.CreateBoxTreeBox();
                        boxTreeAssgn.BoxType = operatorCallType;
                        boxTreeAssgn.CallType = operatorAST;
                        boxTreeAssgn.Instance.OperandExpr = null;
                        if (posRelativeToElement == Pos.Right || posRelativeToElement == Pos.Down)
                        {
                            boxTreeAssgn.AppendInputItem(wo);
                            boxTreeAssgn.AppendInputItem(boxTreeTr);
                        }
                        else
                        {
                            boxTreeAssgn.AppendInputItem(boxTreeTr);
                            boxTreeAssgn.AppendInputItem(wo);
                        }
                        if (element.Parent == null)
                        {
                            // Inserting at the index and then removing at index+1 replaces the
                            // original, which moved one place down.
                            element.CurrentNetwork.InsertTree(element.IndexNetworkItem, boxTreeAssgn);
                            element.CurrentNetwork.RemoveNetworkItem(element.IndexNetworkItem + 1);
                        }
                        else if (ibb1 != null)
                        {
                            // The same insert-then-remove replacement inside a parent box whose
                            // operator differs from the wanted one.
                            ibb1.InsertInputItem(element.IndexInParent, boxTreeAssgn);
                            ibb1.RemoveInputItem(element.IndexInParent + 1);
                        }
                        else
                        {
                            // The remaining parent kind handled is an assignment, whose right side
                            // becomes the wrapper.
                            IBoxTreeAssign temp = element.Parent as IBoxTreeAssign;
                            if (temp != null)
                            {
                                temp.RValue = boxTreeAssgn;
                            }
                        }
                    }
                }
                // Every path that found the network ends here: the edited network moves to the
                // end, and the contact id is marked, which throws if it was marked before.
                ImplObj.RemoveNetwork(element.IndexCurrentNetwork);
                ImplObj.AppendNetwork(element.CurrentNetwork);
                MarkGobAsInserted(localId);
            }
        }
        
        /// <summary>
        /// Builds the terminal's argument array and places the assignment; gobRValue is used only
        /// for an out-variable fed by an in-variable.
        /// </summary>
        private void InsertAssign(GraphicalObjectBase gob, ulong selectedNetworkId, List<ulong> selectedGobId, Pos pos, GraphicalObjectBase gobRValue)
        {
            string[] arguments = CreateArguments(gob, selectedNetworkId, selectedGobId, pos);
            InsertAssign(arguments, gob, gobRValue);
        }

        /// <summary>
        /// Adds an output operand for a coil, jump, return or out-variable. Depending on the
        /// selection, it creates a new assignment whose right side is the selected tree, adds the
        /// output to an existing assignment, or inserts the assignment inside a box or under
        /// another assignment. The network then moves to the end of the list and the object id is
        /// marked processed.
        /// </summary>
        private void InsertAssign(string[] arguments, GraphicalObjectBase gobAssignment, GraphicalObjectBase gobRValue)
        {
            // The kind comes from slot 0 as written by CreateArguments: "jump", "return", "set",
            // "reset" or "assign".
            var jump = arguments[0] == "jump";
            var returnValue = arguments[0] == "return";
            var set = arguments[0] == "set";
            var reset = arguments[0] == "reset";            
            var variable = string.IsNullOrEmpty(arguments[1]) ? string.Empty : arguments[1];

            INWLImplementationObject implObj = ImplObj;
            if (implObj != null)
            {
                // 3 matches the position of the network id in the terminal argument layout.
                CurrentElementSelection element = new CurrentElementSelection(arguments, 3, implObj, true, _objects, CurrentSubTreeIsParallel);
                if (element.IndexCurrentNetwork == -1)
                {
                    return;
                }
                var boxTreeAssgn = APEnvironment.CreateBoxTreeAssign();
                // The output operand names the assigned variable, label or expression and carries
                // the jump, return, negation and storage flags.
                var outputItem = APEnvironment.CreateOperand();
                if (outputItem is IOperand2)
                {
                    ((IOperand2)outputItem).Boolean = true;
                }
                outputItem.Flags.Jump = jump;
                outputItem.Flags.Return = returnValue;
                bool negated = false;
                if (gobAssignment is Coil)
                {
                    negated = (gobAssignment as Coil).Negated;
                }
                // Set and reset become storage modifiers; negation comes only from coils.
                Common.SetFlags(outputItem.Flags, negated, EdgeModifier.None, set ? StorageModifier.Set : reset ? StorageModifier.Reset : StorageModifier.None);
                outputItem.Type = "BOOL";

                if (!string.IsNullOrEmpty(variable))
                {
                    outputItem.OperandExpr = variable;
                }
                boxTreeAssgn.Outputs.AppendOutputItem(outputItem);

                // Assignment at top level: an empty network, focus on an output connection or
                // output chip, or a selection without a parent.
                if ((element.CurrentNetwork.NetworkItemCount == 0) ||
                    (element.TypeOfFocusedElement == (long)TVFocusType.OutputConnection) ||
                    (element.TypeOfFocusedElement == (long)TVFocusType.OutputItemChip) ||
                    (element.Parent == null))
                {
                    // First item of an empty network. An out-variable fed by an in-variable
                    // becomes Out := In; other out-variables add nothing here.
                    if (element.CurrentNetwork.NetworkItemCount == 0)
                    {
                        // do we have a direct connection to an OutVariable?
                        if (gobAssignment is OutVariable)
                        {
                            if (gobRValue is InVariable)
                            {
                                var inVariableTree = APEnvironment.CreateBoxTreeOperand();
                                inVariableTree.Id = (long)gobAssignment.LocalId;
                                inVariableTree.Operand.OperandExpr = (gobRValue as InVariable).Expression;
                                boxTreeAssgn.RValue = inVariableTree;

                                element.CurrentNetwork.AppendTree(boxTreeAssgn);
                            }
                        }
                        else
                        {
                            // A coil in an empty network reads a terminator with a fresh id as its
                            // right side; jumps and returns read a BOOL operand that carries their
                            // own local id.
                            if (gobAssignment is Coil)
                            {
                                IBoxTreeTerminator boxTreeTer = APEnvironment.CreateBoxTreeTerminator();                                
                                boxTreeTer.SetInputTree(0, null);                                
                                boxTreeTer.Id = (long)_ld.UniqueIdGenerator.GetNextLocalId();
                                boxTreeAssgn.RValue = boxTreeTer;
                            }
                            else
                            {
                                var boxTreeTr = APEnvironment.CreateBoxTreeOperand();
                                boxTreeTr.Operand.Type = "BOOL";
                                boxTreeTr.Id = (long)gobAssignment.LocalId;
                                if (boxTreeTr.Operand is IOperand2)
                                {
                                    ((IOperand2)boxTreeTr.Operand).Boolean = true;
                                }
                                boxTreeAssgn.RValue = boxTreeTr;
                            }
                            element.CurrentNetwork.AppendTree(boxTreeAssgn);
                        }
                    }
                    else if (element.TypeOfFocusedElement == (long)TVFocusType.OutputConnection)
                    {
                        // Focused output connection: the whole network item becomes the right
                        // side, and the assignment takes its place.
                        IBoxTree temp = element.CurrentNetwork.GetTree(element.IndexNetworkItem);
                        boxTreeAssgn.RValue = temp;
                        element.CurrentNetwork.SetTree(element.IndexNetworkItem, boxTreeAssgn);
                    }
                    else if (element.CurrentNetwork.GetTree(element.IndexNetworkItem) is IBoxTreeAssign)
                    {
                        (element.CurrentNetwork.GetTree(element.IndexNetworkItem) as IBoxTreeAssign).Outputs.AppendOutputItem(outputItem);
                    }
                    else
                    {
                        // An existing assignment item just gains another output, as for several
                        // coils on one rung; any other item is wrapped as the right side of the
                        // new assignment.
                        boxTreeAssgn.RValue = element.CurrentNetwork.GetTree(element.IndexNetworkItem);
                        element.CurrentNetwork.SetTree(element.IndexNetworkItem, boxTreeAssgn);
                    }
                }
                else if (element.WorkObject is IBoxTreeAssign)
                {
                    (element.WorkObject as IBoxTreeAssign).Outputs.AppendOutputItem(outputItem);
                }
                else
                {
                    // A selection inside a tree (a selected assignment only gains the output
                    // above). Selecting the last input of an AND makes the whole AND the right
                    // side: AND(a,b,c) with c selected gives Y := AND(a,b,c) in the box's place.
                    // Selecting an earlier input wraps only that input: with b selected, the
                    // result is AND(a, (Y := b), c).
                    IBoxTreeBox ibb = element.Parent as IBoxTreeBox;
                    if (ibb != null && element.WorkObject is IBoxTree)
                    {
                        if (ibb.BoxType == "AND" && element.IndexInParent == ibb.InputItemList.Length - 1)
                        {
                            if (element.ParentParent != null)
                            {
                                element.ParentParent.SetInputTree(element.IndexInParentParent, boxTreeAssgn);
                            }
                            else
                            {
                                element.CurrentNetwork.SetTree(element.IndexNetworkItem, boxTreeAssgn);
                            }
                            boxTreeAssgn.RValue = element.Parent;
                        }
                        else
                        {
                            boxTreeAssgn.RValue = element.WorkObject as IBoxTree;
                            ibb.InsertInputItem(element.IndexInParent, boxTreeAssgn);
                            ibb.RemoveInputItem(element.IndexInParent + 1);
                        }
                    }
                    // Under an assignment, a selected operand is one of its outputs, so the new
                    // target is inserted among the outputs at that index, typed like the first
                    // output. Otherwise the new assignment is chained between the parent and the
                    // selection.
                    IBoxTreeAssign assgn = element.Parent as IBoxTreeAssign;
                    if (assgn != null)
                    {
                        if (element.WorkObject is IOperand)
                        {
                            outputItem = APEnvironment.CreateOperand();
                            outputItem.Flags.Jump = jump;
                            outputItem.Flags.Return = returnValue;
                            Common.SetFlags(outputItem.Flags, false, EdgeModifier.None, set ? StorageModifier.Set : reset ? StorageModifier.Reset : StorageModifier.None);
                            if (assgn.Outputs != null && assgn.Outputs.List != null && assgn.Outputs.List.Length != 0)
                            {
                                outputItem.Type = assgn.Outputs.List[0].Type;
                            }
                            if (!string.IsNullOrEmpty(variable))
                            {
                                outputItem.OperandExpr = variable;
                            }
                            assgn.Outputs.InsertOutputItem(element.IndexInParent, outputItem);
                        }
                        else
                        {
                            boxTreeAssgn.RValue = element.WorkObject as IBoxTree;
                            assgn.RValue = boxTreeAssgn;
                        }
                    }
                }
                // Common ending: the network moves to the end and the terminal is marked
                // processed.
                ImplObj.RemoveNetwork(element.IndexCurrentNetwork);
                ImplObj.AppendNetwork(element.CurrentNetwork);
                MarkGobAsInserted(gobAssignment.LocalId);

            }
        }


        /// <summary>
        /// pos only reaches the argument array; the tree placement below always receives Pos.Right.
        /// </summary>
        private void InsertBox(Block block, ulong selectedNetworkId, List<ulong> selectedGobId, Pos pos)
        {
            string[] arguments = CreateArguments(block, selectedNetworkId, selectedGobId, pos);
            InsertBox(arguments, block, Pos.Right, false);
        }

        /// <summary>
        /// Creates the box from the block and places it relative to the selection. Without a
        /// selection, or with an output connection in focus, it starts or extends the network item.
        /// Otherwise it may replace a selected box and take over its inputs and outputs, then wraps
        /// or replaces the selection according to the kinds of the selected node and its parent.
        /// Returns the new box's Id, which is the block's local id.
        /// </summary>
        internal long InsertBox(string[] arguments, Block block, Pos pos, bool bInsertEnEnoCommand)
        {
            if (block == null)
            { throw new ArgumentNullException("block"); }

            // As a root call, input 0 gets a terminator or an empty box, unless it is fed by an
            // in-variable; the placement below can then put the selected tree there.
            IBoxTreeBox boxToBeInserted = CreateBoxTreeBox(block, true);

            // 4 matches the position of the network id in the block argument layout.
            CurrentElementSelection element = new CurrentElementSelection(arguments, 4, ImplObj, true, _objects, CurrentSubTreeIsParallel);            
            bool bBlockWithoutEn = false;
                        
            // A selected box is a candidate for replacement, with its parameters taken over.
            IBoxTreeBox containerElement = element.WorkObject as IBoxTreeBox;
            
            // True when a box is selected with a focus other than the selection frame or the whole
            // box tree; several placements below then skip their wrapping case.
            var isContainerWithoutIO = false;
            if (containerElement != null)
            {
                if (element.TypeOfFocusedElement == (long)TVFocusType.SelectionFrame || element.TypeOfFocusedElement == (long)TVFocusType.BoxTree)
                {
                    isContainerWithoutIO = false;
                }
                else
                {
                    isContainerWithoutIO = true;
                }
            }
            // Replacement only happens when the box itself is in focus or nothing is.
            if (containerElement != null && !(element.TypeOfFocusedElement == (long)TVFocusType.Box || element.TypeOfFocusedElement == (long)TVFocusType.None))
            { containerElement = null; }
          
            // Top-level placement: no selection, or an output connection in focus.
            if (element.WorkObject == null || element.TypeOfFocusedElement == (long)TVFocusType.OutputConnection)
            {
                // In an empty network the box is the only item.
                if (element.CurrentNetwork.NetworkItemCount == 0)
                {
                    element.CurrentNetwork.AppendTree(boxToBeInserted);
                }
                else if (element.TypeOfFocusedElement == (long)TVFocusType.OutputConnection)
                {
                    IBoxTree a = element.CurrentNetwork.GetTree(element.IndexNetworkItem);
                    //insert the selected element in the current network this only applies to single element - and not to selections that include several elements.
                    if (boxToBeInserted.InputItemList.Length != 0)
                    {
                        boxToBeInserted.RemoveInputItem(0);
                        boxToBeInserted.InsertInputItem(0, a);
                    }
                    element.CurrentNetwork.SetTree(element.IndexNetworkItem, boxToBeInserted);
                }
                else
                {
                    // Two SF_ boxes in a row are linked through split points instead of one being
                    // nested inside the other.
                    int iSA = SmartAppend(boxToBeInserted, element.CurrentNetwork.GetTree(element.IndexNetworkItem) as IBoxTreeBox);
                    bool bAppended = false;
                    if (iSA > 1)
                    {
                        INWLImplementationObject inwim;
                        if ((inwim = ImplObj) != null)
                        {
                            // The first two outputs of the previous box and the first two inputs
                            // of the new box get the same split names. With a first counter value
                            // of 12, the custom format "_B0000" gives "_B0012" and then "_B0013";
                            // iNewIndex is incremented alongside a second counter call.
                            IBoxTreeBox prevTree = element.CurrentNetwork.GetTree(element.IndexNetworkItem) as IBoxTreeBox;
                            int iNewIndex = 0;
                            for (int iOld = 0; iOld < iSA; ++iOld)
                            {
                                if (iOld == 0)
                                {
                                    iNewIndex = inwim.GetNextBranchCounter();
                                }
                                else
                                {
                                    iNewIndex++;
                                    inwim.GetNextBranchCounter();
                                }
                                string sVarId = iNewIndex.ToString("_B0000");

                                IOperand opOld = APEnvironment.CreateOperand();
                                opOld.OperandExpr = sVarId;
                                // Replaces the output operand at the same index.
                                prevTree.Outputs.RemoveOutputItem(iOld);
                                prevTree.Outputs.InsertOutputItem(iOld, opOld);

                                IOperand opNew = APEnvironment.CreateOperand();
                                opNew.OperandExpr = sVarId;
                                //splitpunkt: verweist auf den Args-Eintrag des Fkt.-Blocks                                
                                element.CurrentNetwork.AppendSplitPoint(opNew);

                                ((IBoxTreeOperand)boxToBeInserted.InputItemList[iOld]).Operand.OperandExpr = sVarId;
                            }
                            // The new box is appended as its own network item.
                            element.CurrentNetwork.AppendTree(boxToBeInserted);
                            bAppended = true;
                        }
                    }                    
                    // Ordinary chaining: the selected network item becomes the box's first input,
                    // and the box takes its place; a box without inputs simply replaces the item.
                    if (!bAppended)
                    {
                        if (boxToBeInserted.InputItemList.Length != 0)
                        {
                            boxToBeInserted.RemoveInputItem(0);
                            boxToBeInserted.InsertInputItem(0, element.CurrentNetwork.GetTree(element.IndexNetworkItem));
                        }
                        element.CurrentNetwork.SetTree(element.IndexNetworkItem, boxToBeInserted);
                    }
                }
                // End of the top-level path: the network moves to the end, and the box's id, the
                // block's local id, is marked.
                ImplObj.RemoveNetwork(element.IndexCurrentNetwork);                                                 
                ImplObj.AppendNetwork(element.CurrentNetwork);
                MarkGobAsInserted((ulong)boxToBeInserted.Id);
            }
            else
            {
                // Replacing a selected box: the selected box's instance, inputs and outputs are
                // reused where they fit.
                if (containerElement != null)
                {
                    // A new box whose instance is "???" takes the instance expression of the box
                    // it replaces, if that expression is non-empty.
                    if (boxToBeInserted.Instance != null && boxToBeInserted.Instance.OperandExpr == "???" && containerElement.Instance != null && containerElement.Instance.OperandExpr != null && containerElement.Instance.OperandExpr.Trim().Length > 0)
                    {
                        boxToBeInserted.Instance.OperandExpr = containerElement.Instance.OperandExpr;
                    }

                    // take anything suitable out of container and its parent
                   
                    int boxToBeInsertedInputItemCount = boxToBeInserted.InputItemList.Length;
                    int containerElementInputItemCount = containerElement.InputItemList.Length;
                    var boxToBeInsertedInputParamNames = boxToBeInserted.InputParams.Names;
                    var containerElementInputParamNames = containerElement.InputParams.Names;
                    var boxToBeInsertedOutputParamNames = boxToBeInserted.OutputParams.Names;
                    var containerElementOutputParamNames = containerElement.OutputParams.Names;
                    // A box type without output parameters gets no outputs; bBlockWithoutEn later
                    // makes it replace the network item directly.
                    if (boxToBeInsertedOutputParamNames.Length == 0)
                    {

                        while (boxToBeInserted.Outputs.List.Length != 0)
                        {
                            boxToBeInserted.Outputs.RemoveOutputItem(0);
                        }
                        bBlockWithoutEn = true;
                    }
                    bool bParamsTakenOver = false;
                    // Same type and a call kind with named parameters (function block call,
                    // function or program): inputs and outputs are copied by parameter name. With
                    // names [IN, PT] on both boxes, the old IN and PT inputs land in the matching
                    // slots.
                    if ((containerElement.BoxType.ToUpperInvariant().Trim() == boxToBeInserted.BoxType.ToUpperInvariant().Trim()) && boxToBeInsertedInputParamNames != null && containerElementInputParamNames != null)
                    {
                        if ((containerElement.CallType == Operator.Call) || (containerElement.CallType == Operator.Function) || (containerElement.CallType == Operator.ProgramCall))
                        {
                            // Only names present in both boxes are matched; inserting then
                            // removing replaces slot i.
                            for (int i = 0; i < Math.Min(containerElementInputParamNames.Length, boxToBeInsertedInputParamNames.Length); i++)
                            {
                                string nameIn = boxToBeInsertedInputParamNames[i];
                                for (int j = 0; j < containerElementInputItemCount; j++)
                                {
                                    if (nameIn == containerElementInputParamNames[j])
                                    {
                                        boxToBeInserted.InsertInputItem(i, containerElement.InputItemList[j]);
                                        boxToBeInserted.RemoveInputItem(i + 1);
                                        break;
                                    }
                                }
                            }

                            // Outputs are matched by name the same way.
                            for (int i = 0; i < boxToBeInserted.Outputs.List.Length; i++)
                            {
                                string nameOut = boxToBeInsertedOutputParamNames[i];

                                for (int j = 0; j < containerElementOutputParamNames.Length; j++)
                                {
                                    if (nameOut == containerElementOutputParamNames[j])
                                    {
                                        // When the old output for this name is empty, every other
                                        // empty output slot of the new box first gets a fresh
                                        // operand, so after the copy only slot i is empty.
                                        if (containerElement.Outputs.List[j] == null)
                                        {
                                            for (int k = 0; k < boxToBeInserted.Outputs.List.Length; k++)
                                            {
                                                if (boxToBeInserted.Outputs.List[k] == null && k != i)
                                                {
                                                    IOperand op = APEnvironment.CreateOperand();
                                                    boxToBeInserted.Outputs.InsertOutputItem(k, op);
                                                    boxToBeInserted.Outputs.RemoveOutputItem(k + 1);
                                                }
                                            }
                                        }
                                        boxToBeInserted.Outputs.InsertOutputItem(i, containerElement.Outputs.List[j]);
                                        boxToBeInserted.Outputs.RemoveOutputItem(i + 1);
                                        break;
                                    }
                                }
                            }
                            if (Common.GetEnoByPropertyOrParam(boxToBeInserted))
                            {
                                int? eno = 0;
                                if (eno != null && eno != 0)
                                {
                                    boxToBeInserted.Outputs.RemoveOutputItem(eno.Value);
                                    boxToBeInserted.Outputs.InsertOutputItem(0, null);
                                }
                            }
                            bParamsTakenOver = true;
                        }
                    }
                    // Different types or call kinds: inputs and outputs are copied by position
                    // instead.
                    if (!bParamsTakenOver)
                    {
                        // Slots the new box already has are replaced. Extra inputs are appended
                        // only while an IBoxTreeBox2 allows more pins, and are dropped otherwise.
                        for (int i = 0; i < containerElement.InputItemList.Length; ++i)
                        {
                            if (i < boxToBeInsertedInputItemCount)
                            {
                                boxToBeInserted.RemoveInputItem(i);
                                boxToBeInserted.InsertInputItem(i, containerElement.InputItemList[i]);
                            }
                            else if (boxToBeInserted is IBoxTreeBox2 && i < (boxToBeInserted as IBoxTreeBox2).MaxInputPinCount)
                            {
                                boxToBeInserted.AppendInputItem(containerElement.InputItemList[i]);
                            }
                        }
                        // Outputs by position: existing slots are replaced, and further outputs
                        // are appended.
                        IOperand[] ops = containerElement.Outputs.List;
                        int oldOutputCount = boxToBeInserted.Outputs.List.Length;
                        for (int i = 0; i < ops.Length; i++)
                        {
                            if (i < oldOutputCount)
                            {
                                boxToBeInserted.Outputs.RemoveOutputItem(i); 
                            }
                            if (i < oldOutputCount)
                            {
                                boxToBeInserted.Outputs.InsertOutputItem(i, ops[i]);
                            }
                            else
                            {
                                boxToBeInserted.Outputs.AppendOutputItem(ops[i]);
                            }
                        }
                        // Outputs beyond the number of declared output parameters are dropped from
                        // the end.
                        int iNumNeededOut;
                        {
                            iNumNeededOut = boxToBeInserted.OutputParams.Names.Length;
                            for (int i = boxToBeInserted.Outputs.List.Length - 1; i >= iNumNeededOut; i--)
                            {
                                boxToBeInserted.Outputs.RemoveOutputItem(i);
                            }
                        }
                        // Missing inputs up to the declared input count are filled with empty
                        // operands.
                        int iNumNeeded = boxToBeInserted.InputParams.Names.Length;

                        for (int i = boxToBeInserted.InputItemList.Length; i < iNumNeeded; i++)
                        {
                            boxToBeInserted.AppendInputItem(APEnvironment.CreateBoxTreeOperand());
                        }
                        // Surplus inputs beyond the declared count are dropped from the end only
                        // when they hold the "???" text; other surplus inputs stay.
                        if (iNumNeeded > 0)
                        {
                            int iNumExisting = boxToBeInserted.InputItemList.Length;
                            IBoxTree[] nbt = boxToBeInserted.InputItemList;
                            for (int i = iNumExisting - 1; i >= iNumNeeded; i--)
                            {
                                IBoxTreeOperand ibtOp = nbt[i] as IBoxTreeOperand;
                                if (ibtOp != null && ibtOp.Operand.OperandExpr == "???")  // unspecified box operand text
                                {
                                    boxToBeInserted.RemoveInputItem(i);
                                }
                            }
                        }
                    }
                }

                // The selection is an assignment, so the box goes between it and its surroundings.
                if (element.WorkObject is IBoxTreeAssign)
                {
                    // In a box slot, the box takes the slot and the assignment becomes its first
                    // input.
                    if (element.Parent is IBoxTreeBox)
                    {
                        IBoxTreeBox ibb = element.Parent as IBoxTreeBox;
                        IBoxTree takenOutOfParent = ibb.InputItemList[element.IndexInParent];                        
                        ibb.SetInputTree(element.IndexInParent, boxToBeInserted);
                        if (boxToBeInserted.InputItemList.Length != 0)
                        {
                            boxToBeInserted.SetInputTree(0, takenOutOfParent);
                        }
                    }
                    else if (element.Parent is IBoxTreeAssign)
                    {
                        // Under another assignment, the box becomes the outer assignment's input
                        // and wraps the selected one; a box without inputs changes nothing.
                        IBoxTreeAssign current = element.WorkObject as IBoxTreeAssign;                        
                        IBoxTreeAssign highLevel = element.Parent as IBoxTreeAssign;
                        if (boxToBeInserted.InputItemList.Length != 0)
                        {
                            boxToBeInserted.SetInputTree(0, current);
                            highLevel.SetInputTree(0, boxToBeInserted);
                        }
                    }
                    else
                    {
                        // At top level or under another parent kind, the box wraps the
                        // assignment's right side: Y := a becomes Y := BOX(a, ...). Removing index
                        // 1 drops the box's original first input, which was pushed there.
                        IBoxTreeAssign current = element.WorkObject as IBoxTreeAssign;                        
                        boxToBeInserted.InsertInputItem(0, current.RValue);
                        if (boxToBeInserted.InputItemList.Length > 1)
                        {
                            boxToBeInserted.RemoveInputItem(1);
                        }
                        current.RValue = boxToBeInserted;                        
                    }
                }
                else if (element.WorkObject is IBoxTreeBox &&  
                    element.Parent is IBoxTreeDemux &&
                    !isContainerWithoutIO)
                {
                    // insert Box with Output OR Varchip as Parenttree
                    IBoxTreeBox tree = element.WorkObject as IBoxTreeBox;
                    IBoxTreeDemux parentDemux = element.Parent as IBoxTreeDemux;                    
                    // A selected box under a demux is wrapped by the new box, which then takes its
                    // slot in the demux.
                    boxToBeInserted.RemoveInputItem(0);
                    boxToBeInserted.InsertInputItem(0, tree);
                    parentDemux.SetInputTree(element.IndexInParent, boxToBeInserted);
                }
                else if (element.WorkObject is IBoxTreeDemux && element.Parent is IBoxTreeAssign)
                {
                    // A demux under an assignment is wrapped, and the box becomes the assignment's
                    // right side.
                    IBoxTreeDemux tree = element.WorkObject as IBoxTreeDemux;
                    IBoxTreeAssign parentAssign = element.Parent as IBoxTreeAssign;
                    boxToBeInserted.InsertInputItem(0, tree);
                    if (boxToBeInserted.InputItemList.Length > 1)
                    {
                        boxToBeInserted.RemoveInputItem(1);
                    }
                    parentAssign.RValue = boxToBeInserted;
                }
                else if (element.WorkObject is IBoxTreeDemux && element.Parent is IBoxTreeBox && !isContainerWithoutIO)
                {
                    // A demux inside a box is wrapped in place; a box without inputs changes
                    // nothing.
                    if (boxToBeInserted.InputItemList.Length != 0)
                    {
                        IBoxTreeDemux tree = element.WorkObject as IBoxTreeDemux;                        
                        IBoxTreeBox parentBox = element.Parent as IBoxTreeBox;                        
                        boxToBeInserted.RemoveInputItem(0);
                        boxToBeInserted.InsertInputItem(0, tree);                        
                        parentBox.SetInputTree(element.IndexInParent, boxToBeInserted);
                    }
                }
                else if (element.WorkObject is IBoxTreeBox && bBlockWithoutEn)
                {
                    // A box without outputs replaces the network item outright.
                    element.CurrentNetwork.RemoveNetworkItem(element.IndexNetworkItem);
                    element.CurrentNetwork.InsertTree(element.IndexNetworkItem, boxToBeInserted);
                }
                else if (element.WorkObject is IBoxTreeDemux)
                {
                    // A demux elsewhere is wrapped; the box is written back only when the demux is
                    // a network item or sits under another demux.
                    IBoxTreeDemux tree = element.WorkObject as IBoxTreeDemux;                    
                    if (boxToBeInserted.InputItemList.Length >= 1)
                    {                        
                        boxToBeInserted.RemoveInputItem(0);                                                
                        boxToBeInserted.InsertInputItem(0, tree);
                        if (element.Parent == null)
                        {
                            element.CurrentNetwork.SetTree(element.IndexNetworkItem, boxToBeInserted);
                        }
                        else if (element.Parent is IBoxTreeDemux)
                        {                            
                            (element.Parent as IBoxTreeDemux).SetInputTree(0, boxToBeInserted);                            
                        }
                    }
                }
                else if (element.Parent is IBoxTreeDemux)
                {
                    // Under a parent demux, a selected box is replaced by the new one, and the
                    // demux is written back as the network item.
                    IBoxTreeDemux tree = element.Parent as IBoxTreeDemux;                    
                    if (element.WorkObject is IBoxTreeBox)
                    {
                        tree.SetInputTree(0, boxToBeInserted);
                    }
                    element.CurrentNetwork.SetTree(element.IndexNetworkItem, tree);
                }
                else if (element.Parent == null)
                {
                    if (element.WorkObject != null)
                    {
                        // An operand at top level with Pos.Left is put into a new AND, after the
                        // box.
                        if (element.WorkObject is IBoxTreeOperand && pos == Pos.Left)
                        {
                            var wiredAnd = APEnvironment.CreateBoxTreeBox();                                                        
                            wiredAnd.BoxType = "AND";
                            wiredAnd.CallType = Operator.And;
                            wiredAnd.Instance.OperandExpr = null;
                            wiredAnd.AppendInputItem(boxToBeInserted);
                            wiredAnd.AppendInputItem(element.CurrentNetwork.GetTree(element.IndexNetworkItem));
                            element.CurrentNetwork.SetTree(element.IndexNetworkItem, wiredAnd);
                        }
                        else
                        {
                            // When no box is being replaced, the selected network item becomes the
                            // new box's first input.
                            if (containerElement == null)
                            {
                                if (boxToBeInserted.InputItemList.Length != 0)
                                {
                                    boxToBeInserted.RemoveInputItem(0);
                                    boxToBeInserted.InsertInputItem(0, element.CurrentNetwork.GetTree(element.IndexNetworkItem));
                                }
                            }
                            // The network item is replaced when the box has inputs, or when it has
                            // none and the network holds only one item.
                            if (boxToBeInserted.InputItemList.Length >= 1 || boxToBeInserted.InputItemList.Length == 0 && element.CurrentNetwork.NetworkItemCount == 1)
                            {
                                element.CurrentNetwork.SetTree(element.IndexNetworkItem, boxToBeInserted);
                            }
                        }
                    }
                    else
                    {
                        element.CurrentNetwork.RemoveNetworkItem(element.IndexNetworkItem);
                        if (element.IndexNetworkItem > element.CurrentNetwork.NetworkItemCount)
                        {
                            element.CurrentNetwork.AppendTree(boxToBeInserted);
                        }
                        else
                        {
                            element.CurrentNetwork.InsertTree(element.IndexNetworkItem, boxToBeInserted);
                        }
                    }
                }
                else
                {
                    // normal case: element is just a tree/operand within a tree; not the whole tree 
                    if (element.Parent is IBoxTreeBox)
                    {
                        // The selection is a node inside a box.
                        IBoxTreeBox parentParent = element.Parent as IBoxTreeBox;

                        // SF_ parent with the selection at index 0: the new box becomes a separate
                        // network item in front. It takes the parent's first two inputs and writes
                        // each result to a split name, and operands reading those names replace
                        // the inputs in the parent.
                        int iSA = SmartAppend(parentParent, boxToBeInserted);
                        if (iSA > 1 && element.IndexInParent == 0)
                        {
                            INWLImplementationObject inwim;
                            if ((inwim = ImplObj) != null)
                            {
                                // Inputs are read before they are replaced with operands below;
                                // the loop also stops at the shorter of the two input lists.
                                IBoxTree[] inputItemsOld = parentParent.InputItemList;
                                int iNewIndex = 0;
                                for (int iOld = 0; iOld < iSA && iOld < inputItemsOld.Length && iOld < boxToBeInserted.InputItemList.Length; ++iOld)
                                {
                                    boxToBeInserted.SetInputTree(iOld, inputItemsOld[iOld]);
                                    if (iOld == 0)
                                    {
                                        iNewIndex = inwim.GetNextBranchCounter();
                                    }
                                    else
                                    {
                                        iNewIndex++;
                                        inwim.GetNextBranchCounter();
                                    }
                                    // Same naming scheme as the top-level SF_ case, for example
                                    // _B0012 and _B0013.
                                    string sVarId = iNewIndex.ToString("_B0000");

                                    IOperand opNew = APEnvironment.CreateOperand();
                                    opNew.OperandExpr = sVarId;
                                    boxToBeInserted.Outputs.RemoveOutputItem(iOld);
                                    boxToBeInserted.Outputs.InsertOutputItem(iOld, opNew);

                                    //splitpunkt: verweist auf den Args-Eintrag des Fkt.-Blocks                                    
                                    opNew = APEnvironment.CreateOperand();
                                    opNew.OperandExpr = sVarId;
                                    // One split point per moved input, placed in order after the
                                    // position of the network item.
                                    element.CurrentNetwork.InsertSplitPoint(element.IndexNetworkItem + iOld, opNew);

                                    IBoxTreeOperand opCI = APEnvironment.CreateBoxTreeOperand();
                                    opCI.Operand.OperandExpr = sVarId;
                                    parentParent.SetInputTree(iOld, opCI);
                                }
                                // The new box goes in front of the parent's network item, which
                                // now reads its results through the split operands.
                                element.CurrentNetwork.InsertTree(element.IndexNetworkItem, boxToBeInserted);
                            }

                        }
                        else
                        {
                            // wiredbox != parenttree (which is a common wiredbox) 
                            //and insert an element at index 1 with the name of the target - otherwise it doesn't work with the TRUE-Box-insertion
                            if (element.WorkObject is IBoxTreeOperand && 
                                element.TypeOfFocusedElement == (long)TVFocusType.Box &&
                                containerElement == null &&
                                _ld.IsWiredAnd(parentParent, TypeHandlingMode.Reconstruct))
                            {
                                // Box inside a wired AND with an operand selected: everything up
                                // to the selection (including it for Pos.Right) becomes a new AND
                                // that feeds the box's first input. Parent AND[a,b,c] with b at
                                // index 1 and Pos.Right gives AND[BOX(AND[a,b]), c].
                                IBoxTreeBox wiredAnd = APEnvironment.CreateBoxTreeBox();
                                int index = 0; 
                                if (pos == Pos.Right)
                                { index = 1; }
                                wiredAnd.BoxType = "AND";
                                wiredAnd.CallType = Operator.And;
                                wiredAnd.Instance.OperandExpr = null;
                                IBoxTree[] inputItemsOld = parentParent.InputItemList;
                                // Removing index 0 each time takes the leading inputs in order,
                                // while the captured array keeps the original positions.
                                for (int i = 0; i < (element.IndexInParent + index); ++i)
                                {
                                    wiredAnd.AppendInputItem(inputItemsOld[i]);
                                    parentParent.RemoveInputItem(0);
                                }
                                if (wiredAnd.InputItemList.Length != 0)
                                {
                                    boxToBeInserted.InsertInputItem(0, wiredAnd);
                                    if (boxToBeInserted.InputItemList.Length > 1)
                                    {
                                        boxToBeInserted.RemoveInputItem(1);
                                    }
                                }
                                // When every input moved, the box is appended; otherwise it goes
                                // to the front of what is left.
                                if ((element.IndexInParent + index) >= inputItemsOld.Length)
                                {
                                    parentParent.AppendInputItem(boxToBeInserted);
                                }
                                else
                                {
                                    parentParent.InsertInputItem(0, boxToBeInserted);
                                }
                                IBoxTree pref;
                                // Normalization may flatten or collapse the parent; the network
                                // item is replaced only when it changed.
                                pref = NormalizeBoxTree(element.CurrentNetwork.GetTree(element.IndexNetworkItem));
                                if (pref != element.CurrentNetwork.GetTree(element.IndexNetworkItem))
                                {
                                    element.CurrentNetwork.SetTree(element.IndexNetworkItem, pref);
                                }
                            }
                            else
                            {
                                // Other selections in a box: the selected input becomes the box's
                                // first input unless a box is being replaced, and the box takes
                                // the selection's slot.
                                if (containerElement == null)
                                {
                                    boxToBeInserted.InsertInputItem(0, parentParent.InputItemList[element.IndexInParent]);
                                    if (boxToBeInserted.InputItemList.Length > 1)
                                    {
                                        boxToBeInserted.RemoveInputItem(1);
                                    }
                                }
                                parentParent.InsertInputItem(element.IndexInParent, boxToBeInserted);
                                parentParent.RemoveInputItem(element.IndexInParent + 1);
                            }
                        }
                    }
                    else 
                    {
                        // The selection sits under an assignment.
                        IBoxTreeAssign parentParent = element.Parent as IBoxTreeAssign;
                        if (parentParent != null)
                        {
                            // An operand selected with Box focus, not to the right, with no box
                            // being replaced, gives the right side AND(box, old right side).
                            // Otherwise the box wraps the right side.
                            if (element.WorkObject is IBoxTreeOperand && element.TypeOfFocusedElement == (long)TVFocusType.Box && pos != Pos.Right && containerElement == null)
                            {
                                var wiredAnd = APEnvironment.CreateBoxTreeBox();
                                wiredAnd.BoxType = "AND";
                                wiredAnd.CallType = Operator.And;
                                wiredAnd.Instance.OperandExpr = null;
                                wiredAnd.AppendInputItem(boxToBeInserted);
                                wiredAnd.AppendInputItem(parentParent.RValue);
                                parentParent.RValue = wiredAnd;
                            }
                            else
                            {
                                if (containerElement == null)
                                {
                                    boxToBeInserted.InsertInputItem(0, parentParent.RValue);
                                    if (boxToBeInserted.InputItemList.Length > 1)
                                    {
                                        boxToBeInserted.RemoveInputItem(1);
                                    }
                                }
                                parentParent.RValue = boxToBeInserted;
                            }
                        }
                    }
                }
                // Every path below the top level also ends here: the network moves to the end and
                // the box id is marked.
                ImplObj.RemoveNetwork(element.IndexCurrentNetwork);
                ImplObj.AppendNetwork(element.CurrentNetwork);                
                MarkGobAsInserted((ulong)boxToBeInserted.Id);
            }
            // Set from block.LocalId in CreateBoxTreeBox.
            return boxToBeInserted.Id;
        }

        /// <summary>
        /// Translates a block into a box node whose Id is the block's local id. It sets the call
        /// type from the FBD call type string, or from scanning the type name when there is none,
        /// then the instance name, the input parameters with their input trees, and the output
        /// parameters with their output operands. Inputs not fed by a single in-variable (other
        /// than the main input of a root call) are built as subtrees by a nested ImportVisitor, and
        /// their objects are marked processed in this visitor.
        /// </summary>
        private IBoxTreeBox CreateBoxTreeBox(Block block, bool isRootCall)
        {
            ulong localIdBlock = block.LocalId;
            string fbdCallType = block.FBDCallType;
            string typeName = block.TypeName;
            string instName = block.InstanceName;
            IList<BoxInputVariable> inps = block.InputVariables;
            IList<BoxOutputVariable> outs = block.OutputVariables;

            IBoxTreeBox result = APEnvironment.CreateBoxTreeBox();
            result.Id = (long)localIdBlock;

            if (fbdCallType != null)
            {
                switch (fbdCallType)
                {
                    case "program": result.CallType = Operator.ProgramCall; break;
                    case "functionblock": result.CallType = Operator.Call; break;
                    case "function": result.CallType = Operator.Function; break;
                    case "action": result.CallType = Operator.ActionCall; break;
                    case "method": result.CallType = Operator.MethodCall; break;
                    case "super": result.CallType = Operator.SuperCall; break;
                    // Operator blocks: the first token of the type name decides the operator;
                    // anything else gives Operator.Zero.
                    case "operator":
                        IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(typeName, false, false, false, false);
                        IToken tkn;
                        if (scanner.GetNext(out tkn) == TokenType.Op)
                        {
                            result.CallType = scanner.GetOperator(tkn);
                        }
                        else result.CallType = Operator.Zero;
                        break;
                    // An execute block becomes an EXECUTE box that carries the block's ST code in
                    // a snippet, when the box supports IBoxTreeBox8.
                    case "execute":
                        result.CallType = Operator.Zero;
                        result.BoxType = "EXECUTE";
                        IBoxTreeBox8 ibtb8 = result as IBoxTreeBox8;
                        if (ibtb8 != null)
                        {
                            ibtb8.ProvidesSTSnippet = true;
                            fbdCallType = "execute";
                            ibtb8.STSnippet = APEnvironment.CreateSTSnippet();
                            ibtb8.STSnippet.Initialize();
                            ibtb8.STSnippet.Snippet.TextDocument.SetUniqueIdGenerator(_ld.OwnerObject.UniqueIdGenerator);
                            ibtb8.STSnippet.Snippet.TextDocument.Text = block.STCode;                            
                        }
                        break;

                    default: result.CallType = Operator.Zero; break;
                }
            }
            else if (typeName != null)
            {

                // No call type given: when the scanner matches a left parenthesis, the box is a
                // call with an instance name or a function without one; an operator token gives
                // that operator.
                IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(typeName, false, false, false, false);
                IToken tkn;
                if (scanner.Match(TokenType.Lpar, false, out tkn) > 0)
                {
                    if (instName != null)
                        result.CallType = Operator.Call; // Call
                    else
                        result.CallType = Operator.Function;
                    // Function Call
                }
                else if (tkn.Type == TokenType.Op)
                {
                    result.CallType = scanner.GetOperator(tkn);
                }
                else
                    result.CallType = Operator.Zero;
            }
            else
                result.CallType = Operator.Zero;

            // BoxType takes the type name whenever one exists; the instance is cleared first and
            // set only when a name exists.
            if (typeName != null) result.BoxType = typeName;
            result.Instance.OperandExpr = null;
            if (instName != null && result.Instance != null)
            {
                result.Instance.OperandExpr = instName;
            }

            if (inps != null && result.InputParams != null)
            {
                // A first input named "en" in any case switches on the box's EN flag.
                if (inps.Count > 0 && inps[0].FormalParameter.ToLowerInvariant() == "en" && result is IBoxTreeBox5)
                {
                    (result as IBoxTreeBox5).En = true;
                }
                // Each input appends its parameter name, empty for null, and then its input tree.
                for (int i = 0; i < inps.Count; i++)
                {
                    // transform parameters
                    string parName = inps[i].FormalParameter;
                    if (parName == null)
                    {
                        parName = string.Empty;
                    }
                    result.InputParams.AppendParam(parName, string.Empty);
                    
                    // Source of the input's first connection.
                    ulong localIdInput = inps[i].ConnectionPointIn.ConnectionsOrExpression.GetInputConnections()[0].RefLocalId;
                    var gobInput = _objects.Where(x => x.LocalId == localIdInput).FirstOrDefault();
                    // Main input of a root call not fed by an in-variable: a terminator when it
                    // hangs on the left power rail, otherwise an empty box that InsertBox can
                    // replace with the selected tree.
                    if (i == 0 & isRootCall && !(gobInput is InVariable))
                    {
                        if (gobInput is LeftPowerRail)
                        {
                            IBoxTreeTerminator boxTreeTer = APEnvironment.CreateBoxTreeTerminator();
                            boxTreeTer.SetInputTree(0, null);
                            result.AppendInputItem(boxTreeTer);
                        }
                        else
                        {
                            IBoxTreeBox boxTreeBox = APEnvironment.CreateBoxTreeBox();
                            result.AppendInputItem(boxTreeBox);
                        }
                    }
                    else
                    {
                        // All sources of this input; more than one means several wires join here.
                        List<ulong> inputIdList = new List<ulong>();
                        foreach (var connection in inps[i].ConnectionPointIn.ConnectionsOrExpression.GetInputConnections())
                        {
                            inputIdList.Add(connection.RefLocalId);
                        }
                        gobInput = _objects.Where(x => x.LocalId == localIdInput).FirstOrDefault();
                        // A single in-variable becomes an operand with the variable's expression
                        // and the input's negation, edge and storage flags.
                        if (inputIdList.Count == 1 && gobInput is InVariable)
                        {
                            IBoxTreeOperand boxTreeOp = APEnvironment.CreateBoxTreeOperand();
                            var inVariable = gobInput as InVariable;
                            boxTreeOp.Operand.OperandExpr = inVariable.Expression;
                            Common.SetFlags(boxTreeOp.Flags, inps[i].Negated, inps[i].Edge, inps[i].Storage);
                            result.AppendInputItem(boxTreeOp);
                        }
                        else if (inputIdList.Count >= 1) // normal subtree-element
                        {
                            // Any other input is built as its own subtree. gobsAllreadyAdded
                            // collects predecessors including sub boxes and
                            // boxSubTreeGobListOfTreeOnly those reached without them; both are
                            // extended with the coils, jumps and returns fed by their members.
                            var gobsAllreadyAdded = new List<GraphicalObjectBase>();
                            var boxSubTreeGobListOfTreeOnly = new List<GraphicalObjectBase>();
                            foreach (var localIdInput1 in inputIdList)
                            {
                                GraphicalObjectBase gobMain = _objects.Where(x => x.LocalId == localIdInput1).FirstOrDefault();
                                gobsAllreadyAdded.Add(gobMain);
                                boxSubTreeGobListOfTreeOnly.Add(gobMain);
                                GetPredecessors(gobMain, gobsAllreadyAdded, true, false);
                                GetPredecessors(gobMain, boxSubTreeGobListOfTreeOnly, false, false);

                                // Called inside the loop, so terminals fed by any predecessor
                                // found so far are each added once.
                                AddAssignments(gobsAllreadyAdded);
                                AddAssignments(boxSubTreeGobListOfTreeOnly);
                            }
                            // The object with local id 0, if collected, is moved to the end of the
                            // list.
                            GraphicalObjectBase gobRightPowerRail = gobsAllreadyAdded.Where(x => x.LocalId == 0).FirstOrDefault();
                            if (gobRightPowerRail != null)
                            {
                                gobsAllreadyAdded.RemoveAll(x => x.LocalId == 0);
                                gobsAllreadyAdded.Add(gobRightPowerRail);
                            }
                            // Marking them in this visitor keeps the outer walk from inserting
                            // them a second time; the subtree mark feeds
                            // IsGobPartOfSubTreeContext.
                            foreach (var gobMain in gobsAllreadyAdded)
                            {
                                MarkGobAsInserted(gobMain.LocalId);
                                MarkGobAsSubTreeElement(gobMain.LocalId);
                            }

                            // The subtree is built in a separate implementation object, so the
                            // current network is not touched.
                            INWLImplementationObject tmpImlObject = APEnvironment.CreateNWLImplementationObject();
                            // The dummy contact is built on the block input's connection point;
                            // InsertContact only marks it, and CreateSubTree stops when it reaches
                            // it.
                            var dummyContact = CreateDummyGob(inps[i]);
                            gobsAllreadyAdded.Add(dummyContact);
                            ImportVisitor visitor = new ImportVisitor(tmpImlObject, _ld, gobsAllreadyAdded);
                            // First collected object that is an in-variable or the left power
                            // rail, or that has no inputs.
                            var startingGob = GetStartingGob(boxSubTreeGobListOfTreeOnly);
                            if (startingGob == null)
                            {
                                throw new Exception(Resources.ImportVisitor_CreateBoxTreeBox_The_calculation_of_the_starting_element_of_the_subTree_failed);
                            }
                            // Builds under the temporary subtree network id, which keeps the
                            // sorter from recording the subtree's ordinary elements.
                            visitor.CreateNetwork(Common.SubTreeTempNetworkId, startingGob, true);
                            // The subtree is the first tree of the temporary object's first
                            // network.
                            IBoxTree subTree = visitor.ImplObj.GetNetwork(0).GetTree(0);
                            // The input's negation, edge and storage go on the subtree's root
                            // node.
                            Common.SetFlags(subTree.Flags, inps[i].Negated, inps[i].Edge, inps[i].Storage);
                            result.AppendInputItem(subTree);
                        }
                    }
                }
            }

            // Outputs: a first output named "eno" switches on ENO.
            if (outs != null && result.OutputParams != null)
            {
                if (outs.Count > 0 && outs[0].FormalParameter.ToLowerInvariant() == "eno" && result is IBoxTreeBox5)
                {
                    (result as IBoxTreeBox5).Eno = true;
                }
                int i = 0;
                foreach (BoxOutputVariable oo in outs)
                {
                    string parName = oo.FormalParameter;
                    if (parName == null)
                    {
                        parName = string.Empty;
                    }
                    // A terminal block with a single output gets no output parameter and no output
                    // slot.
                    if (!block.IsTerminal(_ld) || (block.IsTerminal(_ld) && outs.Count > 1))
                    {
                        result.OutputParams.AppendParam(parName, string.Empty);
                    }
                    // Output slot 0 is left empty (null); later outputs become operands with the
                    // connected expression and flags. Outputs [Q, ET] of a non-terminal block give
                    // slots [null, ET's expression].
                    if (i == 0)
                    {
                        if (!block.IsTerminal(_ld) || (block.IsTerminal(_ld) && outs.Count > 1))
                        {
                            result.Outputs.InsertOutputItem(0, null);
                        }
                    }
                    else
                    {
                        IOperand opOut = APEnvironment.CreateOperand();
                        opOut.OperandExpr = oo.ConnectionPointOut.Expression;
                        Common.SetFlags(opOut.Flags, oo.Negated, oo.Edge, oo.Storage);
                        result.Outputs.AppendOutputItem(opOut);
                    }
                    i++;
                }
            }
            return result;
        }

        /// <summary>
        /// Extends the list with the coils, returns and jumps fed directly by any listed object,
        /// each added once. They are collected first because the list cannot change while it is
        /// enumerated.
        /// </summary>
        private void AddAssignments(List<GraphicalObjectBase> gobList)
        {
            var toAdd = new List<GraphicalObjectBase>();
            foreach (var gobStart in gobList)
            {
                var sucs = GetSuccessors(gobStart, false, false);
                foreach (var gobSuccessor in sucs)
                {
                    if (gobSuccessor is Coil || gobSuccessor is Return || gobSuccessor is Jump)
                    {
                        if ((!gobList.Contains(gobSuccessor)) && (!toAdd.Contains(gobSuccessor)))
                        {
                            toAdd.Add(gobSuccessor);
                        }
                    }
                }
            }
            gobList.AddRange(toAdd);
        }

        /// <summary>
        /// Creates a contact with the DummyContact id and the given input's connection point, with
        /// no negation and no edge or storage; it closes a nested subtree at the block input.
        /// </summary>
        private Contact CreateDummyGob(BoxInputVariable boxInputVariable)
        {
            return new Contact(null, null, null, Common.DummyContact, 0, 0, null, boxInputVariable.ConnectionPointIn, false, "__dummy", EdgeModifier.None, StorageModifier.None);            
        }

        /// <summary>
        /// Walks the list in collection order and returns the first in-variable, left power rail or
        /// object without inputs; returns null if none, which CreateBoxTreeBox reports as an
        /// exception.
        /// </summary>
        private GraphicalObjectBase GetStartingGob(List<GraphicalObjectBase> boxSubTreeGobListOfTreeOnly)
        {
            foreach (var gobMain in boxSubTreeGobListOfTreeOnly)
            {
                if ((gobMain is InVariable) || gobMain is LeftPowerRail || gobMain.GetInputConnections().Count() == 0)
                {
                    return gobMain;
                }
            }
            return null;
        }

        /// <summary>
        /// Finds the top-level blocks and collects every object that feeds their non-main inputs,
        /// without duplicates and without the left power rail. Searches that ignore subtree objects
        /// then skip these objects.
        /// </summary>
        public void PrepareSubTreeGobs()
        {
            var blocks = _objects.Where(x => x is Block).ToList<GraphicalObjectBase>();            
            var superBlocks = CalculateSuperBlocks(blocks);
            foreach (var superBlock in superBlocks)
            {
                var boxSubTreeGobList = new List<GraphicalObjectBase>();
                // ignoreMainInput true drops the main input of the top block itself; deeper levels
                // keep all their inputs.
                GetPredecessors(superBlock, boxSubTreeGobList, true, true);
                foreach (var gob in boxSubTreeGobList)
                {
                    if (!SubTreeGobList.Contains(gob))
                    {
                        SubTreeGobList.Add(gob);
                    }
                }
                // remove the left power rail
                var leftPowerRail = SubTreeGobList.Where(x => x is LeftPowerRail).FirstOrDefault();
                // Only the first left power rail in the list is removed per block.
                if (leftPowerRail != null)
                {
                    SubTreeGobList.Remove(leftPowerRail);
                }
            }
        }

        /// <summary>
        /// Peels off top-level blocks one at a time. It starts from the first remaining block,
        /// switches to any other block whose predecessors contain the current pick, keeps the pick
        /// if it has inputs, and then removes the pick and every block upstream of it. For B1
        /// feeding B2, the pick moves from B1 to B2, B2 is kept, and B1 is removed with it.
        /// </summary>
        private List<GraphicalObjectBase> CalculateSuperBlocks(List<GraphicalObjectBase> gobBlockList)
        {
            var resultingSuperBlocks = new List<GraphicalObjectBase>();
            if (gobBlockList == null || gobBlockList.Count == 0) { return resultingSuperBlocks; }
            var countBefore = 0;
            var countAfter = 0;
            do
            {
                countBefore = gobBlockList.Count;
                GraphicalObjectBase superBlock = gobBlockList.First();
                var gobsAllreadyAdded = new List<GraphicalObjectBase>();
                foreach (var gobMain in gobBlockList)
                {
                    if (gobMain != superBlock)
                    {
                        // The predecessor list is not cleared between blocks, so the test also
                        // sees predecessors of blocks examined earlier in this pass.
                        GetPredecessors(gobMain, gobsAllreadyAdded, true, true);
                        // found a new super block
                        if (gobsAllreadyAdded.Contains(superBlock))
                        {
                            superBlock = gobMain;
                        }
                    }
                }
                // add it when it has at least one input connection; remove it from the block-list
                if (superBlock.GetInputConnections().Count() > 0)
                {
                    // Blocks without inputs are removed without becoming top-level blocks.
                    resultingSuperBlocks.Add(superBlock);
                }
                gobBlockList.Remove(superBlock);

                // remove all block gobs from a block tree                
                gobsAllreadyAdded.Clear();
                // Every block upstream of the pick, through all of its inputs, is removed from the
                // candidates.
                GetPredecessors(superBlock, gobsAllreadyAdded, true, false);
                var preds = gobsAllreadyAdded.Where(x => x is Block);
                foreach (var pred in preds)
                {
                    gobBlockList.Remove(pred);
                }
                // The pick is always removed, so each pass shrinks the list until it is empty.
                countAfter = gobBlockList.Count;
            } while (countAfter != countBefore && gobBlockList.Count > 0);
            return resultingSuperBlocks;
        }

        /// <summary>
        /// Keeps, in the same order, the objects whose local id is not yet processed.
        /// </summary>
        public List<GraphicalObjectBase> GetUnProcessedElements(List<GraphicalObjectBase> gobList)
        {
            var unprocessedObjects = new List<GraphicalObjectBase>();
            foreach (var successors in gobList)
            {
                if (!_processedElements.Contains(successors.LocalId))
                {
                    unprocessedObjects.Add(successors);
                }                
            }                        
            return unprocessedObjects;
        }

        /// <summary>
        /// Counterpart of GetUnProcessedElements: keeps only processed objects.
        /// </summary>
        public List<GraphicalObjectBase> GetProcessedElements(List<GraphicalObjectBase> gobList)
        {
            var processedObjects = new List<GraphicalObjectBase>();
            foreach (var successors in gobList)
            {
                if (_processedElements.Contains(successors.LocalId))
                {
                    processedObjects.Add(successors);
                }                
            }
            return processedObjects;
        }
        
        /// <summary>
        /// Checks every object, processed or not, for another coil, jump or return with exactly the
        /// same input sources.
        /// </summary>
        public bool IsSimilarTerminalAlreadyAdded(GraphicalObjectBase gobTerminal)
        {
            foreach (var gobAlreadyAdded in _objects)
            {
                if (gobAlreadyAdded != gobTerminal)
                {
                    if (gobAlreadyAdded is Coil ||
                        gobAlreadyAdded is Jump ||
                        gobAlreadyAdded is Return)
                    {
                        if (HasSameInputConnection(gobAlreadyAdded, gobTerminal))
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Like IsSimilarTerminalAlreadyAdded, but a single shared input source is enough.
        /// </summary>
        public bool IsTerminalWithAtLeastOneSimilarConnectionAlreadyAdded(GraphicalObjectBase gobTerminal)
        {
            foreach (var gobAlreadyAdded in _objects)
            {
                if (gobAlreadyAdded != gobTerminal)
                {
                    if (gobAlreadyAdded is Coil ||
                        gobAlreadyAdded is Jump ||
                        gobAlreadyAdded is Return)
                    {
                        if (HasAtLeastOneSameInputConnection(gobAlreadyAdded, gobTerminal))
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// True when the number of distinct shared source ids equals both input counts. Inputs
        /// {3,5} and {5,3} match; {3} and {3,5} do not.
        /// </summary>
        private bool HasSameInputConnection(GraphicalObjectBase gob1, GraphicalObjectBase gob2)
        {
            var resultIntersection = gob1.GetInputConnections().Select(x => x.RefLocalId).Intersect(gob2.GetInputConnections().Select(x => x.RefLocalId)).ToList();
            if (resultIntersection.Count == gob1.GetInputConnections().Count() && resultIntersection.Count == gob2.GetInputConnections().Count())
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// True when any source id is shared.
        /// </summary>
        private bool HasAtLeastOneSameInputConnection(GraphicalObjectBase gob1, GraphicalObjectBase gob2)
        {
            var resultIntersection = gob1.GetInputConnections().Select(x => x.RefLocalId).Intersect(gob2.GetInputConnections().Select(x => x.RefLocalId)).ToList();
            if (resultIntersection.Count > 0)
            {
                return true;
            }
            return false;
        }
        
        /// <summary>
        /// Processed objects connected to the right power rail, in the rail's connection order.
        /// Returns null without a rail and an empty list when the rail has no input connections.
        /// </summary>
        public List<GraphicalObjectBase> GetElementsAllreadyAddedEndingInRightPowerRail()
        {            
            var gobListAllreadyAdded = GetProcessedElements(_objects);
       
            var gobsEndingInRightPowerRail = new List<GraphicalObjectBase>();
            var rightPowerRail = _objects.FirstOrDefault(x => x is RightPowerRail) as RightPowerRail;
            if (rightPowerRail == null) { return null; }
            if (rightPowerRail.GetInputConnections() == null) { return gobsEndingInRightPowerRail; }
            foreach (var connection in rightPowerRail.GetInputConnections().ToList())
            {               
                var gob = gobListAllreadyAdded.Where(x => x.LocalId == connection.RefLocalId).FirstOrDefault();
                if(gob!=null)
                {
                gobsEndingInRightPowerRail.Add(gob);
                }
            }
            return gobsEndingInRightPowerRail;            
        }

        /// <summary>
        /// Walks forward along the first successor of each object, processed or not, until it meets
        /// a processed object or the right power rail, and returns that object. It returns null at
        /// a dead end. Reaching the rail also reports the BranchId of the rail connection that
        /// comes from the last object walked.
        /// </summary>
        internal GraphicalObjectBase GetSharedNode(GraphicalObjectBase gob, out long branchId)
        {            
            branchId = -1;
            while (true)
            {
                var gobList = GetSuccessors(gob, false, false);
                if (gobList == null || gobList.Count==0)
                { return null; }
                // one path for a gob is assumed 
                var successor = gobList.First();
                if (_processedElements.Contains(successor.LocalId) || successor is RightPowerRail)
                {
                    if (successor is RightPowerRail)
                    {
                        // Branch id of the rail input that comes from the object just before the
                        // rail.
                        branchId = (long)(successor as RightPowerRail).GetInputConnections().ToList().Where(x => x.RefLocalId == gob.LocalId).FirstOrDefault().BranchId;
                    }
                    return successor;
                }
                gob = successor;
            }            
        }

        private bool IsGobPartOfSubTreeContext(GraphicalObjectBase gob)
        {
            if (SubTreeIdList.Contains(gob.LocalId))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Recursive forward search from gobStart that collects processed objects of the current
        /// network until gobEnd. As soon as one successor is gobEnd, that level returns nothing, so
        /// neither gobEnd nor the objects beside it are collected. Merging paths can add the same
        /// object more than once, which the caller's Intersect removes.
        /// </summary>
        public List<GraphicalObjectBase> GetSelectionBetween2Nodes(GraphicalObjectBase gobStart, GraphicalObjectBase gobEnd)
        {
            var notProcessedGobList = new List<GraphicalObjectBase>();
            // Subtree objects are skipped only when the start itself belongs to a subtree.
            var isGobPartOfSubTreeContext = IsGobPartOfSubTreeContext(gobStart);
            var successors = GetSuccessors(gobStart, false, isGobPartOfSubTreeContext);
            successors = GetProcessedObjectsFromCurrentNetwork(successors);
            if (!successors.Contains(gobEnd))
            {
                notProcessedGobList.AddRange(successors);
            }
            else
            {
                return notProcessedGobList;
            }            
            foreach (var successorsItem in successors)
            {
                notProcessedGobList.AddRange(GetSelectionBetween2Nodes(successorsItem, gobEnd));
            }            
            return notProcessedGobList;
        }

        /// <summary>
        /// Mirror of GetSelectionBetween2Nodes over predecessors, from gobStart back toward gobEnd;
        /// here the subtree test uses gobEnd.
        /// </summary>
        public List<GraphicalObjectBase> GetSelectionBetween2NodesReverse(GraphicalObjectBase gobStart, GraphicalObjectBase gobEnd)
        {
            var notProcessedGobList = new List<GraphicalObjectBase>();
            var isGobPartOfSubTreeContext = IsGobPartOfSubTreeContext(gobEnd);
            var parentsGobList = GetPredecessors(gobStart, false, isGobPartOfSubTreeContext);
            parentsGobList = GetProcessedObjectsFromCurrentNetwork(parentsGobList);
            if (!parentsGobList.Contains(gobEnd))
            {
                notProcessedGobList.AddRange(parentsGobList);
            }
            else
            {
                return notProcessedGobList;
            }            
            foreach (var parent in parentsGobList)
            {
                notProcessedGobList.AddRange(GetSelectionBetween2NodesReverse(parent, gobEnd));
            }            
            return notProcessedGobList;
        }

        /// <summary>
        /// Keeps only objects that are processed and present in the current network. The given list
        /// is changed in place as well as returned.
        /// </summary>
        private List<GraphicalObjectBase> GetProcessedObjectsFromCurrentNetwork(List<GraphicalObjectBase> objects)
        {
            INetwork network = GetNetwork(_currentNetworkId);
            var notFoundInNetwork = new List<GraphicalObjectBase>();
            foreach (var gob in objects)
            {
                // Presence is tested by local id; contact operands and boxes take the object's
                // local id as their Id.
                if (network.GetItemById((long)gob.LocalId) == null)
                {
                    notFoundInNetwork.Add(gob);
                }
            }            
            foreach (var gob in notFoundInNetwork)
            {
                objects.Remove(gob);
            }
            objects = GetProcessedElements(objects);
            return objects;
        }

        /// <summary>
        /// Returns the objects that have at least one input connection from currentGob, in _objects
        /// order. Intermediate terminals are never returned; unless processed, they are queued in
        /// _intermediates. Processed objects are returned only when ignoreAlreadyAddedGobs is
        /// false, and subtree objects are removed when ignoreSubTreeGobs is true.
        /// </summary>
        public List<GraphicalObjectBase> GetSuccessors(GraphicalObjectBase currentGob, bool ignoreAlreadyAddedGobs, bool ignoreSubTreeGobs)
        {
            List<GraphicalObjectBase> gobSuccessors = new List<GraphicalObjectBase>();
            foreach (GraphicalObjectBase gob in _objects)
            {
                // this check ensures that all intermediates will be added at the end of the network;
                // understand intermediates as a helper construct
                if ((gob is Coil && (gob as Coil).Intermediate) || (gob is Jump && (gob as Jump).Intermediate) || (gob is Return && (gob as Return).Intermediate) || (gob is OutVariable && (gob as OutVariable).Intermediate))
                {
                    if (!_intermediates.Contains(gob) && !_processedElements.Contains(gob.LocalId))
                    {
                        _intermediates.Add(gob);
                    }
                    continue;
                }
                else
                {
                    // in DPE there are elements in the list which haven`t both input connections
                    // in this particular case we need to ignore this elements due they are not valid yet
                    if (gob.GetInputConnections() != null)
                    {
                        if (gob.GetInputConnections().Where(x => x.RefLocalId == currentGob.LocalId).Count() >= 1)
                        {
                            if (!_processedElements.Contains(gob.LocalId))
                            {
                                gobSuccessors.Add(gob);
                            }
                            else if (ignoreAlreadyAddedGobs == false)
                            {
                                gobSuccessors.Add(gob);
                            }
                            if (gobSuccessors.Contains(gob))
                            {
                                if ((SubTreeIdList.Contains(gob.LocalId) || SubTreeGobList.Contains(gob)) && ignoreSubTreeGobs == true)
                                {
                                    gobSuccessors.Remove(gob);
                                }
                            }
                        }
                    }
                }
            }
            return gobSuccessors;
        }

        /// <summary>
        /// Objects referenced by currentGob's input connections, in connection order, with the same
        /// processed and subtree filtering as GetSuccessors.
        /// </summary>
        public List<GraphicalObjectBase> GetPredecessors(GraphicalObjectBase currentGob, bool ignoreAlreadyAddedGobs, bool ignoreSubTreeGobs)
        {
            List<GraphicalObjectBase> gobPredecessors = new List<GraphicalObjectBase>();
            foreach (Connection id in currentGob.GetInputConnections().ToList())
            {
                GraphicalObjectBase tmpEntry = _objects.Where(x => x.LocalId == id.RefLocalId).FirstOrDefault();
                if (tmpEntry != null)
                {
                    if (!_processedElements.Contains(tmpEntry.LocalId))
                    {
                        gobPredecessors.Add(tmpEntry);
                    }
                    else if (ignoreAlreadyAddedGobs == false)
                    {
                        gobPredecessors.Add(tmpEntry);
                    }
                    if (gobPredecessors.Contains(tmpEntry))
                    {
                        if ((SubTreeIdList.Contains(tmpEntry.LocalId) || SubTreeGobList.Contains(tmpEntry)) && ignoreSubTreeGobs == true)
                        {
                            gobPredecessors.Remove(tmpEntry);
                        }
                    }
                }
            }
            return gobPredecessors;
        }

        /// <summary>
        /// return a gob list with a recursive calculated predecessorgobs.
        /// </summary>
        /// <param name="gobStart">the current gobelement </param>
        /// <param name="foreRunnersFound">the returned gob-list-parameter with the already found precessors</param>
        /// <param name="bIncludeSubBoxes">If sub boxes should be part of the network for reconstructing</param>
        /// <param name="ignoreMainInput">If the main input of a block should be skipped</param>
        public void GetPredecessors(GraphicalObjectBase gobStart, List<GraphicalObjectBase> foreRunnersFound, bool bIncludeSubBoxes, bool ignoreMainInput)
        {
            // In-variables and the left power rail end the recursion. With ignoreMainInput, a
            // block's main input is dropped only at this level, because the recursion passes
            // false. Objects reached along several paths are added each time they are reached.
            if (gobStart is LeftPowerRail || gobStart is InVariable)
            {
                return;
            }
            List<Connection> connectionsNew = new List<Connection>();
            connectionsNew = gobStart.GetInputConnections().ToList();
            Block block = gobStart as Block;

            if (block != null)
            {
                // analyse subboxes             
                if (!bIncludeSubBoxes && !ignoreMainInput)
                {
                    connectionsNew.Add(gobStart.GetInputConnections().First());
                }
                else if (block.InputVariables.Count > 0 && ignoreMainInput)
                {
                    // sub box detected                        
                    if (block.InputVariables.Count == connectionsNew.Count)
                    {
                        // Every input variable has one connection, so the first connection is the
                        // main input.
                        Connection c = connectionsNew.First();
                        connectionsNew.Remove(c);
                    }
                    else
                    {
                        // Otherwise all connections of the first input variable are dropped.
                        BoxInputVariable boxInputVariable = block.InputVariables.FirstOrDefault();
                        // remove the predecessors
                        foreach (Connection c in boxInputVariable.GetInputConnections().ToList())
                        {
                            connectionsNew.Remove(c);
                        }
                    }

                }
            }            
            foreach (Connection connection in connectionsNew)
            {
                GraphicalObjectBase object1 = (from a in _objects where a.LocalId == connection.RefLocalId select a).FirstOrDefault();
                if (object1 != null)
                {
                    foreRunnersFound.Add(object1);
                    GetPredecessors(object1, foreRunnersFound, bIncludeSubBoxes, false);
                }
            }
        }        
        
        //checks and marks/adds the LocalId to be marked as processed
        private void MarkGobAsInserted(ulong localId)
        {
            // The reserved left power rail id may be marked repeatedly; any other duplicate
            // throws.
            if (_processedElements.Contains(localId) && localId != Common.ReservedIdLeftPowerRail)
            {
                throw new Exception(string.Format(Resources.ImportVisitor_MarkGobAsInserted_The_instance_with_the_localId_0_was_already_added, localId));
            }
            _processedElements.Add(localId);
        }

        private void MarkGobAsSubTreeElement(ulong localId)
        {
            if (!SubTreeIdList.Contains(localId))
            {
                SubTreeIdList.Add(localId);
            }
        }

        /// <summary>
        /// Returns the first processed coil, jump or return, in processing order, that references
        /// the same sources as gob; any other kind of gob throws.
        /// </summary>
        private GraphicalObjectBase GetAlreadyInsertedAssign(GraphicalObjectBase gob)
        {
            if (!(gob is Coil) && !(gob is Jump) && !(gob is Return) && !(gob is OutVariable))
            {
                throw new Exception(string.Format(Resources.ImportVisitor_GetAlreadyInsertedAssgin_The_assigned__gob__is_not_of_type__Coil__or__Jump));
            }
            foreach (var insertedId in _processedElements)
            {
                var gobInserted = _objects.Where(x => x.LocalId == insertedId && (x is Coil || x is Jump || x is Return)).FirstOrDefault();
                if (gobInserted != null)
                {
                    if (ReferencingSameForeRunners(gobInserted, gob))
                    {
                        return gobInserted;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// True when both have the same number of inputs and every source of gob1 is also a source
        /// of gob2.
        /// </summary>
        private bool ReferencingSameForeRunners(GraphicalObjectBase gob1, GraphicalObjectBase gob2)
        {
            if (gob1.GetInputConnections().Count() != gob2.GetInputConnections().Count())
            {
                return false;
            }
            List<Connection> l1 = gob1.GetInputConnections().ToList();
            List<Connection> l2 = gob2.GetInputConnections().ToList();

            foreach (var connection in l1)
            {
                if (!l2.Select(x => x.RefLocalId).Contains(connection.RefLocalId))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// True only when subtree objects exist and gob is not one of them; before
        /// PrepareSubTreeGobs, or when there are no block subtrees, every object is rejected.
        /// </summary>
        public bool IsValidStartingGob(GraphicalObjectBase gob)
        {
            if (SubTreeGobList.Count > 0)
            {
                if (!SubTreeGobList.Contains(gob))
                {
                    return true;
                }
            }
            return false;
        }

        #region "Intermediates"

        /// <summary>
        /// Attaches a deferred intermediate terminal to the finished network. It locates the parent
        /// of its input element; with several inputs, it uses the parent of the first found input's
        /// parent. It reuses the assignment of an inserted terminal with the same sources or
        /// creates one, adds an output built from the object, and wires a new assignment into its
        /// AND, OR or demux parent. If no parent is found, nothing is changed and the object stays
        /// unmarked.
        /// </summary>
        internal void InsertIntermediate(GraphicalObjectBase gob, List<ulong> inputElements, ulong selectedNetworkId)
        {
            var ele = APEnvironment.CreateElementExplorer();
            if (ele != null)
            {
                // The network is found by id with an element explorer, not by index.
                if (ele.Find((long)selectedNetworkId, ImplObj as PELTELOR.ElreVia.NWLObject.INWLImplementationObject2))
                {
                    var nw = ele.Element as PELTELOR.ElreVia.NWLObject.INetwork;
                    if (nw != null)
                    {                        
                        PELTELOR.ElreVia.NWLObject.IBoxTree eleParent = null;
                        PELTELOR.ElreVia.NWLObject.IBoxTree eleParentParent = null;
                        int idxInParent = -1;
                        int idxInParentParent = -1;

                        if (inputElements.Count == 1)
                        {
                            if (ele.Find((long)inputElements[0], (PELTELOR.ElreVia.NWLObject.INetwork)nw))
                            {
                                eleParent = ele.Parent as PELTELOR.ElreVia.NWLObject.IBoxTree;
                                eleParentParent = ele.ParentParent as PELTELOR.ElreVia.NWLObject.IBoxTree;
                                idxInParent = ele.IndexInParent;
                                idxInParentParent = ele.IndexInParentParent;
                            }
                        }
                        else if (inputElements.Count > 1)
                        {
                            // Positions are gathered for every found input, but only the first
                            // found one is used below.
                            var tempEleParent = new PELTELOR.ElreVia.NWLObject.IBoxTree[inputElements.Count];
                            var tempEleParentParent = new PELTELOR.ElreVia.NWLObject.IBoxTree[inputElements.Count];
                            var tempIdxInParent = new int[inputElements.Count];
                            var tempIdxInParentParent = new int[inputElements.Count];
                            int count = 0;
                            foreach (var localId in inputElements)
                            {
                                if (ele.Find((long)localId, (PELTELOR.ElreVia.NWLObject.INetwork)nw))
                                {
                                    tempEleParent[count] = ele.Parent as PELTELOR.ElreVia.NWLObject.IBoxTree;
                                    tempEleParentParent[count] = ele.ParentParent as PELTELOR.ElreVia.NWLObject.IBoxTree;
                                    tempIdxInParent[count] = ele.IndexInParent;
                                    tempIdxInParentParent[count] = ele.IndexInParentParent;
                                    count++;
                                }
                            }
                            // Looks up the first input's parent node itself, to get that node's
                            // own parent and index.
                            if (tempEleParent[0] != null && ele.Find(tempEleParent[0], (PELTELOR.ElreVia.NWLObject.INetwork)nw))
                            {
                                eleParent = ele.Parent as PELTELOR.ElreVia.NWLObject.IBoxTree;
                                eleParentParent = ele.ParentParent as PELTELOR.ElreVia.NWLObject.IBoxTree;
                                idxInParent = ele.IndexInParent;
                                idxInParentParent = ele.IndexInParentParent;
                            }
                        }

                        if (eleParent != null)
                        {
                            PELTELOR.ElreVia.NWLObject.IBoxTreeAssign assignmentsMatchingAssignment = null;
                            var gobInsertedMatching = GetAlreadyInsertedAssign(gob);
                            if (gobInsertedMatching != null)
                            {
                                // A matching terminal that is not an intermediate has no entry in
                                // the map; its assignment is then taken to be the input's parent.
                                _intermediatesToAssignment.TryGetValue(gobInsertedMatching, out assignmentsMatchingAssignment);
                                if (assignmentsMatchingAssignment == null)
                                {                                    
                                    Debug.Assert(eleParent is IBoxTreeAssign);
                                    assignmentsMatchingAssignment = eleParent as IBoxTreeAssign;
                                }
                            }

                            // With no match at all, a fresh assignment is built and wired in
                            // below.
                            if (assignmentsMatchingAssignment == null)
                            {
                                assignmentsMatchingAssignment = APEnvironment.CreateBoxTreeAssign();
                            }
                            // Coils give BOOL outputs with negation and storage; out-variables an
                            // untyped, non-boolean expression with negation, edge and storage;
                            // jumps the label with the jump flag; returns only the return flag.
                            var assignmentPointAssigned = APEnvironment.CreateOperand();
                            PELTELOR.ElreVia.NWLObject.IFlags2 assignmentPointFlags = assignmentPointAssigned.Flags as PELTELOR.ElreVia.NWLObject.IFlags2;
                            Debug.Assert(assignmentPointFlags != null);
                            if (gob is Coil)
                            {
                                var tempCoil = gob as Coil;
                                Common.SetFlags(assignmentPointFlags, tempCoil.Negated, EdgeModifier.None, tempCoil.Storage);
                                assignmentPointAssigned.Type = "BOOL";
                                (assignmentPointAssigned as PELTELOR.ElreVia.NWLObject.IOperand2).Boolean = true;
                                assignmentPointAssigned.OperandExpr = tempCoil.Variable;
                            }
                            else if (gob is OutVariable)
                            {
                                var tempVariable = gob as OutVariable;
                                Common.SetFlags(assignmentPointFlags, tempVariable.Negated, tempVariable.Edge, tempVariable.Storage);
                                assignmentPointAssigned.Type = "";
                                (assignmentPointAssigned as PELTELOR.ElreVia.NWLObject.IOperand2).Boolean = false;
                                assignmentPointAssigned.OperandExpr = tempVariable.Expression;
                            }
                            else if (gob is Jump)
                            {
                                assignmentPointFlags.Jump = gob is Jump ? true : false;
                                assignmentPointAssigned.OperandExpr = (gob as Jump).Label;
                                assignmentPointAssigned.Type = "BOOL";
                            }
                            else if (gob is Return)
                            {
                                assignmentPointFlags.Return = gob is Return ? true : false;
                                assignmentPointAssigned.Type = "BOOL";
                            }

                            assignmentsMatchingAssignment.Outputs.AppendOutputItem(assignmentPointAssigned);
                            // Only a new assignment needs placing; a reused one already sits in
                            // the tree.
                            if (gobInsertedMatching == null)
                            {
                                if (eleParent is IBoxTreeBox)
                                {
                                    var bt = eleParent as IBoxTreeBox;
                                    if (bt.BoxType == "AND")
                                    {
                                        // When the input is not the last one in the AND, the AND
                                        // is split after it: AND(a,b,c) with b at index 1 becomes
                                        // AND(Y := AND(a,b), c), placed where the AND was.
                                        if (idxInParent < bt.InputItemList.Length - 1)
                                        {
                                            IBoxTreeBox left, right;
                                            CutBox(bt, idxInParent + 1, out left, out right);
                                            assignmentsMatchingAssignment.RValue = left;
                                            right.InsertInputItem(0, assignmentsMatchingAssignment);
                                            if (eleParentParent != null)
                                            {
                                                eleParentParent.SetInputTree(idxInParentParent, right);
                                            }
                                            else
                                            {
                                                ele.Network.SetTree(ele.NetworkItemIndex, right);
                                            }
                                        }
                                        else if (idxInParent == bt.InputItemList.Length - 1)
                                        {
                                            // When the input is the last one, the assignment takes
                                            // the whole AND as its right side and takes the AND's
                                            // place.
                                            if (eleParentParent != null)
                                            {
                                                eleParentParent.SetInputTree(idxInParentParent, assignmentsMatchingAssignment);
                                            }
                                            else
                                            {
                                                ele.Network.SetTree(ele.NetworkItemIndex, assignmentsMatchingAssignment);
                                            }
                                            assignmentsMatchingAssignment.RValue = bt;
                                        }
                                    }
                                    else if (bt.BoxType == "OR")
                                    {
                                        // In an OR, the assignment wraps only that input's own
                                        // path.
                                        assignmentsMatchingAssignment.RValue = bt.InputItemList[idxInParent];
                                        bt.SetInputTree(idxInParent, assignmentsMatchingAssignment);
                                    }
                                }
                                else if (eleParent is PELTELOR.ElreVia.NWLObject.IBoxTreeDemux)
                                {
                                    // Under a demux, a new demux with the same VarId reads the
                                    // branch variable, and the assignment becomes a separate
                                    // network item.
                                    var ibbd = eleParent as PELTELOR.ElreVia.NWLObject.IBoxTreeDemux;
                                    var subBd = APEnvironment.CreateBoxTreeDemux();
                                    subBd.Id = (long)_ld.UniqueIdGenerator.GetNextLocalId();
                                    subBd.VarId = ibbd.VarId;
                                    subBd.SetInputTree(0, null);
                                    assignmentsMatchingAssignment.RValue = subBd;
                                    nw.AppendTree(assignmentsMatchingAssignment);
                                }
                            }

                            // The mapping lets later intermediates with the same sources reuse
                            // this assignment.
                            MarkGobAsInserted(gob.LocalId);
                            _intermediatesToAssignment[gob] = assignmentsMatchingAssignment;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Splits a box's inputs at nIndex into two new boxes of the same type and call kind; the
        /// original box is not changed. Inputs [a,b,c] with nIndex 2 give [a,b] and [c]. Input
        /// flags are copied to their new positions when all three boxes support IBoxTreeBox6.
        /// </summary>
        private void CutBox(PELTELOR.ElreVia.NWLObject.IBoxTreeBox ibtb, int nIndex, out PELTELOR.ElreVia.NWLObject.IBoxTreeBox ibtbLeft, out PELTELOR.ElreVia.NWLObject.IBoxTreeBox ibtbRight)
        {
            PELTELOR.ElreVia.NWLObject.IBoxTree[] ibt = ibtb.InputItemList;
            ibtbLeft = APEnvironment.CreateBoxTreeBox();
            ibtbLeft.BoxType = ibtb.BoxType;
            ibtbLeft.CallType = ibtb.CallType;
            ibtbLeft.Instance.OperandExpr = null;
            ibtbRight = APEnvironment.CreateBoxTreeBox();
            ibtbRight.BoxType = ibtb.BoxType;
            ibtbRight.CallType = ibtb.CallType;
            ibtbRight.Instance.OperandExpr = null;
            PELTELOR.ElreVia.NWLObject.IBoxTreeBox6 atL = ibtbLeft as PELTELOR.ElreVia.NWLObject.IBoxTreeBox6;
            PELTELOR.ElreVia.NWLObject.IBoxTreeBox6 atR = ibtbRight as PELTELOR.ElreVia.NWLObject.IBoxTreeBox6;
            PELTELOR.ElreVia.NWLObject.IBoxTreeBox6 at = ibtb as PELTELOR.ElreVia.NWLObject.IBoxTreeBox6;
            // Next index in the right box, so the flags line up after the shift.
            int right = 0;
            for (int i = 0; i < ibt.Length; i++)
            {
                if (i < nIndex)
                {
                    ibtbLeft.AppendInputItem(ibt[i]);
                    if ((atL != null) && (at != null))
                        atL.SetInputFlag(i, at.InputFlags[i]);
                }
                else
                {
                    ibtbRight.AppendInputItem(ibt[i]);
                    if ((atR != null) && (at != null))
                        atR.SetInputFlag(right++, at.InputFlags[i]);
                }
            }
        }

        /// <summary>
        /// Runs once the network is built and empties the queue afterwards, so intermediates of
        /// this network are not carried into the next one.
        /// </summary>
        internal void ConnectIntermediates(ulong selectedNetworkId)
        {
            foreach (var intermediate in _intermediates)
            {
                List<ulong> inputIds = intermediate.GetInputConnections().Select(x => x.RefLocalId).ToList();
                InsertIntermediate(intermediate, inputIds, selectedNetworkId);
            }
            _intermediates.Clear();
        }

        #endregion

        #region "Network Modification"

        /// <summary>
        /// First network with the given Id, or null.
        /// </summary>
        public INetwork GetNetwork(ulong localId)
        {
            return _implObj.NetworkList.ToList().Where(network => network.Id == (long)localId).FirstOrDefault();
        }

        /// <summary>
        /// The index counts positions after the network has been removed.
        /// </summary>
        public void MoveNetworkToIndex(int networkIndex, ulong networkId)
        {
            var network = GetNetwork(networkId);
            if (network != null)
            {
                DeleteNetwork(networkId);
                _implObj.InsertNetwork(networkIndex, network);
            }
        }

        /// <summary>
        /// Removes only the first network with the id; returns false when there is none.
        /// </summary>
        public bool DeleteNetwork(ulong localId)
        {
            var networks = _implObj.NetworkList.ToList();
            int index = 0;
            foreach (var network in networks)
            {
                if (network.Id == (long)localId)
                {
                    _implObj.RemoveNetwork(index);
                    return true;
                }
                index++;
            }
            return false;
        }
        #endregion
     
        #region "Network Metadata Handling"

        #region "Label"

        /// <summary>
        /// For each network, labels are searched between the previous network's highest local id
        /// and its own, both bounds inclusive; the first network's range starts at 0. With highest
        /// ids 40 and 75, the ranges are 0..40 and 40..75.
        /// </summary>
        public void SetLabel()
        {
            var labelListAdded = new List<GraphicalObjectBase>();
            long maxIdLastNetwork = 0;
            List<INetwork> networks = _implObj.NetworkList.ToList();
            for (int idx = 0; idx < networks.Count; idx++)
            {
                var network = networks[idx];
                // Highest local id the sorter has for this network; it ends the search range.
                var endScope = _ld.NetworkSorter.GetMaxLocalIdFromNetWork((ulong)network.Id);
                if (idx > 0)
                {
                    //the max index of the last network has been awarded two times 
                    var localidCurrentNetwork = networks[idx - 1].Id;
                    maxIdLastNetwork = _ld.NetworkSorter.GetMaxLocalIdFromNetWork((ulong)localidCurrentNetwork);
                }
                // The range start is 0 for the first network and is taken from the previous
                // network otherwise.
                AppendNetworkLabel(network, (ulong)maxIdLastNetwork, (ulong)endScope, labelListAdded);
            }
        }

        #endregion

        #region "Title And Comment"

        /// <summary>
        /// Uses the same ranges as SetLabel to assign a comment, title and label to each network,
        /// then turns leftover objects into empty networks.
        /// </summary>
        public void SetCommentTitleAndLabel()
        {
            var commentTitleListAdded = new List<GraphicalObjectBase>();
            long maxIdLastNetwork = 0;
            List<INetwork> networks = _implObj.NetworkList.ToList();
            for (int idx = 0; idx < networks.Count; idx++)
            {
                var network = networks[idx];
                var endScope = _ld.NetworkSorter.GetMaxLocalIdFromNetWork((ulong)network.Id);
                if (idx > 0)
                {
                    //the max index of the last network has been awarded two times 
                    var localidCurrentNetwork = networks[idx - 1].Id;
                    maxIdLastNetwork = _ld.NetworkSorter.GetMaxLocalIdFromNetWork((ulong)localidCurrentNetwork);
                }                
                AppendNetworkComment(network, (ulong)maxIdLastNetwork, (ulong)endScope, commentTitleListAdded);
                AppendNetworkTitle(network, (ulong)maxIdLastNetwork, (ulong)endScope, commentTitleListAdded);
                AppendNetworkLabel(network, (ulong)maxIdLastNetwork, (ulong)endScope, commentTitleListAdded);
            }
            SetCommentTitleAndLabelForEmptyNetwork(commentTitleListAdded);
        }

        /// <summary>
        /// Turns each unassigned comment or vendor element into an empty network and inserts it
        /// where the sorter places it. Its partner is the first unassigned element of either kind,
        /// in list order, with a higher local id. A comment 50 followed by a vendor element 52
        /// gives one network for the range 50..52.
        /// </summary>
        public void SetCommentTitleAndLabelForEmptyNetwork(List<GraphicalObjectBase> commentTitleListAdded)
        {
            List<GraphicalObjectBase> commentsOrTitles;
            int lengthBefore;
            int counter = 0;
            do
            {
                // Candidates are recomputed on each pass from the objects not yet assigned.
                commentsOrTitles = _ld.Objects.Where(c => (c is Comment|| c is VendorElement) && !commentTitleListAdded.Contains(c)).ToList();
                lengthBefore = commentsOrTitles.Count;
                if (lengthBefore == 0) { break; }
                var gobFirst = commentsOrTitles.First();
                var idRange = new List<ulong>();
                commentTitleListAdded.Add(gobFirst);
                idRange.Add(gobFirst.LocalId);
                GraphicalObjectBase gobSecond =null;
                Comment comment = null;
                VendorElement vendorElement = null;
                Label label = null;
                if (gobFirst is Comment)
                {
                    
                    // The partner is taken whatever its kind. The cast keeps it only when it is of
                    // the other kind, but its id still widens the range.
                    gobSecond = commentsOrTitles.Where(x => x.LocalId > gobFirst.LocalId).FirstOrDefault();
                    comment = gobFirst as Comment;
                    vendorElement = gobSecond as VendorElement;
                }
                else if (gobFirst is VendorElement)
                {
                    gobSecond = commentsOrTitles.Where(x => x.LocalId > gobFirst.LocalId).FirstOrDefault();
                    comment = gobSecond as Comment;
                    vendorElement = gobFirst as VendorElement;
                }
                else if (gobFirst is Label)
                {
                    label = gobFirst as Label;
                }
                if (gobSecond != null)
                {
                    idRange.Add(gobSecond.LocalId);
                    commentTitleListAdded.Add(gobSecond);
                }
                if (label != null)
                {
                    if (label.LocalId < idRange.First() || label.LocalId > idRange.Last())
                    {
                        label = null;
                    }
                }
                // A fresh id names the new network; its range ends are registered as terminals so
                // that CalculateNetworkInsertionIndex can place it.
                var generatedNetworkId = _ld.UniqueIdGenerator.GetNextLocalId();
                if (idRange != null)
                {
                    _ld.NetworkSorter.AddTerminal(generatedNetworkId, idRange.First());
                    _ld.NetworkSorter.AddTerminal(generatedNetworkId, idRange.Last());
                }
                if (label != null)
                {
                    _ld.NetworkSorter.AddTerminal(generatedNetworkId, label.LocalId);
                }
                var networkInsertionIndex = CalculateNetworkInsertionIndex(generatedNetworkId);
                INetwork emptyNetwork = Common.CreateEmptyNetwork(generatedNetworkId, comment, vendorElement, label);
                _implObj.InsertNetwork(networkInsertionIndex, emptyNetwork);
                // The loop continues while unassigned items remain; every pass consumes at least
                // the first one.
                commentsOrTitles = _ld.Objects.Where(c => (c is Comment || c is VendorElement) && !commentTitleListAdded.Contains(c)).ToList();
                counter = commentsOrTitles.Count;
            } while (commentsOrTitles.Count > 0 && counter < lengthBefore);
        }

        /// <summary>
        /// Sets the network comment from the last comment in the id range, in object order, and
        /// records that comment as assigned.
        /// </summary>
        public void AppendNetworkComment(INetwork network, ulong localIdRangeStart, ulong localIdRangeEnd, List <GraphicalObjectBase> commentTitleListAdded)
        {
            var commentTitles = _ld.Objects.Where(x => (x.LocalId >= localIdRangeStart && x.LocalId <= localIdRangeEnd && x is Comment));
            var comment = commentTitles.LastOrDefault() as Comment;
            if (network != null && comment!=null)
            {
                network.Comment = comment.Content;
                commentTitleListAdded.Add(comment);
                //we assume that a comments are directly before the network title or "standalone"                             
            }
        }

        /// <summary>
        /// A vendor element in the range becomes the title only when Common.IsNetworkTitle accepts
        /// it; the title is its alternative text.
        /// </summary>
        public void AppendNetworkTitle(INetwork network, ulong localIdRangeStart, ulong localIdRangeEnd, List<GraphicalObjectBase> commentTitleListAdded)
        {
            var commentTitles = _ld.Objects.Where(x => (x.LocalId >= localIdRangeStart && x.LocalId <= localIdRangeEnd && x is VendorElement));
            var title = commentTitles.LastOrDefault() as VendorElement;
            if (title != null && Common.IsNetworkTitle(title))
            {
                //we assume that a comments are directly before the network title or "standalone"
                // if this assumption is incorrect the comment will be "attached" with a seperate "empty" network with the range out of 2 comments-tags
                List<string> stringBuilderList = new List<string>();
                stringBuilderList.Add(title.AlternativeText);
                if (network != null)
                {
                    network.Title = string.Join(Environment.NewLine, stringBuilderList);
                }
                commentTitleListAdded.Add(title);
            }
        }

        /// <summary>
        /// The last label in the range gives the network label.
        /// </summary>
        public void AppendNetworkLabel(INetwork network, ulong localIdRangeStart, ulong localIdRangeEnd, List<GraphicalObjectBase> labelListAdded)
        {
            var labels = _ld.Objects.Where(x => (x.LocalId >= localIdRangeStart && x.LocalId <= localIdRangeEnd && x is Label));
            var label = labels.LastOrDefault() as Label;
            if (network != null && label!=null)
            {
                network.Label = label.Name;
                labelListAdded.Add(label);
            }
        }
        #endregion

        #region "Network insertion index"

        /// <summary>
        /// Places a network right after the network that the sorter picks for its highest terminal
        /// id, or at index 0 when the sorter returns a negative id. Throws when the picked network
        /// is not in the list.
        /// </summary>
        public int CalculateNetworkInsertionIndex(ulong networkId)
        {
            var idCurrentTerminal = (ulong)_ld.NetworkSorter.GetMaxTerminalIdFromNetwork(networkId);
            var idNetwork = _ld.NetworkSorter.CalculateSuitableNetworkForTerminalId(idCurrentTerminal);
            int indexCurrentNetwork = 0;
            if (idNetwork > -1)
            {
                indexCurrentNetwork = this.GetNetworkIndexByLocalId((ulong)idNetwork);
                if (indexCurrentNetwork == -1)
                { throw new Exception(string.Format("No valid position index information available for the network with the id: '{0}'", networkId)); }
                indexCurrentNetwork++;
            }            
            return indexCurrentNetwork;
        }

        /// <summary>
        /// Position of the first network with the id, or -1.
        /// </summary>
        public int GetNetworkIndexByLocalId(ulong localId)
        {
            var networks = _implObj.NetworkList.ToList();
            int index = 0;
            foreach (var network in networks)
            {
                if (network.Id == (long)localId)
                {
                    return index;
                }
                index++;
            }
            return -1;
        }
        #endregion
        #endregion
    }
}
