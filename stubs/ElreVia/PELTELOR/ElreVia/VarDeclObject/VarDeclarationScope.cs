// Stand-in of the host (IDE core) type VarDeclarationScope: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.VarDeclObject
{
    /// <summary>The kind of a variable declaration section.</summary>
    public enum VarDeclarationScope
    {
        None,
        Local,
        Input,
        Output,
        InOut,
        Global,
        Static,
        Temp,
        External
    }
}
