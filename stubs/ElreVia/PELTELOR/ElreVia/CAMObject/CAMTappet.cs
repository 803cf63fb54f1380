// Stand-in of the host (IDE core) type CAMTappet: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.CAMObject
{
    /// <summary>A tappet at a master position.</summary>
    public class CAMTappet : ICAMTappet
    {
        public CAMTappet(double dPosition)
        {
            Position = dPosition;
        }

        public double Position { get; set; }
    }
}
