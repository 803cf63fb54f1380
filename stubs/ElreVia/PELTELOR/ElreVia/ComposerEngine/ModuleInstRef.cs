// Stand-in of the host's application composer (an IDE core plug-in, not in the repository), type ModuleInstRef: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;
using PELTELOR.ElreVia.Composer;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ComposerEngine
{
    /// <summary>The instances an instance reference of a module instance names (archived with the instance).</summary>
    [TypeGuid("{7C2D4E91-5B36-4A08-9F17-E3B8A6D0C452}")]
    public class ModuleInstRef : GenericObject2, IModuleInstRef
    {
        [DefaultSerialization("DeclId")]
        string _stDeclId;

        [DefaultSerialization("Instances")]
        string[] _instances = new string[0];

        public ModuleInstRef()
        {
        }

        public ModuleInstRef(string stDeclId, IEnumerable<string> instances)
        {
            _stDeclId = stDeclId;
            _instances = new List<string>(instances).ToArray();
        }

        public string DeclId
        {
            get { return _stDeclId; }
        }

        public IList<string> Instances
        {
            get { return System.Array.AsReadOnly(_instances); }
        }
    }
}
