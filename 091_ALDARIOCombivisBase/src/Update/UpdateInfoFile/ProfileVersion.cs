/*
 * Flag values; BASE_FULL, which is 3, equals BASE | FULL.
 */
using System;

namespace ALDARIO.Combivis.Base.Update.UpdateInfoFile
{
    [Flags]
    public enum ProfileVersion
    {
        BASE = 1,
        FULL = 2,
        BASE_FULL = 3
    }
}
