// Stand-in of the host's application composer (an IDE core plug-in) type IModuleDataElem: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Composer
{
    /// <summary>An element of the data an extension stores with a module instance: an item (a value) or a dictionary.</summary>
    public interface IModuleDataElem
    {
    }
}
