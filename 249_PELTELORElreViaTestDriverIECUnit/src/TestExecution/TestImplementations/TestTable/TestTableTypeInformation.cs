/*
 * Reads the attributes on the variables of a test table type's signature and turns them into a map
 * of which variable plays which column role. It then emits Structured Text methods that walk the
 * table at run time. The constructor puts each single-role column (test case index, step duration
 * and its limits, call flag, name, description) into a field. It rejects a second variable that
 * claims the same role, and it collects CheckVariable and WriteVariable objects per target in
 * dictionaries that are created on first mention. Attribute errors are gathered and raised
 * together once the ignore-value columns are linked. The Create methods read these fields to build
 * prvCheckDuration, prvFindIndexOfTestCase, prvFindNextTestStep and prvGetTestCaseInfo through
 * Utilities.CreatePOUMethod.
 */
using System;
using System.Collections.Generic;
using System.Text;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.MethodObject;
using PELTELOR.ElreVia.TestManager.Execution;
using System.Text.RegularExpressions;


namespace PELTELOR.ElreVia.TestDriverIECUnitTest.TestAgent.TestExecution.TestImplementations.TestTable
{
    /// <summary>
    /// Class, which holds specific informations about an IEC testtable.
    /// </summary>
    class TestTableTypeInformation
    {
        private readonly string _typeName;
        private readonly string _typePath;

        /// <summary>
        /// Each single-role field holds the OrgName of the variable that carries the matching
        /// attribute. Null means no variable claimed the role, and these null checks are what the
        /// generated code and the Has properties rely on.
        /// </summary>
        readonly string _variableTestCaseIndex;
        readonly string _variableStepDuration;
        readonly string _variableStepDurationCount;
        readonly string _variableStepDurationTime;
        readonly string _variableStepDurationCondition;
        readonly string _variableDoCall;
        readonly string _variableTestCaseName;
        readonly string _variableStepDescription;

        readonly string _variableStepDurationMinTime;
        readonly string _variableStepDurationMaxTime;
        readonly string _variableStepDurationMinCount;
        readonly string _variableStepDurationMaxCount;
        readonly string _variableStepDurationFailureMode;

        /// <summary>
        /// Expression and statement index attributes may appear on several variables, so they are
        /// collected in declaration order instead of being rejected as duplicates.
        /// </summary>
        readonly List<string> _columsExpressionIndex = new List<string>();
        readonly List<string> _columsStatementIndex = new List<string>();
        /// <summary>
        /// Keyed by the attribute value, which is the name of the target being written or checked.
        /// Every attribute that names the same target updates the same entry.
        /// </summary>
        readonly Dictionary<string, WriteVariable> _writeVars = new Dictionary<string, WriteVariable>();
        readonly Dictionary<string, CheckVariable> _checkVars = new Dictionary<string, CheckVariable>();
        /// <summary>
        /// Compare instance names already given out by GetInstanceName, so that no two
        /// CheckVariables get the same instance name.
        /// </summary>
        readonly HashSet<string> _checkVarInstances = new HashSet<string>();


