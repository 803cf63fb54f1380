// Stand-in of the host (IDE core) type IAttribute: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>An attribute ({attribute 'name'}) of a language model element.</summary>
    public interface IAttribute
    {
        string Name { get; }
    }
}
