// Missing vendor code (FDT interfaces), written for this build with only the members that part 134 uses; not the
// vendor's library.
namespace Fdt.Frame.Storage
{
    /// <summary>
    /// The named data subsets of a dataset (instance data or bulk data).
    /// </summary>
    public interface IDataSubsetDictionary
    {
    }
}
