/*
 * Wraps the CodeMeter runtime API to list servers, containers and licenses, and to borrow a
 * license from a server container into a client container and return it. Listing starts with
 * ListAllServers, which puts localhost first and can add LAN servers, then opens one subsystem
 * handle per server to read its boxes. For each box entry it opens a read-only license handle to
 * read transfer options, product item data and the item name. Borrow and return each run a fixed
 * six-step exchange: client context, server transfer, client import, client receipt, server
 * confirmation, client cleanup. Each step opens its own handle and releases it before the next,
 * and every call goes through the single shared _cmApi instance.
 */
using System.Linq;
using System;
using System.Collections.Generic;
using System.Text;
using CodeMeter;
using PELTELOR.ElreVia.Utilities;

namespace LicenseManager
{
	/// <summary>
	/// Class to handle CodeMeter transfer license API
	/// </summary>
	class BorrowManager
	{
		/// <summary>
		/// Firm code used to filter box contents, to fill every transfer request and receipt, and
		/// to open firm item handles, so listing and transfers only see items under this firm code.
		/// </summary>
		private const uint IntegratedFirmCode = 6000437u;

		/// <summary>
		/// Every method uses this one API instance, and error codes are read from it right after
		/// the failing call, before any other call is made on it.
		/// </summary>
		private CodeMeter.Api _cmApi = new CodeMeter.Api();

		/// <summary>
		/// Lists all CodeMeter servers, including localhost, that are connected
		/// </summary>
		/// <param name="includeRemoteServers"></param>
		/// <returns></returns>
		private IList<CmServer> ListAllServers(bool includeRemoteServers)
		{
			// Names are collected first with localhost at index 0, so the result keeps that order,
			// followed by remote servers in the order CmGetServers returns them.
			List<string> stringServer = new List<string>();
			List<CmServer> serverList = new List<CmServer>();

			stringServer.Add("localhost");

			//get additional CodeMeter servers if they are connected in LAN
			if (includeRemoteServers)
			{
				foreach (string server in _cmApi.CmGetServers(CmGetServersOption.RESPOND_TO_BROADCAST | CmGetServersOption.REENTRANT))
					stringServer.Add(server);
			}

			foreach (string serverString in stringServer)
			{
				//only interested in subsystem
				HCMSysEntry hcmse = GetHandleSubsystem(new CmServer(serverString));
				Version version = _cmApi.CmGetVersion(hcmse);
				_cmApi.CmRelease(hcmse);

				serverList.Add(new CmServer(serverString, version));
			}

			return serverList;
		}

		/// <summary>
		/// Opens a subsystem-level handle, local-only for the name "localhost" and remote access to
		/// the named server otherwise. The caller owns the handle and must release it with
		/// CmRelease; a null result from CmAccess2 becomes an exception.
		/// </summary>
		private HCMSysEntry GetHandleSubsystem(CmServer server)
		{
			CmAccess2 ca = PELTELOR.ElreVia.CodeMeter.CodeMeterHelper.CreateSecureCmAccess2();
			ca.Ctrl = CmAccess.Option.REENTRANT;

			CmAccessOption option = CmAccessOption.LOCAL_ONLY;

			// The test is an exact string comparison, so any other spelling of the local machine,
			// such as an IP address, takes the remote branch with that name as the server name.
			if(server.IpAddress != "localhost")
			{
				option = CmAccessOption.ANY_REMOTE;
				ca.Servername = server.IpAddress;
			}
			
			HCMSysEntry hcmse = _cmApi.CmAccess2(option, ca);
			if (hcmse == null)
				throw new Exception("Subsystem Access Failed.");

			return hcmse;
		}

		/// <summary>
		/// Lists all CodeMeter Licenses
		/// </summary>
		/// <param name="includeRemoteServers">Indicates if remote servers should be included</param>
		/// <param name="includeUserInformation">Indicates if the license (server) usage should be provided via the license object</param>
		/// <returns>List of Codemeter Licences</returns>
		public IList<CmLicense> ListAllLicenses(bool includeRemoteServers, bool includeUserInformation, CmContainer cmContainer)
		{
			// Licenses are gathered server by server, so the result is ordered by server and then
			// by box within each server.
			IList<CmServer> cmServer = ListAllServers(includeRemoteServers);
			IList<CmLicense> licenses = new List<CmLicense>();

			foreach (CmServer server in cmServer)
				licenses.AddRange(ListLicensesSingleServer(server, includeUserInformation, cmContainer));

			return licenses;
		}

		/// <summary>
		/// Lists CodeMeter licenses of a single server
		/// </summary>
		/// <param name="server">Server</param>
		/// <returns>List of CodeMeter licenses</returns>
		public IList<CmLicense> ListLicensesSingleServer(CmServer server, bool includeUserInformation, CmContainer cmContainer)
		{
			List<CmLicense> licenses = new List<CmLicense>();

			// Any exception while listing is caught here, so the caller gets the licenses
			// collected before the failure, possibly none.
			try
			{
				HCMSysEntry hcmseSystem = GetHandleSubsystem(server);

				CmBoxInfo[] availableBoxes = _cmApi.CmGetBoxes(hcmseSystem, CmGetBoxesOption.CMGBOX_NONE);
				foreach (CmBoxInfo boxInfo in availableBoxes)
				{
					// A null container selects every box; otherwise both mask and serial must
					// match. For example, mask 3 with serial 1234 selects only box 3-1234.
					if (cmContainer == null || ((cmContainer.Mask == boxInfo.BoxMask) && (cmContainer.Serial == boxInfo.SerialNumber)))
					{
						{
							ListLicensesSingleContainer(server, hcmseSystem, licenses, boxInfo);
						}
					}
				}

				// Usage data is read through the subsystem handle, so this must run before that
				// handle is released below.
				if (includeUserInformation == true)
				{
					GetCurrentUsageInformation(licenses, hcmseSystem);
				}

				_cmApi.CmRelease(hcmseSystem);

			}
			catch (Exception)
			{
			}

			return licenses.ToArray();
		}

