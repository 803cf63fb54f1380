// Written for this build: the network object plug-in's own Edge (not shipped), with the members its callers name.
namespace PELTELOR.ElreVia.NWLObject
{
    /// <summary>The edge an operand or input reacts to.</summary>
    public enum Edge
    {
        None,
        Rising,
        Falling
    }
}
