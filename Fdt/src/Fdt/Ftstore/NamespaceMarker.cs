// Missing vendor code (FDT interfaces): the namespace Fdt.Ftstore, named by using lines of part 161 that use none of its types; only this marker, written for this build.
namespace Fdt.Ftstore
{
    internal static class NamespaceMarker
    {
    }
}
