// Stand-in of the host's application composer (an IDE core plug-in, not in the repository), type ModuleDataItem: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Composer;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ComposerEngine
{
    /// <summary>A value stored with a module instance (archived with it).</summary>
    [TypeGuid("{7C3E9A51-2D84-4B6F-8E17-A05B93D6C2F4}")]
    public class ModuleDataItem : GenericObject2, IModuleDataItem
    {
        [DefaultSerialization("Value")]
        object _value;

        public ModuleDataItem()
        {
        }

        public ModuleDataItem(object value)
        {
            _value = value;
        }

        public object Value
        {
            get { return _value; }
        }

        public override string ToString()
        {
            return System.Convert.ToString(_value);
        }
    }
}