		/// <summary>
		/// Appends one CmLicense per main product item under IntegratedFirmCode found in the box,
		/// opening and releasing a read-only license handle for each entry it keeps.
		/// </summary>
		private void ListLicensesSingleContainer(CmServer server, HCMSysEntry hcmseSystem, List<CmLicense> cmLicenses, CmBoxInfo boxInfo)
		{
			//BOX list
			CmBoxEntry2[] boxContains = new CmBoxEntry2[0];

			//open containers with the given firm code
			boxContains = _cmApi.CmGetBoxContents2(hcmseSystem, CmGetBoxContentsOption.CMGBC_USE_FIRM_CODE, IntegratedFirmCode, boxInfo);

			foreach (CmBoxEntry2 boxEntry in boxContains)
			{
				// Entries with a zero firm or product code, and entries whose transfer status is
				// returned, are not listed.
				if (boxEntry.FirmCode != 0 && boxEntry.ProductCode != 0 && boxEntry.TransferStatus != CmBoxEntry2.Status.cmCcReturned)
				{
					//Create AccessHandle (-> AddUpdate, GetLicenseInfo, Borrow, Return, install licenses)
					CmAccess2 ca = PELTELOR.ElreVia.CodeMeter.CodeMeterHelper.CreateSecureCmAccess2();
					ca.Servername = server.IpAddress;
					ca.BoxMask = boxInfo.BoxMask;
					ca.SerialNumber = (boxInfo.SerialNumber);
					ca.FirmCode = boxEntry.FirmCode;
					ca.ProductCode = boxEntry.ProductCode;
					ca.ProductItemReference = boxEntry.ProductItemRef;
					ca.Ctrl |= CmAccess.Option.READONLY;
					ca.Ctrl |= CmAccess.Option.LASTERR_EX;

					CmAccessOption option = CmAccessOption.LOCAL_ONLY;

					if (server.IpAddress != "localhost")
					{
						option = CmAccessOption.ANY_REMOTE;
						ca.Servername = server.IpAddress;
					}

					// When license access fails, the entry is skipped with no error.
					HCMSysEntry hcmseLicense = _cmApi.CmAccess2(option, ca);

					if (hcmseLicense != null)
					{
						//transferProperty
						CmLtTransferOptions transferOptions = (CmLtTransferOptions)_cmApi.CmGetInfo(hcmseLicense, CmGetInfoOption.CMGINFO_LTTRANSFER);

						//boxEntry
						CmBoxEntry2 boxEntryInfo = (CmBoxEntry2)_cmApi.CmGetInfo(hcmseLicense, CmGetInfoOption.CMGINFO_BOX_PRODUCT_ITEM);

						CmEntryData[] entries = (CmEntryData[])_cmApi.CmGetInfo(hcmseLicense, CmGetInfoOption.CMGINFO_ENTRIES2);

						//ignore module items
						if ((boxEntryInfo.ProductItemRef != boxEntryInfo.ModuleRef))
						{
							_cmApi.CmRelease(hcmseLicense);
							continue;
						}

						// Classification: standard by default, BorrowServer for a network auto
						// workload transfer with depth above 0, and BorrowClient whenever the
						// entry has a nonzero borrow expiration time. For example, depth 1 plus a
						// set expiry gives BorrowClient while maxBorrowPeriod keeps the server
						// value.
						CmLicenseBorrowType lbt = CmLicenseBorrowType.StandardLicense;
						uint maxBorrowPeriod = 0;	 //in seconds
						if (transferOptions != null && transferOptions.TransferType == CmLtTransferOptions.eTransferType.NET_AUTO_WORKLOAD_TRANSFER && transferOptions.TransferDepth > 0)
						{
							lbt = CmLicenseBorrowType.BorrowServer;
							maxBorrowPeriod = transferOptions.MaxBorrowPeriod;
						}
						// This test uses the entry from the box contents list, while the
						// expiration stored on the license below comes from the product item info
						// read through the handle.
						if (boxEntry.TransferBorrowExpirationTime.SecondsSince01_01_2000 != 0)
							lbt = CmLicenseBorrowType.BorrowClient;

						uint AmountOfBorrowedLicenses = 0;
						// The transfer history is read through the license handle, so the count is
						// taken before that handle is released.
						if (lbt == CmLicenseBorrowType.BorrowServer)
							AmountOfBorrowedLicenses = GetAmountOfBorrowedLicenses(hcmseLicense);

						_cmApi.CmRelease(hcmseLicense);

						String name = "";

						// The name entry's bytes are decoded as UTF-16 and cut to their first
						// DataLen characters. If several name entries exist the last one wins, and
						// if there is none the name stays empty.
						foreach (CmEntryData entry in entries)
						{
							if (CmConvert.ToGlobalEntryOption(entry.Ctrl) == CmGlobalEntryOption.ProductItemName)
								name = Encoding.Unicode.GetString(entry.Data).Substring(0, (int)entry.DataLen);
						}

						// Built from the box's major and minor numbers only, so 2 and 30 give
						// version 2.30.
						Version version = new Version(boxInfo.MajorVersion, boxInfo.MinorVersion);

						// The container name comes from a separate local-only access in
						// GetContainerName, not from the server being listed.
						CmLicense cmLicense = new CmLicense(new CmContainer(GetContainerName(boxInfo), boxInfo.BoxMask, boxInfo.SerialNumber, server, version), boxEntryInfo.FirmCode, boxEntryInfo.ProductCode, boxEntryInfo.ProductItemRef, boxEntryInfo.LicenseQuantity, lbt, maxBorrowPeriod, name,AmountOfBorrowedLicenses);

						cmLicense.SetBorrowExpirationTime(boxEntryInfo.TransferBorrowExpirationTime);
						cmLicense.SetExpirationTime(boxEntryInfo.ExpirationTime);
						cmLicenses.Add(cmLicense);
					}
				}
			}
		}

