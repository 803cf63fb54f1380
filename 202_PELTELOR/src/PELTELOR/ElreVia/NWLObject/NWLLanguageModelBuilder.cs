using System;
using System.Collections.Generic;
using System.Text;

using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.NWLObject
{
	internal class NWLLanguageModelBuilder : INWLLanguageModelBuilder2, INWLLanguageModelBuilder, INWLLanguageModelBuilder3
	{
		/// <summary>
		/// Receives every creation and parse call; the constructor rejects null, so it is never
		/// null afterwards.
		/// </summary>
		private ILanguageModelBuilder5 _builder;
		private INWLItem _currentItem;
		/// <summary>
		/// Position passed to nearly every node created here; both the CurrentItem setter and
		/// CreateExprementPosition overwrite it, and whichever ran last wins.
		/// </summary>
		private IExprementPosition _currentPosition;

		private IExprementPosition CurrentPosition
		{
			get { return _currentPosition; }
		}

		public INWLItem CurrentItem
		{
			get { return _currentItem; }
			set
			{
				// Re-assigning the same item leaves the position alone, so a position set through
				// CreateExprementPosition survives; a different item replaces it, and null clears
				// it.
				if (value != _currentItem)
				{
					_currentItem = value;
					_currentPosition = (_currentItem != null)
						? _builder.CreateExprementPosition(_currentItem.Id)
						: null;
				}
			}
		}

		internal NWLLanguageModelBuilder(ILanguageModelBuilder5 builder)
		{
			if (builder == null) throw new ArgumentNullException("builder");
			_builder = builder;
		}
		
		public ISequenceStatement ParseInterfaceSnippet(string snippet)
		{
			return _builder.ParseInterfaceSnippet(snippet, true);
		}

		public ISequenceStatement2 ParseSTSnippet(string snippet)
		{
			return _builder.ParseSTSnippet(snippet, true);
		}
		
		public IOperatorExpression CreateOperatorExpression(Operator op, List<IExpression> expOperands)
		{
			return _builder.CreateOperatorExpression(_currentPosition, op, expOperands);
		}

		public IConversionExpression CreateConversionExpression(string stFrom, string stTo, IExpression exp)
		{
			// If either type string fails to parse (null), no conversion is built and null is
			// returned; otherwise the Class of each compiled type is used.
			ICompiledType type1 = _builder.ParseType(stFrom);
			ICompiledType type2 = _builder.ParseType(stTo);
			if (type1 != null && type2 != null)
				return _builder.CreateConversionExpression(_currentPosition, type1.Class, type2.Class, exp);
			return null;
		}

		public IExpression CreateExpression(string text)
		{
			if (text == null) return null;

			if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 6, 0))
			{
				/*
				 * New in V3.5.6.0: Position as {p xx}
				 */
				if (CurrentPosition != null)
					text = String.Format("{{p {0}}}{1}", CurrentPosition.Position, text);
				string warning = null;

				var result = _builder.ParseExpression(null, // No position, because the expression in this case it is not directly associated with and item.
					text,
					true, true,
					out warning);
				return result;
			}
			// Older compilers get the position object instead, and an error expression is reported
			// to the caller as null.
			IExpression exp = _builder.ParseExpression(_currentPosition, text, true);
			if (exp is IErrorExpression) return null;
			return exp;
		}

		public IExpression CreateExpression(string stText, string stAlternativeText)
		{
            if (stText == null) return null;

            string stPosText = String.Empty;
			if (_currentPosition != null)
			{
				// Unlike the one-argument overload, the prefix here combines Position and
				// PositionOffset into one value.
				long lPosition = ElreVia.Utilities.PositionHelper.CombinePosition(_currentPosition.Position, _currentPosition.PositionOffset);
				stPosText = String.Format("{{p {0}}}", lPosition);
			}

			// If the primary text fails and a non-empty alternative exists, the alternative is
			// parsed with the same prefix. If that also fails, the error expression is returned,
			// not null.
			IExpression exp = _builder.ParseExpression(_currentPosition, stPosText + stText, true);
			if (exp is IErrorExpression)
			{
				//Ausdruck mit STText/IECText nicht möglich -> alternativer STText?
				if (!string.IsNullOrEmpty(stAlternativeText))
					exp = _builder.ParseExpression(_currentPosition, stPosText + stAlternativeText, true);
			}

			return exp;
		}

		public IExpression CreateVariableExpression(string text)
		{
			if (text == null) return null;
			return _builder.CreateVariableExpression(CurrentPosition, text);
		}

		public IExpression CreateCompoAccessExpression(string name, string member)
		{
			if (name == null || member == null)
				return null;
            // The container name is parsed without a position, while the member becomes a
            // positioned variable expression; both are then joined into a component access.
            IExpression part1 = _builder.ParseExpression(name, true);
            IVariableExpression2 part2 = _builder.CreateVariableExpression(CurrentPosition, member);
			return _builder.CreateCompoAccessExpression(CurrentPosition, part1, part2) as IExpression;
		}

        public IOperatorExpression CreateNegatedExpression(IExpression expression)
		{
			if (expression == null) return null;
			return _builder.CreateOperatorExpression(CurrentPosition, Operator.OpUnaryNot, expression);
		}

		public IAssignmentExpression CreateAssignmentExpression(IExpression lhs, IExpression rhs, bool outputAssignment)
		{
			// True selects the output-assignment operator, otherwise the ordinary assignment
			// operator is used.
			Operator op = outputAssignment ? Operator.OpOutputAssignment : Operator.OpAssignment;
			return _builder.CreateAssignmentExpression(CurrentPosition, lhs, rhs, op);
		}
		
		public IStatement CreateErrorStatement(string pattern, params object[] args)
		{
			string message = String.Format(pattern, args);
			message = message.Replace("'", "$'");
			var nwlStatement = "error '" + message + "'";
			return _builder.CreatePragmaStatement2(CurrentPosition, nwlStatement);
		}

		public IStatement CreateWarningStatement(string pattern, params object[] args)
		{
			string message = String.Format(pattern, args);
			message = message.Replace("'", "$'");
			var nwlStatement = "warning '" + message + "'";
			return _builder.CreatePragmaStatement2(CurrentPosition, nwlStatement);
		}

		public IPragmaStatement CreatePragmaAttributeStatement(string attributeName, string attributeValue)
		{
			return _builder.CreatePragmaAttributeStatement(CurrentPosition, attributeName, attributeValue);
		}

		public IStatement CreateAssignmentStatement(IExpression lhs, IExpression rhs, IFlags2 flags, bool noBp)
		{
			// Reset wins over Set2: both set gives OpReset, only Set2 gives OpSet, neither gives
			// OpAssignment. flags must not be null.
			Operator op;
			if (flags.Reset) op = Operator.OpReset;
			else if (!flags.Set2) op = Operator.OpAssignment;
			else op = Operator.OpSet;

			IExpression exp = _builder.CreateAssignmentExpression(CurrentPosition, lhs, rhs, op);
			IStatement stmt = _builder.CreateExpressionStatement(exp);

			if (noBp)
			{
				// breakpoints are inactivated if stored in pragma directives
				IStatement nobp = _builder.CreatePragmaStatement2(CurrentPosition, "nobp");
				IStatement bp = _builder.CreatePragmaStatement2(CurrentPosition, "bp");
				ISequenceStatement2 seq = _builder.CreateSequenceStatement(CurrentPosition);
				seq.AddStatement(nobp);
				seq.AddStatement(stmt);
				seq.AddStatement(bp);
				return seq;
			}
			return stmt;
		}
		
		public ILabelStatement CreateLabelStatement(string label)
		{
			return _builder.CreateLabelStatement(CurrentPosition, label);
		}

		public IIfStatement CreateIfStatement(IExpression condition, IStatement thenBlock)
		{
			// The single then-statement is wrapped in a new sequence because the builder's if
			// takes sequences for its branches.
			ISequenceStatement2 seqThen = _builder.CreateSequenceStatement(CurrentPosition);
			seqThen.AddStatement(thenBlock);

			return _builder.CreateIfStatement(CurrentPosition, condition, seqThen) as IIfStatement;
		}

		public IIfStatement CreateIfStatement(IExpression expCondition, IStatement thenBlock, IStatement elseBlock)
		{
			ISequenceStatement2 seqThen = _builder.CreateSequenceStatement(CurrentPosition);
			seqThen.AddStatement(thenBlock);

			// The else statement gets its own sequence in the same way as the then block.
			ISequenceStatement2 seqElse = _builder.CreateSequenceStatement(CurrentPosition);
			seqElse.AddStatement(elseBlock);

			return _builder.CreateIfStatement(CurrentPosition, expCondition, seqThen, seqElse) as IIfStatement;
		}

		public IIfStatement CreateIfStatement(IExpression expCondition, ISequenceStatement2 seqThen)
		{
			return _builder.CreateIfStatement(CurrentPosition, expCondition, seqThen);
		}

		public IIfStatement CreateIfStatement(IExpression expCondition, ISequenceStatement2 seqThen, ISequenceStatement2 seqElse)
		{
			return _builder.CreateIfStatement(CurrentPosition, expCondition, seqThen, seqElse);
		}

		public IIfStatement CreateIfStatement(IList<IExpression> exprConditions, IList<ISequenceStatement2> seqThens, ISequenceStatement2 seqElse)
		{
			// The chain is built from the last condition to the first. With c0, c1, t0, t1 and
			// else e, the first pass builds if(c1, t1, [e]) and the second builds if(c0, t0, [that
			// if]). With empty lists no if is built, and seqElse is returned cast to IIfStatement.
			if (exprConditions.Count != seqThens.Count)
				throw new Exception("Unbalanced count of conditions and THEN-blocks");
			IStatement statement = seqElse;
			for (int index = exprConditions.Count - 1; index >= 0; --index)
			{
				IExpression exprCondition = exprConditions[index];
				ISequenceStatement2 seqThen = seqThens[index];
				if (exprCondition == null)
					throw new ArgumentNullException("exprCondition");
				if (seqThen == null)
					throw new ArgumentNullException("seqThens");
				// Each nested if is wrapped in a fresh sequence so it can serve as the enclosing
				// if's else branch.
				ISequenceStatement2 seqElse1 = _builder.CreateSequenceStatement(CurrentPosition);
				seqElse1.AddStatement(statement);
				statement = _builder.CreateIfStatement(CurrentPosition, exprCondition, seqThen, seqElse1);
			}
			return statement as IIfStatement;
		}

		public IVariableDeclarationListStatement CreateImplicitVariableDeclarations(IEnumerable<IImplicitVariable> variables, string action)
		{
			ISequenceStatement pragmaList = _builder.CreateSequenceStatement(CurrentPosition) as ISequenceStatement;

			if (!String.IsNullOrEmpty(action))
			{
				var actionPragma = _builder.CreatePragmaAttributeStatement(CurrentPosition, "action", action);
				pragmaList.AddStatement(actionPragma);				
			}

			foreach (var variable in variables)
			{
				/*
					* Create pragmas for given variable
					*/
				if (variable.Attributes != null)
				{
					foreach (var attribute in variable.Attributes)
					{
						var nextPragma = _builder.CreatePragmaAttributeStatement(CurrentPosition, attribute.Name, attribute.Value);
						pragmaList.AddStatement(nextPragma);
					}
				}

				/* 
					* Create the declaration for the current variable name. It the type is not known, declare it as __Lazy.
					*/
				var type = (variable.Type == null)
					? _builder.ParseType("__LAZY", false)
					: _builder.ParseType(variable.Type, false);


				var varDelaration = _builder.CreateVariableDeclarationStatement(
					CurrentPosition, variable.Name, type, null, null) as IStatement;

				pragmaList.AddStatement(varDelaration);
			}

			// The collected sequence is wrapped as a declaration list with no variable-section
			// flag (VarNone).
			var result = _builder.CreateVariableDeclarationListStatement(CurrentPosition, VarFlag.VarNone, pragmaList);
			return result;
		}

		public ISequenceStatement CreateSequenceStatement()
		{
			return _builder.CreateSequenceStatement(CurrentPosition) as ISequenceStatement;
		}
	

		public ICallExpression2 CreateCallExpression(IExpression target, bool negate, string callee, 
			List<IAssignmentExpression> inputAssignments, List<IAssignmentExpression> outputAssignments)
		{
			// A null input list is replaced by an empty one, and outputs are copied into a fresh
			// list, so the builder always receives lists.
			if (inputAssignments == null)
				inputAssignments = new List<IAssignmentExpression>();

			var outputAssignmentList = new List<IAssignmentExpression>();
			if (outputAssignments != null)
			{
				foreach (var outputAssignment in outputAssignments)
				{
					outputAssignmentList.Add(outputAssignment);
				}
			}

			// Position must be added before the callee expression
			// It would not be beautiful to remove the position after the expression is created..
			string str = (CurrentPosition != null ? "{p " + CurrentPosition.Position.ToString() + "}" : "") + callee;

			IExpression calleeExp = null;
			if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 12, 0))
			{
				string warnings = null;
				calleeExp = _builder.ParseExpression(
					null,	// No position, because the expression in this case it is not directly associated with and item.
					str, true, true, out warnings);
				return _builder.CreateCallExpression(null, calleeExp, null, null, inputAssignments, outputAssignmentList);
			}

			calleeExp = _builder.ParseExpression(str, true);
			return _builder.CreateCallExpression(CurrentPosition, calleeExp, null, null, inputAssignments, outputAssignmentList);
		}

		public IStatement CreateCallStatement(ICallExpression callExpression)
		{
			// The call is returned as a one-element sequence, not as a bare expression statement.
			ISequenceStatement stmtList = _builder.CreateSequenceStatement(CurrentPosition);
			IStatement stmtCall = _builder.CreateExpressionStatement(callExpression);
			stmtList.AddStatement(stmtCall);
			return stmtList;
		}
		
		public IStatement CreateTypeAssertionStatement(string instance, string name, bool qualifiedActionName)
		{
			string actionName;
			if (qualifiedActionName)
			{
				// Drops the last dotted part, e.g. "FB.Act" gives "FB"; a name without a dot is
				// kept whole.
				int idx = name.LastIndexOf('.');
				actionName = (idx >= 0) ? name.Substring(0, idx) : name;
			}
			else
			{
				actionName = name;
			}

			string error = String.Format(Resources.NWLErrNotAnInstanceOf, instance, actionName);
			// The resource text is turned back from $' to ', the reverse of the escaping in
			// CreateErrorStatement.
			error = error.Replace("$'", "'");
			var instanceExp = _builder.ParseExpression(instance, true);
			var instanceType = _builder.ParseType(actionName, false);

			// The assertion checks that the parsed instance, as a variable reference, has the type
			// parsed from actionName, and reports the error text when it does not.
			var varReference = _builder.CreateVariableReference(CurrentPosition, instanceExp);
			var condition = _builder.CreateHasTypeExpression(CurrentPosition, varReference, instanceType);
			return _builder.CreatePragmaAssertion(CurrentPosition, condition, error);
		}

		public IStatement CreateNotIsEnumTypeAssertionStatement(string instance, string error)
		{
			// For instance "x" and error "e" this gives assert(NOT isenumtype(x), 'e'). Both
			// strings are inserted exactly as passed.
			var pragmaStr = "assert(NOT isenumtype(" + instance + "), '" + error + "')";
			return _builder.CreatePragmaStatement2(CurrentPosition, pragmaStr) as IStatement;
		}

		public IReturnStatement CreateReturnStatement(IExpression condition)
		{
			return _builder.CreateReturnStatement(CurrentPosition, condition);
		}
		
		public IJumpStatement CreateJumpStatement(IExpression condition, string label)
		{
			return _builder.CreateJumpStatement(CurrentPosition, condition, label);
		}
		
		public IExpressionStatement CreateExpressionStatement(IExpression expInner)
		{
			return _builder.CreateExpressionStatement(expInner);
		}

		public IBaseExpression CreateSuperExpression()
		{
			return _builder.CreateSuperExpression(CurrentPosition);
		}

		public IThisExpression CreateThisExpression()
		{
			return _builder.CreateThisExpression(CurrentPosition);
		}
		
		public IExprementPosition CreateExprementPosition(long position)
		{
			// -1 clears the shared position; any other value replaces it. CurrentItem is left
			// unchanged, so later CurrentItem changes can overwrite this.
			if (position == -1)
			{
				_currentPosition = null;
			}
			else
			{
				_currentPosition = _builder.CreateExprementPosition(position);
			}

			return _currentPosition;
		}

		public ICallExpression2 CreateNonFormalCallExpression(IExpression target, bool negate, string callee, IList<IExpression> inputAssignments, IList<IAssignmentExpression> outputAssignments)
		{
			// The inputs are plain expressions rather than assignments, and a null input list
			// becomes an empty one.
			if (inputAssignments == null)
				inputAssignments = new List<IExpression>();

			var outputAssignmentList = new List<IAssignmentExpression>();
			if (outputAssignments != null)
			{
				foreach (var outputAssignment in outputAssignments)
				{
					outputAssignmentList.Add(outputAssignment);
				}
			}

			// Position must be added before the callee expression
			// It would not be beautiful to remove the position after the expression is created..
			string str = (CurrentPosition != null ? "{p " + CurrentPosition.Position.ToString() + "}" : "") + callee;

			// Unlike CreateCallExpression, there is no compiler version check here: the callee
			// always gets the "{p n}" prefix and the call always gets the current position.
			var calleeExp = _builder.ParseExpression(str, true);

			return _builder.CreateNonFormalCallExpression(CurrentPosition, calleeExp, null, null, 
					inputAssignments, outputAssignmentList);
		}

		public ISequenceStatement CreateStaticImplicitVariableDeclarationSnippet(IEnumerable<IImplicitVariable> variables)
		{
			// The declarations are assembled as source text and parsed afterwards, instead of
			// being built as statement objects. Every line is appended through AppendLine, so each
			// sits on its own line.
			var result = new StringBuilder();

			result.AppendLine("VAR_STAT");

			foreach (var variable in variables)
			{
				/*
					* Create pragmas for given variable
					*/
				if (variable.Attributes != null)
				{
					foreach (var attribute in variable.Attributes)
					{
						var pragma = _builder.CreatePragmaAttributeStatement(CurrentPosition, attribute.Name, attribute.Value);
						result.AppendLine(pragma.ToString());
					}
				}

				/* 
					* Create the declaration for the current variable name. It the type is not known, declare it as __Lazy.
					*/
				var typeStatement = variable.Type == null ? _builder.ParseType("__LAZY", false) : _builder.ParseType(variable.Type, false);
				// Each declaration line has the form "name : type;", e.g. "x : INT;", with the
				// type text coming from the parsed type's ToString.
				var declStatement = string.Format("{0} : {1};", variable.Name, typeStatement.ToString());
				result.AppendLine(declStatement);
			}

			result.AppendLine("END_VAR");

			// The finished VAR_STAT … END_VAR text is parsed as an interface snippet, and the
			// resulting sequence is returned.
			var VarDeclSnippet = _builder.ParseInterfaceSnippet(result.ToString(), true);
			return VarDeclSnippet;
		}
	}
}
