namespace PelreLin.FenlaRex.ControlLib
{
    /// <summary>
    /// OFF is 0 and ON is 1; the values are explicit.
    /// </summary>
    public enum QuickStopType
    {
        OFF = 0,
        ON = 1,
        // Named by 056's pulse-output axis settings (another version of this enum): the quick stop that stops with the
        // profile's limit deceleration. Added for this build after the two above, so their values stay.
        LimitProfile = 2
    }//enum QuickStopType
}//namespace PelreLin.FenlaRex.ControlLib
