// Missing file of this part (not shipped), written for this build.
namespace MasterToolSafety.Versions
{
    /// <summary>The development stage of a release.</summary>
    public enum DevelopmentStage
    {
        Alpha,
        Beta,
        ReleaseCandidate,
        Official
    }
}
