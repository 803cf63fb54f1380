// Written for this build: the names of the visualization library's types that 154's generated declarations use
// (the part's code generation, which provides them, was not shipped).
namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
    /// <summary>The qualified names of the visualization library's types, as the generated code has to write them.</summary>
    public interface ILibraryIdentifiers
    {
        /// <summary>The structure of one namespace (pTokens, numTokens).</summary>
        string VisuStructNamespace { get; }

        /// <summary>The structure pairing a namespace with the runtime ident of its project (pNamespace, iProjectIdent).</summary>
        string VisuStructNamespaceProjectIdent { get; }

        /// <summary>The function block holding the namespace table.</summary>
        string VisuFbNamespaceTable { get; }
    }
}
