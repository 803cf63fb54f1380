/*
 * Declares an internal class holding no state, with an empty public constructor.
 */
namespace PELTELOR.ElreVia.ProjectLocalization
{
	internal class SuppressMessage
	{
		public SuppressMessage()
		{
		}
	}
}
