using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Utilities;
using ELREVIA.Online.Services;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core;
using System.Text;
using ELREVIA.Private.Api.Core.Online;

namespace PELTELOR.ElreVia.OnlineManager
{
	partial class DeviceUserManagement : IDeviceUserManagement4
	{
		public void SetCredentialsUser(string userName, string userPassword)
		{
			IOnlineDeviceSecurity2 secDev = _onlineDevice as IOnlineDeviceSecurity2;
			if (IsRuntimeAtLeastSP16() && secDev != null)
			{
				ERROR error = ERROR.Failed;
				uint usedCryptType = secDev.UsedCryptType;
				uint step = 1;
				// The command value comes from OUM_CMD but is sent in the UMG service class, as
				// the export and import commands are.
				ITaggedServiceWriter serviceWrite = _onlineDevice.CreateService((long)ONLINE_SERVICE_CLASS.UMG, (int)OUM_CMD.CHANGE_USER_CREDENTIALS);
				serviceWrite.AddDataTag((int)ONLINE_SERVICE_TAGS.CMD1_CrypKeyName, ContentAlignment.Align40).Write(usedCryptType);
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
							// Only Pending continues to stage 2; any other code goes to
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
					//second
					step++;
					ITaggedServiceWriter serviceWrite2 = _onlineDevice.CreateService((long)ONLINE_SERVICE_CLASS.UMG, (int)OUM_CMD.CHANGE_USER_CREDENTIALS);
					serviceWrite2.AddDataTag((int)ONLINE_SERVICE_TAGS.CMD1_CrypKeyName, ContentAlignment.Align40).Write(usedCryptType);
					serviceWrite2.AddDataTag((int)ONLINE_SERVICE_TAGS.CMD_IdentifyStage, ContentAlignment.Align40).Write(step);

					// Name and proof both go inside this authentication tag. Adding a user is
					// different: there the name sits at the top level of the service.
					var wr = serviceWrite2.AddComplexTag((int)ONLINE_SERVICE_TAGS.CMD_Authentication);
					IDataNodeWriter userNameNode = wr.AddDataTag((int)ONLINE_SERVICE_TAGS.RPL1_Name, ContentAlignment.Align42);
					userNameNode.Write(userName, CommonHelper.GetUserAndGroupEncoding(this.OnlineDevice));
					userNameNode.AlignWithFillByte(0);
					var ctx = new EncryptionContext { OnlineDevice = _onlineDevice as IOnlineDevice17 };
					// As when adding a user, the salt and iteration count come from RPL3_Salt and
					// RPL3_Iterations. Changing a password uses the RPL2 pair for the old key
					// instead.
					byte[] binPasswordKey = APEnvironment.SecurityEncryptionService.EncryptPassword(usedCryptType, userPassword, salt, serverId, iterations, ctx);
					IDataNodeWriter binPwdKeyNode = wr.AddDataTag((int)ONLINE_SERVICE_TAGS.CMD2_ClientProof, ContentAlignment.Align40);
					binPwdKeyNode.Write(binPasswordKey);
					binPwdKeyNode.AlignWithFillByte(0);

					IServiceReader reader2 = _onlineDevice.ExecuteService(serviceWrite2);
					foreach (IServiceTagReader currentTag in reader2)
					{
						if (currentTag.TagId == (int)ONLINE_SERVICE_TAGS.OnlineResult)
						{
							error = (ERROR)currentTag.ReadUShort();
							if (error == ERROR.L7UnknownCmdGrp)
								throw new OnlineManagerException(Strings.OnlineUser_NoUserMgrAvailable);
							if (error == ERROR.OperationDenied)
								throw new OnlineManagerException(Strings.Err_OperationDenied); //conversion thru Online error codes from conversion layer might not reach this category	
							// NoObject is mapped to its own message here; the add path does not
							// map it.
							if (error == ERROR.NoObject)
								throw new OnlineManagerException(Strings.Err_NoObject);
							if (error == ERROR.NotSupported)
								throw new OnlineManagerException(Strings.ErrNotSupported); // conversion from CGI to L7
							// No user list change is published after setting credentials.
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
				OnlineUtility.ThrowResultException(ERROR.NotSupported);
		}
	}
}
