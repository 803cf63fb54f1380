namespace PELTELOR.ElreVia.NWLObject
{
	using PELTELOR.ElreVia.ActionObject;
	using PELTELOR.ElreVia.Core.LanguageModel;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.MethodObject;
	using PELTELOR.ElreVia.POUObject;
	using PELTELOR.ElreVia.PropertyObject;
	using PELTELOR.ElreVia.TransitionObject;
	using PELTELOR.ElreVia.Utilities;

	/// <summary>
	/// _stack and _warnings are instance fields that GenerateSnippet never resets, so each provider
	/// is built for one builder, one network and one run.
	/// </summary>
	public class ILLanguageSnippetProvider
	{
		/// <summary>
		/// Output target owned by the caller: generation appends to it, and it is emptied and
		/// overwritten when StopLine is reached.
		/// </summary>
		private LStringBuilder _sbSnippet = null;

		private INetworkWithIL _inwil = null;
		/// <summary>
		/// Created only inside GenerateSnippet when _bImplicitVars is set; every read of its Vars
		/// checks _bImplicitVars first.
		/// </summary>
		private NWLImplicitVariablesGenerator _implVarGen = null;
		private INWLImplementationObject _implObj = null;

		/// <summary>
		/// Set only when the implementation's owner is an IActionObject, null otherwise; passed as
		/// the action name to implicit-variable lookups.
		/// </summary>
		private string _stActionName = null;

		/// <summary>
		/// Evauluation of position pragmas is desired
		/// </summary>
		private bool _bPositionPragmas = false;

		/// <summary>
		/// Evaluation of implicit variables is desired 
		/// </summary>
		private bool _bImplicitVars = false;

		/// <summary>
		/// Stack for bracket statements
		/// </summary>
		private LStack<ILStackEntry> _stack = new LStack<ILStackEntry>();

		/// <summary>
		/// List to collect warnings (Warning for bracket IL commands)
		/// </summary>
		private LList<string> _warnings = new LList<string>();

		/// <summary>
		/// Line to stop processing
		/// </summary>
		private int _iLineNum = -1;

		/// <summary>
		/// Line to stop processing undefined
		/// </summary>
		public int StopLine { get { return _iLineNum; } set { _iLineNum = value; } }

		/// <summary>
		/// Constructor of the Processor
		/// </summary>
		/// <param name="sb">Stringbuilder to store result</param>
		/// <param name="inwil">IL netork with IL commands</param>
		/// <param name="implObj">Implementation Objecst (e.g. used to calcualte implicit variable names)</param>
		/// <param name="bPositionPragmas">Evauluation of position pragmas is desired</param>
		/// <param name="bImplicitVars">Evaluation of implicit variables is desired</param>
		public ILLanguageSnippetProvider(LStringBuilder sb, INetworkWithIL inwil, INWLImplementationObject implObj, bool bPositionPragmas, bool bImplicitVars)
		{
			_sbSnippet = sb;
			_inwil = inwil;
			_implObj = implObj;
			// IsAssignableFrom on the runtime type means any owner class implementing
			// IActionObject qualifies.
			if (_implObj != null && _implObj.OwnerObject != null && typeof(IActionObject).IsAssignableFrom(_implObj.OwnerObject.GetType()))
			{
				_stActionName = _implObj.OwnerObject.MetaObject.Name;
			}
			else
			{
				_stActionName = null;
			}

			_bPositionPragmas = bPositionPragmas;
			_bImplicitVars = bImplicitVars;
		}


		/// <summary>
		/// Start language snippet generation
		/// </summary>
		public void GenerateSnippet()
		{
			// Current accumulator expression text; null means nothing is loaded, which
			// CheckPreConditionPresent reports as an error.
			string stUna = null;
			// Last store (ST, STN, S, R) not yet written; it is flushed as a statement at JMP,
			// RET, an unconditional CAL or the end of the list.
			string stUnaLastAssign = null;
			// Expression handed back when StopLine is reached.
			string stUnaLastOp = null;
			// Infix symbol of an operator waiting for its right side, or null when the operator is
			// applied as a function call.
			string stNextInFix = null;
			// Call text still open for parameter lines, for example 'fb(' or 'CALC(c, fb('; it is
			// written when the closing bracket arrives.
			string stCall = null;
			// Set when a CAL keeps its argument list open, so the first parameter is appended
			// without a leading comma.
			bool bLastFixFirstPostFix = false;
			// Set by STN and cleared by ST; bDeriveNotLD reads it together with a pending store.
			bool bAkku = false;
			// Marks that stUna is the synthetic TRUE or FALSE left after a conditional jump or
			// return, so the next LD does not flush it as a statement.
			bool bAkkuOrg = false;

			string stLastCallPragma = null;
			
			if (_bImplicitVars)
			{
				_implVarGen = new NWLImplicitVariablesGenerator(_inwil, _implObj);
			}

			// Created with empty input and re-initialized per operator below, only to test an
			// operator's first token.
			IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner("", false, false, false, false);
			IToken token = null;

			for (int i = 0; i < _inwil.ILLineCount; i++)
			{
				IILStatement iiline = _inwil.GetILLine(i);

				string stOperator = string.Empty;
				string stOperand = string.Empty;

				string stOperatorPosition = this.GetPositionPragma(iiline);
				string stOperandPosition = this.GetPositionPragma(iiline.Operand);

				if (iiline.Operator != null)
				{
					// Operators are compared upper-case and trimmed, so 'ld ' is handled as LD.
					stOperator = iiline.Operator.ToUpperInvariant().Trim();
				}

				if ((iiline.Operand != null) && (iiline.Operand.OperandExpr != null))
				{
					stOperand = iiline.Operand.OperandExpr.Trim();
				}

				// Compound operands are bracketed so they keep their grouping when spliced into
				// larger expressions.
				if (Common.BracketsRequired(stOperand))
				{
					stOperand = "(" + stOperand + ")";
				}

				bool bDeriveNotLD = bAkku && (stUnaLastAssign != null) &&
					(
						APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq((ushort)3, (ushort)3, (ushort)1, (ushort)40) &&
						!APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq((ushort)3, (ushort)3, (ushort)2, (ushort)0)
					|| APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq((ushort)3, (ushort)4, (ushort)0, (ushort)0));

				// A line with no operator is still handled unless Common.IsEmptyStatement calls it
				// empty.
				if (!string.IsNullOrEmpty(stOperator) || !Common.IsEmptyStatement(iiline))
				{
					switch (stOperator)
					{
						case "LD":
						case "LDN":
						{
							// check whether the next non-empty statement loads the accumulator again
							bool bLookAhead = false;
							int iLookAhead = 1;
							// Scans forward to the first non-empty statement; bLookAhead becomes
							// true only if that statement is LD or LDN.
							while (i < _inwil.ILLineCount - 1 &&
								(!APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq((ushort)3, (ushort)4, (ushort)2, (ushort)0) || _inwil.ILLineCount > i + iLookAhead))
							{
								// scan forward
								IILStatement iilineLookAhead = _inwil.GetILLine(i + iLookAhead);
								iLookAhead++;

								string stLookAheadOperator = "";
								if (iilineLookAhead.Operator != null)
								{
									stLookAheadOperator = iilineLookAhead.Operator.ToUpperInvariant().Trim();
								}

								if (!string.IsNullOrEmpty(stLookAheadOperator) || !Common.IsEmptyStatement(iilineLookAhead))
								{
									bLookAhead = (stLookAheadOperator == "LD" || stLookAheadOperator == "LDN");
									break;
								}
							}

							if (bLookAhead && APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq((ushort)3, (ushort)3, (ushort)0, (ushort)20))
							{
								// the loaded value is replaced by the next load without effect
								_sbSnippet.Append(stOperandPosition + "{ warning '" + Resources.NWLWarnStatementEmptyNoEffect + "'}\r\n");
							}
							else
							{
								this.CheckCallCorrect(_sbSnippet, stCall, ref stLastCallPragma);

								// An earlier loaded expression with no consumer is written as its
								// own statement, unless it is the synthetic TRUE or FALSE from a
								// conditional jump or return.
								if (!string.IsNullOrEmpty(stUna) && !bAkkuOrg)
								{
									_sbSnippet.Append(stUna);
									_sbSnippet.Append(";\r\n");
								}

								stUnaLastAssign = null;
								stUna = stOperandPosition + stOperand;

								if (stOperator == "LDN")
								{
									stUna = "NOT(" + stUna + ")";
								}

								stUnaLastOp = stUna;
							}
							bAkkuOrg = false;
							break;
						}

						case "ST":
						{
							this.CheckCallCorrect(_sbSnippet, stCall, ref stLastCallPragma);
							stUna = this.CheckPreConditionPresent(_sbSnippet, stUna, iiline);

							if (bDeriveNotLD)
							{
								stUna = "NOT(" + stUna + ")";
							}

							// The store becomes the new accumulator, so LD x, ST a, ST b yields
							// the chained text 'b := a := x'.
							stUnaLastAssign = stUna = stOperandPosition + stOperand + " := " + stUna;

							bAkku = false;
							bAkkuOrg = false;
						}
						break;
						case "STN":
						{
							this.CheckCallCorrect(_sbSnippet, stCall, ref stLastCallPragma);
							stUna = this.CheckPreConditionPresent(_sbSnippet, stUna, iiline);

							string stLast;
							// Example: LD x, STN a, STN b gives 'b := a := NOT(x)' when
							// bDeriveNotLD holds, otherwise 'b := NOT(a := NOT(x))'.
							if (bDeriveNotLD)
							{
								stLast = stOperandPosition + stOperand + " := " + stUna;
								stUna = stLast;
							}
							else
							{
								stLast = stOperandPosition + stOperand + " := NOT(" + stUna + ")";
								stUna = stLast;
							}

							stUnaLastAssign = stLast;

							// Left set so that a following ST or STN can detect the negation that
							// has already been applied.
							bAkku = true;
							bAkkuOrg = false;
							break;
						}

						case "S":
						{
							this.CheckCallCorrect(_sbSnippet, stCall, ref stLastCallPragma);
							stUna = this.CheckPreConditionPresent(_sbSnippet, stUna, iiline);
							// S= and R= are the set and reset assignment forms of the generated
							// text.
							stUnaLastAssign = stUna = stOperandPosition + stOperand + " S= " + stUna;
							bAkkuOrg = false;
							break;
						}

						case "R":
						{
							this.CheckCallCorrect(_sbSnippet, stCall, ref stLastCallPragma);
							stUna = this.CheckPreConditionPresent(_sbSnippet, stUna, iiline);
							stUnaLastAssign = stUna = stOperandPosition + stOperand + " R= " + stUna;
							bAkkuOrg = false;
							break;
						}

						case "JMP":
						case "RET":
						{
							this.CheckCallCorrect(_sbSnippet, stCall, ref stLastCallPragma);

							// The accumulator differs from the pending store when it was changed
							// after the last store. That value would be lost, so it may be saved
							// to this line's implicit variable, and a no-effect warning is
							// written.
							if (stUna != stUnaLastAssign)
							{
								//  implicit vars
								if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq((ushort)3, (ushort)4, (ushort)1, (ushort)0) && _bImplicitVars && _implVarGen.Vars.Contains(_stActionName, iiline.Id, 0))
								{
									_sbSnippet.Append(_implVarGen.Vars.GetName(_stActionName, iiline.Id, 0) + " := " + stUna + ";\r\n");
								}
								_sbSnippet.Append(GetPositionPragma(_inwil) + "{ warning '" + Resources.NWLILWarnNoEffect + "'}\r\n");
							}
							// The pending store is flushed before the control transfer so it still
							// executes.
							if (stUnaLastAssign != null)
							{
								_sbSnippet.Append(stUnaLastAssign);
								_sbSnippet.Append(";\r\n");
							}

							stUnaLastAssign = null;
							stUna = null;
							if (stOperator == "RET")
							{
								_sbSnippet.Append(stOperatorPosition + "RETURN;\r\n");
							}
							else if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq((ushort)3, (ushort)4, (ushort)1, (ushort)0) && string.IsNullOrEmpty(stOperand))
							{
								// jump target missing
								_sbSnippet.Append(stOperandPosition + "{ error '" + Resources.NWLErrJumpTargetNotSpecified + "'}\r\n");
							}
							else
							{
								_sbSnippet.Append(GetPositionPragma(iiline) + "JMP " + stOperandPosition + stOperand + ";\r\n");
							}
							stUnaLastOp = null;

							bAkkuOrg = false;
							break;
						}

						case "JMPC":
						{
							this.CheckCallCorrect(_sbSnippet, stCall, ref stLastCallPragma);
							// With nothing loaded this writes an error and continues with '0' as
							// the condition.
							stUna = this.CheckPreConditionPresent(_sbSnippet, stUna, iiline);

							if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq((ushort)3, (ushort)4, (ushort)1, (ushort)0) && string.IsNullOrEmpty(stOperand))
							{
								// jump target missing
								_sbSnippet.Append(stOperandPosition + "{ error '" + Resources.NWLErrJumpTargetNotSpecified + "'}\r\n");
							}
							else
							{
								// Example: LD c, JMPC lbl gives 'JMP(c) lbl;'.
								_sbSnippet.Append(GetPositionPragma(iiline) + "JMP(" + stUna + ") " + stOperandPosition + stOperand + ";\r\n");
							}

							stUnaLastAssign = null;

							if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq((ushort)3, (ushort)5, (ushort)4, (ushort)0))
							{
								stUnaLastOp = stUna = "FALSE";
								bAkkuOrg = true;
							}
							else
							{
								stUna = null;
								stUnaLastOp = null;
								bAkkuOrg = false;
							}
							break;
						}

						case "JMPCN":
						{
							this.CheckCallCorrect(_sbSnippet, stCall, ref stLastCallPragma);
							stUna = this.CheckPreConditionPresent(_sbSnippet, stUna, iiline);

							if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq((ushort)3, (ushort)4, (ushort)1, (ushort)0) && string.IsNullOrEmpty(stOperand))
							{
								// jump target missing
								_sbSnippet.Append(stOperandPosition + "{ error '" + Resources.NWLErrJumpTargetNotSpecified + "'}\r\n");
							}
							else
							{
								_sbSnippet.Append(GetPositionPragma(iiline) + "JMP(NOT(" + stUna + ")) " + stOperandPosition + stOperand + ";\r\n");
							}

							stUnaLastAssign = null;

							if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq((ushort)3, (ushort)5, (ushort)4, (ushort)0))
							{
								// JMPCN falls through only on TRUE, so TRUE becomes the
								// accumulator.
								stUnaLastOp = stUna = "TRUE";
								bAkkuOrg = true;
							}
							else
							{
								stUna = null;
								stUnaLastOp = null;
								bAkkuOrg = false;
							}
							break;
						}

						case "RETC":
						{
							this.CheckCallCorrect(_sbSnippet, stCall, ref stLastCallPragma);
							stUna = this.CheckPreConditionPresent(_sbSnippet, stUna, iiline);

							// Example: LD c, RETC gives 'RETURN(c);'.
							_sbSnippet.Append(GetPositionPragma(iiline) + "RETURN(" + stUna + ");\r\n");

							stUnaLastAssign = null;

							if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq((ushort)3, (ushort)5, (ushort)4, (ushort)0))
							{
								stUnaLastOp = stUna = "FALSE";
								bAkkuOrg = true;
							}
							else
							{
								stUna = null;
								stUnaLastOp = null;
								bAkkuOrg = false;
							}
							break;
						}

						case "RETCN":
						{
							this.CheckCallCorrect(_sbSnippet, stCall, ref stLastCallPragma);
							stUna = this.CheckPreConditionPresent(_sbSnippet, stUna, iiline);

							_sbSnippet.Append(GetPositionPragma(iiline) + "RETURN(NOT(" + stUna + "));\r\n");

							stUnaLastAssign = null;

							if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq((ushort)3, (ushort)5, (ushort)4, (ushort)0))
							{
								stUnaLastOp = stUna = "TRUE";
								bAkkuOrg = true;
							}
							else
							{
								stUna = null;
								stUnaLastOp = null;
								bAkkuOrg = false;
							}
							break;
						}

						case "CAL":
						case "CALC":
						case "CALCN":
						{
							this.CheckCallCorrect(_sbSnippet, stCall, ref stLastCallPragma);
							// Remembered so CheckCallCorrect can point at this CAL if its argument
							// list is never closed.
							stLastCallPragma = this.GetPositionPragma(iiline);

							if (stOperator == "CALC")
							{
								// With nothing loaded, CALC calls unconditionally by using TRUE as
								// the condition.
								if (stUna == null)
								{
									stUna = "TRUE";
								}

								// Example: LD c, CALC fb with no postfix gives 'CALC(c, fb(' and
								// then 'CALC(c, fb());'.
								stCall = stLastCallPragma + "CALC(" + stUna + ", " + stOperandPosition + stOperand + "(";
							}
							else if (stOperator == "CALCN")
							{
								if (stUna == null)
								{
									stUna = "TRUE";
								}

								stCall = stLastCallPragma + "CALC(NOT(" + stUna + "), " + stOperandPosition + stOperand + "(";
							}
							else
							{
								// An unconditional CAL flushes the accumulator and pending store
								// the same way JMP and RET do.
								if (stUna != stUnaLastAssign)
								{
									//  implicit vars
									if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq((ushort)3, (ushort)4, (ushort)1, (ushort)0) && _bImplicitVars && _implVarGen.Vars.Contains(_stActionName, iiline.Id, 0))
									{
										_sbSnippet.Append(_implVarGen.Vars.GetName(_stActionName, iiline.Id, 0) + " := " + stUna + ";\r\n");
									}

									_sbSnippet.Append("{ warning '" + Resources.NWLILWarnNoEffect + "'}\r\n");
								}
								if (stUnaLastAssign != null)
								{
									_sbSnippet.Append(stUnaLastAssign);
									_sbSnippet.Append(";\r\n");

									stUnaLastAssign = null;
									stUna = null;
								}
								stCall = stOperandPosition + stOperand + "(";
							}

							// A postfix of ')', '()', empty or null means no parameter lines
							// follow, so the call is closed at once; any other postfix leaves
							// stCall open.
							if (iiline.PostFix == ")" || iiline.PostFix == "()" || iiline.PostFix == "" || iiline.PostFix == null)
							{
								if (stOperator == "CALC" || stOperator == "CALCN")
								{
									_sbSnippet.Append(stCall + "));\r\n");
								}
								else
								{
									_sbSnippet.Append(stCall + ");\r\n");
								}
								stCall = null;
								stLastCallPragma = null;
								stUnaLastAssign = null;
								stUna = null;
							}
							else
							{
								bLastFixFirstPostFix = true;
							}
							stUnaLastOp = null;
							bAkkuOrg = false;
							break;
						}

						case "AND_THEN":
						case "OR_ELSE":
						{
							if (!APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq((ushort)3, (ushort)5, (ushort)4, (ushort)0))
							{
								break;
							}
							_sbSnippet.Append(stOperatorPosition + "{ error '" + Resources.NWLShortCircuitingOperatorNotSupported + "'}\r\n");

							bool bNegation = false;
							stNextInFix = this.GetInFixOperator(stOperator, out bNegation);
							stUna = stOperatorPosition + "(" + stUna + " " + stNextInFix + " " + stOperandPosition + stOperand + ")";
							stUnaLastOp = stUna;
							break;
						}

						default:
						{
							// A ':=' or '=>' prefix marks a parameter line. Example: open 'fb('
							// plus 'in:=x' gives 'fb(in:=x', and a further parameter appends
							// ',in2:=y'.
							if (iiline.PreFix == ":=" || iiline.PreFix == "=>")
							{
								if (stCall == null)
								{
									_sbSnippet.Append(this.GetPositionPragma(iiline) + "{ error '" + Resources.NWLILErrParamsOnlyInCall + "'}\r\n");
								}
								else
								{
									if (bLastFixFirstPostFix == false)
									{
										stCall = stCall + "," + stOperatorPosition + stOperator + iiline.PreFix + stOperandPosition + stOperand;
									}
									else
									{
										stCall = stCall + stOperatorPosition + stOperator + iiline.PreFix + stOperandPosition + stOperand;

										bLastFixFirstPostFix = false;
									}
								}
								stUnaLastOp = null;
								bAkkuOrg = false;
							}
							else if (iiline.PreFix == ")")
							{
								// A ')' line merges the inner expression into the saved outer one;
								// with an empty stack it changes nothing but bAkkuOrg.
								if (_stack.Count > 0)
								{
									string stLast = stUna;

									ILStackEntry item = _stack.Pop();
									stUna = item.CurrentLine;
									stNextInFix = item.LastInFixOperator;
									stOperatorPosition = item.LastOperatorPosition;
									stUnaLastAssign = item.LastAssign;
									
									// The saved negation comes from ANDN(, ORN( or XORN(, so the
									// whole bracket content is wrapped in NOT.
									string stTmp = item.Negation ? "NOT(" + stLast + ")" : stLast;

									if (stNextInFix != null)
									{
										// reoorganize brackets if the next sheduled assign is NOT a bracket closing
										stUna = "(" + stUna + ") " + stNextInFix + " (" + stTmp + ")";

										if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq((ushort)3, (ushort)5, (ushort)6, (ushort)0))
										{
											// add brackets around complex expressions for proper IL fix
											if (Common.BracketsRequired(stUna))
											{
												stUna = "(" + stUna + ")";
											}
										}

										stUna = stOperatorPosition + stUna;
									}
									else
									{
										// Without an infix operator the saved text has a function
										// form such as 'F(a)'; its last ')' is cut and the inner
										// value appended, giving 'F(a, b)'.
										stUna = stUna.Substring(0, stUna.Length - 1) + ", " + stTmp + ")";
									}
								}
								bAkkuOrg = false;
							}
							else if (stOperator == "")
							{
								if (iiline.PreFix == "(")
								{
									if (stNextInFix == null)
									{
										// Without a pending infix operator, the expression is
										// bracketed before it is saved.
										stUna = stOperator + "(" + stUna + ")";
									}

									// save 
									ILStackEntry entry = new ILStackEntry(stUna, stNextInFix, stOperatorPosition, stUnaLastAssign, false);
									_stack.Push(entry);

									// prepare next run
									stNextInFix = null;
									stUna = stOperand;
									stUnaLastAssign = null;
								}
								else
								{
									// An operator-less operand continues the pending expression:
									// with nothing loaded it becomes the expression, a function
									// form gets it as an extra argument, and an infix form appends
									// 'op operand'.
									stUna = (stUna == null) ? stOperand :
										(stNextInFix == null) ? (stUna.Substring(0, stUna.Length - 1) + ", " + stOperand + ")") : (stUna + " " + stNextInFix + " " + stOperand);
								}

								// stUnaLastOp is updated here only when a StopLine is set.
								if (_iLineNum > -1)
								{
									stUnaLastOp = stUna;
								}
								bAkkuOrg = false;
							}
							else if (stOperator.Length > 0)
							{
								if (iiline.PreFix == "(")
								{
									// handle append brackets later on (they may be missing and appended then) 
									bool lastAssignNegation = false;
									stNextInFix = this.GetInFixOperator(stOperator, out lastAssignNegation);
									if (stNextInFix == null)
									{
										stUna = stOperator + "(" + stUna + ")";
									}

									// save 
									ILStackEntry entry = new ILStackEntry(stUna, stNextInFix, stOperatorPosition, stUnaLastAssign, lastAssignNegation);
									_stack.Push(entry);

									// prepare next run
									stNextInFix = null;
									// An empty operand after '(' leaves the accumulator null, so
									// the next LD inside the bracket starts cleanly.
									stUna = (string.IsNullOrEmpty(stOperand)) ? string.Empty : (stOperandPosition + stOperand);
									stUnaLastAssign = null;

									if (string.IsNullOrEmpty(stUna))
									{
										stUna = null;
									}
								}
								else
								{
									// Example: NOT with no operand applied to 'a' gives 'NOT(a)'.
									if (string.IsNullOrEmpty(stOperand))
									{
										// no operand -> operator is applied to the accumulator only
										stUna = stOperatorPosition + stOperator + "(" + stUna + ")";
									}
									else
									{
										// handle append brackets later on (they may be missing and appended then) 
										bool bNegationActive = false;
										stNextInFix = this.GetInFixOperator(stOperator, out bNegationActive);
										if (stNextInFix != null)
										{
											if (stUnaLastAssign != null)
											{
												// dummy assign exists -> use next operand for assign
												if (bNegationActive == false)
												{
													// A pending store exists, so the chained assignment
													// is bracketed first: LD a, ST b, AND c gives '(b :=
													// a) AND c'.
													stUna = "(" + stUna + ") " + stNextInFix + " " + stOperandPosition + stOperand;
												}
												else
												{
													stUna = "(" + stUna + ") " + stNextInFix + " NOT(" + stOperandPosition + stOperand + ")";
												}
											}
											else
											{
												// rbracket -> dummy assign
												if (bNegationActive == false)
												{
													// Example: LD a, ANDN c gives '(a AND NOT(c))'.
													stUna = stOperatorPosition + "(" + stUna + " " + stNextInFix + " " + stOperandPosition + stOperand + ")";
												}
												else
												{
													stUna = stOperatorPosition + "(" + stUna + " " + stNextInFix + " NOT(" + stOperandPosition + stOperand + "))";
												}
											}
										}
										else
										{
											// Operators without an infix symbol become function
											// calls, for example LD a, MAX b gives 'MAX(a, b)'.
											stUna = this.GetPositionPragma(iiline) + stOperator + "(" + stUna + ", " + stOperandPosition + stOperand + ")";
										}
									}

									// special treatment for RPN stack compiling (linear IL)
									scanner.Initialize(stOperator);
									// When the operator text begins with an opening token, the
									// built expression is also kept as the pending store.
									if (scanner.GetNext(out token) == TokenType.Open)
									{
										// store assign for later usage
										stUnaLastAssign = stUna;
									}

									stUnaLastOp = stUna;
								}
								bAkkuOrg = false;
							}
						}
						break;
					}

					// A ')' postfix closes the call left open by CAL, CALC or CALCN; without an
					// open call it writes an error.
					if (iiline.PostFix == ")")
					{
						if (stCall == null)
						{
							_sbSnippet.Append(this.GetPositionPragma(iiline.Operand) + "{ error '" + Resources.NWLILErrClosingBracketOnlyAfterCall + "'}\r\n");
						}
						else
						{
							int iBracketOffset = 0;

							// correct bracket position or text
							if (stCall.StartsWith("{p"))
							{
								// this position pragma may be from language corrections, so ignore it
								iBracketOffset = stCall.IndexOf("}");
								if (iBracketOffset <= 0)
								{
									throw new System.ApplicationException("IL: Position pragma exception");
								}
								iBracketOffset++;
							}

							if (stCall.Substring(iBracketOffset).Trim().StartsWith("CAL("))
							{
								_sbSnippet.Append(stCall + "));\r\n");
							}
							else if (stCall.Substring(iBracketOffset).Trim().StartsWith("CALC("))
							{
								_sbSnippet.Append(stCall + "));\r\n");
							}
							else
							{
								_sbSnippet.Append(stCall + ");\r\n");
							}

							stCall = null;
							stLastCallPragma = null;
							stUnaLastAssign = null;
							stUna = null;
							stUnaLastOp = null;
						}
						bAkkuOrg = false;
					}


					// At StopLine the whole builder content is replaced by the expression tracked
					// for that line, and the method returns without the end-of-list steps.
					if (i == _iLineNum)
					{
						_sbSnippet.Remove(0, _sbSnippet.Length);
						_sbSnippet.Append(stUnaLastOp);
						return;
					}
				}
			}

			if (stUna != null)
			{
				// may be too complex result of IL processing
				int iNestedLevel = NetworkHelper.GetMaxNestedLevel(stUna);
				// An expression nested deeper than Common.MaximalNestingLevel gets an error, and
				// the method returns before the final stores and collected warnings are written.
				if (iNestedLevel > Common.MaximalNestingLevel)
				{
					_sbSnippet.Append(GetPositionPragma(_inwil) + "{ error '" + string.Format(Resources.NWLErrTooComplexExpression, iNestedLevel, Common.MaximalNestingLevel) + "'}\r\n");
					return;
				}
			}

			// A call still open at the end of the list is reported here.
			this.CheckCallCorrect(_sbSnippet, stCall, ref stLastCallPragma);

			// last statements
			if (_implObj != null && _implObj.OwnerObject != null && typeof(ITransitionObject).IsAssignableFrom(_implObj.OwnerObject.GetType()))
			{
				// exclude transitions
				_sbSnippet.Append(stUna);
				// Transition owners get the remaining accumulator written unchanged as the last
				// statement, with no no-effect check.
				_sbSnippet.Append(";\r\n");
			}
			else
			{
				// For other owners a final value that is not the pending store gets a no-effect
				// warning and may be saved to the implicit variable keyed by the network Id.
				if (stUna != stUnaLastAssign)
				{
					//  implicit vars
					if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq((ushort)3, (ushort)4, (ushort)1, (ushort)0) && _bImplicitVars && _bImplicitVars && _implVarGen.Vars.Contains(_stActionName, _inwil.Id, 0))
					{
						_sbSnippet.Append(_implVarGen.Vars.GetName(_stActionName, _inwil.Id, 0) + " := " + stUna + ";\r\n");
					}
					_sbSnippet.Append(GetPositionPragma(_inwil) + "{ warning '" + Resources.NWLILWarnNoEffect + "'}\r\n");
				}
				if (stUnaLastAssign != null)
				{
					_sbSnippet.Append(stUnaLastAssign);
					_sbSnippet.Append(";\r\n");
				}
			}

			// Collected warnings are appended last, each ended with ';'.
			foreach (string stWarning in _warnings)
			{
				_sbSnippet.Append(stWarning + ";\r\n");
			}
		}

		/// <summary>
		/// Returns stCurrent unchanged; if it is null, writes the accumulator-must-be-loaded error
		/// for the line and returns '0' so the caller can still build its text.
		/// </summary>
		private string CheckPreConditionPresent(LStringBuilder stringBuilder, string stCurrent, IILStatement iiline)
		{
			if (stCurrent == null)
			{
				stringBuilder.Append(GetPositionPragma(iiline) + "{ error '" + Resources.NWLILErrAccuMustBeLoaded + "'}\r\n");
				return "0";
			}
			return stCurrent;
		}

		private bool CheckCallCorrect(LStringBuilder stringBuilder, string stCall, ref string stLastCallPragma)
		{
			if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq((ushort)3, (ushort)5, (ushort)3, (ushort)80))
			{
				if (stCall != null && stLastCallPragma != null)
				{
					_sbSnippet.Append(stLastCallPragma + "{ error '" + Resources.NWLILErrClosingBraceMissing + "'}\r\n");
					stLastCallPragma = null;

					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Maps IL operator names to infix symbols. ANDN, ORN and XORN map to their base operator
		/// and set bNegation so the operand is wrapped in NOT; any other name returns null and is
		/// treated as a function-style operator.
		/// </summary>
		private string GetInFixOperator(string stOperator, out bool bNegation)
		{
			bNegation = false;

			switch (stOperator)
			{
				case "AND":
				case "MOD":
				case "XOR":
				case "OR":
				case "AND_THEN":
				case "OR_ELSE":
					return stOperator;

				case "ANDN":
					bNegation = true;
					return "AND";

				case "ORN":
					bNegation = true;
					return "OR";

				case "XORN":
					bNegation = true;
					return "XOR";

				case "ADD":
					return "+";

				case "SUB":
					return "-";

				case "MUL":
					return "*";

				case "DIV":
					return "/";

				case "EQ":
					return "=";

				case "NE":
					return "<>";

				case "LT":
					return "<";

				case "LE":
					return "<=";

				case "GT":
					return ">";

				case "GE":
					return ">=";
			}
			return null;
		}


		/// <summary>
		/// Returns a line identification for source filtering
		/// </summary>
		/// <param name="item">item to generate position pragma for</param>
		/// <returns>if pragmas are evaluated this with all necessary delimiters</returns>
		private string GetPositionPragma(INWLItem item)
		{
			// Example: an item with Id 42 gives '{p 42}'.
			if (item != null && _bPositionPragmas)
			{
				return "{p " + item.Id.ToString() + "}";
			}
			return string.Empty;
		}
	}
}
