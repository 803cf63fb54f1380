namespace ALDARIO.Search.Enums
{
    using System;

    /// <summary>
    /// Attribute flags for all operations provided
    /// </summary>
    [Flags()]
    public enum SearchOptions
    {
        None            = 0x0,
        MatchCase       = 0x1,
        MatchWholeWord  = 0x2,
        /// <summary>
        /// Without this flag the search moves forward in pre-order.
        /// </summary>
        SearchUp        = 0x4,
        WrapAround      = 0x8,
    }
}
