using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.TestManager.Attributes
{
	/// <summary>
	/// Attribute keys for objects controlled by the Test Manager.
	/// </summary>
    [ReleasedClass()]
    public static class TestAttributes
    {
        /// <summary>The key for the test group name (a <see cref="string"/>) which a test object belongs to.</summary>
        public const string TEST = "test";
        /// <summary>The key for a boolean flag signalling that the decorated object is a multi test.</summary>
        public const string MULTITEST = "multitest";
        /// <summary>The key for the index of the test case in the test group which the decorated object belongs to.</summary>
        public const string TESTCASEINDEX = "testcaseindex";
        /// <summary>The key for a numeric code describing the comparison mode for the decorated object (e.g. test string).</summary>
        public const string TESTCOMPARETYPEFOR = "testcomparetypefor";
        /// <summary>The key for the index of the expression in the step that this condition (<see cref="TestAttributes.TESTCUSTOMCONDITIONS"/> or <see cref="TestAttributes.TESTINVARIANTS"/>) belongs to.</summary>
        public const string TESTEXPRESSIONINDEX = "testexpressionindex";
        /// <summary>The key for the reference value in the expression that is attached.</summary>
        public const string TESTREFERENCEVALUE = "testreferencevalue";
        /// <summary>The key for the interval reference upper value in the expression that is attached.</summary>
        public const string TESTREFERENCEUPPERVALUE = "testreferenceuppervalue";
        /// <summary>The key for the reference precision of the expression that is attached.</summary>
        public const string TESTREFERENCEPRECISION = "testreferenceprecision";
        /// <summary>The key for the maximum step duration.</summary>
        public const string TESTSTEPDURATION = "teststepduration";
        /// <summary>The key for the duration count of the step.</summary>
        public const string TESTSTEPDURATIONCOUNT = "teststepdurationcount";
        /// <summary>The key for the duration time of the step.</summary>
        public const string TESTSTEPDURATIONTIME = "teststepdurationtime";
        /// <summary>The key for the duration condition of the step.</summary>
        public const string TESTSTEPDURATIONCONDITION = "teststepdurationcondition";
        /// <summary>The key for a doCall command.</summary>
        public const string TESTDOCALL = "testdocall";
        /// <summary>The key for a step description.</summary>
        public const string TESTSTEPDESCRIPTION = "teststepdescription";
        /// <summary>The key for a boolean flag signalling that expected differences in the test should be ignored.</summary>
        public const string TESTIGNOREVALUE = "testignorevalue";
        /// <summary>The key for the left hand side of a forced or overwritten variable assignment.</summary>
        public const string TESTASSIGNVALUEFOR = "testassignvaluefor";
        /// <summary>The key for a boolean flag identifying an activation step.</summary>
        public const string TESTASSIGNACTIVEFOR = "testassignactivefor";
        /// <summary>The key for the index of the decorated statement in the test step.</summary>
        public const string TESTSTATEMENTINDEX = "teststatementindex";
        /// <summary>The key for the minimal acceptable duration time.</summary>
        public const string TESTSTEPDURATIONMINTIME = "teststepdurationmintime";
        /// <summary>The key for the maximum acceptable duration time.</summary>
        public const string TESTSTEPDURATIONMAXTIME = "teststepdurationmaxtime";
        /// <summary>The key for the minimal acceptable duration count.</summary>
        public const string TESTSTEPDURATIONMINCOUNT = "teststepdurationmincount";
        /// <summary>The key for the maximum acceptable duration count.</summary>
        public const string TESTSTEPDURATIONMAXCOUNT = "teststepdurationmaxcount";
        /// <summary>The key for the <see cref="IMultipartDataAccess"/> holding a failure mode for test step durations.</summary>
        public const string TESTSTEPDURATIONFAILUREMODE ="teststepdurationfailuremode";
        /// <summary>The key for the parameter name for the execution of a stand-alone test case (either the test case name or a numeric test case index in the script).</summary>
        public const string TESTPARAMETERSOURCE = "testparametersource";
        /// <summary>The key for a boolean flag signalling whether a test executes inherited test action lists from its base test cases.</summary>
        public const string TESTEXECUTEINHERITED = "testexecuteinherited";
        /// <summary>The key for the verbose name of a test case.</summary>
        public const string TESTCASENAME = "testcasename";
        /// <summary>The key for a test case time out value. Not persisted in the current version.</summary>
        public const string TESTCASETIMEOUT = "testcasetimeout";
        /// <summary>The key for the test case count. Not persisted in the current version.</summary>
        public const string TESTCASECOUNT = "testcasecount";
        /// <summary>The key for the category of the test case.</summary>
        public const string TESTCATEGORY = "testcategory";
        /// <summary>The key for the group name of the test case.</summary>
        public const string TESTCASEGROUP = "testcasegroup";
        /// <summary>The key for the time out value for the test case group. Not persisted in the current version.</summary>
        public const string TESTCASEGROUPTIMEOUT = "testcasegrouptimeout";
        /// <summary>The key for a boolean flag signalling whether a test should conclude its execution after a test case has run at all (given <see cref="TESTFAILUREMODE"/> only)</summary>
        public const string TESTEXECUTESERIALIZED = "testexecuteserialized";

        /// <summary>Informational key for a DocO parameter container.</summary>
        public const string TESTPARAMETERTABLE = "testparametertable";
        /// <summary>Informational key for a test with test equipment setups.</summary>
        public const string TESTEES = "testees";
        /// <summary>The key for a step description (done especially for a test expression in the step).</summary>
        public const string TESTDESCRIPTION = "testdescription";
        /// <summary>The key for multi-part data collection of the condition. Read <see cref="PELTELOR.ElreVia.TestManager.ITestStepCondition"/> for the description.</summary>
        public const string TESTCUSTOMCONDITIONS = "testcustomconditions";
        /// <summary>The key for multi-part data collection of the invariants in a step. Read <see cref="PELTELOR.ElreVia.TestManager.ITestStepCondition"/> for the description.</summary>
        public const string TESTINVARIANTS = "testinvariants";
        /// <summary>The key for multi-part data collection of the initializations in a step.</summary>
        public const string TESTINITIALIZATIONS = "testinitializiations";
        /// <summary>The key for multi-part data collection of the forces and overwrites in a step.</summary>
        public const string TESTFORCES = "testforces";
        /// <summary>The key for multi-part data collection of the failure modes per test case.</summary>
        public const string TESTFAILUREMODE = "testfailuremode";
        /// <summary>The key for a multi-part data collection of the test case start expression.</summary>
        public const string TESTCASESTARTEXPRESSION = "testcasestartexpression";
        /// <summary>The key for a multi-part data collection of the test case end expression.</summary>
        public const string TESTCASEENDEXPRESSION = "testcaseendexpression";
        /// <summary>The key for a multi-part data collection of the step execution start expression.</summary>
        public const string TESTSTEPEXECUTIONSTARTEXP = "teststepexecutionstartexpression";
        /// <summary>The key for a multi-part data collection of the step execution end expression.</summary>
        public const string TESTSTEPEXECUTIONENDEXP = "teststepexecutionendexpression";
        /// <summary>The key for multi-part data collection of test custom statements in teststeps.</summary>
        public const string TESTCUSTOMSTATEMENTS = "testcustomstatements";
        /// <summary>The key for multi-part data collection of the test execution mode that is valid for test step execution.</summary>
        public const string TESTFAILUREMODEFOR = "testfailuremodefor";
    }
}
