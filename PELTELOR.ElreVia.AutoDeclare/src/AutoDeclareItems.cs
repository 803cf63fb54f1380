// Written for this build: 173's own enum of the checked fields of a declaration (its names are the property names the declaration objects check).
namespace PELTELOR.ElreVia.AutoDeclare
{
    public enum AutoDeclareItems
    {
        Name,
        Type,
        Flags,
        Object,
        InitValue,
        Address,
        Comment
    }
}
