/*
 * Seven filter options whose explicit values 0 to 6 stay fixed if members move.
 */
namespace PELTELOR.ElreVia.TestDriverSystem
{
	enum FilterOptions
	{
		OPTION_CHECK_MATCH = 0,
		OPTION_FIND_FIRST_MATCH = 1,
		OPTION_FIND_ALL_MATCHES = 2,
		OPTION_REPLACE_MATCHES = 3,
		OPTION_MAP_NAMED_GROUPS = 4,
		OPTION_LIST_OF_MATCHES = 5,
		OPTION_TABLE_OF_MATCHED_GROUPS = 6
	}
}
