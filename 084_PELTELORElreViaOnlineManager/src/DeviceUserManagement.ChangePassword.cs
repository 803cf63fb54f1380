using System;
using ELREVIA.Online.Services;
using ELREVIA.Private.Api.Core.Online;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.OnlineManager
{
	partial class DeviceUserManagement
	{
		public void ChangePasswordOnlineUser(string userName, string newPassword, string oldPassword)
		{
			IOnlineDeviceSecurity2 secDev = _onlineDevice as IOnlineDeviceSecurity2;
			// This check runs before the runtime check, so an over-long password is reported as
			// too long even on a runtime that would otherwise get the version error. A null
			// password passes.
			if (newPassword?.Length > 60)
				throw new OnlineManagerException(Strings.Error_PwdTooLong);
			if (IsRuntimeAtLeastSP16() && secDev != null)
			{
				ERROR error = ERROR.Failed;
				uint crypt = secDev.UsedCryptType;
				uint step = 1;

				ITaggedServiceWriter serviceWrite = _onlineDevice.CreateService((long)ONLINE_SERVICE_CLASS.UMG, (int)UMG_CMD.CHANGE_PWD);
				serviceWrite.AddDataTag((int)ONLINE_SERVICE_TAGS.CMD1_CrypKeyName, ContentAlignment.Align40).Write(crypt);
				serviceWrite.AddDataTag((int)ONLINE_SERVICE_TAGS.CMD_IdentifyStage, ContentAlignment.Align40).Write(step);

				IServiceReader reader = _onlineDevice.ExecuteService(serviceWrite);
				string serverId = string.Empty;
				byte[] salt = Array.Empty<byte>();
				// The two salt/iteration pairs are kept apart. RPL2_Salt with
				// CMD_IdentifyIterations is used for the old password, and RPL3_Salt with
				// RPL3_Iterations for the new one.
				byte[] pwdSalt = Array.Empty<byte>();
				uint iterations = 0;
				uint pwdIterations = 0;

				foreach (IServiceTagReader tags in reader)
				{
					switch ((ONLINE_SERVICE_TAGS)tags.TagId)
					{
						case ONLINE_SERVICE_TAGS.RPL2_ServerID:
							serverId = tags.ReadString(System.Text.Encoding.UTF8);
							break;
						case ONLINE_SERVICE_TAGS.RPL2_Salt:
							salt = tags.ReadBytes();
							break;
						case ONLINE_SERVICE_TAGS.RPL3_Salt:
							pwdSalt = tags.ReadBytes();
							break;
						case ONLINE_SERVICE_TAGS.CMD_IdentifyIterations:
							iterations = tags.ReadUInt();
							break;
						case ONLINE_SERVICE_TAGS.RPL3_Iterations:
							pwdIterations = tags.ReadUInt();
							break;
						case ONLINE_SERVICE_TAGS.OnlineResult:
							error = (ERROR)tags.ReadUShort();
							if (error == ERROR.L7UnknownCmdGrp)
								throw new OnlineManagerException(Strings.OnlineUser_NoUserMgrAvailable);
							// Only Pending lets the exchange continue; any other code goes to
							// ThrowResultException.
							if (error != ERROR.Pending)
								OnlineUtility.ThrowResultException(error);
							break;
						default:
							break;
					}
				}

				if (error == ERROR.Pending)
				{
					//second change-password
					step++;
					ITaggedServiceWriter serviceWrite2 = _onlineDevice.CreateService((long)ONLINE_SERVICE_CLASS.UMG, (int)UMG_CMD.CHANGE_PWD);
					serviceWrite2.AddDataTag((int)ONLINE_SERVICE_TAGS.CMD1_CrypKeyName, ContentAlignment.Align40).Write(crypt);
					serviceWrite2.AddDataTag((int)ONLINE_SERVICE_TAGS.CMD_IdentifyStage, ContentAlignment.Align40).Write(step);

					// The old and new password keys are both children of this CMD_Authentication
					// complex tag, with the old key written first.
					IComplexNodeWriter authDataTag = serviceWrite2.AddComplexTag((int)ONLINE_SERVICE_TAGS.CMD_Authentication);

					var ctx = new EncryptionContext { OnlineDevice = _onlineDevice as IOnlineDevice17 };
					// Both keys share the crypt type, the server id and the same encryption
					// context. Only the password, salt and iteration count differ between them.
					byte[] oldPassBinPasswordKey = APEnvironment.SecurityEncryptionService.EncryptPassword(crypt, oldPassword, salt, serverId, iterations, ctx);
					IDataNodeWriter oldPwdKeyNode = authDataTag.AddDataTag((int)ONLINE_SERVICE_TAGS.CMD1_BinaryPasswordKey, ContentAlignment.Align40);
					oldPwdKeyNode.Write(oldPassBinPasswordKey);
					oldPwdKeyNode.AlignWithFillByte(0);
					byte[] newPassBinPasswordKey = APEnvironment.SecurityEncryptionService.EncryptPassword(crypt, newPassword, pwdSalt, serverId, pwdIterations, ctx);
					IDataNodeWriter newPwdKeyNode = authDataTag.AddDataTag((int)ONLINE_SERVICE_TAGS.CMD2_BinaryPasswordKey, ContentAlignment.Align40);
					newPwdKeyNode.Write(newPassBinPasswordKey);
					newPwdKeyNode.AlignWithFillByte(0);

					IServiceReader reader2 = _onlineDevice.ExecuteService(serviceWrite2);
					foreach (IServiceTagReader subTagReply in reader2)// evaluate reply
					{
						if (subTagReply.TagId == (int)ONLINE_SERVICE_TAGS.OnlineResult)
						{
							error = (ERROR)subTagReply.ReadUShort();
							if (error == ERROR.L7UnknownCmdGrp)
								throw new OnlineManagerException(Strings.OnlineUser_NoUserMgrAvailable);
							else if (error == ERROR.NotSupported)
								throw new OnlineManagerException("Operation not supported"); // conversion from CGI to L7
							else if (error == ERROR.OperationDenied)
								throw new OnlineManagerException("Operation denied"); //conversion thru Online error codes from conversion layer might not reach this category	
							// Codes not mapped to a message above go to ThrowResultException
							// before the method returns. Unlike adding a user, no user list change
							// is published.
							OnlineUtility.ThrowResultException(error);
							return;
						}
					}
				}
				else
				{
					OnlineUtility.ThrowResultException(error);
					return;
				}
			}
			else
				throw new OnlineManagerException(Strings.Err_ServiceRequires35160);
		}

		public void ChangePasswordOnlineUser(string userName, string userPassword)
		{
			ITaggedServiceWriter serviceWrite = _onlineDevice.CreateService((long)ONLINE_SERVICE_CLASS.UMG, (int)UMG_CMD.Change_PWD);
			IComplexNodeWriter userTag = serviceWrite.AddComplexTag((int)UMG_SERVICE_TAGS.UP_ManageUser_1/*129*/);
			IDataNodeWriter userNameNode = userTag.AddDataTag((int)UMG_SERVICE_TAGS.UP_ManageUser_RPL1_Name/*3*/, ContentAlignment.Align42); // name
			userNameNode.Write(userName, CommonHelper.GetUserAndGroupEncoding(this.OnlineDevice));
			userNameNode.AlignWithFillByte(0);
			// 0xFFFFFF7F is the same value the add path produces from ~0x80.
			userTag.AddDataTag((int)UMG_SERVICE_TAGS.UP_ManageUser_RPL3_Flags/*4*/, ContentAlignment.Align40).Write(0xFFFFFF7F); // mask with all defined flag bits set				
			IDataNodeWriter passwordHashNode = userTag.AddDataTag((int)UMG_SERVICE_TAGS.UP_ManageUser_CMD2_PwdOrHash/*5*/, ContentAlignment.Align42); // password hash
			// The password goes out as plain ASCII text, not as a derived key.
			passwordHashNode.Write(userPassword, System.Text.Encoding.ASCII);
			passwordHashNode.AlignWithFillByte(0);

			IServiceReader reader = _onlineDevice.ExecuteService(serviceWrite);
			foreach (IServiceTagReader subTagReply in reader)// evaluate reply
			{
				if (subTagReply.TagId == (int)ONLINE_SERVICE_TAGS.OnlineResult)
				{
					// Returns after the first OnlineResult tag; a NoError result returns silently.
					ushort retVal = subTagReply.ReadUShort();
					if (retVal == (ushort)ERROR.L7UnknownCmdGrp)
						throw new OnlineManagerException(Strings.OnlineUser_NoUserMgrAvailable);
					if (retVal != (ushort)ERROR.NoError)
						OnlineUtility.ThrowResultException((ERROR)retVal);
					return;
				}
			}
		}
	}
}
