// Stand-in of the host (IDE core) type ISignature7: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>Newer face of a signature.</summary>
    public interface ISignature7 : ISignature6
    {
        /// <summary>The file of the library the signature comes from; empty for objects of the primary project.</summary>
        string LibraryPath { get; }

        /// <summary>True for an object of a compiled library (no source).</summary>
        new bool IsCompiledLibraryObject { get; }

        /// <summary>Whether the declaration carries the attribute (e.g. {attribute 'property'}).</summary>
        bool HasAttribute(string stAttribute);

        /// <summary>Where the signature is used (e.g. called) in the code of the POU with that precompile id.</summary>
        ICrossReference[] GetCrossReference(int nPrecompileId);
    }
}
