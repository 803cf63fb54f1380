// Stand-in of the host (IDE core) type IImplementationObjectFactory2: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.ImplementationObject
{
    public interface IImplementationObjectFactory2 : IImplementationObjectFactory
    {
        /// <summary>False while the language cannot be used (e.g. its editor is missing).</summary>
        bool IsAvailable { get; }
    }
}
