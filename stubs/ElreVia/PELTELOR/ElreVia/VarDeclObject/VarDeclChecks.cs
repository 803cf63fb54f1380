// Stand-in of the host (IDE core): IVarDeclObject.CheckVarDeclaration, as an extension member (the stand-in's interface has implementers without it).
namespace PELTELOR.ElreVia.VarDeclObject
{
    public static class VarDeclChecks
    {
        extension(IVarDeclObject declarationObject)
        {
            /// <summary>
            /// Checks one property of the declaration (by its name: Name, Type, InitValue, Address, Comment, Flags) as the
            /// stand-in's declarations are written; the error text, null when it is right.
            /// </summary>
            public string CheckVarDeclaration(IVarDeclaration declaration, string stProperty)
            {
                return StandIn.TextVarDeclObject.CheckVarDeclarationProperty(declaration, stProperty);
            }
        }
    }
}
