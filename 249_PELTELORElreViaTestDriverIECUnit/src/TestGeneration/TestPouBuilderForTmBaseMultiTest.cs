/*
 * Builds a multi-test POU from text templates. Each step writes or appends template text to the
 * POU's interface or implementation, and the argument flags decide which parts are included. The
 * comment step sets the interface text, the attribute step appends attribute lines after it, and
 * the declaration step appends the formatted declaration that carries the POU name, so these three
 * must run in that order after Reset. Methods are produced as name and object pairs: the cyclic
 * action method is always added, while the start, reset outputs and abort methods are added only
 * when default methods are requested.
 */
using System.Text;

namespace PELTELOR.ElreVia.TestDriverIECUnitTest.TestAgent.TestGeneration
{
    using PELTELOR.ElreVia.POUObject;
    using PELTELOR.ElreVia.TestDriverIECUnitTest.TestAgent.GenerationUtilities;

    internal class TestPouBuilderForTmBaseMultiTest : TestPouBuilder
    {
        public TestPouBuilderForTmBaseMultiTest(ITestPouFactoryArguments arguments) : base(arguments)
        {
        }

        /// <summary>
        /// This assigns the interface text rather than appending to it, so it must run before the
        /// other interface steps. With comments turned off, the interface keeps its initial text.
        /// </summary>
        public override void BuildPouComments()
        {
            if (m_arguments.AddExplanatoryComments)
            {
                BuiltTestPou.GetTextualInterface().TextDocument.Text = TestPouTemplates.TM_BaseMultiTest_Interface_Comment;
            }
        }

        /// <summary>
        /// Appends the declaration after the comment and attribute lines. string.Format fills the
        /// template's placeholder with TestPouName; the interpolation only copies the template
        /// string.
        /// </summary>
        public override void BuildPouDeclaration()
        {
            BuiltTestPou.GetTextualInterface().TextDocument.Text += string.Format($"{TestPouTemplates.TM_BaseMultiTest_Interface}",
                                                                                   $"{m_arguments.TestPouName}");
        }

        /// <summary>
        /// Appends to the text of the ST implementation made by CreateEmptyTestPou; with the flag
        /// off, the implementation keeps its initial text.
        /// </summary>
        public override void BuildPouImplementation()
        {
            if (m_arguments.AddImplementationTemplate)
            {
                BuiltTestPou.GetTextualImplementation().TextDocument.Text += TestPouTemplates.TM_BaseMultiTest_Implementation;
            }
        }

        /// <summary>
        /// Adds to the list that Reset creates; called without Reset, the list is null and the call
        /// throws.
        /// </summary>
        public override void BuildMandatoryDefaultMethods()
        {
            //fully-fledged IEC multitests need the prvCyclicAction() method
            BuiltTestPouMethods.Add(BuildCyclicActionMethod());
        }

        /// <summary>
        /// The three optional methods are added in a fixed order: start, reset outputs, abort. They
        /// follow the cyclic action method when the mandatory step ran first.
        /// </summary>
        public override void BuildOptionalDefaultMethods()
        {
            if (m_arguments.AddDefaultMethods)
            {
                BuiltTestPouMethods.Add(BuildStartMethod());
                BuiltTestPouMethods.Add(BuildResetOutputsMethod());
                BuiltTestPouMethods.Add(BuildAbortMethod());
            }
        }

        /// <summary>
        /// Every method builder in this class follows one pattern. An optional comment line comes
        /// first, then the interface template line, and together they become the method's interface
        /// text. The implementation template replaces the ST text only when requested. The pair's
        /// Name here is "prvCyclicAction".
        /// </summary>
        private TestPouMethodWithName BuildCyclicActionMethod()
        {
            var methodDeclaration = new StringBuilder();
            if (m_arguments.AddExplanatoryComments)
                methodDeclaration.AppendLine(TestPouTemplates.TM_BaseMultiTest_MethodCyclicAction_Comment);
            methodDeclaration.AppendLine(TestPouTemplates.TM_BaseMultiTest_MethodCyclicAction_Interface);

            var pouMethod = CreateEmptyTestPouMethod();
            pouMethod.GetTextualInterface().TextDocument.Text = methodDeclaration.ToString();
            if (m_arguments.AddImplementationTemplate)
            {
                pouMethod.GetTextualImplementation().TextDocument.Text = TestPouTemplates.TM_BaseMultiTest_MethodCyclicAction_Implementation;
            }

            return new TestPouMethodWithName { TestPouMethod = pouMethod, Name = "prvCyclicAction" };
        }

