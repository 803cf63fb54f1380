/*
 * Builds the Structured Text source for a test driven by a parameter table, an array of structures
 * whose rows supply inputs and expected values. The constructor reads the array's attributes and
 * checks them against the TestTableTypeInformation for the row type. CreatePOUs then creates two
 * function blocks that refer to each other: a tester, extending TM.TestTableExecutorMTC or
 * TM.TestTableExecutorSTC, and a testee that extends the tested block and receives generated
 * helper methods as child nodes. The tester's step method calls those testee helpers, and each
 * helper is added under the same field or flag that makes the step method call it. Every method
 * builder returns Utilities.CreatePOUMethod built from a declaration string and a body string.
 */
using System;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.MethodObject;
using PELTELOR.ElreVia.ObjectsWin;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.STObject;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.VarDeclObject;

namespace PELTELOR.ElreVia.TestDriverIECUnitTest.TestAgent.TestExecution.TestImplementations.TestTable
{
    internal partial class TestTableInformation
    {
        /// <summary>
        /// Dotted path of the table variable, made from the parent path and the variable's original
        /// name. It also serves as the hash code source and as the ToString text.
        /// </summary>
        private readonly string _variablePath;
        /// <summary>
        /// Array bounds taken from the literal lower and upper borders of the single dimension. The
        /// constructor rejects any border that is not a literal.
        /// </summary>
        private readonly long _lowerBorder;
        private readonly long _upperBorder;
        private readonly string _name;
        private readonly string _description;
        private readonly long _caseTimeout;
        /// <summary>
        /// Number of test cases from 'testcasecount', default 1. A value above 1 needs a test case
        /// index column in the row type.
        /// </summary>
        private readonly long _count;
        private readonly bool _executeSerialized;
        private readonly string _groupName;
        private readonly string _groupTimeout;
        private readonly string[] _categories;
        /// <summary>
        /// Failure mode from 'testfailuremode', converted by Utilities.ConvertStringToFailureMode.
        /// </summary>
        private readonly FailureMode _failureMode;
        /// <summary>
        /// Testee names split from 'testees' on ';' or a line break.
        /// </summary>
        private readonly string[] _testees;

        /// <summary>
        /// Each entry in these arrays is one Structured Text fragment split from its attribute on
        /// ';' or a line break. For conditions and statements, the 1-based position of an entry is
        /// the CASE label that a table index column selects.
        /// </summary>
        private readonly string[] _customConditions;
        private readonly string[] _invariants;
        private readonly string[] _forces;
        /// <summary>
        /// Entries of the form 'variable := MODE' that override the default failure mode for single
        /// variables inside GetFailureMode.
        /// </summary>
        private readonly string[] _failureModeFor;
        private readonly string[] _customStatements;

        /// <summary>
        /// Raw Structured Text expressions, or null when the attribute is absent. They are pasted
        /// unchanged into the enter and exit test case methods and around the testee call.
        /// </summary>
        private readonly string _exprStartTestCase;
        private readonly string _exprEndTestCase;
        private readonly string _exprBeforeTesteeCall;
        private readonly string _exprAfterTesteeCall;

        /// <summary>
        /// Prefix joined with an uppercased type class name to form the tcCurrentValue and
        /// tcReferenceValue arguments in CheckVariables. For example, a BOOL compare gives
        /// '__SYSTEM.TYPE_CLASS.TYPE_BOOL'.
        /// </summary>
        public const string TYPE_CLASS_PREFIX = "__SYSTEM.TYPE_CLASS.TYPE_";

        /// <summary>
        /// Describes the columns of the table's row type: which columns are write, check,
        /// statement-index and expression-index columns, and whether compare function blocks are
        /// needed.
        /// </summary>
        private readonly TestTableTypeInformation _tableTypeInfo;

        /// <summary>
        /// Reads every attribute first and validates afterwards. Any failure throws
        /// TestFailedException, so a constructed instance always has a one-dimensional array with
        /// literal borders, a name and a valid row type configuration.
        /// </summary>
        public TestTableInformation(IVariable variable, TestTableTypeInformation tableTypeInfo, string stParentPath)
        {
            _tableTypeInfo = tableTypeInfo;

            // Only array-typed variables can hold table rows. The cast on the next line relies on
            // this check having passed.
            if (variable.Type.Class != TypeClass.Array) { throw new TestFailedException(Strings.Error_TheVariableIsNotAnArray, variable.OrgName); }

            var array = variable.Type as IArrayType;
            // Multi-dimensional arrays are rejected because the generated code indexes rows with a
            // single index, pTable[diTableIndex].
            if (array.Dimensions.Length != 1) { throw new TestFailedException(Strings.Error_TheArrayHasMoreThanOneDimension, variable.OrgName); }

            // The borders must be compile-time literals so their values can be read here. A border
            // written as a constant name or an expression fails this check.
            var literal = array.Dimensions[0].LowerBorder as ILiteralExpression;
            if (literal == null) { throw new TestFailedException(Strings.Error_TheLowerBorderOfTheArrayIsNotALiteral); }
            _lowerBorder = literal.LongValue;

            literal = array.Dimensions[0].UpperBorder as ILiteralExpression;
            if (literal == null) { throw new TestFailedException(Strings.Error_TheUpperBorderOfTheArrayIsNotALiteral); }
            _upperBorder = literal.LongValue;

            // For example, a parent path 'PLC_PRG' and a variable 'aTable' give 'PLC_PRG.aTable'.
            _variablePath = stParentPath + "." + variable.OrgName;
            // 'testparametertable' is the only required attribute. It names the test and is part
            // of the generated tester name.
            _name = variable.GetAttributeValue("testparametertable");
            if (_name == null) { throw new TestFailedException(Strings.Error_TheNameOfTheTestTableIsMissing); }
            _testees = Utilities.SplitOptionalStringArray(variable.GetAttributeValue("testees"), new[] { ";", Environment.NewLine });
            _description = variable.GetAttributeValue("testdescription");
            // Defaults apply when the attribute is missing: timeout 0, count 1.
            _caseTimeout = Utilities.GetOptionalLongAttribute(variable, "testcasetimeout", 0);
            _count = Utilities.GetOptionalLongAttribute(variable, "testcasecount", 1);
            // Only the presence of 'testexecuteserialized' counts, not its value.
            _executeSerialized = variable.HasAttribute("testexecuteserialized");
            _categories = Utilities.SplitOptionalStringArray(variable.GetAttributeValue("testcategory"), new[] { ";" });
            _groupName = variable.GetAttributeValue("testcasegroup");
            _groupTimeout = variable.GetAttributeValue("testcasegrouptimeout");
            _customConditions = Utilities.SplitStringBySemicolonOrNewLine(variable.GetAttributeValue("testcustomconditions"));
            _invariants = Utilities.SplitStringBySemicolonOrNewLine(variable.GetAttributeValue("testinvariants"));
            _forces = Utilities.SplitStringBySemicolonOrNewLine(variable.GetAttributeValue("testforces"));
            _failureMode = Utilities.ConvertStringToFailureMode(variable.GetAttributeValue("testfailuremode"));
            _failureModeFor = Utilities.SplitStringBySemicolonOrNewLine(variable.GetAttributeValue("testfailuremodefor"));
            _customStatements = Utilities.SplitStringBySemicolonOrNewLine(variable.GetAttributeValue("testcustomstatements"));

            // These four expressions stay null when their attribute is missing. The generators
            // test them with IsNullOrEmpty.
            _exprStartTestCase = variable.GetAttributeValue("testcasestartexpression");
            _exprEndTestCase = variable.GetAttributeValue("testcaseendexpression");
            _exprBeforeTesteeCall = variable.GetAttributeValue("teststepexecutionstartexpression");
            _exprAfterTesteeCall = variable.GetAttributeValue("teststepexecutionendexpression");

            // The row type is validated only after all attributes are read, and its error text is
            // appended to the message.
            string stErrors;
            if (!_tableTypeInfo.IsConfigValid(out stErrors))
            {
                throw new TestFailedException(Strings.Error_TheFollowingErrorSWereFoundInTheDeclarationOfTheDUT + stErrors);
            }

            // The row type references custom conditions, so at least one condition must be given.
            // Otherwise every CheckCustomCondition call would fall into the CASE's ELSE branch.
            if (_tableTypeInfo.RequiresCustomConditions && _customConditions.Length == 0)
            {
                throw new TestFailedException(Strings.Error_TheTestTableReferencesCustomConditionsButNoneAreSpecified);
            }

            // With several test cases the executor needs a column that tells which case a row
            // belongs to. For example, 'testcasecount' := '3' with no such column throws here.
            if (_count > 1 && !_tableTypeInfo.HasTestCaseIndex)
            {
                throw new TestFailedException(Strings.Error_TheTestCaseCountIsGreaterThan1ButTheTestTableHasNoColumn);
            }

            // This check keeps the testee's ExecuteCustomStatement method present whenever
            // prvExecuteTestStep calls it, because the testee gets that method only when custom
            // statements exist.
            if (_tableTypeInfo.HasStatementIndexes && _customStatements.Length == 0)
            {
                throw new TestFailedException(Strings.Error_TheTestTableReferencesCustomStatementsButNoneAreSpecified);
            }
        }

