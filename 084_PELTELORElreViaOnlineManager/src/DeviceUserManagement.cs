using System;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Threading;
using System.Diagnostics;
using System.Xml;
using ELREVIA.Online.Services;
using ELREVIA.Private.Api.Core.Online;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.OnlineManager
{
	/// <summary>
	/// implementation of standard user management on runtime device side.
	/// </summary>
	partial class DeviceUserManagement : IDeviceUserManagement4
	{
		/// <summary>
		/// Never null after construction. Every service in the class is created and executed
		/// through this device.
		/// </summary>
		private IOnlineDevice _onlineDevice;
		/// <summary>
		/// Each Upload replaces this with a new instance. A caller that kept an earlier UserList
		/// reference keeps the old list.
		/// </summary>
		private DeviceUserList _userList;
		private DeviceGroupList _groupList;
		/// <summary>
		/// Packs major, minor and service pack into one 32-bit value, one byte each: 3 &lt;&lt; 24
		/// | 5 &lt;&lt; 16 | 12 &lt;&lt; 8 is 0x03050C00. Download writes it as the object version
		/// of every user.
		/// </summary>
		private const uint USER_MGR_VERSION_35SP12 = 3 << 24 | 5 << 16 | 12 << 8;
		/// <summary>
		/// This is the prefix of the remote backup path. Import stores the file under "$UserMgr$/"
		/// plus the local file name, and export strips it from the name the device returns.
		/// </summary>
		private const string USER_MGR_BACKUP_PLACEHOLDER = "$UserMgr$";
		internal static readonly Version RTS_VERSION_35160 = new Version(3, 5, 16, 0);

		/// <summary>
		/// Both lists start empty with this instance as their owner. Only Upload or Load fills
		/// them.
		/// </summary>
		internal DeviceUserManagement(IOnlineDevice onlineDevice)
		{
			if (onlineDevice == null)
			{
				throw new ArgumentNullException("onlineDevice");
			}

			_onlineDevice = onlineDevice;
			_userList = new DeviceUserList(this);
			_groupList = new DeviceGroupList(this);
		}

		#region IDeviceUserManagement Members

		public IDeviceUserList UserList
		{
			get { return UserListImpl; }
		}

		internal DeviceUserList UserListImpl
		{
			get { return _userList; }
		}

		public IDeviceGroupList GroupList
		{
			get { return GroupListImpl; }
		}

		internal DeviceGroupList GroupListImpl
		{
			get { return _groupList; }
		}
		#region upload
		/// <summary>
		/// Uploads the configuration of the device.
		/// </summary>
		public void Upload()
		{
			// Fresh lists are created before the request is sent. If the upload then throws, the
			// earlier contents are already gone.
			_userList = new DeviceUserList(this);
			_groupList = new DeviceGroupList(this);

			ITaggedServiceWriter serviceWrite = _onlineDevice.CreateService((long)ONLINE_SERVICE_CLASS.UMG, (int)UMG_CMD.QUERY_LIST);

			// execute service
			IServiceReader reader = _onlineDevice.ExecuteService(serviceWrite);
			bool result, bHasData, bTagFnNoAccess;
			// bHasData reports whether an object data tag came back. bTagFnNoAccess reports
			// whether the online access tag held NoAccessRights.
			result = Upload_HandleReply(reader, out bHasData, out bTagFnNoAccess);
			// The same writer is executed once more. A second NoAccessRights reply becomes an
			// authentication error.
			if (bTagFnNoAccess)
			{ //retry once!
				reader = _onlineDevice.ExecuteService(serviceWrite);
				result = Upload_HandleReply(reader, out bHasData, out bTagFnNoAccess);
				System.Diagnostics.Debug.WriteLine("Upload() got no NoAccess reply: retrying");
				if (bTagFnNoAccess)
					throw new OnlineManagerException(Strings.InvalidUserAuthentication);
			}
			// Example: a reply without an object data tag that yields exactly one user and no
			// groups raises the access-level error with that user's name.
			if (!bHasData && _userList.Count == 1 && _groupList.Count == 0)
				throw new OnlineManagerException(string.Format(Strings.Err_AccessLevel_UserName, _userList[0].Name));
			// A false result means no flag, user or group tag was seen in the reply.
			if (!result)
			{
				// error on reply
				throw new OnlineManagerException(Strings.UserMgmtUploadFailed);
			}
		}
		/// <summary>
		/// puts all data from reply into own data structures
		/// </summary>
		/// <param name="reader"></param>
		/// <param name="bObjectTagPresent">out parameter: If =false then no User Group and no Configuration object is present! (CR13075)</param>
		/// <param name="noAccess">out parameter: Flag about RetFn==NoAccess</param>
		/// <returns></returns>
		private bool Upload_HandleReply(IServiceReader reader, out bool bObjectTagPresent, out bool noAccess)
		{
			// result becomes true once a flag, user or group tag is read. The user and group
			// handlers always return true.
			noAccess = false;
			bool result = false;
			bObjectTagPresent = false;

			// evaluate reply
			foreach (IServiceTagReader subTagReply in reader)
			{
				if (subTagReply.TagId == (int)ONLINE_SERVICE_TAGS.OnlineResult)
				{
					// An OnlineResult tag ends parsing: later tags are skipped and the method
					// returns true, with the out flags as set so far.
					OnlineUtility.ThrowResultException((ERROR)subTagReply.ReadUShort());
					return true;
				}
				else if (subTagReply.TagId == (int)UMG_SERVICE_TAGS.RPL1_UserFlags/*1*/)
				{
					// These flags belong to the list itself, separate from the flags of each user.
					_userList.Flags = (DeviceUserManagementFlags)subTagReply.ReadUInt();
					result = true;
				}
				else if (subTagReply.TagId == (int)UMG_SERVICE_TAGS.RPL2_GroupFlags/*2*/)
				{
					_groupList.Flags = (DeviceUserManagementFlags)subTagReply.ReadUInt();
					result = true;
				}
				else if (subTagReply.TagId == (int)UMG_SERVICE_TAGS.RPL3_UserList/*129*/)
				{
					result = Upload_HandleUserTag(subTagReply);
				}
				else if (subTagReply.TagId == (int)UMG_SERVICE_TAGS.RPL4_GroupList/*130*/)
				{
					result = Upload_HandleGroupTag(subTagReply);
				}
				else if (subTagReply.TagId == (int)UMG_SERVICE_TAGS.RPL5_ObjectData/*131*/)
				{
					bObjectTagPresent = true;
				}
				else if (subTagReply.TagId == (int)ONLINE_SERVICE_TAGS.CMD_OnlineAccess/*65410*/)
				{ // we should uploadd only userdata as minimum NoAccess-flag == false
					// Only the last CMD_OnlineAccess tag counts, because each one overwrites
					// noAccess.
					noAccess = Upload_HandleOnlineAccessResult(subTagReply);
				}
			}
			return result;
		}

		/// <summary>
		/// handle user uploading
		/// </summary>
		/// <param name="tagReply"></param>
		/// <returns></returns>
		private bool Upload_HandleUserTag(IServiceTagReader tagReply)
		{
			// Reads one user entry. Tags may arrive in any order, and a repeated tag overwrites
			// the earlier value.
			string strName = null;
			DeviceUserManagementFlags flags = 0;
			string passwordHash = null;

			foreach (IServiceTagReader userTagReply in tagReply)
			{
				if (userTagReply.TagId == (int)UMG_SERVICE_TAGS.RPL_User_Name/*3*/)
				{
					strName = userTagReply.ReadString(CommonHelper.GetUserAndGroupEncoding(this.OnlineDevice));
				}
				else if (userTagReply.TagId == (int)UMG_SERVICE_TAGS.RPL_User_Flags/*4*/)
				{
					flags = (DeviceUserManagementFlags)userTagReply.ReadUInt();
				}
				else if (userTagReply.TagId == (int)UMG_SERVICE_TAGS.RPL_User_PwdHash/*5*/)
				{
					passwordHash = userTagReply.ReadString(Encoding.ASCII);
				}
			}
			// An entry without a name tag is dropped. Flags default to 0, and the hash is set only
			// when a hash tag was present.
			if (strName != null)
			{
				DeviceUser user = new DeviceUser(this, flags, strName);
				_userList.AddNoCheck(user);

				if (passwordHash != null)
				{
					user.SetPasswordHashNoCheck(passwordHash);
				}
			}
			return true;
		}
		/// <summary>
		/// handle user group upload
		/// </summary>
		/// <param name="tagReply"></param>
		/// <returns></returns>
		private bool Upload_HandleGroupTag(IServiceTagReader tagReply)
		{
			// Collects user and group member names in reply order. Unknown tags are ignored, and
			// an entry without a name is dropped.
			string strName = null;
			DeviceUserManagementFlags flags = 0;
			LList<string> userMembers = new LList<string>();
			LList<string> groupMembers = new LList<string>();

			foreach (IServiceTagReader groupTagReply in tagReply)
			{
				if (groupTagReply.TagId == (int)UMG_SERVICE_TAGS.RPL_Grp_Name/*3*/)
				{
					strName = groupTagReply.ReadString(CommonHelper.GetUserAndGroupEncoding(this.OnlineDevice));
				}
				else if (groupTagReply.TagId == (int)UMG_SERVICE_TAGS.RPL_Grp_Flags/*4*/)
				{
					flags = (DeviceUserManagementFlags)groupTagReply.ReadUInt();
				}
				else if (groupTagReply.TagId == (int)UMG_SERVICE_TAGS.RPL_Grp_UsrMember/*7*/)
				{
					userMembers.Add(groupTagReply.ReadString(CommonHelper.GetUserAndGroupEncoding(this.OnlineDevice)));
				}
				else if (groupTagReply.TagId == (int)UMG_SERVICE_TAGS.RPL_Grp_GrpMember/*6*/)
				{
					groupMembers.Add(groupTagReply.ReadString(CommonHelper.GetUserAndGroupEncoding(this.OnlineDevice)));
				}
			}
			if (strName != null)
			{
				DeviceGroup group = new DeviceGroup(this, flags, strName, userMembers, groupMembers);
				_groupList.AddNoCheck(group);
			}
			return true;
		}
		/// <summary>
		/// Returns true only when an RPL_O3_RetFn tag holds NoAccessRights. With no such tag, the
		/// default of NotSupported makes the result false.
		/// </summary>
		private bool Upload_HandleOnlineAccessResult(IServiceTagReader tagReply)
		{
			ERROR error = ERROR.NotSupported;

			foreach (IServiceTagReader groupTagReply in tagReply)
			{
				if (groupTagReply.TagId == (int)ONLINE_SERVICE_TAGS.RPL_O3_RetFn/*32*/)
				{
					error = (ERROR)groupTagReply.ReadUShort();
				}
			}
			if (error == ERROR.NoAccessRights)
				return true;
			return false;
		}
		#endregion upload

		#region download
		/// <summary>
		/// Downloads the configuration of the device.
		/// </summary>
		public void Download()
		{
			if (IsRuntimeAtLeastSP16()) //CR15143 
				throw new OnlineManagerException(Strings.ErrNotSupported);

			ITaggedServiceWriter serviceWrite = _onlineDevice.CreateService((long)ONLINE_SERVICE_CLASS.UMG, (int)UMG_CMD.SET_CONFIG);

			// tag flags
			serviceWrite.AddDataTag((int)UMG_SERVICE_TAGS.CMD1_UserFlags/*1*/, ContentAlignment.Align40).Write((uint)this._userList.Flags);

			// tag flags
			serviceWrite.AddDataTag((int)UMG_SERVICE_TAGS.CMD2_GroupFlags/*2*/, ContentAlignment.Align40).Write((uint)this._groupList.Flags);

			// tag user list
			foreach (DeviceUser user in this._userList)
			{
				// Each user becomes its own complex tag 129. It holds the name, the flags, the
				// password hash as ASCII and the fixed object version.
				IComplexNodeWriter userTag = serviceWrite.AddComplexTag((int)UMG_SERVICE_TAGS.CMD_User_List/*129*/);
				IDataNodeWriter userNameNode = userTag.AddDataTag((int)UMG_SERVICE_TAGS.CMD_User_Name/*3*/, ContentAlignment.Align42); // name
				userNameNode.Write(user.Name, CommonHelper.GetUserAndGroupEncoding(this.OnlineDevice));
				userNameNode.AlignWithFillByte(0);
				userTag.AddDataTag((int)UMG_SERVICE_TAGS.CMD_User_Flags/*4*/, ContentAlignment.Align40).Write((uint)user.Flags); // configuration flags
				IDataNodeWriter passwordHashNode = userTag.AddDataTag((int)UMG_SERVICE_TAGS.CMD_User_PwdHash/*5*/, ContentAlignment.Align42); // password hash
				passwordHashNode.Write(user.PasswordHash, Encoding.ASCII);
				passwordHashNode.AlignWithFillByte(0);
				userTag.AddDataTag((int)ONLINE_SERVICE_TAGS.CMD_ObjVersion/*15*/, ContentAlignment.Align40).Write(USER_MGR_VERSION_35SP12);
			}

			// tag group config
			foreach (DeviceGroup group in this._groupList)
			{
				IComplexNodeWriter groupTag = serviceWrite.AddComplexTag((int)UMG_SERVICE_TAGS.CMD_Grp_List/*130*/);
				IDataNodeWriter groupNameNode = groupTag.AddDataTag((int)UMG_SERVICE_TAGS.CMD_Grp_Name/*3*/, ContentAlignment.Align42); // name
				groupNameNode.Write(group.Name,CommonHelper.GetUserAndGroupEncoding(this.OnlineDevice));
				groupNameNode.AlignWithFillByte(0);
				groupTag.AddDataTag((int)UMG_SERVICE_TAGS.CMD_Grp_Flags/*4*/, ContentAlignment.Align40).Write((uint)group.Flags); // configuration flags
				// User members are written before group members here, the reverse of the order
				// AddGroup and SetGroupConfig use.
				foreach (string userMem in group.UserMembers)
				{
					IDataNodeWriter genericNode = groupTag.AddDataTag((int)UMG_SERVICE_TAGS.CMD_Grp_UsrMember/*7*/, ContentAlignment.Align42);
					genericNode.Write(userMem, CommonHelper.GetUserAndGroupEncoding(this.OnlineDevice));
					genericNode.AlignWithFillByte(0);
				}
				foreach (string groupMem in group.GroupMembers)
				{
					IDataNodeWriter genericNode = groupTag.AddDataTag((int)UMG_SERVICE_TAGS.CMD_Grp_GrpMember/*6*/, ContentAlignment.Align42);
					genericNode.Write(groupMem, CommonHelper.GetUserAndGroupEncoding(this.OnlineDevice));
					genericNode.AlignWithFillByte(0);
				}
			}

			// execute service
			IServiceReader reader = _onlineDevice.ExecuteService(serviceWrite);

			// evaluate reply
			foreach (IServiceTagReader subTagReply in reader)
			{
				if (subTagReply.TagId == (int)ONLINE_SERVICE_TAGS.OnlineResult)
				{
					ushort error = subTagReply.ReadUShort();
					// OperationDenied and InvalidMode get specific messages, and the InvalidMode
					// message asks for an upload first.
					if (error == (ushort)ERROR.OperationDenied)
						throw new OnlineManagerException(Strings.OnlineUser_ConfigurationDenied);
					if (error == (ushort)ERROR.InvalidMode)
						throw new OnlineManagerException(Strings.OnlineUserMgmt_UploadFirst);
					if (error != (ushort)ERROR.NoError)
						OnlineUtility.ThrowResultException((ERROR)error);
					return;
				}
			}
		}

		#endregion download

		#region export, import
		public void ExportUserManagement(string password, out string exportedTempFile, out string fileName)
		{
			exportedTempFile = "";
			fileName = "";
			string remoteFileName = "";
			var usedSecDev = _onlineDevice as IOnlineDeviceSecurity2;
			if (IsRuntimeAtLeastSP16() && usedSecDev != null)
			{
				ERROR error = ERROR.Failed;
				uint crypt = usedSecDev.UsedCryptType;
				uint step = 1;
				//1st identify step
				ITaggedServiceWriter serviceWrite2 = _onlineDevice.CreateService((long)ONLINE_SERVICE_CLASS.UMG, (int)OUM_CMD.EXPORT);
				serviceWrite2.AddDataTag((int)ONLINE_SERVICE_TAGS.CMD1_CrypKeyName, ContentAlignment.Align40).Write(crypt);
				serviceWrite2.AddDataTag((int)ONLINE_SERVICE_TAGS.CMD_IdentifyStage, ContentAlignment.Align40).Write(step);

				IServiceReader reader = _onlineDevice.ExecuteService(serviceWrite2);
				string serverId = string.Empty;
				// Stage 1 here reads RPL2_Salt and CMD_IdentifyIterations, the same pair that
				// change-password uses for the old password.
				byte[] salt = Array.Empty<byte>();
				uint iterations = 0;

				foreach (IServiceTagReader currentTag in reader)
				{
					switch ((ONLINE_SERVICE_TAGS)currentTag.TagId)
					{
						case ONLINE_SERVICE_TAGS.RPL2_ServerID:
							serverId = currentTag.ReadString(System.Text.Encoding.UTF8);
							break;
						case ONLINE_SERVICE_TAGS.RPL2_Salt:
							salt = currentTag.ReadBytes();
							break;
						case ONLINE_SERVICE_TAGS.CMD_IdentifyIterations:
							iterations = currentTag.ReadUInt();
							break;
						case ONLINE_SERVICE_TAGS.OnlineResult:
							error = (ERROR)currentTag.ReadUShort();
							if (error == ERROR.L7UnknownCmdGrp)
								throw new OnlineManagerException(Strings.OnlineUser_NoUserMgrAvailable);
							if (error != ERROR.Pending)
								OnlineUtility.ThrowResultException(error);
							break;
						// Stage 1 reads past RPL_Name and CMD_OnlineAccess without using them.
						case ONLINE_SERVICE_TAGS.RPL_Name:	//string	ASCII
							break;
						case ONLINE_SERVICE_TAGS.CMD_OnlineAccess:	//complex container
							break;
						default:
							break;
					}
				}

				if (error == ERROR.Pending)
				{
					step++;
					//second export step
					ITaggedServiceWriter serviceWrite = _onlineDevice.CreateService((long)ONLINE_SERVICE_CLASS.UMG, (int)OUM_CMD.EXPORT);
					serviceWrite.AddDataTag((int)ONLINE_SERVICE_TAGS.CMD1_CrypKeyName, ContentAlignment.Align40).Write(crypt);
					serviceWrite.AddDataTag((int)ONLINE_SERVICE_TAGS.CMD_IdentifyStage, ContentAlignment.Align40).Write(step);

					IComplexNodeWriter authDataTag = serviceWrite.AddComplexTag((int)ONLINE_SERVICE_TAGS.CMD_Authentication);
					var ctx = new EncryptionContext { OnlineDevice = _onlineDevice as IOnlineDevice17 };
					// The key is derived from the stage-1 values and sent as
					// CMD1_BinaryPasswordKey inside the authentication tag.
					byte[] proof = APEnvironment.SecurityEncryptionService.EncryptPassword(crypt, password, salt, serverId, iterations, ctx);
					IDataNodeWriter binPwdKey = authDataTag.AddDataTag((int)ONLINE_SERVICE_TAGS.CMD1_BinaryPasswordKey, ContentAlignment.Align40);
					binPwdKey.Write(proof);
					binPwdKey.AlignWithFillByte(0);

					// The stage-2 reply names the backup file on the device. Its OnlineResult goes
					// to ThrowResultException even when it is NoError, and the loop keeps reading
					// tags after that.
					foreach (IServiceTagReader currentTag2 in _onlineDevice.ExecuteService(serviceWrite))
					{
						switch ((ONLINE_SERVICE_TAGS)currentTag2.TagId)
						{
							case ONLINE_SERVICE_TAGS.RPL_Name:
								remoteFileName = currentTag2.ReadString(Encoding.UTF8);
								break;
							case ONLINE_SERVICE_TAGS.OnlineResult:
								error = (ERROR)currentTag2.ReadUShort();
								if (error == ERROR.L7UnknownCmdGrp)
									throw new OnlineManagerException(Strings.OnlineUser_NoUserMgrAvailable);
								if (error == ERROR.OperationDenied)
									throw new OnlineManagerException(Strings.Err_OperationDenied); //conversion thru Online error codes from conversion layer might not reach this category
								OnlineUtility.ThrowResultException(error);
								break;
						}
					}
				}
				else
					OnlineUtility.ThrowResultException(error);

				// The file is fetched only when the result is NoError and a name arrived. If the
				// reply held no result tag, error is still Pending and is raised in the else
				// branch.
				if (error == ERROR.NoError && remoteFileName != "")
				{
					// Example: a returned name "$UserMgr$/backup.dat" becomes "backup.dat", and
					// any remaining slashes are removed too.
					fileName = remoteFileName.Replace(USER_MGR_BACKUP_PLACEHOLDER, "");
					fileName = fileName.Replace("/", "");

					string exportFileName = Guid.NewGuid().ToString();
					// The temp file name is a new GUID, so each export writes to its own file.
					string localFileName = APEnvironment.Engine.TemporaryFileService.GetTempFile(exportFileName);
					using (Stream localFile = new AuthFileStream(localFileName, System.IO.FileMode.Open))
					{
						IFileUpload fileUpload = ((IOnlineDevice2)_onlineDevice).CreateFileUpload(localFile, remoteFileName);
						// Polls every 10 ms while pumping UI messages with Application.DoEvents.
						// The call therefore blocks the caller until the transfer completes.
						IAsyncResult asyncFileUpload = fileUpload.BeginUpload(true, null, null);
						try
						{
							while (!asyncFileUpload.IsCompleted)
							{ // wait some milliseconds for checking if file-upload is finished
								Application.DoEvents();
								Thread.Sleep(10);
							}
						}
						finally
						{
							// EndUpload sits in finally so the upload is ended even if the wait
							// loop throws.
							if (fileUpload != null)
								fileUpload.EndUpload(asyncFileUpload);
						}
					}
					// Set only after the upload has finished.
					exportedTempFile = localFileName;
				}
				else
					OnlineUtility.ThrowResultException(error);
			}
			else
				throw new OnlineManagerException(Strings.ErrNotSupported);
		}

		public void ImportUserManagement(string password, string fileToImport)
		{
			var usedSecDev = _onlineDevice as IOnlineDeviceSecurity2;
			if (IsRuntimeAtLeastSP16() && usedSecDev != null)
			{
				ERROR error = ERROR.Failed;
				FileInfo localFile = new FileInfo(fileToImport);
				var localFileNameWithoutPath = localFile.Name;
				string remoteFileName = USER_MGR_BACKUP_PLACEHOLDER + "/" + localFileNameWithoutPath;
				using (Stream fileStream = new AuthFileStream(fileToImport, System.IO.FileMode.Open))
				{
					IFileDownload fileDownload = ((IOnlineDevice2)_onlineDevice).CreateFileDownload(fileStream, remoteFileName);
					AsyncCallback callback = new AsyncCallback(FileDownloadCallback);
					IAsyncResult asyncDownload = fileDownload.BeginDownload(true, callback, fileDownload);
					// The state passed to BeginDownload is the download object, which
					// FileDownloadCallback casts back. If the call completed synchronously, the
					// callback is invoked here directly; otherwise the loop polls every 10 ms
					// while pumping UI messages.
					if (asyncDownload.CompletedSynchronously)
						FileDownloadCallback(asyncDownload);
					else
					{
						while (!asyncDownload.IsCompleted)
						{
							Application.DoEvents();
							Thread.Sleep(10);
						}
					}
				}
				uint crypt = usedSecDev.UsedCryptType;
				uint step = 1;
				//1st identify step
				ITaggedServiceWriter serviceWrite2 = _onlineDevice.CreateService((long)ONLINE_SERVICE_CLASS.UMG, (int)OUM_CMD.IMPORT);
				serviceWrite2.AddDataTag((int)ONLINE_SERVICE_TAGS.CMD1_CrypKeyName, ContentAlignment.Align40).Write(crypt);
				serviceWrite2.AddDataTag((int)ONLINE_SERVICE_TAGS.CMD_IdentifyStage, ContentAlignment.Align40).Write(step);

				IServiceReader reader = _onlineDevice.ExecuteService(serviceWrite2);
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
						case ONLINE_SERVICE_TAGS.RPL2_Salt:
							salt = currentTag.ReadBytes();
							break;
						case ONLINE_SERVICE_TAGS.CMD_IdentifyIterations:
							iterations = currentTag.ReadUInt();
							break;
						case ONLINE_SERVICE_TAGS.OnlineResult:
							error = (ERROR)currentTag.ReadUShort();
							if (error == ERROR.L7UnknownCmdGrp)
								throw new OnlineManagerException(Strings.OnlineUser_NoUserMgrAvailable);
							if (error != ERROR.Pending)
								OnlineUtility.ThrowResultException(error);
							break;
						case ONLINE_SERVICE_TAGS.RPL_Name:  //string	ASCII
							break;
						case ONLINE_SERVICE_TAGS.CMD_OnlineAccess:  //complex container
							break;
						default:
							break;
					}
				}

				// Stage 2 runs only after a Pending stage-1 reply.
				if (error == ERROR.Pending && fileToImport != "")
				{
					step++;
					//second import step
					ITaggedServiceWriter serviceWrite = _onlineDevice.CreateService((long)ONLINE_SERVICE_CLASS.UMG, (int)OUM_CMD.IMPORT);
					serviceWrite.AddDataTag((int)ONLINE_SERVICE_TAGS.CMD1_CrypKeyName, ContentAlignment.Align40).Write(crypt);
					serviceWrite.AddDataTag((int)ONLINE_SERVICE_TAGS.CMD_IdentifyStage, ContentAlignment.Align40).Write(step);

					IComplexNodeWriter authDataTag = serviceWrite.AddComplexTag((int)ONLINE_SERVICE_TAGS.CMD_Authentication);
					var ctx = new EncryptionContext { OnlineDevice = _onlineDevice as IOnlineDevice17 };
					byte[] proof = APEnvironment.SecurityEncryptionService.EncryptPassword(crypt, password, salt, serverId, iterations, ctx);
					IDataNodeWriter binPwdKey = authDataTag.AddDataTag((int)ONLINE_SERVICE_TAGS.CMD1_BinaryPasswordKey, ContentAlignment.Align40);
					binPwdKey.Write(proof);
					binPwdKey.AlignWithFillByte(0);

					// Stage 2 names the file by the same placeholder path used for the download
					// above.
					IDataNodeWriter sourceNode = serviceWrite.AddDataTag((int)ONLINE_SERVICE_TAGS.CMD_Name, ContentAlignment.Align42); // stream/file for endcoding
					sourceNode.Write(remoteFileName, Encoding.UTF8);
					sourceNode.AlignWithFillByte(0);

					IServiceReader reader2 = _onlineDevice.ExecuteService(serviceWrite);
					foreach (IServiceTagReader currentTag2 in reader2)
					{
						if (currentTag2.TagId == (int)ONLINE_SERVICE_TAGS.OnlineResult)
						{
							error = (ERROR)currentTag2.ReadUShort();
							// Parameter and SecurityChecksFailed both become the generic
							// import-failed message.
							if (error == ERROR.L7UnknownCmdGrp)
								throw new OnlineManagerException(Strings.OnlineUser_NoUserMgrAvailable);
							else if (error == ERROR.OperationDenied)
								throw new OnlineManagerException(Strings.Err_OperationDenied); //conversion thru Online error codes from conversion layer might not reach this category
							else if ((error == ERROR.Parameter) || (error == ERROR.SecurityChecksFailed))
								throw new OnlineManagerException(Strings.OnlineUserMgmt_ImportFailed); //no hints in standard
							OnlineUtility.ThrowResultException(error);
						}
					}
				}
				else
					OnlineUtility.ThrowResultException(error);
				// If the stage-2 reply held no OnlineResult tag, error is still Pending here and
				// is raised.
				if (error != ERROR.NoError)
					OnlineUtility.ThrowResultException(error);
				return;
			}
			else
				throw new OnlineManagerException(Strings.ErrNotSupported);
		}
		#endregion export, import
		/// <summary>
		/// Ends the download started in ImportUserManagement. AsyncState must be the IFileDownload
		/// that was passed as state.
		/// </summary>
		private static void FileDownloadCallback(IAsyncResult asyncResult)
		{
			IFileDownload download = (IFileDownload)asyncResult.AsyncState;
			download.EndDownload(asyncResult);
		}
		#region load, save
		/// <summary>
		/// Loads the <see cref="DeviceUserManagement"/> configuration from an XML element.
		/// </summary>
		/// <param name="element">XML element</param>
		public void Load(XmlElement element)
		{
			// Only child elements named UserList or GroupList are read, into the existing lists.
			// Other nodes are skipped, and a missing element leaves that list unchanged.
			if (element == null)
			{
				throw new ArgumentNullException("element");
			}

			foreach (XmlNode node in element.ChildNodes)
			{
				XmlElement subElement = node as XmlElement;

				if (subElement != null)
				{
					if (subElement.Name == "UserList")
					{
						_userList.Load(subElement);
					}
					else if (subElement.Name == "GroupList")
					{
						_groupList.Load(subElement);
					}
				}
			}
		}

		/// <summary>
		/// Saves the <see cref="DeviceUserManagement"/> configuration into an XML element.
		/// </summary>
		/// <param name="writer">XML writer</param>
		public void Save(XmlWriter writer)
		{
			// Writes one DeviceUserManagement element containing the user list followed by the
			// group list.
			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}

			writer.WriteStartElement("DeviceUserManagement");
			this._userList.Save(writer);
			this._groupList.Save(writer);
			writer.WriteEndElement();
		}

		#endregion
		#endregion
		public IOnlineDevice OnlineDevice
		{
			get { return _onlineDevice; }
		}
		#region Supports Methods for IOnlineDeviceSecurity2
		/// <summary>
		/// Checks whether the connected device capabilities report a RTS Version equal to or greater than RTS Version 3.5.16.0;
		/// since SP16
		/// </summary>
		/// <returns>
		/// <c>true</c> if the RuntimeSystemVersion reports a version equal to or greater than
		/// 3.5.16.0. <c>false</c> if runtime system version is earlier.
		/// </returns>
		private bool IsRuntimeAtLeastSP16()
		{
			// Returns false for any device that is not IOnlineDevice17, whatever runtime version
			// it has.
			if (this.OnlineDevice is IOnlineDevice17)
			{
				if (((IOnlineDevice17)this.OnlineDevice).RuntimeSystemVersion >= RTS_VERSION_35160)
					return true;
				return false;
			}
			return false;
		}
		/// <summary>
		/// iff device supports this trigger sending a ui-refresh
		/// </summary>
		private void PublishUserListChanges()
		{
			// Devices without ISupportsOnlineUserManagementItemsRefresh get no notification, so
			// the call does nothing for them.
			if (_onlineDevice != null && _onlineDevice is ISupportsOnlineUserManagementItemsRefresh)
			{
				// onlineDevice is ISupportsOnlineUserManagementItemsRefresh
				((ISupportsOnlineUserManagementItemsRefresh)_onlineDevice).TriggerOnlineUserManagementItemsChanged(this);
			}
		}

		#endregion Supports Methods for IOnlineDeviceSecurity2
	}
}
