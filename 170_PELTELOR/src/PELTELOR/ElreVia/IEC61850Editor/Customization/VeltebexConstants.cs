/*
 * Holds a namespace prefix and its namespace value as constants.
 */
namespace PELTELOR.ElreVia.IEC61850Editor.Customization
{
    static class VeltebexConstants
    {
        public const string VeltebexNameSpace = "ealtus";
        public const string VeltebexNameSpaceValue = "http://www.veltebex.com/61850";
    }
}
