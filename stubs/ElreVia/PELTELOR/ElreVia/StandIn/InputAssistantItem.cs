// Stand-in of the host (IDE core) type InputAssistantItem: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;
using System.Drawing;
using PELTELOR.ElreVia.InputAssistant;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>An item the stand-in's input assistant categories offer: a name with a comment, selectable, without items below it.</summary>
    public class InputAssistantItem : IInputAssistantItem2
    {
        public InputAssistantItem(string stName, string stComment)
        {
            Name = stName;
            Comment = stComment;
        }

        public string Name { get; }

        /// <summary>The stand-in's items are reached by their names.</summary>
        public string QualifiedName
        {
            get { return Name; }
        }

        public string Type { get { return null; } }

        public Icon Icon { get { return null; } }

        public bool Selectable { get { return true; } set { } }

        public string HtmlDocumentation { get { return null; } }

        public string Comment { get; }

        public IInputAssistantItem[] GetItems()
        {
            return new IInputAssistantItem[0];
        }

        /// <summary>An empty path or "." offers the item itself (by its name).</summary>
        public void AddIntelliSenseItems(string stAccessPath, Dictionary<string, IInputAssistantItem> items)
        {
            if ((stAccessPath == string.Empty || stAccessPath == ".") && !items.ContainsKey(Name))
                items[Name] = this;
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
