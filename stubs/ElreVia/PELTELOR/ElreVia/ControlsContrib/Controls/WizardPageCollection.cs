// Stand-in of the host (IDE core) type WizardPageCollection: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.ObjectModel;

namespace PELTELOR.ElreVia.ControlsContrib.Controls
{
    /// <summary>The pages of a wizard control, in their order.</summary>
    public class WizardPageCollection : Collection<WizardPage>
    {
        readonly Action _changed;

        internal WizardPageCollection(Action changed)
        {
            _changed = changed;
        }

        public void AddRange(WizardPage[] pages)
        {
            foreach (WizardPage page in pages)
                Add(page);
        }

        protected override void InsertItem(int index, WizardPage item)
        {
            base.InsertItem(index, item);
            _changed();
        }

        protected override void RemoveItem(int index)
        {
            base.RemoveItem(index);
            _changed();
        }
    }
}
