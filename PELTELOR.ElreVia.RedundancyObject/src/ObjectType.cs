// Written for this build: ObjectType, an interface of the redundancy plug-ins (not shipped), with the members its callers use.
namespace PELTELOR.ElreVia.Redundancy
{
    /// <summary>The kind of object a non-redundant area names.</summary>
    public enum ObjectType : ushort
    {
        Undefined = 0,
        Program = 1,
        POU = 2,
        Gvl = 3,
        GlobalGVL = 4,
    }
}
