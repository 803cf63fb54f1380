/*
 * Fills the POU created by the base builder with the array-based assertion text. Comment,
 * declaration and implementation each come from a format template in AssertionFunctionTemplates.
 * The AddExplanatoryComments and AddImplementationTemplate flags decide whether the comment and
 * implementation parts are written; the declaration is always appended.
 */
using PELTELOR.ElreVia.TestDriverIECUnitTest.TestAgent.GenerationUtilities;

namespace PELTELOR.ElreVia.TestDriverIECUnitTest.TestAgent.AssertionGeneration
{
    class AssertionFunctionBuilderArrayBased : AssertionFunctionBuilder
    {
        public AssertionFunctionBuilderArrayBased(IAssertionFunctionFactoryArguments arguments) : base(arguments)
        {
        }

        public override void BuildAssertFuncComments()
        {
            if (m_arguments.AddExplanatoryComments)
            {
                // Assigns rather than appends, so this must run before BuildAssertFuncDeclaration
                // or the declaration text would be overwritten.
                BuildAssertionFunction.GetTextualInterface().TextDocument.Text =
                    AssertionFunctionTemplates.AssertFunc_ArrayBased_Interface_Comment;
            }
        }

        public override void BuildAssertFuncDeclaration()
        {
            // The function name fills placeholder 0 and the datatype fills placeholder 1 of the
            // interface template.
            string interfaceTemplate = string.Format(AssertionFunctionTemplates.AssertFunc_ArrayBased_Interface,
                m_arguments.AssertionFunctionName, m_arguments.Datatype);
            BuildAssertionFunction.GetTextualInterface().TextDocument.Text += interfaceTemplate;
        }

        public override void BuildAssertFuncImplementation()
        {
            if (m_arguments.AddImplementationTemplate)
            {
                string implementationTemplate = string.Format(AssertionFunctionTemplates.AssertFunc_ArrayBased_Implementation,
                    m_arguments.AssertionFunctionName);
                BuildAssertionFunction.GetTextualImplementation().TextDocument.Text += implementationTemplate;
            }
        }
    }
}
