// Part 175's own code that was not shipped, written for this build: the columns of the cross-reference list, as the
// nodes and the painter of the view index them (the order of Common.Columns).
namespace PELTELOR.ElreVia.CrossReferenceView
{
	/// <summary>
	/// The columns of the cross-reference list, in the order of <see cref="Common.Columns"/>.
	/// </summary>
	internal enum ECColumn
	{
		NAME = 0,
		POU,
		VARIABLE,
		USE,
		TYPE,
		ADDRESS,
		LINE,
		OBJECTNAME,
		COMMENT
	}
}