		/// <summary>
		/// Returns the name of the container.
		/// </summary>
		private String GetContainerName(CmBoxInfo boxInfo)
		{
			// Returns the firm item text of the first box entry. It stays empty when boxInfo is
			// null, when the local access returns null, or when the box has no entries.
			String result = string.Empty;
			if(boxInfo != null)
			{
				CmAccess ca = PELTELOR.ElreVia.CodeMeter.CodeMeterHelper.CreateSecureCmAccess();
				ca.Ctrl = CmAccess.Option.LOCAL_ONLY | CmAccess.Option.LASTERR_EX;
				ca.FirmCode = 0;
				ca.BoxInfo = boxInfo;
				HCMSysEntry hcmseContainer =  this._cmApi.CmAccess((CodeMeter.CmAccessOption.LOCAL_ONLY), ca);
				if(hcmseContainer != null)
				{
					CmBoxEntry[] entries = this._cmApi.CmGetBoxContents(hcmseContainer, CmGetBoxContentsOption.CMGBC_USE_FIRM_CODE, 0, boxInfo);
					if(entries.Length > 0)
						result = entries[0].FirmItemText;
					this._cmApi.CmRelease(hcmseContainer);
				}
			}

			return result;
		}

		/// <summary>
		/// Gets the amount of borrowed licences
		/// </summary>
		private uint GetAmountOfBorrowedLicenses(HCMSysEntry hcmseLicense)
		{
			// Counts only history records whose status is borrowed; a history of borrowed,
			// returned, borrowed gives 2.
			CmLtHistory[] history = (CmLtHistory[])_cmApi.CmGetInfo(hcmseLicense, CmGetInfoOption.CMGINFO_LTHISTORY);
			uint AmountOfBorrowedLicenses = 0;
			foreach (CmLtHistory hist in history)
			{
				if (hist.Status == CmLtHistory.HistoryStatus.cmHsBorrowed)
				{
					AmountOfBorrowedLicenses++;
				}
			}
			return AmountOfBorrowedLicenses;
		}

		/// <summary>
		/// Fills usage status on licenses already listed, using cluster and user tables read once
		/// from the server subsystem.
		/// </summary>
		private void GetCurrentUsageInformation(List<CmLicense> licenses, HCMSysEntry hcmseSystem)
		{
			CmNetInfoCluster[] netInfoCluster = (CmNetInfoCluster[])_cmApi.CmGetInfo(hcmseSystem, CmGetInfoOption.CMGINFO_SERVER_NETINFO_CLUSTERINFO);
			CmNetInfoUserExt[] netInfoClient = (CmNetInfoUserExt[])_cmApi.CmGetInfo(hcmseSystem, CmGetInfoOption.CMGINFO_SERVER_NETINFO_USER_CLUSTER_EXT);

			foreach (CmLicense license in licenses)
			{
				foreach (CmNetInfoCluster cluster in netInfoCluster)
				{
					// A cluster row belongs to a license only when product item reference, serial,
					// mask and firm code all match. If several rows match, the last
					// SetLicenseStatus call wins.
					if (license.ProductItemReference == cluster.ProductItemRef && license.Serial == cluster.Serial && license.Mask == cluster.Mask && license.FirmCode == cluster.FirmCode)
					{
						//get users
						List<String> usersAsStrings = new List<string>();
						foreach (CmNetInfoUserExt client in netInfoClient)
						{
							if (license.ProductItemReference == client.ProductItemRef && license.Serial == client.Serial && license.Mask == client.Mask && license.FirmCode == client.FirmCode)
							{
								usersAsStrings.Add($"{client.Credential.Username}({client.ClientAddress})");
							}
						}

						uint totalLicenses = cluster.TotalLicenses;
						uint usedLicenses = cluster.UsedLicenses;
						uint freeLicenses = cluster.FreeLicenses;

						// Users are kept as "name(address)" strings, and Distinct drops a user
						// seen twice from the same address.
						license.SetLicenseStatus(totalLicenses, freeLicenses, usersAsStrings.Distinct().ToArray(), usedLicenses);
					}
				}
			}
		}

