// Written for this build: the family's utility interface (not shipped), with the members its callers use.

namespace PelreLin.FenlaRex.Core.Utilities
{
    /// <summary>Hands out the family's helpers by their interface (one shared instance per helper).</summary>
    public interface IUtilityAllocator
    {
        /// <summary>The helper that implements <typeparamref name="T"/>; null when none does.</summary>
        T GetUtility<T>() where T : class;
    }
}
