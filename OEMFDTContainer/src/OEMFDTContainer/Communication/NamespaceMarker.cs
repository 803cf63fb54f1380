// Missing vendor code (FDT container runtime): the namespace OEMFDTContainer.Communication, named by using lines of part 161 that use none of its types; only this marker, written for this build.
namespace OEMFDTContainer.Communication
{
    internal static class NamespaceMarker
    {
    }
}