		#region Borrow
		/// <summary>
		/// Borrows a license from an existing server. The borrowed time is set in seconds
		/// </summary>
		public void BorrowLicense(CmContainer borrowClientContainer, CmLicense serverLicense, uint borrowSeconds)
		{
			//*** 1. client: Create a request context
			//*** 1. Client: open client firm content container
			HCMSysEntry hcmseClient = GetHandleContainer(borrowClientContainer);

			// Prepare the request for a license from the server
			byte[] pushRequest = CreatePushRequest(hcmseClient);

			// The client handle is released between steps, and each later step reopens the handle
			// it needs. The order is required: the server transfer consumes this request, the
			// receipt exists only after the import, and the confirmation needs the receipt.
			_cmApi.CmRelease(hcmseClient);

			//*** 2. Server: apply request and create transfer result
			//*** server: get server license handle
			HCMSysEntry hcmseServer = GetHandleLicense(serverLicense);

			// Transfer the request to our license on the server
			System.DateTime dt = System.DateTime.Now;
			// Converted to UTC before adding borrowSeconds, so 86400 gives an expiry one day from
			// now in UTC.
			dt = dt.ToUniversalTime();

			CmTimeExtended bet = new CmTimeExtended(dt.AddSeconds((double)borrowSeconds));

			// The transfer runs on the server license handle and returns the update bytes the
			// client must import.
			byte[] borrowResult = DoBorrow(hcmseServer, pushRequest, bet);

			_cmApi.CmRelease(hcmseServer);

			//*** 3. Client: install transfer result
			//*** client: open client license container
			hcmseClient = GetHandleContainer(borrowClientContainer);

			// The update is imported through a container handle, while the receipt below is
			// created through a firm item handle on the same container.
			ImportUpdate(hcmseClient, borrowResult);

			_cmApi.CmRelease(hcmseClient);

			//*** 4. client: create receipt
			//*** client: get firmitem handle
			hcmseClient = GetHandleFirmItem(borrowClientContainer);

			byte[] borrowReceipt = CreateReceipt(hcmseClient);

			_cmApi.CmRelease( hcmseClient);

			//*** 5. server: confirm transfer
			hcmseServer = GetHandleLicense(serverLicense);

			// The server confirms with the client's receipt, which closes the exchange on the
			// server side.
			DoConfirmTransfer(hcmseServer, borrowReceipt);

			_cmApi.CmRelease(hcmseServer);

			//*** 6. client: delete subsystemtimeout and returned licenses
			DoDeleteExpiredAndReturnedLicenses(borrowClientContainer);
		}

		/// <summary>
		/// Takes a snapshot of the client container's entries under IntegratedFirmCode, then for
		/// each entry marked renewed or returned opens its license handle and runs CmLtCleanup with
		/// delete-invalid. The first cleanup that fails throws with the last error code.
		/// </summary>
		private void DoDeleteExpiredAndReturnedLicenses(CmContainer cmContainer)
		{
			HCMSysEntry hcmseLisenseonBorrowClient = GetHandleFirmItem(cmContainer);
			CmBoxInfo boxInfo = (CmBoxInfo)_cmApi.CmGetInfo(hcmseLisenseonBorrowClient, CmGetInfoOption.CMGINFO_BOX_CONTENTS_INFO);
			CmSystem system = (CmSystem)_cmApi.CmGetInfo(hcmseLisenseonBorrowClient, CmGetInfoOption.CMGINFO_SYSTEM);
			CmBoxEntry2[] boxContains = new CmBoxEntry2[0];
			boxContains = _cmApi.CmGetBoxContents2(hcmseLisenseonBorrowClient, CmGetBoxContentsOption.CMGBC_USE_FIRM_CODE, IntegratedFirmCode, boxInfo);
			_cmApi.CmRelease(hcmseLisenseonBorrowClient);

			// Walks the snapshot from the last entry to the first; the array was read before the
			// firm item handle was released.
			for (int i = boxContains.Count() - 1; i >= 0; i--)
			{
				CmBoxEntry2 boxEntry = boxContains[i];
				if (boxEntry.TransferStatus == CmBoxEntry2.Status.cmCcRenewed || boxEntry.TransferStatus == CmBoxEntry2.Status.cmCcReturned)
				{
					// This CmLicense, with quantity 0, only feeds GetHandleLicense, which reads
					// CmContainer.Server.IpAddress, so the container passed in needs a non-null
					// Server.
					CmLicense cmLic = new CmLicense(cmContainer, IntegratedFirmCode, boxEntry.ProductCode, boxEntry.ProductItemRef, 0 , CmLicenseBorrowType.BorrowClient);
					HCMSysEntry hcmseToDelete = GetHandleLicense(cmLic);
					if (!_cmApi.CmLtCleanup(hcmseToDelete, CmLtCleanupOption.CLEANUP_DELETE_INVALID))
					{
						ErrorCodes2 ec = _cmApi.CmGetLastErrorCode2();
						_cmApi.CmRelease(hcmseToDelete);
						throw new Exception(ec.ToString());
					}
					_cmApi.CmRelease(hcmseToDelete);
				}
			}
		}


		/// <summary>
		/// On failure it releases the handle it was given and throws; on success the caller still
		/// owns the handle and releases it.
		/// </summary>
		private void DoConfirmTransfer(HCMSysEntry hcmseServerLicense, byte[] receipt)
		{
			new CmLtRequest().FirmCode = IntegratedFirmCode;
			new CmLtTransfer();

			CmLtFlags flags = CmLtFlags.ACCESS_PRODUCT_ITEM_ONLY;

			// Try to confirm the transfer
			if (!_cmApi.CmLtConfirmTransfer(hcmseServerLicense, flags, receipt))
			{
				ErrorCodes2 ec = _cmApi.CmGetLastErrorCode2();
				_cmApi.CmRelease(hcmseServerLicense);
				throw new Exception(ec.ToString());
			}
		}

