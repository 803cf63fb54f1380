/*
 * Creates the converters that turn devices and fieldbuses into archives, with a plain and a copy
 * kind for devices.
 */
namespace PelreLin.FenlaRex.Core.Interface.Archive
{
    public interface IArchivesConverterFactory
    {
        IDeviceArchivesConverter CreateDeviceArchivesConverter();
        IDeviceArchivesConverter CreateDeviceCopyArchivesConverter();
        IFieldbusArchivesConverter CreateFieldbusArchivesConverter();
    }
}
