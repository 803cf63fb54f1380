// Stand-in of the host (IDE core) type IRiscBackEndVectorUnit: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>A back end with vector registers (no member is asked for through it here).</summary>
    public interface IRiscBackEndVectorUnit
    {
    }
}
