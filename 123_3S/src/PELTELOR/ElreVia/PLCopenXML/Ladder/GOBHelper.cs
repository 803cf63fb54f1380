using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.ElreViaAppCommonUtil;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Object;
using PELTELOR.ElreVia.DocXml;
using PELTELOR.ElreVia.Interface;
using PELTELOR.ElreVia.Lang;
using PELTELOR.ElreVia.NWLObject;
using PELTELOR.ElreVia.NWLObject.PLCopenXML;
using ELREVIA.PLCopenXMLCommon;
using Common = PELTELOR.ElreVia.NWLObject.PLCopenXML.Common;
using PELTELOR.ElreVia.PLCopenXML.Ladder.Helpers;
using PELTELOR.ElreVia.PLCopenXML.Ladder.Import;
using PELTELOR.ElreVia.PLCopenXML.UserDef;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Label = ELREVIA.PLCopenXMLCommon.Label;
using System.Xml;

namespace PELTELOR.ElreVia.PLCopenXML.Ladder
{
    internal class GOBHelper
    {
        /// <summary>
        /// Marks where an expression is appended to a formal parameter name, as in "IN1:expr:x+1".
        /// </summary>
        internal const string FormalParameterExpressionSplitter = ":expr:";

        /// <summary>
        /// Builds an input connection point with a single connection to id. An empty formal
        /// parameter is passed as null, so "" and null give the same connection.
        /// </summary>
        public static ConnectionPointIn CreateConnectionPointIn(ulong id, string formalParameter)
        {
            Connection conn;
            if (string.IsNullOrEmpty(formalParameter))
                conn = new Connection(null, null, null, id, null);
            else
                conn = new Connection(null, null, null, id, formalParameter);
            Connections conns = new Connections(new List<Connection>() { conn });
            return new ConnectionPointIn(null, conns, null, "0");
        }

        /// <summary>
        /// Returns the expression after the splitter and removes it from
        /// boxInputVariable.FormalParameter, so this call changes its argument. Example:
        /// "IN1:expr:x+1" returns "x+1" and leaves "IN1". Without a splitter the whole parameter is
        /// returned and nothing changes.
        /// </summary>
        public static string GetExpressionFromFormalParameter(BoxInputVariable boxInputVariable)
        {
            string formalParameter = boxInputVariable.FormalParameter;

            //Search for the ExpressionFROMValue-Splitter
            int splitterStartIdx = formalParameter.IndexOf(GOBHelper.FormalParameterExpressionSplitter);
            if (splitterStartIdx == -1)
                return formalParameter;

            //Determine the expression value from the boxInputVariable.FormalParameter
            string splitterWithExpressionValue = formalParameter.Substring(splitterStartIdx);
            // Replace removes every copy of the splitter, so an expression that itself contains
            // ":expr:" loses those characters as well.
            string expressionValue = splitterWithExpressionValue.Replace(GOBHelper.FormalParameterExpressionSplitter, "");

            //Remove the splitter with the expression value from the boxInputVariable.FormalParameter
            boxInputVariable.FormalParameter = formalParameter.Replace(splitterWithExpressionValue, "");

            return expressionValue;
        }

        /// <summary>
        /// Builds one network from startingGob. Order matters: the first line pushes fork points
        /// onto the stack, the subtree pass drains that stack, and branches are connected only
        /// after all elements are inserted. A network left with no elements is removed at the end.
        /// </summary>
        public static void CreateNetwork(LD ld, ulong localId, ImportVisitor importVisitor, GraphicalObjectBase startingGob, bool appendStartingGob)
        {
            //Rest the flag for creating a parallel subtree
            importVisitor.CurrentSubTreeIsParallel = false;

            //Stack for storing the elements without or with more then one successor
            Stack<GraphicalObjectBase> gobStack = new Stack<GraphicalObjectBase>();

            //Insert the network first
            importVisitor.InsertNetwork(localId);

            //If needed insert the starting gob first
            if (appendStartingGob)
                importVisitor.InsertGOB(startingGob, localId, new List<GraphicalObjectBase>(), false, Pos.Begin);
            
            //Create the first line
            RunOneLine(importVisitor, localId, startingGob, gobStack);

            //Create the rest of the lines
            CreateSubTree(ld, localId, importVisitor, gobStack);

            //Create branches
            importVisitor.ConnectIntermediates(localId);

            //Remove network with no gobs in it
            importVisitor.RemoveEmptyNetwork(localId);
        }