        public string Variable { get { return _variablePath; } }
        public string Name { get { return _name; } }
        public string Description { get { return _description; } }
        public string[] Testees { get { return _testees; } }
        public TestTableTypeInformation TestTableType { get { return _tableTypeInfo; } }

        /// <summary>
        /// Stays null until a caller assigns it through the setter.
        /// </summary>
        public string GeneratedPouName { get; set; }

        /// <summary>
        /// The hash comes from the variable path alone, so two instances built for the same path
        /// hash alike.
        /// </summary>
        public override int GetHashCode()
        {
            return _variablePath.GetHashCode();
        }

        public override string ToString()
        {
            return _variablePath;
        }

        /// <summary>
        /// Both names are computed before anything is created, because each POU refers to the
        /// other: the tester declares 'testee' with the testee type, and the testee methods take a
        /// POINTER TO the tester. The tester name goes back through stTesterName.
        /// </summary>
        public void CreatePOUs(IecUnitTestContext context, string stTestee, bool bExecuteSerialized, out string stTesterName)
        {
            Guid guidFolder;
            // Non-word characters are removed before the name is passed to GetUniqueName. For
            // example, testee 'Lib.FB_Motor' with table name 'Speed Table' gives
            // 'LibFB_MotorSpeedTable'.
            var stTesterName2 = APEnvironment.ObjectMgr.GetUniqueName(context.ProjectHandle, Guid.Empty, Guids.POUNamespace, Regex.Replace(stTestee + _name, "\\W", ""), out guidFolder);
            var stTesteeName = APEnvironment.ObjectMgr.GetUniqueName(context.ProjectHandle, Guid.Empty, Guids.POUNamespace, Regex.Replace(stTestee + "Testee", "\\W", ""), out guidFolder);

            stTesterName = stTesterName2; //pass to caller
            // The tester is created first and the testee second, and both use the names resolved
            // above.
            CreateTesterPOU(context, stTesterName, stTesteeName, bExecuteSerialized);
            CreateTesteePOU(context, stTestee, stTesteeName, stTesterName);
        }

