// Written for this build: the network object plug-in's own FlagsModifier (not shipped), with the members its callers name.
namespace PELTELOR.ElreVia.NWLObject
{
    /// <summary>What an item does with its value: nothing, negate it, set or reset the target.</summary>
    public enum FlagsModifier
    {
        None,
        Negation,
        Set,
        Reset
    }
}
