using System;
using ELREVIA.PLCopenXMLCommon;
using System.Xml;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Objects;
using System.Collections.Generic;
using PELTELOR.ElreVia.PLCopenXML;
using PELTELOR.ElreVia.MessageService;
using System.Linq;

namespace PELTELOR.ElreVia.NWLObject.PLCopenXML
{
    partial class LD : IGraphicalLanguage
    {
		#region Variables

		/// <summary> 
		/// The list of <see cref="GraphicalObjectBase"/>.
		/// </summary>
		internal List<GraphicalObjectBase> _objects = new List<GraphicalObjectBase>();

        public INWLImplementationObject _implObj;

        private PELTELOR.ElreVia.Core.Objects.IObject _ownerObject;

        /// <summary> 
        /// The <see cref="UniqueIdGenerator"/>.
        /// </summary>
        private UniqueIdGenerator uniqueIdGenerator;

        internal List<ulong> reservedLocalIdList = new List<ulong>();

        /// <summary>
        /// Contains the alternative input connection points of the graphical objects.
        /// </summary>
        private LDictionary<GraphicalObjectBase, ConnectionPointIn> _altCpi = new LDictionary<GraphicalObjectBase, ConnectionPointIn>();

        /// <summary>
        /// The <see cref="NetworkSorter"/> .
        /// </summary>
        private NetworkSorter _networkSorter;

        private TypeProvider _typeProvider;
        private LDictionary<long, bool> _booleanOrWired;

        #endregion

        #region Properties

        /// <summary> 
        /// Gets the <see cref="UniqueIdGenerator"/>.
        /// </summary>
        /// <value>A <see cref="UniqueIdGenerator"/>.</value>
        public UniqueIdGenerator UniqueIdGenerator
        {
            get
            {
                if (uniqueIdGenerator == null)
                {
                    uniqueIdGenerator = new UniqueIdGenerator(ref _objects);
                }
                return uniqueIdGenerator;
            }
        }

        /// <summary>
        /// Contains the alternative input connection points of the graphical objects.
        /// </summary>
        public LDictionary<GraphicalObjectBase, ConnectionPointIn> AlternativeInputConnection
        {
            get { return _altCpi; }
        }

        /// <summary>
        /// The <see cref="NetworkSorter"/> .
        /// </summary>
        public NetworkSorter NetworkSorter
        {
            get
            {
                if (_networkSorter == null)
                {
                    _networkSorter = new NetworkSorter();
                }
                return _networkSorter;
            }
        }

        /// <summary>
        /// A <see cref="LDictionary{TKey,TValue}"/> containing all <see cref="ParallelBranchStub"/>.
        /// </summary>
        public LDictionary<GraphicalObjectBase, ParallelBranchStub> ParallelBranchStubs { get; private set; }

        /// <summary>
        /// Returns the owner object.
        /// </summary>
        public IObject OwnerObject
        {
            get { return _ownerObject; }
        }

        /// <summary>
        /// Gets the element with the corresponding uniqueId. 
        /// </summary>
        /// <param name="nLocalId">The wanted element.</param>
        /// <returns></returns>
        public GraphicalObjectBase this[ulong nLocalId]
        {
            get { return this.UniqueIdGenerator.Get(nLocalId); }
        }

        /// <summary>
        /// Gets the <see cref="GraphicalObjectBase"/> collection.
        /// </summary>
        public List<GraphicalObjectBase> Objects
        {
            get { return _objects; }
        }
        #endregion

        #region Constructors

        /// <summary> 
        /// Creates a new instance of <see cref="LD"/>.
        /// </summary>
        /// <param name="element">The xml element.</param>
        /// <param name="owningObject">The
        /// <see cref="PELTELOR.ElreVia.Core.Objects.IObject"/> that triggers the method.</param>
        /// <param name="reporter">The <see cref="IPLCopenXMLImportReporter"/> to report
        /// the import errors.</param>
        internal LD(XmlElement element, IObject owningObject, IPLCopenXMLImportReporter reporter)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }

