/*
 * Exposes a value variable, an object type and its name, a mapping variable and a
 * constant-accepted flag. SetDeviceBinding attaches it to a device binding.
 */
namespace CodeBase.Verifiers
{
    using CodeBase.DeviceBinding;
    using CodeBase.Mappings;

    public interface IConstantMappingFacade
    {
        string ValueVariable { get; }

        string ObjectType { get; }

        string ObjectTypeName { get; }

        MappingVariable MappingVariable { get; }

        bool IsAcceptConstant { get; }

        void SetDeviceBinding(IDeviceBinding deviceBinding);
    }
}
