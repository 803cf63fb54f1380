// Missing vendor code (CodeBase.DeviceBinding.ParameterBinding), written for this build from its callers; not the vendor's own file.
using PELTELOR.ElreVia.DeviceObject;

namespace CodeBase.DeviceBinding.ParameterBinding
{
    /// <summary>A property bound to one fixed parameter id.</summary>
    public class ParameterBind : ParameterBindAbstract
    {
        public ParameterBind(IDeviceMatch deviceMatch, long id, string subElementPath, int? groupId, bool ignoreDefaultVerifier, bool ignoreWhenNonExistent, string existPropertyName, object defaultValue)
            : base(deviceMatch, subElementPath, groupId, ignoreDefaultVerifier, ignoreWhenNonExistent, existPropertyName, defaultValue)
        {
            Id = id;
        }

        public long Id { get; }

        protected override long GetParameterId(IDeviceBinding deviceBinding, IConnector connector)
        {
            return Id;
        }

        protected override long? GetDescriptionParameterId(IConnector connector)
        {
            return Id;
        }
    }
}
