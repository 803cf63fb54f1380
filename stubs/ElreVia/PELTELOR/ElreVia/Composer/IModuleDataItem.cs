// Stand-in of the host's application composer (an IDE core plug-in) type IModuleDataItem: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Composer
{
    /// <summary>A value stored with a module instance (string, number, bool, Guid).</summary>
    public interface IModuleDataItem : IModuleDataElem
    {
        object Value { get; }
    }
}
