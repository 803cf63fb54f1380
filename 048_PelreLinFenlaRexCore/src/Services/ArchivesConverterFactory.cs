/*
 * Hands out archive converters through the IArchivesConverterFactory interface, building a new
 * instance on every call so no converter is reused between callers.
 */
using PELTELOR.ElreVia.Core.Components;
using PelreLin.FenlaRex.Core.Interface.Archive;
using PelreLin.FenlaRex.Core.ProjectArchive;

namespace PelreLin.FenlaRex.Core.Services
{
    [TypeGuid("{EEB5504C-C85D-4A60-A34A-0EE4F70D78E4}")]
    public class ArchivesConverterFactory : IArchivesConverterFactory
    {
        public IDeviceArchivesConverter CreateDeviceArchivesConverter()
        {
            return new DeviceArchivesConverter();
        }

        /// <summary>
        /// Returns the copy variant behind the same IDeviceArchivesConverter interface, so the
        /// caller chooses copy or plain conversion by which method it calls.
        /// </summary>
        public IDeviceArchivesConverter CreateDeviceCopyArchivesConverter()
        {
            return new DeviceCopyArchivesConverter();
        }

        public IFieldbusArchivesConverter CreateFieldbusArchivesConverter()
        {
            return new FieldbusArchivesConverter();
        }
    }
}
