// Stand-in of the host (IDE core) type UMG_CMD: a plain replacement so the parts compile and run; not the real host.
namespace ELREVIA.Online.Services
{
    /// <summary>The commands of the user management service group (numbers the stand-in chose).</summary>
    public enum UMG_CMD
    {
        QUERY_LIST = 0x01,
        SET_CONFIG = 0x02,
        Add_User = 0x03,
        Remove_User = 0x04,
        Change_PWD = 0x05,
        /// <summary>Another name of Change_PWD.</summary>
        CHANGE_PWD = Change_PWD,
        Add_Group = 0x06,
        Delete_Group = 0x07,
        SET_GROUP_CONFIG = 0x08,
        SET_USER_FLAGS = 0x09,
        Add_User_Identify = 0x0A,
        Remove_User_Identify = 0x0B
    }
}
