/*&remove*/using System;
/*&remove*/using System.Collections.Generic;
/*&remove*/using System.Text;
/*&remove*/using System.Diagnostics;
/*&remove*/using System.Runtime.Serialization;
/*&remove*/using PELTELOR.ElreVia.Core;
/*&remove*/using PELTELOR.ElreVia.Core.Objects;
/*&remove*/using PELTELOR.ElreVia.Core.Components;
/*&remove*/using PELTELOR.ElreVia.Core.LanguageModel;
/*&remove*/using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.NWLObject
{
    #region  BoxTreeAssign

    [DebuggerDisplay("BoxTreeAssign. RValue = {_ibtRValue}, OutputsCount = {_outputItemList.List.Length}, Id = {_id}")]
    [TypeGuid("{9873C309-1F09-4ebf-9078-42D8057EF11B}")]
	[StorageVersion("3.3.0.0")]
	public class BoxTreeAssign : AbstractNWLItem, IBoxTreeAssign
	{
		/// <summary>
		/// Value to be assigned
		/// </summary>
		[DefaultSerialization("RValue")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Clone)]
        private IBoxTree _ibtRValue;				
		/// <summary>
		/// Value to be assigned
		/// </summary>
		public IBoxTree RValue
		{
			get
			{ 
				return _ibtRValue; 
			}
			set
			{ 
				_ibtRValue = value; 
			}
		}
		

		/// <summary>
		/// Source list the right side is assigned to
		/// </summary>
		[DefaultSerialization("OutputItems")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Clone)]
        private OutputItemList _outputItemList = new OutputItemList();

		/// <summary>
		/// Source list the right side is assigned to
		/// </summary>
		public IOutputItemList Outputs
		{
			get { return _outputItemList; }
		}


		/// <summary>
		/// Flags
		/// </summary>
		[DefaultSerialization("Flags")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Clone)]
        private Flags _flags = new Flags();
		/// <summary>
		/// Flags
		/// </summary>
		public IFlags Flags
		{
			get { return _flags; }
		}		

		/// <summary>
		/// IsOperand method. An assign can't be an Operand, it always returns false.
		/// </summary>
		/// <returns>false</returns>
		public bool IsOperand()
		{
			return false;
		}

		/// <summary>
		/// Interface method for the visiting concept.
		/// </summary>
		/// <param name="ibtv">Visitor</param>
		public void Visit(IBoxTreeVisitor ibtv)
		{
			ibtv.VisitAssign(this);
		}

		/// <summary>
		/// Clear the id of this NWLItem
		/// </summary>
		public void ClearID()
		{
			this.Visit( new NWLItemVisitor( new NWLItemIdClearer() ) );
		}

		/// <summary>
		/// Set the input tree. 
		/// </summary>
		/// <param name="iIndex">Index of the input. Ignored, because assigns always have one input.</param>
		/// <param name="ibtTree">new input</param>
		public void SetInputTree(int iIndex, IBoxTree ibtTree)
		{
			// The index is not checked; any value replaces the single right-hand side, and null
			// clears it.
			RValue = ibtTree;
		}		
	}
    #endregion // BoxTreeAssign

    #region BoxTreeBox

    /// <summary>
    /// The instance part of the display falls back to null when no instance operand is set.
    /// </summary>
    [DebuggerDisplay("BoxTreeBox. Type = {_stBoxType}, Instance = {_opInstance?.OperandExpr ?? null}, InputsCount = {_inputItems.Count }, Id = {_id}")]
    [TypeGuid("{ACFC6F68-8E3A-4af5-BF81-3DD512095A46}")]
	[StorageVersion("3.3.0.0")]
	public class BoxTreeBox : AbstractNWLItem, IBoxTreeBox8, IBoxTree2
	{
		#region IBoxTreeBox

		/// <summary>
		/// Boxtype stored in this.
		/// </summary>
		[DefaultSerialization("BoxType")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.No)]
        private string _stBoxType = "AND";
		
		/// <summary>
		/// BoxType
		/// </summary>
		public string BoxType
		{
			get
			{ 
				return _stBoxType; 
			}
			set
			{ 
				_stBoxType = value; 
			}
		}
		

		/// <summary>
		/// Call type of this. 
		/// </summary>
		[DefaultSerialization("CallType")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.No)]
        private Operator _opCallType;
		/// <summary>
		/// CallType
		/// </summary>
		public Operator CallType
		{
			get
			{ 
				return _opCallType; 
			}
			set
			{ 
				_opCallType = value; 
			}
		}
		
		/// <summary>
		/// Instance of this. For example the FB instance for a call.
		/// </summary>
		[DefaultSerialization("Instance")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Clone)]
        private Operand _opInstance = new Operand();

		/// <summary>
		/// Instance of this. For example the FB instance for a call.
		/// </summary>
		public IOperand Instance
		{
			get { return _opInstance; }
		}
		

		/// <summary>
		/// Output item list for this.
		/// </summary>
		[DefaultSerialization("OutputItems")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Clone)]
        private OutputItemList _outputItemList = new OutputItemList();

		/// <summary>
		/// Output items for this.
		/// </summary>
		public IOutputItemList Outputs
		{
			get { return _outputItemList; }
		}		

		/// <summary>
		/// InputItemList
		/// </summary>
        [DefaultSerialization("InputItems")]
        [StorageVersion("3.3.0.0")]
        [StorageSaveAsNonGenericCollection("3.3.0.0-3.5.0.255")]
        [DefaultDuplication(DuplicationMethod.Clone)]
        private LList<IBoxTree> _inputItems = new LList<IBoxTree>();
        
        public IBoxTree[] InputItemList
		{
			get
            { 
                return _inputItems.ToArray() ;
            }
		}

		/// <summary>
		/// InputParams
		/// </summary>
		[DefaultSerialization("InputParam")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Clone)]
        private ParamList _plInputParams = new ParamList();
		/// <summary>
		/// InputParams
		/// </summary>
		public IParamList InputParams
		{
			get
			{ 
				return _plInputParams; 
			}
		}
		

		/// <summary>
		/// OutputParams
		/// </summary>
		[DefaultSerialization("OutputParam")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Clone)]
        private ParamList _plOutputParams = new ParamList();
		/// <summary>
		/// OutputParams
		/// </summary>
		public IParamList OutputParams
		{
			get
			{ 
				return _plOutputParams; 
			}
		}
		
		/// <summary>
		/// Flags
		/// </summary>
		[DefaultSerialization("Flags")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Clone)]
        private Flags _flags = new Flags();
		/// <summary>
		/// Flags
		/// </summary>
		public IFlags Flags
		{
			get { return _flags; }
		}

		/// <summary>
		/// Number of inputs to this that are required. For operator-like calls it is taken from the operator
		/// (1 for conversion operators, otherwise 2 if the operator is unknown).
		/// Otherwise it is 0 if BoxType is empty, else 2.
		/// </summary>
		public int MinInputPinCount 
		{ 
			get 
			{
                // Operator-like calls take their pin counts from the operator table; other boxes
                // are judged only by whether BoxType holds any token.
                if (Common.OperatorLikeCall(this))
                {
                    OperatorInfo opInfo = Common.GetOperator(this);

                    if(opInfo != null)
			        {
				        return opInfo.MinInputPinCount;
			        }
			        else if(Common.IsConversionOperator(this) || Common.IsOverloadedConversionOperator(this))
			        {
				        return 1;
			        }
			        else
			        {
				        // An unknown operator still requires two inputs, while MaxInputPinCount
				        // reports 0 for the same case, so such a box can never satisfy both
				        // bounds.
				        return 2;
			        }
                }
                else
                {
                    // BoxType is scanned rather than compared with the empty string, so a BoxType
                    // of only whitespace or comments also yields 0 when its first token is End.
                    var scanner = APEnvironment.LanguageModelMgr.CreateScanner(this.BoxType, false, false, false, false);
			        IToken dummy;
			        TokenType t = scanner.GetNext(out dummy);

			        if(t == TokenType.End)
			        {
				        return 0;
			        }
			        else
			        {
				        return 2;
			        }
                }
			}
		}

		/// <summary>
		/// Number of inputs to this that may be accepted. For operator-like calls it is taken from the operator
		/// (1 for conversion operators, otherwise 0 if the operator is unknown).
		/// Jumps accept none. Otherwise the result is int.MaxValue, unless BoxType is empty and the inputs are not extensible.
		/// </summary>
		public int MaxInputPinCount 
		{ 
			get 
			{
                if (Common.OperatorLikeCall(this))
                {
                    OperatorInfo opInfo = Common.GetOperator(this);

                    if (opInfo != null)
			        {
				        return opInfo.MaxInputPinCount;
			        }
			        else if(Common.IsConversionOperator(this) || Common.IsOverloadedConversionOperator(this))
			        {
				        return 1;
			        }
			        else
			        {
				        return 0;
			        }
                }
                else if (this.CallType == Operator.Jump)
                {
                    return 0;
                }
                else
                {
                    // Extensible inputs lift the limit before BoxType is scanned, so even an empty
                    // BoxType then accepts any number of inputs.
                    if (this.ContainsExtensibleInputs)
                        return int.MaxValue;
                    

                    var scanner = APEnvironment.LanguageModelMgr.CreateScanner(this.BoxType, false, false, false, false);
			        IToken dummy;
			        TokenType t = scanner.GetNext(out dummy);

			        if(t == TokenType.End)
			        {
				        return 0;
			        }
			        else
			        {
				        return int.MaxValue;
			        }
                }
			}
		}

		/// <summary>
		/// Minimum number of outputs this must have
		/// </summary>
		public int MinOutputPinCount 
		{ 
			get
			{
                // Parameter and predecessor boxes need an output like operators do, since their
                // value is otherwise lost.
                if (Common.OperatorLikeCall(this) || this.CallType == Operator.Parameter || this.CallType == Operator.Predecessor)
				{
					return 1;
				}
				else
				{
					return 0;
				}
			}	
		}

		/// <summary>
		/// Maximum number of outputs this may have
		/// </summary>
		public int MaxOutputPinCount 
		{ 
			get
			{
				if(Common.OperatorLikeCall(this))
				{
					return 1;
				}
                else if (this.CallType == Operator.Jump)
                {
                    return 0;
                }
                else
				{
					return int.MaxValue;
				}
			}	
		}

		/// <summary>
		/// Whether en/eno is possible. Always true.
		/// </summary>
		public bool EnEnoPossible { get { return true; } }

		/// <summary>
		/// Does this have an en/eno logic.
		/// </summary>
		public bool EnEno
		{
			// The getter always reports true and the setter discards the value, so EN/ENO state is
			// kept in En and Eno instead.
			get
			{
				return true;
			}
			set
			{
			}
		}	

        /// <summary>
        /// Image contained in this.
        /// </summary>
        private System.Drawing.Image _image;

        /// <summary>
        /// Image contained in this boxtree. This is an object that may be set by a Plugin that displays this, the data layer will not use this.
        /// </summary>
        public System.Drawing.Image Image
        {
            get { return _image; }
            set { _image = value; }
        }

        /// <summary>
		/// Indicates if this box tree represents an "ordinary" box.
		/// </summary>
		[DefaultDuplication(DuplicationMethod.No)]
        private bool _bOrdinary;

		/// <summary>
		/// Indicates if this box tree represents an "ordinary" box.
		/// </summary>
		public bool Ordinary
		{
			get { return _bOrdinary; }
			set { _bOrdinary = value; }
		}

        /// <summary>
        /// Null means the EN state was never set; files stored before this field existed load as
        /// null.
        /// </summary>
        [DefaultSerialization("EN")]
        [StorageVersion("3.4.1.20")]
        [StorageDefaultValue(null)]
        [DefaultDuplication(DuplicationMethod.No)]
        private bool? _bEn;

        /// <summary>
        /// EN of this.
        /// </summary>
        public bool? En
        {
            get { return _bEn; }
            set { _bEn = value; }
        }

        [DefaultSerialization("ENO")]
        [StorageVersion("3.4.1.20")]
        [StorageDefaultValue(null)]
        [DefaultDuplication(DuplicationMethod.No)]
        private bool? _bEno;

        /// <summary>
        /// ENO of this.
        /// </summary>
        public bool? Eno
        {
            get { return _bEno; }
            set { _bEno = value; }
        }
		
        /// <summary>
        /// Files stored before this field existed load as false, which keeps the scanned BoxType
        /// rule in MaxInputPinCount.
        /// </summary>
        [DefaultSerialization("ContainsExtensibleInputs")]
        [StorageVersion("3.5.8.0")]
        [StorageDefaultValue((bool)false)]
        [DefaultDuplication(DuplicationMethod.No)]
        bool _bContainsExtensibleInputs = false;
        public bool ContainsExtensibleInputs
        {
            get
            {
                return _bContainsExtensibleInputs;
            }

            set
            {
                _bContainsExtensibleInputs = value;
            }
        }
        #endregion  // IBoxTreeBox


        #region IBoxTreeBox2

        /// <summary>
        /// Stays null until a non-default input flag is set; while null, InputFlags hands out fresh
        /// default flags for each input.
        /// </summary>
        [DefaultSerialization("InputFlags")]
        [StorageVersion("3.4.5.0-3.4.999.999;3.5.2.0")]
        [StorageDefaultValue(null)]
        [DefaultDuplication(DuplicationMethod.Clone)]
        private LList<IFlags3> _inputFlags;
         
        /// <summary>
        /// Flags for the inputs
        /// </summary>
        public IFlags2[] InputFlags
        {
            get
            {
                // The stored list is copied, so changing the returned array does not alter the
                // box.
                if (this._inputFlags != null)
                {
                    return this._inputFlags.ToArray();
                }

                // The default flags are new objects on every call, so changes made to them are
                // lost.
                Flags[] result = new Flags[_inputItems.Count];

                for (int i=0; i < _inputItems.Count; i++)
                    result[i] = new Flags();

                return result;
            }
        }
        #endregion


        #region IBoxTreeBox3
        [DefaultSerialization("STSnippet")]
        [StorageVersion("3.5.6.0")]
        [StorageDefaultValue(null)]
        [DefaultDuplication(DuplicationMethod.Clone)]
        private ISTSnippet _stSnippet;

        /// <summary>
        /// ST-Snippet for this.
        /// </summary>
        public ISTSnippet STSnippet
        {
            get { return _stSnippet; }
            set { _stSnippet = value; }
        }
        #endregion


        #region IBoxTreeBox4
        [DefaultSerialization("ProvidesSTSnippet")]
        [StorageVersion("3.5.8.0")]
        [StorageDefaultValue((bool)false)]
        [DefaultDuplication(DuplicationMethod.No)]
        bool _bProvidesSTSnippet;

        /// <summary>
        /// True if this is an "execute" box.
        /// </summary>
        public bool ProvidesSTSnippet
        {
            get
            {
                // Only the box type decides this; the stored flag and the snippet are used by the
                // IBoxTreeBox8 view instead.
                return string.Equals(_stBoxType, "execute", StringComparison.OrdinalIgnoreCase);
            }
        }

        #endregion


        #region IBoxTreeBox5

        public int? MainOutputIndex
        {
            get
            {
                return Common.GetBoxMainOutputIndex(this);
            }
        }

        #endregion
       
        #region IBoxTreeBox6

        public int? MainInputIndex
        {
            get
            {
                // Returned when no input is marked as open; index 0 is then taken as the main
                // input.
                int result = 0;

                if (this.InputItemList.Length == 0)
                    return null;

                for (int i = 0; i < this.InputItemList.Length; i++)
                {
                    IBoxTreeBox inputBox = null;

                    // An input counts as main when its box, or the box assigned through it, has no
                    // outputs or an unconnected output; demux and parallel inputs are main at
                    // once.
                    if (this.InputItemList[i] is IBoxTreeBox)
                    {
                        inputBox = this.InputItemList[i] as IBoxTreeBox;
                    }
                    else if (this.InputItemList[i] is IBoxTreeAssign && ((IBoxTreeAssign)this.InputItemList[i]).RValue is IBoxTreeBox)
                    {
                        inputBox = ((IBoxTreeAssign)this.InputItemList[i]).RValue as IBoxTreeBox;
                    }
                    else if (this.InputItemList[i] is IBoxTreeDemux)
                    {
                        return i;
                    }
                    else if (this.InputItemList[i] is IBoxTreeParallel)
                    {
                        return i;
                    }

                    if (inputBox != null)
                    {
                        // A box without outputs passes its result straight on, so it feeds this
                        // input.
                        if (inputBox.Outputs.List.Length == 0) 
                            return i;

                        for (int j = 0; j < inputBox.Outputs.List.Length; j++)
                        {
                            if (inputBox.Outputs.List[j] == null)
                                return i;
                        }
                    }
                }

                return result;
            }
        }
        #endregion


        #region IBoxTreeBox7

        /// <summary>
		/// Appends an input item. Also ensures the InputFlags array is appended if necessary
		/// </summary>
		/// <param name="ibt"></param>
		public void AppendInputItem(IBoxTree ibt)
		{
			_inputItems.Add(ibt);
			// The flag list must stay the same length as the inputs so that the indexes of both
			// match.
			if (_inputFlags != null)
			{
				_inputFlags.Add(new Flags());
			}
		}

		/// <summary>
		/// Insert an input item. Also ensures the InputFlags array is appended if necessary
		/// </summary>
		/// <param name="ibt"></param>
		public void InsertInputItem(int i, IBoxTree ibt)
		{
			_inputItems.Insert(i, ibt);
			if (_inputFlags != null)
			{
				_inputFlags.Insert(i, new Flags());
			}
		}

        #endregion


        #region IBoxTreeBox8

        bool IBoxTreeBox8.ProvidesSTSnippet
        {
            get
            {
                // An attached snippet counts as providing one even when the flag was never set.
                if (_bProvidesSTSnippet == false && this._stSnippet != null)
                    return true;

                return _bProvidesSTSnippet;
            }
            set
            {
                _bProvidesSTSnippet = value;
            }
        }
        
        #endregion


        /// <summary>
		/// Remove the input at the specified index. Also ensures the InputFlags array is updated if necessary.
		/// </summary>
		/// <param name="i"></param>
		public void RemoveInputItem(int i)
		{
			// Removing from both lists keeps input indexes aligned with their flags.
			_inputItems.RemoveAt(i);
			if (_inputFlags != null)
			{
				_inputFlags.RemoveAt(i);
			}
		}

		/// <summary>
		/// IsOperand method. A box can't be an Operand, it always returns false.
		/// </summary>
		/// <returns>false</returns>
		public bool IsOperand()
		{
			return false;
		}

		/// <summary>
		/// Interface method for the visiting concept.
		/// </summary>
		public void Visit(IBoxTreeVisitor ibtv)
		{
			ibtv.VisitBox(this);
		}

		/// <summary>
		/// Clear the id of this NWLItem
		/// </summary>
		public void ClearID()
		{
			this.Visit( new NWLItemVisitor( new NWLItemIdClearer() ) );
		}

		/// <summary>
		/// Set the input tree. 
		/// </summary>
		/// <param name="iIndex">Index of the input.</param>
		/// <param name="ibtTree">new input</param>
		public void SetInputTree(int iIndex, IBoxTree ibtTree)
		{
			// The flag list is not touched, because the number of inputs does not change.
			_inputItems[iIndex] = ibtTree;
		}

		/// <summary>
		/// Sets the input flags (Negation2) at iIndex position
		/// </summary>
		/// <param name="nIndex">index of the input</param>
		/// <param name="flags">new flags</param>
		public void SetInputFlag(int nIndex, IFlags2 flags)
		{
			if(_inputFlags == null)
			{
                // The flag list is created only for a modifier or an edge trigger; plain flags
                // such as negation alone do not create it, and nothing is stored in that case.
                if (flags != null && (flags.Modifier != 0 || flags.Ftrig || flags.Rtrig))
                {
                    if (Common.NewSemantics == true)
					{
						_inputFlags = new LList<IFlags3>();

						// Fills with default flags so the list matches the inputs before the index
						// is written.
						while (_inputFlags.Count < _inputItems.Count)
							_inputFlags.Add(new Flags());
					}
				}
			}

            if (this._inputFlags != null)
            {
                Flags newFlags = new Flags();

                // A null argument leaves the existing flags at that index unchanged.
                if (flags != null)
                {
                    // Copy the flags.
                    newFlags.CopyFrom(flags);

                    _inputFlags[nIndex] = newFlags;
                }
            }
		}

		/// <summary>
		/// Replace the input ibt at position nIndex.
		/// </summary>
		/// <param name="nIndex">index of the position that will be replaced by ibt</param>
		/// <param name="ibt">box tree to replace the input at nIndex</param>
		public void ReplaceInput(int nIndex, IBoxTree ibt)
		{
			// Only the upper bound is checked here; a negative index fails inside RemoveAt.
			if(nIndex >= _inputItems.Count)
			{
				throw new ArgumentOutOfRangeException("nIndex");
			}

			// Removing then inserting replaces the item in place; the input flags keep their index
			// because the count does not change.
			_inputItems.RemoveAt(nIndex);
			_inputItems.Insert(nIndex, ibt);
		}

        public string GetLanguageModelSnippet(INWLImplementationObject impl)
        {
            LStringBuilder localBuilder = new LStringBuilder();

            // The provider fills localBuilder while it is constructed, so the object itself is not
            // used afterwards.
            NWLLanguageSnippetProvider nlsp = new NWLLanguageSnippetProvider(localBuilder, this, null, -1, impl, true, true, true, true, false, false);

            return localBuilder.ToString();
        }
    }
    #endregion // BoxTreeBox



    #region  BoxTreeVisitors

    /// <summary>
    /// Starts true and is set false at the first construct instruction list cannot express; once
    /// false, visits stop early.
    /// </summary>
    public class BoxTreeCanConvertIL : IBoxTreeVisitor4
    {
        private bool _bResult;
        public bool Result
        {
            get { return _bResult; }
        }

        private System.Guid _guidObject;

        public BoxTreeCanConvertIL(System.Guid guidObject)
        {
            _bResult = true;
            _guidObject = guidObject;
        }

        /// <summary>
        /// Checks the box's own inputs: a negated input beyond the first is allowed only on plus,
        /// minus or vector operators, and each such input is checked recursively. Non-operator
        /// boxes always pass.
        /// </summary>
        private bool CanInlineNegate(IBoxTree ibt)
        {
            if (ibt is IBoxTreeOperand)
                return true;

            if (ibt is IBoxTreeAssign)
                return true;

            if (ibt is IBoxTreeBox)
            {
                IBoxTreeBox ibtb = (ibt as IBoxTreeBox);

                IBoxTree[] iboxtreeArray = ibtb.InputItemList;

                IBoxTreeBox6 invert = ibtb as IBoxTreeBox6;

                bool bLikePosOrNeg = true;

                if (Common.OperatorLikeCall(ibtb))
                {
                    switch (Common.GetOperator(ibtb.BoxType))
                    {
                        case Operator.Plus:
                        case Operator.Minus:
                        case Operator.Vector:
                            bLikePosOrNeg = true;
                            break;

                        default:
                            bLikePosOrNeg = false;
                            break;
                    }

                    // The first input is skipped because it is the loaded value; only the inputs
                    // beyond it are negated in place.
                    for (int i = 1; i < iboxtreeArray.Length; i++)
                    {
                        if (iboxtreeArray[i].Flags is IFlags2)
                        {
                            if ((((IFlags2)iboxtreeArray[i].Flags).Negation2 ||
                                (invert != null && invert.InputFlags[i].Negation2))
                                && !bLikePosOrNeg)
                            {
                                return false;
                            }

                            if (!CanInlineNegate(iboxtreeArray[i]))
                            {
                                return false;
                            }
                        }
                    }
                }
            }

            return true;
        }

        public void VisitBox(IBoxTreeBox ibtb)
        {
            if (!this._bResult) return;

            // Edge triggers on the box, its outputs or its inputs cannot be converted.
            if (ibtb.Flags.Rtrig || ibtb.Flags.Ftrig)
            {
                _bResult = false;
                return;
            }

            // No convert of predecessor and parameter boxes with more than one output.
            if (ibtb.CallType == Operator.Predecessor || ibtb.CallType == Operator.Parameter)
            {
                if (ibtb.Outputs.List.Length > 1)
                {
                    _bResult = false;
                    return;
                }
            }

            // check whether the code generator can handle the box.
            // conversion is not possible because of IL generator problems.
            if (ibtb.Instance != null && ibtb.Instance.OperandExpr != null)
            {
                IPreCompileContext pcc;

                // The instance must resolve to an identifier with a known type, otherwise the box
                // is rejected.
                APEnvironment.LanguageModelMgr.FindSignature(_guidObject, out pcc);

                IIdentifierInfo[] fb = pcc.GetIdentifierInfo(_guidObject, ibtb.Instance.OperandExpr);

                if (fb == null || fb.Length == 0 || (fb.Length > 0 && fb[0].Type == null))
                {
                    _bResult = false;
                    return;
                }
            }

            bool bEn  = Common.GetEnByPropertyOrParam(ibtb);
            bool bEno = Common.GetEnoByPropertyOrParam(ibtb);

            // Only EN blocks conversion; ENO is read but does not affect the result.
            if (bEn)
            {
                _bResult = false;
                return;
            }

            IBoxTree[] iboxtreeArray = ibtb.InputItemList;
            IOperand[] outArray = ibtb.Outputs.List;

            for (int i = 0; i < outArray.Length; i++)
            {
                if (outArray[i] != null)
                {
                    if (outArray[i].Flags.Rtrig || outArray[i].Flags.Ftrig)
                    {
                        _bResult = false;
                        return;
                    }
                }
            }

            // check whether all inputs can be inlined negated.
            if (!CanInlineNegate(ibtb))
            {
                _bResult = false;
                return;
            }

            IBoxTreeBox6 invert = ibtb as IBoxTreeBox6;

            for (int i = 0; i < iboxtreeArray.Length; i++)
            {
                // This cast assumes the box also implements IBoxTreeBox6, as BoxTreeBox does.
                if (invert.InputFlags[i].Rtrig || invert.InputFlags[i].Ftrig)
                {
                    _bResult = false;
                    return;
                }
                iboxtreeArray[i].Visit(this);
            }
        }

        public void VisitOperand(IBoxTreeOperand ibto)
        {
            if (_bResult == true)
            {
                if (ibto.Flags.Rtrig || ibto.Flags.Ftrig)
                {
                    _bResult = false;
                }
            }
        }

        public void VisitAssign(IBoxTreeAssign ibta)
        {
            if (!this._bResult) return;

            if (ibta.Flags.Rtrig || ibta.Flags.Ftrig)
            {
                _bResult = false;
                return;
            }

            IOperand[] outArray = ibta.Outputs.List;
            for (int i = 0; i < outArray.Length; i++)
            {
                if (outArray[i] != null)
                {
                    if ((outArray[i].Flags.Rtrig || outArray[i].Flags.Ftrig))
                    {
                        _bResult = false;
                        return;
                    }
                }
            }

            // The right side is visited only when it is set.
            if (ibta.RValue != null)
                ibta.RValue.Visit(this);
        }

        /// <summary>
        /// Demux, mux and parallel branches always block conversion; terminators are accepted.
        /// </summary>
        public void VisitDemux(IBoxTreeDemux ibtdm)
        {
            _bResult = false;
        }

        public void VisitMux(IBoxTreeMux ibtm)
        {
            _bResult = false;
        }

        public void Visit(IBoxTreeTerminator ibtt)
        {
        }

        public void Visit(IBoxTreeParallel ibtp)
        {
            _bResult = false;
        }

    }
    #endregion // BoxTreeVisitors
}