            if (reporter == null)
            {
                throw new ArgumentNullException("reporter");
            }

            if (owningObject == null)
            {
                throw new ArgumentNullException("owningObject");
            }

            _ownerObject = owningObject;
            _booleanOrWired = new LDictionary<long, bool>();
            _typeProvider = new TypeProvider();
            foreach (XmlNode childNode in element.ChildNodes)
            {
                if (childNode.NodeType != System.Xml.XmlNodeType.Element)
                {
                    continue;
                }

                GraphicalObjectBase gob = null;

                switch (childNode.Name)
                {
                    case "comment":
                        gob = new Comment((XmlElement)childNode, reporter, false);
                        break;
                    case "error":
                        gob = new Error((XmlElement)childNode, reporter, false);
                        break;
                    case "connector":
                        gob = new Connector((XmlElement)childNode, reporter, false);
                        break;
                    case "continuation":
                        gob = new Continuation((XmlElement)childNode, reporter, false);
                        break;
                    case "actionBlock":
                        gob = new ActionBlock((XmlElement)childNode, reporter, false);
                        break;
                    case "vendorElement":
                        gob = new VendorElement((XmlElement)childNode, reporter, false);
                        break;
                    case "block":
                        gob = new Block((XmlElement)childNode, reporter, false, BlockIsNotTerminalHandler);
                        break;
                    case "inVariable":
                        gob = new InVariable((XmlElement)childNode, reporter, false);
                        break;
                    case "outVariable":
                        gob = new OutVariable((XmlElement)childNode, reporter, false);
                        break;
                    case "inOutVariable":
                        gob = new InOutVariable((XmlElement)childNode, reporter, false);
                        break;
                    case "label":
                        gob = new Label((XmlElement)childNode, reporter, false);
                        break;
                    case "jump":
                        gob = new Jump((XmlElement)childNode, reporter, false);
                        break;
                    case "return":
                        gob = new Return((XmlElement)childNode, reporter, false);
                        break;
                    case "coil":
                        gob = new Coil((XmlElement)childNode, reporter, false);
                        break;
                    case "contact":
                        gob = new Contact((XmlElement)childNode, reporter, false);
                        break;
                    case "leftPowerRail":
                        gob = new LeftPowerRail((XmlElement)childNode, reporter, false);
                        break;
                    case "rightPowerRail":
                        gob = new RightPowerRail((XmlElement)childNode, reporter, false);
                        break;
                    default:
                        reporter.ReportError(string.Format(Resources.LD_LD_Unknown__LD__element____0, childNode.Name));
                        break;
                }

                // Unknown element names were reported above and add nothing.
                if (gob == null) continue;
                
                    
                // A duplicate local id is reported and the later element is dropped, so the first
                // element with that id wins.
                if (!this.UniqueIdGenerator.ContainsKey(gob.LocalId))
                {
                    this.UniqueIdGenerator.Add(gob);
                }
                else
                {
                    reporter.ReportError(string.Format(Resources.ImportError_LocalIdNotUnique, gob.LocalId));
                }
                
            }
        }

        /// <summary> 
        /// Creates a new instance of <see cref="LD"/>.
        /// </summary>
        /// <param name="implObj">The <see cref="INWLImplementationObject"/>.</param>
        /// <param name="reporter">The <see cref="IPLCopenXMLExportReporter"/> to report
        /// the export errors.</param>
        internal LD(INWLImplementationObject implObj, IPLCopenXMLExportReporter reporter)
        {
            if (implObj == null)
            {
                throw new ArgumentNullException("implObj");
            }

            if (reporter == null)
            {
                throw new ArgumentNullException("reporter");
            }

            _implObj = implObj;

            int handle = _implObj.OwnerObject.MetaObject.ProjectHandle;
            Guid guid = _implObj.OwnerObject.MetaObject.ObjectGuid;

            _booleanOrWired = new LDictionary<long, bool>();
            _typeProvider = new TypeProvider();

            if (_typeProvider != null)
            {
                _typeProvider.Initialize(handle, guid);
            }

            ExportVisitor ev = new ExportVisitor(this, reporter);
            BoxTreeSymbolInfoSetter btsis = new BoxTreeSymbolInfoSetter(handle, guid, _typeProvider);

            #region LeftPowerRail

            AddData lpradd = GetAddData("leftPowerRail", null, "leftPowerRail",
                handle, guid, reporter);

            // The left rail always gets the reserved id. It is added before any network so the ids
            // generated later cannot take it.
            LeftPowerRail lpr = new LeftPowerRail(null, lpradd, null, Common.ReservedIdLeftPowerRail, decimal.Zero, decimal.Zero, null,
                0,
                null,
                new ConnectionPointOut(null, null, null, null, "none", false)
                );
            this.UniqueIdGenerator.Add(lpr);
            #endregion

            // With no network list the export holds only the left rail, and no right rail is
            // added.
            if (implObj.NetworkList == null)
            {
                return;
            }
            #region Rung Creation

            foreach (INetwork nw in implObj.NetworkList)
            {
                // Networks that are commented out are not exported at all.
                if (nw.OutCommented) continue;

                #region Comment creation

                // Every exported network gets a comment element, empty when it has none. On import
                // this marks where a network begins.
                Comment comm;

                if (!String.IsNullOrEmpty(nw.Comment))
                {
                    ulong nAnotherLocalID = this.UniqueIdGenerator.GetNextLocalId();

                    lpradd = GetAddData(nw.Comment, null, "comment", handle, guid, reporter);

                    comm = new Comment(null, lpradd, null, nAnotherLocalID, decimal.Zero, decimal.Zero, null, nw.Comment);
                }
                else
                {
                    ulong nAnotherLocalID = this.UniqueIdGenerator.GetNextLocalId();

                    lpradd = GetAddData(nw.Comment, null, "comment", handle, guid, reporter);

                    comm = new Comment(null, lpradd, null, nAnotherLocalID, decimal.Zero, decimal.Zero, null, string.Empty);
                }
                this.UniqueIdGenerator.Add(comm);
                #endregion

                #region Label
                // A label element is written only when the network has a label.
                if (!String.IsNullOrEmpty(nw.Label))
                {
                    ulong nAnotherLocalID = this.UniqueIdGenerator.GetNextLocalId();
                    
                    lpradd = GetAddData(nw.Label, null, "label", handle, guid, reporter);

                    Label lab = new Label(null, lpradd, null, nAnotherLocalID, decimal.Zero, decimal.Zero, null,
                        0, nw.Label);
                    this.UniqueIdGenerator.Add(lab);
                }
                #endregion

                #region Network Title

                // A null title is written as an empty string, so the title element is always
                // present.
                var networkTitle = nw.Title;
                if (String.IsNullOrEmpty(nw.Title))
                {
                    networkTitle = String.Empty;
                }

                const string titleElementName = "networktitle";
                var initData = new LDictionary<string, XmlDocument>();

                var doc = new XmlDocument();
                doc.AppendChild(doc.CreateElement("ElementType"));
                // Marks this vendor element as a network title so import can tell it apart from
                // other vendor elements.
                doc.DocumentElement.InnerXml = titleElementName;
                initData["http://www.3s-software.com/plcopenxml/fbdelementtype"] = doc;

                AddData titleAddData = GetAddData(networkTitle, initData, "vendorElement",
                    handle, guid, reporter);

                VendorElement titleBox = 
                    new VendorElement(null, titleAddData, networkTitle, uniqueIdGenerator.GetNextLocalId(), decimal.Zero, decimal.Zero, 
                    null, 0, null, null, null);
                this.UniqueIdGenerator.Add(titleBox);
                #endregion

                #region Trees

                // One null tree marks the whole network as corrupted. It is reported and none of
                // its trees are exported, so no network goes out half-written.
                bool belongsToNull = false;

                for (int i = 0; i < nw.NetworkItemCount; i++)
                {
                    if (nw.GetTree(i) == null)
                    {
                        belongsToNull = true;
                        break;
                    }
                }
                if (!belongsToNull)
                {
                    for (int i = 0; i < nw.NetworkItemCount; i++)
                    {
                        IBoxTree bx = nw.GetTree(i);
                        // Symbol info is set on the tree before the export visitor reads it.
                        bx.Visit(btsis);
                        
                        // The subnetwork state is cleared for every tree, so one tree's branches
                        // never spill into the next.
                        ev.ResetSubnetwork();
                        bx.Visit(ev);
                    }
                }
                else
                {
                    var stMessage = String.Format(Resources.ExportError_NWL_CorruptedNetwork,
                            Array.IndexOf(implObj.NetworkList, nw) + 1);

                    reporter.ReportError(handle, guid, stMessage);
                }
                #endregion
            }

            var connections = new List<Connection>();

            foreach (var g in _objects)
            {
                if (g.IsTerminal(this) && !(g is Coil) && !(g is Jump)
                    && !(g is Return) && !(g is OutVariable) && !(g is Comment)
                    && !(g is Label) && !(g is VendorElement))
                {
                    long branchId = this.UniqueIdGenerator.GetBranchId(g);
                    // A branch id of zero or less means the object was not placed on any branch,
                    // and it gets no connection to the right rail.
                    if (branchId > 0)
                    {
                        var ad = new Dictionary<string, XmlDocument>();
                        XmlDocument doc = new XmlDocument();
                        doc.AppendChild(doc.CreateElement("BranchId"));
                        // Written with the invariant culture so the branch id reads the same on
                        // import on any machine. For example 1234 stays "1234", never "1.234".
                        doc.DocumentElement.InnerXml = branchId.ToString(System.Globalization.CultureInfo.InvariantCulture);
                        ad[Connection.DataNameBranchId] = doc;

                        var c = new Connection(null, new AddData(ad), null, g.LocalId, String.Empty);
                        connections.Add(c);
                    }
                }
            }

            var nativeConnections = new Connections(connections);
            var connectionPointIn = new ConnectionPointIn(null, nativeConnections, null, null);
            AddData rpradd = GetAddData("rightPowerRail", null, "rightPowerRail",
                handle, guid, reporter);
            // The right rail also gets a reserved id and is added last, after every object it
            // connects to exists.
            RightPowerRail rpr = new RightPowerRail(null, rpradd, null, Common.ReservedIdRightPowerRail, decimal.Zero, decimal.Zero,
                null, connectionPointIn);

            uniqueIdGenerator.Add(rpr);
            #endregion
        }

        /// <summary> 
        /// Collects the additional data of all registered providers
        /// for the given item.
        /// </summary>
        /// <returns>A <see cref="AddData"/>.</returns>
		private AddData GetAddData(string stItem, LDictionary<string, XmlDocument> addData, string stElement, int nProjectHandle, Guid objGuid, IPLCopenXMLExportReporter reporter)
		{
			var addDataOut = (addData != null)
				? new AddData(addData)
				: new AddData(new LDictionary<string, XmlDocument>());

			// Each registered provider may add data for the element. A provider that returns null
			// adds nothing, and items with null content are skipped.
			foreach (IPLCopenXMLAddDataProviderNWL prov in APEnvironment.AddDataProviders)
			{
				// call the method for all registered providers
				IData[] datArray = prov.GetAddDataObjectLDBody(stElement, nProjectHandle,
					objGuid, stItem, reporter);

				if (datArray == null) continue;
				
				foreach (IData objData in datArray)
				{
					if (objData.Content != null)
					{
						HandleUnknown hu = objData.HandleUnknown;
						// The handle-unknown setting is stored by its enum name.
						string hut = Enum.GetName(typeof(HandleUnknown), hu);
						addDataOut.AddNewData(objData.Name, hut, objData.Content);
					}
				}
			}
			return addDataOut;
		}

        /// <summary> 
        /// Builds the nwl the given implementing object.
        /// </summary>
        /// <param name="implObj">The <see cref="INWLImplementationObject"/> to build
        /// the code.</param>
        /// <param name="reporter">The <see cref="IPLCopenXMLImportReporter"/> to report the status
        /// of the code generation.</param>
        internal void Build(INWLImplementationObject implObj, IPLCopenXMLImportReporter reporter)
        {
            if (implObj == null)
            {
                throw new ArgumentNullException("implObj");
            }

            if (reporter == null)
            {
                throw new ArgumentNullException("reporter");
            }

            implObj.DefaultViewMode = "Ld";

            // Import assumes at most one left rail and takes the first one. A missing rail gives
            // null to the builder.
            var leftPowerRail = _objects.Where(x => x is LeftPowerRail).FirstOrDefault();
            var leftPowerRailLD = leftPowerRail as LeftPowerRail;

            Builder builder = new Builder(implObj, this, Objects, reporter, leftPowerRailLD);

            builder.CollectParallelBranches();
            builder.PrepareSubTreeGobs();
            ParallelBranchStubs = builder.ParallelBranchStubs;

            List<GraphicalObjectBase> unprocessedElements;
            List<GraphicalObjectBase> nUnprocessedElements;

            // Each pass builds one network from the left power rail. The loop stops as soon as a
            // pass consumes no further elements, so it always ends. For example 10, then 6, then 6
            // unprocessed elements stops after the third pass.
            do
            {
                ulong rungsLocalId = this.UniqueIdGenerator.GetNextLocalId();
                unprocessedElements = builder.GetUnProcessedElements(_objects);
                builder.CreateNetwork(rungsLocalId, leftPowerRailLD, false);
                nUnprocessedElements = builder.GetUnProcessedElements(_objects);
            }
            while (nUnprocessedElements.Count < unprocessedElements.Count);

            // Runs only after the rail-driven passes, so it sees the trees that no rail connection
            // reached.
            builder.ConnectLostTrees();

            unprocessedElements = builder.GetUnProcessedElements(_objects);
            // Copied to a list because creating a network changes the processed state the lazy
            // query would read.
            foreach (GraphicalObjectBase g in unprocessedElements.Where(x => x is Block).ToList())
            {
                // Only a block with no input, or one fed straight from an in variable, starts its
                // own network. Other blocks belong to a tree that starts elsewhere.
                if (IsStart(g))
                {
                    ulong rungsLocalId = this.UniqueIdGenerator.GetNextLocalId();
                    builder.CreateNetwork(rungsLocalId, g, true);
                    // The new network is placed by position among the existing ones, not appended,
                    // to keep the imported order.
                    int insertionIndex = builder.CalculateNetworkInsertionIndex(rungsLocalId);
                    builder.MoveNetworkToIndex(insertionIndex, rungsLocalId);
                }
            }

            // Every out variable still unprocessed becomes its own network, with no start check.
            unprocessedElements = builder.GetUnProcessedElements(_objects);
            foreach (GraphicalObjectBase g in unprocessedElements.Where(x => x is OutVariable).ToList())
            {
                ulong rungsLocalId = this.UniqueIdGenerator.GetNextLocalId();
                builder.CreateNetwork(rungsLocalId, g, true);
                int insertionIndex = builder.CalculateNetworkInsertionIndex(rungsLocalId);
                builder.MoveNetworkToIndex(insertionIndex, rungsLocalId);
            }

            // Comments, titles and labels are attached only after all networks exist and are in
            // their final order.
            builder.SetCommentTitleAndLabel();
            builder.SetLabel();

            // Each network is removed and inserted again at the same index after its trees are
            // visited, so the implementation object takes the changed trees back.
            for (int i = 0; i < implObj.NetworkList.Length; i++)
            {
                NWLUnnecessaryParameterNamesRemover unpnr = new NWLUnnecessaryParameterNamesRemover();
                INetwork nw = implObj.GetNetwork(i);

                for (int j = 0; j < nw.NetworkItemCount; j++)
                {
                    IBoxTree t = nw.GetTree(j);
                    if (t != null)
                    {
                        t.Visit(unpnr);
                    }
                }

                implObj.RemoveNetwork(i);
                implObj.InsertNetwork(i, nw);
            }
        }
        #endregion

        #region Methods
        
        /// <summary>
        /// Returns true if the given boxtree is a start of a tree, which means it is connected to a input variable,
        /// or if the given boxtree input is not connected to another boxtree.
        /// </summary>
        /// <returns></returns>
        public bool IsStart(GraphicalObjectBase gob)
        {
            // Only the first input connection counts, and an unconnected input makes the block a
            // start.
            Connection input = gob.GetInputConnections()
                .FirstOrDefault();
            if (input == null)
            {
                return true;
            }
            // A reference to an id that is not in the list gives null, which is not an in
            // variable, so the result is false.
            return _objects
                .Where(x => x.LocalId == input.RefLocalId)
                .FirstOrDefault() 
                is InVariable;
        }

        /// <summary>
        /// Called while a block is being read. Returns true when the object is a parallel branch
        /// and one of its trees takes input from the given block, so the block is not treated as
        /// terminal.
        /// </summary>
        private bool BlockIsNotTerminalHandler(GraphicalObjectBase gob, ulong nBlockId)
        {
            if (Common.IsParallelBranch(gob))
            {
                ParallelBranchStub pbStub = null;
                this.ParallelBranchStubs.TryGetValue(gob, out pbStub);

                if (pbStub.Trees.Any(tree => tree.GetInputConnections().Any(connection => connection.RefLocalId == nBlockId)))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Determines whether the given box has an EN input, by its property if set,
        /// else by its first input parameter.
        /// </summary>
        /// <param name="ibtb">The <see cref="IBoxTreeBox"/> to check.</param>
        /// <returns>True if the box has an EN input, else false.</returns>
        internal static bool GetEnByPropertyOrParam(IBoxTreeBox ibtb)
        {
            IBoxTreeBox5 box5 = ibtb as IBoxTreeBox5;
            // A set En property wins. Only without it does a first input named "EN" count, and the
            // name match is case-sensitive.
            if (box5 != null && box5.En.HasValue)
            {
                return box5.En.Value;
            }

            string[] names = ibtb.InputParams.Names;
            return names.Length >= 1 && names[0] == "EN";
        }

        /// <summary>
        /// Determines whether the given box has an ENO output, by its property if set,
        /// else by its first output parameter.
        /// </summary>
        /// <param name="ibtb">The <see cref="IBoxTreeBox"/> to check.</param>
        /// <returns>True if the box has an ENO output, else false.</returns>
        internal static bool GetEnoByPropertyOrParam(IBoxTreeBox ibtb)
        {
            IBoxTreeBox5 box5 = ibtb as IBoxTreeBox5;
            // A set Eno property wins. Only without it does a first output named "ENO" count.
            if (box5 != null && box5.Eno.HasValue)
            {
                return box5.Eno.Value;
            }

            string[] names = ibtb.OutputParams.Names;
            return names.Length >= 1 && names[0] == "ENO";
        }

        /// <summary>
        /// Dumps this instance with the given <see cref="XmlWriter"/>.
        /// </summary>
        /// <param name="writer">The <see cref="XmlWriter"/> to dump the
        /// current instance.</param>
        internal void Dump(XmlWriter writer)
        {
            if (writer == null)
            {
                throw new ArgumentNullException("writer");
            }

            writer.WriteStartElement("LD");
            // Objects are written in the order they were added, which is creation order on export.
            foreach (var obj in _objects)
            {
                obj.Dump(writer);
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Returns all <see cref="GraphicalObjectBase"/> which could be found.
        /// </summary>
        /// <returns>The enumeration of all found graphical objects.</returns>
        public IEnumerable<GraphicalObjectBase> GetAllObjects()
        {
            return this.UniqueIdGenerator.GetAllObjects();
        }

        /// <summary> 
        /// Determines if the given operand is a boolean.
        /// </summary>
        /// <param name="operand">The <see cref="IOperand"/> to check.</param>
        /// <param name="mode">The <see cref="TypeHandlingMode"/>.</param>
        /// <returns>True if the given <paramref name="operand"/> is boolean, else false.
        /// </returns>
        public bool IsBoolean(IOperand operand, TypeHandlingMode mode)
        {
            // Results for boolean and wired checks share one cache keyed by id, so an operand and
            // a box with the same id see each other's cached value.
            bool b = false;
            if (!_booleanOrWired.TryGetValue(operand.Id, out b))
            {
                if (_typeProvider != null)
                {
                    b = _typeProvider.IsBoolean(operand, mode);
                }
                // An id of -1 is never cached, so such entries are computed again on every call.
                if (operand.Id != -1)
                {
                    _booleanOrWired[operand.Id] = b;
                }
            }
            return b;
        }

        /// <summary> 
        /// Determines if the given entity is wired.
        /// </summary>
        /// <param name="ibtb">The <see cref="IBoxTreeBox"/> to check.</param>
        /// <param name="mode">The <see cref="TypeHandlingMode"/>.</param>
        /// <returns>True if the given <paramref name="ibtb"/> is wired, else false.
        /// </returns>
        public bool IsWired(IBoxTreeBox ibtb, TypeHandlingMode mode)
        {
            bool b = false;
            // Reads the same shared cache as IsBoolean, so a box id that an operand already cached
            // gives the cached value.
            if (!_booleanOrWired.TryGetValue(ibtb.Id, out b))
            {
                if (_typeProvider != null)
                {
                    b = _typeProvider.Wired(ibtb, NWLDisplayMode.Default, mode, true, null);
                }
                if (ibtb.Id != -1)
                {
                    _booleanOrWired[ibtb.Id] = b;
                }
            }
            return b;
        }

        /// <summary> 
        /// Determines if the given entity is OR and wired.
        /// </summary>
        /// <param name="ibtb">The <see cref="IBoxTreeBox"/> to check.</param>
        /// <param name="mode">The <see cref="TypeHandlingMode"/>.</param>
        /// <returns>True if the given <paramref name="ibtb"/> is OR and wired, else false.</returns>
        public bool IsWiredOr(IBoxTreeBox ibtb, TypeHandlingMode mode)
        {
            // The box type is matched after trimming and ignoring case, so " or " counts as OR.
            if (this.IsWired(ibtb, mode) && ibtb.BoxType.ToUpperInvariant().Trim() == "OR")
            {
                return true;
            }

            return false;
        }

        /// <summary> 
        /// Determines if the given entity is AND and wired.
        /// </summary>
        /// <param name="ibtb">The <see cref="IBoxTreeBox"/> to check.</param>
        /// <param name="mode">The <see cref="TypeHandlingMode"/>.</param>
        /// <returns>True if the given <paramref name="ibtb"/> is AND and wired, else false.</returns>
        public bool IsWiredAnd(IBoxTreeBox ibtb, TypeHandlingMode mode)
        {
            if (this.IsWired(ibtb, mode) && ibtb.BoxType.ToUpperInvariant().Trim() == "AND")
            {
                return true;
            }

            return false;
        }

        #endregion
    }

    /// <summary>
    /// Pairs a box tree with the existing network it is connected to.
    /// </summary>
    internal class LDImplementationPart
    {
        /// <summary>
        /// The boxtree that should be appended at the given network index.
        /// </summary>
        internal readonly IBoxTree BoxTree;

        /// <summary>
        /// The connected network that should be added to the boxtree.
        /// </summary>
        internal readonly INetwork ConnectedToExistingNetwork;

        internal LDImplementationPart(IBoxTree boxTree, INetwork connectedToExistingNetwork)
        {
            BoxTree = boxTree;
            ConnectedToExistingNetwork = connectedToExistingNetwork;
        }
    }
}
