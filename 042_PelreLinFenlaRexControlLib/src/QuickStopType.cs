namespace PelreLin.FenlaRex.ControlLib
{
    /// <summary>
    /// OFF is 0 and ON is 1; the values are explicit.
    /// </summary>
    public enum QuickStopType
    {
        OFF = 0,
        ON = 1
    }//enum QuickStopType
}//namespace PelreLin.FenlaRex.ControlLib
