/*
 * Turns a list of fieldbuses into fieldbus archives, in one direction only.
 */
using PelreLin.FenlaRex.Devices.Interface;
using System.Collections.Generic;

namespace PelreLin.FenlaRex.Core.Interface.Archive
{
    public interface IFieldbusArchivesConverter
    {
        List<IFieldbusArchive> ConvertFrom(List<IFieldbus> fieldbusList);
    }
}
