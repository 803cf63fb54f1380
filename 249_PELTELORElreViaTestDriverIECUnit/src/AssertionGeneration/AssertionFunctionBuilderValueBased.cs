/*
 * Fills the POU created by the base builder with the single-value assertion text. It follows the
 * same three steps as the array-based builder, but draws on the value-based templates. Both flags
 * in the factory arguments are checked per step, so a run with both off leaves only the formatted
 * declaration in the interface.
 */
using PELTELOR.ElreVia.TestDriverIECUnitTest.TestAgent.GenerationUtilities;

namespace PELTELOR.ElreVia.TestDriverIECUnitTest.TestAgent.AssertionGeneration
{
    class AssertionFunctionBuilderValueBased : AssertionFunctionBuilder
    {
        public AssertionFunctionBuilderValueBased(IAssertionFunctionFactoryArguments arguments) : base(arguments)
        {
        }

        public override void BuildAssertFuncComments()
        {
            if (m_arguments.AddExplanatoryComments)
            {
                // This is a plain assignment, so it must precede BuildAssertFuncDeclaration;
                // running it later would erase the appended declaration.
                BuildAssertionFunction.GetTextualInterface().TextDocument.Text =
                    AssertionFunctionTemplates.AssertFunc_ValueBased_Interface_Comment;
            }
        }

        public override void BuildAssertFuncDeclaration()
        {
            string interfaceTemplate = string.Format(AssertionFunctionTemplates.AssertFunc_ValueBased_Interface,
                m_arguments.AssertionFunctionName, m_arguments.Datatype);
            BuildAssertionFunction.GetTextualInterface().TextDocument.Text += interfaceTemplate;
        }

        public override void BuildAssertFuncImplementation()
        {
            if (m_arguments.AddImplementationTemplate)
            {
                // Only the function name goes into the implementation template, as placeholder 0;
                // the datatype is used in the interface alone.
                string implementationTemplate = string.Format(AssertionFunctionTemplates.AssertFunc_ValueBased_Implementation,
                    m_arguments.AssertionFunctionName);
                BuildAssertionFunction.GetTextualImplementation().TextDocument.Text += implementationTemplate;
            }
        }
    }
}
