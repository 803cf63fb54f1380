// Written for this build: the change notifier of the text list plug-in (not shipped with 274).
using System;

namespace PELTELOR.ElreVia.TextList
{
    /// <summary>Tells listeners (e.g. visualizations) that a text of the global text list was replaced by another.</summary>
    internal class TextListObjectChangeNotifier
    {
        internal static TextListObjectChangeNotifier Singleton { get; } = new TextListObjectChangeNotifier();

        internal event Action<TextListObject, string, string> GlobalTextListReplacement;

        internal void RaiseGlobalTextListReplacement(object sender, TextListObject textList, string stOldText, string stNewText)
        {
            GlobalTextListReplacement?.Invoke(textList, stOldText, stNewText);
        }
    }
}
