// Stand-in of the licence-dongle runtime API (not the real library): the options and error codes it takes and gives.
using System;

namespace CodeMeter
{
    public enum CmAccessOption
    {
        LOCAL_ONLY = 0,
        ANY_REMOTE = 1,
        PROHIBIT_REMOTE_ACCESS = 2,
    }

    [Flags]
    public enum CmGetServersOption
    {
        NONE = 0,
        RESPOND_TO_BROADCAST = 1,
        REENTRANT = 2,
    }

    public enum CmGetBoxesOption
    {
        CMGBOX_NONE = 0,
    }

    public enum CmGetBoxContentsOption
    {
        CMGBC_USE_FIRM_CODE = 1,
    }

    public enum CmGetInfoOption
    {
        CMGINFO_SYSTEM = 1,
        CMGINFO_BOX_CONTENTS_INFO = 2,
        CMGINFO_BOX_PRODUCT_ITEM = 3,
        CMGINFO_ENTRIES2 = 4,
        CMGINFO_LTTRANSFER = 5,
        CMGINFO_LTHISTORY = 6,
        CMGINFO_SERVER_NETINFO_CLUSTERINFO = 7,
        CMGINFO_SERVER_NETINFO_USER_CLUSTER_EXT = 8,
        CMGINFO_FI_ACT_LICINFO = 9,
    }

    public enum CmGlobalEntryOption
    {
        None = 0,
        ProductItemName = 1,
    }

    [Flags]
    public enum CmLtFlags
    {
        NONE = 0,
        ACCESS_PRODUCT_ITEM_ONLY = 1,
        ACCESS_SYSTEM_ITEM_BASED = 2,
    }

    public enum CmLtCleanupOption
    {
        CLEANUP_DELETE_INVALID = 1,
    }

    /// <summary>Error codes of the runtime (those the stand-in gives).</summary>
    public enum ErrorCodes2
    {
        CMERROR_NO_ERROR = 0,
        CMERROR_BOX_NOT_FOUND = 200,
        CMERROR_NO_CM_FOUND = 201,
        CMERROR_INVALID_HANDLE = 205,
    }
}
