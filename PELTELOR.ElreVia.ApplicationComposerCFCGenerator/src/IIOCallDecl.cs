// Written for this build: 002's own contract (not shipped), an IO call a module declares (CreateCFCIOCall section), with the members 002 calls.
namespace PELTELOR.ElreVia.ApplicationComposerCFCGenerator
{
    /// <summary>The call of a function block that serves an unmapped IO of the module.</summary>
    public interface IIOCallDecl
    {
        /// <summary>The id of the module's IO (std.Io).</summary>
        string IOID { get; }

        /// <summary>The function block's path as text.</summary>
        string FBType { get; }

        string PreferredCFCProgram { get; }

        /// <summary>The base of the function block instance's name; null for the instance name.</summary>
        string FBInstanceBaseName { get; }
    }
}
