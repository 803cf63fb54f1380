// Written for this build: the item of 277's customized array category (not shipped): a plain, selectable input assistant item.
using System.Drawing;
using PELTELOR.ElreVia.InputAssistant;

namespace PelreLin.FenlaRex.HarmonyExtension.TypeHint
{
    /// <summary>An item offered by the type hint with the name as it is written into the type cell.</summary>
    internal class CustomizedInputAssistant : IInputAssistantItem
    {
        public string Name { get; set; }

        public string QualifiedName => Name;

        public string Type { get; set; }

        public Icon Icon => null;

        public bool Selectable => true;

        public string HtmlDocumentation => null;

        public IInputAssistantItem[] GetItems()
        {
            return new IInputAssistantItem[0];
        }
    }
}
