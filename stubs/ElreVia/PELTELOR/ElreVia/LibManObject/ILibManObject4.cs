// Stand-in of the host (IDE core) type ILibManObject4: a plain replacement so the parts compile and run; not the real host.

namespace PELTELOR.ElreVia.LibManObject
{
    /// <summary>Face 4 of the library manager object (implemented by part 180's LibManObject). (Members are added as parts need them.)</summary>
    public interface ILibManObject4 : ILibManObject3
    {
    }
}
