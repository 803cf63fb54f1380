using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.TestManager.Editor
{
    /// <summary>
    /// Represents one selected element in the test script editor
    /// </summary>
    [ReleasedInterface()]
    public interface ITestScriptSelectedElement
    {
        /// <summary>
        /// The selected element
        /// </summary>
        object Element { get; }

        /// <summary>
        /// The parent element or root element if element is a root element
        /// </summary>
        object Parent { get; }

        /// <summary>
        /// Indication that the element is the root of the tree structure
        /// </summary>
        bool IsRoot { get; }

    }
}
