// Stand-in of the host (IDE core) type IPreCompileContext2: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>The precompiled state of one application, searchable by name.</summary>
    public interface IPreCompileContext2 : IPreCompileContext
    {
        /// <summary>The signatures of that name (none: an empty array).</summary>
        ISignature[] FindSignature(string stName);

        /// <summary>The signatures that extend the signature directly.</summary>
        ISignature[] FindSubSignatures(ISignature baseSignature);
    }
}
