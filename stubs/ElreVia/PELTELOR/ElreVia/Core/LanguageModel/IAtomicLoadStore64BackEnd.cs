// Stand-in of the host (IDE core) type IAtomicLoadStore64BackEnd: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>A back end that reads and writes 64-bit values atomically.</summary>
    public interface IAtomicLoadStore64BackEnd
    {
        /// <summary>The register of the value read atomically; bLoaded false when the back end did not code it.</summary>
        IRegister CodeLoadAbsoluteAtomic64(TypeClass tc, IRegister RegBase, IRegister RegIndex, int nOffset, int nScale, out bool bLoaded);

        /// <summary>True when the back end coded the atomic write.</summary>
        bool CodeStoreAbsoluteAtomic64(TypeClass tc, IRegister RegBase, IRegister RegIndex, int nOffset, int nScale, IRegister RegSrc);
    }
}
