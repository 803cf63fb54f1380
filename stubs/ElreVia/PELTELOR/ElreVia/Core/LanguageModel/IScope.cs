// Stand-in of the host (IDE core) type IScope: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>A scope of names of a compiled application (e.g. its global scope). (Members are added as parts need them.)</summary>
    public interface IScope
    {

        /// <summary>The signature of that id in the scope; null when there is none.</summary>
        ISignature this[int nSignatureId] { get; }

        /// <summary>The signatures of the name visible in the scope (e.g. a library function); empty when there is none.</summary>
        ISignature[] FindSignature(string stName);
    }
}
