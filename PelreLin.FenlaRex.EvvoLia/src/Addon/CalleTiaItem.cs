// Written for this build: the toolbox item (not shipped) that a node of the toolbox tree holds for an instruction or statement.
using System.Drawing;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.ToolBox;
using PelreLin.FenlaRex.EvvoLia.Itf;

namespace PelreLin.FenlaRex.EvvoLia.Addon
{
    /// <summary>An item of the toolbox: the instruction's name, description, language element and library; always enabled, no category of its own, no icon.</summary>
    public class CalleTiaItem : ICalleTiaItem
    {
        public CalleTiaItem(string name, string description, Operator op, string libTitle)
        {
            Name = name;
            Description = description ?? string.Empty;
            Operator = op;
            LibTitle = libTitle ?? string.Empty;
        }

        public string Name { get; }

        public string Description { get; }

        public Operator Operator { get; }

        public string LibTitle { get; }

        public IToolBoxCategory Category => null;

        public bool Enabled => true;

        public Icon SmallIcon => null;
    }
}
