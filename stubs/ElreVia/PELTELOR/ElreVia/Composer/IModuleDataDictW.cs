// Stand-in of the host's application composer (an IDE core plug-in) type IModuleDataDictW: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>A dictionary of elements stored with a module instance, that can be changed (keys as given, compared exactly).</summary>
    public interface IModuleDataDictW : IModuleDataElem
    {
        /// <summary>The element of the key; null when there is none.</summary>
        IModuleDataElem Get(string stKey);

        /// <summary>Sets (adds or replaces) the element of the key.</summary>
        void Set(string stKey, IModuleDataElem elem);

        /// <summary>Removes the element of the key; nothing when there is none.</summary>
        void Remove(string stKey);

        /// <summary>The keys and their elements, in the order they were first set.</summary>
        IEnumerable<KeyValuePair<string, IModuleDataElem>> Elems { get; }
    }
}
