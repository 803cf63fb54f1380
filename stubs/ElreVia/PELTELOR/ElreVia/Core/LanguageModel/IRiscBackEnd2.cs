// Stand-in of the host (IDE core) type IRiscBackEnd2: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IRiscBackEnd2 : IRiscBackEnd
    {
        /// <summary>The bit access in memory for a container of the type class.</summary>
        void CodeMemoryBitAccess(IRegister RegSrc, IRegister RegDest, Access access, int nBitNr, TypeClass tc);
    }
}
