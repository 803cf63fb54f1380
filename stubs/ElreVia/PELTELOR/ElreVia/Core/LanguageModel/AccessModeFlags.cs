// Stand-in of the host (IDE core) type AccessModeFlags: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>How a node's data is accessed.</summary>
    [Flags]
    public enum AccessModeFlags
    {
        None = 0,
        /// <summary>The value is read.</summary>
        mode_READ = 1,
        /// <summary>The value is written.</summary>
        mode_WRITE = 2,
        /// <summary>The address is taken instead of the value.</summary>
        mode_REF = 4,
        /// <summary>The (bit) value is set when the source is TRUE.</summary>
        mode_SET = 8,
        /// <summary>The (bit) value is cleared when the source is TRUE.</summary>
        mode_RESET = 16,
        /// <summary>A handle (the address of an instance) is accessed.</summary>
        mode_HANDLE = 32,
    }
}
