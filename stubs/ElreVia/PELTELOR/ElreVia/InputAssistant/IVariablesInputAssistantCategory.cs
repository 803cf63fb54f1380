// Stand-in of the host (IDE core) type IVariablesInputAssistantCategory: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.InputAssistant
{
    public interface IVariablesInputAssistantCategory : IInputAssistantCategory2
    {
        /// <summary>The name the category is shown with (its creator may set it).</summary>
        new string Name { get; set; }

        /// <summary>The type classes of the variables the category lists (the host's spelling of the member).</summary>
        PELTELOR.ElreVia.Core.LanguageModel.TypeClass[] typeClasses { get; set; }
    }
}
