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
        Right = 3,
        // Added for 044 (its device properties read the position by name: a member of a rack, an optional module
        // on its left side; no caller implies a value: this build numbers them).
        Member = 4,
        OptionalLeft = 5
    }
}
