/*
 * Numbers the online service kinds upward from 1 and declares callback shapes that read a service
 * tag, or write a data node, for an ETC online service.
 */
namespace PelreLin.FenlaRex.CoEParameterEditor.CoEOnlineService
{
    using PELTELOR.ElreVia.Core.Online;

    internal enum OnlineServiceTypes
    {
        SET_OPMODE = 0x01,
        FILE_DOWNLOAD,
        FILE_UPLOAD,
        EEPROM_DOWNLOAD,
        EEPROM_UPLOAD,
        ERROR_RESPONSE,
        SET_ALIASADDRESS,
        COE_CMD,
        MAILBOX
    }

    internal delegate bool ETCReaderCallback(IServiceTagReader reader, ETCOnlineService etcservice);
    internal delegate void ETCWriterCallback(IDataNodeWriter writer, ETCOnlineService etcservice);
}
