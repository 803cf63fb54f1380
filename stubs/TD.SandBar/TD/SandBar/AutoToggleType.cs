// Plain replacement of TD.SandBar's AutoToggleType (commercial toolbar suite, not served by any registry): not the real library.
namespace TD.SandBar
{
    /// <summary>Whether pressing a button changes its checked state.</summary>
    public enum AutoToggleType
    {
        None,
        Toggle
    }
}
