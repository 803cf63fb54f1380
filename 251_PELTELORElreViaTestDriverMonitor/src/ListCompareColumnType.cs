/*
 * Numbers the columns of a list comparison, from zero upwards.
 */
namespace PELTELOR.ElreVia.TestDriverMonitoring
{
	internal enum ListCompareColumnType
	{
		Variable = 0,
		CompareType = 1,
		FirstValue = 2,
		SecondValue = 3
	};
}
