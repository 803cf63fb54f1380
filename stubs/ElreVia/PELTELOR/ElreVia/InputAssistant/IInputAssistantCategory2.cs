// Stand-in of the host (IDE core) type IInputAssistantCategory2: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.InputAssistant
{
    /// <summary>Second version: the settings of the category.</summary>
    public interface IInputAssistantCategory2 : IInputAssistantCategory
    {
        bool GetFlag(CategoryFlags cfFlag);

        void SetFlag(CategoryFlags cfFlag, bool bSetTrue);
    }
}
