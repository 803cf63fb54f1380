/*
 * Wraps a text list for editing alarm texts by ID: lookup, add, remove, rename, setting text and
 * fetching a row. The add, remove and rename calls report success as a bool. A fetched row's State
 * tells whether it exists, is new or was modified.
 */
namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.Textlist
{
    using PELTELOR.ElreVia.TextList;

    public interface ITextListAdapter
    {
        string Name { get; }
        string TechnicalName { get; }
        bool Available { get; }

        bool ContainsId(string stID);

        bool AddId(string stID);
        bool RemoveId(string stID);
        bool RenameId(string stOldID, string stNewID);

        void SetText(string stID, string stText);

        ITextListRowAdapter GetText(string stID);

        ITextListObject TextListObject { get; }
    }

    public interface ITextListRowAdapter
    {
        TextListRowState State { get; }

        string ID { get; set; }
        string Default { get; set; }
    }

    public enum TextListRowState
    {
        Existing,
        NotExisting,
        CreatedNew,
        Modified
    }
}
