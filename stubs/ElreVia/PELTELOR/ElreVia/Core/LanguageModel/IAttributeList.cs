// Stand-in of the host (IDE core) type IAttributeList: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>The attributes of a declaration.</summary>
    public interface IAttributeList
    {
        bool HasAttribute(string stAttribute);
    }
}
