/*
 * Creates, reconfigures and deletes user groups on the device, each with one UMG service and no
 * authentication stage. A request carries the group name. For create and configure it also carries
 * one tag per member: first all group members, then all user members. Each string is written in
 * the device's user-and-group encoding and padded with zero bytes. Each reply is scanned for its
 * first OnlineResult tag; a few error codes get specific messages and the rest go to
 * ThrowResultException.
 */
using System.Collections.Generic;
using ELREVIA.Online.Services;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.OnlineManager
{
	partial class DeviceUserManagement
	{
		public void AddGroup(string groupName, IList<string> groupMembers, IList<string> userMembers)
		{
			// Add_Group places the name and member tags at the top level of the service, with no
			// wrapping complex tag.
			ITaggedServiceWriter serviceWrite = _onlineDevice.CreateService((long)ONLINE_SERVICE_CLASS.UMG, (int)UMG_CMD.Add_Group);

			IDataNodeWriter groupNameNode = serviceWrite.AddDataTag((int)UMG_SERVICE_TAGS.UP_ManageUser_RPL1_Name/*3*/, ContentAlignment.Align42); // name
			groupNameNode.Write(groupName, CommonHelper.GetUserAndGroupEncoding(this.OnlineDevice));
			groupNameNode.AlignWithFillByte(0);
			// An empty list adds no tags. A null list throws when foreach enumerates it, before
			// anything is sent.
			foreach (string groupMem in groupMembers)
			{
				IDataNodeWriter genericNode = serviceWrite.AddDataTag((int)UMG_SERVICE_TAGS.CMD_Grp_GrpMember/*6*/, ContentAlignment.Align42);
				genericNode.Write(groupMem, CommonHelper.GetUserAndGroupEncoding(this.OnlineDevice));
				genericNode.AlignWithFillByte(0);
			}

			foreach (string userMem in userMembers)
			{
				IDataNodeWriter genericNode = serviceWrite.AddDataTag((int)UMG_SERVICE_TAGS.CMD_Grp_UsrMember/*7*/, ContentAlignment.Align42);
				genericNode.Write(userMem, CommonHelper.GetUserAndGroupEncoding(this.OnlineDevice));
				genericNode.AlignWithFillByte(0);
			}

			IServiceReader reader = _onlineDevice.ExecuteService(serviceWrite);
			foreach (IServiceTagReader subTagReply in reader) // evaluate reply
			{
				if (subTagReply.TagId == (int)ONLINE_SERVICE_TAGS.OnlineResult)
				{
					ERROR error = (ERROR)subTagReply.ReadUShort();
					// Duplicate is mapped only when creating a group. Configuring and deleting map
					// NoObject in its place.
					if (error == ERROR.L7UnknownCmdGrp)
						throw new OnlineManagerException(Strings.OnlineUser_NoUserMgrAvailable);
					else if (error == ERROR.Duplicate)
						throw new OnlineManagerException(Strings.Err_Duplicate); //conversion thru Online error codes from conversion layer might not reach this category
					else if (error == ERROR.OperationDenied)
						throw new OnlineManagerException(Strings.Err_OperationDenied); //conversion thru Online error codes from conversion layer might not reach this category
					// Unmapped codes go to ThrowResultException. No user list change is published
					// after adding a group.
					OnlineUtility.ThrowResultException(error);
					return;
				}
			}
		}

		public void SetGroupConfig(string groupName, IList<string> groupMembers, IList<string> userMembers)
		{
			// Uses the same tag layout as Add_Group; only the command differs.
			ITaggedServiceWriter serviceWrite = _onlineDevice.CreateService((long)ONLINE_SERVICE_CLASS.UMG, (int)UMG_CMD.SET_GROUP_CONFIG);

			IDataNodeWriter groupNameNode = serviceWrite.AddDataTag((int)UMG_SERVICE_TAGS.UP_ManageUser_RPL1_Name/*3*/, ContentAlignment.Align42); // name
			groupNameNode.Write(groupName, CommonHelper.GetUserAndGroupEncoding(this.OnlineDevice));
			groupNameNode.AlignWithFillByte(0);
			foreach (string groupMem in groupMembers)
			{
				IDataNodeWriter genericNode = serviceWrite.AddDataTag((int)UMG_SERVICE_TAGS.CMD_Grp_GrpMember/*6*/, ContentAlignment.Align42);
				genericNode.Write(groupMem, CommonHelper.GetUserAndGroupEncoding(this.OnlineDevice));
				genericNode.AlignWithFillByte(0);
			}

			foreach (string userMem in userMembers)
			{
				IDataNodeWriter genericNode = serviceWrite.AddDataTag((int)UMG_SERVICE_TAGS.CMD_Grp_UsrMember/*7*/, ContentAlignment.Align42);
				genericNode.Write(userMem, CommonHelper.GetUserAndGroupEncoding(this.OnlineDevice));
				genericNode.AlignWithFillByte(0);
			}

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
					// This is the only group method that publishes a user list change, and it does
					// so after ThrowResultException has been called.
					OnlineUtility.ThrowResultException(error);
					this.PublishUserListChanges();
					return;
				}
			}
		}

		public void RemoveGroup(string groupName)
		{
			// Deleting a group needs only the name tag.
			ITaggedServiceWriter serviceWrite = _onlineDevice.CreateService((long)ONLINE_SERVICE_CLASS.UMG, (int)UMG_CMD.Delete_Group);

			IDataNodeWriter groupNameNode = serviceWrite.AddDataTag((int)UMG_SERVICE_TAGS.UP_ManageUser_RPL1_Name/*3*/, ContentAlignment.Align42); // name
			groupNameNode.Write(groupName, CommonHelper.GetUserAndGroupEncoding(this.OnlineDevice));
			groupNameNode.AlignWithFillByte(0);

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
