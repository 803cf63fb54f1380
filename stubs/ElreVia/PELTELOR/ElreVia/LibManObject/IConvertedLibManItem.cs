// Stand-in of the host (IDE core) type IConvertedLibManItem: a plain replacement so the parts compile and run; not the real host.

namespace PELTELOR.ElreVia.LibManObject
{
    /// <summary>A reference to a library converted from an older format (implemented by part 180's ConvertedLibManItem). (Members are added as parts need them.)</summary>
    public interface IConvertedLibManItem : ILibManItem
    {
        /// <summary>The project converter factory that converted the library.</summary>
        System.Guid ProjectConverterFactoryGuid { get; }
    }
}
