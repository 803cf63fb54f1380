// Stand-in of the host (IDE core) type IInputAssistantItem2: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.InputAssistant
{
    /// <summary>Second version: icon and comment.</summary>
    public interface IInputAssistantItem2 : IInputAssistantItem
    {
        System.Drawing.Icon Icon { get; }

        string Comment { get; }
    }
}
