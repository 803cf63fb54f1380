using System;

namespace ALDARIO.Combivis.Base.ParameterList.Editor
{
    /// <summary>
    /// Specifies the displayed columns (the names describe their appearance in the parameter list editor 
    /// and their names from <see cref="ParameterListEntryProperty"/>
    /// </summary>
    [Flags]
    public enum ParameterListColumnMask
    {
        /// <summary>
        /// Powers of two, so columns can be combined with bitwise OR; None hides them all.
        /// </summary>
        None            = 0,
        Index           = 1,
        DeviceRef       = 2,
        DeviceName      = 4,
        Address         = 8,
        SubIndex        = 16,
        Set             = 32,
        RW              = 64,
        IDText          = 128,
        Name            = 256,
        UserName        = 512,
        OfflineValue    = 1024,
        OnlineValue     = 2048,
        Comment         = 4096,
    }
}
