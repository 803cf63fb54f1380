using PELTELOR.ElreVia.Core.Components;

namespace PelreLin.FenlaRex.ModbusEditor.Channel.Interface
{
    /// <summary>
    /// Values start at 1, so a default TriggerType of 0 matches no member.
    /// </summary>
    [TypeGuid("{EC1B5E11-2D48-4C01-8BB6-1BEDA967AE93}")]
    public enum TriggerType
    {
        CYCLIC = 1,
        RISING_EDGE = 2,
        APPLICATION = 3,
    }
}
