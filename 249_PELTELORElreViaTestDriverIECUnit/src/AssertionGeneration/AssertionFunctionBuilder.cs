/*
 * Base for builders that assemble one assertion POU in steps: Reset creates a fresh
 * application-level POU with a structured text implementation, and subclasses then fill its
 * interface and implementation text from the shared factory arguments. Reset must run before any
 * Build step, since BuildAssertionFunction stays null until then.
 */
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.TestDriverIECUnitTest.TestAgent.GenerationUtilities;

namespace PELTELOR.ElreVia.TestDriverIECUnitTest.TestAgent.AssertionGeneration
{
    abstract class AssertionFunctionBuilder
    {
        protected IAssertionFunctionFactoryArguments m_arguments;

        protected static IPOUObject CreateEmptyAssertFunction()
        {
            var newRoutineParentObject = APEnvironment.CreatePOUObject();
            newRoutineParentObject.Implementation = APEnvironment.CreateSTImplementationObject();

            newRoutineParentObject.Level = POULevel.Application;

            return newRoutineParentObject;
        }

        public abstract void BuildAssertFuncComments();
        public abstract void BuildAssertFuncDeclaration();
        public abstract void BuildAssertFuncImplementation();

        internal IAssertionFunctionFactoryArguments Arguments { get => m_arguments; }

        protected AssertionFunctionBuilder(IAssertionFunctionFactoryArguments arguments)
        {
            m_arguments = arguments;
        }

        public void Reset()
        {
            // Each call replaces the POU held here, so one builder yields a new object per cycle.
            BuildAssertionFunction = CreateEmptyAssertFunction();
        }

        public IPOUObject BuildAssertionFunction { get; private set; }
    }
}
