// Stand-in of the host (IDE core) type IToolBoxView: a plain replacement so the parts compile and run; not the real host.
using System;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.ToolBox
{
    /// <summary>The toolbox view (first version): lists the toolbox items of the editor in front.</summary>
    public interface IToolBoxView : IView
    {
        /// <summary>The item chosen (null: none).</summary>
        IToolBoxItem SelectedItem { get; set; }

        event EventHandler SelectedItemChanged;

        /// <summary>Reads the items of the provider (e.g. an editor) again.</summary>
        void InvalidateItems(object itemProvider);
    }
}
