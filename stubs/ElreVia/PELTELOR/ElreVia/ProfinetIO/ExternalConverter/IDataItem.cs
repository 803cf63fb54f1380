// Stand-in of the host (IDE core) type IDataItem : a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.ProfinetIO.ExternalConverter
{
    /// <summary>One data item of the IO data.</summary>
    public interface IDataItem
    {
        IoDataType DataType { get; }

        bool UseAsBits { get; }

        string TextID { get; }

        bool LengthSpecified { get; }

        ushort Length { get; }

        /// <summary>Names (by text id) the bit at the offset of an item used as bits.</summary>
        void AddBitDataItem(byte bitOffset, string textID);
    }
}
