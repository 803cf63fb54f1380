using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.TestTableObject.LanguageModel
{
	internal class LMInput
	{
		#region Fields
		
		private LMTables _tables;
		private string _variable;
		private string _type;
		private string _columnName;
		private long _varTypePosition;
		/// <summary>
		/// One entry per step; null means the step assigns nothing to this variable.
		/// </summary>
		private StringWithPos[] _values;
		#endregion

		#region Constructor

		/// <summary>
		/// count must equal the number of steps so that the step index given to SetValue stays in
		/// range.
		/// </summary>
		public LMInput(LMTables tables, string stVariable, string stType, long lVarTypePos, int count)
		{
			_tables = tables;
			_variable = stVariable;
			_type = stType;
			_varTypePosition = lVarTypePos;

			_columnName = LMCommon.GetNormalizedName(stVariable);

			_values = new StringWithPos[count];
		}
		#endregion
		#region Properties

		public string Type
		{
			get { return _type; }
		}

		#endregion
		#region Methods
		
		public void SetValue(int nStep, IAssignment assignment)
		{
			// A blank value is reported but still stored, so the step still counts as assigned.
			if (string.IsNullOrWhiteSpace(assignment.Value))
			{
				_tables.AddError(APEnvironment.LMPosition.GetInitPos(assignment.Position, LMPositionColumns.StepTest_AssignOrDuration), Strings.Error_AssignmentHasNoValue);
			}
			_values[nStep] = new StringWithPos(assignment.Value, assignment.Position);
		}
		
		#endregion

		internal void ProvideLanguageModel(ILanguageModelBuilder3 builder, ISequenceStatement seqStruct, List<string[]> inits, List<IStatement> initErrors)
		{
			ITestTableLMPosition pos = APEnvironment.LMPosition;

			// Without a type nothing else is declared for this variable, and its stored values are
			// not emitted.
			if (string.IsNullOrEmpty(_type))
			{
				seqStruct.AddStatement(LMCommon.CreateErrorPragma(builder, _varTypePosition, Strings.Error_NoTypeForInput0Declared, _variable));
				return;
			}

			IExprementPosition pragmaPos;			
			ICompiledType varType = LMCompiledTypes.GetCompiledType(builder, _type);
			string stAssignmentFormatter;
			
			// Boolean-like inputs are written as actions rather than values, so no Active column
			// is declared: a missing or empty entry becomes SKIP.
			if (varType.Class == TypeClass.Bool || varType.Class == TypeClass.Bit)
			{
				ICompiledType boolassignType = LMCompiledTypes.GetCompiledType(builder, "TM.BOOLASSIGN");

				string stPragmaName = "e" + _columnName + "Value";
				stAssignmentFormatter = string.Format("{0} := {{0}}TM.BOOLASSIGN.{{1}}", stPragmaName);
				
				pragmaPos = builder.CreateExprementPosition(pos.GetPragmaPos(_varTypePosition, LMPositionColumns.StepTest_AssignOrDuration));
				seqStruct.AddStatement(builder.CreatePragmaStatement2(pragmaPos, string.Format(LMPreparedAttributes.TESTASSIGNVALUEFOR, _variable)));
				pragmaPos = builder.CreateExprementPosition(pos.GetVarDeclPos(_varTypePosition, LMPositionColumns.StepTest_AssignOrDuration));
				seqStruct.AddStatement(builder.CreateSimpleVariableDeclarationStatement(pragmaPos, stPragmaName, boolassignType));
				string[] aInits = new string[_values.Length];
				for (int i = 0; i < _values.Length; i++)
				{
					string stRawValue = _values[i] != null ? _values[i].Value : null;
					string stValue;

					// Matching ignores case, but the emitted literal is always upper case; for
					// example "settrue" becomes SETTRUE.
					if (string.IsNullOrEmpty(stRawValue) || stRawValue.Equals("SKIP", StringComparison.InvariantCultureIgnoreCase))
						stValue = "SKIP";
					else if (stRawValue.Equals("SETTRUE", StringComparison.InvariantCultureIgnoreCase))
						stValue = "SETTRUE";
					else if (stRawValue.Equals("SETFALSE", StringComparison.InvariantCultureIgnoreCase))
						stValue = "SETFALSE";
					else if (stRawValue.Equals("TOGGLE", StringComparison.InvariantCultureIgnoreCase))
						stValue = "TOGGLE";
					else
					{
						// Unknown text falls back to SKIP so the init array stays complete, and
						// the error goes into initErrors rather than the table's error list.
						stValue = "SKIP";
						initErrors.Add(LMCommon.CreateErrorPragma(builder, pos.GetInitPos(_values[i].Position, LMPositionColumns.StepTest_AssignOrDuration), Strings.Error_InvalidValue0, stRawValue));
					}

					if (stRawValue == null)
						aInits[i] = string.Format(stAssignmentFormatter, "", stValue);
					else
						aInits[i] = string.Format(stAssignmentFormatter, LMCommon.PosPragma(_values[i].Position, LMPositionColumns.StepTest_AssignOrDuration), stValue);
				}
				inits.Add(aInits);
				return;
			}

			string prefix = LMCompiledTypes.GetPrefix(varType);
			string st;
			
			if (LMCommon.AnyNull(_values))
			{
				// Declare ACTIVE
				st = "x" + _columnName + "Active";
				string stSetActiveFormatter = string.Format("{0} := {{0}}TRUE", st);
				string stSetNotActive = string.Format("{0} := FALSE", st);
				ICompiledType boolType = LMCompiledTypes.GetCompiledType(builder, "bool");
				pragmaPos = builder.CreateExprementPosition(pos.GetPragmaPos(_varTypePosition, LMPositionColumns.StepTest_AssignActive));
				seqStruct.AddStatement(builder.CreatePragmaStatement2(pragmaPos, string.Format(LMPreparedAttributes.TESTASSIGNACTIVEFOR, _variable)));
				pragmaPos = builder.CreateExprementPosition(pos.GetVarDeclPos(_varTypePosition, LMPositionColumns.StepTest_AssignActive));
				seqStruct.AddStatement(builder.CreateSimpleVariableDeclarationStatement(pragmaPos, st, boolType));
				// Initializations
				string[] aInits = new string[_values.Length];
				for (int i = 0; i < _values.Length; i++)
				{
					if (_values[i] == null)
						aInits[i] = stSetNotActive;
					else
						aInits[i] = string.Format(stSetActiveFormatter, LMCommon.PosPragma(_values[i].Position, LMPositionColumns.StepTest_AssignActive));
				}
				inits.Add(aInits);
			}

			// Declare VALUE
			st = prefix + _columnName + "Value";
			stAssignmentFormatter = string.Format("{0} := {{0}}{{1}}", st);
			pragmaPos = builder.CreateExprementPosition(pos.GetPragmaPos(_varTypePosition, LMPositionColumns.StepTest_AssignOrDuration));
			seqStruct.AddStatement(builder.CreatePragmaStatement2(pragmaPos, string.Format(LMPreparedAttributes.TESTASSIGNVALUEFOR, _variable)));
			pragmaPos = builder.CreateExprementPosition(pos.GetVarDeclPos(_varTypePosition, LMPositionColumns.StepTest_AssignOrDuration));
			seqStruct.AddStatement(builder.CreateSimpleVariableDeclarationStatement(pragmaPos, st, varType));
			string stTypeDefaultValue = LMCompiledTypes.GetDefaultValue(varType);
			// Initializations
			inits.Add(LMCommon.CreateInitArrayString(stAssignmentFormatter, _values, stTypeDefaultValue, LMPositionColumns.StepTest_AssignOrDuration));
		}
	}
}