        #region Internal helper functions

        /// <summary>
        /// Pops fork points until the stack is empty. Each unprocessed follower of a fork becomes a
        /// terminal below it, a new branch through a demux, or a parallel Or segment, depending on
        /// its Membership.
        /// </summary>
        private static void CreateSubTree(LD ld, ulong networkLocalId, ImportVisitor importVisitor, Stack<GraphicalObjectBase> gobStack)
        {
            //Process one gob from the stack and create another line...
            while (gobStack.Count > 0)
            {
                //Gobs are on the stack so we will add a parallel subtree
                importVisitor.CurrentSubTreeIsParallel = true;

                GraphicalObjectBase gobNextGroup = gobStack.Pop();

                List<GraphicalObjectBase> gobsBefore = importVisitor.GetSuccessors(gobNextGroup, false, true);
                gobsBefore = importVisitor.GetUnProcessedElements(gobsBefore);
                foreach (GraphicalObjectBase followerGob in gobsBefore)
                {
                    // Reaching the dummy contact ends the whole subtree build, including any fork
                    // points still on the stack.
                    if (followerGob.LocalId == Common.DummyContact)
                        return;
                
                    //Type of selection
                    long branchId = -1;
                    GraphicalObjectBase gobEnd = importVisitor.GetSharedNode(followerGob, out branchId);
                
                    Membership membership = GetMembership(followerGob, gobEnd, branchId, importVisitor);

                    // A coil, jump or return that is not part of a branch is placed directly below
                    // the fork point instead of opening a new line.
                    if(followerGob is Coil || followerGob is Jump || followerGob is Return)
                    {
                        //Terminals do not share networks
                        if (membership != Membership.PartOfBranch)
                        {
                            gobsBefore = new List<GraphicalObjectBase>();
                            gobsBefore.Add(gobNextGroup);
                            importVisitor.InsertGOB(followerGob, networkLocalId, gobsBefore, false, Pos.Down);
                            continue;
                        }
                    }
                    
                    if (membership == Membership.PartOfBranch)
                    {
                        //Disable Flag because creation of new branch now, so a new parallel subtree is not requested
                        importVisitor.CurrentSubTreeIsParallel = false;

                        //Build new branch
                        gobsBefore = new List<GraphicalObjectBase>();
                        gobsBefore.Add(gobNextGroup);
                        IBoxTreeDemux demux = null;

                        ulong idBoxToDeleteNetworkIn = 0;
                        bool boxAlreadyCreated = false;

                        // If a demux already hangs off this fork point, the new branch is added
                        // below the newest demux with the same VarId (highest Id) rather than
                        // creating a second demux to the right.
                        if (importVisitor.alreadyCreatedDemuxList != null)
                        {

                            foreach (IBoxTreeDemux treeDemux in importVisitor.alreadyCreatedDemuxList)
                            {
                                if (treeDemux.Input != null && treeDemux.Input.Id == (long)gobNextGroup.LocalId)
                                {
                                    var item = importVisitor.alreadyCreatedDemuxList.Where(x => x.VarId == treeDemux.VarId)
                                                 .OrderByDescending(y => y.Id).FirstOrDefault();

                                    boxAlreadyCreated = true;
                                    idBoxToDeleteNetworkIn = (ulong)item.Id;
                                }
                            }
                        }


                        List<ulong> results = GOBHelper.ConvertFromGobToLocalIdList(gobsBefore);

                        if (!boxAlreadyCreated)
                        {
                            importVisitor.InsertDemux(networkLocalId, results, out demux, Pos.Right, ld.UniqueIdGenerator);
                        }
                        else
                        {
                            importVisitor.InsertDemux(networkLocalId, new List<ulong>() { idBoxToDeleteNetworkIn }, out demux, Pos.Down, ld.UniqueIdGenerator);
                        }
                        importVisitor.InsertGOB(followerGob, networkLocalId, new List<ulong>() { (ulong)demux.Id }, false, Pos.Right);

                        //Push the previous element onto the stack, when there are more elements to add we will use the stack
                        int prevNrOfStackElems = gobStack.Count;

                        RunOneLine(importVisitor, networkLocalId, followerGob, gobStack);

                        if (prevNrOfStackElems < gobStack.Count)
                        {
                            //Call recursivly till all gobs are processed
                            CreateSubTree(ld, networkLocalId, importVisitor, gobStack);
                        }
                    }
                    else if (membership == Membership.PartOfOr || membership == Membership.PartOfDirectAssignment)
                    {
                        //Add between the next group gob and the selected gobEnd
                        gobsBefore = importVisitor.GetSelectionBetween2Nodes(gobNextGroup, gobEnd);
                        // Only elements found both forward from the fork and backward from the
                        // shared end node lie on the Or path, so the intersection is taken.
                        List<GraphicalObjectBase> gobsBehind = importVisitor.GetSelectionBetween2NodesReverse(gobEnd, gobNextGroup);
                        List<GraphicalObjectBase> toAdd = gobsBefore.Intersect(gobsBehind).ToList();
                        importVisitor.InsertGOB(followerGob, networkLocalId, toAdd, true, Pos.Down);
                        
                       
                        //If there are more elements following then select the first, push the rest onto the stack
                        RunOneLine(importVisitor, networkLocalId, followerGob, gobStack);
                    }
                }
            }
        }

