// Stand-in of the host (IDE core) type ILibManObject7: a plain replacement so the parts compile and run; not the real host.

namespace PELTELOR.ElreVia.LibManObject
{
    /// <summary>Face 7 of the library manager object (implemented by part 180's LibManObject). (Members are added as parts need them.)</summary>
    public interface ILibManObject7 : ILibManObject6
    {
    }
}
