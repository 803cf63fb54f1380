// Missing vendor code (FDT interfaces): the namespace Fdt.Interfaces.EDDL, named by using lines of part 161 that use none of its types; only this marker, written for this build.
namespace Fdt.Interfaces.EDDL
{
    internal static class NamespaceMarker
    {
    }
}