        /// <summary>
        /// Decides how gobNext joins the network. A shared end node that is not the right power
        /// rail means an Or. No end node with a non-left-rail input means a branch; for terminals
        /// this may instead be a direct assignment or a common Or. An end on the right power rail
        /// with a matching branch id also means an Or. Otherwise the element starts a new network.
        /// </summary>
        private static Membership GetMembership(GraphicalObjectBase gobNext, GraphicalObjectBase gobEnd, long branchId, ImportVisitor importVisitor)
        {
            List<GraphicalObjectBase> gobsReferringToRightPowerRail = importVisitor.GetElementsAllreadyAddedEndingInRightPowerRail();

            //When an ending gob is found and not the right pover rail its an Or
            if (gobEnd != null && !(gobEnd is RightPowerRail))
                return Membership.PartOfOr;

            //When there is no terminating gob found and the connection does not point to the left power rail then it is part of a newly branch
            if (gobEnd == null && gobNext.GetInputConnections().FirstOrDefault().RefLocalId != Common.ReservedIdLeftPowerRail)
            {
                //There are multiple termination points so a branch must be created
                if (gobNext is Coil || gobNext is Jump || gobNext is Return)
                {
                    //With same kind of terminal, must be the types, no negations
                    if (importVisitor.IsSimilarTerminalAlreadyAdded(gobNext))
                        return Membership.PartOfDirectAssignment;
                    else if (importVisitor.IsTerminalWithAtLeastOneSimilarConnectionAlreadyAdded(gobNext))
                        return Membership.PartOfCommonOr;
                    else
                        return Membership.PartOfBranch; //Branch needed
                }
                else
                    return Membership.PartOfBranch; //Branch needed
            }

            //There are elements ending in the right power rail
            if (gobEnd is RightPowerRail)
            {
                //The contact ending in the power rail with the same branch id is an Or
                RightPowerRail rightPowerRail = gobEnd as RightPowerRail;
                foreach (GraphicalObjectBase gobEndingAndAdded in gobsReferringToRightPowerRail)
                {
                    // Finds the rail input that refers to the already-added element. Its branch id
                    // has to match for the two paths to count as one Or.
                    long branchIdWithSameReferral = rightPowerRail.GetInputConnections().ToList().Where(x => x.RefLocalId == gobEndingAndAdded.LocalId).FirstOrDefault().BranchId;
                    if (branchId == branchIdWithSameReferral)
                        return Membership.PartOfOr;
                }
            }

            //We support only branches beginning from left pover rail, so gobNext must begin there or with another gob.
            if (gobNext.GetInputConnections() != null && gobNext.GetInputConnections().FirstOrDefault().RefLocalId != Common.ReservedIdLeftPowerRail)
                return Membership.PartOfBranch;

            return Membership.PartOfNewNetwork;
        }

