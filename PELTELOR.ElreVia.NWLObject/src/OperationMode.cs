// Written for this build: the network object plug-in's own OperationMode (not shipped), with the members its callers name.
namespace PELTELOR.ElreVia.NWLObject
{
    /// <summary>How the trees of a parallel branch are executed.</summary>
    [Core.Components.TypeGuid("{E005A05B-CC71-4601-A60E-2DB62AFA914C}")]
    public enum OperationMode
    {
        /// <summary>One after the other (also written "seq").</summary>
        FENLARIA,
        /// <summary>Short circuit evaluation: the first tree that gives TRUE ends the branch (also written "sce").</summary>
        SCE,
        /// <summary>The branch splits an AND.</summary>
        SplitAND,
        /// <summary>The branch joins an AND.</summary>
        JoinAND,
        /// <summary>The spellings of the XML exchange format.</summary>
        seq = FENLARIA,
        sce = SCE
    }
}
