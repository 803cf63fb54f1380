/*
 * Supports converting between PLCopen XML graphical objects and an internal network model made of
 * networks, IL lines and box trees. It provides shared helpers for reserved network ids,
 * vendor-element checks, network creation, flag translation, EN/ENO detection and reading the
 * project's origin. CurrentElementSelection reads a string argument array holding a combined
 * network id, a combined focus id and combined ids of selected items. It finds the matching
 * network and walks its IL lines or box trees as a visitor, collecting the focused object together
 * with its parent and grandparent. ElementPosition packs a plain id and a position kind into one
 * long, and its SplitId decides the kind from the type of a matching graphical object.
 */
using ELREVIA.PLCopenXMLCommon;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace PELTELOR.ElreVia.NWLObject.PLCopenXML
{
    /// <summary>
    /// Klasse bestehend aus gemeinsamen Funktionen und Konstanten für NW- und ST-Objekt
    /// </summary>
    class Common
    {
        /// <summary>
        /// Dieses Netzwerk in ELREVIA ist reserviert für die linke Stromschiene.
        /// </summary>
        public static readonly ulong ReservedIdLeftPowerRail        = 0;
        /// <summary>
        /// Dieses Netzwerk in ELREVIA ist reserviert für die rechte Stromschiene.
        /// Muss einen Wert haben, der maximal groß wie der eine vom Typ long ist.
        /// </summary>
        public static readonly ulong ReservedIdRightPowerRail   = 0x7FFFFFFE;
        /// <summary>
        /// Dieses Netzwerk in ELREVIA ist reserviert für die Powerrail oder Stromschienen in PLCopen.
        /// Muss einen Wert haben, der maximal groß wie der eine vom Typ long ist.
        /// </summary>
        public static readonly ulong DummyContact               = 0x7FFFFFFD;
        /// <summary>
        /// Alle Netzwerke(oder Devices) in ELREVIA ist reserviert um ihre Inhalte 
        /// zu kapseln und entsprechend mit Strom zu verbinden.
        /// Muss einen Wert haben, der maximal groß wie der eine vom Typ long ist.
        /// </summary>
        public static readonly ulong SubTreeTempNetworkId       = 0x7FFFFFFF;

        /// <summary>
        /// Ermittelt, ob das <see cref="VendorElement"/> ein Networktitle ist.
        /// </summary>
        /// <param name="gob">
        /// Zu prüfendes <see cref="VendorElement"/>
        /// </param>
        /// <returns>
        /// true falls das Vendorelement ein Networktitle ist
        /// </returns>
        public static bool IsNetworkTitle(VendorElement gob)
        {
            // A null element, or one without AddData, cannot carry the element-type entry, so both
            // cases return false before any lookup.
            if (null == gob)
            {
                return false;
            }

            if (null == gob.AddData)
            {
                return false;
            }

            // The AddData entry under this namespace URI holds an XML document whose root text
            // names the element type; only the exact, case-sensitive text "networktitle" counts,
            // and a null lookup result gives false.
            XmlDocument xmlDoc = gob.AddData["http://www.3s-software.com/plcopenxml/fbdelementtype"];
            return (null != xmlDoc && "networktitle" == xmlDoc.DocumentElement.InnerText);
        }

        /// <summary>
        /// Ermittelt, ob das eingegebene VendorElement einen AddData-Eintrag für ein ParallelBranch trägt.
        /// </summary>
        /// <param name="gob">Graphical Object Base with all Data</param>
        /// <returns>true on success, false otherwise</returns>
        public static bool IsParallelBranch(GraphicalObjectBase gob)
        {
            // Only VendorElement instances can carry the parallel-branch entry; any other
            // GraphicalObjectBase, null included, gives false, and so does a VendorElement whose
            // AddData is null.
            if (gob is VendorElement vendEL)
            {
                if (vendEL?.AddData != null)
                    return (vendEL.AddData["http://www.3s-software.com/plcopenxml/ldparallelbranch"] !=null);
            }
            return false;
        }

        /// <summary>
        /// Liefert ein leeres Networklement unter Berücksichtigung eventueller virtual-elemente
        /// </summary>
        /// <param name="localId">ID zum Networkelement</param>
        /// <param name="comment">kommentar zum Network</param>
        /// <param name="vendorElement">Virtuelles VendorElement</param>
        /// <param name="label">Labelname des Network</param>
        public static INetwork CreateEmptyNetwork(ulong localId,
                                                    Comment comment,
                                                    VendorElement vendorElement,
                                                    Label label)
        {
            INetwork inw = new Network() as INetwork;
            // The id arrives as ulong and is cast to long, so a value above long.MaxValue would
            // come out negative here.
            inw.Id = (long)localId;

            INetworkWithIL inil = inw as INetworkWithIL;
            inil.ILValid = inil.FBDValid = true;

            // VEN. Networktitle 
            if (null != vendorElement && IsNetworkTitle(vendorElement))
            {
                // The title is built as a list of lines joined with Environment.NewLine; with the
                // single AlternativeText entry the result is that text unchanged.
                List<string> textlines = new List<string>();
                textlines.Add(vendorElement.AlternativeText);

                if (null != inw)
                    inil.Title = string.Join(Environment.NewLine, textlines);
            }

            // Comment and label are optional; when either is null the matching property is not
            // assigned.
            if (null != comment)
                inil.Comment = comment.Content;

            // label, falls vorhanden, setzen.
            if (null != label)
                inil.Label = label.Name;

            return inil as INetwork;
        }

        /// <summary>
        /// Methode, um den Zustand der Flags im extern ST- und LD-Format umzuwandeln
        /// externes ST- und LD-format: bitkombination aus negated(true/false),R_Edge(true/false),F_Edge(true/false),StorageModifier(sonst./set/reset)
        /// Interne Repräsentation: Negated(true/false), Rtrig(true/false), Ftrig(true/false), Set(true/false) 
        /// </summary>
        internal static void GetFlags(IFlags flags, out bool bNegated, out EdgeModifier edge, out StorageModifier storage)
        {
            // Worked cases: Negation=true, Set=false gives negated with storage none;
            // Negation=true, Set=true gives not negated with storage reset; Set=true alone gives
            // storage set. Ftrig is tested first, so with both triggers true the edge is falling.
            // A null flags object yields false, none, none.
            if (flags != null)
            {
                bNegated = flags.Negation && !flags.Set;
                if (flags.Ftrig)
                    edge = EdgeModifier.falling;
                else if (flags.Rtrig)
                    edge = EdgeModifier.rising;
                else edge = EdgeModifier.none;

                if (flags.Set)
                {
                    if (flags.Negation)
                        storage = StorageModifier.reset;
                    else
                        storage = StorageModifier.set;
                }
                else
                    storage = StorageModifier.none;
            }
            else
            {
                bNegated = false;
                edge = EdgeModifier.none;
                storage = StorageModifier.none;
            }
        }

        /// <summary>
        /// Methode, um den Zustand der Flags im internen Format zu setzen
        /// externes ST- und LD-format: bitkombination aus negated(true/false),R_Edge(true/false),F_Edge(true/false),StorageModifier(sonst./set/reset)
        /// Interne Repräsentation: Negated(true/false), Rtrig(true/false), Ftrig(true/false), Set(true/false) 
        /// </summary>
        internal static void SetFlags(IFlags flags, bool bNegated, EdgeModifier edge, StorageModifier storage)
        {
            // Reverse of GetFlags: Ftrig, Rtrig and Set are cleared first, so only the requested
            // edge and storage remain. Reset forces Negation to true and set forces it to false,
            // overriding bNegated; e.g. bNegated=true with set gives Set=true, Negation=false,
            // which GetFlags reads back as storage set, not negated. A null flags object is
            // ignored.
            if (flags != null)
            {
                flags.Negation = bNegated;

                flags.Ftrig = false;
                flags.Rtrig = false;
                switch (edge)
                {
                    case EdgeModifier.falling:
                        flags.Ftrig = true;
                        break;
                    case EdgeModifier.rising:
                        flags.Rtrig = true;
                        break;
                    default:
                        break;
                }

                flags.Set = false;
                switch (storage)
                {
                    case StorageModifier.reset:
                        flags.Set = true;
                        flags.Negation = true;
                        break;
                    case StorageModifier.set:
                        flags.Set = true;
                        flags.Negation = false;
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Überträgt die im externen Format gesetzten Angaben in die Flags, ohne nicht betroffene Flags zurückzusetzen
        /// </summary>
        internal static void UpgradeFlags(IFlags flags, bool bNegated, EdgeModifier edge, StorageModifier storage)
        {
            // Unlike SetFlags, nothing is cleared up front: bNegated=false keeps an existing
            // Negation, edge none keeps both triggers and storage none keeps Set. A given edge
            // still clears the opposite trigger, and a given storage overrides Negation exactly as
            // in SetFlags.
            if (flags != null)
            {
                if (bNegated)
                    flags.Negation = true;

                switch (edge)
                {
                    case EdgeModifier.falling:
                        flags.Ftrig = true;
                        flags.Rtrig = false;
                        break;
                    case EdgeModifier.rising:
                        flags.Rtrig = true;
                        flags.Ftrig = false;
                        break;
                    default:
                        break;
                }

                switch (storage)
                {
                    case StorageModifier.reset:
                        flags.Set = true;
                        flags.Negation = true;
                        break;
                    case StorageModifier.set:
                        flags.Set = true;
                        flags.Negation = false;
                        break;
                    default:
                        break;
                }
            }
        }


        /// <summary>
        /// Prüft, ob EN als Propertie gesetzt ist.
        /// Wenn EN nicht als Proeprtie gesetzt ist wird dann anhand des Parameters entschieden ob en dann true or false ist.
        /// </summary>
        internal static bool GetEnByPropertyOrParam(IBoxTreeBox ibtb)
        {
            // An explicit En value on IBoxTreeBox5 takes precedence. Without one, EN counts as
            // present only when the first input parameter name is exactly "EN", and a box with no
            // input parameters gives false.
            if (ibtb is IBoxTreeBox5 && ((IBoxTreeBox5)ibtb).En.HasValue)
                return ((IBoxTreeBox5)ibtb).En.Value;

            string[] stInputParam = ibtb.InputParams.Names;
            if (stInputParam.Length >= 1)
                return stInputParam[0] == "EN";

            return false;
        }

        /// <summary>
        /// Prüft, ob ENO als Propertie gesetzt ist.
        /// Wenn ENO nicht als Proeprtie gesetzt ist wird dann anhand des Parameters entschieden ob eno dann true or false ist.
        /// </summary>
        internal static bool GetEnoByPropertyOrParam(IBoxTreeBox ibtb)
        {
            // Same rule as for EN, applied to the explicit Eno value and then to the first output
            // parameter name "ENO".
            if (ibtb is IBoxTreeBox5 && ((IBoxTreeBox5)ibtb).Eno.HasValue)
                return ((IBoxTreeBox5)ibtb).Eno.Value;

            string[] stOutputParam = ibtb.OutputParams.Names;
            if (stOutputParam.Length >= 1)
                return stOutputParam[0] == "ENO";

            return false;
        }

        /// <summary>
        /// Liste der ids
        /// </summary>
        internal static List<ulong> InputConnectionToRefList(ConnectionPointIn cpi )
        {
            // The result stays null, not empty, when cpi holds no Connections or
            // GetInputConnections gives null. ConnectionsOrExpression is cast explicitly, so an
            // object of another type raises InvalidCastException, while null passes on to the
            // null-conditional call.
            List<ulong> ids = null;
            Connections conns = (Connections)cpi.ConnectionsOrExpression;
            var inputConnections = conns?.GetInputConnections();
            if (inputConnections != null)
            {
                ids = new List<ulong>();
                // Referenced ids are kept in connection order, duplicates included.
                foreach (Connection connection in inputConnections)
                    ids.Add(connection.RefLocalId);
            }
            return ids;
        }


        /// <summary>
        /// Ersetzt den Input an Position in Box
        /// </summary>
        internal static void ReplaceBoxInput(IBoxTreeBox ibtb, int nIndex, IBoxTree ibt)
        {
            // IBoxTreeBox6 offers a direct replacement; other boxes remove and then insert at the
            // same index. That order matters, since inserting first would push the old input to
            // nIndex+1 and the removal would then drop the new one.
            if (ibtb is IBoxTreeBox6 ibtb6)
            {
                ibtb6.ReplaceInput(nIndex, ibt);
            }
            else
            {
                ibtb.RemoveInputItem(nIndex);
                ibtb.InsertInputItem(nIndex, ibt);
            }
        }

        /// <summary>
        /// Finds the root element above element and reads companyName, productName and
        /// productVersion from its first fileHeader child. Returns false for a null element, a root
        /// not named "project" or a project without fileHeader. Returns true as soon as a
        /// fileHeader is found, even if it has none of the attributes, which then stay empty.
        /// </summary>
        internal static bool IdentifyOrigin(System.Xml.XmlElement element, out string stCompanyName, out string stProductName, out string stVersion)
        {
            stCompanyName = String.Empty;
            stProductName = String.Empty;
            stVersion = String.Empty;
            if (element == null)
                return false;
            System.Xml.XmlElement projectNode = element;
            // Climbs while the parent is an XmlElement; the owning document node is not one, so
            // the loop ends at the root element.
            while (projectNode.ParentNode is System.Xml.XmlElement)
                projectNode = projectNode.ParentNode as System.Xml.XmlElement;
            if (projectNode.Name != "project")
                return false;
            foreach (System.Xml.XmlNode child in projectNode.ChildNodes)
            {
                if (child.NodeType == System.Xml.XmlNodeType.Element && child.Name == "fileHeader")
                {
                    System.Xml.XmlElement fileHeader = child as System.Xml.XmlElement;
                    if (fileHeader.HasAttribute("companyName"))
                        stCompanyName = fileHeader.GetAttribute("companyName");
                    if (fileHeader.HasAttribute("productName"))
                        stProductName = fileHeader.GetAttribute("productName");
                    if (fileHeader.HasAttribute("productVersion"))
                        stVersion = fileHeader.GetAttribute("productVersion");
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns false whenever IdentifyOrigin fails; company name and version are read but only
        /// the product name decides.
        /// </summary>
        internal static bool ElreviaBasedOrigin(System.Xml.XmlElement element)
        {
            string stCompanyName, stProductName, stVersion;
            if (IdentifyOrigin(element, out stCompanyName, out stProductName, out stVersion))
            {
                // The product name is matched either case-insensitively against "elrevia" or
                // exactly against the product name of the OEM customization.
                return (stProductName.ToLowerInvariant() == "elrevia" || stProductName == APEnvironment.Engine.OEMCustomization.ProductName);
            }
            return false;
        }
    }

    /// <summary>
    /// Stellt das IBoxTreeVisitor Interface zur Verfügung
    /// </summary>
    class CurrentElementSelection : IBoxTreeVisitor4
    {
        /// <summary>
        /// Position of _inw within the display object's NetworkList, -1 until a network with the
        /// requested id is found.
        /// </summary>
        private int _iIndexCurrentNetwork;
        private INetwork _inw;
        /// <summary>
        /// Parent, grandparent and their indices form a two-level stack of the focus's ancestors.
        /// Visitor methods push before descending and pop afterwards as long as no focus is found,
        /// so after the walk they describe the focus's surroundings.
        /// </summary>
        private IBoxTree _ibtParent;
        private IBoxTree _ibtParentParent;
        private int _iIndexInParent;
        private int _iIndexInParentParent;
        /// <summary>
        /// Index of the network tree that holds the focus.
        /// </summary>
        private int _iIndexNetworkItem;
        private object _objFocused;
        /// <summary>
        /// Plain focus id and its position kind, split from the combined focus argument; both stay
        /// -1 when no focus is given.
        /// </summary>
        private long _idFocused;
        private long _lTypeFocused;
        /// <summary>
        /// Parallel arrays: slot i holds the object, plain id and position kind for the i-th
        /// selected-item argument; objects stay null unless a matching id is met during the search.
        /// </summary>
        private INWLItem[] _selectedItems;
        private long[] _selectedItemsIds;
        private long[] _selectedItemsType;
        private OperandPosition _position;
        /// <summary>
        /// True only while the branches of a parallel node are being visited; SetFocusedObject
        /// copies it into InParallelBranch.
        /// </summary>
        private bool _bInParallelBranchInternal;
        public int IndexCurrentNetwork{ get { return _iIndexCurrentNetwork; } }
        public int IndexNetworkItem { get { return _iIndexNetworkItem; } }
        public INetwork CurrentNetwork { get { return _inw; } }
        public IBoxTree Parent { get { return _ibtParent; } }
        public IBoxTree ParentParent { get { return _ibtParentParent; } }
        public int IndexInParent { get { return _iIndexInParent; } }
        public int IndexInParentParent { get { return _iIndexInParentParent; } }
        /// <summary>
        /// The focused object, which can be an IL statement or operand, a tree node, a box
        /// instance, an output operand or an assignment's RValue; null when nothing matched.
        /// </summary>
        public object WorkObject { get { return _objFocused; } }
        public long TypeOfFocusedElement { get { return _lTypeFocused; } }
        public INWLItem[] SelectedItems { get { return _selectedItems; } }
        public long[] TypeOfSelectedItems { get { return _selectedItemsType; } }
        public OperandPosition OperandPosition { get { return _position; } }
        public bool InParallelBranch { get; private set; }


        /// <summary>
        /// From iStartArgs on, the arguments hold the combined network id, the combined focus id
        /// and then one combined id per selected item. Every entry is parsed with Convert.ToInt64,
        /// so non-numeric text throws.
        /// </summary>
        internal CurrentElementSelection(string[] stSelectedElementsArgs, int iStartArgs, INWLImplementationObject implObjDisplay, bool bCloneNetwork, List<GraphicalObjectBase> gobList, bool currentSubTreeIsParallel)
        {
            _iIndexCurrentNetwork = -1;
            _ibtParent = null; _iIndexInParent = -1;
            _ibtParentParent = null; _iIndexInParentParent = -1;
            _objFocused = null; _idFocused = -1; _lTypeFocused = -1;
            _position = OperandPosition.None;

            // E.g. 7 entries with iStartArgs 2 give iLen 3, with items at indices 4, 5 and 6.
            // Fewer than iStartArgs+2 entries make iLen negative, and the array allocation then
            // throws.
            int iLen = stSelectedElementsArgs.Length - iStartArgs - 2;
            _selectedItems = new INWLItem[iLen];
            _selectedItemsIds = new long[iLen];
            _selectedItemsType = new long[iLen];
            for (int i = 0; i < iLen; i++)
                ElementPosition.SplitId(Convert.ToInt64(stSelectedElementsArgs[i + iStartArgs + 2]),
                    out _selectedItemsIds[i], out _selectedItemsType[i], gobList, currentSubTreeIsParallel);


            _inw = null;
            long lNetworkIdCombined = Convert.ToInt64(stSelectedElementsArgs[iStartArgs]);
            long lNetworkId = -1;
            // -1 means no network; otherwise the kind bits are stripped so the plain id can be
            // compared with INetwork.Id.
            if (lNetworkIdCombined != -1) lNetworkId = ElementPosition.GetId(lNetworkIdCombined);

            // Without a display object or a network id nothing is resolved: the focus argument is
            // not parsed and every selected item stays null.
            if (implObjDisplay != null && lNetworkId != -1)
            {
                INetwork[] inws = implObjDisplay.NetworkList;
                // The loop has no break, so selected network ids anywhere in the list are
                // recorded; if network ids repeat, the last match becomes _inw.
                for (int i = 0; i < inws.Length; i++)
                {
                    INetwork inw = inws[i];
                    RecordSelectedItem(inw);

                    if (inw.Id == lNetworkId)
                    {
                        _inw = inw;
                        _iIndexCurrentNetwork = i;
                    }
                }

                // With bCloneNetwork, _inw is replaced by a clone when it supports ICloneable. The
                // search below then runs over the copy, so the focus and tree-level selected items
                // belong to the clone, while network-level items were recorded from the original
                // list. The copy is marked valid in whichever view, IL or FBD, is active.
                if (_inw != null && bCloneNetwork)
                {
                    ICloneable cloneable = _inw as ICloneable;
                    if (cloneable != null)
                        _inw = cloneable.Clone() as INetwork;
                    INetworkWithIL inil = _inw as INetworkWithIL;
                    if (inil.ILActive)
                        inil.ILValid = true;
                    else
                        inil.FBDValid = true;
                }

                // SplitId sets the position kind from the type of the object in gobList whose
                // LocalId equals this combined value.
                long lIdFocusCombined = Convert.ToInt64(stSelectedElementsArgs[iStartArgs + 1]);
                if (lIdFocusCombined != -1)
                {
                    ElementPosition.SplitId(lIdFocusCombined, out _idFocused, out _lTypeFocused, gobList, currentSubTreeIsParallel);
                }

                if (_iIndexCurrentNetwork != -1 && _inw != null)
                {
                    INetworkWithIL inil = _inw as INetworkWithIL;
                    // In IL mode each line and its operand are checked. The search stops at the
                    // first line whose statement or operand id equals the focus id, with
                    // IndexInParent set to that line number, so selected items on later lines are
                    // not recorded.
                    if (null != inil && inil.ILActive)
                    {
                        for (int il = 0; il < inil.ILLineCount; il++)
                        {
                            IILStatement ils = inil.GetILLine(il);
                            RecordSelectedItem(ils);
                            RecordSelectedItem(ils.Operand);

                            if (ils.Id == _idFocused)
                            {
                                _iIndexInParent = il;
                                _objFocused = ils;
                                break;
                            }
                            else if (ils.Operand.Id == _idFocused)
                            {
                                _iIndexInParent = il;
                                _objFocused = ils.Operand;
                                break;
                            }
                        }
                    }
                    else
                    {
                        // Follows the loop index only while no focus is found. It ends as the
                        // index of the tree holding the focus, as the last index when nothing
                        // matched, and as -1 for a network without items.
                        _iIndexNetworkItem = -1;
                        for (int iNWI = 0; iNWI < _inw.NetworkItemCount; iNWI++)
                        {
                            IBoxTree ibt = _inw.GetTree(iNWI);

                            if (null == _objFocused)
                                _iIndexNetworkItem = iNWI;

                            if (null != ibt)
                            {
                                bool bHasFocus = (null != _objFocused);
                                // Trees are visited only when a focus id was given; without one,
                                // selected items inside the trees are not recorded.
                                if (_idFocused != -1)
                                    ibt.Visit(this);
                                // bHasFocus captures the state before this tree. If the tree set
                                // the focus while no parent was pushed, the focus is the tree's
                                // root node, and its network-item index becomes IndexInParent.
                                if (!bHasFocus && null != _objFocused && null == _ibtParent)
                                    _iIndexInParent = _iIndexNetworkItem;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Stores item in every slot whose selected id equals item.Id, so repeated ids in the
        /// arguments all receive the same object. A later item with the same id overwrites an
        /// earlier one, and null items are skipped.
        /// </summary>
        private void RecordSelectedItem(INWLItem item)
        {
            if (null == item)
                return;

            for (int i = 0; i < _selectedItemsIds.Length; i++ )
            {
                if (item.Id == _selectedItemsIds[i])
                    _selectedItems[i] = item;
            }
        }

        #region IBoxTreeVisitor Implementierung

        /// <summary>
        /// Both the operand node and its inner operand are checked; the node wins when both ids
        /// match. A focus directly under a box is marked BoxInput, with parent and index taken from
        /// the state pushed by the enclosing VisitBox.
        /// </summary>
        public void VisitOperand(IBoxTreeOperand ibto)
        {
            RecordSelectedItem(ibto);
            RecordSelectedItem(ibto.Operand);

            if (null == _objFocused && null != ibto && ibto.Id == _idFocused)
            {
                _objFocused = ibto;
                if (_ibtParent is IBoxTreeBox)
                    _position = OperandPosition.BoxInput;
            }
            else if (null == _objFocused && null != ibto && null != ibto.Operand && ibto.Operand.Id == _idFocused)
            {
                _objFocused = ibto.Operand;
                if (_ibtParent is IBoxTreeBox)
                    _position = OperandPosition.BoxInput;
            }
        }

        /// <summary>
        /// Checks the box, its instance and its outputs, then its inputs recursively. A focus on
        /// the box itself leaves the parent fields as they were on entry. A focus on the instance
        /// or on an output pushes the box as parent, with IndexInParent set to the output number,
        /// or to ushort.MaxValue (65535) for the instance.
        /// </summary>
        public void VisitBox(IBoxTreeBox ibtb)
        {
            if (null == ibtb)
                return;

            RecordSelectedItem(ibtb);
            RecordSelectedItem(ibtb.Instance);

            if (null == _objFocused && ibtb.Id == _idFocused)
            { 
                _objFocused = ibtb; 
            }

            if (null == _objFocused && null != ibtb.Instance && ibtb.Instance.Id == _idFocused)
            { 
                _objFocused = ibtb.Instance;
                _iIndexInParentParent = _iIndexInParent; 
                _iIndexInParent = ushort.MaxValue;
                _position = OperandPosition.BoxInstance;
                _ibtParentParent = _ibtParent; _ibtParent = ibtb;
            }

            IOperand[] ios = ibtb.Outputs.List;
            for (int i = 0; i < ios.Length; i++)
            {
                IOperand io = ios[i];
                RecordSelectedItem(io);

                if (null == _objFocused && null != io && io.Id == _idFocused)
                {
                    _objFocused = io;
                    _iIndexInParentParent = _iIndexInParent; _iIndexInParent = i;
                    _ibtParentParent = _ibtParent; _ibtParent = ibtb;
                    _position = OperandPosition.BoxOutput;
                }
            }

            // ibtPA and iIN keep the entry grandparent. Example: entry P=A, idx=2, PP=B, idxPP=5;
            // during the loop PP=A, idxPP=2, P=box, idx=i; afterwards P=A, idx=2, PP=B, idxPP=5
            // again. Once an input holds the focus, neither the per-input index nor the restore
            // runs, so the fields keep the state at the focus.
            IBoxTree[] itbs = ibtb.InputItemList;
            IBoxTree ibtPA = _ibtParentParent;
            int iIN = _iIndexInParentParent;
            if (null == _objFocused)
            {
                _ibtParentParent = _ibtParent; _iIndexInParentParent = _iIndexInParent;
                _ibtParent = ibtb;
            }
            for (int i = 0; i < itbs.Length; i++)
            {
                if (null == _objFocused)
                    _iIndexInParent = i;

                itbs[i].Visit(this);
            }
            if (null == _objFocused)
            {
                _ibtParent = _ibtParentParent; _ibtParentParent = ibtPA;
                _iIndexInParent = _iIndexInParentParent; _iIndexInParentParent = iIN;
            }
        }

        /// <summary>
        /// When the assignment itself matches with kind MainConnector, its RValue becomes the
        /// focus, but only after the walk. The RValue subtree is therefore still traversed for
        /// selected items with no focus set. The parent then becomes the assignment and the
        /// grandparent the entry parent, with both indices 0.
        /// </summary>
        public void VisitAssign(IBoxTreeAssign ibta)
        {
            RecordSelectedItem(ibta);

            bool bRVal = false;

            if (null == _objFocused && ibta.Id == _idFocused)
            {
                // wenn die Assigntransition selektiert ist, soll eigentlich
                // die RValue das Ziel der Auswahl sein. Aber noch nicht hier deklarieren.
                if (_lTypeFocused == ElementPosition.MainConnector)
                    bRVal = true;
                else
                    _objFocused = ibta;
            }

            IBoxTree itbPP = _ibtParent;
            IBoxTree ibtPA = _ibtParentParent;
            int iIN = _iIndexInParentParent;
            if (null == _objFocused)
            {
                _ibtParentParent = _ibtParent; _iIndexInParentParent = _iIndexInParent;
            }

            // A focused output makes the assignment the parent with the output number as index;
            // otherwise the RValue is visited as input 0 of the assignment, with the entry parent
            // pushed as grandparent.
            IOperand[] ios = ibta.Outputs.List;
            for (int i = 0; i < ios.Length; i++)
            {
                IOperand io = ios[i];
                RecordSelectedItem(io);

                if (null == _objFocused && null != io && io.Id == _idFocused)
                {
                    _objFocused = io;
                    _iIndexInParent = i;
                    _ibtParent = ibta;
                }
            }
            if (null == _objFocused)
            {
                _ibtParent = ibta;
                _iIndexInParent = 0;
            }

            ibta.RValue.Visit(this);

            if (null == _objFocused)
            {
                _ibtParent = _ibtParentParent; _ibtParentParent = ibtPA;
                _iIndexInParent = _iIndexInParentParent; _iIndexInParentParent = iIN;
            }

            if (bRVal)
            {
                _objFocused = ibta.RValue;
                _ibtParent = ibta;
                _ibtParentParent = itbPP;
                _iIndexInParent = 0;
                _iIndexInParentParent = 0;
            }
        }

        /// <summary>
        /// Same push and pop scheme as VisitAssign, with the single input visited at index 0; a
        /// demux without Input only checks its own id.
        /// </summary>
        public void VisitDemux(IBoxTreeDemux ibtdm)
        {
            RecordSelectedItem(ibtdm);

            if (null == _objFocused && ibtdm.Id == _idFocused)
            { 
                _objFocused = ibtdm; 
            }

            IBoxTree ibtPA = _ibtParentParent;
            int iIN = _iIndexInParentParent;
            if (null == _objFocused)
            {
                _ibtParentParent = _ibtParent; _iIndexInParentParent = _iIndexInParent;
            }

            if (null == _objFocused)
            {
                _ibtParent = ibtdm;
                _iIndexInParent = 0;
            }

            if (null != ibtdm.Input)
                ibtdm.Input.Visit(this);

            if (null == _objFocused)
            {
                _ibtParent = _ibtParentParent; _ibtParentParent = ibtPA;
                _iIndexInParent = _iIndexInParentParent; _iIndexInParentParent = iIN;
            }
        }

        public void VisitMux(IBoxTreeMux ibtm)
        {
        }

        /// <summary>
        /// Each branch is visited with the parallel node as parent, the branch number as
        /// IndexInParent, and the entry parent and index as grandparent. While the node's Input is
        /// visited, IndexInParent is -1. Afterwards the parent is taken back from the grandparent
        /// field, and the grandparent and both indices from the saved entry values.
        /// </summary>
        public void Visit(IBoxTreeParallel ibtp)
        {
            RecordSelectedItem(ibtp);

            IBoxTree ibtPP = _ibtParent;
            IBoxTree ibtPA = _ibtParentParent;
            int iIN = _iIndexInParent;
            int iINP = _iIndexInParentParent;

            // Set for the branch loop, so a focus on the parallel node made through
            // SetFocusedObject reports InParallelBranch as true.
            _bInParallelBranchInternal = true;

            if (null == _objFocused && null != ibtp && ibtp.Id == _idFocused)
                SetFocusedObject(ibtp);

            for (int i = 0; i < ibtp.Trees.Length; i++)
            {
                IBoxTree ibt = ibtp.GetTree(i);
                if (null == _objFocused)
                {
                    _ibtParent = ibtp;
                    _ibtParentParent = ibtPP;
                    _iIndexInParentParent = iIN;
                    _iIndexInParent = i;
                }
                ibt.Visit(this);
            }

            _bInParallelBranchInternal = false;

            //IndexInParent muss -1 sein, da wir wieder zurück im Eltern-Netzwerk sind!
            if (null == _objFocused)
                _iIndexInParent = -1;

            if (null != ibtp.Input)
                ibtp.Input.Visit(this);

            if (null == _objFocused)
            {
                _ibtParent = _ibtParentParent;
                _ibtParentParent = ibtPA;
                _iIndexInParent = iIN;
                _iIndexInParentParent = iINP;
            }

        }

        /// <summary>
        /// A terminator becomes the focus only when it has no Input. One with an Input is recorded
        /// as a selected item only, and its Input is not visited.
        /// </summary>
        public void Visit(IBoxTreeTerminator ibtt)
        {
            RecordSelectedItem(ibtt);

            if (null == _objFocused && null != ibtt && null == ibtt.Input && ibtt.Id == _idFocused)
                _objFocused = ibtt;
        }
        #endregion

        /// <summary>
        /// Only the parallel-node match calls this, so InParallelBranch becomes true only when that
        /// node is focused; other visitors assign _objFocused directly and leave it false.
        /// </summary>
        private void SetFocusedObject(object objectToFocus)
        {
            _objFocused = objectToFocus;
            InParallelBranch = _bInParallelBranchInternal;
        }
    }

    /// <summary>
    /// Objekt, um die ID vom Input und von welcher Art das Objekt ist zu speichern
    /// </summary>
    class Destination
    {
        public GraphicalObjectBase Object { get; }  //In auf diese Id ist der Connector gerichtet.
        public int InputIndex { get; }            //0,1,2,...
        /// <summary>
        /// Konstruktor
        /// </summary>
        public Destination(GraphicalObjectBase gob, int inputIndex)
        {
            Object = gob;
            InputIndex = inputIndex;
        }
    }

    /// <summary>
    /// Combined ids hold the plain id in the low 44 bits (mask 0xFFFFFFFFFFF) and a position kind
    /// in bits 44 to 47 (mask 0xF00000000000). Several kind constants share values, e.g. Box equals
    /// MuxInConnector, and NetworkTitle equals BoxInConnector and DemuxLine, so a kind is only
    /// meaningful together with the element it refers to.
    /// </summary>
    internal abstract class ElementPosition
    {
        public const long Text              = 0x00000;
        public const long BoxInConnector    = 0x100000000000;
        public const long BoxOutConnector   = 0x200000000000;
        public const long OperandInConnector = 0x300000000000;
        public const long OperandOutConnector   = 0x400000000000;
        public const long MainConnector = 0x500000000000;
        public const long MuxInConnector = 0x600000000000;
        public const long MuxOutConnector = 0x700000000000;
        public const long BarLeft = 0x800000000000;
        public const long BarRight = 0x900000000000;

        public const long Box           = 0x600000000000;
        public const long Comment       = 0x700000000000;
        public const long SymbolComment = 0x800000000000;
        public const long Address       = 0x900000000000;
        public const long Monitoring    = 0xA00000000000;
        public const long SubNetwork    = 0xB00000000000;
        public const long Void          = 0xC00000000000;

        // Ids reserviert für Netzwerkeinträge
        public const long Network           = 0x00000;
        public const long NetworkTitle      = 0x100000000000;
        public const long NetworkLabel      = 0x200000000000;
        public const long DemuxLine         = 0x100000000000;

        /// <summary>
        /// Plain OR: id must fit into the low 44 bits and idPosition must use only the kind bits,
        /// or the parts run together. E.g. CombineId(5, BoxOutConnector) gives 0x200000000005,
        /// which GetId turns back into 5.
        /// </summary>
        public static long CombineId(long id, long idPosition)
        {
            return id | idPosition;
        }

        /// <summary>
        /// id is the masked low part, but idPosition is overwritten in every branch below, based on
        /// the object whose LocalId equals the whole combined value. A Contact gives SubNetwork, or
        /// Box inside a parallel tree; a Block gives BoxOutConnector; any other object or no match
        /// gives Text. gobList must not be null, since Where throws on a null source.
        /// </summary>
        public static void SplitId(long idCombined, out long id, out long idPosition, List<GraphicalObjectBase> gobList, bool workingOnParallelTree)
        {
            id = idCombined & 0xFFFFFFFFFFF;
            idPosition = idCombined & 0xF00000000000;

            var gob = gobList.Where(x => x.LocalId == (ulong)idCombined).FirstOrDefault();
            if(gob is Contact)
            {
                idPosition = ElementPosition.SubNetwork;

                if (workingOnParallelTree)
                {
                    idPosition = ElementPosition.Box;
                }
            }
            else if (gob is Block)
            {
                idPosition = ElementPosition.BoxOutConnector;
            }
            else
            {
                idPosition = ElementPosition.Text;
            }
        
        }

        /// <summary>
        /// Drops the kind bits; -1 would come out as 0xFFFFFFFFFFF, not -1, and the constructor
        /// checks for -1 before calling.
        /// </summary>
        public static long GetId(long idCombined)
        {
            return idCombined & 0xFFFFFFFFFFF;
        }
    }
}
