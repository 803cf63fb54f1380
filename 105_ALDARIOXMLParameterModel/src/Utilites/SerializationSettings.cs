/*
 * Global flags, false by default, that force empty names and default values into written XML.
 */
namespace ALDARIO.XMLParameterModel.Utilites
{
    public static class SerializationSettings
    {
        public static bool ShouldSerializeEmptyNames { get; set; }
        public static bool ShouldSerializeDefaultValues { get; set; }
    }
}