        private string CreateTesterDeclaration(string stPouName, string stTestee, bool bExecuteSerialized)
        {
            var sb = new StringBuilder();
            sb.AppendLine("{attribute 'test' := 'multitest'}");
            // The case name combines the table name with the testee, so tables run against several
            // testees stay apart, for example 'Speed (FB_Motor)'.
            sb.AppendLine(string.Format("{{attribute 'testcasename' := '{0} ({1})'}}", _name, stTestee));
            if (_caseTimeout > 0) { sb.AppendLine(string.Format("{{attribute 'testcasetimeout' := '{0}'}}", _caseTimeout)); }
            if (_count > 1) { sb.AppendLine(string.Format("{{attribute 'testcasecount' := '{0}'}}", _count)); }
            if (_categories.Length != 0) { sb.AppendLine(string.Format("{{attribute 'testcategory' := '{0}'}}", string.Join(",", _categories))); }
            // Serialized execution is switched on by either the table attribute or the caller's
            // flag.
            if (_executeSerialized || bExecuteSerialized) { sb.AppendLine("{attribute 'testexecuteserialized'}"); }
            if (!string.IsNullOrEmpty(_groupName)) { sb.AppendLine(string.Format("{{attribute 'testcasegroup' := '{0}'}}", _groupName)); }
            if (!string.IsNullOrEmpty(_groupTimeout)) { sb.AppendLine(string.Format("{{attribute 'testcasegrouptimeout' := '{0}'}}", _groupTimeout)); }
            // The base class suffix is MTC when the row type has a test case index column and STC
            // otherwise.
            sb.AppendFormat(
@"FUNCTION_BLOCK PUBLIC {0} EXTENDS TM.TestTableExecutor{1}
VAR_INPUT
END_VAR
VAR_OUTPUT
END_VAR
VAR
	xInit : BOOL := TRUE;
	testee : {2};
	pTable : POINTER TO {3};
END_VAR
", stPouName, _tableTypeInfo.HasTestCaseIndex ? "MTC" : "STC", stTestee, _tableTypeInfo.TypePath);

            return sb.ToString();
        }

        /// <summary>
        /// Builds an IF/ELSIF chain that maps variable names to failure modes. Every path falls
        /// back to eDefaultFailureMode, so the method always assigns its return value.
        /// </summary>
        private IPOUMethodObject CreateMethodGetFailureMode(out string stMethodName)
        {
            stMethodName = "GetFailureMode";
            var stDeclaration =
@"METHOD PUBLIC GetFailureMode : TM.FAILUREMODE
VAR_INPUT
	wsVariable : WSTRING;
END_VAR
";

            var sb = new StringBuilder();
            if (_failureModeFor.Length != 0)
            {
                bool bFirst = true;
                foreach (var stEntry in _failureModeFor)
                {
                    // An entry is used only if splitting on ':=' gives exactly two non-empty
                    // parts. Other entries are skipped without an error.
                    var kvp = stEntry.Split(new[] { ":=" }, StringSplitOptions.RemoveEmptyEntries);
                    if (kvp.Length == 2)
                    {
                        // For example, 'rSpeed := WARNING' as the first valid entry emits 'IF
                        // wsVariable = "rSpeed" THEN GetFailureMode := TM.FAILUREMODE.WARNING;'.
                        // Later valid entries use ELSIF.
                        sb.AppendFormat("{0} wsVariable = {1} THEN\r\n\tGetFailureMode := TM.FAILUREMODE.{2};\r\n", bFirst ? "IF" : "ELSIF", string.Format("\"{0}\"", kvp[0].Trim()), kvp[1].Trim());
                        bFirst = false;
                    }
                }
                // If every entry was malformed, no IF was opened, so only the default assignment
                // is emitted.
                sb.AppendLine(bFirst ? "GetFailureMode := eDefaultFailureMode;" : "ELSE\r\n\tGetFailureMode := eDefaultFailureMode;\r\nEND_IF\r\n");
            }
            else
            {
                sb.AppendLine("GetFailureMode := eDefaultFailureMode;");
            }

            return Utilities.CreatePOUMethod(stDeclaration, sb.ToString());
        }

        /// <summary>
        /// Fixes the order of one step for the current row: forces, writes, custom statements, the
        /// before expression, the testee call, the after expression, invariants, custom conditions
        /// and variable checks. Each check sets eState to ERROR and returns at its first failure,
        /// so later checks in that step do not run.
        /// </summary>
        private IPOUMethodObject CreateMethodExecuteTestStep(out string stMethodName)
        {
            stMethodName = "prvExecuteTestStep";
            var stDeclaration =
@"METHOD PROTECTED prvExecuteTestStep
VAR_INPUT
END_VAR
";

            var sb = new StringBuilder();
            // Every generated column access goes through this row expression. diTableIndex is not
            // declared in this code and is expected to come from the executor base class.
            var stTableRow = "pTable[diTableIndex]";

            // Forces are written before table values, so a table write to the same variable in
            // this step wins.
            if (_forces.Length != 0)
            {
                sb.Append("(* Forces *)\r\ntestee.WriteForces();\r\n\r\n");
            }

            if (_tableTypeInfo.HasWriteVariables)
            {
                sb.AppendFormat("(* Write variables *)\r\ntestee.WriteVariables(ADR({0}));\r\n\r\n", stTableRow);
            }

            // A statement index of 0 or below in a row means no statement, so only positive
            // indexes call into the testee.
            if (_tableTypeInfo.HasStatementIndexes)
            {
                sb.AppendLine("(* Execute custom statements *)");
                foreach (var stIndexVariable in _tableTypeInfo.StatementIndexes)
                {
                    sb.AppendFormat("IF {0}.{1} > 0 THEN\r\n\tIF NOT testee.ExecuteCustomStatement(diIndex := {0}.{1}, pTester := THIS) THEN\r\n\t\teState := TM.TestState.ERROR;\r\n\t\tRETURN;\r\n\tEND_IF\r\nEND_IF\r\n", stTableRow, stIndexVariable);
                }
                sb.AppendLine();
            }

            if (!string.IsNullOrEmpty(_exprBeforeTesteeCall))
            {
                sb.AppendFormat("(* Custom expression before testee *)\r\n{0};\r\n\r\n", _exprBeforeTesteeCall);
            }

            // With a call column, the testee runs only in rows where that BOOL cell is TRUE.
            // Without one, the testee runs on every step.
            if (!string.IsNullOrEmpty(_tableTypeInfo.CallVariable))
            {
                sb.AppendFormat("(* Call testee *)\r\nIF {0}.{1} THEN\r\n\ttestee();\r\nEND_IF\r\n\r\n", stTableRow, _tableTypeInfo.CallVariable);
            }
            else
            {
                sb.Append("(* Call testee *)\r\ntestee();\r\n\r\n");
            }

            if (!string.IsNullOrEmpty(_exprAfterTesteeCall))
            {
                sb.AppendFormat("(* Custom expression after testee *)\r\n{0};\r\n\r\n", _exprAfterTesteeCall);
            }

            // Invariants are checked after the testee has run and before the table expressions and
            // values are compared.
            if (_invariants.Length != 0)
            {
                sb.Append("(* Check invariants *)\r\nIF NOT testee.CheckInvariants(THIS) THEN\r\n\teState := TM.TestState.ERROR;\r\n\tRETURN;\r\nEND_IF\r\n\r\n");
            }

            // These calls dispatch through CheckCustomCondition using the 1-based index stored in
            // the row.
            if (_tableTypeInfo.HasExpressionIndexes)
            {
                sb.AppendLine("(* Check expressions *)");
                foreach (var stIndexVariable in _tableTypeInfo.ExpressionIndexes)
                {
                    // An unknown index already set its error inside CheckCustomCondition, so
                    // SetErrorVarsForFailedExpression is called only for a condition that
                    // evaluated to FALSE.
                    sb.AppendFormat("IF {0}.{1} > 0 THEN\r\n\tIF NOT testee.CheckCustomCondition(diIndex := {0}.{1}, pTester := THIS) THEN\r\n\t\tif eError <> TM.UT_ERROR.NO_SUCH_CUSTOMCONDITION THEN\r\n\t\t\tSetErrorVarsForFailedExpression(diIndex := {0}.{1}, eFailureMode := eDefaultFailureMode);\r\n\t\tEND_IF\r\n\t\teState := TM.TestState.ERROR;\r\n\t\tRETURN;\r\n\tEND_IF\r\nEND_IF\r\n", stTableRow, stIndexVariable);
                }
                sb.AppendLine();
            }

            // Value checks come last and run after all other checks have passed.
            if (_tableTypeInfo.HasCheckVariables)
            {
                sb.AppendFormat("(* Check variables *)\r\nIF NOT testee.CheckVariables(pTableRow := ADR({0}), pTester := THIS) THEN\r\n\teState := TM.TestState.ERROR;\r\n\tRETURN;\r\nEND_IF\r\n", stTableRow);
            }

            return Utilities.CreatePOUMethod(stDeclaration, sb.ToString());
        }

        #region Testee

        /// <summary>
        /// Creates the testee function block and then adds only the helper methods the table needs.
        /// The conditions here match the ones under which prvExecuteTestStep and the enter hooks
        /// call those helpers.
        /// </summary>
        public void CreateTesteePOU(IecUnitTestContext context, string stTestee, string stTesteeName, string stTester)
        {
            var iPOUObject = APEnvironment.CreatePOUObject();
            var iTextVarDeclObject = (ITextVarDeclObject)iPOUObject.Interface;
            System.Diagnostics.Trace.Assert(iTextVarDeclObject != null, "POUObject has no TextVarDeclObject");
            // The declaration extends the tested block and holds one compare block instance per
            // check column that has a reference value.
            iTextVarDeclObject.TextDocument.Text = CreateTesteeDeclaration(stTesteeName, stTestee);

            var iSTImplObject = APEnvironment.CreateSTImplementationObject();
            iPOUObject.Implementation = iSTImplObject;
            // Calling the testee runs only the base body, so the derived block behaves like the
            // tested block.
            iSTImplObject.TextDocument.Text = "SUPER^();";

            // The methods below are attached to this node, so they become methods of the testee
            // POU.
            var pousubnode = context.FolderNode.AddNode(Guid.NewGuid(), iPOUObject, stTesteeName, -1);

            if (_customConditions.Length != 0)
            {
                var stMethodName = "";
                var iMethodObject = CreateMethodCheckCustomCondition(stTester, out stMethodName);
                pousubnode.AddNode(Guid.NewGuid(), iMethodObject, stMethodName, -1);
            }

            if (_tableTypeInfo.HasCheckVariables)
            {
                var stMethodName = "";
                var iMethodObject = CreateMethodCheckVariables(stTester, out stMethodName);
                pousubnode.AddNode(Guid.NewGuid(), iMethodObject, stMethodName, -1);

                // The reset and init-calc helpers exist only when compare blocks are needed, which
                // is also the only case in which the generated enter hooks call them.
                if (_tableTypeInfo.NeedsCompareFBs)
                {
                    iMethodObject = CreateMethodResetCompares(out stMethodName);
                    pousubnode.AddNode(Guid.NewGuid(), iMethodObject, stMethodName, -1);

                    iMethodObject = CreateMethodInitCalcCompares(out stMethodName);
                    pousubnode.AddNode(Guid.NewGuid(), iMethodObject, stMethodName, -1);
                }
            }

            if (_invariants.Length != 0)
            {
                var stMethodName = "";
                var iMethodObject = CreateMethodCheckInvariants(stTester, out stMethodName);
                pousubnode.AddNode(Guid.NewGuid(), iMethodObject, stMethodName, -1);
            }

            if (_forces.Length != 0)
            {
                var stMethodName = "";
                var iMethodObject = CreateMethodWriteForces(out stMethodName);
                pousubnode.AddNode(Guid.NewGuid(), iMethodObject, stMethodName, -1);
            }

            if (_tableTypeInfo.HasWriteVariables)
            {
                var stMethodName = "";
                var iMethodObject = CreateMethodWriteVariables(out stMethodName);
                pousubnode.AddNode(Guid.NewGuid(), iMethodObject, stMethodName, -1);
            }

            if (_customStatements.Length != 0)
            {
                var stMethodName = "";
                var iMethodObject = CreateMethodExecuteCustomStatement(stTester, out stMethodName);
                pousubnode.AddNode(Guid.NewGuid(), iMethodObject, stMethodName, -1);
            }
        }

        /// <summary>
        /// Adds one instance variable of type TM.&lt;TypeOfCompareFB&gt; for each check variable
        /// with a non-empty reference value. CheckVariables, ResetCompares and InitCalcCompares
        /// call these instances by InstanceName.
        /// </summary>
        private string CreateTesteeDeclaration(string stPouName, string stTestee)
        {
            var sb = new StringBuilder();
            sb.AppendFormat(
@"FUNCTION_BLOCK PUBLIC {0} EXTENDS {1}
VAR_INPUT
END_VAR
VAR_OUTPUT
END_VAR
VAR
", stPouName, stTestee);

            foreach (var var in _tableTypeInfo.CheckVariables)
            {
                if (!string.IsNullOrEmpty(var.ReferenceValue))
                {
                    sb.AppendFormat("\t{0} : TM.{1};\r\n", var.InstanceName, var.TypeOfCompareFB);
                }
            }

            sb.Append("END_VAR\r\n");

            return sb.ToString();
        }

        /// <summary>
        /// Emits a CASE on diIndex with one branch per condition, labelled by its 1-based position.
        /// Unknown indexes return FALSE and set NO_SUCH_CUSTOMCONDITION on the tester, using its
        /// default failure mode.
        /// </summary>
        private IPOUMethodObject CreateMethodCheckCustomCondition(string stTestPou, out string stMethodName)
        {
            stMethodName = "CheckCustomCondition";
            var stDeclaration = string.Format(
@"METHOD PUBLIC CheckCustomCondition : BOOL
VAR_INPUT
	diIndex : DINT;
	pTester : POINTER TO {0};
END_VAR
", stTestPou);

            var sb = new StringBuilder();
            sb.AppendLine("CASE diIndex OF");
            // Labels use the position i + 1 even when entries are skipped, so table indexes stay
            // aligned with the attribute order.
            for (int i = 0; i < _customConditions.Length; i++)
            {
                string stExpression, stComment;
                var stFull = _customConditions[i];
                // Text from '//' onward is kept as a trailing Structured Text comment. For
                // example, 'x > 0 // lower limit' emits '(x > 0 )' followed by '// lower limit'.
                var index = stFull.IndexOf("//");
                if (index >= 0)
                {
                    stComment = stFull.Substring(index);
                    stExpression = stFull.Substring(0, index);
                    // An entry that is only a comment produces no branch, so its index ends in the
                    // ELSE branch and reports a missing condition.
                    if (string.IsNullOrWhiteSpace(stExpression)) { continue; }
                }
                else
                {
                    stExpression = stFull;
                    stComment = "";
                }

                // A whitespace-only entry without a comment becomes a condition that always
                // passes.
                if (string.IsNullOrWhiteSpace(stExpression))
                {
                    sb.AppendFormat("\t{0}:\r\n\t\tCheckCustomCondition := TRUE; {1}\r\n", i + 1, stComment);
                }
                else
                {
                    sb.AppendFormat("\t{0}:\r\n\t\tCheckCustomCondition := ({1}); {2}\r\n", i + 1, stExpression, stComment);
                }
            }
            sb.Append("\tELSE\r\n\t\tCheckCustomCondition := FALSE;\r\n\t\tpTester^.SetErrorVar(eError := TM.UT_ERROR.NO_SUCH_CUSTOMCONDITION, eFailureMode := pTester^.DefaultFailureMode);\r\nEND_CASE\r\n");

            return Utilities.CreatePOUMethod(stDeclaration, sb.ToString());
        }

        /// <summary>
        /// Starts from TRUE and emits one IF block per invariant. The first invariant that fails
        /// reports its own text to the tester and returns FALSE.
        /// </summary>
        private IPOUMethodObject CreateMethodCheckInvariants(string stTestPou, out string stMethodName)
        {
            stMethodName = "CheckInvariants";
            var stDeclaration = string.Format(
@"METHOD PUBLIC CheckInvariants : BOOL
VAR_INPUT
	pTester : POINTER TO {0};
END_VAR
", stTestPou);

            var sb = new StringBuilder();
            sb.AppendLine("CheckInvariants := TRUE;");

            foreach (var stFull in _invariants)
            {
                string stExpression, stComment;
                var index = stFull.IndexOf("//");
                if (index >= 0)
                {
                    stComment = stFull.Substring(index);
                    stExpression = stFull.Substring(0, index);
                    // A comment-only entry is skipped and checks nothing.
                    if (string.IsNullOrWhiteSpace(stExpression)) { continue; }
                }
                else
                {
                    stExpression = stFull;
                    stComment = "";
                }
                // The expression is also embedded as a WSTRING literal for the error report. Each
                // '"' is escaped as '$"' so the literal stays valid Structured Text.
                var stExpr = string.Format("\"{0}\"", stExpression.Replace("\"", "$\""));
                // The trailing comment is placed after THEN, so it stays on the IF line of the
                // generated code.
                sb.AppendFormat("IF NOT ({0}) THEN {2}\r\n\tCheckInvariants := FALSE;\t\r\n\tpTester^.SetErrorVarsForInvariant(wsInvariant := {1}, eFailureMode := pTester^.DefaultFailureMode);\r\n\tRETURN;\r\nEND_IF\r\n\r\n", stExpression, stExpr, stComment);
            }

            return Utilities.CreatePOUMethod(stDeclaration, sb.ToString());
        }

        /// <summary>
        /// Works in two passes. The first feeds the current values into the compare function
        /// blocks. The second checks each column in turn, sets the tester's error variables and
        /// returns FALSE at the first mismatch.
        /// </summary>
        private IPOUMethodObject CreateMethodCheckVariables(string stTestPou, out string stMethodName)
        {
            stMethodName = "CheckVariables";
            var stDeclaration = string.Format(
@"METHOD PUBLIC CheckVariables : BOOL
VAR_INPUT
	pTableRow : POINTER TO {0};
	pTester : POINTER TO {1};
END_VAR
", _tableTypeInfo.TypePath, stTestPou);

            var sb = new StringBuilder();
            sb.Append("CheckVariables := TRUE;\r\n");
            // Inside this method the row comes from the pointer argument instead of from pTable.
            var stTableRow = "pTableRow^";

            // Only BOOL compares and columns with a compare-type column are evaluated by compare
            // blocks. The other check columns are compared inline in the second pass.
            foreach (var var in _tableTypeInfo.CheckVariables)
            {
                if (var.IsBoolCompare)
                {
                    sb.AppendFormat("{0}(xCurrentValue := {1}, eBoolCompare := {2}.{3});\r\n",
                                var.InstanceName, var.Variable, stTableRow, var.ReferenceValue);
                }
                else if (var.HasCompareType)
                {
                    // For example, prefix 'r', variable 'fbAxis.rPos', compare column 'eCmp' and
                    // reference 'rRef' give 'rCurrentValue := fbAxis.rPos, eCheckType :=
                    // pTableRow^.eCmp, rExpectedValue := pTableRow^.rRef'.
                    var stVars = string.Format("{0}CurrentValue := {1}, eCheckType := {2}.{3}, {0}ExpectedValue := {2}.{4}",
                        var.VariablePrefix, var.Variable, stTableRow, var.CompareType, var.ReferenceValue);

                    if (var.HasReferencePrecision)
                    {
                        stVars += string.Format(", {0}Precision := {1}.{2}", var.VariablePrefix, stTableRow, var.ReferencePrecision);
                    }

                    if (var.HasReferenceUpperValue)
                    {
                        stVars += string.Format(", {0}ExpectedUpperValue := {1}.{2}", var.VariablePrefix, stTableRow, var.ReferenceUpperValue);
                    }

                    sb.AppendFormat("{0}({1});\r\n", var.InstanceName, stVars);
                }
            }

            sb.AppendLine();

            // The checks run in column order, and only the first failing column is reported
            // because of RETURN.
            foreach (var var in _tableTypeInfo.CheckVariables)
            {
                var stVariable = string.Format("\"{0}\"", var.Variable);
                // BOOL compares always report BOOL. Other columns uppercase the class name of the
                // reference type, so a class printing as 'Real' gives
                // '__SYSTEM.TYPE_CLASS.TYPE_REAL'.
                var stTypeClass = TYPE_CLASS_PREFIX + (var.IsBoolCompare ? "BOOL" : var.TypeOfReferenceValue.Class.ToString().ToUpperInvariant());

                string stFailureMode;

                // A failure-mode column in the row takes priority. Without one, GetFailureMode on
                // the tester looks up the variable name in the 'testfailuremodefor' mapping.
                if (var.HasFailureMode)
                {
                    stFailureMode = string.Format("{0}.{1}", stTableRow, var.FailureMode);
                }
                else
                {
                    stFailureMode = string.Format("pTester^.GetFailureMode(wsVariable := {0})", stVariable);
                }

                // Compare-block results are read from xResult. FAILED_COMPARE reports both values,
                // and any other error code from the block is passed on through SetErrorVar.
                if (var.IsBoolCompare)
                {
                    // The BOOL reference cell is turned into a WSTRING by TM.BoolCompareToPWS, so
                    // its type class is given as WSTRING instead of BOOL.
                    sb.AppendFormat(
@"IF NOT {0}.xResult THEN
	CheckVariables := FALSE;
	IF {0}.eError = TM.UT_ERROR.FAILED_COMPARE THEN
        pTester^.SetErrorVarsForFailedCheck(wsVariable := {4},
                                            pCurrentValue := ADR({2}), tcCurrentValue := {5},
                                            pReferenceValue := TM.BoolCompareToPWS({1}.{3}), tcReferenceValue := {7},
                                            eFailureMode := {6}
                                            );
	ELSE		
		pTester^.SetErrorVar(eError := {0}.eError, eFailureMode := {6});
	END_IF
	RETURN;
END_IF
", var.InstanceName, stTableRow, var.Variable, var.ReferenceValue, stVariable, stTypeClass, stFailureMode, TYPE_CLASS_PREFIX + "WSTRING");
                    sb.AppendLine();
                }
                else if (var.HasCompareType)
                {
                    sb.AppendFormat(
@"IF NOT {0}.xResult THEN
	CheckVariables := FALSE;
	IF {0}.eError = TM.UT_ERROR.FAILED_COMPARE THEN
        pTester^.SetErrorVarsForFailedCheck(wsVariable := {4},
                                            pCurrentValue := ADR({2}), tcCurrentValue := {5},
                                            pReferenceValue := ADR({1}.{3}), tcReferenceValue := {5},
                                            eFailureMode := {6}
                                            );
	ELSE		
		pTester^.SetErrorVar(eError := {0}.eError, eFailureMode := {6});
	END_IF
	RETURN;
END_IF
", var.InstanceName, stTableRow, var.Variable, var.ReferenceValue, stVariable, stTypeClass, stFailureMode);
                    sb.AppendLine();
                }
                else if (var.HasIgnoreValue)
                {
                    // Columns with an ignore value skip the whole check in rows whose reference
                    // cell equals that value. The nested code follows the same range and precision
                    // forms as the columns without an ignore value.
                    if (var.HasReferenceUpperValue)
                    {
                        if (var.HasReferencePrecision)
                        {
                            // When the lower cell is not above the upper cell, the value must lie
                            // in [lower - precision, upper + precision]. For example, lower 10,
                            // upper 20 and precision 0.5 accept 9.5 through 20.5. A lower cell
                            // above the upper cell takes the ELSE branch with a separate
                            // condition.
                            sb.AppendFormat(
"IF {0}.{2} <> {5} THEN\r\n\tIF {0}.{2} <= {0}.{3} THEN\r\n\t\tIF NOT (({1} >= ({0}.{2} - {0}.{4})) AND ({1} <= ({0}.{3} + {0}.{4}))) THEN\r\n\t\t\tCheckVariables := FALSE;\r\n            pTester^.SetErrorVarsForFailedCheckUpperPrecision(wsVariable := {6},\r\n                                                              pCurrentValue := ADR({1}), tcCurrentValue := {7},\r\n                                                              pLowerRefValue := ADR({0}.{2}), tcLowerRefValue := {7},\r\n                                                              pUpperRefValue := ADR({0}.{3}), tcUpperRefValue := {7},\r\n                                                              pPrecisionValue := ADR({0}.{4}), tcPrecisionValue := {7},\r\n                                                              eFailureMode := {8}\r\n                                                              );\r\n\t\t\tRETURN;\r\n\t\tEND_IF\r\n\tELSE\r\n\t\tIF NOT (({1} > ({0}.{3} + {0}.{4})) OR ({1} < ({0}.{2} - {0}.{4}))) THEN\r\n\t\t\tCheckVariables := FALSE;\r\n            pTester^.SetErrorVarsForFailedCheckUpperPrecision(wsVariable := {6},\r\n                                                              pCurrentValue := ADR({1}), tcCurrentValue := {7},\r\n                                                              pLowerRefValue := ADR({0}.{2}), tcLowerRefValue := {7},\r\n                                                              pUpperRefValue := ADR({0}.{3}), tcUpperRefValue := {7},\r\n                                                              pPrecisionValue := ADR({0}.{4}), tcPrecisionValue := {7},\r\n                                                              eFailureMode := {8}\r\n                                                              );\r\n\t\t\tRETURN;\r\n\t\tEND_IF\r\n\tEND_IF\r\nEND_IF\r\n",
                                stTableRow, var.Variable, var.ReferenceValue, var.ReferenceUpperValue, var.ReferencePrecision, var.IgnoreValue, stVariable, stTypeClass, stFailureMode);
                        }
                        else
                        {
                            sb.AppendFormat(
"IF {0}.{2} <> {4} THEN\r\n\tIF {0}.{2} <= {0}.{3} THEN\r\n\t\tIF NOT (({1} >= {0}.{2}) AND ({1} <= {0}.{3})) THEN\r\n\t\t\tCheckVariables := FALSE;\r\n            pTester^.SetErrorVarsForFailedCheckUpper(wsVariable := {5},\r\n                                                     pCurrentValue := ADR({1}), tcCurrentValue := {6},\r\n                                                     pLowerRefValue := ADR({0}.{2}), tcLowerRefValue := {6},\r\n                                                     pUpperRefValue := ADR({0}.{3}), tcUpperRefValue := {6},\r\n                                                     eFailureMode := {7}\r\n                                                     );\r\n\t\t\tRETURN;\r\n\t\tEND_IF\r\n\tELSE\r\n\t\tIF NOT (({1} > {0}.{3}) OR ({1} < {0}.{2})) THEN\r\n\t\t\tCheckVariables := FALSE;\r\n            pTester^.SetErrorVarsForFailedCheckUpper(wsVariable := {5},\r\n                                                     pCurrentValue := ADR({1}), tcCurrentValue := {6},\r\n                                                     pLowerRefValue := ADR({0}.{2}), tcLowerRefValue := {6},\r\n                                                     pUpperRefValue := ADR({0}.{3}), tcUpperRefValue := {6},\r\n                                                     eFailureMode := {7}\r\n                                                     );\r\n\t\t\tRETURN;\r\n\t\tEND_IF\r\n\tEND_IF\r\nEND_IF\r\n",
                                stTableRow, var.Variable, var.ReferenceValue, var.ReferenceUpperValue, var.IgnoreValue, stVariable, stTypeClass, stFailureMode);
                        }
                    }
                    else if (var.HasReferencePrecision)
                    {
                        // The reference plus or minus the precision bounds the value inclusively.
                        // For example, reference 100 with precision 2 accepts 98 through 102.
                        sb.AppendFormat(
"IF {0}.{2} <> {4} THEN\r\n\tIF NOT (({1} >= ({0}.{2} - {0}.{3})) AND ({1} <= ({0}.{2} + {0}.{3}))) THEN\r\n\t\tCheckVariables := FALSE;\r\n        pTester^.SetErrorVarsForFailedCheckPrecision(wsVariable := {5},\r\n                                                     pCurrentValue := ADR({1}), tcCurrentValue := {6},\r\n                                                     pReferenceValue := ADR({0}.{2}), tcReferenceValue := {6},\r\n                                                     pPrecisionValue := ADR({0}.{3}), tcPrecisionValue := {6},\r\n                                                     eFailureMode := {7}\r\n                                                     );\r\n\t\tRETURN;\r\n\tEND_IF\r\nEND_IF\r\n",
                            stTableRow, var.Variable, var.ReferenceValue, var.ReferencePrecision, var.IgnoreValue, stVariable, stTypeClass, stFailureMode);
                    }
                    else
                    {
                        // With no range and no precision, the check is exact equality with the
                        // reference cell.
                        sb.AppendFormat(
"IF {0}.{2} <> {3} THEN\r\n\tIF NOT ({1} = {0}.{2}) THEN\r\n\t\tCheckVariables := FALSE;\r\n        pTester^.SetErrorVarsForFailedCheck(wsVariable := {4},\r\n                                            pCurrentValue := ADR({1}), tcCurrentValue := {5},\r\n                                            pReferenceValue := ADR({0}.{2}), tcReferenceValue := {5},\r\n                                            eFailureMode := {6}\r\n                                            );\r\n\t\tRETURN;\r\n\tEND_IF\r\nEND_IF\r\n",
                            stTableRow, var.Variable, var.ReferenceValue, var.IgnoreValue, stVariable, stTypeClass, stFailureMode);
                    }
                }
                else if (var.HasReferenceUpperValue)
                {
                    // Same range forms as the ignore-value branch, but always checked.
                    if (var.HasReferencePrecision)
                    {
                        sb.AppendFormat(
"IF {0}.{2} <= {0}.{3} THEN\r\n\tIF NOT (({1} >= ({0}.{2} - {0}.{4})) AND ({1} <= ({0}.{3} + {0}.{4}))) THEN\r\n\t\tCheckVariables := FALSE;\r\n        pTester^.SetErrorVarsForFailedCheckUpperPrecision(wsVariable := {5},\r\n                                                          pCurrentValue := ADR({1}), tcCurrentValue := {6},\r\n                                                          pLowerRefValue := ADR({0}.{2}), tcLowerRefValue := {6},\r\n                                                          pUpperRefValue := ADR({0}.{3}), tcUpperRefValue := {6},\r\n                                                          pPrecisionValue := ADR({0}.{4}), tcPrecisionValue := {6},\r\n                                                          eFailureMode := {7}\r\n                                                          );\r\n\t\tRETURN;\r\n\tEND_IF\r\nELSE\r\n\tIF NOT (({1} > ({0}.{3} + {0}.{4})) OR ({1} < ({0}.{2} - {0}.{4}))) THEN\r\n\t\tCheckVariables := FALSE;\r\n        pTester^.SetErrorVarsForFailedCheckUpperPrecision(wsVariable := {5},\r\n                                                          pCurrentValue := ADR({1}), tcCurrentValue := {6},\r\n                                                          pLowerRefValue := ADR({0}.{2}), tcLowerRefValue := {6},\r\n                                                          pUpperRefValue := ADR({0}.{3}), tcUpperRefValue := {6},\r\n                                                          pPrecisionValue := ADR({0}.{4}), tcPrecisionValue := {6},\r\n                                                          eFailureMode := {7}\r\n                                                          );\r\n\t\tRETURN;\r\n\tEND_IF\r\nEND_IF\r\n",
                            stTableRow, var.Variable, var.ReferenceValue, var.ReferenceUpperValue, var.ReferencePrecision, stVariable, stTypeClass, stFailureMode);
                    }
                    else
                    {
                        sb.AppendFormat(
"IF {0}.{2} <= {0}.{3} THEN\r\n\tIF NOT (({1} >= {0}.{2}) AND ({1} <= {0}.{3})) THEN\r\n\t\tCheckVariables := FALSE;\r\n        pTester^.SetErrorVarsForFailedCheckUpper(wsVariable := {4},\r\n                                                 pCurrentValue := ADR({1}), tcCurrentValue := {5},\r\n                                                 pLowerRefValue := ADR({0}.{2}), tcLowerRefValue := {5},\r\n                                                 pUpperRefValue := ADR({0}.{3}), tcUpperRefValue := {5},\r\n                                                 eFailureMode := {6}\r\n                                                 );\r\n\t\tRETURN;\r\n\tEND_IF\r\nELSE\r\n\tIF NOT (({1} > {0}.{3}) OR ({1} < {0}.{2})) THEN\r\n\t\tCheckVariables := FALSE;\r\n        pTester^.SetErrorVarsForFailedCheckUpper(wsVariable := {4},\r\n                                                 pCurrentValue := ADR({1}), tcCurrentValue := {5},\r\n                                                 pLowerRefValue := ADR({0}.{2}), tcLowerRefValue := {5},\r\n                                                 pUpperRefValue := ADR({0}.{3}), tcUpperRefValue := {5},\r\n                                                 eFailureMode := {6}\r\n                                                 );\r\n\t\tRETURN;\r\n\tEND_IF\r\nEND_IF\r\n",
                            stTableRow, var.Variable, var.ReferenceValue, var.ReferenceUpperValue, stVariable, stTypeClass, stFailureMode);
                    }
                }
                else if (var.HasReferencePrecision)
                {
                    // Inclusive band around the reference: reference 5 with precision 0.1 accepts
                    // 4.9 through 5.1.
                    sb.AppendFormat(
"IF NOT (({1} >= ({0}.{2} - {0}.{3})) AND ({1} <= ({0}.{2} + {0}.{3}))) THEN\r\n\tCheckVariables := FALSE;\r\n    pTester^.SetErrorVarsForFailedCheckPrecision(wsVariable := {4},\r\n                                                 pCurrentValue := ADR({1}), tcCurrentValue := {5},\r\n                                                 pReferenceValue := ADR({0}.{2}), tcReferenceValue := {5},\r\n                                                 pPrecisionValue := ADR({0}.{3}), tcPrecisionValue := {5},\r\n                                                 eFailureMode := {6}\r\n                                                 );\r\n\tRETURN;\r\nEND_IF\r\n",
                        stTableRow, var.Variable, var.ReferenceValue, var.ReferencePrecision, stVariable, stTypeClass, stFailureMode);
                }
                else
                {
                    // The plain case compares the current value with the reference cell for exact
                    // equality.
                    sb.AppendFormat(
"IF NOT ({1} = {0}.{2}) THEN\r\n\tCheckVariables := FALSE;\r\n    pTester^.SetErrorVarsForFailedCheck(wsVariable := {3},\r\n                                        pCurrentValue := ADR({1}), tcCurrentValue := {4},\r\n                                        pReferenceValue := ADR({0}.{2}), tcReferenceValue := {4},\r\n                                        eFailureMode := {5}\r\n                                        );\r\n\tRETURN;\r\nEND_IF\r\n",
                        stTableRow, var.Variable, var.ReferenceValue, stVariable, stTypeClass, stFailureMode);
                }
            }

            return Utilities.CreatePOUMethod(stDeclaration, sb.ToString());
        }

        /// <summary>
        /// Writes each force entry as its own statement line, in the order given in the attribute.
        /// </summary>
        private IPOUMethodObject CreateMethodWriteForces(out string stMethodName)
        {
            stMethodName = "WriteForces";
            var stDeclaration =
@"METHOD PUBLIC WriteForces : BOOL
VAR_INPUT
END_VAR
";

            var sb = new StringBuilder();
            foreach (var stForce in _forces)
            {
                // A semicolon is appended only when the entry has none, so 'xEnable := TRUE'
                // becomes 'xEnable := TRUE;'.
                sb.AppendLine(stForce.Contains(";") ? stForce : stForce + ";");
            }

            return Utilities.CreatePOUMethod(stDeclaration, sb.ToString());
        }

        /// <summary>
        /// Assigns row values to the testee's variables, one block per write column, in column
        /// order.
        /// </summary>
        private IPOUMethodObject CreateMethodWriteVariables(out string stMethodName)
        {
            stMethodName = "WriteVariables";
            var stDeclaration = string.Format(
@"METHOD PUBLIC WriteVariables
VAR_INPUT
	pTableRow : POINTER TO {0};
END_VAR
", _tableTypeInfo.TypePath);

            var stTableRow = "pTableRow^";

            var sb = new StringBuilder();

            foreach (var var in _tableTypeInfo.WriteVariables)
            {
                // A BOOL assign column holds a TM.BOOLASSIGN value that sets, clears or toggles
                // the target. Any other value leaves the target unchanged.
                if (var.IsBoolAssign)
                {
                    sb.AppendFormat(
@"
(* {1}: Assign bool *)
CASE {0}.{2} OF
TM.BOOLASSIGN.SETFALSE:
	{1} := FALSE;
TM.BOOLASSIGN.SETTRUE:
	{1} := TRUE;
TM.BOOLASSIGN.TOGGLE:
	{1} := NOT {1};
END_CASE
", stTableRow, var.Variable, var.ValueVariable);
                }
                else if (var.HasIgnoreValue)
                {
                    // The target is written only in rows whose cell differs from the ignore value.
                    sb.AppendFormat(
@"IF {0}.{3} <> {1} THEN
	{2} := {0}.{3};
END_IF
", stTableRow, var.IgnoreValue, var.Variable, var.ValueVariable);
                }
                else if (!string.IsNullOrEmpty(var.ValueActiveForVariable))
                {
                    // An active-for column gates the write, so the value is assigned only in rows
                    // where that BOOL cell is TRUE.
                    sb.AppendFormat("IF {0}.{1} THEN\r\n\t{2} := {0}.{3};\r\nEND_IF\r\n", stTableRow, var.ValueActiveForVariable, var.Variable, var.ValueVariable);
                }
                else
                {
                    // Without any gating, every row overwrites the target.
                    sb.AppendFormat("{1} := {0}.{2};\r\n", stTableRow, var.Variable, var.ValueVariable);
                }
            }
            sb.AppendLine();

            return Utilities.CreatePOUMethod(stDeclaration, sb.ToString());
        }

        /// <summary>
        /// Calls Reset on the same compare instances that the first pass of CheckVariables drives.
        /// prvEnterTestCase calls it at the start of each case.
        /// </summary>
        private IPOUMethodObject CreateMethodResetCompares(out string stMethodName)
        {
            stMethodName = "ResetCompares";
            var stDeclaration = string.Format(
@"METHOD PUBLIC ResetCompares : BOOL
VAR_INPUT
END_VAR
");

            var sb = new StringBuilder();

            foreach (var var in _tableTypeInfo.CheckVariables)
            {
                if (!var.IsBoolCompare && !var.HasCompareType) { continue; }
                sb.AppendFormat("{0}.Reset();\r\n", var.InstanceName);
            }

            return Utilities.CreatePOUMethod(stDeclaration, sb.ToString());
        }

        /// <summary>
        /// Calls InitCalc on every BOOL or compare-type instance. prvEnterTestStep calls it before
        /// each step.
        /// </summary>
        private IPOUMethodObject CreateMethodInitCalcCompares(out string stMethodName)
        {
            stMethodName = "InitCalcCompares";
            var stDeclaration = string.Format(
@"METHOD PUBLIC InitCalcCompares : BOOL
VAR_INPUT
END_VAR
");

            var sb = new StringBuilder();

            foreach (var var in _tableTypeInfo.CheckVariables)
            {
                if (!var.IsBoolCompare && !var.HasCompareType) { continue; }
                sb.AppendFormat("{0}.InitCalc();\r\n", var.InstanceName);
            }

            return Utilities.CreatePOUMethod(stDeclaration, sb.ToString());
        }

        /// <summary>
        /// Builds the enter hook for a test case. With a start expression, the expression's value
        /// is returned, and the base hook and the compare reset run only when it is TRUE. Without
        /// one, the hook always enters and returns TRUE.
        /// </summary>
        public IPOUMethodObject CreateMethodEnterTestCase(out string stMethodName)
        {
            stMethodName = "prvEnterTestCase";
            var stDeclaration =
@"METHOD PROTECTED prvEnterTestCase : BOOL
VAR_INPUT
END_VAR
";

            var sb = new StringBuilder();

            if (!string.IsNullOrEmpty(_exprStartTestCase))
            {
                if (_tableTypeInfo.NeedsCompareFBs)
                {
                    // The expression is assigned to the return value first, so a FALSE result
                    // skips both SUPER^.prvEnterTestCase and ResetCompares in that call.
                    sb.AppendFormat("prvEnterTestCase := {0};\r\n\r\nIF prvEnterTestCase = TRUE THEN\r\n\tSUPER^.prvEnterTestCase();\r\n\r\n\t(* Reset compare FBs *)\r\n\ttestee.ResetCompares();\r\nEND_IF\r\n", _exprStartTestCase);
                }
                else
                {
                    sb.AppendFormat("prvEnterTestCase := {0};\r\n\r\nIF prvEnterTestCase = TRUE THEN\r\n\tSUPER^.prvEnterTestCase();\r\nEND_IF\r\n", _exprStartTestCase);
                }
            }
            else
            {
                if (_tableTypeInfo.NeedsCompareFBs)
                {
                    // The base hook runs before the compare blocks are reset.
                    sb.Append("SUPER^.prvEnterTestCase();\r\n\r\n(* Reset compare FBs *)\r\ntestee.ResetCompares();\r\n\r\nprvEnterTestCase := TRUE;\r\n");
                }
                else
                {
                    sb.Append("SUPER^.prvEnterTestCase();\r\nprvEnterTestCase := TRUE;\r\n");
                }
            }

            return Utilities.CreatePOUMethod(stDeclaration, sb.ToString());
        }

        /// <summary>
        /// Runs the base hook first and then, when compare blocks are used, InitCalcCompares to
        /// prepare them for the step.
        /// </summary>
        public IPOUMethodObject CreateMethodEnterTestStep(out string stMethodName)
        {
            stMethodName = "prvEnterTestStep";
            var stDeclaration =
@"METHOD PROTECTED prvEnterTestStep
VAR_INPUT
END_VAR
";

            var sb = new StringBuilder();

            if (_tableTypeInfo.NeedsCompareFBs)
            {
                sb.Append("SUPER^.prvEnterTestStep();\r\n\r\n(* Init calculation of compare FBs *)\r\ntestee.InitCalcCompares();\r\n");
            }
            else
            {
                sb.Append("SUPER^.prvEnterTestStep();\r\n");
            }

            return Utilities.CreatePOUMethod(stDeclaration, sb.ToString());
        }

        /// <summary>
        /// Mirrors prvEnterTestCase without compare handling: an end expression decides when the
        /// case ends, and SUPER^.prvExitTestCase runs only when that expression is TRUE.
        /// </summary>
        public IPOUMethodObject CreateMethodExitTestCase(out string stMethodName)
        {
            stMethodName = "prvExitTestCase";
            var stDeclaration =
@"METHOD PROTECTED prvExitTestCase : BOOL
VAR_INPUT
END_VAR
";

            var sb = new StringBuilder();
            if (!string.IsNullOrEmpty(_exprEndTestCase))
            {
                sb.AppendFormat("prvExitTestCase := {0};\r\n\r\nIF prvExitTestCase = TRUE THEN\r\n\tSUPER^.prvExitTestCase();\r\nEND_IF\r\n", _exprEndTestCase);
            }
            else
            {
                sb.Append("SUPER^.prvExitTestCase();\r\nprvExitTestCase := TRUE;\r\n");
            }

            return Utilities.CreatePOUMethod(stDeclaration, sb.ToString());
        }

        /// <summary>
        /// Emits a CASE on diIndex with one branch per statement at its 1-based position, each
        /// returning TRUE. Unknown indexes return FALSE and set NO_SUCH_CUSTOMSTATEMENT on the
        /// tester.
        /// </summary>
        private IPOUMethodObject CreateMethodExecuteCustomStatement(string stTestPou, out string stMethodName)
        {
            stMethodName = "ExecuteCustomStatement";
            var stDeclaration = string.Format(
@"METHOD PUBLIC ExecuteCustomStatement : BOOL
VAR_INPUT
	diIndex : DINT;
	pTester : POINTER TO {0};
END_VAR
", stTestPou);

            var sb = new StringBuilder();
            sb.AppendLine("CASE diIndex OF");
            for (int i = 0; i < _customStatements.Length; i++)
            {
                string stExpression, stComment;
                var stFull = _customStatements[i];
                var index = stFull.IndexOf("//");
                if (index >= 0)
                {
                    stComment = stFull.Substring(index);
                    stExpression = stFull.Substring(0, index);
                    // As in CheckCustomCondition, a comment-only entry produces no label, so its
                    // index reaches the ELSE branch.
                    if (string.IsNullOrWhiteSpace(stExpression)) { continue; }
                }
                else
                {
                    stExpression = stFull;
                    stComment = "";
                }

                // A whitespace-only entry emits a branch with no statement that still returns
                // TRUE.
                if (string.IsNullOrWhiteSpace(stExpression))
                {
                    sb.AppendFormat("\t{0}:\r\n\t\t{1}\r\n\t\tExecuteCustomStatement := TRUE;\r\n", i + 1, stComment);
                }
                else
                {
                    // A ';' is always added after the statement, so 'iCount := iCount + 1' emits
                    // 'iCount := iCount + 1;' followed by any comment.
                    sb.AppendFormat("\t{0}:\r\n\t\t{1}; {2}\r\n\t\tExecuteCustomStatement := TRUE;\r\n", i + 1, stExpression, stComment);
                }
            }
            sb.Append("\tELSE\r\n\t\tExecuteCustomStatement := FALSE;\r\n\t\tpTester^.SetErrorVar(eError := TM.UT_ERROR.NO_SUCH_CUSTOMSTATEMENT, eFailureMode := pTester^.DefaultFailureMode);\r\nEND_CASE\r\n");

            return Utilities.CreatePOUMethod(stDeclaration, sb.ToString());
        }
        #endregion Testee
    }
}
