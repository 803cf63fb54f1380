// Stand-in of the host (IDE core) type Access: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>The kind of a bit access.</summary>
    public enum Access
    {
        None,
        /// <summary>The bit is read.</summary>
        Read,
        /// <summary>The bit is written with the value of the source.</summary>
        Write,
        /// <summary>The bit is set when the source is TRUE.</summary>
        Set,
        /// <summary>The bit is cleared when the source is TRUE.</summary>
        Reset,
        // Other names of the kinds above. Keep them last: a member added after them would take an existing value.
        READ = Read,
        WRITE = Write,
        SET = Set,
        RESET = Reset,
        RValue = Read,
        InvertLValue = Write,
        SetLValueTrue = Set,
        ResetLValueFalse = Reset
    }
}
