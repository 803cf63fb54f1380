// Stand-in of the host's application composer (an IDE core plug-in, not in the repository), type ModuleDataDict: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Composer;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ComposerEngine
{
    /// <summary>A dictionary of elements stored with a module instance (archived with it; keys compared exactly, kept in the order first set).</summary>
    [TypeGuid("{2B8D4F16-9A3C-4E75-B1D0-6F4C82E95A37}")]
    public class ModuleDataDict : GenericObject2, IModuleDataDictW
    {
        [DefaultSerialization("Keys")]
        string[] _keys = new string[0];

        [DefaultSerialization("Elems")]
        object[] _elems = new object[0];

        public IModuleDataElem Get(string stKey)
        {
            int i = System.Array.IndexOf(_keys, stKey);
            return i < 0 ? null : (IModuleDataElem)_elems[i];
        }

        public void Set(string stKey, IModuleDataElem elem)
        {
            int i = System.Array.IndexOf(_keys, stKey);
            if (i >= 0)
            {
                _elems[i] = elem;
                return;
            }
            _keys = _keys.Concat(new[] { stKey }).ToArray();
            _elems = _elems.Concat(new object[] { elem }).ToArray();
        }

        public void Remove(string stKey)
        {
            int i = System.Array.IndexOf(_keys, stKey);
            if (i < 0)
                return;
            _keys = _keys.Where((k, n) => n != i).ToArray();
            _elems = _elems.Where((e, n) => n != i).ToArray();
        }

        public IEnumerable<KeyValuePair<string, IModuleDataElem>> Elems
        {
            get { return _keys.Select((k, i) => new KeyValuePair<string, IModuleDataElem>(k, (IModuleDataElem)_elems[i])).ToList(); }
        }

        /// <summary>A copy with copies of the dictionaries it holds (the values are shared: they are not changed in place).</summary>
        public override object Clone()
        {
            var clone = (ModuleDataDict)base.Clone();
            clone._keys = (string[])_keys.Clone();
            clone._elems = _elems.Select(e => e is ModuleDataDict ? ((ModuleDataDict)e).Clone() : e).ToArray();
            return clone;
        }
    }
}
