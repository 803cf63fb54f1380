/*
 * Yes, No or NoSet for homing with the Z pulse. Yes is 0, so an unassigned field of this type
 * reads as Yes.
 */
using System;

namespace PelreLin.FenlaRex.ControlLib
{
    /// <summary>
    /// IsWithZPulse Type
    /// </summary>
    public enum HomingWithZPulse
    {
        [LocalizedDescription("YES", typeof(Resources))]
        Yes = 0, 
        [LocalizedDescription("NO", typeof(Resources))]
        No = 1,
        [LocalizedDescription("NOSET", typeof(Resources))]
        NoSet
    }//enum HomingWithZPulse
}//namespace PelreLin.FenlaRex.ControlLib