        public TestTableTypeInformation(ISignature signature)
        {
            _typeName = signature.OrgName;
            _typePath = Utilities.GetNameOfSignature(signature);

            // Errors from every attribute are collected instead of stopping at the first one, so
            // one exception at the end reports all of them.
            StringBuilder sbErrors = new StringBuilder();
            // Maps the name of each variable tagged testignorevalue to its attribute value. It is
            // resolved only after all variables are read, because the reference or value variable
            // it points to may appear later in the signature.
            Dictionary<string, string> ignoreVars = new Dictionary<string, string>();
            foreach (IVariable VarObject in signature.All)
            {
                string stVariable = VarObject.OrgName;
                foreach (string attr in VarObject.Attributes)
                {
                    // For the attributes whose names end in "for", and for testreferencevalue and
                    // the other reference attributes, this value names the target variable. For
                    // the single-role attributes it is not used.
                    string stAttr = VarObject.GetAttributeValue(attr);
                    // Only TestAttributeException is caught, including the ones thrown by the
                    // write-once setters of WriteVariable. After such an error the loop goes on
                    // with the next attribute.
                    try
                    {
                        switch (attr)
                        {
                            // The single-role cases all follow one rule: the first variable wins,
                            // and a later one becomes an error line that names both. For example,
                            // if a and b both carry testcaseindex, a is kept and the error reports
                            // b as rejected because a is already set.
                            case "testcaseindex":
                                if(_variableTestCaseIndex == null)
                                {
                                    _variableTestCaseIndex = stVariable;
                                }
                                else
                                {
                                    throw new TestAttributeException(attr, Strings.Error_Reject0ForTheTestCaseIndexBecauseItIsAlreadySetTo1,
                                        stVariable, _variableTestCaseIndex);
                                }
                                break;
                            case "testcomparetypefor":
                                // GetCheckVariable creates the entry on first use, so attributes
                                // for the same target can be spread over several variables in any
                                // order.
                                GetCheckVariable(stAttr).CompareType = stVariable;
                                break;
                            case "testexpressionindex":
                                _columsExpressionIndex.Add(stVariable);
                                break;
                            case "testreferencevalue":
                              {
                                  CheckVariable cv = GetCheckVariable(stAttr);
                                  cv.ReferenceValue = stVariable;
                                  // The type of the reference variable is stored along with its
                                  // name.
                                  cv.TypeOfReferenceValue = VarObject.Type;
                              }
                              break;
                            case "testreferenceuppervalue":
                                GetCheckVariable(stAttr).ReferenceUpperValue = stVariable;
                                break;
                            case "testreferenceprecision":
                                GetCheckVariable(stAttr).ReferencePrecision = stVariable;
                                break;
                            case "teststepduration":
                                if(_variableStepDuration == null)
                                {
                                    _variableStepDuration = stVariable;
                                }
                                else
                                {
                                    throw new TestAttributeException(attr, Strings.Error_Reject0ForTheStepDurationBecauseItIsAlreadySetTo1,
                                        stVariable, _variableStepDuration);
                                }
                                break;
                            case "teststepdurationcount":
                                if(_variableStepDurationCount == null)
                                {
                                    _variableStepDurationCount = stVariable;
                                }
                                else
                                {
                                    throw new TestAttributeException(attr, Strings.Error_Reject0ForTheStepDurationByCountBecauseItIsAlreadySet,
                                        stVariable, _variableStepDurationCount);
                                }
                                break;
                            case "teststepdurationtime":
                                if(_variableStepDurationTime == null)
                                {
                                    _variableStepDurationTime = stVariable;
                                }
                                else
                                {
                                    throw new TestAttributeException(attr, Strings.Error_Reject0ForTheStepDurationByTimeBecauseItIsAlreadySet,
                                        stVariable, _variableStepDurationTime);
                                }
                                break;
                            case "teststepdurationcondition":
                                if(_variableStepDurationCondition == null)
                                {
                                    _variableStepDurationCondition = stVariable;
                                }
                                else
                                {
                                    throw new TestAttributeException(attr, Strings.Error_Reject0ForTheStepDurationByConditionBecauseItIsAlready,
                                        stVariable, _variableStepDurationCondition);
                                }
                                break;
                            case "testdocall":
                                if(_variableDoCall == null)
                                {
                                    _variableDoCall = stVariable;
                                }
                                else
                                {
                                    throw new TestAttributeException(attr, Strings.Error_Reject0ForTheDoCallBecauseItIsAlreadySetTo1,
                                        stVariable, _variableDoCall);
                                }
                                break;
                            case "testcasename":
                                if(_variableTestCaseName == null)
                                {
                                    _variableTestCaseName = stVariable;
                                }
                                else
                                {
                                    throw new TestAttributeException(attr, Strings.Error_Reject0ForTheTestCaseNameBecauseItIsAlreadySetTo1,
                                        stVariable, _variableTestCaseName);
                                }

                                break;
                            case "teststepdescription":
                                if(_variableStepDescription == null)
                                {
                                    _variableStepDescription = stVariable;
                                }
                                else
                                {
                                    throw new TestAttributeException(attr, Strings.Error_Reject0ForTheStepDescriptionBecauseItIsAlreadySetTo,
                                        stVariable, _variableStepDescription);
                                }
                                break;
                            case "testignorevalue":
                                // Keyed by the tagged variable's own name, with the attribute
                                // value as the ignore value; this is looked up after the loop.
                                ignoreVars.Add(stVariable, stAttr);
                                break;
                            case "testassignvaluefor":
                                {
                                    // The value variable's type is kept so that IsBoolAssign can
                                    // inspect it later. A second testassignvaluefor for the same
                                    // target throws from the setter and ends up as an error line.
                                    WriteVariable wv = GetWriteVariable(stAttr);
                                    wv.ValueVariable = stVariable;
                                    wv.TypeOfValue = VarObject.Type;
                                }
                                break;
                            case "testassignactivefor":
                                GetWriteVariable(stAttr).ValueActiveForVariable = stVariable;
                                break;
                            case "testfailuremodefor":
                                GetCheckVariable(stAttr).FailureMode = stVariable;
                                break;
                            case "teststatementindex":
                                _columsStatementIndex.Add(stVariable);
                                break;
                            case "teststepdurationmintime":
                                if(_variableStepDurationMinTime == null)
                                {
                                    _variableStepDurationMinTime = stVariable;
                                }
                                else
                                {
                                    throw new TestAttributeException(attr, Strings.Error_Reject0ForTheStepDurationByMinTimeConditionBecauseIt,
                                        stVariable, _variableStepDurationMinTime);
                                }
                                break;
                            case "teststepdurationmaxtime":
                                if(_variableStepDurationMaxTime == null)
                                {
                                    _variableStepDurationMaxTime = stVariable;
                                }
                                else
                                {
                                    throw new TestAttributeException(attr, Strings.Error_Reject0ForTheStepDurationByMaxTimeConditionBecauseIt,
                                        stVariable, _variableStepDurationMaxTime);
                                }
                                break;
                            case "teststepdurationmincount":
                                if(_variableStepDurationMinCount == null)
                                {
                                    _variableStepDurationMinCount = stVariable;
                                }
                                else
                                {
                                    throw new TestAttributeException(attr, Strings.Error_Reject0ForTheStepDurationByMinCountConditionBecause,
                                        stVariable, _variableStepDurationMinCount);
                                }
                                break;
                            case "teststepdurationmaxcount":
                                if(_variableStepDurationMaxCount == null)
                                {
                                    _variableStepDurationMaxCount = stVariable;
                                }
                                else
                                {
                                    throw new TestAttributeException(attr, Strings.Error_Reject0ForTheStepDurationByMaxCountConditionBecause,
                                        stVariable, _variableStepDurationMaxCount);
                                }
                                break;
                            case "teststepdurationfailuremode":
                                if(_variableStepDurationFailureMode == null)
                                {
                                    _variableStepDurationFailureMode = stVariable;
                                }
                                else
                                {
                                    throw new TestAttributeException(attr, Strings.Error_Reject0ForTheFailureModeOfTheStepDurationBecauseItIs,
                                        stVariable, _variableStepDurationFailureMode);
                                }
                                break;
                        }
                    }
                    catch (TestAttributeException ex)
                    {
                        sbErrors.AppendLine(ex.Message);
                    }
                }
            }

            // Links the ignore columns now that every check and write is known. A check without a
            // reference value, or a write without a value variable, is skipped.
            foreach (CheckVariable cv in _checkVars.Values)
            {
                string ignoreValue;
                if (cv.HasReferenceValue && ignoreVars.TryGetValue(cv.ReferenceValue, out ignoreValue))
                    cv.IgnoreValue = ignoreValue;
            }

            foreach (WriteVariable wv in _writeVars.Values)
            {
                string ignoreValue;
                if (!string.IsNullOrEmpty(wv.ValueVariable) && ignoreVars.TryGetValue(wv.ValueVariable, out ignoreValue))
                    wv.IgnoreValue = ignoreValue;
            }

            // Raised only after the whole signature has been scanned, so every attribute problem
            // in the type appears in one message.
            if (sbErrors.Length > 0)
                throw new TestFailedException(Strings.Error_TheFollowingErrorsWereFoundInTheDUT01, signature.OrgName, sbErrors.ToString());
        }

