// Stand-in of the host (IDE core) type DataElementExtensions: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>
    /// The type and size of a data element as callers read them through <see cref="IDataElement"/>. That interface has
    /// implementers in the repository without them (tests' doubles), so they are extension members that ask the
    /// element's fourth version (<see cref="IDataElement4"/>): an element that is none has no type and no size.
    /// </summary>
    public static class DataElementExtensions
    {
        extension(IDataElement element)
        {
            public string GetTypeString()
            {
                return element is IDataElement4 element4 ? element4.GetTypeString() : string.Empty;
            }

            public long GetBitSize()
            {
                return element is IDataElement4 element4 ? element4.GetBitSize() : 0;
            }
        }
    }
}
