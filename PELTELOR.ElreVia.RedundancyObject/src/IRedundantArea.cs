// Written for this build: IRedundantArea, an interface of the redundancy plug-ins (not shipped), with the members its callers use.
namespace PELTELOR.ElreVia.Redundancy
{
    /// <summary>A memory area synchronized between the redundant controllers: start address and size.</summary>
    public interface IRedundantArea
    {
        long Id { get; }

        string Start { get; set; }

        long Size { get; set; }

        bool FromDevDesc { get; set; }
    }
}
