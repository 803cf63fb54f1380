// Written for this build: the network object plug-in's own NWLDisplayMode (not shipped), with the members its callers name.
namespace PELTELOR.ElreVia.NWLObject
{
    /// <summary>How a network list is shown: ladder diagram, function block diagram or instruction list.</summary>
    public enum NWLDisplayMode
    {
        LD,
        FBD,
        IL,
        /// <summary>The ladder shown as a table (added for 059, which takes it for a ladder view).</summary>
        TableDisplay,
        /// <summary>The mode a value has when none was chosen: ladder (as in the LD body's type checks).</summary>
        Default = LD
    }
}
