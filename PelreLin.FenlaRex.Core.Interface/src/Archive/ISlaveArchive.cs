// Written for this build (043's missing interface): the saved form of a slave device, as 048's archives use it.
namespace PelreLin.FenlaRex.Core.Interface.Archive
{
    public interface ISlaveArchive : IFieldbusDeviceArchive
    {
    }
}
