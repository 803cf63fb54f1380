// Stand-in of the host (IDE core) type IPlaceholderLibManItem3: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.LibManObject
{
    /// <summary>A placeholder reference, face 3. (Members are added as parts need them.)</summary>
    public interface IPlaceholderLibManItem3 : IPlaceholderLibManItem2
    {

        /// <summary>Whether the placeholder needs no resolution (the device says so).</summary>
        bool ResolutionNotRequired { get; }
    }
}
