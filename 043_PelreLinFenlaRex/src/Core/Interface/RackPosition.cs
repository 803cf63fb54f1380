namespace PelreLin.FenlaRex.Core.Interface
{
    /// <summary>
    /// Side of a rack a module may take; None and Any are distinct values.
    /// </summary>
    public enum RackPosition
    {
        None = 0,
        Any = 1,
        Left = 2,
        Right = 3
    }
}
