// Written for this build: part of 116's own code that was not shipped.
using System;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.Textlist
{
    /// <summary>The alarm group's text list can't be changed (it is missing, read-only or in use).</summary>
    [Serializable]
    public class NonEditableTextListException : Exception
    {
        public NonEditableTextListException(string stTextListName)
            : base(string.Format(Strings.TextListNotEditable_Error, stTextListName))
        {
        }
    }
}
