// Stand-in of the host (IDE core) type IRiscFrontEnd3: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>A later version of the RISC front end (no member is asked for through it here).</summary>
    public interface IRiscFrontEnd3 : IRiscFrontEnd2
    {
    }
}
