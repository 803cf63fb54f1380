// Plain replacement of TD.SandBar's ToolbarItemBase (commercial toolbar suite, not served by any registry): not the real library.
using System;
using System.ComponentModel;

namespace TD.SandBar
{
    /// <summary>An item of a toolbar: text, enabled state, group start and stretch.</summary>
    public abstract class ToolbarItemBase : Component
    {
        string _text = string.Empty;
        bool _bEnabled = true;

        public string Text
        {
            get { return _text; }
            set { _text = value ?? string.Empty; }
        }

        public bool Enabled
        {
            get { return _bEnabled; }
            set { _bEnabled = value; }
        }

        /// <summary>A separator stands before the item.</summary>
        public bool BeginGroup { get; set; }

        /// <summary>The item takes the room the other items leave.</summary>
        public bool Stretch { get; set; }

        public string ToolTipText { get; set; }
    }
}
