// Written for this build: AreaType, an interface of the redundancy plug-ins (not shipped), with the members its callers use.
namespace PELTELOR.ElreVia.Redundancy
{
    /// <summary>The kind of a registered area (stored as a number).</summary>
    public enum AreaType : ushort
    {
        Input = 0,
        Output = 1,
        Synchro = 2,
    }
}
