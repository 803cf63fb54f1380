// Stand-in of the host's application composer (an IDE core plug-in) type IModuleInstanceDataFactory: a plain replacement so the parts compile and run; not the real host.

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>
    /// Creates the data an extension keeps per module instance: the instance stores an element (<see cref="CreateElem"/>) under
    /// the factory's <see cref="DataId"/>, and the extension reads and changes it through the data the factory makes of it.
    /// </summary>
    public interface IModuleInstanceDataFactory
    {
        /// <summary>The name the data is kept under (asked for with the extension's prefix).</summary>
        string DataId { get; }

        /// <summary>The data over the stored element; it may change the element only when <paramref name="bIsToModify"/>.</summary>
        IInstanceData Create(IModuleDataElemFactory def, IModuleDataElem e, bool bIsToModify);

        /// <summary>The element a new instance stores.</summary>
        IModuleDataElem CreateElem(IModuleDataElemFactory def);
    }
}
