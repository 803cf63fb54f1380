// Stand-in of the host (IDE core) type IBreakpoint2: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>A breakpoint position that knows what the global data pointer register holds there.</summary>
    public interface IBreakpoint2 : IBreakpoint
    {
        /// <summary>The data area the global data pointer register points into there; -1 when none is loaded.</summary>
        int AreaGPRegister { get; set; }

        /// <summary>The address in that area the register holds.</summary>
        int OffsetGPRegister { get; set; }
    }
}
