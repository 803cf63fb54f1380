// Stand-in of the host (IDE core) type FdtAugmentationError: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.FdtCommunicationManager
{
    /// <summary>Answers of an additional control factory asked for a connector.</summary>
    public enum FdtAugmentationError
    {
        eAugmentationError_OK = 0,
        eAugmentationError_NoMatch = 1
    }
}
