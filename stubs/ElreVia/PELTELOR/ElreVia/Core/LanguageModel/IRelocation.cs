// Stand-in of the host (IDE core) type IRelocation: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>A place of a code that holds an absolute address.</summary>
    public interface IRelocation
    {
        /// <summary>The offset in the code.</summary>
        int Offset { get; }
    }
}
