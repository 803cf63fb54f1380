using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.TestTableEditor
{
	/// <summary>
	/// Members take implicit values by position, so inserting or reordering members renumbers every
	/// later one.
	/// </summary>
	[StorageVersion("0.0.9.1")]
	[TypeGuid("{ED508789-B1D5-4855-8447-684A44B60828}")]
	internal enum CheckType
	{
		Skip,
		Value,
		Ramp,
		Edge,
		Range,
		Linear,
		Expression,
		Uut // the check row of the testee call (named by CheckNode; added for this build)
	}
}