        public string TestCaseIndex { get { return _variableTestCaseIndex; } }
        public IEnumerable<CheckVariable> CheckVariables { get { return _checkVars.Values; } }
        public IEnumerable<WriteVariable> WriteVariables { get { return _writeVars.Values; } }
        public IEnumerable<string> ExpressionIndexes { get { return _columsExpressionIndex; } }

        /// <summary>
        /// Returns the existing write entry for the target, or registers a new one, so that all
        /// attributes for one target meet in one object.
        /// </summary>
        private WriteVariable GetWriteVariable(string name)
        {
            WriteVariable wv;
            if (!_writeVars.TryGetValue(name, out wv))
            {
                wv = new WriteVariable(name);
                _writeVars.Add(name, wv);
            }

            return wv;
        }

        /// <summary>
        /// Unlike a write, a new check also reserves a unique compare instance name derived from
        /// its target. A repeat lookup does not reserve another name.
        /// </summary>
        private CheckVariable GetCheckVariable(string name)
        {
            CheckVariable cv;
            if (!_checkVars.TryGetValue(name, out cv))
            {
                string instanceName = GetInstanceName(name);
                cv = new CheckVariable(name, instanceName);
                _checkVars.Add(name, cv);
            }

            return cv;
        }

        /// <summary>
        /// Asks every write and every check to validate itself and joins their reasons line by
        /// line. stError is null exactly when the method returns true; with no writes or checks the
        /// result is true.
        /// </summary>
        public bool IsConfigValid(out string stError)
        {
            StringBuilder sb = new StringBuilder();
            string stErrorReason;
            foreach (WriteVariable wvWrite in _writeVars.Values)
            {
                if (!wvWrite.IsConfigValid(out stErrorReason))
                    sb.AppendLine(stErrorReason);
            }

            foreach (CheckVariable cvCheck in _checkVars.Values)
            {
                if (!cvCheck.IsConfigValid(out stErrorReason))
                    sb.AppendLine(stErrorReason);
            }

            stError = sb.Length > 0 ? sb.ToString() : null;
            return stError == null;
        }

