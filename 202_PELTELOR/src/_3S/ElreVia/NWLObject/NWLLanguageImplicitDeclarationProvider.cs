/*
 * Walks a box tree once, inside the constructor, and appends hidden implicit variable declarations
 * to a caller-owned string builder. It declares edge-trigger instances (R_TRIG/F_TRIG), EN and ENO
 * helpers, demux branch variables and parallel in/out variables. The owner object's kind is read
 * once before the walk, and it steers both the section header and the attributes. The visitor
 * callbacks then append one line per needed variable, with names built from the item Id, an
 * optional action name and compiler-version-dependent prefixes. The shared _bFirst flag makes sure
 * the "{implicit on}" section header is written only by the first declaration, even across several
 * providers.
 */
namespace PELTELOR.ElreVia.NWLObject
{
	using System;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.NWLObject;
	using PELTELOR.ElreVia.Utilities;


	///<summary> Declares all something used but never defined variables (like triggervariables) </summary>
	public class NWLLanguageImplicitDeclarationProvider : IBoxTreeVisitor4
	{
		#region Fields (13) 

		private bool _bAction;
		/// <summary>
		/// Stays true until some declaration has been appended; while true, the next declaration
		/// writes the VAR or VAR_STAT header first.
		/// </summary>
		private bool _bFirst = true;

		private bool _bFunction;
		private bool _bInstanceVarAttributeDeclared = false;
		private bool _bParentObjectIsFunctionBlock;
		private bool _bPouMethod;
		private bool _bPropertyAccessor;
		/// <summary>
		/// True until the first box or assignment is visited, so only the tree root counts as
		/// top-level.
		/// </summary>
		private bool _bTopLevelElement = true;
		private bool _bTransition;
		/// <summary>
		/// Holds the root assignment while its right side is visited next, so that a box placed
		/// directly there still counts as top-level; boxes, demuxes and parallels clear it.
		/// </summary>
		private IBoxTreeAssign _ibtaTopLevel = null;

		private IObject _ownerObject;

		/// <summary>
		/// Filled by GetObjectType; when non-empty it is built into every generated name so
		/// declarations from different actions do not collide.
		/// </summary>
		private string _stActionName;

		private LStringBuilder _stringbuilder;

		#endregion Fields 

		#region Properties (1) 

		/// <summary>
		/// True if any trigger declaration received the 'instancevar' attribute; read by the caller
		/// after construction.
		/// </summary>
		public bool AttributeInstanceVarDeclared
		{
			get { return _bInstanceVarAttributeDeclared; }
		}

		#endregion Properties 


		#region Constructors (1) 

		/// <summary>
		/// All work happens here, and ibt is visited immediately. When owner is null, every kind
		/// flag stays false and the action name stays null, so only the plain VAR header is used
		/// and 'instancevar' is never added.
		/// </summary>
		public NWLLanguageImplicitDeclarationProvider(LStringBuilder stringbuilder, IBoxTree ibt, IObject owner, ref bool bFirst)
		{
			_stringbuilder = stringbuilder;
			this._ownerObject = owner;
			_bInstanceVarAttributeDeclared = false;
			_bTopLevelElement = true;
			_ibtaTopLevel = null;
			_stActionName = null;

			IAdapterFormatCheck iafc = new AdapterFormatCheck();
			if (owner != null)
			{
				Guid guidActive = owner.MetaObject.ObjectGuid;
				int nProjectHandle = owner.MetaObject.ProjectHandle;
				iafc.Initialize(nProjectHandle, guidActive);
				AdIdentifyObject.GetObjectType(owner, out _stActionName, out _bTransition, out _bPouMethod, out _bPropertyAccessor, out _bAction);
				_bFunction = AdIdentifyObject.IsPOUFunction(owner);
				// The parent is only queried for transitions, methods and property accessors;
				// otherwise _bParentObjectIsFunctionBlock stays false.
				if (_bTransition || _bPouMethod || _bPropertyAccessor)
				{
					_bParentObjectIsFunctionBlock = AdIdentifyObject.IsMyParentAFunctionBlock(owner);
				}
			}
			// bFirst is copied in, updated by the walk and copied back, so a later provider given
			// the same flag skips the header if this one already wrote it.
			_bFirst = bFirst;
			ibt.Visit(this);
			bFirst = _bFirst;
		}

		#endregion Constructors 


