using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.NWLObject.PLCopenXML
{
	/// <summary>
	/// Setting type information for a related precompile context ( pou-decls or precompiled global-list-identifiers ).
	/// </summary>
    internal class BoxTreeSymbolInfoSetter : IBoxTreeVisitor4
    {
        ISignature _isign;
        string _stGuessType;
        IPreCompileContext _precom;
        int _nProjectHandle;
        INWLTypeProvider _typeProvider;

        public BoxTreeSymbolInfoSetter(int nProjectHandle, Guid objGuid, TypeProvider typeProvider)
        {
            _nProjectHandle = nProjectHandle;
            _isign = APEnvironment.LanguageModelMgr.FindSignature(objGuid, out _precom);
            _typeProvider = typeProvider as INWLTypeProvider;
        }

		/// <summary>
		/// Sets the info for one operand.
		/// </summary>
		/// <param name="iop">The operand to set the info for.</param>
        public void SetOperandInfo(IOperand iop)
        {
            if (iop == null)
                return;
            IOperand5 iop5 = iop as IOperand5;

            // Remember additional information
            string stSymbolComment = iop5 != null ? iop5.TheSymbolComment : iop.SymbolComment;
            string stAddress = iop5 != null ? iop5.TheAddress : iop.Address;

            // Avoid some side-effects which we do not need here...
            // e.g. TRUE is detected as an IConstExpr. In the instance identifier is then just an IOperand
            if (iop.OperandExpr != null)
                iop.OperandExpr = iop.OperandExpr.Trim();
            if (iop5 != null)
            {
                iop5.TheSymbolComment = "";
                iop5.TheAddress = "";
            }
            else
            {
                // We are retrieving the comments directly from the project.
                iop.SymbolComment = "";
                iop.Address = "";
            }

            // Base type
            if (iop.OperandExpr == "SAFEBOOL#TRUE" || iop.OperandExpr == "SAFEBOOL#FALSE")
            {
                iop.Type = "SAFEBOOL";
                return;
            }

            // Guess type: pretty unclear for generic function blocks...
            if (iop.OperandExpr == "???" && _stGuessType != null)
            {
                iop.Type = _stGuessType;
                return;
            }

            // Still no info?
            if (_typeProvider == null)
                return;

            IIdentifierInfo[] info = _typeProvider.GetOperandDeclarationInfo(iop);

            // Found info for right name, take it
            if (info != null && info.Length >= 1 && info[0] != null && info[0].Type != null)
            {
                string stType = info[0].Type.ToString();
                stSymbolComment = info[0].Comment;
                stAddress = info[0].Variable == null || info[0].Variable.Address == null ? "" : info[0].Variable.Address.ToString();
                iop.Type = stType;
                if (iop5 != null)
                {
                    iop5.TheSymbolComment = stSymbolComment;
                    iop5.TheAddress = stAddress;
                }
                else
                {
                    iop.SymbolComment = stSymbolComment;
                    iop.Address = stAddress;
                }
                return;
            }

            // Special handling of multiple boolean operators ( in LD with neg )
            if (iop is IOperand2 && ((IOperand2)iop).Boolean)
            {
                _stGuessType = "BOOL";
            }

            // Have no info and no guess type, take the guess type if exists
            if (_stGuessType != null && (info == null || info.Length == 0 || info[0] == null || info[0].Type == null))
            {
                iop.Type = _stGuessType;
            }
        }

        /// <summary>
        /// Sets type information for an operand tree
        /// </summary>
        /// <param name="ibto">The box tree with operand children to set the info for.</param>
        public void VisitOperand(IBoxTreeOperand ibto)
        {
            SetOperandInfo(ibto.Operand);
        }

        /// <summary>
        /// Visitor function for boxes: set info for all operands with already known type, transmit type for unknown operands and recursively visit children
        /// </summary>
        /// <param name="ibtb">The ibtb.</param>
        public void VisitBox(IBoxTreeBox ibtb)
        {
            // Guess which types it may have: go to left
            IBoxTree[] childs = ibtb.InputItemList;

            IOperand[] outputs = ibtb.Outputs.List;

            // need output types
            ISignature2 signature = null;
            if (_precom != null)
            {
                signature = this.GetBoxSignature(ibtb.BoxType);   
            }

			// Set type information for our outputs, the locals in the box tree
            if (signature != null)
            {
                string[] stOutputs = ibtb.OutputParams.Types;

                // Output i gets guess type i from the box's output parameters. Outputs beyond the
                // known parameter types get no guess.
                for (int i = 0; i < outputs.Length; i++)
                {
                    if (stOutputs.Length > i)
                    {
                        _stGuessType = stOutputs[i];
                    }
                    else
                    {
                        _stGuessType = null;
                    }
                    this.SetOperandInfo(outputs[i]);
                    // The guess is cleared after every use, so it never leaks into a sibling or a
                    // later node.
                    _stGuessType = null;
                }
            }
            else
            {
                for (int i = 0; i < outputs.Length; i++)
                {
                    SetOperandInfo( outputs[i]);
                }
            }

			// Set type information for function call
            if (ibtb.Instance.OperandExpr != null)
            {
                // For an instance call, the instance operand is typed as the box type itself.
                _stGuessType = ibtb.BoxType;
                SetOperandInfo(ibtb.Instance);
            }
            _stGuessType = null;

            // Further information for inputs are by name e.g. name of local, global etc.
            // We could do better here if we bind the functions...
            string[] stInputs = ibtb.InputParams.Types;
            // Inputs are visited in order, each with its matching parameter type as the guess.
            // Input types beyond the array are left unguessed.
            for (int iInput = 0; iInput < childs.Length; iInput++)
            {
                if (stInputs.Length > iInput)
                {
                    _stGuessType = stInputs[iInput];
                }
                childs[iInput].Visit(this);
                _stGuessType = null;
            }
            bool bWired = false;
            if (_typeProvider != null)
            {
                // Wiring is judged only from declarations, in LD mode, with no legacy branches.
                bWired = _typeProvider.Wired(ibtb, NWLDisplayMode.LD, TypeHandlingMode.OnlyDeclaration, true, null);
            }

            string stBoxType = ibtb.BoxType.ToUpperInvariant().Trim();

            // Only a wired AND or OR is marked non-ordinary. Every other box is marked ordinary.
            if (bWired && (stBoxType == "AND" || stBoxType == "OR"))            // OP-BOX is Wired
            {
                ((IBoxTreeBox4)ibtb).Ordinary = false;
            }
            else
            {
                ((IBoxTreeBox4)ibtb).Ordinary = true;
            }
        }

        /// <summary>
        /// Visitor function for assignments: set info for all outputs and transmit type for rvalue which may be a box
        /// </summary>
        /// <param name="ibta">The assignment to be visited.</param>
        public void VisitAssign(IBoxTreeAssign ibta)
        {
            IOperand[] outputs = ibta.Outputs.List;
            if (outputs.Length != 0 && outputs[0] != null)
            {
                // A "???" output that is already BOOL keeps BOOL as the guess. Any other type on a
                // placeholder is cleared so it can be derived again.
                if ((outputs[0].OperandExpr == "???") && (outputs[0].Type == "BOOL"))
                {
                    _stGuessType = "BOOL";
                }
                else
                {
                    if ((outputs[0].OperandExpr == "???") && (!string.IsNullOrEmpty(outputs[0].Type) && (outputs[0].Type != "BOOL")))
                        outputs[0].Type = string.Empty;
                    if ((ibta.RValue is IBoxTreeBox) || (ibta.RValue is IBoxTreeOperand && !string.IsNullOrEmpty(((IBoxTreeOperand)ibta.RValue).Operand.Type)))
                    {
                        IBoxTree rsBoxTree = ibta.RValue;
                        IBoxTreeBox box = rsBoxTree as IBoxTreeBox;

                        if (box != null && _precom != null)
                        {
                            ISignature2 signature = this.GetBoxSignature(box.BoxType);
                            
                            if (signature != null)
                            {
                                int outputI = -1;

                                // The first null slot in the box outputs is taken as the output
                                // that feeds this assignment. Its parameter type becomes the
                                // guess.
                                for (int i = 0; i < box.Outputs.List.Length; i++)
                                {
                                    if (box.Outputs.List[i] == null)
                                    {
                                        outputI = i;
                                        break;
                                    }
                                }

                                if (outputI != -1)
                                {
                                    if (box.OutputParams.Types.Length > outputI)
                                    {
                                        _stGuessType = box.OutputParams.Types[outputI];
                                    }
                                }
                            }
                            else
                            {
                                string[] types;
                                string[] names;

                                // With no signature, the last type reported for the box is used as
                                // the guess.
                                NWLObject.Common.GetBoxTypes(box, Guid.Empty, out names, out types);
                                if (types.Length != 0)
                                {
                                    _stGuessType = types[types.Length - 1];
                                }
                            }
                        }
                        // When the right-hand side is a box or typed operand but no type could be
                        // derived, BOOL is assumed.
                        if (_stGuessType == null)
                        {
                            _stGuessType = "BOOL";
                        }
                    }
                }
            }
            // Set type information for our outputs, the locals in the box tree
            for (int i = 0; i < outputs.Length; i++)
            {
                SetOperandInfo(outputs[i]);
            }

            if (outputs.Length != 0 && outputs[0] != null)
            {
                // The first output's final type is passed down to the right-hand side, since that
                // side may be a box.
                this._stGuessType = outputs[0].Type;
            }

            // Transmit type info since rvalue may be box
            ibta.RValue.Visit(this);
            _stGuessType = null;

            
        }

        /// <summary>
        /// Gets the box signature.
        /// </summary>
        /// <param name="stBoxType">The box type.</param>
        /// <returns></returns>
        private ISignature2 GetBoxSignature(string stBoxType)
        {
            // Built-in operators have no signature to look up. Otherwise the first signature found
            // by name is used.
            if (NWLObject.Common.GetOperator(stBoxType) != Operator.None)
            {
                return null;
            }
            ISignature[] signatures = APEnvironment.LanguageModelMgr.FindSignaturesByName(_nProjectHandle, _isign.ObjectGuid, stBoxType);

            if (signatures != null && signatures.Length != 0)
            {
                return signatures[0] as ISignature2;
            }
            return null;
        }

        /// <summary>
        /// Special handling for demux: we do not need the mux
        /// </summary>
        /// <param name="ibtdm">The demux.</param>
        public void VisitDemux(IBoxTreeDemux ibtdm)
        {
            if (ibtdm.Input != null)
            {
                ibtdm.Input.Visit(this);
            }
        }

		/// <summary>
		/// Nothing to do for a mux.
		/// </summary>
		/// <param name="ibtm">The mux.</param>
        public void VisitMux(IBoxTreeMux ibtm)
        {
        }

		/// <summary>
		/// Nothing to do for an terminators
		/// </summary>
		/// <param name="ibtt">The terminator.</param>
        public void Visit(IBoxTreeTerminator ibtt)
        {
			// Nothing to do
        }

		/// <summary>
		/// Traverses the visitor over all subtrees
		/// </summary>
		/// <param name="ibtp">The parallel.</param>
        public void Visit(IBoxTreeParallel ibtp)
        {
			// Call visit for the parallel visitor
            foreach(IBoxTree ibt in ibtp.Trees)
            {
                ibt.Visit(this);
            }

			// Call visit on its input
            if (ibtp.Input != null)
            {
                ibtp.Input.Visit(this);
            }
        }
    }

	/// <summary>
	/// Gets the selection-range of children of an box-tree.
	/// </summary>
	internal class BTRangeSelection : IBoxTreeVisitor4
	{
		IBoxTree _ibtRangeParent = null;
		int _iStart;
		int _iEnd;
		CurrentElementSelection _nwlcursel = null;

		/// <summary>
		/// Gets the range parent.
		/// </summary>
		/// <value>
		/// The range parent.
		/// </value>
		public IBoxTree RangeParent
		{
			get
			{
				return _ibtRangeParent;
			}
		}

		/// <summary>
		/// Gets the start index.
		/// </summary>
		/// <value>
		/// The start index.
		/// </value>
		public int StartIndex
		{
			get
			{
				return _iStart;
			}
		}

		/// <summary>
		/// Gets the end index.
		/// </summary>
		/// <value>
		/// The end index.
		/// </value>
		public int EndIndex
		{
			get
			{
				return _iEnd;
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="BTRangeSelection"/> class.
		/// </summary>
		/// <param name="nwlcursel">The current element selection.</param>
		public BTRangeSelection(CurrentElementSelection nwlcursel)
		{
			_nwlcursel = nwlcursel;

			_ibtRangeParent = null;
			// A range is searched only for a selected item inside a network, not for a whole
			// network.
			if ((_nwlcursel.CurrentNetwork != null) && 
					(_nwlcursel.WorkObject is INWLItem) && 
					!(_nwlcursel.WorkObject is INetwork))
			{
				IBoxTree ibt = _nwlcursel.CurrentNetwork.GetTree(_nwlcursel.IndexNetworkItem);
				if(ibt != null)
				{
					ibt.Visit(this);
				}
			}
		}

		bool IsSelected(IBoxTree ibt)
		{
			for(int i = 0; i < _nwlcursel.SelectedItems.Length; i++)
			{
				// Every node tested here is cast to INWLItem, so all tree nodes reached must
				// implement it.
				if(((INWLItem)ibt).Id == _nwlcursel.SelectedItems[i].Id)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Returns true if this node or anything below it is selected. Operands have no children,
		/// so only they themselves are checked.
		/// </summary>
		bool HasSelection(IBoxTree ibt)
		{
			if (ibt == null) { return false; }
			else if(IsSelected(ibt)) { return true; }
			else if(ibt.IsOperand()) { return false; }
			
			IBoxTreeBox ibtb = ibt as IBoxTreeBox;
			if(ibtb != null)
			{
				IBoxTree[] input = ibtb.InputItemList;
				for(int i = 0; i < input.Length; i++)
				{
					if(HasSelection(input[i]))
					{
						return true;
					}
				}
			}
			else if(ibt is IBoxTreeParallel)
			{
				IBoxTreeParallel ibtp = ibt as IBoxTreeParallel;
				if(ibtp.Input != null)
				{
					if(HasSelection(ibtp.Input))
						return true;
				}
				foreach(IBoxTree run in ibtp.Trees)
				{
					if(HasSelection(run))
						return true;
				}
			}
			else
			{
				IBoxTreeAssign ibta = ibt as IBoxTreeAssign;
				if(ibta != null)
				{
					return HasSelection(ibta.RValue);
				}
			}
			return false;
		}

		/// <summary>
		/// Special handling for operands.
		/// </summary>
		/// <param name="ibto">The IBoxTreeOperand.</param>
		public void VisitOperand(IBoxTreeOperand ibto)
		{
			// The result is discarded: an operand on its own never defines a range.
			IsSelected(ibto);
		}

		/// <summary>
		/// Visit a box or operator. Determines the index of the selected
		/// children.
		/// </summary>
		/// <param name="ibtb">The box.</param>
		public void VisitBox(IBoxTreeBox ibtb)
		{
			// If the box itself is selected, the range is decided higher up, so its inputs are not
			// searched.
			if(IsSelected(ibtb)) return;
			IBoxTree[] ibtbtInput = ibtb.InputItemList;

			int iStart = -1;
			int iEnd = -1;

			for(int i = 0; i < ibtbtInput.Length; i++)
			{
				if(HasSelection(ibtbtInput[i]))
				{
					if(iStart == -1)
					{
						iStart = iEnd = i;
					}
					else
					{
						iEnd = i;
					}
				}
			}

			if(iStart != -1)
			{
				// If exactly one input contains the selection and that input is not itself
				// selected, the search descends into it to find a tighter range. For example, a
				// selection only in input 2 leads into input 2. A selection across inputs 1 to 3
				// gives start 1 and end 3 on this box.
				if(iStart == iEnd && IsSelected(ibtbtInput[iStart]) == false)
				{
					ibtbtInput[iStart].Visit(this);
				}
				else
				{
					_iStart = iStart;
					_iEnd = iEnd;
					_ibtRangeParent = ibtb;
				}
			}
		}

		/// <summary>
		/// Sets the range. It must be a parameter-assignment, because otherwise
		/// no removing would be allowed by the main project.
		/// </summary>
		/// <param name="ibta">The assignment.</param>
		public void VisitAssign(IBoxTreeAssign ibta)
		{
			if(IsSelected(ibta)) return;
			if(IsSelected(ibta.RValue))
			{
				_ibtRangeParent = ibta;
				// A selected right-hand side forms a single-element range at index 0 under the
				// assignment.
				_iStart = _iEnd = 0;
			}
			else if(HasSelection(ibta.RValue))
			{
				ibta.RValue.Visit(this);
			}
		}

		/// <summary>
		/// Special handling for demux: we do not want mux
		/// </summary>
		/// <param name="ibtdm">The demux.</param>
		public void VisitDemux(IBoxTreeDemux ibtdm)
		{
			if (ibtdm.Input != null)
			{
				ibtdm.Input.Visit(this);
			}
		}

		/// <summary>
		/// Ignore mux
		/// </summary>
		/// <param name="ibtm">The mux.</param>
		public void VisitMux(IBoxTreeMux ibtm)
		{
		}


		/// <summary>
		/// Nothing to do for an terminators
		/// </summary>
		/// <param name="ibtt">The terminator.</param>
		public void Visit(IBoxTreeTerminator ibtt)
		{
		}

		/// <summary>
		/// Visit the parallel
		/// </summary>
		/// <param name="ibtp">The ibtp.</param>
		public void Visit(IBoxTreeParallel ibtp)
		{
			if(ibtp.Input != null)
			{
				ibtp.Input.Visit(this);
			}
			
			// Branches are searched only if the input side has not already produced a range, and
			// each later branch may overwrite an earlier result.
			if(_ibtRangeParent == null)
			{
				foreach(IBoxTree run in ibtp.Trees)
				{
					run.Visit(this);
				}
			}
		}
	}
}
