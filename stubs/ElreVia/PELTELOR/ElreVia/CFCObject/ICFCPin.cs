// Stand-in of the host (IDE core) type ICFCPin: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.CFCObject
{
    /// <summary>A pin of a CFC element.</summary>
    public interface ICFCPin : ICFCItem
    {
        /// <summary>Whether the pin can be marked set or reset (an output of a box).</summary>
        bool HasSetReset { get; }

        SetReset SetReset { get; set; }
    }
}