		private void DeclareTrigger(IBoxTree ibt)
		{
			if (!ibt.Flags.Rtrig && !ibt.Flags.Ftrig)
				return;
			
			if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 10, 20) && !_bParentObjectIsFunctionBlock && (_bPouMethod || _bTransition || _bPropertyAccessor))
			{
				if (_bFirst)
					_stringbuilder.Append("VAR_STAT\r\n\t{implicit on}\r\n");
			}
			else if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 8, 0) && !_bParentObjectIsFunctionBlock && _bPouMethod)
			{
				if (_bFirst)
					_stringbuilder.Append("VAR_STAT\r\n\t{implicit on}\r\n");
			}
			else
			{
				if (_bFirst)
					_stringbuilder.Append("VAR\r\n\t{implicit on}\r\n");
			}
			string stAttribute = "{attribute 'hide'} ";
			if (_ownerObject != null)
				if (_bPouMethod)
				{
					if ((!APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 8, 0) || _bParentObjectIsFunctionBlock) && APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 2, 0))
					{
						stAttribute += "{attribute 'instancevar'} ";
						_bInstanceVarAttributeDeclared = true;
					}
				}
				else
				{
					if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 3, 30) && !_bFunction && (_bPouMethod || _bPropertyAccessor || _bTransition))
					{
						if (!APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 8, 0) || _bParentObjectIsFunctionBlock || (!_bPropertyAccessor && !_bTransition))
						{
							stAttribute += "{attribute 'instancevar'} ";
							_bInstanceVarAttributeDeclared = true;
						}
					}
				}

			string stVar;
			string stType;

			// Rtrig is tested first, so an item with both flags gets an R_TRIG.
			if (ibt.Flags.Rtrig)
			{
				stVar = "_RT";
				stType = "R_TRIG";
			}
			else
			{
				stVar = "_FT";
				stType = "F_TRIG";
			}

			if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 1, 0))
			{
				if (string.IsNullOrEmpty(_stActionName))
					_stringbuilder.Append("\t" + stAttribute + "_" + stVar + ((INWLItem)ibt).Id.ToString() + " : " + stType + ";\r\n");
				else
					_stringbuilder.Append("\t" + stAttribute + "__" + _stActionName + "_" + stVar + ((INWLItem)ibt).Id.ToString() + " : " + stType + ";\r\n");
			}
			else
			{
				string stAppendix;
				if (string.IsNullOrEmpty(_stActionName))
					stAppendix = string.Empty;
				else
					stAppendix = "_" + _stActionName;

				if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 4, 0))
					stVar = "_" + stVar;  

                _stringbuilder.Append("\t" + stAttribute + stVar + ((INWLItem)ibt).Id.ToString() + stAppendix + " : " + stType + ";\r\n");
			}
			// Later declarations must not repeat the header.
			_bFirst = false;
		}


		private void DeclareTrigger(IBoxTreeBox6 ibtb, int nInputPinIndex)
		{
			if (ibtb is null)
				throw new ArgumentNullException(nameof(ibtb));

			if (nInputPinIndex >= ibtb.InputFlags.Length)
				return;

			IFlags2 flags = ibtb.InputFlags[nInputPinIndex];

			if (!flags.Rtrig && !flags.Ftrig)
				return;

			if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 10, 20) && !_bParentObjectIsFunctionBlock && (_bPouMethod || _bTransition || _bPropertyAccessor))
			{
				if (_bFirst)
					_stringbuilder.Append("VAR_STAT\r\n\t{implicit on}\r\n");
			}
			else if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 8, 0) && !_bParentObjectIsFunctionBlock && _bPouMethod)
			{
				if (_bFirst)
					_stringbuilder.Append("VAR_STAT\r\n\t{implicit on}\r\n");
			}
			else
			{
				if (_bFirst)
					_stringbuilder.Append("VAR\r\n\t{implicit on}\r\n");
			}
			string stAttribute = "{attribute 'hide'} ";
			if (_ownerObject != null)
				if (_bPouMethod)
				{
					if (!APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 8, 0) || _bParentObjectIsFunctionBlock)
					{
						stAttribute += "{attribute 'instancevar'} ";
						_bInstanceVarAttributeDeclared = true;
					}
				}
				else
					if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 3, 30) && !_bFunction)
						if ((_bPouMethod || _bPropertyAccessor || _bTransition) && (!APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 8, 0) || _bParentObjectIsFunctionBlock || (!_bPropertyAccessor && !_bTransition)))
						{
							stAttribute += "{attribute 'instancevar'} ";
							_bInstanceVarAttributeDeclared = true;
						}
			string stVar;
			string stType;

			if (flags.Rtrig)
			{
				stVar = "_RT";
				stType = "R_TRIG";
			}
			else
			{
				stVar = "_FT";
				stType = "F_TRIG";
			}

			if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 1, 0))
			{
				if (string.IsNullOrEmpty(_stActionName))
					_stringbuilder.Append("\t" + stAttribute + "_" + stVar + ((INWLItem)ibtb).Id.ToString() + "_" + nInputPinIndex.ToString() + " : " + stType + ";\r\n");
				else
					_stringbuilder.Append("\t" + stAttribute + "__" + _stActionName + "_" + stVar + ((INWLItem)ibtb).Id.ToString() +"_" + nInputPinIndex.ToString() + " : " + stType + ";\r\n");
			}
			else
			{
				string stAppendix;
				if (string.IsNullOrEmpty(_stActionName))
					stAppendix = string.Empty;
				else
					stAppendix = "_" + _stActionName;

				if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 4, 0))
					stVar = "_" + stVar;
                _stringbuilder.Append("\t" + stAttribute + stVar + ((INWLItem)ibtb).Id.ToString() + "_" + nInputPinIndex.ToString() + stAppendix + " : " + stType + ";\r\n");
			}
			_bFirst = false;
		}


		/// <summary>
		/// Operands have no children, so only their own trigger is declared.
		/// </summary>
		public void VisitOperand(IBoxTreeOperand ibto)
		{
			DeclareTrigger(ibto);
		}

		/// <summary>
		/// The top-level state is captured before it is cleared, because the children visited below
		/// must see it as false.
		/// </summary>
		public void VisitBox(IBoxTreeBox ibtb)
		{
			IBoxTree[] aInputItemList = ibtb.InputItemList;

			bool bVarInstTop = _bTopLevelElement;
			IBoxTreeAssign ibtaVarInstTop = _ibtaTopLevel;
			_ibtaTopLevel = null;
			DeclareTrigger(ibtb);

			bool bEn = Common.GetEnByPropertyOrParam(ibtb);
			bool bEno = Common.GetEnoByPropertyOrParam(ibtb);
			// An EN helper is only needed when EN is used without ENO on a non-comparison box that
			// is the root or directly under the root assignment. For example, Id 4 with action
			// "Act" yields "__Act__EN4 : __LAZY;".
			if (Common.CompilerVersionInVersionsRangeB() && bEn && !bEno && !Common.IsComparisonOperator(ibtb) && ((ibtaVarInstTop != null) || bVarInstTop))
			{
				if (_bFirst)
					_stringbuilder.Append("VAR\r\n\t{implicit on}\r\n");
				_stringbuilder.Append("\t{attribute 'hide'} ");
				if (_stActionName != null)
					_stringbuilder.Append("__" + _stActionName);
                _stringbuilder.Append("__EN");
                _stringbuilder.Append(((INWLItem)ibtb).Id.ToString());
                _stringbuilder.Append(" : __LAZY;\r\n");
				_bFirst = false;
			}
			if (bEno)
			{
				if (_bFirst)
					_stringbuilder.Append("VAR\r\n\t{implicit on}\r\n");
				if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 1, 0))
				{
					if (_stActionName != null)
						_stringbuilder.Append("\t{attribute 'hide'} __" + _stActionName + Common.EnEno + ((INWLItem)ibtb).Id.ToString() + " : BOOL;\r\n");
					else
						_stringbuilder.Append("\t{attribute 'hide'} " + Common.EnEno + ((INWLItem)ibtb).Id.ToString() + " : BOOL;\r\n");
				}
				else
					if (_stActionName != null)
						_stringbuilder.Append("\t{attribute 'hide'} " + Common.EnEno + ((INWLItem)ibtb).Id.ToString() + "_" + _stActionName + " : BOOL;\r\n");
					else
						_stringbuilder.Append("\t{attribute 'hide'} " + Common.EnEno + ((INWLItem)ibtb).Id.ToString() + " : BOOL;\r\n");
                _bFirst = false;
			}
			// Cleared so that nested boxes are never treated as top-level.
			_bTopLevelElement = false;
			if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 2, 0) || (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 5, 40) && !APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 0, 0)))
			{
				IBoxTreeBox6 ibtb6 = ibtb as IBoxTreeBox6;
				IFlags2[] aFlagsInput = ibtb6.InputFlags;
				for (int i = 0; i < aFlagsInput.Length; i++)
				{
					IFlags2 flags = aFlagsInput[i];
					if (flags.Rtrig || flags.Ftrig)
						DeclareTrigger(ibtb6, i);
				}
			}

			// Children are visited after the box's own declarations, so the output follows a
			// pre-order walk.
			foreach(IBoxTree ibtChild in aInputItemList)
				ibtChild.Visit(this);
		}

		/// <summary>
		/// A root assignment is remembered so that a box as its RValue still counts as top-level;
		/// any nested assignment clears it.
		/// </summary>
		public void VisitAssign(IBoxTreeAssign ibta)
		{
			bool bVarInstTop = _bTopLevelElement;
			if (_bTopLevelElement)
				_bTopLevelElement = false;
			DeclareTrigger(ibta);
			if (bVarInstTop)
				_ibtaTopLevel = ibta;
			else
				_ibtaTopLevel = null;
			ibta.RValue.Visit(this);
		}


		public void VisitDemux(IBoxTreeDemux ibtdm)
		{
			_ibtaTopLevel = null;
			if (ibtdm.Input == null)
				return;
			if (_bFirst)
				_stringbuilder.Append("VAR\r\n\t{implicit on}\r\n");
			if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 1, 0))
			{
				if (string.IsNullOrEmpty(_stActionName))
					_stringbuilder.Append("\t{attribute 'hide'} __B" + ibtdm.VarId.ToString() + " : __LAZY;\r\n");
				else
					_stringbuilder.Append("\t{attribute 'hide'} __" + _stActionName + "__B" + ibtdm.VarId.ToString() + " : __LAZY;\r\n");
			}
			else
			{
				if (string.IsNullOrEmpty(_stActionName))
					_stringbuilder.Append("\t{attribute 'hide'} __B" + ibtdm.VarId.ToString() + " : __LAZY;\r\n");
				else
					_stringbuilder.Append("\t{attribute 'hide'} __B" + ibtdm.VarId.ToString() + "_" + _stActionName + " : __LAZY;\r\n");
			}
			_bFirst = false;
			ibtdm.Input.Visit(this);
		}

		/// <summary>
		/// Muxes and terminators declare nothing and have no children visited.
		/// </summary>
		public void VisitMux(IBoxTreeMux ibtm)
		{
		}

		public void Visit(IBoxTreeTerminator ibtt)
		{

		}

		/// <summary>
		/// The input is visited before the branches are analysed, so its declarations come first.
		/// The branch scan stops at the first callable box. Only then is the __P_IN/__P_OUT __LAZY
		/// pair declared, with no version split in naming. After that, every branch is visited.
		/// </summary>
		public void Visit(IBoxTreeParallel ibtp)
		{
			_ibtaTopLevel = null;
			_bTopLevelElement = false;

			if (ibtp.Input != null)
				ibtp.Input.Visit(this);

			bool bHasCallableBoxesInPins = false;
			foreach (IBoxTree ibtPin in ibtp.Trees)
			{
				NWLItemBoxedAnalyzer analyzer = new NWLItemBoxedAnalyzer();
				ibtPin.Visit(new NWLItemVisitor(analyzer));
				if (analyzer.HasCallableBox)
				{
					bHasCallableBoxesInPins = true;
					break;
				}
			}
			if (bHasCallableBoxesInPins)
			{
				if (_bFirst)
					_stringbuilder.Append("VAR\r\n\t{implicit on}\r\n");
				if (string.IsNullOrEmpty(_stActionName))
				{
					_stringbuilder.Append("\t{attribute 'hide'} __P_IN" + ((INWLItem)ibtp).Id.ToString() + " : __LAZY;\r\n");
					_stringbuilder.Append("\t{attribute 'hide'} __P_OUT" + ((INWLItem)ibtp).Id.ToString() + " : __LAZY;\r\n");
				}
				else
				{
					_stringbuilder.Append("\t{attribute 'hide'} __" + _stActionName + "__P_IN" + ((INWLItem)ibtp).Id.ToString() + " : __LAZY;\r\n");
					_stringbuilder.Append("\t{attribute 'hide'} __" + _stActionName + "__P_OUT" + ((INWLItem)ibtp).Id.ToString() + " : __LAZY;\r\n");
				}
				_bFirst = false;
			}
			foreach (IBoxTree ibtPin in ibtp.Trees)
				ibtPin.Visit(this);
		}
	}
}
