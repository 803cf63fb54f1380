// Stand-in of the host (IDE core) type IRiscRelocationList2: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>Relocations that also hold code addresses of POUs.</summary>
    public interface IRiscRelocationList2 : IRiscRelocationList
    {
        /// <summary>The 32-bit word at the code offset holds the code address of the POU of the signature.</summary>
        void AddCallRelocation(int nCodeOffset, int nSignatureId);
    }
}
