/*
 * Sets a user's flags with a single SET_USER_FLAGS service. The service sends the name as a
 * top-level tag followed by the flags as a 32-bit value. NoObject and OperationDenied in the reply
 * get specific messages and other codes go to ThrowResultException. No authentication stage runs
 * and no user list change is published.
 */
using ELREVIA.Online.Services;
using ELREVIA.Private.Api.Core.Online;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.OnlineManager
{
	partial class DeviceUserManagement
	{
		public void SetPropertyUser(string userName, DeviceUserManagementFlags flags)
		{
			ITaggedServiceWriter serviceWrite = _onlineDevice.CreateService((long)ONLINE_SERVICE_CLASS.UMG, (int)UMG_CMD.SET_USER_FLAGS);

			IDataNodeWriter groupNameNode = serviceWrite.AddDataTag((int)ONLINE_SERVICE_TAGS.RPL1_Name, ContentAlignment.Align42); // name
			groupNameNode.Write(userName, CommonHelper.GetUserAndGroupEncoding(this.OnlineDevice));
			groupNameNode.AlignWithFillByte(0);
			// The flags are written as given, with no mask applied. The legacy user calls instead
			// write a fixed 0xFFFFFF7F.
			serviceWrite.AddDataTag((int)UMG_SERVICE_TAGS.UP_ManageUser_RPL3_Flags/*4*/, ContentAlignment.Align40).Write((uint)flags); // configuration flags			

			IServiceReader reader = _onlineDevice.ExecuteService(serviceWrite);
			foreach (IServiceTagReader subTagReply in reader) // evaluate reply
			{
				if (subTagReply.TagId == (int)ONLINE_SERVICE_TAGS.OnlineResult)
				{
					ERROR error = (ERROR)subTagReply.ReadUShort();
					if (error == ERROR.L7UnknownCmdGrp)
						throw new OnlineManagerException(Strings.OnlineUser_NoUserMgrAvailable);
					else if (error == ERROR.NoObject)
						throw new OnlineManagerException(Strings.Err_NoObject); //conversion thru Online error codes from conversion layer might not reach this category
					else if (error == ERROR.OperationDenied)
						throw new OnlineManagerException(Strings.Err_OperationDenied); //conversion thru Online error codes from conversion layer might not reach this category
					OnlineUtility.ThrowResultException(error);
					return;
				}
			}
		}
	}
}
