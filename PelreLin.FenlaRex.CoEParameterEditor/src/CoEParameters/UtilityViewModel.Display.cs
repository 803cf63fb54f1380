// Written for this build: the missing half of the part's UtilityViewModel (made partial): the value of an entry as the
// grid shows it.
namespace PelreLin.FenlaRex.CoEParameterEditor.CoEParameters
{
    using PelreLin.FenlaRex.CoEParameterEditor.Itf;

    public static partial class UtilityViewModel
    {
        /// <summary>
        /// An enumeration entry shows its texts with the value's text selected (an EnumDataSource; the value itself
        /// when no text matches it); any other entry shows its value (empty for none).
        /// </summary>
        public static object GetDisplayValue(IODItem item, string value)
        {
            if (item != null && item.EnumTexts != null && item.EnumTexts.Count > 0)
            {
                return GetEnumDataTypeDisplayValue(item, value) ?? (object)(value ?? string.Empty);
            }

            return value ?? string.Empty;
        }
    }
}