        public string TypePath
        {
            get { return _typePath; }
        }

        public string CallVariable
        {
            get { return _variableDoCall; }
        }

        public string DescriptionVariable
        {
            get { return _variableStepDescription; }
        }

        /// <summary>
        /// True when the table needs a custom condition to be evaluated, either because expression
        /// index columns exist or because a step duration condition column is set.
        /// </summary>
        public bool RequiresCustomConditions
        {
            get { return _columsExpressionIndex.Count > 0 || !string.IsNullOrEmpty(_variableStepDurationCondition); }
        }

        public bool HasTestCaseIndex
        {
            get { return !string.IsNullOrEmpty(_variableTestCaseIndex); }
        }

        public bool HasCheckVariables
        {
            get { return _checkVars.Count > 0; }
        }

        public bool HasWriteVariables
        {
            get { return _writeVars.Count > 0; }
        }

        public bool HasExpressionIndexes
        {
            get { return _columsExpressionIndex.Count > 0; }
        }

        /// <summary>
        /// True as soon as any check is a bool compare or has a compare type. An empty set of
        /// checks gives false.
        /// </summary>
        public bool NeedsCompareFBs
        {
            get {
                foreach (CheckVariable cv in _checkVars.Values)
                {
                    if (cv.IsBoolCompare || cv.HasCompareType)
                        return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Builds "fbCompare" followed by the target name with every non-word character removed,
        /// then appends 1, 2 and so on until the name is unused. Example: targets a.b and ab both
        /// strip to ab and give fbCompareab and fbCompareab1.
        /// </summary>
        private string GetInstanceName(string stVariable)
        {
            string stInstanceName = "fbCompare" + s_invalidChars.Replace(stVariable, "");

            int i = 0;

            string stResult = stInstanceName;
            while (_checkVarInstances.Contains(stResult))
            {
                i++;
                stResult = stInstanceName + i;
            }

            _checkVarInstances.Add(stResult);
            return stResult;
        }

        /// <summary>
        /// Generates the method that decides, once per call, whether the current step ends. The
        /// body first counts the cycle. If a step duration mode column exists, a CASE on it
        /// follows, with Single always present and a branch for each other configured column.
        /// Otherwise the first configured of count, time or condition is used alone. With none of
        /// them, the step ends once diCycleCount exceeds 1.
        /// </summary>
        public IPOUMethodObject CreateMethodCheckDuration(out string stMethodName)
        {
            stMethodName = "prvCheckDuration";

            const string stMethodHeader =
@"METHOD PROTECTED prvCheckDuration
VAR_INPUT
END_VAR
VAR
	tTimeDiff: TIME;
END_VAR
";

            StringBuilder checkDurationBody = new StringBuilder();
            // All generated checks read their column values from the current table row.
            const string record = "pTable[diTableIndex]";
            // The counter is raised before any comparison. With a count column value of 3,
            // diCycleCount > 3 first holds on the call that raises it to 4.
            checkDurationBody.Append(@"diCycleCount := diCycleCount + 1;

");
            if (!string.IsNullOrEmpty(_variableStepDuration))
            {
                // The CASE has no ELSE, so a mode value without a generated branch matches
                // nothing, and that call leaves eState unchanged.
                checkDurationBody.AppendFormat(
@"CASE {0}.{1} OF
TM.DURATION.Single:
	IF diCycleCount > 1 THEN
		eState := TM.TestState.EXIT_TESTSTEP;
	END_IF
", record, _variableStepDuration);

                if (!string.IsNullOrEmpty(_variableStepDurationCount))
                {
                    checkDurationBody.AppendFormat(
@"TM.DURATION.RepeatCount:
	IF diCycleCount > {0}.{1} THEN
		eState := TM.TestState.EXIT_TESTSTEP;
	END_IF
", record, _variableStepDurationCount);
                }

                if (!string.IsNullOrEmpty(_variableStepDurationTime))
                {
                    // Elapsed time is measured from tStartTime, and the step ends when it reaches
                    // the row's time value; for example, T#500MS ends the step on the first call
                    // at or after 500 ms.
                    checkDurationBody.AppendFormat(
@"TM.DURATION.TimeSpan:
	IF (TIME() - tStartTime) >= {0}.{1} THEN
		eState := TM.TestState.EXIT_TESTSTEP;
	END_IF
", record, _variableStepDurationTime);
                }

                if (!string.IsNullOrEmpty(_variableStepDurationCondition))
                {
                    checkDurationBody.AppendLine("TM.DURATION.Condition:");

                    checkDurationBody.Append(CreateCodeForCheckCondCustomCondition(record));

                }

                checkDurationBody.AppendLine("END_CASE");
            }
            else if (!string.IsNullOrEmpty(_variableStepDurationCount))
            {
                checkDurationBody.AppendFormat(@"IF diCycleCount > {0}.{1} THEN
	eState := TM.TestState.EXIT_TESTSTEP;
END_IF
", record, _variableStepDurationCount);
            }
            else if (!string.IsNullOrEmpty(_variableStepDurationTime))
            {
                checkDurationBody.AppendFormat(@"IF (TIME() - tStartTime) >= {0}.{1} THEN
	eState := TM.TestState.EXIT_TESTSTEP;
END_IF
", record, _variableStepDurationTime);
            }
            else if (!string.IsNullOrEmpty(_variableStepDurationCondition))
            {
                checkDurationBody.Append(CreateCodeForCheckCondCustomCondition(record));
            }
            else
            {
                checkDurationBody.Append(
                    @"IF diCycleCount > 1 THEN
	eState := TM.TestState.EXIT_TESTSTEP;
END_IF
");
            }

            return Utilities.CreatePOUMethod(stMethodHeader, checkDurationBody.ToString());
        }


        /// <summary>
        /// The generated code scans rows diBeginIndex to diEndIndex for the first row whose test
        /// case index column equals diTestCaseIndex. Without EXIT the FOR loop leaves diTableIndex
        /// beyond diEndIndex, so the range check after it tells a hit from a miss. A miss sets
        /// ERROR with NO_SUCH_TESTCASE and the AbortTestRun failure mode.
        /// </summary>
        public IPOUMethodObject CreateMethodFindIndexOfTestCase(out string stMethodName)
        {
            stMethodName = "prvFindIndexOfTestCase";
            string stMethodHeader =
@"METHOD PROTECTED prvFindIndexOfTestCase
VAR_INPUT
END_VAR
";
            string stMethodBody =
               string.Format(@"FOR diTableIndex := diBeginIndex TO diEndIndex BY 1 DO
	IF pTable[diTableIndex].{0} = diTestCaseIndex THEN
		EXIT;
	END_IF
END_FOR

IF diTableIndex >= diBeginIndex AND  diTableIndex <= diEndIndex THEN
	eState := TM.TestState.ENTER_TESTCASE;
ELSE
	eState := TM.TestState.ERROR;
	SetErrorVar(eError := TM.UT_ERROR.NO_SUCH_TESTCASE, eFailureMode := TM.FAILUREMODE.AbortTestRun);
END_IF
", _variableTestCaseIndex);


            return Utilities.CreatePOUMethod(stMethodHeader, stMethodBody);
        }

        /// <summary>
        /// The generated code moves to the next row and stays in the test case only while that row
        /// is in range and has the same test case index. Otherwise it exits the test case, so the
        /// rows of one case must be contiguous.
        /// </summary>
        public IPOUMethodObject CreateMethodFindNextTestStep(out string stMethodName)
        {
            stMethodName = "prvFindNextTestStep";
            string methodHeader =
@"METHOD PROTECTED prvFindNextTestStep
VAR_INPUT
END_VAR
";
            string methodBody =
               string.Format(@"diTableIndex := diTableIndex + 1;	
IF diTableIndex <= diEndIndex THEN
	IF pTable[diTableIndex].{0} <> diTestCaseIndex THEN
		eState := TM.TestState.EXIT_TESTCASE;
	ELSE
		eState := TM.TestState.ENTER_TESTSTEP;
	END_IF
ELSE
	eState := TM.TestState.EXIT_TESTCASE;
END_IF
", _variableTestCaseIndex);

            return Utilities.CreatePOUMethod(methodHeader, methodBody);
        }

        /// <summary>
        /// The name is resolved in this order. With a name column and an index column, it comes
        /// from the first row that matches diTestCaseIndex, or is an empty string if none matches.
        /// With a name column and no index column, it comes from row diBeginIndex. Without a name
        /// column, the fallback text is used.
        /// </summary>
        public IPOUMethodObject CreateMethodGetTestCaseInfo(out string stMethodName, string stTestCaseNameAttributeFallback)
        {
            stMethodName = "prvGetTestCaseInfo";
            const string stMethodHeader =
@"METHOD PROTECTED prvGetTestCaseInfo
VAR_INPUT
END_VAR
VAR
	diIndex : DINT;
END_VAR
";
            StringBuilder sbBody = new StringBuilder();
            if(!string.IsNullOrEmpty(_variableTestCaseName))
            {
                if (HasTestCaseIndex)
                {
                    sbBody.AppendFormat(
                        @"FOR diIndex := diBeginIndex TO diEndIndex BY 1 DO
	IF pTable[diIndex].{0} = diTestCaseIndex THEN
		EXIT;
	END_IF
END_FOR

IF diIndex >= diBeginIndex AND  diIndex <= diEndIndex THEN
	wsTestCaseName := pTable[diIndex].{1};
ELSE
	wsTestCaseName := """";
END_IF
", _variableTestCaseIndex, _variableTestCaseName);
                }
                else
                {
                    sbBody.AppendFormat(
                        @"wsTestCaseName := pTable[diBeginIndex].{0};
", _variableTestCaseName);
                }
            }
            else
            {
               // The fallback is placed between double quotes, so the generated line assigns it as
               // a literal to wsTestCaseName.
               sbBody.Append(@"wsTestCaseName := """ + stTestCaseNameAttributeFallback + @""";");
            }

            return Utilities.CreatePOUMethod(stMethodHeader, sbBody.ToString());
        }

        public bool HasStatementIndexes
        {
            get
            {
                return _columsStatementIndex.Count > 0;
            }
        }

        public IEnumerable<string> StatementIndexes
        {
            get { return _columsStatementIndex; }
        }

        /// <summary>
        /// Builds the condition check used by prvCheckDuration. A row whose condition column is 0
        /// ends after one cycle, like Single. Otherwise the maximum limits are checked first, then
        /// testee.CheckCustomCondition is called, and if it returns true the minimum limits are
        /// checked before the step ends. Each limit is generated only when its column exists, and
        /// at run time it applies only when the row value is above zero.
        /// </summary>
        private string CreateCodeForCheckCondCustomCondition(string stTableRow)
        {
            string stFailureMode;
            // Limit failures use the row's failure mode column when one is configured, and
            // otherwise the tester's eDefaultFailureMode.
            if (string.IsNullOrEmpty(_variableStepDurationFailureMode))
                stFailureMode = "eDefaultFailureMode";
            else
                stFailureMode = string.Format("{0}.{1}", stTableRow, _variableStepDurationFailureMode);

            StringBuilder sb = new StringBuilder();
            sb.AppendFormat(@"	IF {0}.{1} = 0 THEN
		IF diCycleCount > 1 THEN
			eState := TM.TestState.EXIT_TESTSTEP;
		END_IF
	ELSE
		tTimeDiff := TIME() - tStartTime;

", stTableRow, _variableStepDurationCondition);

            // The maximum checks run before the condition, so passing the limit fails the step
            // even if the condition never becomes true. Example: with a maximum time of T#2S and
            // 2.5 s elapsed, eState becomes ERROR and the method returns.
            if (!string.IsNullOrEmpty(_variableStepDurationMaxTime))
            {
                sb.AppendFormat(
@"		(* If the maximal time is passed then the test step has failed. *)
		IF {0}.{1} > T#0S AND tTimeDiff > {0}.{1} THEN
			SetErrorVarsForFailedMaxTimeCustomCond(lMaxTime := {0}.{1}, eFailureMode := {2});
			eState := TM.TestState.ERROR;
			RETURN;		
		END_IF

", stTableRow, _variableStepDurationMaxTime, stFailureMode);
            }

            if (!string.IsNullOrEmpty(_variableStepDurationMaxCount))
            {
                sb.AppendFormat(
@"		(* If the maximal cycle count is passed then the test step has failed. *)
		IF {0}.{1} > 0 AND diCycleCount > {0}.{1} THEN
			SetErrorVarsForFailedMaxCyclesCustomCond(diMaxCycleCount := {0}.{1}, eFailureMode := {2});
			eState := TM.TestState.ERROR;
			RETURN;		
		END_IF

", stTableRow, _variableStepDurationMaxCount, stFailureMode);
            }

            

            sb.AppendFormat(
@"		(* Condition became TRUE *)
		IF testee.CheckCustomCondition(diIndex := {0}.{1}, pTester := THIS) THEN
", stTableRow, _variableStepDurationCondition);

            // The minimum checks run only once the condition is true. With a minimum count of 5
            // and the condition true at cycle 3, the step fails for ending too early.
            if (!string.IsNullOrEmpty(_variableStepDurationMinTime))
            {
                sb.AppendFormat(
@"			(* If it happend before the minimal time then the test step has failed. *)
			IF {0}.{1} > T#0S AND tTimeDiff < {0}.{1} THEN
				SetErrorVarsForFailedMinTimeCustomCond(lMinTime := {0}.{1}, eFailureMode := {2});
				eState := TM.TestState.ERROR;
                RETURN;
			END_IF
", stTableRow, _variableStepDurationMinTime, stFailureMode);
            }

            if (!string.IsNullOrEmpty(_variableStepDurationMinCount))
            {
                sb.AppendFormat(
@"			(* If it happend before the minimal cycle count then the test step has failed. *)
			IF {0}.{1} > 0 AND diCycleCount < {0}.{1} THEN			
				SetErrorVarsForFailedMinCyclesCustomCond(diMinCycleCount := {0}.{1}, eFailureMode := {2});
				eState := TM.TestState.ERROR;
                RETURN;
            END_IF
", stTableRow, _variableStepDurationMinCount, stFailureMode);
            }

            // Reached only when the condition is true and no minimum limit failed; the following
            // lines close the condition IF and then the outer IF on the condition column.
            sb.Append(
@"
            eState := TM.TestState.EXIT_TESTSTEP;
		END_IF
");
            sb.Append(@"	END_IF
");
            return sb.ToString();
        }

        /// <summary>
        /// Matches any non-word character, so the generated instance names contain only letters,
        /// digits and underscores.
        /// </summary>
        private static Regex s_invalidChars = new Regex(@"\W");
    }

    /// <summary>
    /// Describes one write target: the variable that holds its value and an optional variable that
    /// marks it active. Both are write-once, and a second assignment throws TestAttributeException,
    /// which the constructor of TestTableTypeInformation turns into an error line.
    /// </summary>
    class WriteVariable : AbstractVariable
    {
        private string _valueVariable;
        private string _valueActiveForVariable;

        public WriteVariable(string stVariable)
            : base(stVariable)
        {
        }

        public string ValueVariable
        {
            get { return _valueVariable; }
            set
            {
                if (_valueVariable == null)
                {
                    _valueVariable = value;
                }
                else
                {
                    throw new TestAttributeException("testcomparetypefor", Strings.Error_Reject0ForTheCompareValueOf1BecauseItIsAlreadySetTo, value, _variable, _valueVariable);
                }
            }
        }

        public string ValueActiveForVariable
        {
            get { return _valueActiveForVariable; }
            set
            {
                if (_valueActiveForVariable == null)
                {
                    _valueActiveForVariable = value;
                }
                else
                {
                    throw new TestAttributeException("testcomparetypefor", Strings.Error_Reject0ForTheAssignActiveOf1BecauseItIsAlreadySetTo, value, _variable, _valueActiveForVariable);
                }
            }
        }

        public IType TypeOfValue
        {
            get { return _typeOfValue;  }
            set { _typeOfValue = value; }
        }

        /// <summary>
        /// Only a missing value variable makes a write invalid; the active flag is optional.
        /// </summary>
        public override bool IsConfigValid(out string stError)
        {
            if (string.IsNullOrEmpty(_valueVariable))
            {
                stError = Strings.Error_NoValueVariableDefined;
                return false;
            }

            stError = null;
            return true;
        }

        /// <summary>
        /// True only for a user-defined value type that implements IUserdefType2 and whose name
        /// expression ends with BoolAssign, compared without regard to case. A null type, a
        /// different type class or a type without IUserdefType2 gives false.
        /// </summary>
        public bool IsBoolAssign
        {
            get
            {
                if(_typeOfValue != null && _typeOfValue.Class == TypeClass.Userdef)
                {
                    IUserdefType2 dutAssign = _typeOfValue as IUserdefType2;                    
                    return dutAssign != null && dutAssign.NameExpression.ToString().EndsWith(
                        "BoolAssign", StringComparison.InvariantCultureIgnoreCase);
                }

                return false;
            }
        }
    }
}
