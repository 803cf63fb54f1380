/*
 * Base for turning test-case steps into a language-model structure. Subclasses set the scalar
 * fields, call CreateArrays once the step count is known, and then call ProcessTestCase per test
 * case; that writes one row per step into the input, check and duration collections and into the
 * per-row arrays. ProvideLanguageModel later reads this state to declare a struct whose members
 * are the row fields and register it as a data type. It then emits table attributes plus an array
 * variable of that struct into the GVL sequence. Condition expressions from checks and durations
 * share one pool and are referenced by a one-based ID.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.TestTableObject;
using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.TestTableObject.LanguageModel
{
	internal abstract class LMTable
	{
		#region Properties

		protected LMInputs _inputs;

		protected LMChecks _conditions;

		protected LMDuration _duration;

		protected string _name;

		protected string _description;

		protected int _timeout;


		protected long _position;

		/// <summary>
		/// Per-row arrays, all sized to _stepCount by CreateArrays and indexed by the running table
		/// row, not by the step number within a test case.
		/// </summary>
		protected long[] _positions;
		protected bool[] _callTestee;
		/// <summary>
		/// Becomes true as soon as any step does not call the testee; only then is the xDoCall
		/// member emitted.
		/// </summary>
		protected bool _requiresCallTestee;
		protected string[] _stepDescriptions;
		/// <summary>
		/// Becomes true as soon as any step has a name; only then is the wsStepDesc member emitted.
		/// </summary>
		protected bool _requiresStepDescription;
		/// <summary>
		/// Zero-based test case number of each row, emitted only when more than one test case
		/// shares the table.
		/// </summary>
		protected long[] _testCaseIndex;
		
		protected LMTables _tables;
		protected LMTableInheritance _inheritance;

		/// <summary>
		/// Distinct expression strings; an expression's position plus one is the ID stored in
		/// checks and durations, and the whole list is joined into one attribute.
		/// </summary>
		protected List<string> _expressions = new List<string>();

		/// <summary>
		/// Total rows across all test cases; this sizes every array and the generated ARRAY bounds.
		/// </summary>
		protected int _stepCount;
		protected int _tcCount;

		#endregion Properties

        protected LMTable(LMTables tables, LMTableInheritance inheritance)
        {
            _tables = tables;
			_inheritance = inheritance;
        }


		#region Setup

		/// <summary>
		/// Create the arrays for all fields
		/// </summary>
		protected void CreateArrays()
		{
			// Must run after _stepCount is set and before ProcessTestCase, which writes into these
			// arrays by row index.
			_inputs = new LMInputs(_tables, _stepCount);
			_conditions = new LMChecks(_tables, _stepCount);
			_duration = new LMDuration(_tables, _stepCount);
			_callTestee = new bool[_stepCount];
			_positions = new long[_stepCount];
			_stepDescriptions = new string[_stepCount];
			_testCaseIndex = new long[_stepCount];
		}

		/// <summary>
		/// Adds the given expression to the internal list of expressions
		/// </summary>
		/// <param name="stExpression">The expression</param> 
		protected int AddExpression(string stExpression)
		{
			// Null or empty input throws; duplicate strings reuse their existing slot instead of
			// being added again.
			if (string.IsNullOrEmpty(stExpression))
			{
				throw new ArgumentNullException("stExpression");
			}
			int nID = _expressions.IndexOf(stExpression);
			if (nID < 0)
			{
				nID = _expressions.Count;
				_expressions.Add(stExpression);
			}
			// IDs are one-based: the first distinct expression gets 1, a repeat of it also gets 1,
			// and the next distinct one gets 2.
			return nID + 1;
		}

		#endregion Setup

		#region UpdateLanguagemodel

		/// <summary>
		/// Updates the table's language model.
		/// </summary>
		/// <param name="builder">The builder, to build new language model elements.</param>
		/// <param name="model">The model to update.</param>
		public void ProvideLanguageModel(ILanguageModelBuilder3 builder, ILanguageModel model, ISequenceStatement lmSeqGvlVars)
		{
			var oPos = APEnvironment.LMPosition;

			IExprementPosition pos;

			List<string[]> inits = new List<string[]>();

			// lmSeq collects the struct members, while inits collects one string array per member
			// holding that member's initializer for each row; CreateVariable later zips these
			// arrays row by row.
			ISequenceStatement lmSeq = builder.CreateSequenceStatement(null);
			lmSeq.AddStatement(builder.CreateMessageGuidPragmaStatement(_tables.ObjectGuid));
			List<IStatement> createVariables = new List<IStatement>();

			// Only a table built from several test cases needs a per-row case index; with a single
			// case every row would be 0.
			if (_tcCount > 1)
			{
				string stVarName = "diTestCaseIndex";
				// The doubled braces survive Format as a literal placeholder, so the template
				// becomes "diTestCaseIndex := {0}" for each row value.
				string stTemplate = string.Format("{0} := {{0}}", stVarName);
				ICompiledType varType = LMCompiledTypes.GetCompiledType(builder, "DINT");

				pos = builder.CreateExprementPosition(oPos.GetPragmaPos(_position, LMPositionColumns.Table));
				lmSeq.AddStatement(builder.CreatePragmaStatement2(null, LMPreparedAttributes.TESTCASEINDEX));
				pos = builder.CreateExprementPosition(oPos.GetVarDeclPos(_position, LMPositionColumns.Table));
				lmSeq.AddStatement(builder.CreateSimpleVariableDeclarationStatement(null, stVarName, varType));
				inits.Add(LMCommon.CreateInitArrayWithoutPosition<long>(stTemplate, _testCaseIndex));
			}
			if (_requiresStepDescription)
			{
				string stVarName = "wsStepDesc";
				// Gives "wsStepDesc := {0}\"{1}\"", so the second argument lands between double
				// quotes.
				string stTemplate = string.Format("{0} := {{0}}\"{{1}}\"", stVarName);
				ICompiledType varType = LMCompiledTypes.GetCompiledType(builder, "WSTRING");

				pos = builder.CreateExprementPosition(oPos.GetPragmaPos(_position, LMPositionColumns.PragmaTestables));
				lmSeq.AddStatement(builder.CreatePragmaStatement2(null, LMPreparedAttributes.TESTSTEPDESCRIPTION));
				pos = builder.CreateExprementPosition(oPos.GetVarDeclPos(_position, LMPositionColumns.PragmaTestables));
				lmSeq.AddStatement(builder.CreateSimpleVariableDeclarationStatement(null, stVarName, varType));
				inits.Add(LMCommon.CreateInitArrayString(stTemplate, _stepDescriptions, "", _positions, LMPositionColumns.PragmaTestables));
			}

			// Emitted only when at least one step has CallTestee false; TRUE rows come from
			// _callTestee.
			if (_requiresCallTestee)
			{
				string stVarName = "xDoCall";
				string stTemplate = string.Format("{0} := {{0}}{{1}}", stVarName);
				ICompiledType varType = LMCompiledTypes.GetCompiledType(builder, "BOOL");

				pos = builder.CreateExprementPosition(oPos.GetPragmaPos(_position, LMPositionColumns.PragmaTestables));
				lmSeq.AddStatement(builder.CreatePragmaStatement2(null, LMPreparedAttributes.TESTDOCALL));
				pos = builder.CreateExprementPosition(oPos.GetVarDeclPos(_position, LMPositionColumns.PragmaElements));
				lmSeq.AddStatement(builder.CreateSimpleVariableDeclarationStatement(null, stVarName, varType));
				inits.Add(LMCommon.CreateInitArray<bool>(stTemplate, _callTestee, _positions, LMPositionColumns.PragmaElements));
			}

			// Inputs and checks may also produce statements meant for the GVL itself; they are
			// gathered in createVariables and appended to lmSeqGvlVars before the table variable.
			_inputs.ProvideLanguageModel(builder, lmSeq, inits, createVariables);
			_conditions.ProvideLanguageModel(builder, lmSeq, inits, createVariables);
			_duration.ProvideLanguageModel(builder, lmSeq, inits);

            foreach (IStatement stmt in createVariables)
            {
                lmSeqGvlVars.AddStatement(stmt);
            }

			string stStructName = _tables.CreateDataTypeName();
			// A name-based version 5 GUID built from the plug-in GUID, the table object GUID and
			// the struct name, so the same names always yield the same data type GUID.
			Guid oGuid = GuidHelper.CreateNameBasedGuid(LMCommon.PlugInGuid, _tables.ObjectGuid, stStructName, GuidHelper.UUIDVersion.UUIDVersion5);
			ILMDataType dt = builder.CreateDataType(stStructName, oGuid);

			ISequenceStatement dtInterface = builder.CreateSequenceStatement(null);
            pos = builder.CreateExprementPosition(_position);
            // The member sequence lmSeq becomes the body of the struct declaration.
            var structDecl = builder.CreateStructDeclaration(pos, stStructName, null, null, lmSeq, SignatureFlag.None);
			dtInterface.AddStatement(structDecl);
			dt.ObjectGuid = _tables.TableObject.MetaObject.ObjectGuid;
			dt.Interface = dtInterface;
			model.AddDataType(dt);

			// The GVL entry is one nested sequence with the attributes added before the array
			// variable declaration.
			ISequenceStatement seqTestTable = builder.CreateSequenceStatement(null);
            CreateAttributes(builder, seqTestTable, _tables.TableObject.Testee);
			CreateVariable(builder, seqTestTable, inits, stStructName);

			lmSeqGvlVars.AddStatement(seqTestTable);
		}



		/// <summary>
		/// Creates the attributes for the GVL
		/// </summary>
		private void CreateAttributes(ILanguageModelBuilder3 builder, ISequenceStatement lmSeq, string stTestee)
		{
			
			var oPos = APEnvironment.LMPosition;

			// The table name, testee and test case count attributes are always emitted;
			// description, timeout, failure mode and custom conditions are emitted only when
			// present.
			IExprementPosition pos = builder.CreateExprementPosition(oPos.GetPragmaPos(_position, LMPositionTable.Table));
			lmSeq.AddStatement(builder.CreatePragmaStatement2(pos, string.Format(LMPreparedAttributes.TESTPARAMETERTABLE, _tables.CreateTableName(_name))));

			pos = builder.CreateExprementPosition(oPos.GetPragmaPos(_position, LMPositionTable.Testee));
			lmSeq.AddStatement(builder.CreatePragmaStatement2(pos, string.Format(LMPreparedAttributes.TESTEES, stTestee)));

            if (!String.IsNullOrEmpty(_description))
            {
                pos = builder.CreateExprementPosition(oPos.GetPragmaPos(_position, LMPositionTable.Description));
				lmSeq.AddStatement(builder.CreatePragmaStatement2(pos, string.Format(LMPreparedAttributes.TESTDESCRIPTION, _description)));
            }

			// Zero means neither the test case nor the table settings gave a timeout, so no
			// attribute is written.
			if (_timeout > 0)
			{
				pos = builder.CreateExprementPosition(oPos.GetPragmaPos(_position, LMPositionTable.Timeout));
				lmSeq.AddStatement(builder.CreatePragmaStatement2(pos, string.Format(LMPreparedAttributes.TESTCASETIMEOUT, _timeout)));
			}

			pos = builder.CreateExprementPosition(oPos.GetPragmaPos(_position, LMPositionTable.TCCount));
			lmSeq.AddStatement(builder.CreatePragmaStatement2(pos, string.Format(LMPreparedAttributes.TESTCASECOUNT, _tcCount)));

			if (_tables.FailureMode != null)
			{
				pos = builder.CreateExprementPosition(oPos.GetPragmaPos(_position, LMPositionTable.FailureMode));
				lmSeq.AddStatement(builder.CreatePragmaStatement2(pos, string.Format(LMPreparedAttributes.TESTFAILUREMODE, _tables.FailureMode.Value.ToString())));
			}

			// All pooled expressions go into one attribute, one per line, in ID order, so line n
			// holds expression ID n.
			if (_expressions.Count > 0)
			{
				string stExpressions = string.Join(Environment.NewLine, _expressions);
				pos = builder.CreateExprementPosition(oPos.GetPragmaPos(_position, LMPositionTable.Table | LMPositionTable.Expression));
				lmSeq.AddStatement(builder.CreatePragmaStatement2(pos, string.Format(LMPreparedAttributes.TESTCUSTOMCONDITIONS, stExpressions)));
			}

			// Inheritance attributes are added last, after the table's own attributes.
			_inheritance.AddAttributesToGVL(builder, lmSeq, _position);
		}


		/// <summary>
		/// Creates a new variable declaration for the test table.
		/// </summary>
		/// <param name="builder">The builder that should be used to create new variable declaration statements.</param>
		/// <param name="lmSeq">The statement where the declaration statement should be added to.</param>
		/// <param name="inits">The initialisations to generate the constant initialisation.</param>
		private void CreateVariable(ILanguageModelBuilder3 builder, ISequenceStatement lmSeq, List<string[]> inits, string dataTypeName)
        {
			// Index of the last member, used to decide which value in a row gets no trailing
			// comma.
			int nIndex = inits.Count() - 1;

			// Create the constant initializations
			StringBuilder initBuilder = new StringBuilder();
            // Builds text of the form [ (row0 values), (row1 values) ], taking value
            // inits[member][row]. For example, two steps with members a and b give "[", "(",
            // "a0,", "b0", "),", "(", "a1,", "b1", ")", "]", each on its own line.
            initBuilder.AppendLine("[");
			int nI2 = _stepCount - 1;
			for (int nI1 = 0; nI1 < _stepCount; nI1++)
			{
				initBuilder.AppendLine("(");
				// Counts down once per member; when it reaches 0 the value is the row's last one
				// and gets only a line break.
				int nI3 = nIndex;
				foreach (string[] args2 in inits)
				{
					initBuilder.Append(args2[nI1]);
					if (nI3 > 0)
                        initBuilder.AppendLine(",");
                    else
                        initBuilder.AppendLine();
					nI3--;
				}
                // nI2 counts down per row, so only the final row closes without a comma.
                initBuilder.AppendLine(nI2 > 0 ? ")," : ")");
				nI2--;
			}
			initBuilder.AppendLine("]");
			// Create the initialisation expression.
			IExpression oInit = builder.ParseInitialisation(initBuilder.ToString());
			// A parsed array whose element count differs from _stepCount means the rows did not
			// parse one per step; the error names the table object, the table and the parsed
			// count.
			if (oInit != null && (oInit as IArrayInitialization).InitValues.Length != _stepCount)
			{
				oInit.AddError(string.Format(Strings.TestTable_GVLGenerationFailed, _tables.TableObject.MetaObject.Name, _name, (oInit as IArrayInitialization).InitValues.Length));
			}
			// The bounds follow the row count: 5 steps give ARRAY[0..4] OF the generated struct.
			string stType = string.Format("ARRAY[0..{0}] OF {1}", _stepCount - 1, dataTypeName);
			ICompiledType compiledType = LMCompiledTypes.GetCompiledType(builder, stType);
			string stVariableName = _tables.CreateVariableNameForGvl(_name);

			IExprementPosition pos = builder.CreateExprementPosition(_position);
			lmSeq.AddStatement(builder.CreateVariableDeclarationStatement(pos, stVariableName, compiledType, oInit, null));
		}

		/// <summary>
		/// Processes a given test step. Parses the inputs and conditions.
		/// </summary>
		/// <param name="tc">The test case to be processed.</param>
		protected void ProcessTestCase(ITestCase tc, int nTCIndex, ref int nTableIndex)
		{
			// nTableIndex is the next free row, shared across calls by ref and advanced once per
			// step. For example, cases with 2 and 3 steps fill rows 0-1 and 2-4.
			foreach (ITestStep ts in tc.Teststeps)
			{
				_testCaseIndex[nTableIndex] = nTCIndex;
				_positions[nTableIndex] = ts.Position;
				if (!string.IsNullOrEmpty(ts.Name))
				{
					_stepDescriptions[nTableIndex] = ts.Name;
					_requiresStepDescription = true;
				}

				foreach (IAssignment assignment in ts.Inputs)
				{
					_inputs.SetValue(nTableIndex, assignment);
				}

				// Only TRUE is stored, so FALSE rows keep the array default; a FALSE step instead
				// marks the xDoCall member as needed.
				if (ts.CallTestee)
				{
					_callTestee[nTableIndex] = ts.CallTestee;
				}
				else
				{
					_requiresCallTestee = true;
				}

				foreach (ICheck check in ts.Conditions)
				{
					// Each check kind is written into the LMCheck that _conditions returns for
					// that check, at the current row; linear checks and unknown kinds throw.
					if (check is ICheckExpression)
					{
						ICheckExpression ce = check as ICheckExpression;
						// Whitespace-only expressions are reported and skipped, so they never
						// reach AddExpression from here.
						if (!string.IsNullOrWhiteSpace(ce.Expression))
						{
							int expressionIndex = AddExpression(ce.Expression);
							_conditions.Expressions.Set(nTableIndex, ce.Position, expressionIndex, ce.FailureMode);
						}
						else
						{
							_tables.AddError(ce.Position, Strings.Error_ExpressionIsEmpty);
						}
					}

					else if (check is ICheckValue)
					{
						ICheckValue cv = check as ICheckValue;
						LMCheck oCheck = _conditions[cv];
						CheckType nOperation;
						// Maps each comparison one to one onto CheckType; any other value throws.
						switch (cv.Operation)
						{
							case CheckValueOperation.Equal:
								nOperation = CheckType.Equal;
								break;
							case CheckValueOperation.Different:
								nOperation = CheckType.Different;
								break;
							case CheckValueOperation.Bigger:
								nOperation = CheckType.Bigger;
								break;
							case CheckValueOperation.BiggerEqual:
								nOperation = CheckType.BiggerEqual;
								break;
							case CheckValueOperation.Smaller:
								nOperation = CheckType.Smaller;
								break;
							case CheckValueOperation.SmallerEqual:
								nOperation = CheckType.SmallerEqual;
								break;
							default:
								throw new ArgumentException(Strings.UnknownCheckValueOperation + cv.Operation.ToString());
						}
						oCheck.SetCheck(nTableIndex, cv.Position, nOperation, cv.Value, null, cv.Precision, cv.FailureMode);
					}

					else if (check is ICheckEdge)
					{
						ICheckEdge ce = check as ICheckEdge;
						// Edge checks carry only a target value, while range checks pass lower and
						// upper bounds.
						_conditions[ce].SetCheck(nTableIndex, ce.Position, CheckType.Edge, ce.TargetValue, null, ce.Precision, ce.FailureMode);
					}

					else if (check is ICheckRange)
					{
						ICheckRange cr = check as ICheckRange;
						_conditions[cr].SetCheck(nTableIndex, cr.Position, CheckType.Range, cr.Lower, cr.Upper, cr.Precision, cr.FailureMode);
					}

					else if (check is ICheckRamp)
					{
						ICheckRamp cr = check as ICheckRamp;
						LMCheck oCheck = _conditions[cr];
						CheckType nOperation;
						// Ramp checks carry no values, only the mapped direction.
						switch (cr.RampType)
						{
							case RampType.Const:
								nOperation = CheckType.Const;
								break;
							case RampType.Increasing:
								nOperation = CheckType.Increasing;
								break;
							case RampType.Strictly_Increasing:
								nOperation = CheckType.Strictly_Increasing;
								break;
							case RampType.Falling:
								nOperation = CheckType.Falling;
								break;
							case RampType.Strictly_Falling:
								nOperation = CheckType.Strictly_Falling;
								break;

							default:
								throw new ArgumentException(Strings.UnknownRampType + cr.RampType.ToString());
						}
						oCheck.SetCheck(nTableIndex, cr.Position, nOperation, null, null, cr.Precision, cr.FailureMode);
					}

					else if (check is ICheckLinear)
					{
						throw new NotImplementedException(Strings.CheckTypeLinearIsNotImplementedYet);
					}
					else
					{
						throw new InvalidOperationException(Strings.UnknownCheckType + check.GetType().ToString());
					}
				}


				// Process the duration
				ITestStepDuration tsd = ts.Duration;
				if (tsd == null)
				{
					// A missing duration is still recorded for the row through AddSingle.
					_duration.AddSingle(nTableIndex);
				}

				else if (tsd is IRepeatCountTestStepDuration)
				{
					_duration.AddRepeatCount(nTableIndex, tsd.Position, (tsd as IRepeatCountTestStepDuration).Count);
				}

				else if (tsd is ITimeSpanTestStepDuration)
				{
					_duration.AddTimespan(nTableIndex, tsd.Position, (tsd as ITimeSpanTestStepDuration).TimeSpan);
				}

				else if (tsd is IConditionTestStepDuration)
				{
					IConditionTestStepDuration ctsd = tsd as IConditionTestStepDuration;
					// Value checks in a condition-based duration are turned into one boolean
					// expression joined with AND. Other check kinds, and value checks with neither
					// variable nor value, are ignored.
					StringBuilder sbCustomConditions = new StringBuilder();
					foreach (ICheck check in ctsd.Conditions)
					{
						if (check is ICheckValue)
						{
							ICheckValue cv = check as ICheckValue;
							if (cv.Variable != null || cv.Value != null)
							{
								bool xPrecision = !string.IsNullOrEmpty(cv.Precision);
								string stExpression;
								switch (cv.Operation)
								{
									// With a precision p, equality becomes a band. For example,
									// value 10 and p 0.5 give ({x} >= (10 - 0.5)) AND ({x} <= (10
									// + 0.5)). Bigger and smaller forms shift the bound toward the
									// tolerant side.
									case CheckValueOperation.Equal:
										if (xPrecision)
											stExpression = "({0} >= ({1} - {2})) AND ({0} <= ({1} + {2}))";
										else
											stExpression = "({0} = {1})";
										break;
									case CheckValueOperation.Different:
										if (xPrecision)
											stExpression = "({0} < ({1} - {2})) OR ({0} > ({1} + {2}))";
										else
											stExpression = "({0} <> {1})";
										break;
									case CheckValueOperation.Bigger:
										if (xPrecision)
											stExpression = "({0} > ({1} - {2}))";
										else
											stExpression = "({0} > {1})";
										break;
									case CheckValueOperation.BiggerEqual:
										if (xPrecision)
											stExpression = "({0} >= ({1} - {2}))";
										else
											stExpression = "({0} >= {1})";
										break;
									case CheckValueOperation.Smaller:
										if (xPrecision)
											stExpression = "({0} < ({1} + {2}))";
										else
											stExpression = "({0} < {1})";
										break;
									case CheckValueOperation.SmallerEqual:
										if (xPrecision)
											stExpression = "({0} <= ({1} + {2}))";
										else
											stExpression = "({0} <= {1})";
										break;
									default:
										throw new ArgumentException(Strings.UnknownCheckValueOperation + cv.Operation.ToString());
								}

								if (sbCustomConditions.Length > 0)
									sbCustomConditions.Append(" AND ");

								// Only the precision templates use a third placeholder, so the
								// precision is passed only then.
								if (xPrecision)
								{
									sbCustomConditions.AppendFormat(stExpression, LMCommon.OrError(cv.Variable), LMCommon.OrError(cv.Value), cv.Precision);
								}
								else
								{
									sbCustomConditions.AppendFormat(stExpression, LMCommon.OrError(cv.Variable), LMCommon.OrError(cv.Value));
								}
							}
						}
					}
					// The combined expression is pooled like check expressions and its ID is
					// stored with the cycle and time limits. If nothing usable was built, an error
					// is reported and no duration is recorded for this row.
					if (sbCustomConditions.Length > 0)
					{
						_duration.AddExpression(nTableIndex, ctsd.Position, AddExpression(sbCustomConditions.ToString()), ctsd.MinCycles, ctsd.MaxCycles, ctsd.MinTime, ctsd.MaxTime, ctsd.TimingFailureMode);
					}
					else
					{
						_tables.AddError(ctsd.Position, Strings.Error_TheCustomConditionsOfTheDurationAreEmptyOrInvalid);
					}
				}

				else
				{
					// Any other duration type throws.
					throw new InvalidOperationException(Strings.UnknownDurationType + tsd.GetType().ToString());
				}

				nTableIndex++;
			}
		}
		#endregion
	}
}
