// Stand-in of the host (IDE core) toolbox view: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.ToolBox;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>The toolbox view: the items of the provider last given (an editor that has toolbox items), one of them chosen.</summary>
    public class ToolBoxView : IToolBoxView
    {
        IToolBoxItem _selected;

        /// <summary>The items shown.</summary>
        public IToolBoxItem[] Items { get; private set; } = new IToolBoxItem[0];

        public IToolBoxItem SelectedItem
        {
            get { return _selected; }
            set
            {
                if (ReferenceEquals(_selected, value))
                    return;
                _selected = value;
                SelectedItemChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public event EventHandler SelectedItemChanged;

        public void InvalidateItems(object itemProvider)
        {
            var provider = itemProvider as IHasToolBoxItems;
            Items = provider == null ? new IToolBoxItem[0] : (provider.ToolBoxItems ?? new IToolBoxItem[0]).ToArray();
        }
    }
}
