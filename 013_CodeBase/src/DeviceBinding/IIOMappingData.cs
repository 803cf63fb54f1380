/*
 * Holds one IO mapping entry's strings, a create-variable flag, and a read-only delimiter
 * character for the index offset.
 */
namespace CodeBase.DeviceBinding
{
	public interface IIOMappingData
	{
		char IndexOffsetDelimiter { get; }

		string IndexOffset { get; set; }

		string Variable { get; set; }

		string Mapping { get; set; }

		bool IsCreateVariable { get; set; }

		string Channel { get; set; }

		string Address { get; set; }

		string Description { get; set; }

		string Type { get; set; }

		string Unit { get; set; }
	}
}
