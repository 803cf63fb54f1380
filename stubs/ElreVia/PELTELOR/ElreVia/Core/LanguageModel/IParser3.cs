// Stand-in of the host (IDE core) type IParser3: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>Third version of the parser: global variable lists.</summary>
    public interface IParser3 : IParser
    {
        /// <summary>Parses the declaration of a global variable list of that name.</summary>
        ISignature ParseGlobalVarlist(string stName);
    }
}
