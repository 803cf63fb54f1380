// Missing vendor code (Waa.Devices.ModuleBindings), written for this build from its callers (166's HX module bindings and
// 013's device adapter, which loads and saves an I/O mapping binding through IIOMappingData); not the vendor's own file.
// Compiled into 166_Hadron.
using CodeBase.DeviceBinding;
using PELTELOR.ElreVia.Core.Objects;

namespace Waa.Devices.ModuleBindings
{
    /// <summary>
    /// One I/O channel of a module (one entry of its I/O mapping, see <see cref="IOMappingBindAttribute"/>): the variable
    /// mapped to it, whether the variable is created, the channel's name, address, description, type and unit.
    /// <see cref="IndexOffset"/> is the channel's parameter and sub-element, joined by <see cref="IndexOffsetDelimiter"/>.
    /// </summary>
    public abstract class IOMappingAbstract : IDeviceBinding, IDeviceIndexed, IIOMappingData
    {
        public IMetaObject MetaObject { get; private set; }

        public int Index { get; set; }

        public char IndexOffsetDelimiter => ':';

        public string IndexOffset { get; set; }

        public string Variable { get; set; }

        public string Mapping { get; set; }

        public bool IsCreateVariable { get; set; }

        public string Channel { get; set; }

        public string Address { get; set; }

        public string Description { get; set; }

        public string Type { get; set; }

        public string Unit { get; set; }

        public virtual void SetDeviceBinding(IMetaObject metaObject)
        {
            MetaObject = metaObject;
        }
    }
}
