// Stand-in of the host (IDE core) type VariableImplementingInterfaceCategory: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.InputAssistant
{
    /// <summary>The input assistant category of the variables whose type implements an interface.</summary>
    public class VariableImplementingInterfaceCategory : IInputAssistantCategory
    {
        public VariableImplementingInterfaceCategory(string stName, string stLibrary, string stInterfaceName)
        {
            Name = stName;
            Library = stLibrary;
            InterfaceName = stInterfaceName;
        }

        public string Name { get; }

        public string Library { get; }

        public string InterfaceName { get; }

        public bool EnableStructuredView
        {
            get { return false; }
        }

        /// <summary>The stand-in has no compiler, so no variable and its type are known: there are no items.</summary>
        public IInputAssistantItem[] GetItems(bool bStructuredView, int nProjectHandle, System.Guid objectGuid)
        {
            return new IInputAssistantItem[0];
        }
    }
}