		/// <summary>
		/// Produces the client receipt bytes under IntegratedFirmCode. On failure it releases the
		/// given handle and throws.
		/// </summary>
		private byte[] CreateReceipt(HCMSysEntry hcmseClient)
		{
			CmLtRequest request = new CmLtRequest();
			request.FirmCode = IntegratedFirmCode;

			byte[] receipt;

			CmLtFlags flags = CmLtFlags.ACCESS_PRODUCT_ITEM_ONLY;

			// Create a receipt to confirm the transfer
			if (!_cmApi.CmLtCreateReceipt(hcmseClient, flags, request, out receipt))
			{
				ErrorCodes2 ec = _cmApi.CmGetLastErrorCode2();
				_cmApi.CmRelease(hcmseClient);
				throw new Exception(ec.ToString());
			}

			return receipt;
		}

		/// <summary>
		/// Opens a handle on the container's firm item, with product code 0 under
		/// IntegratedFirmCode. ListCmContainersSingleServer also uses it as a probe, where its
		/// exception means the firm item is absent.
		/// </summary>
		private HCMSysEntry GetHandleFirmItem(CmContainer cmContainer)
		{
			CmAccess2 ca = PELTELOR.ElreVia.CodeMeter.CodeMeterHelper.CreateSecureCmAccess2();
			ca.BoxMask = cmContainer.Mask;
			ca.SerialNumber = cmContainer.Serial;
			ca.FirmCode = IntegratedFirmCode;
			ca.ProductCode = 0;
			ca.Ctrl |= CmAccess.Option.LASTERR_EX;
			ca.Ctrl |= CmAccess.Option.READONLY;

			CmAccessOption option = CmAccessOption.LOCAL_ONLY;

			// A null Server forbids remote access, "localhost" means local only, and any other
			// name is opened remotely on that server.
			if(cmContainer.Server == null)
			{
				option = CmAccessOption.PROHIBIT_REMOTE_ACCESS;
			}
			else if(cmContainer.Server.IpAddress != "localhost")
			{
				option = CmAccessOption.ANY_REMOTE;
				ca.Servername = cmContainer.Server.IpAddress;
			}

			HCMSysEntry hcmse = _cmApi.CmAccess2(option, ca);
			if (hcmse == null)
			{
				throw new Exception(string.Format(Strings.FirmCodeInContainerNotFound, cmContainer.ToString(), ca.FirmCode));
			}

			return hcmse;
		}

		private void ImportUpdate(HCMSysEntry hcmseClient, byte[] update)
		{
			new CmLtRequest();

			CmLtFlags flags = CmLtFlags.ACCESS_PRODUCT_ITEM_ONLY;

			// Get server's transfer result.
			if (!_cmApi.CmLtImportUpdate(hcmseClient, flags, update))
			{
				ErrorCodes2 ec = _cmApi.CmGetLastErrorCode2();
				_cmApi.CmRelease(hcmseClient);
				throw new Exception(ec.ToString());
			}
		}

		/// <summary>
		/// Opens a container handle by mask and serial; the firm code is set only when the
		/// container is on a remote server.
		/// </summary>
		private HCMSysEntry GetHandleContainer(CmContainer cmContainer)
		{
			CmAccess2 ca = PELTELOR.ElreVia.CodeMeter.CodeMeterHelper.CreateSecureCmAccess2();
			ca.BoxMask = cmContainer.Mask;
			ca.SerialNumber = cmContainer.Serial;
			ca.Ctrl |= CmAccess.Option.LASTERR_EX;
			ca.Ctrl |= CmAccess.Option.READONLY;

			CmAccessOption option = CmAccessOption.LOCAL_ONLY;

			if(cmContainer.Server == null)
			{
				option = CmAccessOption.PROHIBIT_REMOTE_ACCESS;
			}
			else if(cmContainer.Server.IpAddress != "localhost")
			{
				option = CmAccessOption.ANY_REMOTE;
				ca.Servername = cmContainer.Server.IpAddress;
				ca.FirmCode = IntegratedFirmCode;
			}

			HCMSysEntry hcmse = _cmApi.CmAccess2(option, ca);
			if (hcmse == null)
				throw new Exception(string.Format(Strings.ContainerNotFound, cmContainer.ToString()));

			return hcmse;
		}

		/// <summary>
		/// Server side of a borrow. The expiry goes into the transfer info, and the Ctrl flag tells
		/// the API to use the extended borrow expiration time.
		/// </summary>
		private byte[] DoBorrow(HCMSysEntry hcmseServerLicense, byte[] request, CmTime BorrowExpTime)
		{
			new CmLtRequest().FirmCode = IntegratedFirmCode;

			CmLtTransfer transferInfo = new CmLtTransfer();
			transferInfo.BorrowExpirationTime = BorrowExpTime;
			transferInfo.Ctrl = CmLtTransfer.Option.USE_BORROW_EXP_TIME_EXTENDED;

			byte[] result;
			if (!_cmApi.CmLtDoTransfer(hcmseServerLicense, CmLtFlags.ACCESS_PRODUCT_ITEM_ONLY, transferInfo, request, out result))
			{
				ErrorCodes2 ec = _cmApi.CmGetLastErrorCode2();
				_cmApi.CmRelease(hcmseServerLicense);
				throw new Exception(ec.ToString());
			}

			return result;
		}

