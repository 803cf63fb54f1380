// Stand-in of the host (IDE core) type InputAssistantHelper: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.InputAssistant
{
    /// <summary>Categories of the input assistant as the parts create them.</summary>
    public static class InputAssistantHelper
    {
        /// <summary>A category listing the variables whose type implements the interface (of the library).</summary>
        public static IInputAssistantCategory CreateVariableImplementingInterface(string stCategoryName, string stLibrary, string stInterfaceName)
        {
            return new VariableImplementingInterfaceCategory(stCategoryName, stLibrary, stInterfaceName);
        }
    }
}
