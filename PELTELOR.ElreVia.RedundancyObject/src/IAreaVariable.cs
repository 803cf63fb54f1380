// Written for this build: IAreaVariable, an interface of the redundancy plug-ins (not shipped), with the members its callers use.
namespace PELTELOR.ElreVia.Redundancy
{
    /// <summary>A variable of a registered area: its name and data type.</summary>
    public interface IAreaVariable
    {
        string Name { get; set; }

        string DataType { get; set; }
    }
}
