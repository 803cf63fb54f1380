// Stand-in of the host (IDE core) type IDataItemList : a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.ProfinetIO.ExternalConverter
{
    /// <summary>The data items of the inputs or of the outputs, in their order.</summary>
    public interface IDataItemList : IEnumerable<IDataItem>
    {
        IDataItem AddDataItem(IoDataType dataType, bool useAsBits, string textID);

        /// <summary>Adds an item with a length (the string types).</summary>
        IDataItem AddDataItem(IoDataType dataType, bool useAsBits, string textID, ushort length);
    }
}
