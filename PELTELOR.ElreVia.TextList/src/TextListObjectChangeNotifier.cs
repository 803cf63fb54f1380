// Written for this build: the change notifier of the text list plug-in (not shipped with 274).
using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.TextList
{
    /// <summary>
    /// Tells listeners (e.g. visualizations) that a text of the global text list was replaced by another, and (as the
    /// host's text list change notifier, a shared instance) that a text list editor changed a cell of a row.
    /// </summary>
    [TypeGuid("{7A5D1E93-C046-4B28-8F3A-2E61B9D07C45}")]
    internal class TextListObjectChangeNotifier : ITextListObjectChangeNotifier
    {
        /// <summary>Raised by a text list editor (none is in this build).</summary>
        public event TextListRowEventHandler TextListRowChanged;

        internal static TextListObjectChangeNotifier Singleton { get; } = new TextListObjectChangeNotifier();

        internal event Action<TextListObject, string, string> GlobalTextListReplacement;

        internal void RaiseGlobalTextListReplacement(object sender, TextListObject textList, string stOldText, string stNewText)
        {
            GlobalTextListReplacement?.Invoke(textList, stOldText, stNewText);
        }
    }
}
