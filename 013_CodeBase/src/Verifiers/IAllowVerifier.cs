/*
 * Decides from a property description whether that property may be verified.
 */
namespace CodeBase.Verifiers
{
    using CodeBase.DeviceBinding;

    public interface IAllowVerifier
    {
        bool AllowVerify(PropertyDescription propertyDescription);
    }
}
