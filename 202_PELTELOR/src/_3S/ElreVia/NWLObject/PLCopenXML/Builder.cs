using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using PELTELOR.ElreVia.PLCopenXML;
using ELREVIA.PLCopenXMLCommon;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.NWLObject.PLCopenXML
{
    /// <summary>
    /// The builder creates NWL trees and networks from the objects of an imported LD rung.
    /// Created trees or networks are appended to an <see cref="INWLImplementationObject"/> object.
    /// </summary>
    internal partial class Builder
    {

        #region FIELDS

        /// <summary>
        /// The LD rung element.
        /// </summary>
        private LD _ld;


        /// <summary>
        /// The objects to sort into networks.
        /// </summary>
        internal List<GraphicalObjectBase> _objects;

        /// <summary>
        /// The object in which the created trees or networks are inserted.
        /// </summary>
        private INWLImplementationObject _implObj;

        /// <summary>
        /// The terminator of the network.
        /// </summary>
        private GraphicalObjectBase _gobTerminator;

        /// <summary>
        /// The reporter for error or info messages.
        /// </summary>
        private IPLCopenXMLImportReporter _reporter;

        /// <summary>
        /// The NWL item workspace mapping all created local identifier on the created controlling items.
        /// </summary>
        private LDictionary<ulong, IBoxTree> _worldMap = new LDictionary<ulong, IBoxTree>();

        /// <summary>
        /// The currently created network id.
        /// </summary>
        private ulong _currentNetworkId;

        /// <summary>
        /// The local ids of all elements that have already been processed.
        /// </summary>
        private readonly List<ulong> _processedElements = new List<ulong>();

        /// <summary>
        /// Indicates whether the current subrree is parallel or not.
        /// </summary>
        private bool _currentSubTreeIsParallel = false;
        
        /// <summary>
        /// If there is at least one demux in this network sub tree
        /// this list will contain them to use it, 
        /// instead of creating an additional demux later.
        /// </summary>
        public List<IBoxTreeDemux> alreadyCreatedDemuxList = new List<IBoxTreeDemux>();

        /// <summary>
        /// The GOBs belonging to the current subtree of the box.
        /// </summary>
        private readonly List<GraphicalObjectBase> _boxSubTreeGobList = new List<GraphicalObjectBase>();

        /// <summary>
        /// The ids belonging to the _boxSubTreeGobList.
        /// </summary>
        private readonly List<ulong> _boxSubTreeGobIdList = new List<ulong>();

        /// <summary>
        /// The intermediate variables which may block connection of tree.
        /// </summary>
        internal List<GraphicalObjectBase> _intermediates = new List<GraphicalObjectBase>();

        /// <summary>
        /// Holds all found intermediate variables mapping to the assignment generated for it.
        /// </summary>
        internal LDictionary<GraphicalObjectBase, IBoxTreeAssign> _intermediatesToAssignment = new LDictionary<GraphicalObjectBase, IBoxTreeAssign>();

        /// <summary>
        /// Maps each parallel-branch element to the stub read from its vendor data; filled by
        /// CollectParallelBranches, which has to run before BuildTree, GetSuccessors or
        /// InsertParallelBranch meet a parallel branch.
        /// </summary>
        public LDictionary<GraphicalObjectBase, ParallelBranchStub> ParallelBranchStubs = new LDictionary<GraphicalObjectBase, ParallelBranchStub>();



        #endregion //FIELDS

        #region CONSTRUCTORS
        /// <summary>
        /// Creates an instance of the builder.
        /// </summary>
        /// <param name="implObj">
        /// The object in which the created trees or networks are inserted.
        /// </param>
        /// <param name="ld">
        /// The LD rung element.
        /// </param>
        /// <param name="objectsToUse">
        /// The LD objects to sort into networks.
        /// </param>
        /// <param name="reporter">
        /// The error or info messages.
        /// </param>
        /// <param name="gobTerminator">
        /// The terminator of the network. Could be set to null manually.
        /// </param>
        public Builder(INWLImplementationObject implObj, LD ld, List<GraphicalObjectBase> objectsToUse, IPLCopenXMLImportReporter reporter, GraphicalObjectBase gobTerminator)
        {
            this._implObj = implObj;
            this._ld = ld;
            this._objects = objectsToUse;
            this._gobTerminator = gobTerminator;
            this._reporter = reporter;
        }
        #endregion //CONSTRUCTORS


        #region PROPERTIES


        #region ImplObj
        public INWLImplementationObject ImplObj
        {
            get { return _implObj; }
        }
        #endregion

        #region WorldMap
        /// <summary>
        /// The NWL item workspace mapping all created local identifier on the created controlling items.
        /// </summary>
        public LDictionary<ulong, IBoxTree> WorldMap
        {
            get { return _worldMap; }
        }
        #endregion

        #region CurrentParallel
        /// <summary>
        /// Indicates whether the current subrree is parallel or not.
        /// </summary>
        public bool CurrentSubTreeIsParallel
        {
            set { _currentSubTreeIsParallel = value; }
            get { return _currentSubTreeIsParallel; }
        }
        #endregion
        #region CurrentNetworkId
        /// <summary>
        /// The currently created network id.
        /// </summary>
        public ulong CurrentNetworkId
        {
            get { return _currentNetworkId; }

        }
        #endregion

        #region Terminator
        /// <summary>
        /// The terminator of the network.
        /// </summary>
        public GraphicalObjectBase Terminator
        {
            get { return _gobTerminator; }
        }
        #endregion

        #endregion


        #region Methods

        /// <summary>
        /// Returns all input connections. If there is an alternative connection available that connection's
        /// input connections in returned.
        /// </summary>
        /// <param name="gob">
        /// The object for which the input connections should be returned.
        /// </param>
        public IEnumerable<Connection> GetInputConnections(GraphicalObjectBase gob)
        {
            ConnectionPointIn altInputConnection = null;
            // An alternative connection is set by CollectParallelBranches when an object is wired
            // to every tree of a stub; it then reads as connected to the stub id.
            if (_ld.AlternativeInputConnection.TryGetValue(gob, out altInputConnection))
            {
                return altInputConnection.GetInputConnections();
            }
            return gob.GetInputConnections();
        }

        /// <summary>
        /// Builds a tree for the given <paramref name="gob"/> expect it ends with the given terminator.
        /// </summary>
        /// <param name="gob">The <see cref="GraphicalObjectBase"/> to create a tree from.</param>
        /// <param name="gobTerminator">The end of the tree.</param>
        /// <returns>A tree with inputs created by traversing back from the <paramref name="gob"/> until 
        /// a <see cref="LeftPowerRail" /> or the <paramref name="gobTerminator"/> is reached.</returns>
        public IBoxTree BuildTree(GraphicalObjectBase gob, GraphicalObjectBase gobTerminator)
        {
            IBoxTree ibt = null;
            
            // If the GOB is an parallel branch
            if (Common.IsParallelBranch(gob))
            {
                // we need the stub
                ParallelBranchStub parallelBranchStub = null;
                // Without a stub the branch cannot be built, so an error contact is returned.
                if (!ParallelBranchStubs.TryGetValue(gob, out parallelBranchStub))
                {
                    IBoxTreeOperand missingStubError = CreateContact();
                    missingStubError.Operand.OperandExpr = "__import_error";
                    _reporter.ReportError(Resources.ImportError_LD_Unexpected_or_unsupported);
                    return missingStubError;
                }

                IBoxTreeParallel boxTreeParallel = new BoxTreeParallel();

                // First off we need the input...
                boxTreeParallel.Id = (long)parallelBranchStub.Id;
                boxTreeParallel.Mode = parallelBranchStub.Mode;
                ConnectionPointIn input = parallelBranchStub.Input;
                GraphicalObjectBase start = null;

                // Only the first connection of the stub input is followed, and Single throws
                // unless exactly one object has that id.
                Connection connection = input.GetInputConnections().First();
                ulong idInput = connection.RefLocalId;
                start = _objects.Where(x => x.LocalId == idInput).Single();

                // Build the main tree...
                IBoxTree tree = BuildTree(start, gobTerminator);

                // make sure the main tree is first
                boxTreeParallel.SetInputTree(-1, tree);

                // build a tree for each branch
                foreach (ConnectionPointIn branch in parallelBranchStub.Trees)
                {
                    foreach (Connection con in branch.GetInputConnections())
                    {
                        ulong id = con.RefLocalId;
                        GraphicalObjectBase g = _objects.Where(x => x.LocalId == id).FirstOrDefault();
                        // Each branch stops at the start of the main tree, so the shared prefix is
                        // not built twice.
                        IBoxTree branchTree = BuildTree(g, start);
                        branchTree = NormalizeBoxTree(branchTree);
                        boxTreeParallel.Append(branchTree);
                    }
                }
                ibt = boxTreeParallel;
                MarkProcessed(gob.LocalId, boxTreeParallel);
            }
            else if (gob is Block)
            {
                ibt = CreateBoxTreeBox(gob as Block, false, gobTerminator);
                MarkProcessed(gob.LocalId, ibt);
            }
            else if (gob is Contact)
            {
                Contact contact = gob as Contact;
                IBoxTreeOperand ibtoContact = new BoxTreeOperand();
                // An empty or null variable gives an empty operand expression rather than null.
                ibtoContact.Operand.OperandExpr = string.IsNullOrEmpty(contact.Variable) ? string.Empty : contact.Variable;
                ibtoContact.Operand.Type = "BOOL";

                ibtoContact.Id = (long)gob.LocalId;
                (ibtoContact.Operand as IOperand2).Boolean = true;
                Common.SetFlags(ibtoContact.Flags, contact.Negated, contact.Edge, contact.Storage);
                ibt = ibtoContact;

                // next object might be a connected contact
                // So get the input connections from the contact and check, if its only one
                IEnumerable<Connection> inputConnections = GetInputConnections(gob);
                Connection inputConnecion = inputConnections.FirstOrDefault();
                // Only the first input of the contact is followed; more inputs are not ANDed here.
                GraphicalObjectBase nextGob = inputConnecion == null ? null : _objects.Where(x => x.LocalId == inputConnecion.RefLocalId).FirstOrDefault(); ;
                MarkProcessed(contact.LocalId, ibtoContact);
                // A null terminator matches a contact with no found predecessor, and the bare
                // contact is returned.
                if (nextGob == gobTerminator || inputConnecion == null)
                {
                    return ibtoContact;
                }

                // A chain of contacts becomes AND(predecessor tree, contact); for A then B the
                // result is AND(A, B).
                IBoxTree input = BuildTree(nextGob, gobTerminator);
                IBoxTreeBox andBox = new BoxTreeBox();
                andBox.BoxType = "AND";
                andBox.CallType = Operator.AND;
                andBox.Instance.OperandExpr = null;
                andBox.AppendInputItem(input);
                andBox.AppendInputItem(ibtoContact);
                ibt = andBox;
            }
            else if (gob is LeftPowerRail)
            {
                IBoxTreeTerminator ibtt = new BoxTreeTerminator();
                ibtt.SetInputTree(0, null);
                ibt = ibtt;
            }
            // Any other element type gives an "__import_error" contact and an error report, so the
            // caller still receives a tree.
            if (ibt == null)
            {
                // Let the error shine, if no error type applieds.
                IBoxTreeOperand error = CreateContact();
                error.Operand.OperandExpr = "__import_error";
                ibt = error;
                _reporter.ReportError(Resources.ImportError_LD_Unexpected_or_unsupported);
            }

            return ibt;
        }

        #region CreateNetwork
        //******************************************************************************
        // CreateNetwork
        //******************************************************************************
        /// <summary>
        /// Creates a network with the given id, inserts it into the implementation object
        /// and builds its content beginning with the given starting object.
        /// </summary>
        /// <param name="localId">
        /// The element id of the new created network.
        /// </param>
        /// <param name="startingGob">
        /// The starting object of this network.
        /// </param>
        ///<param name="appendStartingGob">
        /// If set to true, the starting gob will be appended to the first added nwl element list
        /// i.e. as first element.
        /// </param>
        public void CreateNetwork(ulong localId, GraphicalObjectBase startingGob, bool appendStartingGob)
        {
            // Each network starts in non-parallel mode; CreateSubTree switches it on for branches.
            _currentSubTreeIsParallel = false;
            Stack<GraphicalObjectBase> gobStack = new Stack<GraphicalObjectBase>();
            InsertNetwork(localId);

            if (appendStartingGob)
                InsertGOB(startingGob, localId, new List<GraphicalObjectBase>(), false, Pos.Begin);

            // Order matters: first the main line is walked, then the pushed split points are
            // expanded, then intermediate coils are attached, and last the network is dropped if
            // nothing went into it.
            RunOneLine(localId, startingGob, gobStack);
            CreateSubTree(localId, gobStack);

            ConnectIntermediates(localId);

            RemoveEmptyNetwork(localId);
        }
        #region Comment network title and label handling
        #region AppendNetwork***
        /// <summary>
        /// Takes the comment from within the range of the network and adds it to the network comment.
        /// </summary>
        /// <param name="network"></param>
        /// <param name="localIdRangeStart"></param>
        /// <param name="localIdRangeEnd"></param>
        /// <param name="commentTitleListAdded"></param>
        public void AppendNetworkComment(INetwork network, ulong localIdRangeStart, ulong localIdRangeEnd, List<GraphicalObjectBase> commentTitleListAdded)
        {
            // LastOrDefault chooses the last comment in the id range (order of _ld.Objects), so
            // when one range holds several comments only that one is applied.
            GraphicalObjectBase commentFirst = _ld.Objects.Where(x => x.LocalId >= localIdRangeStart && x.LocalId <= localIdRangeEnd && (x is Comment)).LastOrDefault();
            Comment comment = commentFirst as Comment;
            if (network != null && comment != null)
            {
                network.Comment = comment.Content;

                commentTitleListAdded.Add(comment);
            }
        }
        #endregion
        #region AppendNetwork***
        /// <summary>
        /// Takes the title from within the range of the network and adds it to the network title.
        /// </summary>
        /// <param name="network"></param>
        /// <param name="localIdRangeStart"></param>
        /// <param name="localIdRangeEnd"></param>
        /// <param name="commentTitleListAdded"></param>
        public void AppendNetworkTitle(INetwork network, ulong localIdRangeStart, ulong localIdRangeEnd, List<GraphicalObjectBase> commentTitleListAdded)
        {
            // Only a vendor element flagged as a network title counts, and again only the last one
            // in the range.
            GraphicalObjectBase titleFirst = _ld.Objects.Where(x => x.LocalId >= localIdRangeStart && x.LocalId <= localIdRangeEnd && (x is VendorElement) && Common.IsNetworkTitle(x as VendorElement)).LastOrDefault();
            VendorElement vendorElementTitle = titleFirst as VendorElement;
            if (vendorElementTitle != null)
            {
                List<string> listOfStringForTitle = new List<string>();
                listOfStringForTitle.Add(vendorElementTitle.AlternativeText);

                if (network != null)
                {
                    // A single line always goes in, so the join only returns the alternative text
                    // itself.
                    network.Title = String.Join(Environment.NewLine, listOfStringForTitle);
                }

                // The title is marked as used even when no network is given, so the later
                // catch-all pass does not turn it into its own network.
                commentTitleListAdded.Add(vendorElementTitle);
            }
        }
        #endregion
        #region AppendNetwork***
        /// <summary>
        /// Takes the label from within the range of the network and adds it to the network label.
        /// </summary>
        /// <param name="network"></param>
        /// <param name="localIdRangeStart"></param>
        /// <param name="localIdRangeEnd"></param>
        /// <param name="labelListAdded"></param>
        public void AppendNetworkLabel(INetwork network, ulong localIdRangeStart, ulong localIdRangeEnd, List<GraphicalObjectBase> labelListAdded)
        {
            GraphicalObjectBase labelFirst = _ld.Objects.Where(x => x.LocalId >= localIdRangeStart && x.LocalId <= localIdRangeEnd && (x is Label)).LastOrDefault();
            Label label = labelFirst as Label;
            if (network != null && label != null)
            {
                network.Label = label.Name;

                labelListAdded.Add(label);
            }
        }
        #endregion
        #endregion


        /// <summary>
        /// Determines the network insertion index.
        /// It uses the info from the NetworkSorter in order to determine the index.
        /// </summary>
        /// <param name="networkId"></param>
        /// <returns></returns>
        public int CalculateNetworkInsertionIndex(ulong networkId)
        {
            //cast to ulong as the NetworkSorter uses ulong as parameter
            ulong maxTerminalId_curNetwork = (ulong)_ld.NetworkSorter.GetMaxTerminalIdFromNetwork(networkId);
            
            // taking the maximum terminalId of the current network, 
            // this way we can search for the biggest number that is smaller, than the terminalIds of network prior to the current one
            // at which index they are located in the _implObj.
            long suitableTerminalId = _ld.NetworkSorter.CalculateSuitableNetworkForTerminalId(maxTerminalId_curNetwork);

            //initialize the position index as 0, meaning that the networks will be sorted in the result network list 
            // depending on when they are inserted in the result network list
            int nPositionIndex = 0;

            // if the suitable network localId is not -1, meaning that it is found, 
            // then we found the network that is closest to our current network.
            if (suitableTerminalId > -1)
            {
                // find the index position of the network found as the nearest
                nPositionIndex = GetNetworkIndexByLocalId((ulong)suitableTerminalId);

                // A sorter hit that is not in the network list means the order is out of step, and
                // it is reported by throwing.
                if (nPositionIndex == -1)
                {
                    throw new Exception(String.Format("No valid position index information available for the network with the id: '{0}'", networkId));
                }

                // add one so that the current network is inserted after the network that is currently the situable one
                nPositionIndex += 1;
            }

            return nPositionIndex;
        }


        /// <summary>
        /// Gets the index of the network by the local id.
        /// </summary>
        /// <param name="localId"></param>
        /// <returns></returns>
        public int GetNetworkIndexByLocalId(ulong localId)
        {
            //get next index
            List<INetwork> arrayOfNetworks = _implObj.NetworkList.ToList();
            int i = 0;
            foreach (INetwork net in arrayOfNetworks)
            {
                // if the network id found exists
                if (net.Id == (long)localId)
                {
                    //return next index
                    return i;
                }
                i++;
            }
            return -1;
        }

        #endregion

        #region CollectParallelBranches
        //******************************************************************************
        // CollectParallelBranches
        //******************************************************************************
        // Collect all parallel branches present in the Ld rung 
        // and store them for later usage in the builder.

        public void CollectParallelBranches()
        {
            #region collect input and output trees
            // First get the general information and input output trees
            List<GraphicalObjectBase> parallelBranches = _objects.Where(x => (x as VendorElement) != null && Common.IsParallelBranch(x as VendorElement)).ToList();
            // Any missing part of a branch's vendor data stops the whole collection, including the
            // two hookup passes that follow.
            foreach (GraphicalObjectBase element in parallelBranches)
            {
                ulong localId = element.LocalId;

                // Get the main element
                XmlElement parallelBranchElement = element.AddData["http://www.3s-software.com/plcopenxml/ldparallelbranch"]["ParallelBranch"];
                if (parallelBranchElement == null)
                {
                    _reporter.ReportError(Resources.ImportError_ParallelBranchElement_Missing);
                    return;
                }

                // Fetch the mode - Split or Join
                string mode = string.Empty;
                if (parallelBranchElement.HasAttribute("mode"))
                {
                    mode = parallelBranchElement.GetAttribute("mode");
                }

                // Input branch...
                XmlElement inputElement = parallelBranchElement["BranchInput"];
                if (inputElement == null)
                {
                    _reporter.ReportError(Resources.ImportError_ParallelBranchInputElement_Missing_in_ParallelBranch);
                    return;
                }

                XmlElement inputConnectionElement = inputElement.FirstChild as XmlElement;
                if (inputConnectionElement == null || inputConnectionElement.Name != "connectionPointIn")
                {
                    _reporter.ReportError(Resources.ImportError_ConnectionPointInElement_Missing_in_ParallelBranchInput);
                    return;
                }
                ConnectionPointIn branchInput = new ConnectionPointIn(inputConnectionElement, _reporter);

                // The branch trees
                XmlElement treesElement = parallelBranchElement["BranchTrees"];
                if (treesElement == null)
                {
                    _reporter.ReportError(Resources.ImportError_BranchTreesElement_Missing_in_ParallelBranch);
                    return;
                }
                IList<ConnectionPointIn> branchTreesList = new LList<ConnectionPointIn>();
                foreach (XmlNode child in treesElement.ChildNodes)
                {
                    if (child.NodeType == XmlNodeType.Element && child.Name == "Tree")
                    {
                        XmlElement treeElement = child.FirstChild as XmlElement;
                        if (treeElement == null || treeElement.Name != "connectionPointIn")
                        {
                            _reporter.ReportError(Resources.ImportError_ConnectionPointInElement_Missing_in_Tree);
                            return;
                        }
                        ConnectionPointIn tree = new ConnectionPointIn(treeElement, _reporter);
                        branchTreesList.Add(tree);
                    }
                }
                var stub = new ParallelBranchStub(localId, mode, branchInput, branchTreesList);
                // Keyed by the element, not by the id; lookups need the same object instance.
                ParallelBranchStubs[element] = stub;
            }
            #endregion
            #region hook up successors to trees
            // Next up, search all other objects for connections to the trees and replace the references 
            // accordingly
            foreach (GraphicalObjectBase gob in _objects)
            {
                IEnumerable<Connection> inputConnections = gob.GetInputConnections();
                if (inputConnections == null) continue;
                IList<ulong> idList = inputConnections.Select(conn => conn.RefLocalId).ToList();

                foreach (ParallelBranchStub stub in ParallelBranchStubs.Values)
                {
                    IList<ulong> branchIdList = new List<ulong>();
                    foreach (ConnectionPointIn tree in stub.Trees)
                    {
                        IEnumerable<Connection> treeInputConnections = tree.GetInputConnections();
                        if (treeInputConnections == null) continue;
                        IEnumerable<ulong> treeIds = treeInputConnections.Select(conn => conn.RefLocalId);
                        branchIdList.AddRange(treeIds);
                    }

                    // Both set differences must be empty, so an object whose inputs hold exactly
                    // the stub's tree ids is redirected. For example inputs {5,7} and trees {7,5}
                    // match; inputs {5} do not.
                    IEnumerable<ulong> distinct = idList.Except(branchIdList);
                    IEnumerable<ulong> distinctReversed = branchIdList.Except(idList);
                    if (!distinct.Any() && !distinctReversed.Any())
                    {
                        // The object is connected to all trees of the stub, so it is connected to the stub itself.
                        Connections connections = new Connections(new LList<Connection>() { new Connection(null, null, null, stub.Id, default(string)) });
                        // The redirect is stored in the rung's alternative map; the parsed
                        // connections of the object stay as they are.
                        _ld.AlternativeInputConnection[gob] = new ConnectionPointIn(null, connections, null, null);
                    }
                }
            }
            #endregion
            #region hook up trees to hosting stub
            foreach (ParallelBranchStub stub in ParallelBranchStubs.Values)
            {
                // This allocation is never stored.
                new List<Connection>();
                // First collect incoming connection IDs
                IList<ConnectionPointIn> trees = stub.Trees;
                IList<ConnectionPointIn> treesNew = new List<ConnectionPointIn>();
                // A tree that joins all trees of another stub is rewired to that stub's id, so
                // parallel branches can nest.
                foreach (ConnectionPointIn subTree in trees)
                {
                    ConnectionPointIn subTreeToAdd = subTree;
                    IEnumerable<Connection> inputConnections = subTree.GetInputConnections();
                    if (inputConnections != null)
                    {
                        IList<ulong> idList = inputConnections.Select(conn => conn.RefLocalId).ToList();

                        foreach (ParallelBranchStub otherStub in ParallelBranchStubs.Values)
                        {
                            // Only check the other stubs
                            if (otherStub.Id == stub.Id)
                                continue;

                            IList<ulong> branchIdList = new List<ulong>();
                            foreach (ConnectionPointIn tree in otherStub.Trees)
                            {
                                IEnumerable<Connection> treeInputConnections = tree.GetInputConnections();
                                if (treeInputConnections == null) continue;
                                IEnumerable<ulong> treeIds = treeInputConnections.Select(conn => conn.RefLocalId);
                                branchIdList.AddRange(treeIds);
                            }

                            IEnumerable<ulong> distinct = idList.Except(branchIdList);
                            IEnumerable<ulong> distinctReversed = branchIdList.Except(idList);
                            if (!distinct.Any() && !distinctReversed.Any())
                            {
                                // The tree is connected to all trees of the other stub, so it is connected to the other stub itself.
                                Connections connections = new Connections(new LList<Connection>() { new Connection(null, null, null, otherStub.Id, default(string)) });
                                subTreeToAdd = new ConnectionPointIn(null, connections, null, null);
                            }
                        }
                    }
                    treesNew.Add(subTreeToAdd);
                }
                stub.Trees = treesNew;
            }
            #endregion
        }
        #endregion

        public IList<GraphicalObjectBase> FindSuccessors(GraphicalObjectBase element)
        {
            LList<GraphicalObjectBase> elementSuccessors = new LList<GraphicalObjectBase>();
            // Only processed elements are searched, so null means no already-built element
            // consumes this one.
            foreach (GraphicalObjectBase gobCurrent in GetProcessedElements(_objects))
            {
                IEnumerable<Connection> inputConnections = GetInputConnections(gobCurrent);
                if (inputConnections == null) continue;
                if (inputConnections.Count(x => x.RefLocalId == element.LocalId) >= 1)
                {
                    elementSuccessors.Add(gobCurrent);
                }
            }

            if (!elementSuccessors.Any())
                return null;

            return elementSuccessors;
        }

        public void ConnectLostTrees()
        {
            int count = 0;
            // Each pass builds at most one orphan and then restarts, because BuildTree marks
            // elements processed and changes the candidate list.
            Dictionary<GraphicalObjectBase, Tuple<IList<GraphicalObjectBase>, IBoxTree>> candidates =
                new Dictionary<GraphicalObjectBase, Tuple<IList<GraphicalObjectBase>, IBoxTree>>();
            while (true)
            {
                List<GraphicalObjectBase> todo = GetUnProcessedElements(_objects);
                // The loop ends once a pass processes nothing new; this also stops it when
                // candidates cannot be built.
                if (todo.Count == count)
                {
                    break;
                }
                count = todo.Count;

                foreach (GraphicalObjectBase gob in todo)
                {
                    if (gob is LeftPowerRail
                        || gob is RightPowerRail
                        || gob is Comment)
                        continue;

                    IList<GraphicalObjectBase> successors = FindSuccessors(gob);

                    if (successors == null) continue;

                    IBoxTree tree = BuildTree(gob, null);

                    if (tree == null) continue;

                    candidates[gob] = new Tuple<IList<GraphicalObjectBase>, IBoxTree>(successors, tree);
                    // the processed elements have changed, so start again with a new list
                    break;
                }
            }

            IBoxTree curOp;
            foreach (KeyValuePair<GraphicalObjectBase, Tuple<IList<GraphicalObjectBase>, IBoxTree>> candidate in candidates)
            {
                var firstGob = candidate.Key;
                var successors = candidate.Value.Item1;
                var orphanTree = candidate.Value.Item2;

                // Only the first successor is used, and only when a tree was stored for it.
                if (!_worldMap.TryGetValue(successors.First().LocalId, out curOp))
                {
                    continue;
                }

                // An orphan tree is ORed into the successor's assignment: with RValue X it becomes
                // OR(X, orphan). Other successor kinds are left untouched.
                if (curOp is IBoxTreeAssign)
                {
                    IBoxTreeAssign op = curOp as IBoxTreeAssign;

                    IBoxTree succRValue = op.RValue;
                    IBoxTreeBox orOp = new BoxTreeBox();
                    orOp.BoxType = "OR";
                    orOp.CallType = Operator.OR;
                    orOp.AppendInputItem(succRValue);
                    orOp.AppendInputItem(orphanTree);
                    op.RValue = orOp;
                }
            }
        }

        /// <summary>
        /// Has to be invoked manually.
        /// </summary>
        public void SetLabel()
        {
            List<GraphicalObjectBase> commentTitleLabelListAdded = new List<GraphicalObjectBase>();
            long nTerminalIdStart = 0L;
            List<INetwork> listOfNetworks = _implObj.NetworkList.ToList();
            for(int index = 0; index < listOfNetworks.Count; index++)
            {
                INetwork network = listOfNetworks[index];
                // A network's range runs from the previous network's max local id to its own; the
                // first network starts at 0. The two bounds are inclusive, so an object on a
                // boundary can match both networks.
                long nTerminalIdEnd = _ld.NetworkSorter.GetMaxLocalIdFromNetWork((ulong)network.Id);

                if (index > 0)
                {
                    long previousLocalId = listOfNetworks[index - 1].Id;
                    nTerminalIdStart = _ld.NetworkSorter.GetMaxLocalIdFromNetWork((ulong)previousLocalId);
                }

                AppendNetworkLabel(network, (ulong)nTerminalIdStart, (ulong)nTerminalIdEnd, commentTitleLabelListAdded);
            }
        }

        /// <summary>
        /// Has to be invoked manually.
        /// </summary>
        public void SetCommentTitleAndLabel()
        {
            List<GraphicalObjectBase> commentTitleLabelListAdded = new List<GraphicalObjectBase>();

            //nPositionIndex respecitvely terminalId of the were each new network begins
            long nTerminalIdStart = 0L;
            List<INetwork> listOfNetworks = _implObj.NetworkList.ToList();
            for (int index = 0; index < listOfNetworks.Count; index++)
            {
                INetwork network = listOfNetworks[index];
                //the terminalId where the new network ends
                long nTerminalIdEnd = _ld.NetworkSorter.GetMaxLocalIdFromNetWork((ulong)network.Id);

                if (index > 0)
                {
                    long previousLocalId = listOfNetworks[index - 1].Id;
                    nTerminalIdStart = _ld.NetworkSorter.GetMaxLocalIdFromNetWork((ulong)previousLocalId);
                }

                // Comment, title and label are applied in this order, all into one shared list of
                // used objects.
                AppendNetworkComment(network, (ulong)nTerminalIdStart, (ulong)nTerminalIdEnd, commentTitleLabelListAdded);
                AppendNetworkTitle(network, (ulong)nTerminalIdStart, (ulong)nTerminalIdEnd, commentTitleLabelListAdded);
                AppendNetworkLabel(network, (ulong)nTerminalIdStart, (ulong)nTerminalIdEnd, commentTitleLabelListAdded);
            }

            // In the following while loop all comments, titles and labels, that are missing will be read from the _ld.Objects list.
            // These are all objects that are not in between two terminal ids, meaning they where placed before the left power rail
            // or after the righ power rail.

            int lastCountMissingRetrievedObjects = 0;
            int countMissingRetrievedObjects = 0;
            do
            {
                // Labels are not in this query, so the Label branch below is never reached from
                // it.
                List<GraphicalObjectBase> missingRetrievedObjects = _ld.Objects.Where(c => (c is Comment || (c is VendorElement && Common.IsNetworkTitle(c as VendorElement))) && commentTitleLabelListAdded.Contains(c) == false).ToList();
                countMissingRetrievedObjects = missingRetrievedObjects.Count;
                //stop while loop if no more objects are missing.
                if (countMissingRetrievedObjects == 0)
                    break;

                //there are still labels where no network was found where they should belong

                //find first element with the lowest id still missing
                GraphicalObjectBase gobFirst = missingRetrievedObjects.First();

                // the positioned element or start to search for the single labels
                List<ulong> localIdRange = new List<ulong>();
                commentTitleLabelListAdded.Add(gobFirst);
                localIdRange.Add(gobFirst.LocalId);

                GraphicalObjectBase gobSecond = null;
                //Network Comment and Title handling
                Comment gobComment = null;
                VendorElement gobTitle = null;
                //Label handling
                Label gobLabel = null;
                if (gobFirst is Comment)
                {
                    // A leftover comment is paired with the next leftover by id; it becomes the
                    // title only when it is a vendor element.
                    gobSecond = missingRetrievedObjects.Where(x => x.LocalId > gobFirst.LocalId).FirstOrDefault();
                    gobComment = gobFirst as Comment;
                    gobTitle = gobSecond as VendorElement;
                    if (gobTitle == null)
                        gobSecond = null;
                }
                else if(gobFirst is VendorElement)
                {
                    if (Common.IsNetworkTitle(gobFirst as VendorElement))
                    {
                        // The >= test matches the title itself, so gobSecond is that title and
                        // gobComment stays null.
                        gobSecond = missingRetrievedObjects.Where(x => x.LocalId >= gobFirst.LocalId).FirstOrDefault();
                        gobComment = gobSecond as Comment;
                        gobTitle = gobFirst as VendorElement;
                    }
                    else
                        continue;
                }
                else if (gobFirst is Label) 
                {
                    gobLabel = gobFirst as Label;
                }

                //add LocalId of second element found
                if (gobSecond != null)
                {
                    localIdRange.Add(gobSecond.LocalId);
                    commentTitleLabelListAdded.Add(gobSecond);
                }

                if (gobLabel != null)
                {
                    //label localId should in between the first and second element localId`s, 
                    //if not delete the possible label found.
                    if (gobLabel.LocalId < localIdRange.First() || gobLabel.LocalId > localIdRange.Last())
                    {
                        gobLabel = null;
                    }
                }

                //nextIdStart respecitvely terminalId of the were the new network will begin
                ulong tempNetworkId = _ld.UniqueIdGenerator.GetNextLocalId();
                if (localIdRange != null)
                {
                    _ld.NetworkSorter.AddTerminal(tempNetworkId, localIdRange.First());
                    _ld.NetworkSorter.AddTerminal(tempNetworkId, localIdRange.Last());
                }
                if (gobLabel != null)
                {
                    _ld.NetworkSorter.AddTerminal(tempNetworkId, gobLabel.LocalId);
                }

                int calculatedIndex = CalculateNetworkInsertionIndex(tempNetworkId);
                INetwork networkToInsert = Common.CreateEmptyNetwork(tempNetworkId, gobComment, gobTitle, gobLabel);
                _implObj.InsertNetwork(calculatedIndex, networkToInsert);

                missingRetrievedObjects = _ld.Objects.Where(c => (c is Comment || (c is VendorElement && Common.IsNetworkTitle(c as VendorElement))) && commentTitleLabelListAdded.Contains(c) == false).ToList();
                lastCountMissingRetrievedObjects = missingRetrievedObjects.Count;
            }
            while(countMissingRetrievedObjects > 0 && lastCountMissingRetrievedObjects < countMissingRetrievedObjects);
            
        }
    }
    #endregion
}
