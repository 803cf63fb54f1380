/*
 * Lets an implementer report its component identifiers as a string array.
 */
namespace PelreLin.FenlaRex.HighSpeedIO.Model
{
	public interface IComponentIdentifiers
	{
		string[] GetComponentIdentifiers();
	}
}
