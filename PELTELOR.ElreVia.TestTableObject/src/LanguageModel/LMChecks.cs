// Written for this build: the output checks of one step list for the test table's language model (not shipped with part 273),
// from LMTable's calls; laid out like LMInputs/LMInput: one LMCheck per checked variable, one per-step entry each.
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.TestTableObject.LanguageModel
{
    internal class LMChecks
    {
        private readonly LMTables _tables;
        private readonly int _count;
        private readonly Dictionary<string, LMCheck> _var2Check = new Dictionary<string, LMCheck>();

        public LMChecks(LMTables tables, int count)
        {
            _tables = tables;
            _count = count;
            Expressions = new LMCheckExpressions(count);
        }

        /// <summary>The custom expressions checked per step.</summary>
        public LMCheckExpressions Expressions { get; private set; }

        /// <summary>The check of the variable the given check tests; created on its first use.</summary>
        public LMCheck this[ICheckVariable check]
        {
            get
            {
                LMCheck lmCheck;
                if (!_var2Check.TryGetValue(check.Variable, out lmCheck))
                {
                    string stType;
                    long lVarTypePos;
                    _tables.TableObject.VariableTypeMapping.GetTypeAndPosition(check.Variable, out stType, out lVarTypePos);
                    lmCheck = new LMCheck(check.Variable, stType, lVarTypePos, _count);
                    _var2Check.Add(check.Variable, lmCheck);
                }
                return lmCheck;
            }
        }

        internal void ProvideLanguageModel(ILanguageModelBuilder3 builder, ISequenceStatement seqStruct, List<string[]> inits, List<IStatement> initErrors)
        {
            foreach (LMCheck check in _var2Check.Values)
                check.ProvideLanguageModel(builder, seqStruct, inits, initErrors);
            Expressions.ProvideLanguageModel(builder, seqStruct, inits);
        }
    }

    /// <summary>The expression index of each step for each expression column.</summary>
    internal class LMCheckExpressions
    {
        private readonly int _count;
        private readonly List<int[]> _indexes = new List<int[]>();
        private readonly List<long[]> _positions = new List<long[]>();

        public LMCheckExpressions(int count)
        {
            _count = count;
        }

        /// <summary>Puts the expression into the first column that is still free in this step.</summary>
        public void Set(int nStep, long position, int expressionIndex, FailureMode? failureMode)
        {
            int nColumn = 0;
            while (nColumn < _indexes.Count && _indexes[nColumn][nStep] > 0)
                nColumn++;
            if (nColumn == _indexes.Count)
            {
                _indexes.Add(new int[_count]);
                _positions.Add(new long[_count]);
            }
            _indexes[nColumn][nStep] = expressionIndex;
            _positions[nColumn][nStep] = position;
        }

        internal void ProvideLanguageModel(ILanguageModelBuilder3 builder, ISequenceStatement seqStruct, List<string[]> inits)
        {
            ICompiledType intType = LMCompiledTypes.GetCompiledType(builder, "INT");
            for (int nColumn = 0; nColumn < _indexes.Count; nColumn++)
            {
                string stName = "iExpression" + nColumn;
                seqStruct.AddStatement(builder.CreatePragmaStatement2(null, LMPreparedAttributes.TESTEXPRESSIONINDEX));
                seqStruct.AddStatement(builder.CreateSimpleVariableDeclarationStatement(null, stName, intType));
                inits.Add(LMCommon.CreateInitArrayForCheckExpression(string.Format("{0} := {{0}}{{1}}", stName), nColumn, _indexes[nColumn], _positions[nColumn]));
            }
        }
    }

    /// <summary>The checks of one variable in each step: compare type, reference value(s), precision and failure mode.</summary>
    internal class LMCheck
    {
        private readonly string _variable;
        private readonly string _type;
        private readonly string _columnName;
        private readonly long _varTypePosition;
        private readonly CheckType?[] _checkTypes;
        private readonly StringWithPos[] _values;
        private readonly StringWithPos[] _upperValues;
        private readonly StringWithPos[] _precisions;
        private readonly FailureMode?[] _failureModes;
        private readonly long[] _positions;

        public LMCheck(string stVariable, string stType, long lVarTypePos, int count)
        {
            _variable = stVariable;
            _type = stType;
            _varTypePosition = lVarTypePos;
            _columnName = LMCommon.GetNormalizedName(stVariable);
            _checkTypes = new CheckType?[count];
            _values = new StringWithPos[count];
            _upperValues = new StringWithPos[count];
            _precisions = new StringWithPos[count];
            _failureModes = new FailureMode?[count];
            _positions = new long[count];
        }

        public void SetCheck(int nStep, long position, CheckType type, string value, string upperValue, string precision, FailureMode? failureMode)
        {
            _checkTypes[nStep] = type;
            _values[nStep] = value == null ? null : new StringWithPos(value, position);
            _upperValues[nStep] = upperValue == null ? null : new StringWithPos(upperValue, position);
            _precisions[nStep] = string.IsNullOrEmpty(precision) ? null : new StringWithPos(precision, position);
            _failureModes[nStep] = failureMode;
            _positions[nStep] = position;
        }

        internal void ProvideLanguageModel(ILanguageModelBuilder3 builder, ISequenceStatement seqStruct, List<string[]> inits, List<IStatement> initErrors)
        {
            ITestTableLMPosition pos = APEnvironment.LMPosition;
            if (string.IsNullOrEmpty(_type))
            {
                seqStruct.AddStatement(LMCommon.CreateErrorPragma(builder, _varTypePosition, Strings.Error_NoTypeForInput0Declared, _variable));
                return;
            }
            ICompiledType varType = LMCompiledTypes.GetCompiledType(builder, _type);
            ICompiledType intType = LMCompiledTypes.GetCompiledType(builder, "INT");
            string prefix = LMCompiledTypes.GetPrefix(varType);
            string stDefault = LMCompiledTypes.GetDefaultValue(varType);
            LMPositionColumns column = LMPositionColumns.StepTest_DurationOrAssignmentOrExpression;

            // Compare type (CheckType.None where the step checks nothing).
            string st = "e" + _columnName + "CompareType";
            seqStruct.AddStatement(builder.CreatePragmaStatement2(builder.CreateExprementPosition(pos.GetPragmaPos(_varTypePosition, column)), string.Format(LMPreparedAttributes.TESTCOMPARETYPEFOR, _variable)));
            seqStruct.AddStatement(builder.CreateSimpleVariableDeclarationStatement(builder.CreateExprementPosition(pos.GetVarDeclPos(_varTypePosition, column)), st, intType));
            int?[] types = new int?[_checkTypes.Length];
            for (int i = 0; i < types.Length; i++)
                types[i] = _checkTypes[i].HasValue ? (int?)(int)_checkTypes[i].Value : null;
            inits.Add(LMCommon.CreateInitArrayNullable(string.Format("{0} := {{0}}{{1}}", st), types, (int)CheckType.None, _positions, column));

            AddValues(builder, seqStruct, inits, prefix + _columnName + "Reference", LMPreparedAttributes.TESTREFERENCEVALUE, varType, _values, stDefault, column);
            if (!LMCommon.AllNull(_upperValues))
                AddValues(builder, seqStruct, inits, prefix + _columnName + "ReferenceUpper", LMPreparedAttributes.TESTREFERENCEUPPERVALUE, varType, _upperValues, stDefault, column);
            if (!LMCommon.AllNull(_precisions))
                AddValues(builder, seqStruct, inits, prefix + _columnName + "Precision", LMPreparedAttributes.TESTREFERENCEPRECISION, varType, _precisions, stDefault, column);

            // Failure mode per step (Fail where none is set).
            st = "e" + _columnName + "FailureMode";
            seqStruct.AddStatement(builder.CreatePragmaStatement2(null, string.Format(LMPreparedAttributes.TESTFAILUREMODEFOR, _variable)));
            seqStruct.AddStatement(builder.CreateSimpleVariableDeclarationStatement(null, st, intType));
            int?[] modes = new int?[_failureModes.Length];
            for (int i = 0; i < modes.Length; i++)
                modes[i] = _failureModes[i].HasValue ? (int?)(int)_failureModes[i].Value : null;
            inits.Add(LMCommon.CreateInitArrayNullable(string.Format("{0} := {{0}}{{1}}", st), modes, (int)FailureMode.Fail, _positions, column));
        }

        private void AddValues(ILanguageModelBuilder3 builder, ISequenceStatement seqStruct, List<string[]> inits, string stName, string stAttribute, ICompiledType varType, StringWithPos[] values, string stDefault, LMPositionColumns column)
        {
            seqStruct.AddStatement(builder.CreatePragmaStatement2(null, string.Format(stAttribute, _variable)));
            seqStruct.AddStatement(builder.CreateSimpleVariableDeclarationStatement(null, stName, varType));
            inits.Add(LMCommon.CreateInitArrayString(string.Format("{0} := {{0}}{{1}}", stName), values, stDefault, column));
        }
    }
}
