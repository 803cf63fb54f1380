// Plain replacement of TD.SandBar's ToolbarItemBase (commercial toolbar suite, not served by any registry): not the real library.
using System;
using System.ComponentModel;

namespace TD.SandBar
{
    /// <summary>An item of a toolbar: text, enabled and visible state, group start and stretch; a change of what its bar shows raises Changed.</summary>
    public abstract class ToolbarItemBase : Component
    {
        string _text = string.Empty;
        bool _bEnabled = true;
        bool _bVisible = true;
        bool _bBeginGroup;
        string _toolTipText;

        public string Text
        {
            get { return _text; }
            set { ChangeShownState(ref _text, value ?? string.Empty); }
        }

        public bool Enabled
        {
            get { return _bEnabled; }
            set { ChangeShownState(ref _bEnabled, value); }
        }

        public bool Visible
        {
            get { return _bVisible; }
            set { ChangeShownState(ref _bVisible, value); }
        }

        /// <summary>A separator stands before the item.</summary>
        public bool BeginGroup
        {
            get { return _bBeginGroup; }
            set { ChangeShownState(ref _bBeginGroup, value); }
        }

        /// <summary>The item takes the room the other items leave.</summary>
        public bool Stretch { get; set; }

        public string ToolTipText
        {
            get { return _toolTipText; }
            set { ChangeShownState(ref _toolTipText, value); }
        }

        /// <summary>Raised when a property that the item's bar shows changes.</summary>
        internal event EventHandler Changed;

        /// <summary>Sets a property that the item's bar shows; a new value raises Changed.</summary>
        internal void ChangeShownState<T>(ref T field, T value)
        {
            if (Equals(field, value))
                return;
            field = value;
            Changed?.Invoke(this, EventArgs.Empty);
        }
    }
}
