/*
 * Holds the names of private fields and properties that are read and set by reflection on editor
 * and watch list objects. Also holds the option key and the value name under which saved column
 * widths are looked up.
 */
namespace PelreLin.FenlaRex.HarmonyExtension.WatcherListColWidthPatch;

internal static class Constants
{
    /// <summary>
    /// Fields
    /// </summary>
    public const string FILED_WATCH_LIST_VIEW = "_watchListView";

    /// <summary>
    /// Properties
    /// </summary>
    public const string PROPERTY_OBJECT_GUID = "ObjectGuid";

    /// <summary>
    /// Option keys
    /// </summary>
    public const string OPTION_KEY_GUID = "{EFD5A0D8-B437-41b2-87B6-1D745A74AD55}";
    public const string OPTION_COLUMN_WIDTHS = "ColumnWidths";

    /// <summary>
    /// Fields
    /// </summary>
    public const string FIELD_IN_UPDATE_COLUMN_WIDTHS = "_bInUpdateColumnWidths";
    public const string FIELD_TREE_TABLE_VIEW = "_treeTableView";
}
