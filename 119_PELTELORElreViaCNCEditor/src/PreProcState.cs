namespace PELTELOR.ElreVia.CNCEditor {
    
    using System;
    
    /// <summary>State of pre-processing methods.</summary>
    [Flags]
    public enum PreProcState : uint {
        /// <summary>No pre-processing (this build: the zero value its callers name).</summary>
        NONE           = 0x0,
        /// <summary>
        /// Flag bits that may be combined, such as TOOLCORR_LEFT | SMOOTHPATH, which is 0x5.
        /// </summary>
        TOOLCORR_LEFT  = 0x1,
        TOOLCORR_RIGHT = 0x2,
        SMOOTHPATH     = 0x4,
        ROUNDPATH      = 0x8,
        AVOIDLOOP      = 0x10
    }

}
