// Stand-in of the host (IDE core) type IDataElement4: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>Fourth version of a data element: its IEC type and where its bits lie.</summary>
    public interface IDataElement4 : IDataElement
    {
        /// <summary>The IEC type of the element (e.g. UINT, ARRAY [0..3] OF BYTE); empty when it has none.</summary>
        string GetTypeString();

        /// <summary>The size of the element in bits.</summary>
        long GetBitSize();

        /// <summary>The offset of the element's bits in its parameter.</summary>
        long GetBitOffset();
    }
}
