// Stand-in of the host (IDE core) type OptionEventArgs: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.Options
{
    /// <summary>A value of an option key was set: the key and the value's name.</summary>
    public class OptionEventArgs : EventArgs
    {
        public OptionEventArgs(IOptionKey optionKey, string value)
        {
            OptionKey = optionKey;
            Value = value;
        }

        public IOptionKey OptionKey { get; }

        /// <summary>The name of the value that was set.</summary>
        public string Value { get; }
    }
}