        /// <summary>
        /// Same pattern with the start templates, named "prvStart".
        /// </summary>
        private TestPouMethodWithName BuildStartMethod()
        {
            var methodDeclaration = new StringBuilder();
            if (m_arguments.AddExplanatoryComments)
                methodDeclaration.AppendLine(TestPouTemplates.TM_BaseMultiTest_MethodStart_Comment);
            methodDeclaration.AppendLine(TestPouTemplates.TM_BaseMultiTest_MethodStart_Interface);

            var pouMethod = CreateEmptyTestPouMethod();
            pouMethod.GetTextualInterface().TextDocument.Text = methodDeclaration.ToString();
            if (m_arguments.AddImplementationTemplate)
            {
                pouMethod.GetTextualImplementation().TextDocument.Text = TestPouTemplates.TM_BaseMultiTest_MethodStart_Implementation;
            }

            return new TestPouMethodWithName { TestPouMethod = pouMethod, Name = "prvStart" };
        }

        /// <summary>
        /// Same pattern with the reset-outputs templates, named "prvResetOutputs".
        /// </summary>
        private TestPouMethodWithName BuildResetOutputsMethod()
        {
            var methodDeclaration = new StringBuilder();
            if (m_arguments.AddExplanatoryComments)
                methodDeclaration.AppendLine(TestPouTemplates.TM_BaseMultiTest_MethodResetOutputs_Comment);
            methodDeclaration.AppendLine(TestPouTemplates.TM_BaseMultiTest_MethodResetOutputs_Interface);

            var pouMethod = CreateEmptyTestPouMethod();
            pouMethod.GetTextualInterface().TextDocument.Text = methodDeclaration.ToString();
            if (m_arguments.AddImplementationTemplate)
            {
                pouMethod.GetTextualImplementation().TextDocument.Text = TestPouTemplates.TM_BaseMultiTest_MethodResetOutputs_Implementation;
            }

            return new TestPouMethodWithName { TestPouMethod = pouMethod, Name = "prvResetOutputs" };
        }

        /// <summary>
        /// Same pattern with the abort templates, named "prvAbort".
        /// </summary>
        private TestPouMethodWithName BuildAbortMethod()
        {
            var methodDeclaration = new StringBuilder();
            if (m_arguments.AddExplanatoryComments)
                methodDeclaration.AppendLine(TestPouTemplates.TM_BaseMultiTest_MethodAbort_Comment);
            methodDeclaration.AppendLine(TestPouTemplates.TM_BaseMultiTest_MethodAbort_Interface);

            var pouMethod = CreateEmptyTestPouMethod();
            pouMethod.GetTextualInterface().TextDocument.Text = methodDeclaration.ToString();
            if (m_arguments.AddImplementationTemplate)
            {
                pouMethod.GetTextualImplementation().TextDocument.Text = TestPouTemplates.TM_BaseMultiTest_MethodAbort_Implementation;
            }

            return new TestPouMethodWithName { TestPouMethod = pouMethod, Name = "prvAbort" };
        }

        /// <summary>
        /// Unlike the single-test builder, this one always appends the existing interface text,
        /// even when it is empty, so the result then starts with a blank line. The attribute order
        /// is: test=multitest, name, category, timeout, group, group timeout.
        /// </summary>
        public override void BuildPouAttributes()
        {
            var attributes = new StringBuilder();
            //write some attributes to the POU
            attributes.AppendLine(BuiltTestPou.GetTextualInterface().TextDocument.Text);
            
            AppendAttributeTest(attributes);
            AppendAttributeTestCaseName(attributes);
            AppendAttributeTestCaseCategory(attributes);
            AppendAttributeTestCaseTimeout(attributes);
            AppendAttributeTestCaseGroup(attributes);
            AppendAttributeTestCaseGroupTimeout(attributes);

            BuiltTestPou.GetTextualInterface().TextDocument.Text = attributes.ToString();
        }

        #region local helpers to build the finally build the attributes attached to the final POU

        /// <summary>
        /// Differs from the single-test helper: here the "test" attribute carries the value
        /// "multitest" instead of having no value.
        /// </summary>
        protected void AppendAttributeTest(StringBuilder attributes)
        {
            var attribute = string.Format(TestPouTemplates.AttributeWithValue,
                                          "test",
                                          "multitest");
            attributes.AppendLine(attribute);
        }

        /// <summary>
        /// Group and group timeout are written exactly as given whenever they are not blank; unlike
        /// name and category, they are not passed through ValidateAttribute here.
        /// </summary>
        private void AppendAttributeTestCaseGroup(StringBuilder attributes)
        {
            if (!string.IsNullOrWhiteSpace(m_arguments.TestCaseGroup))
            {
                var attribute = string.Format
                    (TestPouTemplates.AttributeWithValue, "testcasegroup", m_arguments.TestCaseGroup);
                attributes.AppendLine(attribute);
            }
        }

        private void AppendAttributeTestCaseGroupTimeout(StringBuilder attributes)
        {
            if (!string.IsNullOrWhiteSpace(m_arguments.TestCaseGroupTimeout))
            {
                var attribute = string.Format(TestPouTemplates.AttributeWithValue,
                                              "testcasegrouptimeout",
                                              m_arguments.TestCaseGroupTimeout);
                attributes.AppendLine(attribute);
            }
        }
        #endregion
    }
}