        public static INetwork GetNetWorkByLocalID(INWLImplementationObject implObj, ulong localId)
        {
            return (implObj.NetworkList.ToList()).Where(network => network.Id == (long)localId).FirstOrDefault();
        }

        /// <summary>
        /// Returns the position in NetworkList, not the id, or -1 if no network has that id.
        /// </summary>
        public static int GetNetworkIndexByLocalId(INWLImplementationObject implObj, ulong localId)
        {
            List<INetwork> networkList = implObj.NetworkList.ToList();
            int index = 0;
            foreach (INetwork network in networkList)
            {
                if (network.Id == (long)localId)
                    return index;
                index++;
            }
            return -1;
        }

        /// <summary>
        /// Removes the network by index because RemoveNetwork takes a position. Returns false if
        /// the id is not found.
        /// </summary>
        public static bool DeleteNetworkById(INWLImplementationObject implObj, ulong localId)
        {
            List<INetwork> networkList = implObj.NetworkList.ToList();
            int index = 0;
            foreach (INetwork network in networkList)
            {
                if (network.Id == (long)localId)
                {
                    implObj.RemoveNetwork(index);
                    return true;
                }
                index++;
            }
            return false;
        }

        public static bool IsGobPartOfNetwork(INetwork network, GraphicalObjectBase gob)
        {
            if (network.GetItemById((long)gob.LocalId) == null)
                return false;
            return true;
        }

        /// <summary>
        /// Check if gob is a starting gob, input gob without anny input connections is a starting gob also all other gobs 
        /// which are refering to an input gob is a starting gob
        /// </summary>
        public static bool IsStartingGob(LD ld, GraphicalObjectBase gob)
        {
            // An element with no input connection, or whose first input comes from an InVariable,
            // is taken as a starting element.
            Connection connection = gob.GetInputConnections().FirstOrDefault();
            if (connection == null)
                return true;
            if (ld._objects.Where(x => x.LocalId == connection.RefLocalId).FirstOrDefault() is InVariable)
                return true;
            return false;
        }

        /// <summary>
        /// Each network gets the id range from the previous network's maximum local id to its own,
        /// and the last label in that range becomes its label. The first network starts from 0.
        /// </summary>
        public static void SetLabel(LD ld, INWLImplementationObject implObj)
        {
            List<GraphicalObjectBase> labelListAdded = new List<GraphicalObjectBase>();
            long minValueNetworkId = 0;
            List<INetwork> networkList = implObj.NetworkList.ToList();

            //Set the label for each network
            for (int networkCounter = 0; networkCounter < networkList.Count; networkCounter++)
            {
                INetwork network = networkList[networkCounter];

                //Max local is the network id. This is the group
                long maxValueNetworkId = ld.NetworkSorter.GetMaxLocalIdFromNetWork((ulong)network.Id);

                //Set min local id of network for next group
                if (networkCounter > 0)
                {
                    // The previous network's maximum id is the lower bound. Because the range is
                    // inclusive, an element sitting exactly on that id can also match this
                    // network.
                    long curLocalId = networkList[networkCounter - 1].Id;
                    minValueNetworkId = ld.NetworkSorter.GetMaxLocalIdFromNetWork((ulong)curLocalId);
                }

                AppendNetworkLabel(ld, implObj, network, (ulong)minValueNetworkId, (ulong)maxValueNetworkId, labelListAdded);
            }
        }
		