		/// <summary>
		/// Creates the client's request context under IntegratedFirmCode with no extra data. On
		/// failure it releases the given handle and throws.
		/// </summary>
		private byte[] CreatePushRequest(HCMSysEntry hcmseClient)
		{
			CmLtRequest request = new CmLtRequest();
			request.FirmCode = IntegratedFirmCode;

			byte[] result;
			if (!_cmApi.CmLtCreateContext(hcmseClient, CmLtFlags.ACCESS_PRODUCT_ITEM_ONLY, request, null, out result))
			{
				ErrorCodes2 ec = _cmApi.CmGetLastErrorCode2();
				_cmApi.CmRelease(hcmseClient);
				throw new Exception(ec.ToString());
			}

			return result;
		}

		#endregion

		#region Return

		/// <summary>
		/// Returns a license to the CodeMeter server.
		/// </summary>
		public void ReturnLicense(CmLicense clientLicense)
		{
			//*** 1. client: Create a return context
			
			HCMSysEntry hcmseClient = GetHandleLicense(clientLicense);
			// The matching server license is found while the client license handle is still open,
			// because both this lookup and the return request read through it.
			CmLicense serverLicense = GetServerLicenseForClientLicense(hcmseClient);
			
			byte[] returnRequest = CreateReturnRequest(hcmseClient);

			_cmApi.CmRelease(hcmseClient);

			//*** 2. server: apply return request and create transfer result
			HCMSysEntry hcmseServerLicense = GetHandleLicense(serverLicense);

			// The return request and this transfer both use system-item-based access, while the
			// borrow path uses product-item-only access.
			byte[] returnResult = DoReturn(hcmseServerLicense, returnRequest);

			_cmApi.CmRelease(hcmseServerLicense);

			//*** 3. client: install transfer result
			HCMSysEntry hcmseClientLicense = GetHandleContainer(clientLicense.CmContainer);

			ImportUpdate(hcmseClientLicense, returnResult);

			_cmApi.CmRelease(hcmseClientLicense);

			//*** 4. client: create receipt
			hcmseClientLicense = GetHandleFirmItem(clientLicense.CmContainer);

			byte[] returnReceipt = CreateReceipt(hcmseClientLicense);

			_cmApi.CmRelease(hcmseClientLicense);

			//*** 5. server: confirm transfer
			hcmseServerLicense = GetHandleLicense(serverLicense);

			DoConfirmTransfer(hcmseServerLicense, returnReceipt);

			// Step 6 then removes the entries now marked returned from the client container.
			_cmApi.CmRelease(hcmseServerLicense);

			//*** 6. client: delete returned licenses
			DoDeleteExpiredAndReturnedLicenses(clientLicense.CmContainer);
		}

		private byte[] DoReturn(HCMSysEntry hcmseServerLicense, byte[] request)
		{
			new CmLtRequest().FirmCode = IntegratedFirmCode;

			CmLtTransfer transferInfo = new CmLtTransfer();
			transferInfo.Ctrl = CmLtTransfer.Option.USE_BORROW_EXP_TIME_EXTENDED;

			byte[] result;
			// If the transfer fails, the server handle is released here before the exception is
			// thrown.
			if (!_cmApi.CmLtDoTransfer(hcmseServerLicense, CmLtFlags.ACCESS_SYSTEM_ITEM_BASED, transferInfo, request, out result))
			{
                ErrorCodes2 ec = _cmApi.CmGetLastErrorCode2();
				_cmApi.CmRelease(hcmseServerLicense);
				throw new System.Exception(ec.ToString());
			}

			return result;
		}

		private byte[] CreateReturnRequest(HCMSysEntry hcmseClientLicense)
		{
			CmLtRequest request = new CmLtRequest();
			request.FirmCode = IntegratedFirmCode;

			byte[] result;
			if (!this._cmApi.CmLtCreateContext(hcmseClientLicense, CmLtFlags.ACCESS_SYSTEM_ITEM_BASED, request, null, out result))
			{
				ErrorCodes2 ec = _cmApi.CmGetLastErrorCode2();
				_cmApi.CmRelease(hcmseClientLicense);
				throw new Exception(ec.ToString());
			}

			return result;
		}

