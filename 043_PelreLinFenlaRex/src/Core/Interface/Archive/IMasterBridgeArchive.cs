/*
 * Archive of a master adapter bridge; its ConvertTo gives back only a GUID.
 */
using System;
using PelreLin.FenlaRex.Devices.Interface;
namespace PelreLin.FenlaRex.Core.Interface.Archive
{
    public interface IMasterBridgeArchive: IBridgeArchive, IDeltaArchive
    {
        IMasterBridgeArchive ConvertFrom(IMasterAdapter master);
        Guid ConvertTo();
    }
}
