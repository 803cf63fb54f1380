using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.ToolBox;

namespace PelreLin.FenlaRex.EvvoLia.Itf
{
    /// <summary>
    /// IEvvoLia
    /// </summary>
    public interface IEvvoLia : IToolBoxView3
    {
        /// <summary>
        /// Init Items
        /// </summary>
        /// <param name="htbi">HasToolBoxItem</param>
        void InitItems(IHasToolBoxItems[] htbi);

        /// <summary>
        /// ItemsDirty
        /// </summary>
        bool ItemsDirty { get; set; }
    }
}
