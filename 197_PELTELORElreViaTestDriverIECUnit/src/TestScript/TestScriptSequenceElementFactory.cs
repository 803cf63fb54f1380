/*
 * Creates, configures and runs IEC unit test elements for the test script engine. CreateElement
 * builds TestScriptIecUnitTest instances, either blank or from an XML element that must be named
 * IecUnitTest. CreateConfigPages wraps an element in one IecUnitTestPage, and Runner returns the
 * factory itself, so Execute handles running. A lazily created shared instance is reachable
 * through Instance, though the public constructor allows other instances.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.Storage;
using System;
using System.Xml;

namespace PELTELOR.ElreVia.TestDriverIECUnitTestWin.TestScript
{
    [TypeGuid("BFDD2F39-0931-4959-A946-CB946384634C")]
	public class TestScriptSequenceElementFactory : PELTELOR.ElreVia.TestManager.Factories.ITestScriptSequenceElementFactory, PELTELOR.ElreVia.TestManager.Execution.ITestScriptSequenceElementRunner
	{
        // Singleton.
        internal static TestScriptSequenceElementFactory Instance
        {
            // Lazy<T> built with its default constructor creates the instance on first access
            // through the public parameterless constructor, and is thread-safe by default.
            get { return _instance.Value; }
        }

        public TestScriptSequenceElementFactory()
        {
        }

        // ITestScriptSequenceElementFactory Members.
        public string TagName
        {
            get
            {
                return "IecUnitTest";
            }
        }
		
        public Type ElementType
        {
            get
            {
                return typeof(TestScriptIecUnitTest);
            }
        }
		
        public ITestScriptSequenceElementRunner Runner
        {
            get
            {
                return this;
            }
        }
		
        public ITestScriptSequenceElementVisitor Visitor
        {
            get
            {
                // No visitor is supplied for this element type.
                return null;
            }
        }
		
        public IExternalTestScriptSequenceElement CreateElement()
        {
            return new TestScriptIecUnitTest();
        }

        /// <summary>
        /// Creates a new IEC unit test script sequence element from the specified XML element.
        /// </summary>
        /// <param name="element">The XML element. The element must have the name which is saved in
        ///                       the property <see cref="TagName"/>.</param>
        /// <returns>The new IEC unit test script sequence element.</returns>
        public IExternalTestScriptSequenceElement CreateElement(XmlElement element)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }

            // Guards against loading a foreign element, because the element's loader reads any
            // children without checking the outer name.
            if (element.Name != TagName)
            {
                throw new ArgumentException(
                    string.Format("Name {0} of the provided XML element does not match with the required name {1}!", element.Name, TagName), "element");
            }

            return new TestScriptIecUnitTest(element);
        }
		
        public ITestCaseConfiguratorPage[] CreateConfigPages(IExternalTestScriptSequenceElement element)
        {
            if (element == null)
            {
            	throw new ArgumentNullException("element");
            }
            // Requires the concrete class rather than an interface, because IecUnitTestPage takes
            // a TestScriptIecUnitTest.
            var iecUnitTestElement = element as TestScriptIecUnitTest;
            if (iecUnitTestElement == null)
            {
            	throw new ArgumentException("The provided element is not from this factory!", "element");
            }
            return new ITestCaseConfiguratorPage[] { new IecUnitTestPage(iecUnitTestElement)};
        }

        public void Execute(ITestScriptSequenceElement element, ITestScriptRunner scriptRunner, IExecutionContext context)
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

            // Running needs only the newest interface, so any ITestScriptIecUnitTest4
            // implementation can be executed, not just this class.
            var iecUnitTest = element as ITestScriptIecUnitTest4;
            if (iecUnitTest == null)
            {
                throw new ArgumentException(PELTELOR.ElreVia.TestDriverIECUnitTestWin.Strings.Error_TheSequenceElementHasNotTheNecessaryTypeITestScriptIecUnitTestX, "element");
            }

            // An empty title falls back to a fixed resource title. Any other title gets a resource
            // postfix appended, so a title Motor becomes Motor followed by that postfix.
            string stTitle = string.IsNullOrEmpty(iecUnitTest.Title) ? Strings.Title_IecUnitTest : iecUnitTest.Title + Strings.TitlePostfix_IecUnitTest;

            // Skip is checked before Canceled, so a run that is both is reported as Skipped. In
            // either case a test case is opened and closed at once, without building the execution
            // context.
            if (scriptRunner.Skip)
            {
                var scriptTestCase = scriptRunner.OnTestCaseEnter(stTitle);
                scriptRunner.OnTestStepExit(scriptTestCase, TestState.Skipped, "");
                return;
            }
            if (scriptRunner.Canceled)
            {
                var scriptTestCase = scriptRunner.OnTestCaseEnter(stTitle);
                scriptRunner.OnTestStepExit(scriptTestCase, TestState.Canceled, Strings.Result_TestCancelled);
                return;
            }

            // All remaining work happens in the context built here, and this method returns when
            // that context's Execute returns.
            var runnable = APEnvironment.IecUnitTestContextFactory.CreateIecUnitTestContext(iecUnitTest, scriptRunner, context);

            runnable.Execute();
        }
		
        // Singleton initialization.
        private static readonly Lazy<TestScriptSequenceElementFactory> _instance = new Lazy<TestScriptSequenceElementFactory>();
	}
}
