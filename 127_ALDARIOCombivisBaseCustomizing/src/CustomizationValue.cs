/*
 * A read-only section, key and value triple stored by CustomizationValueCollection; Value can hold
 * any object.
 */
namespace ALDARIO.Combivis.Base.Customizing
{
    public class CustomizationValue
    {
        public CustomizationValue(string section, string key, object value)
        {
            Section = section;
            Key = key;
            Value = value;
        }

        public string Section { get; }

        public string Key { get; }

        public object Value { get; }
    }
}
