// Stand-in of the host (IDE core) type IRiscBackEndMisalignedAccess: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>A back end that accesses values at addresses not aligned to their size.</summary>
    public interface IRiscBackEndMisalignedAccess
    {
        /// <summary>As IRiscBackEnd3.GetGlobalDataPointer; bMisaligned tells that the address needs the misaligned access.</summary>
        IRegister GetGlobalDataPointer(TypeClass tc, int nAddress, int iArea, out int nOffset, out bool bMisaligned);

        void CodeLoadMisaligned(TypeClass tcOrig, IRegister RegBase, IRegister RegIndex, int nOffset, IRegister RegDestOrig, int nScale);

        void CodeStoreMisaligned(TypeClass tcOrig, IRegister RegBase, IRegister RegIndex, int nOffset, IRegister RegSrcOrig, int nScale);
    }
}
