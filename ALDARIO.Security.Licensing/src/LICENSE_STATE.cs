// Missing vendor code (ALDARIO.Security.Licensing), written for part 107: the result of a licence check.
namespace ALDARIO.Security.Licensing
{
    /// <summary>The result of a licence check.</summary>
    public enum LICENSE_STATE
    {
        VALID,
        INVALID_NO_FILE,
        INVALID_FILE,
        INVALID_FILE_FOR_SYSTEM,
    }
}
