/*
 * Enums for the data-exchange switch, parity and transmission mode. Each Parity member carries a
 * LocalizedDescription attribute that names a key in the Resource class.
 */
using PelreLin.FenlaRex.ControlLib;
using PelreLin.FenlaRex.DeviceEditor.ASModules.Resources;

namespace PelreLin.FenlaRex.DeviceEditor.ASModules
{
    /// <summary>
    /// Data exchange
    /// </summary>
    public enum DataExchange
    {
        Disable = 0,

        Enable = 1,
    }

    /// <summary>
    /// Parity
    /// </summary>
    public enum Parity
    {
        /// <summary>
        /// EVEN
        /// </summary>
        [LocalizedDescription(nameof(Resource.ENUM_PARITY_EVEN), typeof(Resource))]
        E,
        /// <summary>
        /// Odd parity, whose text comes from the ENUM_PARITY_ODD resource key.
        /// </summary>
        [LocalizedDescription(nameof(Resource.ENUM_PARITY_ODD), typeof(Resource))]
        O,
        /// <summary>
        /// None
        /// </summary>
        [LocalizedDescription(nameof(Resource.ENUM_PARITY_NONE), typeof(Resource))]
        N
    }

    /// <summary>
    /// Communication Method
    /// </summary>
    public enum TransMode
    {
        None = 0,
        ASCII = 1,
        RTU = 2,
        /// <summary>
        /// The values skip 3 and 4, so a cast from an int must use the numbers given here.
        /// </summary>
        SCMRS = 5
    };
}
