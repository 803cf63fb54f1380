using ELREVIA.Online.Services;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.OnlineManager
{
	partial class DeviceUserManagement
	{
		public void RemoveOnlineUser(string userName, string userPassword)
		{
			var secDev = _onlineDevice as IOnlineDeviceSecurity2;
			if (IsRuntimeAtLeastSP16() && secDev != null)
			{ //we don't authenticate ourselves
				ITaggedServiceWriter serviceWrite = _onlineDevice.CreateService((long)ONLINE_SERVICE_CLASS.UMG, (int)UMG_CMD.Remove_User);

				// Here the name is a top-level RPL1_Name tag, not nested inside a complex tag as
				// on the legacy path.
				IDataNodeWriter groupNameNode = serviceWrite.AddDataTag((int)ONLINE_SERVICE_TAGS.RPL1_Name, ContentAlignment.Align42); // name
				groupNameNode.Write(userName, CommonHelper.GetUserAndGroupEncoding(this.OnlineDevice));
				groupNameNode.AlignWithFillByte(0);

				IServiceReader reader = _onlineDevice.ExecuteService(serviceWrite);
				foreach (IServiceTagReader subTagReply in reader) // evaluate reply
				{
					if (subTagReply.TagId == (int)ONLINE_SERVICE_TAGS.OnlineResult)
					{
						ERROR error = (ERROR)subTagReply.ReadUShort();
						// On this path NotSupported is reported with the last-administrator
						// message.
						if (error == ERROR.L7UnknownCmdGrp)
							throw new OnlineManagerException(Strings.OnlineUser_NoUserMgrAvailable);
						else if (error == ERROR.NoObject)
							throw new OnlineManagerException(Strings.OnlineUser_WrongUser); //conversion thru Online error codes from conversion layer might not reach this category
						else if (error == ERROR.OperationDenied)
							throw new OnlineManagerException(Strings.Err_OperationDenied); //conversion thru Online error codes from conversion layer might not reach this category
						else if (error == ERROR.NotSupported)
							throw new OnlineManagerException(Strings.OnlineUser_CannotRemoveLastAdmin); //conversion thru Online error codes from conversion layer might not reach this category
						OnlineUtility.ThrowResultException(error);
						this.PublishUserListChanges();
						return;
					}
				}
			}
			else
			{
				ITaggedServiceWriter serviceWrite = _onlineDevice.CreateService((long)ONLINE_SERVICE_CLASS.UMG, (int)UMG_CMD.Remove_User_Identify);
				IComplexNodeWriter userTag = serviceWrite.AddComplexTag((int)UMG_SERVICE_TAGS.UP_ManageUser_1/*129*/);
				IDataNodeWriter userNameNode = userTag.AddDataTag((int)UMG_SERVICE_TAGS.UP_ManageUser_RPL1_Name/*3*/, ContentAlignment.Align42); // name
				userNameNode.Write(userName, CommonHelper.GetUserAndGroupEncoding(this.OnlineDevice));
				userNameNode.AlignWithFillByte(0);
				// Writes the flags mask 0xFFFFFF7F, the same value ~0x80 gives in the add path.
				userTag.AddDataTag((int)UMG_SERVICE_TAGS.UP_ManageUser_RPL3_Flags/*4*/, ContentAlignment.Align40).Write(0xFFFFFF7F); // mask with all defined flag bits set					
				// A null password leaves the password tag out entirely. An empty string still adds
				// the tag.
				if (userPassword != null) //only needed if the admin changes/removes another user than self-admin?
				{
					IDataNodeWriter passwordHashNode = userTag.AddDataTag((int)UMG_SERVICE_TAGS.UP_ManageUser_CMD2_PwdOrHash/*5*/, ContentAlignment.Align42); // password hash
					passwordHashNode.Write(userPassword, System.Text.Encoding.ASCII);
					passwordHashNode.AlignWithFillByte(0);
				}

				IServiceReader reader = _onlineDevice.ExecuteService(serviceWrite);
				foreach (IServiceTagReader subTagReply in reader) // evaluate reply
				{
					if (subTagReply.TagId == (int)ONLINE_SERVICE_TAGS.OnlineResult)
					{
						ushort error = subTagReply.ReadUShort();
						// On this path Parameter is reported as a wrong password and InvalidMode
						// as the last-administrator message. The newer path maps neither of them
						// that way.
						if (error == (ushort)ERROR.L7UnknownCmdGrp)
							throw new OnlineManagerException(Strings.OnlineUser_NoUserMgrAvailable);
						else if (error == (ushort)ERROR.NoObject)
							throw new OnlineManagerException(Strings.OnlineUser_WrongUser);
						else if (error == (ushort)ERROR.Parameter)
							throw new OnlineManagerException(Strings.OnlineUser_WrongPassword);
						else if (error == (ushort)ERROR.InvalidMode) //@Workaround: CR15979: should be ERROR.OperationDenied - we get it with NOT authenitcation yet!
							throw new OnlineManagerException(Strings.OnlineUser_CannotRemoveLastAdmin);
						// The legacy path publishes no user list change.
						OnlineUtility.ThrowResultException((ERROR)error);
						return;
					}
				}
			}
		}
	}
}
