/*
 * A validator reports a MatchCode for a device identification, and the codes run Unknown 0, Common
 * 1, Type 2, TypeId 3 and Device 4.
 */
using System;

namespace PelreLin.FenlaRex.Core.Interface
{
    public enum MatchCode
    {
        Unknown = 0,
        Common,
        Type,
        TypeId,
        Device
    }

    public interface IValidator
    {
        MatchCode GetMatch(PELTELOR.ElreVia.Core.Device.IDeviceIdentification id);
    }
}
