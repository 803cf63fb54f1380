/*
 * Answers OEM customization lookups by section and key, recognizing only the exact, case-sensitive
 * pair "IEC61850"/"Customization".
 */
namespace Veltebex.IEC61850Adaption
{
	[PELTELOR.ElreVia.Core.Components.TypeGuid("6B6E56E9-CABF-4980-A7AC-98332DC53D8F")]
    public class VeltebexOEMCustomizationProvider : PELTELOR.ElreVia.Core.IOEMCustomizationProvider
	{

		public bool HasValue(string stSection, string stKey)
		{
			if ("IEC61850" == stSection && "Customization" == stKey)
			{
				return true;
			}
            return false;
		}

		public object GetValue(string stSection, string stKey)
		{
			if ("IEC61850" == stSection && "Customization" == stKey)
			{
				// Each call builds a new customization object.
				return new IEC61850Customization();
			}
			// Any other pair yields null, which matches HasValue returning false.
			return null;
		}


    }
}
