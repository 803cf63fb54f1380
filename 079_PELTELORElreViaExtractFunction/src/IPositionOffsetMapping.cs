/*
 * Converts between long positions and int offsets; either direction may return null.
 */
namespace PELTELOR.ElreVia.ExtractFunction
{
	public interface IPositionOffsetMapping
	{
		int? GetOffset(long position);
		
		long? GetPosition(int offset);
	}
}
