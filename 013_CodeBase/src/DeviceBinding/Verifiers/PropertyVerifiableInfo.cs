/*
 * Pairs a property name with its PropertyDescription as input to property verification.
 */
namespace CodeBase.DeviceBinding.Verifiers
{
    public class PropertyVerifiableInfo
    {
        public PropertyVerifiableInfo(
            string propertyName,
            PropertyDescription propertyDesc)
        {
            PropertyName = propertyName;
            PropertyDescription = propertyDesc;
        }

        public string PropertyName { get; private set; }

        public PropertyDescription PropertyDescription { get; private set; }
    }
}
