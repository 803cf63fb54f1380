// Written for this build: 002's own contract (not shipped), a CFC program a module declares (CreateCFCProgram section), with the members 002 calls.
namespace PELTELOR.ElreVia.ApplicationComposerCFCGenerator
{
    /// <summary>A CFC program of a module: its id, the task that calls it (standard or custom) and its folder.</summary>
    public interface ICFCProgramDecl
    {
        string CFCProgramID { get; }

        /// <summary>HIGH, MEDIUM or LOW; null when a custom task calls the program.</summary>
        string StandardCallTask { get; }

        string CustomCallTask { get; }

        /// <summary>The id of the folder declared for the program; null for the generator's root folder.</summary>
        string ParentFolderID { get; }
    }
}
