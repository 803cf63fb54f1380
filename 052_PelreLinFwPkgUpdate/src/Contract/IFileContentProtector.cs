/*
 * Declares hashing a source and validating an IContent against the protector.
 */
namespace PelreLin.FwPkg.Update.Contract
{
    public interface IFileContentProtector : IContentProtector
    {
        string Source { get; set; }

        string GetHash(string source);

        bool Validate(IContent content);
    }
}
