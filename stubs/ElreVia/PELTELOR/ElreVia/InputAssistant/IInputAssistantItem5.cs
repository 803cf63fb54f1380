// Stand-in of the host (IDE core) type IInputAssistantItem5: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.InputAssistant
{
    /// <summary>Fifth version: the namespace, flags and the prefix of its global variable list.</summary>
    public interface IInputAssistantItem5 : IInputAssistantItem2
    {
        string Namespace { get; }

        bool GetFlag(ItemFlags itemFlag);

        string GVLPrefix { get; }
    }
}
