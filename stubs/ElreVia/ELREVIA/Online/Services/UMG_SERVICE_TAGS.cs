// Stand-in of the host (IDE core) type UMG_SERVICE_TAGS: a plain replacement so the parts compile and run; not the real host.
namespace ELREVIA.Online.Services
{
    /// <summary>Tags of the user management services (the ids the parts give).</summary>
    public enum UMG_SERVICE_TAGS
    {
        CMD1_UserFlags = 1,
        CMD2_GroupFlags = 2,
        CMD_User_Name = 3,
        CMD_User_Flags = 4,
        CMD_User_PwdHash = 5,
        CMD_Grp_Name = 3,
        CMD_Grp_Flags = 4,
        CMD_Grp_GrpMember = 6,
        CMD_Grp_UsrMember = 7,
        CMD_User_List = 129,
        CMD_Grp_List = 130,
        RPL1_UserFlags = 1,
        RPL2_GroupFlags = 2,
        RPL_User_Name = 3,
        RPL_User_Flags = 4,
        RPL_User_PwdHash = 5,
        RPL_Grp_Name = 3,
        RPL_Grp_Flags = 4,
        RPL_Grp_GrpMember = 6,
        RPL_Grp_UsrMember = 7,
        RPL3_UserList = 129,
        RPL4_GroupList = 130,
        RPL5_ObjectData = 131,
        UP_ManageUser_1 = 129,
        UP_ManageUser_RPL1_Name = 3,
        UP_ManageUser_RPL3_Flags = 4,
        UP_ManageUser_CMD2_PwdOrHash = 5
    }
}