        public static void SetCommentTitleAndLabel(LD ld, INWLImplementationObject implObj)
        {
            List<GraphicalObjectBase> commentTitleListAdded = new List<GraphicalObjectBase>();
            long minValueNetworkId = 0;
            List<INetwork> networkList = implObj.NetworkList.ToList();

            //Set the comment for each network
            for (int networkCounter = 0; networkCounter < networkList.Count; networkCounter++)
            {
                INetwork network = networkList[networkCounter];

                //Max local is the network id. This is the group
                long maxValueNetworkId = ld.NetworkSorter.GetMaxLocalIdFromNetWork((ulong)network.Id);

                //Set min local id of network for next group
                if (networkCounter > 0)
                {
                    long curLocalId = networkList[networkCounter - 1].Id;
                    minValueNetworkId = ld.NetworkSorter.GetMaxLocalIdFromNetWork((ulong)curLocalId);
                }

                AppendNetworkComment(ld, implObj, network, (ulong)minValueNetworkId, (ulong)maxValueNetworkId, commentTitleListAdded);

                AppendNetworkTitle(ld, implObj, network, (ulong)minValueNetworkId, (ulong)maxValueNetworkId, commentTitleListAdded);

                AppendNetworkLabel(ld, implObj, network, (ulong)minValueNetworkId, (ulong)maxValueNetworkId, commentTitleListAdded);
            }

            // Comments and titles not used by any network are given empty networks of their own
            // afterwards.
            SetCommentTitleAndLabelForEmptyNetwork(ld, implObj, commentTitleListAdded);
        }

        /// <summary>
        /// Repeatedly takes the lowest unassigned comment or vendor element, pairs it with the next
        /// one of higher id, and inserts an empty network for them. The loop stops when nothing is
        /// left or a pass assigns nothing new.
        /// </summary>
        public static void SetCommentTitleAndLabelForEmptyNetwork(LD ld, INWLImplementationObject implObj, List<GraphicalObjectBase> commentTitleListAdded)
        {
            List<GraphicalObjectBase> commentsAndTitles;
            int nrOfItems;
            int noChangeCounter = 0;

            do
            {
                // Labels are not collected here, so the Label branch below is never reached from
                // this list.
                commentsAndTitles = ld._objects.Where(c => (c is Comment || c is VendorElement) && !commentTitleListAdded.Contains(c)).ToList();
                nrOfItems = (int)commentsAndTitles.Count;
                if (nrOfItems == 0)
                    break;

                GraphicalObjectBase gobFirst = commentsAndTitles.First();

                List<ulong> localIds = new List<ulong>();
                commentTitleListAdded.Add(gobFirst);
                localIds.Add(gobFirst.LocalId);

                GraphicalObjectBase gobSecond = null;
                Comment comment = null;
                VendorElement vendorElement = null;
                Label label = null;

                if (gobFirst is Comment)
                {
                    // The second element is simply the next unassigned one by id. Its cast to the
                    // other type gives null if it is the same kind, but it is still marked as
                    // used.
                    gobSecond = commentsAndTitles.Where(x => x.LocalId > gobFirst.LocalId).FirstOrDefault();
                    comment = gobFirst as Comment;
                    vendorElement = gobSecond as VendorElement;
                }
                else if (gobFirst is VendorElement)
                {
                    gobSecond = commentsAndTitles.Where(x => x.LocalId > gobFirst.LocalId).FirstOrDefault();
                    comment = gobSecond as Comment;
                    vendorElement = gobFirst as VendorElement;
                }
                else if (gobFirst is Label)
                {
                    label = gobFirst as Label;
                }
                else
                    continue;

                if (gobSecond != null)
                {
                    localIds.Add(gobSecond.LocalId);
                    commentTitleListAdded.Add(gobSecond);
                }

                if (label != null)
                {
                    if (label.LocalId < localIds.First() || label.LocalId > localIds.Last())
                        label = null;
                }

                // The new network's id comes from the local id generator, and its first and last
                // element ids register it with the sorter so it can be placed among the existing
                // networks.
                ulong networkId = ld.UniqueIdGenerator.GetNextLocalId();
                if (localIds != null)
                {
                    ld.NetworkSorter.AddTerminal(networkId, localIds.First());
                    ld.NetworkSorter.AddTerminal(networkId, localIds.Last());
                }

                if (label != null)
                    ld.NetworkSorter.AddTerminal(networkId, label.LocalId);

                // The position must be computed before insertion; it depends on the terminals
                // registered just above.
                int positionIndex = CalculateNetworkInsertionIndex(ld, implObj, networkId);

                INetwork networkEmpty = CreateEmptyNetwork(networkId, comment, vendorElement, label);

                implObj.InsertNetwork(positionIndex, networkEmpty);
                commentsAndTitles = ld._objects.Where(c => (c is Comment || c is VendorElement) && !commentTitleListAdded.Contains(c)).ToList();
                // The loop continues only while the number of unassigned items drops below the
                // count at the start of this pass.
                noChangeCounter = (int)commentsAndTitles.Count;

            } while (commentsAndTitles.Count > 0 && noChangeCounter < nrOfItems);
        }

