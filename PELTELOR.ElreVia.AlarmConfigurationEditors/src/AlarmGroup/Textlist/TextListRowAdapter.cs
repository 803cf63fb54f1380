// Written for this build: part of 116's own code that was not shipped: a text of the group's text list as a cell of the alarm table shows it.
namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.Textlist
{
    internal sealed class TextListRowAdapter : ITextListRowAdapter
    {
        internal TextListRowAdapter(string stID, string stDefault, TextListRowState state)
        {
            ID = stID;
            Default = stDefault;
            State = state;
        }

        public TextListRowState State { get; }

        public string ID { get; set; }

        public string Default { get; set; }

        public override string ToString()
        {
            return Default ?? string.Empty;
        }
    }
}
