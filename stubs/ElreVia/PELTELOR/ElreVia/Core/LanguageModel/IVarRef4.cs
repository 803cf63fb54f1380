// Stand-in of the host (IDE core) type IVarRef4: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IVarRef4 : IVarRef
    {

        /// <summary>The expression as shown (e.g. without the application prefix).</summary>
        string DisplayExpression { get; set; }
    }
}