        /// <summary>
        /// A vendor element counts as a network title only if its fbdelementtype add-data text is
        /// "networktitle". A missing element, missing add-data or a different value gives false.
        /// </summary>
        private static bool IsNetworkTitle(VendorElement gob)
        {
            if (gob == null)
                return false;
            if (gob.AddData == null)
                return false;

            //Get the data field for networktitle
            XmlDocument xmlDoc = gob.AddData["http://www.3s-software.com/plcopenxml/fbdelementtype"];

            //Check if we have a network title
            if (xmlDoc?.DocumentElement.InnerText != "networktitle")
                return false;

            return true;
        }

        /// <summary>
        /// Evaluate all gobNext elements and push them onto the stack when there are more then 1
        /// </summary>
        private static void RunOneLine(ImportVisitor importVisitor, ulong selectedNetworkId, GraphicalObjectBase selectedGob, Stack<GraphicalObjectBase> gobStack)
        {
            while (true)
            {
                List<GraphicalObjectBase> gobsAfter = importVisitor.GetSuccessors(selectedGob, true, true);
                gobsAfter = importVisitor.GetUnProcessedElements(gobsAfter);
                if (gobsAfter == null || gobsAfter.Count == 0)
                    break;
                if (gobsAfter.Count > 1)
                {
                    // The fork is pushed once per step, not once per extra follower; CreateSubTree
                    // handles all of its followers after a single pop.
                    gobStack.Push(selectedGob);
                }
                //First element is the one with the lowest id, see GetFollowers
                GraphicalObjectBase gobAfterFirst = gobsAfter.First();

                importVisitor.InsertGOB(gobAfterFirst, selectedNetworkId, new List<GraphicalObjectBase> { selectedGob }, false, Pos.Inside);
                selectedGob = gobAfterFirst;
            }
        }

        /// <summary>
        /// Uses the last comment in the inclusive range, in _objects order, and records it so it
        /// does not get an empty network of its own.
        /// </summary>
        public static void AppendNetworkComment(LD ld, INWLImplementationObject implObj, INetwork network, ulong localIdRangeStart, ulong localIdRangeEnd, List<GraphicalObjectBase> commentTitleListAdded)
        {
            //The last comment within the network timespan is the comment of the network
            Comment comment = ld._objects
                                     .Where(x => x.LocalId >= localIdRangeStart && x.LocalId <= localIdRangeEnd && x is Comment)
                                     .LastOrDefault() as Comment;
            if (network != null && comment != null)
            {
                network.Comment = comment.Content;
                commentTitleListAdded.Add(comment);
            }
        }

        /// <summary>
        /// Only the last vendor element in the range is checked. If that one is not a title,
        /// earlier title elements in the range are ignored here.
        /// </summary>
        public static void AppendNetworkTitle(LD ld, INWLImplementationObject implObj, INetwork network, ulong localIdRangeStart, ulong localIdRangeEnd, List<GraphicalObjectBase> commentTitleListAdded)
        {
            //The last vendor element within the network timespan is the title candidate of the network
            VendorElement vendorElement = (ld._objects
                                     .Where(x => x.LocalId >= localIdRangeStart && x.LocalId <= localIdRangeEnd && x is VendorElement)
                                     .LastOrDefault()) as VendorElement;

            if (vendorElement != null)
            {
                if (IsNetworkTitle(vendorElement))
                {
                    List<string> values = new List<string>();
                    values.Add(vendorElement.AlternativeText);
                    if (network != null)
                        network.Title = string.Join(Environment.NewLine, values);
                    // Recorded as used even when network is null, so it is not turned into an
                    // empty network.
                    commentTitleListAdded.Add(vendorElement);
                }
            }
        }

        public static void AppendNetworkLabel(LD ld, INWLImplementationObject implObj, INetwork network, ulong localIdRangeStart, ulong localIdRangeEnd, List<GraphicalObjectBase> labelListAdded)
        {
            //The last label within the network timespan is the label of the network
            Label label = (ld._objects
                                     .Where(x => x.LocalId >= localIdRangeStart && x.LocalId <= localIdRangeEnd && x is Label)
                                     .LastOrDefault()) as Label;
            if (network != null && label != null)
            {
                network.Label = label.Name;
                labelListAdded.Add(label);
            }
        }

