/*
 * Shows an observable collection of BreadCrumb objects as ToolStrip buttons, with a text label
 * placed between each pair of neighbouring buttons. Any change to the collection rebuilds every
 * button and separator and inserts them as one unbroken run at BreadCrumbItemsOffset. A content
 * change on one crumb restyles only that crumb's button. The style setters refresh items that
 * already exist, and items created later read the current property values. _breadCrumbItems maps
 * each crumb to its button and is how click, hover and content-change handlers find the crumb that
 * belongs to an item.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using ALDARIO.Combivis.Utilities;
using System.Linq;

namespace ALDARIO.Combivis.Controls.BreadCrumbBar
{
	/// <summary>
	/// WinForms BreadCrumb control implementation.
	/// </summary>
	[DefaultEvent("BreadCrumbLinkClicked"), DefaultProperty("BreadCrumbs")]
	public class BreadCrumbBar : ToolStrip
	{
		#region Private fields

		private string _separatorString = "->";
		private Color _separatorForeColor = SystemColors.ControlText;
		private Color _separatorBackColor = Color.Transparent;
		private Font _separatorFont = Control.DefaultFont;

		private Font _activeBreadCrumbFont = Control.DefaultFont;
		private Color _activeBreadCrumbForeColor = SystemColors.Highlight;
		private Color _activeBreadCrumbBackColor = SystemColors.GradientActiveCaption;

		private Color _inactiveBreadCrumbForeColor = SystemColors.ControlText;
		private Color _inactiveBreadCrumbBackColor = Color.Transparent;
		private Font _inactiveBreadCrumbFont = Control.DefaultFont;

		private List<ToolStripLabel> _separatorItems = new List<ToolStripLabel>();
		private Dictionary<BreadCrumb, ToolStripButton> _breadCrumbItems = new Dictionary<BreadCrumb, ToolStripButton>();
		private System.Collections.ObjectModel.ObservableCollection<BreadCrumb> _breadCrumbs = new System.Collections.ObjectModel.ObservableCollection<BreadCrumb>();

		#endregion


		#region C'Tor

		public BreadCrumbBar()
		{
			DoubleBuffered = true;
			// Builds the bold active font from the bar's own Font, replacing the
			// Control.DefaultFont value set by the field initializer.
			_activeBreadCrumbFont = new Font(Font, FontStyle.Bold);

			// The handler is attached before the design-mode crumbs are added, so those three
			// crumbs also pass through rebuildItems and get buttons.
			_breadCrumbs.CollectionChanged += _breadCrumbs_CollectionChanged;
            GripStyle = ToolStripGripStyle.Hidden;

            // In the designer, three sample crumbs are added so the styles can be seen; the second
            // one is active.
            if (ALDARIOAlgorithms.IsDesignMode(this))
                {
                //add three dummy crumbs
                _breadCrumbs.Add(new BreadCrumb() { Name = "Dummy1", EnableLink = true, Active = false });
                _breadCrumbs.Add(new BreadCrumb() { Name = "Dummy2", EnableLink = true, Active = true });
                _breadCrumbs.Add(new BreadCrumb() { Name = "Dummy3", EnableLink = true, Active = false });
                }
        }

        #endregion

        #region Public API

        #region Separator

        public string SeparatorString
        {
            get { return _separatorString; }
            // Unlike the other style setters, this one refreshes the separators without checking
            // whether the control has been created.
            set { _separatorString = value; _separatorItems.ForEach(updateSeparatorItem); }
        }

        public Color SeparatorForeColor
        {
            get { return _separatorForeColor; }
            set
            {
                _separatorForeColor = value;
                // Before the control is created, the value is only stored. Items built later pick
                // it up because their creation code reads the public properties.
                if (IsDisposed || Disposing || !Created)
                    return;

                _separatorItems.ForEach(updateSeparatorItem);
            }
        }
        public Font SeparatorFont
        {
            get { return _separatorFont; }
            set
            {
                _separatorFont = value;
                if (IsDisposed || Disposing || !Created)
                    return;

                _separatorItems.ForEach(updateSeparatorItem);
            }
        }

        public Color SeparatorBackColor
        {
            get { return _separatorBackColor; }
            set
            {
                _separatorBackColor = value;
                if (IsDisposed || Disposing || !Created)
                    return;

                _separatorItems.ForEach(updateSeparatorItem);
            }
        }

        #endregion //Separator
        #region Inactive

        public Color InactiveBreadCrumbForeColor
        {
            get { return _inactiveBreadCrumbForeColor; }
            set
            {
                _inactiveBreadCrumbForeColor = value;
                if (IsDisposed || Disposing || !Created)
                    return;

                // This relies on every crumb in _breadCrumbs having a button in _breadCrumbItems,
                // which rebuildItems guarantees after each collection change.
                foreach (BreadCrumb bc in _breadCrumbs)
                    updateBreadCrumbItem(_breadCrumbItems[bc], bc);
            }
        }

        public Color InactiveBreadCrumbBackColor
        {
            get { return _inactiveBreadCrumbBackColor; }
            set
            {
                _inactiveBreadCrumbBackColor = value;
                if (IsDisposed || Disposing || !Created)
                    return;

                foreach (BreadCrumb bc in _breadCrumbs)
                    updateBreadCrumbItem(_breadCrumbItems[bc], bc);
            }
        }

        public Font InactiveBreadCrumbFont
        {
            get { return _inactiveBreadCrumbFont; }
            set
            {
                _inactiveBreadCrumbFont = value;
                if (IsDisposed || Disposing || !Created)
                    return;

                foreach (BreadCrumb bc in _breadCrumbs)
                    updateBreadCrumbItem(_breadCrumbItems[bc], bc);
            }
        }

        #endregion //Inactive
        #region Active

        public Color ActiveBreadCrumbForeColor
        {
            get { return _activeBreadCrumbForeColor; }
            set
            {
                _activeBreadCrumbForeColor = value;
                if (IsDisposed || Disposing || !Created)
                    return;

                foreach (BreadCrumb bc in _breadCrumbs)
                    updateBreadCrumbItem(_breadCrumbItems[bc], bc);
            }
        }

        public Color ActiveBreadCrumbBackColor
        {
            get { return _activeBreadCrumbBackColor; }
            set
            {
                _activeBreadCrumbBackColor = value;
                if (IsDisposed || Disposing || !Created)
                    return;

                foreach (BreadCrumb bc in _breadCrumbs)
                    updateBreadCrumbItem(_breadCrumbItems[bc], bc);
            }
        }

        public Font ActiveBreadCrumbFont
        {
            get { return _activeBreadCrumbFont; }
            set
            {
                _activeBreadCrumbFont = value;
                if (IsDisposed || Disposing || !Created)
                    return;

                foreach (BreadCrumb bc in _breadCrumbs)
                    updateBreadCrumbItem(_breadCrumbItems[bc], bc);
            }
        }
        #endregion //Active
        /// <summary>
        /// Sets the index in Items where the first crumb button is inserted, clamped to the item
        /// count at that point. For example, an offset of 5 with only 2 other items inserts at
        /// index 2.
        /// </summary>
        public int BreadCrumbItemsOffset { get; set; }

        public System.Collections.ObjectModel.ObservableCollection<BreadCrumb> BreadCrumbs { get { return _breadCrumbs; } }

        #region Events

        public event EventHandler<BreadCrumbEventArgs> BreadCrumbLinkClicked;

        /// <summary>
        /// Called from breadCrumbItem_Click. When nothing is subscribed, it does nothing.
        /// </summary>
        protected void OnBreadCrumbLinkClicked(BreadCrumb breadCrumb)
        {
            if (BreadCrumbLinkClicked != null)
                BreadCrumbLinkClicked(this, new BreadCrumbEventArgs(breadCrumb));
        }

        #endregion //Events


        #endregion //Public API

        #region Collection and Breadcrumb items handling

        /// <summary>
        /// Keeps ContentChanged subscriptions matched to collection membership, then rebuilds every
        /// item.
        /// </summary>
        private void _breadCrumbs_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
                foreach (BreadCrumb newBC in e.NewItems)
                    newBC.ContentChanged += breadCrumb_ContentChanged;
            if (e.OldItems != null)
                foreach (BreadCrumb oldBC in e.OldItems)
                    oldBC.ContentChanged -= breadCrumb_ContentChanged;
            // A Reset, such as Clear, carries no OldItems. Handlers are therefore detached by
            // comparing the previous dictionary keys with the collection. This must run before
            // rebuildItems clears that dictionary.
            if (e.Action == NotifyCollectionChangedAction.Reset)
                foreach (BreadCrumb oldBC in _breadCrumbItems.Keys)
                    if (!_breadCrumbs.Contains(oldBC))
                        oldBC.ContentChanged -= breadCrumb_ContentChanged;

            rebuildItems();
        }

        private void breadCrumbItem_Click(object sender, EventArgs e)
        {
            // Finds the crumb by comparing button references in a linear scan, then raises the
            // click event for the matching crumb.
            foreach (KeyValuePair<BreadCrumb, ToolStripButton> bc in _breadCrumbItems)
                if (bc.Value == (ToolStripButton)sender)
                    OnBreadCrumbLinkClicked(bc.Key);
        }

        private void breadCrumb_ContentChanged(object sender, BreadCrumbEventArgs e)
        {
            // Looks up the button by e.BreadCrumb. Only crumbs that are currently subscribed reach
            // this point, and rebuildItems has given each of them a button.
            updateBreadCrumbItem(_breadCrumbItems[e.BreadCrumb], e.BreadCrumb);
        }

        /// <summary>
        /// Removes only this bar's own crumb and separator items, so any other ToolStrip items stay
        /// where they are. Then it recreates the items from the collection.
        /// </summary>
        private void rebuildItems()
        {
            try
            {
                // Layout is suspended while items are removed and inserted. The finally block
                // resumes it with a single layout pass, even if a step throws.
                this.SuspendLayout();

                // clear control items
                foreach (ToolStripItem tsi in ALDARIOAlgorithms.CombineEnumerables<ToolStripItem>(_breadCrumbItems.Values, _separatorItems))
                    Items.Remove(tsi);
                _breadCrumbItems.Clear();
                _separatorItems.Clear();

                // build new control items model
                List<ToolStripItem> allItems = new List<ToolStripItem>();
                // Each crumb adds a button followed by a separator. For three crumbs, the list is
                // B1 S B2 S B3 S, and after the trailing separator is dropped, the bar shows B1 S
                // B2 S B3.
                foreach (BreadCrumb bc in _breadCrumbs)
                {
                    // create breadcrumb item & separator for breadcrumb item
                    ToolStripButton newBreadCrumbItem = createBreadCrumbItem(bc);
                    _breadCrumbItems.Add(bc, newBreadCrumbItem);
                    allItems.Add(newBreadCrumbItem);
                    ToolStripLabel newSeparatorItem = createSeparatorItem();
                    _separatorItems.Add(newSeparatorItem);
                    allItems.Add(newSeparatorItem);
                }

                // An empty collection inserts nothing, so only the items that are not crumbs
                // remain.
                if (allItems.Count > 0)
                {
                    // remove separator from last separator-breadcrumb-pair
                    allItems.RemoveAt(allItems.Count - 1);

                    // add new control items
                    int position = Math.Min(Items.Count, BreadCrumbItemsOffset);      // insert items at once at the configured offset; in case of a collection change, the controls "stay" at one place, not occassionally mixing new and old items 
                    foreach (ToolStripItem item in allItems)
                    {
                        Items.Insert(position, item);
                        // Increasing the position keeps the inserted items in the same order as
                        // the list.
                        position++;
                    }
                }
            }
            finally 
            {
                this.ResumeLayout(true);
            }
    }

        #endregion //Collection and Breadcrumb items handling

        #region Item creation

        /// <summary>
        /// Reads the public properties, so a new separator and a refreshed separator get the same
        /// current values.
        /// </summary>
        private void updateSeparatorItem(ToolStripLabel item)
        {
            item.Text = SeparatorString;
            item.ForeColor = SeparatorForeColor;
            item.Font = SeparatorFont;
        }

        private ToolStripLabel createSeparatorItem()
        {
            ToolStripLabel tsl = new ToolStripLabel();
            tsl.AutoSize = true;
            tsl.Anchor = AnchorStyles.Left;
            tsl.TextAlign = ContentAlignment.MiddleCenter;
            updateSeparatorItem(tsl);
            return tsl;
        }

        /// <summary>
        /// The event handlers are attached first, and then the button is styled from the crumb's
        /// current state.
        /// </summary>
        private ToolStripButton createBreadCrumbItem(BreadCrumb bc)
        {
            ToolStripButton tsb = new ToolStripButton();
            tsb.Click += breadCrumbItem_Click;
            tsb.MouseEnter += breadCrumbItem_MouseEnter;
            tsb.MouseLeave += breadCrumbItem_MouseLeave;
            updateBreadCrumbItem(tsb, bc);
            tsb.AutoSize = true;
            tsb.Anchor = AnchorStyles.Left;
            return tsb;
        }

        private void breadCrumbItem_MouseLeave(object sender, EventArgs e)
        {
            // Resets the cursor on every leave, whether or not the button is linked.
            Cursor = Cursors.Default;
        }

        private void breadCrumbItem_MouseEnter(object sender, EventArgs e)
        {
            // FirstOrDefault returns a default pair, with a null key and value, when the sender is
            // not one of the crumb buttons. The checks below reject that pair before
            // Key.EnableLink is read.
            KeyValuePair<BreadCrumb, ToolStripButton> BreadItem = _breadCrumbItems.FirstOrDefault(kvp => sender == kvp.Value);
            if (!BreadItem.Equals(new KeyValuePair<BreadCrumb, ToolStripButton>())
                && BreadItem.Value != null
                && BreadItem.Key.EnableLink)
            {
                // The hand cursor is shown only over buttons whose crumb has EnableLink set.
                Cursor = Cursors.Hand;
            }
        }

        private void updateBreadCrumbItem(ToolStripButton item, BreadCrumb breadCrumb)
        {
            item.Text = breadCrumb.Name;
            item.Image = breadCrumb.Image;
            item.TextImageRelation = TextImageRelation.ImageAboveText;
            // Enabled follows EnableLink, so a crumb without a link shows as a disabled button.
            item.Enabled = breadCrumb.EnableLink;
            // The Active flag selects the active or inactive set of fore colour, back colour and
            // font, and this is also applied when an inactive style property changes.
            item.ForeColor = breadCrumb.Active ? ActiveBreadCrumbForeColor : InactiveBreadCrumbForeColor;
            item.BackColor = breadCrumb.Active ? ActiveBreadCrumbBackColor : InactiveBreadCrumbBackColor;
            item.Font = breadCrumb.Active ? ActiveBreadCrumbFont : InactiveBreadCrumbFont;
            item.ToolTipText = breadCrumb.ToolTipText;
        }

        #endregion //Item creation

    }
}
