// Missing file of this part (not shipped), written for this build with only the members its callers use.
namespace License.OccurrenceRegistry
{
    /// <summary>What happened in a licensing occurrence.</summary>
    public enum OccurrenceActionEnum
    {
        /// <summary>A project was loaded (the only action legacy registries record).</summary>
        LoadProject
    }
}
