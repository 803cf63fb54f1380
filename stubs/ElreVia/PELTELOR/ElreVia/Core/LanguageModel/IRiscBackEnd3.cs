// Stand-in of the host (IDE core) type IRiscBackEnd3: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IRiscBackEnd3 : IRiscBackEnd2
    {
        /// <summary>A register pointing near the address (reachable for a value of the type class); nOffset is the address relative to it.</summary>
        IRegister GetGlobalDataPointer(TypeClass tc, int nAddress, int iArea, out int nOffset);
    }
}
