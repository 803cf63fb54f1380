// Missing vendor code (FDT 1.2 interfaces): the namespace Jigfdt.fdt100 (so spelled; this file sits in the Fdt100 folder because folder names that differ only in case collide), named by a using line of part 161 that uses none of its types; only this marker, written for this build.
namespace Jigfdt.fdt100
{
    internal static class LowercaseNamespaceMarker
    {
    }
}