        /// <summary>
        /// Creates a network with no elements that carries only a title, comment and label. Both
        /// representations are marked valid so the empty network is kept.
        /// </summary>
        public static INetwork CreateEmptyNetwork(ulong localId, Comment comment, VendorElement vendorElement, Label label)
        {
            INetwork network = APEnvironment.CreateNetwork();
            network.Id = (long)localId;
            INetworkWithIL networkWithIL = network as INetworkWithIL;
            networkWithIL.ILValid = networkWithIL.FBDValid = true; // set IL and FBD representation to valid (otherwise the empty network will be deleted when opening the project)

            if (vendorElement != null)
            {
                if (IsNetworkTitle(vendorElement))
                {
                    List<string> values = new List<string>();
                    values.Add(vendorElement.AlternativeText);
                    if (network != null)
                        networkWithIL.Title = string.Join(Environment.NewLine, values);
                }
            }

            if (comment != null)
            {
                networkWithIL.Comment = comment.Content;
            }

            if (label != null)
            {
                networkWithIL.Label = label.Name;
            }

            return networkWithIL;
        }

        /// <summary>
        /// Inserts after the network chosen by the sorter for this network's highest terminal id.
        /// If no network is chosen, the result is index 0.
        /// </summary>
        public static int CalculateNetworkInsertionIndex(LD ld, INWLImplementationObject implObj, ulong networkId)
        {
            #region Calculate position to insert using the network sorter

            ulong localIdToInsertBefore = (ulong)ld.NetworkSorter.GetMaxTerminalIdFromNetwork(networkId);

            long networkIdToInsertBefore = ld.NetworkSorter.CalculateSuitableNetworkForTerminalId(localIdToInsertBefore);

            //Determine the index before/behind which the new network needs to be inserted
            int networkIndex = 0;
            // If the chosen network id is not in the list, an exception is thrown instead of
            // inserting at a wrong position.
            if (networkIdToInsertBefore > -1)
            {
                networkIndex = GOBHelper.GetNetworkIndexByLocalId(implObj, (ulong)networkIdToInsertBefore);
                if (networkIndex == -1)
                    throw new Exception(string.Format("No valid position index information available for the network with the id: \'{0}\'", networkId));

                //Because insert is behind
                networkIndex += 1;
            }

            return networkIndex;

            #endregion
        }

        /// <summary>
        /// Moves a network by removing it and inserting it again. The index refers to the list
        /// after removal. An unknown id does nothing.
        /// </summary>
        public static void MoveNetworkToIndex(INWLImplementationObject implObj, int networkIndex, ulong networkId)
        {
            INetwork network = GOBHelper.GetNetWorkByLocalID(implObj, networkId);
            if (network != null)
            {
                GOBHelper.DeleteNetworkById(implObj, networkId);
                implObj.InsertNetwork(networkIndex, network);
            }
        }

        /// <summary>
        /// A null list gives an empty list, never null.
        /// </summary>
        public static List<ulong> ConvertFromGobToLocalIdList(List<GraphicalObjectBase> graphicalObjectBaseList)
        {
            List<ulong> lst = new List<ulong>();

            if (graphicalObjectBaseList != null)
            {
                lst = graphicalObjectBaseList.Select(gob => gob.LocalId).ToList();
            }

            return lst;
        }

        #endregion Internal helper functions

        #region Flags

