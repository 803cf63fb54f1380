// Stand-in of the host's application composer (an IDE core plug-in) type IModuleDataElemFactory: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Composer
{
    /// <summary>Creates the elements of the data stored with module instances.</summary>
    public interface IModuleDataElemFactory
    {
        IModuleDataDictW CreateDict();

        IModuleDataItem CreateItem(object value);
    }
}
