// Written for this build: part of 101's own code that was not shipped.
using System;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    /// <summary>The text list an alarm group keeps its messages in is not in the project.</summary>
    [Serializable]
    public class TextListNotFoundException : Exception
    {
        public TextListNotFoundException(string stTextListName)
            : base("Text list not found: " + stTextListName)
        {
            TextListName = stTextListName;
        }

        public string TextListName { get; }
    }
}
