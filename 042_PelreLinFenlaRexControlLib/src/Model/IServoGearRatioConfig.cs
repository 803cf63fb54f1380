/*
 * A UInt32 numerator and denominator pair with a maximum resolution, plus calls to load the
 * configuration, update SDOs and release drive access.
 */
using System;

namespace PelreLin.FenlaRex.ControlLib.Model
{
    public interface IServoGearRatioConfig
    {
        void LoadConfiguration();
        int MaxResolution { get; }
        UInt32 UnitNumeratorValue { get; set; }
        UInt32 UnitDenominatorValue { get; set; }
        void UpdateSDOs();
        void ReleaseDriveObjectAccess();
    }
}
