/*
 * Archive of an IO device: conversion in both directions also takes the port and bridge archive
 * lists, and rebuilding needs a device type with a parameterless constructor.
 */
using PelreLin.FenlaRex.Devices.Interface;
using System.Collections.Generic;

namespace PelreLin.FenlaRex.Core.Interface.Archive
{
    public interface IIODeviceArchive : IDeviceArchive, IDeltaArchive
    {
        IIODeviceArchive ConvertFrom(IDevice device, List<IPortArchive> portArchives, List<IBridgeArchive> bridgeArchives);
        T ConvertTo<T>(List<IPortArchive> portArchives, List<IBridgeArchive> bridgeArchives) where T: IDevice, new();
    }
}
