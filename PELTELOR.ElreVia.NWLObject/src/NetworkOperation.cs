// Written for this build: the network object plug-in's own NetworkOperation (not shipped), with the members its callers name.
namespace PELTELOR.ElreVia.NWLObject
{
    /// <summary>What was done to a network of a network list.</summary>
    public enum NetworkOperation
    {
        Add,
        Replace,
        Remove
    }
}
