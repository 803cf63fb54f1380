// Missing vendor code (FDT interfaces): the namespace Fdt.Dtm.Signals, named by using lines of part 161 that use none of its types; only this marker, written for this build.
namespace Fdt.Dtm.Signals
{
    internal static class NamespaceMarker
    {
    }
}
