// Stand-in of the host (IDE core) type FormatterFlags: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.InputAssistant
{
    /// <summary>How call arguments are formatted.</summary>
    [Flags]
    public enum FormatterFlags
    {
        None = 0,
        /// <summary>Arguments as name := value.</summary>
        NamedParameters = 1,
        /// <summary>For an initialisation: " := (" with the inputs (and statics of action blocks), no outputs.</summary>
        AddOutputs = 2
    }
}
