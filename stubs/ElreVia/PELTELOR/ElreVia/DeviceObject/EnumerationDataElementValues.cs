// Stand-in of the host (IDE core): finding the enumeration value of an online value, as an extension so that the implementers of
// IEnumerationDataElement need no new member; used by 050.

namespace PELTELOR.ElreVia.DeviceObject
{
    public static class EnumerationDataElementValues
    {
        /// <summary>The enumeration value whose value (text) equals the given value's text; null when none does. index: its place, -1 when none.</summary>
        public static IEnumerationValue GetEnumerationValue(this IEnumerationDataElement element, object value, out int index)
        {
            index = -1;
            if (element == null || value == null || element.EnumerationValues == null)
                return null;
            string text = value.ToString();
            int i = 0;
            foreach (IEnumerationValue enumerationValue in element.EnumerationValues)
            {
                if (enumerationValue != null && (enumerationValue.Value == text || enumerationValue.Identifier == text))
                {
                    index = i;
                    return enumerationValue;
                }
                i++;
            }
            return null;
        }
    }
}
