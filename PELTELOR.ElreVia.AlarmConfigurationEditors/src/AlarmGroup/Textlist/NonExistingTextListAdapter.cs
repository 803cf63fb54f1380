// Written for this build: part of 116's own code that was not shipped: the text list of an alarm group that is not in the project.
using PELTELOR.ElreVia.TextList;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.Textlist
{
    /// <summary>Keeps the name of the missing list; it has no texts and can't be changed.</summary>
    internal sealed class NonExistingTextListAdapter : ITextListAdapter
    {
        readonly string _stName;

        internal NonExistingTextListAdapter(string stName)
        {
            _stName = stName ?? string.Empty;
        }

        public string Name { get { return _stName; } }

        public string TechnicalName { get { return _stName; } }

        public bool Available { get { return false; } }

        public ITextListObject TextListObject { get { return null; } }

        public bool ContainsId(string stID) { return false; }

        public ITextListRowAdapter GetText(string stID)
        {
            return new TextListRowAdapter(stID, null, TextListRowState.NotExisting);
        }

        public bool AddId(string stID) { throw new NonEditableTextListException(_stName); }

        public bool RemoveId(string stID) { throw new NonEditableTextListException(_stName); }

        public bool RenameId(string stOldID, string stNewID) { throw new NonEditableTextListException(_stName); }

        public void SetText(string stID, string stText) { throw new NonEditableTextListException(_stName); }

        public override string ToString()
        {
            return _stName;
        }
    }
}
