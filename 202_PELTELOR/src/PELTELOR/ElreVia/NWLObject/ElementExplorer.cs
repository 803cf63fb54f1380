/*
 * Searches a network or an NWL implementation object for one item, matched either by Id or by
 * object identity, and records where it was found: the item, its parent, its grandparent, its
 * index in each, and the index of the containing network item. For networks with active IL, Find
 * scans the IL lines directly. Otherwise the explorer acts as the visitor for each box tree. Each
 * Visit method checks its own node, then makes that node the parent before it descends into the
 * children, and restores the saved parent chain when nothing was found below. Once _itemFocused is
 * set, Check returns false for every node, so the first match wins and later nodes leave the
 * recorded position alone.
 */
using PELTELOR.ElreVia.ImplementationObject;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.NWLObject
{
	/// <summary>
	/// Summary description for ElementExplorer.
	/// </summary>
	[TypeGuid("{16114A4A-45CC-4888-A6E3-858C45812C30}")]
	public class ElementExplorer : INWLElementExplorer, INWLItemVisitor2, INWLItemVisitor, IBoxTreeVisitor3, IBoxTreeVisitor2, IBoxTreeVisitor, IBoxTreeVisitor4
	{
        /// <summary>
        /// Compared with item Ids when searching by Id; in the box-tree search a value of -1 skips
        /// visiting unless the search is by reference.
        /// </summary>
        private long _idElementToFind;
        /// <summary>
        /// Compared by reference identity, not by Id, while _bFindByReference is true.
        /// </summary>
        private INWLItem _itemToFind;
		
		/// <summary>
		/// Parent and grandparent of the match and the match's index in each; Initialize sets them
		/// to null and -1, and they stay that way when there is no enclosing node.
		/// </summary>
		private INWLItem _itemParent;
		private INWLItem _itemParentParent;
		private int _iIndexInParent;
		private int _iIndexInParentParent;

		private INWLItem _itemFocused;
		private INetwork _inw;
		/// <summary>
		/// Advances with the tree loop until a match appears, so afterwards it holds the index of
		/// the tree where the search first succeeded.
		/// </summary>
		private int _iIndexNetworkItem;
        private bool _bFindByReference;

		#region INWLElementExplorer Members
		
		public ElementExplorer()
		{
		}

		public INWLItem Parent 
		{
			get 
			{
				return _itemParent;
			}
		}

		public INWLItem ParentParent 
		{
			get 
			{
				return _itemParentParent;
			}
		}

		public int IndexInParent 
		{
			get 
			{
				return _iIndexInParent;
			}
		}

		public int IndexInParentParent 
		{
			get 
			{
				return _iIndexInParentParent;
			}
		}

		public INetwork Network 
		{
			get 
			{
				return _inw;
			}
		}

		public int NetworkItemIndex 
		{
			get 
			{
				return _iIndexNetworkItem;
			}
		}

		public INWLItem Element 
		{
			get 
			{
				return _itemFocused;
			}
		}

		/// <summary>
		/// Clears only the result fields; _inw, the search keys and _bFindByReference are set by
		/// the Find overloads.
		/// </summary>
		void Initialize()
		{
			_itemParent = null;
			_iIndexInParent = -1;
			_itemParentParent = null;
			_iIndexInParentParent = -1;
			_iIndexNetworkItem = -1;
			_itemFocused = null;
		}

		public bool Find(long idToFind, INetwork inw)
		{
			Initialize();
            _idElementToFind = idToFind;
			_inw = inw;
			if (_inw != null)
			{
                // IL lines are checked in order, first the statement and then its operand; the
                // line number becomes the index in the parent and Parent stays null.
                if (_inw is INetworkWithIL && ((INetworkWithIL)_inw).ILActive)
				{
					IILStatement ilstat;
                    INetworkWithIL ninw = (INetworkWithIL)_inw;

                    for (int i = 0; i < ninw.ILLineCount; i++)
					{
                        ilstat = ninw.GetILLine(i);
                        if (Check(ilstat))
						{
							_iIndexInParent = i;
                            _itemFocused = ilstat;
							break;
						}
                        else if (Check(ilstat.Operand))
                        {
                            _iIndexInParent = i;
                            _itemFocused = ilstat.Operand;
                            break;
                        }
					}
				}
				else
				{
					IBoxTree ibt;
					bool bValid;
					_iIndexNetworkItem=-1;
					for (int i=0;i<_inw.NetworkItemCount;i++)
					{
						ibt = _inw.GetTree(i);
						if (_itemFocused==null)
							_iIndexNetworkItem = i;

						if (ibt!=null)
						{
							// If a tree's root itself matches, no parent is recorded, and the
							// index in the parent becomes the tree's own index; e.g. a root
							// operand in tree 2 gives IndexInParent 2.
							bValid = _itemFocused!=null;
                            if (_idElementToFind != -1 || _bFindByReference)
                                ibt.Visit(this);
							if (!bValid && _itemFocused!=null && _itemParent==null)
								_iIndexInParent = _iIndexNetworkItem;
						}
					}
				}
			}

			return _itemFocused!=null;
		}

		public bool Find(long idToFind, INWLImplementationObject2 implObj)
		{
			Initialize();

			// Matches only by Id through NWLItemFinder, and only a found INetwork counts; it
			// becomes both Network and Element, while other found item types give false.
			NWLItemFinder finder = new NWLItemFinder(idToFind);
			INWLItemVisitor visitor = new NWLItemVisitor(finder);
			implObj.Accept(visitor);
			if (finder.Item is INetwork)
			{
				_inw = (INetwork)finder.Item;
				_itemFocused = _inw;
			}
			return _itemFocused!=null;
		}

        /// <summary>
        /// Find the given item. In this method _idElementToFind is not used!
        /// </summary>
        public bool Find(INWLItem itemToFind, INetwork inw)
        {
            Initialize();

            // Reset after the search, because Initialize does not reset it.
            _bFindByReference = true;
            _itemToFind = itemToFind;

            // The Id is passed only to feed the -1 gate in the tree loop; the matching itself uses
            // _itemToFind. A null itemToFind throws when .Id is read.
            bool bFound = Find(_itemToFind.Id, inw);
            _bFindByReference = false;
            return bFound;
        }

        /// <summary>
        /// Find the given item in an NWL implementation object.
        /// In this method _idElementToFind is not used!
        /// </summary>
        public bool Find(INWLItem itemToFind, INWLImplementationObject2 implObj)
        {
            Initialize();

            _bFindByReference = true;
            _itemToFind = itemToFind;

            // This overload searches by the item's Id through NWLItemFinder, so the reference flag
            // set above has no effect on the match.
            bool bFound = Find(_itemToFind.Id, implObj);
            _bFindByReference = false;
            return bFound;
        }
		#endregion

		#region ---Private members---

		/// <summary>
		/// Always false once a match exists, which stops later nodes from overwriting the result
		/// and its recorded position.
		/// </summary>
		private bool Check(INWLItem item)
		{

			if (_itemFocused==null)
            {
                if (_bFindByReference)
                {
                    if (item != null && item == _itemToFind)
                        return true;
                }
                else if (item!=null && item.Id == _idElementToFind)
			        return true;
            }

			return false;
		}

		#endregion

		#region IBoxTreeVisitor Members

		/// <summary>
		/// Checks the operand node first and then the operand it wraps; a null node is passed to
		/// Check, which returns false.
		/// </summary>
		public void VisitOperand(IBoxTreeOperand ibto)
		{
			if (Check(ibto))
				_itemFocused = ibto;
			else if (ibto!=null && Check(ibto.Operand))
				_itemFocused = ibto.Operand;
		}

		public void VisitBox(IBoxTreeBox ibtb)
		{
			if (ibtb==null)
				return;

			if (Check(ibtb))
				_itemFocused = ibtb;

			// A matching instance pushes the box as parent, moves the old parent to grandparent,
			// and stores 0xffff rather than an output position as the index.
			if (Check(ibtb.Instance))
			{
				_itemFocused = ibtb.Instance;
				_iIndexInParentParent = _iIndexInParent;
				_iIndexInParent = 0xffff;
				_itemParentParent = _itemParent;
				_itemParent = ibtb;
			}

			// A matching output records its position in the Outputs list as the index in the
			// parent.
			IOperand[] ios = ibtb.Outputs.List;
			for (int i=0; i<ios.Length; i++)
			{
				IOperand iop = ios[i];
				if (Check(iop))
				{
					_itemFocused = iop;
					_iIndexInParentParent = _iIndexInParent;
					_iIndexInParent = i;
					_itemParentParent = _itemParent;
					_itemParent = ibtb;
				}
			}

			// Saves the grandparent slot before pushing this box, so the restore below can put the
			// caller's chain back.
			IBoxTree [] trees = ibtb.InputItemList;
			INWLItem ii = _itemParentParent;
			int iii = _iIndexInParentParent;
			if (_itemFocused==null)
			{
				_itemParentParent = _itemParent ;
				_iIndexInParentParent = _iIndexInParent;
				_itemParent = ibtb;
			}
			for (int i=0; i<trees.Length; i++)
			{
				// Stops updating once a match is found inside input i, leaving i as the recorded
				// index.
				if (_itemFocused==null)
					_iIndexInParent = i;
				trees[i].Visit(this);
			}
			// Pops the box after an unsuccessful descent so that sibling nodes see the same parent
			// state this box saw.
			if (_itemFocused==null)
			{
				_itemParent = _itemParentParent;
				_itemParentParent = ii;
				_iIndexInParent = _iIndexInParentParent;
				_iIndexInParentParent = iii;
			}
		}

		/// <summary>
		/// Matching outputs record their index with the assign as parent; otherwise the right-hand
		/// value is searched as child 0 of the assign.
		/// </summary>
		public void VisitAssign(IBoxTreeAssign ibta)
		{
			if (Check(ibta))
				_itemFocused = ibta;
			INWLItem ii = _itemParentParent;
			int iii = _iIndexInParentParent;
			if (_itemFocused==null)
			{
				_itemParentParent = _itemParent;
				_iIndexInParentParent = _iIndexInParent;
			}
			IOperand[] ios = ibta.Outputs.List;
			for (int i=0; i<ios.Length; i++)
			{
				IOperand iop = ios[i];
				if (Check(iop))
				{
					_itemFocused = iop;
					_iIndexInParent = i;
					_itemParent = ibta;
				}
			}
			if (_itemFocused==null)
			{
				_itemParent = ibta;
				_iIndexInParent = 0;
			}
			ibta.RValue.Visit(this);
			if (_itemFocused==null)
			{
				_itemParent = _itemParentParent;
				_itemParentParent = ii;
				_iIndexInParent = _iIndexInParentParent;
				_iIndexInParentParent = iii;
			}
		}

		/// <summary>
		/// The demux has one input, searched as child 0; a null input is skipped.
		/// </summary>
		public void VisitDemux(IBoxTreeDemux ibtdm)
		{
			if (Check(ibtdm))
				_itemFocused = ibtdm;
			{
				INWLItem ii = _itemParentParent;
				int iii = _iIndexInParentParent;
				if (_itemFocused==null)
				{
					_itemParentParent = _itemParent;
					_iIndexInParentParent = _iIndexInParent;
					_itemParent = ibtdm;
					_iIndexInParent = 0;
				}
				if (ibtdm.Input!=null)
					ibtdm.Input.Visit(this);
				if (_itemFocused==null)
				{
					_itemParent = _itemParentParent;
					_itemParentParent = ii;
					_iIndexInParent = _iIndexInParentParent;
					_iIndexInParentParent = iii;
				}
			}
		}

		/// <summary>
		/// Mux and terminator nodes are not checked, and nothing beneath a mux is searched.
		/// </summary>
		public void VisitMux(IBoxTreeMux ibtm)
		{
		}

		#endregion

		#region IBoxTreeVisitor2 Members

		public void Visit(IBoxTreeTerminator ibtt)
		{
		}

		/// <summary>
		/// Each branch j is searched with the parallel node as parent and j as index; the input is
		/// then searched with index -1. The grandparent index is not updated while the branches are
		/// searched.
		/// </summary>
		public void Visit(IBoxTreeParallel ibtp)
		{
            INWLItem p = _itemParent;
            INWLItem pp = _itemParentParent;
            int i = _iIndexInParent;
            int ipp = _iIndexInParentParent;
            if (Check(ibtp))
                _itemFocused = ibtp;
            for (int j = 0; j < ibtp.Trees.Length; j++)
            {
                IBoxTree tree = ibtp.GetTree(j);
                if (_itemFocused == null)
                {
                    _itemParent = ibtp;
                    _itemParentParent = p;
                    _iIndexInParent = j;
                }
                tree.Visit(this);
            }
            if (_itemFocused == null)
                _iIndexInParent = -1;
            if (ibtp.Input != null)
                ibtp.Input.Visit(this);
            if (_itemFocused == null)
            {
                _itemParent = _itemParentParent;
                _itemParentParent = pp;
                _iIndexInParent = i;
                _iIndexInParentParent = ipp;
            }
		}

		public void Visit(INWLImplementationObject impl)
		{
		}

		public void Visit(INetwork inw)
		{
		}

		public void Visit(IILStatement iILStatement)
		{
		}

		public void Visit(IOperand iop)
		{
        }
        #endregion
    }
}
