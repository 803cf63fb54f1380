using PELTELOR.ElreVia.TestManager.Storage;
using System;
using System.Linq;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.APTestDriverActivator;
using PELTELOR.ElreVia.TestDrvAutomationPlatform.Properties;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.TestDrvAutomationPlatform
{
    /// <summary>
    /// Implementation of the ITestScriptSequenceElementRunner interface for the 
    /// AutomationPlatform Tests.
    /// </summary>
    public class AutomationPlatformTestScriptSequenceElementRunner : ITestScriptSequenceElementRunner
    {
        /// <summary>
        /// Created on first access to Value; the default Lazy mode builds exactly one instance even
        /// with concurrent callers.
        /// </summary>
        internal static readonly Lazy<AutomationPlatformTestScriptSequenceElementRunner> SINGLETON
            = new Lazy<AutomationPlatformTestScriptSequenceElementRunner>();

        /// <summary>
        /// Executes the test
        /// </summary>
        /// <param name="element">The sequence element of the test that is to be executed.</param>
        /// <param name="scriptRunner">The TestManagers script runner that is used to run all the non-special test-script
        /// sequence elements in the script. Can be used to keep the execution state and push results.</param>
        /// <param name="context">An object providing specific contextual information for the script elements. Can be used to
        /// enter a specific context that is bound to the respective script element.</param>
        public void Execute(ITestScriptSequenceElement element, ITestScriptRunner scriptRunner, IExecutionContext context)
        {
            // The argument checks run only when the activator is active; otherwise a
            // TestPreconditionsException is thrown even for null arguments.
            if (APActivator.Singleton.CheckForActiveActivator())
            {
                if (element == null)
                {
                    throw new ArgumentNullException("element");
                }
                if (scriptRunner == null)
                {
                    throw new ArgumentNullException("scriptRunner");
                }
                if (context == null)
                {
                    throw new ArgumentNullException("context");
                }

                var automationPlatformTest = element as AutomationPlatformTest;
                if (automationPlatformTest == null)
                {
                    // {0} takes the runtime type name and {1} the parameter name, matching the
                    // resource text "Parametername: {1}".
                    throw new ArgumentException(
                        string.Format(Resources.Error_TheSequenceElementIsOfTheWrongType, element.GetType().AssemblyQualifiedName,
                                      "element"));
                }


                string title;
                // A null or empty title falls back to the default title; otherwise the pattern
                // prefixes it, e.g. "Build" becomes "Automation Platform Test: Build".
                if (string.IsNullOrEmpty(automationPlatformTest.Title))
                {
                    title = Resources.DefaultTitle;
                }
                else
                {
                    title = string.Format(Resources.TitlePostfixPattern,
                                          automationPlatformTest.Title);
                }

                // Skip is checked before Canceled, so if both are set the test is reported as
                // Skipped. Both branches open and close a test case without running anything.
                if (scriptRunner.Skip)
                {
                    // Script runner has set 'Skip' property, i.e. user has requested to skip the rest of the test.
                    ITestScriptTestCase skipped = scriptRunner.OnTestCaseEnter(title);
                    scriptRunner.OnTestStepExit(skipped, TestState.Skipped, "", null);
                }
                else
                if (scriptRunner.Canceled)
                {
                    // Script runner has set 'Canceled' property, i.e. user has requested to stop the test.
                    ITestScriptTestCase cancelled = scriptRunner.OnTestCaseEnter(title);
                    // Cancellation is recorded as Failed with a message, not as Skipped.
                    scriptRunner.OnTestStepExit(cancelled, TestState.Failed, Resources.TestCancelled, null);
                }
                else
                {
                    // Start the test execution
                    var testContext = new AutomationPlatformTestContext(title, automationPlatformTest, scriptRunner, context);
                    testContext.Execute();
                }
            }
            else
            {
                throw new TestPreconditionsException(
                    "TestDriver is not enabled.");
            }
        }
    }
}
