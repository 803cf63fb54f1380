// Written for this build: the network object plug-in's own TypeHandlingMode (not shipped), with the members its callers name.
namespace PELTELOR.ElreVia.NWLObject
{
    /// <summary>Where the type of an operand is taken from when a box is judged as ladder (boolean) or not.</summary>
    public enum TypeHandlingMode
    {
        /// <summary>Only from the POU's declarations.</summary>
        OnlyDeclaration,
        /// <summary>Only from the operand itself (the type the editor or the imported document gave it).</summary>
        OnlyImportDocument,
        /// <summary>From the declarations; when they give none, from the operand itself.</summary>
        DeclarationFirst,
        /// <summary>From the operand itself; when it has none, from the declarations.</summary>
        EmbeddedFirst,
        /// <summary>The type the compiler gives (the names the export uses): the declarations first.</summary>
        CompileType = DeclarationFirst,
        OperandCompileType = DeclarationFirst,
        /// <summary>The type the operand is adorned with (the name the format repair uses): the operand first.</summary>
        Adorned = EmbeddedFirst,
        /// <summary>The types the import rebuilds the networks with (the names the import uses): the operand first.</summary>
        Operator = EmbeddedFirst,
        Reconstruct = EmbeddedFirst
    }
}
