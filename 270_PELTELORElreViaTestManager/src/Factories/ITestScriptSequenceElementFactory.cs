using System;
using System.Xml;

using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.TestManager.Engine;

namespace PELTELOR.ElreVia.TestManager.Factories
{
    /// <summary>This interface should be implemented by the factories that create custom test script element implementations and their runners.</summary>
    [ReleasedInterface]
    public interface ITestScriptSequenceElementFactory
    {
        /// <summary>Returns the XML tag name as it will appear in the test script.</summary>
        string TagName { get; }

        /// <summary>Returns the type of the test script sequence element.</summary>
        Type ElementType { get; }

        /// <summary>Returns the sequence element runner for the element type.</summary>
        ITestScriptSequenceElementRunner Runner { get; }

        /// <summary>Returns the sequence element visitor for the element type.</summary>
        ITestScriptSequenceElementVisitor Visitor { get; }

        /// <summary>Creates an instance of the test script sequence element.</summary>
        IExternalTestScriptSequenceElement CreateElement();

        /// <summary>Creates an instance of the test script sequence element from an XML element representation.</summary>
        /// <param name="element">The representing XML element.</param>
        IExternalTestScriptSequenceElement CreateElement(XmlElement element);

        /// <summary>Creates a collection of test script element configuration pages that should be shown in the common test case element configuration dialog.</summary>
        /// <param name="element">The element whose configuration interface will be displayed.</param>
        ITestCaseConfiguratorPage[] CreateConfigPages(IExternalTestScriptSequenceElement element);
    }

    /// <summary>
    /// Lets the factory require the test manager thread for an element.
    /// </summary>
    [ReleasedInterface]
    public interface ITestScriptSequenceElementFactory2 : ITestScriptSequenceElementFactory
    {
        /// <summary>
        /// Checked per element, so elements of one type may differ.
        /// </summary>
        bool MustExecuteOnTestManagerThread(IExternalTestScriptSequenceElement element);
    }
}
