// Missing vendor code (FDT interfaces): the namespace Fdt.DataTypes (so spelled, beside Fdt.Datatypes; this file sits in the Datatypes folder because file names that differ only in case collide), named by a using line of part 161 that uses none of its types; only this marker, written for this build.
namespace Fdt.DataTypes
{
    internal static class DataTypesNamespaceMarker
    {
    }
}