		/// <summary>
		/// Reads the transfer source mask and serial from the client license, lists that
		/// container's licenses on all servers, and returns the first BorrowServer license whose
		/// transfer history holds the client's transfer id. If none matches, it releases the client
		/// handle and throws.
		/// </summary>
		private CmLicense GetServerLicenseForClientLicense(HCMSysEntry hcmseClientLicense)
		{
			CmBoxEntry2 boxEntry = (CmBoxEntry2)_cmApi.CmGetInfo(hcmseClientLicense, CmGetInfoOption.CMGINFO_BOX_PRODUCT_ITEM);
			// A container with an empty name and no server or version serves only as a mask and
			// serial filter for ListAllLicenses.
			CmContainer cmContainer = new CmContainer(string.Empty, boxEntry.TransferBoxMask, boxEntry.TransferSerialNumber, null, null);

			//get all licenses from container
			IList<CmLicense> cmLicenses = this.ListAllLicenses(true, false, cmContainer);

			//Find proper license that have been used for borrow and compare
			foreach (CmLicense cmLic in cmLicenses)
			{
				// A candidate must match firm code, product code, and the client's transfer source
				// mask and serial.
				if (cmLic.LicenseBorrowType == CmLicenseBorrowType.BorrowServer &&
					boxEntry.FirmCode == cmLic.FirmCode &&
					boxEntry.ProductCode == cmLic.ProductCode &&
					boxEntry.TransferBoxMask == cmLic.Mask &&
					boxEntry.TransferSerialNumber == cmLic.Serial)
				{
					CmAccess2 ca = PELTELOR.ElreVia.CodeMeter.CodeMeterHelper.CreateSecureCmAccess2();
					ca.Servername = cmLic.CmContainer.Server.IpAddress;
					ca.BoxMask = cmLic.Mask;
					ca.SerialNumber = cmLic.Serial;
					ca.FirmCode = cmLic.FirmCode;
					ca.ProductCode = cmLic.ProductCode;
					ca.ProductItemReference = cmLic.ProductItemReference;
					ca.Ctrl |= CmAccess.Option.READONLY;
					ca.Ctrl |= CmAccess.Option.LASTERR_EX;
					// The history is read through this handle, which is released right after,
					// before the ids are compared.
					HCMSysEntry hcmseServerLicense = _cmApi.CmAccess2(CmAccessOption.PROHIBIT_REMOTE_ACCESS, ca);

					// Find the current transfer ID list.
					CmLtHistory[] ids = (CmLtHistory[])_cmApi.CmGetInfo(hcmseServerLicense, CmGetInfoOption.CMGINFO_LTHISTORY);
					_cmApi.CmRelease(hcmseServerLicense);

					// The first history record whose transfer id equals the client entry's id
					// identifies the source license.
					foreach (CmLtHistory id2 in ids)
					{
						if (CompareTransferId(id2.TransferId, boxEntry.TransferId))
						{
							return cmLic;
						}
					}
				}
			}

			_cmApi.CmRelease(hcmseClientLicense);
			throw new Exception("Server License not found.");
		}

		/// <summary>
		/// Compares byte by byte; arrays of different length are unequal, so {1,2} and {1,2,0} give
		/// false.
		/// </summary>
		private bool CompareTransferId(byte[] transferId1, byte[] transferId2)
		{
			if (transferId1.Length != transferId2.Length)
				return false;

			for (int i = 0; i < (transferId1.Length); i++)
			{
				if (transferId1[i] != transferId2[i])
					return false;
			}

			return true;
		}

		#endregion

		#region Common

		/// <summary>
		/// Opens a handle on one product item in the license's container and throws "License
		/// firm:product not found" when access returns null. It requires CmContainer.Server to be
		/// non-null.
		/// </summary>
		private HCMSysEntry GetHandleLicense(CmLicense license)
		{
			CmAccess2 ca = PELTELOR.ElreVia.CodeMeter.CodeMeterHelper.CreateSecureCmAccess2();
			ca.FirmCode = license.FirmCode;
			ca.ProductCode = license.ProductCode;
			ca.ProductItemReference = license.ProductItemReference;
			ca.BoxMask = (license.CmContainer.Mask);
			ca.SerialNumber = (license.CmContainer.Serial);
			ca.Ctrl |= CmAccess.Option.READONLY;
			ca.Ctrl |= CmAccess.Option.LASTERR_EX;

			CmAccessOption option = CmAccessOption.LOCAL_ONLY;
			if(license.CmContainer.Server.IpAddress != "localhost")
			{
				option = CmAccessOption.ANY_REMOTE;
				ca.Servername = license.CmContainer.Server.IpAddress;
			}
			
			HCMSysEntry hcmse = _cmApi.CmAccess2(option, ca);
			if (hcmse == null)
				throw new Exception($"License {license.FirmCode}:{license.ProductCode} not found.");


			return hcmse;
		}

		#endregion

		#region configurators

		/// <summary>
		/// Searches CodeMeter Containers with a hardcoded Firm Code
		/// </summary>
		/// <param name="borrowClientIds"></param>
		/// <param name="includeRemoteServers"></param>
		/// <param name="container"></param>
		/// <returns></returns>
		public IList<CmContainer> ListAllCmContainers(IEnumerable<string> borrowClientIds, bool includeRemoteServers, PELTELOR.ElreVia.LicenseManagement.ILicenseContainer container)
		{
			// With borrowClientIds null, each server is searched once without an id filter;
			// otherwise once per id, and a container matching two ids appears twice because
			// results are not merged.
			IList<CmServer> server = ListAllServers(includeRemoteServers);
			IList<CmContainer> licenses = new List<CmContainer>();

			foreach (CmServer singleServer in server)
			{
				if (borrowClientIds == null)
				{
					licenses.AddRange(ListCmContainersSingleServer(null, singleServer, container));
				}
				else
				{
					foreach (string s in borrowClientIds)
					{
						licenses.AddRange(ListCmContainersSingleServer(s, singleServer, container));
					}
				}
			}

			return licenses;
		}

