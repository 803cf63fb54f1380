/*
 * Abstract base for builders of single-test POUs that fills in only the attribute step and leaves
 * the comment, declaration, implementation and method steps to subclasses. It rebuilds the POU's
 * interface text as the text already there, followed by one attribute line each for test and, when
 * set, for test case name, category and timeout.
 */
using System.Text;

namespace PELTELOR.ElreVia.TestDriverIECUnitTest.TestAgent.TestGeneration
{
    using PELTELOR.ElreVia.TestDriverIECUnitTest.TestAgent.GenerationUtilities;

    internal abstract class SingleTestPouBuilder : TestPouBuilder
    {
        protected SingleTestPouBuilder(ITestPouFactoryArguments arguments) : base(arguments)
        {
        }

        public override void BuildPouAttributes()
        {
            // Interface text that is empty or only whitespace is dropped, so it does not become a
            // blank first line.
            var attributes = new StringBuilder();
            //write some attributes to the POU
            if (!string.IsNullOrWhiteSpace(BuiltTestPou.GetTextualInterface().TextDocument.Text))
            {
                attributes.AppendLine(BuiltTestPou.GetTextualInterface().TextDocument.Text);
            }
            
            // Attributes are written in a fixed order: test, name, category, timeout. If name or
            // category validation throws, the write-back below never runs and the interface text
            // stays as it was.
            AppendAttributeTest(attributes);
            AppendAttributeTestCaseName(attributes);
            AppendAttributeTestCaseCategory(attributes);
            AppendAttributeTestCaseTimeout(attributes);

            BuiltTestPou.GetTextualInterface().TextDocument.Text = attributes.ToString();
        }

        #region local helpers to build the finally build the attributes attached to the final POU

        private static void AppendAttributeTest(StringBuilder attributes)
        {
            var attribute = string.Format
                (TestPouTemplates.AttributeWithoutValue, "test");
            attributes.AppendLine(attribute);
        }


        #endregion
    }
}