        /// <summary>
        /// Get of flags by currently used extensions flags.
        /// </summary>
        /// <param name="flags">extensions flags</param>
        /// <param name="bNegated">Negation is used ('boolean' in NonStandard scheme and 'NOT' in Standard scheme)</param>
        /// <param name="edge">No edge, positive or negative edge detection is used (('NONE', 'POSITIVE', 'NEGATIVE') in Standard scheme)</param>
        /// <param name="storage">No set/reset or set or reset is used ('NONE' or 'SET' or 'RESET' in Standard scheme)</param>
        internal static void GetFlags(IFlags flags, out bool bNegated, out EdgeModifier edge, out StorageModifier storage)
        {
            if (flags != null)
            {
                // Set with Negation encodes Reset, so negation is only reported when Set is off.
                // Example: Negation=true, Set=true gives bNegated=false, storage=Reset.
                bNegated = flags.Negation && (!flags.Set);
                // Falling edge is checked first, so if both Ftrig and Rtrig are set the result is
                // Falling.
                if (flags.Ftrig)
                    edge = EdgeModifier.Falling;
                else if (flags.Rtrig)
                    edge = EdgeModifier.Rising;
                else
                    edge = EdgeModifier.None;
                if (flags.Set)
                {
                    if (flags.Negation)
                        storage = StorageModifier.Reset;
                    else
                        storage = StorageModifier.Set;
                }
                else
                    storage = StorageModifier.None;
            }
            else
            {
                bNegated = false;
                edge = EdgeModifier.None;
                storage = StorageModifier.None;
            }
        }

        /// <summary>
        /// Set flags targeting to currently used extensions flags.
        /// </summary>
        /// <param name="flags">extensions flags</param>
        /// <param name="bNegated">Negation is used ('boolean' in NonStandard scheme and 'NOT' in Standard scheme)</param>
        /// <param name="edge">No edge, positive or negative edge detection is used (('NONE', 'POSITIVE', 'NEGATIVE') in Standard scheme)</param>
        /// <param name="storage">No set/reset or set or reset is used ('NONE' or 'SET' or 'RESET' in Standard scheme)</param>
        internal static void SetFlags(IFlags flags, bool bNegated, EdgeModifier edge, StorageModifier storage)
        {
            if (flags == null)
                return;

            flags.Negation = bNegated;

            // All edge and storage flags are cleared first so the result depends only on the
            // arguments. UpgradeFlags, by contrast, keeps what is already there.
            flags.Ftrig = false;//disable existing extensions
            flags.Rtrig = false;//disable existing extensions
            switch (edge)
            {
                case EdgeModifier.Rising: flags.Rtrig = true; break;
                case EdgeModifier.Falling: flags.Ftrig = true; break;
                case EdgeModifier.None: break;
            }

            flags.Set = false;//disable existing extensions
            switch (storage)
            {
                // Set and Reset share the Set flag and are told apart only by Negation, so this
                // overwrites the bNegated value written above. Setting Reset with bNegated=false
                // still leaves Negation true.
                case StorageModifier.Set: flags.Set = true; flags.Negation = false; break;
                case StorageModifier.Reset: flags.Set = true; flags.Negation = true; break;
                case StorageModifier.None: break;
            }
        }

        /// <summary>
        /// Upgrade flags targeting to currently used extensions flags.
        /// </summary>
        /// <param name="flags">extensions flags</param>
        /// <param name="bNegated">Negation is used ('boolean' in NonStandard scheme and 'NOT' in Standard scheme)</param>
        /// <param name="edge">No edge, positive or negative edge detection is used (('NONE', 'POSITIVE', 'NEGATIVE') in Standard scheme)</param>
        /// <param name="storage">No set/reset or set or reset is used ('NONE' or 'SET' or 'RESET' in Standard scheme)</param>
        internal static void UpgradeFlags(IFlags flags, bool bNegated, EdgeModifier edge, StorageModifier storage)
        {
            if (flags == null)
                return;

            // Upgrade only adds negation and never clears an existing one.
            if (bNegated)
                flags.Negation = true;

            switch (edge)
            {
                // Rising and falling exclude each other, so choosing one clears the other. None
                // leaves both as they are.
                case EdgeModifier.Rising: flags.Rtrig = true; flags.Ftrig = false; break;
                case EdgeModifier.Falling: flags.Ftrig = true; flags.Rtrig = false; break;
                case EdgeModifier.None: break;
            }

            switch (storage)
            {
                // As in SetFlags, storage is written last and decides the final Negation value.
                case StorageModifier.Set: flags.Set = true; flags.Negation = false; break;
                case StorageModifier.Reset: flags.Set = true; flags.Negation = true; break;
                case StorageModifier.None: break;
            }
        }
        #endregion Flags
    }
}
