// Missing code of part 197 (the IEC unit test element of the test manager; its string resources were not shipped),
// written for this build with the texts the part's code looks up.
namespace PELTELOR.ElreVia.TestDriverIECUnitTestWin
{
    internal static class Strings
    {
        internal static string AssertFuncArrayBased_NameSchema => "AssertArray_{0}_{1}";
        internal static string AssertFuncValueBased_NameSchema => "Assert_{0}_{1}";
        internal static string CmdAddIecUnitTest_Name => "Add IEC Unit Test";
        internal static string CmdInsertIecUnitTest_Name => "Insert IEC Unit Test";
        internal static string ColumnNameCompany => "Company";
        internal static string ColumnNameName => "Name";
        internal static string ColumnNameVersion => "Version";
        internal static string Dialog_AddAssertFunction_Type_ValueBased => "Function comparing single values";
        internal static string Dialog_AddAssertFuntion_Type_ArrayBased => "Procedure comparing arrays";
        internal static string Dialog_AddTestPou_Type_ExtendTmBaseMultitest => "Extends TM_BaseMultiTest";
        internal static string Dialog_AddTestPou_Type_ExtendTmTestCase => "Extends TM_TestCase";
        internal static string Error_AssertWizard_DatatypeMayNotBeEmpty => "The data type may not be empty.";
        internal static string Error_AssertWizard_TypeOfAssertionMayNotBeEmpty => "The type of the assertion may not be empty.";
        internal static string Error_CannotAddASequenceElementToTheSelectedNode => "Cannot add a sequence element to the selected node.";
        internal static string Error_TheSequenceElementHasNotTheNecessaryTypeITestScriptIecUnitTestX => "The sequence element is no ITestScriptIecUnitTest4.";
        internal static string Error_TheUsedTestmanagerImplementationDoesNotSupportIecUnit => "The test manager in use does not support IEC unit tests.";
        internal static string Error_TheValueOfTheDeviceReadTimeoutIsNoValidNumber => "The value of the device read timeout is no valid number.";
        internal static string Error_TheValueOfTheLoginRetriesIsNoValidNumber => "The value of the login retries is no valid number.";
        internal static string Factory_Assertion_Description => "Creates an assertion function for IEC unit tests.";
        internal static string Factory_Assertion_Name => "Assertion Function";
        internal static string Factory_TestPou_Description => "Creates a test POU for IEC unit tests.";
        internal static string Factory_TestPou_Name => "Test POU";
        internal static string PageName_IecUnitTest => "IEC Unit Test";
        internal static string Result_TestCancelled => "The test run was canceled.";
        internal static string TitlePostfix_IecUnitTest => " (IEC Unit Test)";
        internal static string Title_IecUnitTest => "IEC Unit Test";
    }
}
