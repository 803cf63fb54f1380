// Written for this build: the family's utility interface (not shipped), with the members its callers use.

namespace PelreLin.FenlaRex.Core.Utilities
{
    /// <summary>Marks a helper that the utility allocator hands out (IUtilityAllocator.GetUtility).</summary>
    public interface IUtility
    {

    }
}
