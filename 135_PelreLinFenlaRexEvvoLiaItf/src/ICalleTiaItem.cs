using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.ToolBox;

namespace PelreLin.FenlaRex.EvvoLia.Itf
{
    /// <summary>
    /// Dia ToolBox IToolBoxItem
    /// </summary>
    public interface ICalleTiaItem : IToolBoxItem
    {
        /// <summary>
        /// Library title
        /// </summary>
        string LibTitle { get; }

        /// <summary>
        /// language element
        /// </summary>
        Operator Operator { get; }
    }
}
