/*
 * Archive of a fieldbus, holding its names and integer type, which ConvertTo turns back into a
 * fieldbus.
 */
using PelreLin.FenlaRex.Devices.Interface;

namespace PelreLin.FenlaRex.Core.Interface.Archive
{
    public interface IFieldbusArchive : IDeltaArchive
    {
        string DisplayName { get; set; }
        int Type { get; set; }
        string UniqueName { get; set; }

        IFieldbus ConvertTo();
    }
}
