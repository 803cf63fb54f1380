/*
 * Builds sequence elements for the "DotNetUnitTest" tag as AutomationPlatformTest objects, either
 * blank or read from a matching XML element. It hands out the shared runner, offers no visitor,
 * and offers a configuration page only while an activator is active. A static field holds the
 * factory that Instance returns.
 */
using System;
using System.Xml;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.Factories;
using PELTELOR.ElreVia.TestManager.Storage;

namespace PELTELOR.ElreVia.TestDrvAutomationPlatform
{
    [TypeGuid("{f005a7c1-0d30-4f34-947e-bea61d906010}")]
    public class AutomationPlatformTestScriptSequenceElementFactory : ITestScriptSequenceElementFactory
    {
        static AutomationPlatformTestScriptSequenceElementFactory s_instance;
        internal static AutomationPlatformTestScriptSequenceElementFactory Instance
        {
            get
            {
                // When no factory has been constructed yet, one is created here on first access.
                if (s_instance == null)
                {
                    s_instance = new AutomationPlatformTestScriptSequenceElementFactory();
                }
                return s_instance;
            }
        }

        public AutomationPlatformTestScriptSequenceElementFactory()
        {
            // Every construction replaces the shared instance, so Instance returns the most
            // recently created factory rather than the first.
            s_instance = this;
        }

        public string TagName
        {
            get { return "DotNetUnitTest"; }
        }

        public Type ElementType
        {
            get { return typeof(AutomationPlatformTest); }
        }

        public ITestScriptSequenceElementRunner Runner
        {
            get { return AutomationPlatformTestScriptSequenceElementRunner.SINGLETON.Value; }
        }

        public ITestScriptSequenceElementVisitor Visitor
        {
            get { return null; }
        }

        public IExternalTestScriptSequenceElement CreateElement()
        {
            return new AutomationPlatformTest();
        }

        public IExternalTestScriptSequenceElement CreateElement(XmlElement element)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }

            // The comparison is exact and case-sensitive, so an element named "dotnetunittest" is
            // rejected with the formatted message.
            if (element.Name != TagName)
            {
                throw new ArgumentException(String.Format(Properties.Resources.NameX0OfTheProvidedXMLElementDoesNotMatchWithTheRequiredNameX1, element.Name, TagName), "element");
            }

            return new AutomationPlatformTest(element);
        }

        public ITestCaseConfiguratorPage[] CreateConfigPages(IExternalTestScriptSequenceElement element)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }
            // The element must be an AutomationPlatformTest, such as one produced by
            // CreateElement; any other element type is rejected.
            AutomationPlatformTest apElement = element as AutomationPlatformTest;
            if (apElement == null)
            {
                throw new ArgumentException(Properties.Resources.TheProvidedElementIsNotFromThisFactory, "element");
            }

            // When the activator check fails, an empty array is returned rather than null, so
            // callers simply get no pages.
            if (TestManager.APTestDriverActivator.APActivator.Singleton.CheckForActiveActivator())
                return new ITestCaseConfiguratorPage[1] { new AutomationPlatformTestConfigPage(apElement) };
            else 
                return new ITestCaseConfiguratorPage[0];
        }

        public override bool Equals(object obj)
        {
            // Equality depends only on the exact runtime type, so any two instances of this
            // factory compare equal, but a derived type does not.
            return (null != obj && this.GetType().Equals(obj.GetType()));
        }

        public override int GetHashCode()
        {
            // A constant hash stays consistent with the type-based Equals, since all equal
            // instances share it.
            return -42;
        }
    }
}
