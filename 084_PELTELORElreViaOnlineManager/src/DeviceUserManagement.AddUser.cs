using PELTELOR.ElreVia.Utilities;
using ELREVIA.Online.Services;
using System;
using PELTELOR.ElreVia.Core.Online;
using ELREVIA.Private.Api.Core.Online;
using System.Text;

namespace PELTELOR.ElreVia.OnlineManager
{
	partial class DeviceUserManagement
	{
		public void AddOnlineUser(string userName, string userPassword)
		{
			// The default flags are ~0x80 cast unchecked, which is 0xFFFFFF7F: every bit is set
			// except 0x80. This is the same mask the other user calls write as "all defined flag
			// bits".
			this.AddOnlineUser(userName, userPassword, unchecked((DeviceUserManagementFlags)~0x80));
		}

		public void AddOnlineUser(string userName, string userPassword, DeviceUserManagementFlags flags)
		{
			var secDev = _onlineDevice as IOnlineDeviceSecurity2;
			// Both conditions are needed because the multi-step path reads UsedCryptType from
			// secDev. A new runtime whose device lacks IOnlineDeviceSecurity2 still takes the
			// single-call path.
			if (IsRuntimeAtLeastSP16() && secDev != null)
				AddOnlineUserMultiStep(userName, userPassword, flags, secDev);
			else
			{
				ITaggedServiceWriter serviceWrite = _onlineDevice.CreateService((long)ONLINE_SERVICE_CLASS.UMG, (int)UMG_CMD.Add_User);
				// Name, flags and password are nested inside one complex tag. The name and
				// password tags are padded with zero bytes after they are written.
				IComplexNodeWriter userTag = serviceWrite.AddComplexTag((int)UMG_SERVICE_TAGS.UP_ManageUser_1/*129*/);
				IDataNodeWriter userNameNode = userTag.AddDataTag((int)UMG_SERVICE_TAGS.UP_ManageUser_RPL1_Name/*3*/, ContentAlignment.Align42); // name
				userNameNode.Write(userName,CommonHelper.GetUserAndGroupEncoding(this.OnlineDevice));
				userNameNode.AlignWithFillByte(0);
				userTag.AddDataTag((int)UMG_SERVICE_TAGS.UP_ManageUser_RPL3_Flags/*4*/, ContentAlignment.Align40).Write((uint)flags); // configuration flags			
				IDataNodeWriter passwordHashNode = userTag.AddDataTag((int)UMG_SERVICE_TAGS.UP_ManageUser_CMD2_PwdOrHash/*5*/, ContentAlignment.Align42); // password hash
				passwordHashNode.Write(userPassword, Encoding.ASCII);
				passwordHashNode.AlignWithFillByte(0);

				IServiceReader reader = _onlineDevice.ExecuteService(serviceWrite);
				foreach (IServiceTagReader subTagReply in reader) // evaluate reply
				{
					// Only the first OnlineResult tag is evaluated, because the method returns
					// after it and never reads later tags.
					if (subTagReply.TagId == (int)ONLINE_SERVICE_TAGS.OnlineResult)
					{
						ushort error = subTagReply.ReadUShort();
						if (error == (ushort)ERROR.L7UnknownCmdGrp)
							throw new OnlineManagerException(Strings.OnlineUser_NoUserMgrAvailable);
						if (error != (ushort)ERROR.NoError)
							OnlineUtility.ThrowResultException((ERROR)error);
						return;
					}
				}
			}
		}
		private void AddOnlineUserMultiStep(string userName, string userPassword, DeviceUserManagementFlags flags, IOnlineDeviceSecurity2 secDev)
		{
			// Starts as Failed so that a stage-1 reply without an OnlineResult tag is not taken as
			// Pending. That case falls through to the else branch at the end.
			ERROR error = ERROR.Failed;
			uint crypt = secDev.UsedCryptType;
			// Because of the null-conditional, a null password passes this check (null > 60 is
			// false). A 61-character password is rejected before any service is sent.
			if ((userPassword?.Length > 60))
				throw new OnlineManagerException(Strings.Error_PwdTooLong);
			// This stage counter is sent in CMD_IdentifyStage: 1 for the identify request and 2
			// for the request that carries the user data.
			uint step = 1;

			//1st identify call
			ITaggedServiceWriter serviceWrite = _onlineDevice.CreateService((long)ONLINE_SERVICE_CLASS.UMG, (int)UMG_CMD.Add_User_Identify);
			serviceWrite.AddDataTag((int)ONLINE_SERVICE_TAGS.CMD1_CrypKeyName, ContentAlignment.Align40).Write(crypt);
			serviceWrite.AddDataTag((int)ONLINE_SERVICE_TAGS.CMD_IdentifyStage, ContentAlignment.Align40).Write(step);

			IServiceReader reader = _onlineDevice.ExecuteService(serviceWrite);
			string serverId = string.Empty;
			byte[] salt = Array.Empty<byte>();
			uint iterations = 0;

			foreach (IServiceTagReader currentTag in reader)
			{
				switch ((ONLINE_SERVICE_TAGS)currentTag.TagId)
				{
					case ONLINE_SERVICE_TAGS.RPL2_ServerID:
						serverId = currentTag.ReadString(System.Text.Encoding.UTF8);
						break;
					case ONLINE_SERVICE_TAGS.RPL3_Salt:
						salt = currentTag.ReadBytes();
						break;
					case ONLINE_SERVICE_TAGS.RPL3_Iterations:
						iterations = currentTag.ReadUInt();
						break;
					case ONLINE_SERVICE_TAGS.OnlineResult:
						error = (ERROR)currentTag.ReadUShort();
						if (error == ERROR.L7UnknownCmdGrp)
							throw new OnlineManagerException(Strings.OnlineUser_NoUserMgrAvailable);
						// Pending is the only stage-1 code that lets the exchange go on. Any other
						// code, including NoError, is handed to ThrowResultException and stays in
						// error afterwards.
						if (error != ERROR.Pending)
							OnlineUtility.ThrowResultException(error);
						break;
					default:
						break;
				}
			}

			if (error == ERROR.Pending)
			{
				//second add call
				step++;
				ITaggedServiceWriter serviceWrite2 = _onlineDevice.CreateService((long)ONLINE_SERVICE_CLASS.UMG, (int)UMG_CMD.Add_User_Identify);
				serviceWrite2.AddDataTag((int)ONLINE_SERVICE_TAGS.CMD1_CrypKeyName, ContentAlignment.Align40).Write(crypt);
				serviceWrite2.AddDataTag((int)ONLINE_SERVICE_TAGS.CMD_IdentifyStage, ContentAlignment.Align40).Write(step);
				IDataNodeWriter userNameNode = serviceWrite2.AddDataTag((int)ONLINE_SERVICE_TAGS.RPL1_Name, ContentAlignment.Align42); // name
				userNameNode.Write(userName, CommonHelper.GetUserAndGroupEncoding(this.OnlineDevice));
				userNameNode.AlignWithFillByte(0);
				// Unlike the single-call path, name and flags sit at the top level of the service.
				// Only the password key goes inside complex tag 129.
				serviceWrite2.AddDataTag((int)UMG_SERVICE_TAGS.UP_ManageUser_RPL3_Flags/*4*/, ContentAlignment.Align40).Write((uint)flags); // configuration flags			
				var userTag = serviceWrite2.AddComplexTag((int)UMG_SERVICE_TAGS.UP_ManageUser_1/*129*/);
				var ctx = new EncryptionContext { OnlineDevice = _onlineDevice as IOnlineDevice17 };
				// The key is derived from the crypt type, password, salt, server id and iteration
				// count received in stage 1. Stage 2 therefore reuses the same crypt value it sent
				// in stage 1.
				byte[] binPasswordKey = APEnvironment.SecurityEncryptionService.EncryptPassword(crypt, userPassword, salt, serverId, iterations, ctx);
				IDataNodeWriter binPwdKeyNode = userTag.AddDataTag((int)ONLINE_SERVICE_TAGS.CMD_Password, ContentAlignment.Align40);
				binPwdKeyNode.Write(binPasswordKey);
				binPwdKeyNode.AlignWithFillByte(0);

				IServiceReader reader2 = _onlineDevice.ExecuteService(serviceWrite2);
				foreach (IServiceTagReader subTagReply in reader2) // evaluate reply
				{
					if (subTagReply.TagId == (int)ONLINE_SERVICE_TAGS.OnlineResult)
					{
						error = (ERROR)subTagReply.ReadUShort();
						if (error == ERROR.L7UnknownCmdGrp)
							throw new OnlineManagerException(Strings.OnlineUser_NoUserMgrAvailable);
						else if (error == ERROR.Duplicate)
							throw new OnlineManagerException(Strings.Err_Duplicate); //conversion thru Online error codes from conversion layer might not reach this category
						else if (error == ERROR.OperationDenied)
							throw new OnlineManagerException(Strings.Err_OperationDenied); //conversion thru Online error codes from conversion layer might not reach this category	
						else if (error == ERROR.NotSupported)
							throw new OnlineManagerException(Strings.ErrNotSupported); // conversion from CGI to L7
						// Codes not mapped to a message above reach ThrowResultException. Only
						// after that call does the method publish the user list change and return.
						OnlineUtility.ThrowResultException(error);
						this.PublishUserListChanges();
						return;
					}
				}
			}
			else
				OnlineUtility.ThrowResultException(error);
		}
	}
}