		/// <summary>
		/// Searches CodeMeter Containers with a hardcoded Firm Code
		/// </summary>
		/// <param name="cmContainerId">Filters which container are listed</param>
		/// <param name="server"></param>
		/// <param name="container"></param>
		/// <returns></returns>
		public IList<CmContainer> ListCmContainersSingleServer(System.String cmContainerId, CmServer server, PELTELOR.ElreVia.LicenseManagement.ILicenseContainer container)
		{
			// Results are keyed and ordered by the container's ToString text within one server.
			System.Collections.Generic.SortedList<string, CmContainer> cmContainers = new System.Collections.Generic.SortedList<string, CmContainer>();

			HCMSysEntry hcmseSystem = null;
			try
			{
				// An unreachable server leaves the handle null, so this server adds no containers.
				hcmseSystem = GetHandleSubsystem(server);
			}
			catch(Exception)
			{
			}
			if(hcmseSystem != null)
			{
				CmBoxInfo[] availableBoxes = _cmApi.CmGetBoxes(hcmseSystem, CmGetBoxesOption.CMGBOX_NONE);
				_cmApi.CmRelease(hcmseSystem);

				//find matching box
				ushort mask;
				uint serial;
				// SerialNumber must look like "mask-serial"; "3-1234567" gives mask 3 and serial
				// 1234567, and any other form yields no containers.
				System.String[] splittedSerial = container.SerialNumber.Split('-');
				if ((splittedSerial != null) && (splittedSerial.Length == 2) && ushort.TryParse(splittedSerial[0], out mask) && uint.TryParse(splittedSerial[1], out serial))
				{
					foreach (CmBoxInfo boxInfo in availableBoxes)
					{
						//we found a match
						if ((boxInfo.BoxMask == mask) && (boxInfo.SerialNumber == serial))
						{
							Version version = new Version(boxInfo.MajorVersion, boxInfo.MinorVersion);
							CmContainer cmContainer = new CmContainer(container.DisplayName, boxInfo.BoxMask, boxInfo.SerialNumber, server, version);
							// The id picks the rule. Null probes for the firm item, "0000" accepts
							// any mask below 127, "1000" needs mask 3 to 126 and major version 3
							// or higher, and any other id must match the activation id.
							if(cmContainerId == null)
							{
								//ID is null, check FirmCode
								try
								{
									HCMSysEntry hcmfirmItem = GetHandleFirmItem(cmContainer);
									_cmApi.CmRelease(hcmfirmItem);
									cmContainers.Add(cmContainer.ToString(), cmContainer);
								}
								catch (Exception)
								{
									//ADD workaround for current servers with locked ULC v2 containers -> these contained do not have a firm code 6000437, but satisfy at least the following requirements
									if((boxInfo.BoxMask < 127) && (boxInfo.BoxMask >= 3) && (boxInfo.MajorVersion >= 2))
									{
										// When the firm item probe fails, a box with mask 3 to 126
										// and major version 2 or higher is still accepted.
										cmContainers.Add(cmContainer.ToString(), cmContainer);
									}
								}
							}
							else if(cmContainerId == "0000")
							{
								if(boxInfo.BoxMask < 127)
								{
									cmContainers.Add(cmContainer.ToString(), cmContainer);
								}
							}
							else if(cmContainerId == "1000")
							{
								if((boxInfo.BoxMask < 127) && (boxInfo.BoxMask >= 3) && (boxInfo.MajorVersion >= 3))
								{
									cmContainers.Add(cmContainer.ToString(), cmContainer);
								}
							}
							else
							{
								try
								{
									//check for ID
									HCMSysEntry hcmfirmItem = GetHandleFirmItem(cmContainer);
									CmActLicenseInfo2 linfo = (CmActLicenseInfo2)_cmApi.CmGetInfo(hcmfirmItem,CmGetInfoOption.CMGINFO_FI_ACT_LICINFO);
									_cmApi.CmRelease(hcmfirmItem);
									if (linfo != null)
									{
										// The telephone id is appended when it is nonzero, so an
										// activation id "X" with telephone id 42 compares as
										// "X-42".
										String completeID = linfo.CmActId;
										if (linfo.TelephoneId != 0)
										{
											completeID = $"{linfo.CmActId}-{linfo.TelephoneId}";
										}
										if(completeID == cmContainerId)
										{
											// A matching id also needs the firm code to equal
											// IntegratedFirmCode; any exception in this branch
											// leaves the container out.
											if (linfo.FirmCode == IntegratedFirmCode)
											{
												cmContainers.Add(cmContainer.ToString(), cmContainer);
											}
										}
									}
								}
								catch(Exception)
								{

								}
							}
						}
					}
				}
			}

			// Returns the sorted list's values as the IList.
			return cmContainers.Values;
		}
		#endregion
	}

	/// <summary>
	/// Interface for a CodeMeter server.
	/// </summary>
	public class CmServer
	{
		/// <summary>
		/// Null when built through the one-argument constructor, which makes HasRequiredVersion
		/// false.
		/// </summary>
		private Version _version;

		public CmServer(String ipAddress) : this(ipAddress, null)
		{
		}

		public CmServer(String ipAddress, Version version)
		{
			IpAddress = ipAddress;
			_version = version;
			// Any name other than exactly "localhost" is treated as remote.
			if (ipAddress != "localhost")
			{
				IsRemote = true;
			}
			else
			{
				IsRemote = false;
			}
		}

		/// <summary>
		/// IP address of server.
		/// </summary>
		public String IpAddress
		{
			get;
		}

		/// <summary>
		/// CodeMeter version.
		/// </summary>
		public Version Version
		{
			get
			{
				return _version;
			}
		}

		/// <summary>
		/// Have the option to indicate remote servers.
		/// </summary>
		public bool IsRemote
		{
			get;
		}

		/// <summary>
		/// Indicates if the CodeMeter version is at least the required version.
		/// </summary>
		public bool HasRequiredVersion
		{
			get
			{
				// An unknown version never counts as sufficient.
				if (_version == null)
					return false;

				// Version comparison goes component by component; "6.10" has an undefined build,
				// which sorts below any defined build, so it falls below this minimum and gives
				// false.
				Version min = new Version("6.10.2000.202");

				if (_version.CompareTo(min) < 0)
					return false;

				return true;
			}
		}
	}
}
