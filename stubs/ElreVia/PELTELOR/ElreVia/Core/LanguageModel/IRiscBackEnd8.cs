// Stand-in of the host (IDE core) type IRiscBackEnd8: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IRiscBackEnd8 : IRiscBackEnd7
    {
        /// <summary>No-operation instructions of the size in bytes; a negative size (the default): one instruction.</summary>
        void CodeNops(int nSizeBytes = -1);

        /// <summary>True when the target computes reals in hardware.</summary>
        bool FPUSupport { get; }
    }
}
