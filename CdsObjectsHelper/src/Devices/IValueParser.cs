// Missing vendor code (CdsObjectsHelper): the part's own service interfaces, not shipped with it; written for this build
// from what its classes implement and its callers use, compiled into 007_CdsObjectsHelper. Not the vendor's own file.
namespace CdsObjectsHelper.Devices
{
	/// <summary>
	/// Parses parameter values as the device descriptions write them.
	/// </summary>
	public interface IValueParser
	{
		bool TryParseInt32(string value, out int result);

		bool TryParseBool(string value, out bool result);
	}
}
