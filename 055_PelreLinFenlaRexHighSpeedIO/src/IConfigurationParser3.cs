/*
 * Adds a Guid for the high speed IO object to IConfigurationParser2.
 */
using System;

namespace PelreLin.FenlaRex.HighSpeedIO
{
    public interface IConfigurationParser3 : IConfigurationParser2
    {
        Guid HighSpeedIoObjectGuid { get; }
    }
}
