/*
 * Collects the implicit variables a network needs into a list read through Vars, as entries of
 * action name, item id and index. One public constructor walks a graphical box tree as a visitor,
 * and the other scans the network's IL lines. Both first run the private constructor, which
 * records the owner's action name and transition flag, and both clear the list before filling it.
 * During the tree walk, _bTopLevelElement is true only for the root item, and _ibtaTopLevel passes
 * a top-level assignment to the box directly beneath it. Many rules depend on the active compiler
 * version.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.ActionObject;
using PELTELOR.ElreVia.Core.ApplicationObject;
using PELTELOR.ElreVia.Core.Compiler;
using PELTELOR.ElreVia.Core.Engine;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.MethodObject;
using PELTELOR.ElreVia.PropertyObject;
using PELTELOR.ElreVia.STObject;
using PELTELOR.ElreVia.TransitionObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VarDeclObject;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.NWLObject
{
	public class NWLImplicitVariablesGenerator: IBoxTreeVisitor4
	{
		#region [Private Members]
		/// <summary>
		/// Holds one entry for each open bracket in the IL scan, so that the load, infix and write
		/// flags in effect before the bracket can be restored when it closes.
		/// </summary>
		private LStack<ILStackEntry> _stack = new LStack<ILStackEntry>();
		private ImplicitVariablesList _implVars = new ImplicitVariablesList();
		private INWLImplementationObject _implObj = null;
        private string _stActionName = null;
		private bool _bTransition = false;
		/// <summary>
		/// VisitAssign sets this only when the assignment is the top-level element, and it is reset
		/// before nested items are visited, so a box sees it non-null only as the direct right-hand
		/// side of that assignment.
		/// </summary>
		private IBoxTreeAssign _ibtaTopLevel = null;
		/// <summary>
		/// True while the root of the tree is being visited; every visitor that descends clears it,
		/// so nested items see false.
		/// </summary>
		private bool _bTopLevelElement;
		#endregion

        #region [IBoxTreeVisitor4 Interface]
        /// <summary>
        /// Operands, muxes and terminators add no entries and visit nothing below them.
        /// </summary>
        public void VisitOperand(IBoxTreeOperand ibto)
		{
		}

		public void VisitBox(IBoxTreeBox ibtb)
		{
			IBoxTree[] inputs = ibtb.InputItemList;
			IOperand[] outputs = ibtb.Outputs.List;
			
			// Both values are captured before the fields are cleared for the children, so the
			// rules below judge this box by its own position.
			bool bTopLevelElement = _bTopLevelElement;
			IBoxTreeAssign ibtaTopLevel = _ibtaTopLevel;

			_ibtaTopLevel = null;
			bool bOperatorLikeCall = Common.OperatorLikeCall(ibtb);
			bool bIsFwdCompilerVersion = ((ibtb.CallType == Operator.None) && (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3,4,1,0)));
			
			bool bEnByPropertyOrParam = Common.GetEnByPropertyOrParam(ibtb);
			bool bEnoByPropertyOrParam = Common.GetEnoByPropertyOrParam(ibtb);
			// True only when both the EN check and the ENO check return true.
			bool bBoxWithoutEnAndEno = bEnByPropertyOrParam && bEnoByPropertyOrParam;

			int startIndex = 0;
			// When CompilerVersionInVersionsRangeB holds, a box directly assigned at top level
			// that has EN but no ENO and is not a comparison operator gets an entry on the box id.
			if ( Common.CompilerVersionInVersionsRangeB() && (ibtaTopLevel != null) && bEnByPropertyOrParam && !bEnoByPropertyOrParam && (!Common.IsComparisonOperator(ibtb)) )
			{
				_implVars.Add(_stActionName, ibtb.Id, 0);
			}

			// With EN, input 0 is visited here on its own, and the later input loops start at
			// index 1 so that it is not visited twice.
			if (bEnByPropertyOrParam)
			{
				startIndex = 1;
				_bTopLevelElement = false;
				inputs[0].Visit(this);
			}

			// implicit variables
			int? nargument = Common.GetBoxMainOutputIndex(ibtb);

			if (bBoxWithoutEnAndEno)
			{
				// Each unconnected (null) output from index 1 on adds a box-id entry; a box with
				// three outputs where outputs 1 and 2 are null adds the same entry twice.
				for (int i=1; i < outputs.Length; i++)
				{
					if (outputs[i] == null)
					{
						_bTopLevelElement = false;
						_implVars.Add(_stActionName, ibtb.Id, 0);
					}
				}
			}

			if (bTopLevelElement && APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3,4,1,0))
			{
				if (bEnoByPropertyOrParam)
				{
					_implVars.Add(_stActionName, ibtb.Id, 0);
				}
				else if (((APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3,5,5,0))
					|| ((APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3,4,5,110))
					&& (!APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3,5,0,0)))) && bEnByPropertyOrParam && !bEnoByPropertyOrParam)
				{
					_implVars.Add(_stActionName, ibtb.Id, 0);
				}
			}

			if ((bOperatorLikeCall && (Common.GetOperator(ibtb) != null)) || bIsFwdCompilerVersion)
			{
				bool bEmptyOperand = Common.IsEmptyOperand(outputs, APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3,5,10,0));
				if ((bTopLevelElement) && (bEmptyOperand))
				{
					_bTopLevelElement = false;
					if (!APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3,4,1,0) || (ibtb.CallType != Operator.Jump))
					{
						_implVars.Add(_stActionName, ibtb.Id, 0);
					}
				}

				if (bBoxWithoutEnAndEno && (ibtb.Outputs.List.Length > 1))
				{
					IOperand op = ibtb.Outputs.List[1];
					if (op != null)
					{
						// Output 1 gets its own entry under the operand id when its text is blank
						// or starts with a question mark.
						if (op.OperandExpr.Trim().StartsWith("?") || op.OperandExpr.Trim() == "")
						{
							_implVars.Add(_stActionName, op.Id, 0);
						}
					}
				}
                
				for (int i = startIndex; i < inputs.Length; i++)
				{
					inputs[i].Visit(this);
				}
			}
			else
			{
				// Children of a call box are never top level.
				_bTopLevelElement = false;
				if (bBoxWithoutEnAndEno && (ibtb.Outputs.List.Length > 1))
				{
					// For call and function boxes, an output 1 whose text starts with a question
					// mark adds an entry under that output's id.
					if (((ibtb.CallType == Operator.Call) || (ibtb.CallType == Operator.Function)) && (ibtb.Outputs.List[1] != null) && (ibtb.Outputs.List[1].OperandExpr.Trim().StartsWith("?")))
					{
						_implVars.Add(_stActionName, ibtb.Outputs.List[1].Id, 0);
					}
				}

				// A main output index above 0 is stored as the entry index; for example, main
				// output 2 on a call box adds (action, box id, 2).
				if ((nargument != null) && (nargument.Value > 0) && APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3,4,1,0))
				{
					if (((ibtb.CallType == Operator.Call) || (ibtb.CallType == Operator.Function)))
					{
						_implVars.Add(_stActionName, ibtb.Id, nargument.Value);
					}
				}

					for (int i = startIndex; i < inputs.Length; i++)
					{
						if (inputs[i] != null)
						{
							var ibto = inputs[i] as IBoxTreeOperand;
							// Operand inputs with empty text are skipped, while other operands and
							// all non-operand subtrees are visited.
							if ((ibto == null) || (ibto.Operand.OperandExpr.Trim().Length > 0))
							{
								inputs[i].Visit(this);
							}
						}
					}
			}
		} // VisitBox

		public void VisitAssign(IBoxTreeAssign ibta)
		{
			// The top-level state is read before it is cleared, so the assignment and its
			// right-hand side are judged separately.
			bool bTopLevelElement = this._bTopLevelElement;
			
			if (_bTopLevelElement)
			{
				_bTopLevelElement = false;
			}
			
			IOperand[] outputs = ibta.Outputs.List;
			if (outputs != null)
			{
				if(APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3,4,2,0))
				{
					if(outputs.Length>1 || !bTopLevelElement)
					{
						_implVars.Add(_stActionName, ibta.Id, 0);
					}

					for (int i = 0; i < outputs.Length; i++)
					{
						IOperand outputOp = outputs[i];
						// Return and jump outputs never get entries; other outputs with blank text
						// or text starting with a question mark add an entry on the output id,
						// with the output's position as the index.
						if(!(outputOp.Flags.Return || outputOp.Flags.Jump))
						{
							if (outputOp.OperandExpr.Trim().StartsWith("?") || (outputOp.OperandExpr.Trim() == ""))
							{
								_implVars.Add(_stActionName, outputOp.Id, i);
							}
						}
					}
				}
				else
				{
					foreach (IOperand outputOp in outputs)
					{
						if(!(outputOp.Flags.Return || outputOp.Flags.Jump))
						{
							if (outputOp.OperandExpr.Trim().StartsWith("?") || (outputOp.OperandExpr.Trim() == ""))
							{
								_implVars.Add(_stActionName, ibta.Id, 0);
							}
						}
					}
				}
			} // if (outputs != null)

			// Only a top-level assignment passes itself to its right-hand side, which VisitBox
			// reads as ibtaTopLevel.
			if (bTopLevelElement)
				_ibtaTopLevel = ibta;
			else
				_ibtaTopLevel = null;
			ibta.RValue.Visit(this);
		} // VisitAssign


		public void VisitDemux(IBoxTreeDemux ibtdm)
		{
			// Nothing below a demux counts as top level or as the direct side of a top-level
			// assignment.
			_bTopLevelElement = false;
			_ibtaTopLevel = null;
            if (ibtdm.Input != null)
				ibtdm.Input.Visit(this);
		}

	    public void VisitMux(IBoxTreeMux ibtm)
	    { }

        public void Visit(IBoxTreeTerminator ibtt)
        { }

		public void Visit(IBoxTreeParallel ibtp)
		{
			bool bTopLevelElement = _bTopLevelElement;
			_ibtaTopLevel = null;
			_bTopLevelElement = false;
            if (ibtp.Input != null)
				ibtp.Input.Visit(this);
			
			if (bTopLevelElement)
			{
				_implVars.Add(_stActionName, ibtp.Id, 0);
			}

			if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3,5,5,0)) {
				foreach (IBoxTree tree in ibtp.Trees) {
					tree.Visit(this);
				}
			}
		}
        #endregion
		
        #region [Public/Internals]
		/// <summary>
		/// Scans the IL lines while tracking whether a value has been loaded, whether a write has
		/// consumed it, and whether a call is pending. A loaded value that is still unwritten at
		/// JMP, RET or CAL adds an entry on that statement, and one still unwritten after the last
		/// line adds an entry on the network id.
		/// </summary>
		public NWLImplicitVariablesGenerator(INetworkWithIL inwil, INWLImplementationObject implObj)
			: this(implObj)
		{
			// Replaces the action name set by the private constructor: only an action owner
			// supplies its meta-object name, and every other case leaves it null.
			if (_implObj != null
				&& _implObj.OwnerObject != null
				&& typeof(IActionObject).IsAssignableFrom(_implObj.OwnerObject.GetType()))
			{
				_stActionName = _implObj.OwnerObject.MetaObject.Name;
			}
			else
			{
				_stActionName = null;
			}

			_implVars.RemoveAll();

			// For a transition owner the constructor returns with the list already cleared, so
			// Vars stays empty.
			if (_implObj != null
				&& _implObj.OwnerObject != null
				&& typeof(ITransitionObject).IsAssignableFrom(_implObj.OwnerObject.GetType()))
			{
				// IL transitions do not use implicit variables like in NWL..
				return;
			}

			bool bCallOpFound = false;
			bool bLoadOpFound = false;
			bool bWriteOpFound = false;
			bool bInFixOpFound = false;

			// One scanner is created before the loop and reinitialized for each operator that
			// needs to be tokenized.
			IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner("", false, false, false, false);
			IToken token = null;
			for (int i = 0; i < inwil.ILLineCount; i++)
			{
				IILStatement statement = inwil.GetILLine(i);
				string stOperator = String.Empty;
				string stOperand = String.Empty;

				if (statement.Operator != null)
				{
					// HINT: remove the "spaces" at the end of text operator - sample <Operator> ":=" <Operand> 
					stOperator = statement.Operator.ToUpperInvariant().Trim();
				}

				if (statement.Operand != null)
				{
					if (statement.Operand.OperandExpr != null)
					{
						// HINT: remove the white spaces begin and at the end
						stOperand = statement.Operand.OperandExpr.Trim();
					}
				}

				// The TrimEnd call with an empty char array trims whitespace. A missing Operand
				// counts as empty.
				bool bIsEmptyLine = (stOperator == "" && 
					(statement.Operand == null || statement.Operand.OperandExpr == null || (statement.Operand.OperandExpr.TrimEnd(new char[] { }) == "")) &&
					(statement.PreFix == null || (statement.PreFix.TrimEnd(new char[] { }) == "")));

				// Empty lines leave all flags unchanged.
				if (!bIsEmptyLine)
				{
					switch (stOperator)
					{
						// LD or LDN starts a new value and discards any earlier write.
						case "LD":
						case "LDN":
							bLoadOpFound = true;
							bWriteOpFound = false;
							break;

						case "ST":
						case "STN":
						case "R":
						case "S":
							bWriteOpFound = true;
							break;

						// For example, LD a followed by JMP adds an entry on the JMP statement,
						// but LD a, ST b, JMP adds none; both flags are reset afterwards.
						case "JMP":
						case "RET":
							if (bLoadOpFound && !bWriteOpFound)
							{
								_implVars.Add(_stActionName, statement.Id, 0);
							}
							bWriteOpFound = false;
							bLoadOpFound = false;
							break;

						// Conditional jumps and returns reset both flags without adding an entry.
						case "JMPC":
						case "RETC":
						case "JMPCN":
						case "RETCN":
							bWriteOpFound = false;
							bLoadOpFound = false;
							break;

						// CAL adds an entry for an unwritten load, as JMP does, and marks a call
						// as pending until a line ends with a closing bracket.
						case "CAL":
							if (bLoadOpFound && !bWriteOpFound)
							{
								_implVars.Add(_stActionName, statement.Id, 0);
							}
							bCallOpFound = true;
							bWriteOpFound = false;
							bLoadOpFound = false;

							break;

						case "CALC":
						case "CALCN":
							bCallOpFound = true;
							bWriteOpFound = false;
							bLoadOpFound = false;
							break;


						default:
							// Output assignments on box lines leave the flags unchanged.
							if (statement.PreFix == ":=" || statement.PreFix == "=>")
							{
								// box with output assignment
								// nothing to do here
							}
							else if (statement.PreFix == ")")
							{
								// close a bracket
								if (_stack.Count > 0)
								{
									// Restores the flags saved when the matching bracket opened; a
									// closing bracket with an empty stack changes nothing.
									ILStackEntry entry = _stack.Pop();
									bLoadOpFound = !String.IsNullOrEmpty(entry.CurrentLine);
									bInFixOpFound = !String.IsNullOrEmpty(entry.LastInFixOperator);
									bWriteOpFound = !String.IsNullOrEmpty(entry.LastAssign);
								}
							}
							else if (stOperator == "")
							{
								// new line without an operator -> call of a function in ST
								if (statement.PreFix == "(")
								{
									// add a stack entry
									// HINT: check the semantic of the bracket in il-statements like (CAL Function((()* keep this in mind
									if (!bInFixOpFound)
										bLoadOpFound = true;

									// The entry stores a non-empty marker for each flag that is
									// set, which the pop on a closing bracket turns back into a
									// boolean.
									ILStackEntry entry = new ILStackEntry(
										bLoadOpFound ? "statement" : String.Empty,	// line operator has instruction
										bInFixOpFound ? "lastinfix" : String.Empty,	// last inline operator is access or matching
										"-1",										// no matching box in IL
										bWriteOpFound ? "assigned" : String.Empty	// line operator is box as return operator
										, false
										);
									_stack.Push(entry);

									bInFixOpFound = false;
									bLoadOpFound = true;
									bWriteOpFound = false;
								}
								// Whether or not a bracket opened, a line without an operator
								// counts as a load.
								bLoadOpFound = true;
							}
							else if (stOperator.Length > 0)
							{
								ILStackEntry entry;
								// line contains an operator
								if (statement.PreFix == "(")
								{
									// add a stack entry
									// HINT: check the semantic of the bracket in il-statements like (CAL Function((()* keep this in mind
									if (!bInFixOpFound)
										bLoadOpFound = true;

									entry = new ILStackEntry(
										bLoadOpFound ? "statement" : String.Empty,						// line operator has instruction
										stOperator,														// saved operator
										"-1",															// no box
										bWriteOpFound ? "assigned" : String.Empty						// line operator is box as return operator
										, false
										);
									_stack.Push(entry);

									bInFixOpFound = false;
									// Inside a new bracket, an opening line that has an operand
									// counts as a load, and one without an operand does not.
									bLoadOpFound = !String.IsNullOrEmpty(stOperand);
									bWriteOpFound = false;
								}
								else
								{
									// add variable to the variable list
									bLoadOpFound = true;
									scanner.Initialize(stOperator);
									// Es ist nur eine Zuweisung, wenn erstes Token eine Variable ist; z.B. x.Identifier, x$Identifier, x, :=....
									if (scanner.GetNext(out token) == TokenType.Identifier)
									{
										bWriteOpFound = bLoadOpFound;
									}
								}
							}
							break;
					} // switch

					// A closing bracket after a call clears all pending state, so the result of a
					// call is never counted as an unwritten load.
					if (statement.PostFix == ")")
					{
						if (bCallOpFound)
						{
							// line was a function call -> reset
							bCallOpFound = false;
							// set the variables to the last item in the tokenlist
							bWriteOpFound = false;
							bLoadOpFound = false;
						}
					}
				}
			}

			// A value loaded by the lines and never written registers the network itself, with
			// index 0.
			if (bLoadOpFound && !bWriteOpFound)
			{
				_implVars.Add(_stActionName, inwil.Id, 0);
			}
		} // NWLImplicitVariablesGenerator()


		public NWLImplicitVariablesGenerator(IBoxTree ibt, INWLImplementationObject implObj)
			: this(implObj)
		{
			// The walk starts with the root marked as the top-level element.
			_bTopLevelElement = true;
			_ibtaTopLevel = null;
			
			_implVars.RemoveAll();
			
			if ((APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3,4,2,0)) || _implObj == null || _implObj.OwnerObject == null || (!_bTransition))
			{
				ibt.Visit(this);
			}

		} // NWLImplicitVariablesGenerator(IBoxTree ibt...)

		#endregion

		#region [Privates]

		/// <summary>
		/// Shared by both public constructors: GetObjectType fills the action name and transition
		/// flag from the owner through out parameters, and its other outputs are discarded. Without
		/// an owner, both keep their defaults.
		/// </summary>
		NWLImplicitVariablesGenerator(INWLImplementationObject implObj)
		{
			_implObj = implObj;

			if (implObj != null && implObj.OwnerObject != null)
			{
				bool bIgnored1, bIgnored2, bIgnored3;
				AdIdentifyObject.GetObjectType(implObj.OwnerObject, out _stActionName, out _bTransition, out bIgnored1, out bIgnored2, out bIgnored3);
			}
		}
		#endregion
		
		#region [Properties]
		public ImplicitVariablesList Vars
		{
			get	
			{
				return _implVars;
			}
		}
		#endregion
	} // NWLImplicitVariablesGenerator
}
