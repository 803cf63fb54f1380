// Written for this build: 002's own contract (not shipped), a folder a module declares (CreateFolder section), with the members 002 calls.
namespace PELTELOR.ElreVia.ApplicationComposerCFCGenerator
{
    /// <summary>A folder for the generated CFC programs.</summary>
    public interface IFolderDecl
    {
        string FolderID { get; }

        /// <summary>Null when the folder lies in the generator's root folder.</summary>
        string ParentFolderID { get; }
    }
}
