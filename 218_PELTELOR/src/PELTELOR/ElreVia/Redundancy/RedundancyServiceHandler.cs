/*
 * Builds tagged online-service requests for a redundant controller pair and turns the device's
 * tagged replies into results, using the Begin/End asynchronous pattern. Each Begin method creates
 * a handler that implements IAsyncResult, fills an ITaggedServiceWriter from _onlineDevice and
 * starts the service with one of the private CB callbacks. When the device reports that the
 * request finished synchronously, the Begin method calls that callback itself. The callback parses
 * the reply tags, stores a result or an exception on the handler and calls Complete, which sets
 * the wait handle and, for asynchronous completions, calls the caller's callback. The matching End
 * method checks the handler type, blocks until the handle is set, closes it, and then either
 * rethrows the stored exception or returns the parsed value. A second End call on the same handler
 * throws InvalidOperationException.
 */
using System;
using PELTELOR.ElreVia.RedundancyObject;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Redundancy.Properties;

namespace PELTELOR.ElreVia.Redundancy
{

	/// <summary>
	/// Implements IRedundancyServiceHandler4 over one IOnlineDevice. Every request goes to
	/// RedundancyService.RedundancyBaseSvcId and differs only in its command code and payload. The
	/// nested handler classes carry each request's result back to its End method.
	/// </summary>
	public class RedundancyServiceHandler : IRedundancyServiceHandler4
	{

		/// <summary>
		/// Group and ID pairs written as TagSynchService entries. Each entry holds the group
		/// followed by the ID, so a service is identified only by the pair as a whole. For example,
		/// device login and device logout share group 0x01 and differ only by ID, 0x02 versus 0x03.
		/// </summary>
		internal static readonly ushort SRV_LOGINDEV_GROUP = 0x01;
		internal static readonly ushort SRV_LOGINDEV_ID = 0x02;
		internal static readonly ushort SRV_LOGOUTDEV_GROUP = 0x01;
		internal static readonly ushort SRV_LOGOUTDEV_ID = 0x03;
		internal static readonly ushort SRV_LOGINAPP_GROUP = 0x02;
		internal static readonly ushort SRV_LOGINAPP_ID = 0x01;
		internal static readonly ushort SRV_LOGOUTAPP_GROUP = 0x02;
		internal static readonly ushort SRV_LOGOUTAPP_ID = 0x02;
		/// <summary>
		/// The write-variable, force-variable, release-force-list and online-change pairs form the
		/// default set that BeginWriteSettings sends when the settings do not supply their own
		/// synchronisation list.
		/// </summary>
		internal static readonly ushort SRV_WRITEVAR_GROUP = 0x03;
		internal static readonly ushort SRV_WRITEVAR_ID = 0x02;
		internal static readonly ushort SRV_FORCEVAR_GROUP = 0x03;
		internal static readonly ushort SRV_FORCEVAR_ID = 0x03;
        internal static readonly ushort SRV_RELEASEFORCELIST_GROUP = 0x02;
        internal static readonly ushort SRV_RELEASEFORCELIST_ID = 0x20;
        internal static readonly ushort SRV_ONLINECHANGE_GROUP = 0x02;
        internal static readonly ushort SRV_ONLINECHANGE_ID = 0x06;
		internal static readonly ushort SRV_CREATEBOOTAPP_GROUP = 0x02;
		internal static readonly ushort SRV_CREATEBOOTAPP_ID = 0x23;
		internal static readonly ushort SRV_FILESTARTDOWNLOAD_GROUP = 0x08;
		internal static readonly ushort SRV_FILESTARTDOWNLOAD_ID = 0x02;
		internal static readonly ushort SRV_FILERESTARTDOWNLOAD_GROUP = 0x08;
		internal static readonly ushort SRV_FILERESTARTDOWNLOAD_ID = 0x03;
		internal static readonly ushort SRV_FILEDOWNLOAD_GROUP = 0x08;
		internal static readonly ushort SRV_FILEDOWNLOAD_ID = 0x04;
		internal static readonly ushort SRV_FILEEND_GROUP = 0x08;
		internal static readonly ushort SRV_FILEEND_ID = 0x08;
		internal static readonly ushort SRV_FILECANCEL_GROUP = 0x08;
		internal static readonly ushort SRV_FILECANCEL_ID = 0x09;

		/// <summary>
		/// Device through which every request is created, executed and finished. It is set once, in
		/// the constructor.
		/// </summary>
		private IOnlineDevice _onlineDevice;
		/// <summary>
		/// Providers of vendor-specific extension tags, obtained from APEnvironment when the
		/// handler is constructed. BeginWriteSettings lets each provider append one complex tag.
		/// CBReadRedundancySettings hands an extension tag back to the providers whose
		/// VendorSpecificTagID equals bits 16 to 31 of the tag ID.
		/// </summary>
		IEnumerable<ICustomRedundancyConnectionSettingsTagProvider> _customRedundancyConnectionSettingsTagProviders =
			APEnvironment.CreateCustomRedundancyConnectionSettingsTagProviders();
		/// <summary>
		/// Stores the device only. No request is sent until a Begin method is called.
		/// </summary>
		public RedundancyServiceHandler(IOnlineDevice device)
		{
			_onlineDevice = device;
		}

		/// <summary>
		/// Encodes the whole redundancy configuration into one WriteRedundancySettings request for
		/// the PLC selected by bPlc1, then starts it. EndWriteSettings later returns true only when
		/// the reply carries TagServiceExecSuccess. Any exception raised while building or sending
		/// the request is stored on the handler, which is then completed at once, so the error
		/// surfaces from EndWriteSettings rather than from this call.
		/// </summary>
		public IAsyncResult BeginWriteSettings(AsyncCallback callback, object state, IRedundancySettings settings, string stBootapplication, uint uiLockTimeout, bool bPlc1)
		{
			// The handler is both the IAsyncResult returned to the caller and the async state
			// handed to the device call.
			RedundancyServiceAsyncHandler asHandler = new RedundancyServiceAsyncHandler(callback, state);
			try
			{

				ITaggedServiceWriter writer = _onlineDevice.CreateService(RedundancyService.RedundancyBaseSvcId, RedundancyService.CmdCodeWriteRedundancySettings);
				// The two first-link address tags are filled from the point of view of the target
				// PLC. With bPlc1 true they carry PLC1's address, then PLC2's. With bPlc1 false
				// the pair is swapped, so the Plc1 tag holds PLC2's address. The second-link tags
				// below follow the same rule.
				IDataNodeWriter cw = writer.AddDataTag((int)RedundancyServiceTagIds.TagIpAddressPlc1FirstLink, ContentAlignment.Align42);
				if (bPlc1)
				{
					cw.Write(settings.IpAddressPlc1FirstLink, Encoding.ASCII);
				}
				else
				{

					cw.Write(settings.IpAddressPlc2FirstLink, Encoding.ASCII);
				}
				// After the ASCII text, string tags are padded with zero bytes up to the tag's
				// alignment.
				cw.AlignWithFillByte(0);
				cw = writer.AddDataTag((int)RedundancyServiceTagIds.TagIpAddressPlc2FirstLink, ContentAlignment.Align42);
				if (bPlc1)
				{
					cw.Write(settings.IpAddressPlc2FirstLink, Encoding.ASCII);
				}
				else
				{

					cw.Write(settings.IpAddressPlc1FirstLink, Encoding.ASCII);
				}
				cw.AlignWithFillByte(0);

				// The first-link port is widened to a 32-bit value before it is written.
				cw = writer.AddDataTag((int)RedundancyServiceTagIds.TagPortFirstLink, ContentAlignment.Align40);
				cw.Write((UInt32)settings.PortFirstLink);
				// The flag is sent as a 16-bit 1 or 0 and then padded in the same way as the
				// string tags.
				cw = writer.AddDataTag((int)RedundancyServiceTagIds.TagUseSecondLink, ContentAlignment.Align40);
				if (settings.UseSecondLink)
					cw.Write((UInt16)1);
				else
					cw.Write((UInt16)0);
				cw.AlignWithFillByte(0);

				cw = writer.AddDataTag((int)RedundancyServiceTagIds.TagIpAddressPlc1SecondLink, ContentAlignment.Align42);
				if (bPlc1)
				{
					cw.Write(settings.IpAddressPlc1SecondLink, Encoding.ASCII);
				}
				else
				{

					cw.Write(settings.IpAddressPlc2SecondLink, Encoding.ASCII);
				}
				cw.AlignWithFillByte(0);
				cw = writer.AddDataTag((int)RedundancyServiceTagIds.TagIpAddressPlc2SecondLink, ContentAlignment.Align42);
				if (bPlc1)
				{
					cw.Write(settings.IpAddressPlc2SecondLink, Encoding.ASCII);
				}
				else
				{
					cw.Write(settings.IpAddressPlc1SecondLink, Encoding.ASCII);
				}
				cw.AlignWithFillByte(0);


				cw = writer.AddDataTag((int)RedundancyServiceTagIds.TagPortSecondLink, ContentAlignment.Align40);
				cw.Write((UInt32)settings.PortSecondLink);

				// Fallback MAC text for settings objects that do not implement
				// IRedundancySettings2. It keeps the MAC tag present in every request.
				String sMacAddrPlc = "00-00-00-00-00-00";
				if (settings is IRedundancySettings2)
				{
					if (bPlc1)
						sMacAddrPlc = ((IRedundancySettings2)settings).MacAddressPlc1;
					else 
						sMacAddrPlc = ((IRedundancySettings2)settings).MacAddressPlc2;
				}
				// Despite the tag name, the value is the MAC address of the PLC chosen by bPlc1.
				// Each of the six bytes is written as its own 16-bit value, so byte 0x1A goes out
				// as 0x001A and the tag carries twelve bytes. If the parsed array has fewer than
				// six entries, the indexing throws and EndWriteSettings rethrows that exception.
				cw = writer.AddDataTag((Int32)RedundancyServiceTagIds.TagMacAddressPlc1, ContentAlignment.Align40);
				MacAddress macAddrPlc = new MacAddress(sMacAddrPlc);
				byte[] aMacAdrPlcbytes = macAddrPlc.GetMacAddressArray;
				cw.Write((UInt16)aMacAdrPlcbytes[0]);
				cw.Write((UInt16)aMacAdrPlcbytes[1]);
				cw.Write((UInt16)aMacAdrPlcbytes[2]);
				cw.Write((UInt16)aMacAdrPlcbytes[3]);
				cw.Write((UInt16)aMacAdrPlcbytes[4]);
				cw.Write((UInt16)aMacAdrPlcbytes[5]);
				

				// StandbyWaitTime is written in its own property type. CBReadRedundancySettings
				// reads it back with ReadUInt.
				cw = writer.AddDataTag((int)RedundancyServiceTagIds.TagStandbyWaitTime, ContentAlignment.Align40);
				cw.Write(settings.StandbyWaitTime);

				// SyncWaitTime exists only on IRedundancySettings5. Older settings objects send
				// the request without this tag.
				if (settings is IRedundancySettings5)
				{
					cw = writer.AddDataTag((int)RedundancyServiceTagIds.TagSyncWaitTime, ContentAlignment.Align40);
					cw.Write(((IRedundancySettings5)settings).SyncWaitTime);
				}

				// The lock timeout and the boot application name below come from the caller's
				// arguments, not from the settings object.
				cw = writer.AddDataTag((int)RedundancyServiceTagIds.TagLockTimeout, ContentAlignment.Align40);
				cw.Write(uiLockTimeout);

				cw = writer.AddDataTag((int)RedundancyServiceTagIds.TagBootapplication, ContentAlignment.Align42);
				cw.Write(stBootapplication, Encoding.ASCII);
				cw.AlignWithFillByte(0);// use Terminating NULL
				cw = writer.AddDataTag((int)RedundancyServiceTagIds.TagTaskName, ContentAlignment.Align42);
				cw.Write(settings.RedundancyTaskName, Encoding.ASCII);
				cw.AlignWithFillByte(0);// use Terminating NULL

				// basis services
				cw = writer.AddDataTag((int)RedundancyServiceTagIds.TagSynchService, ContentAlignment.Align40);
				// Each TagSynchService entry is a separate tag holding the group, then the ID.
				// These four login and logout entries are always sent. CBReadRedundancySettings
				// drops exactly these pairs when reading, so a read-back settings list contains
				// only the other services.
				cw.Write(RedundancyServiceHandler.SRV_LOGINDEV_GROUP);
				cw.Write(RedundancyServiceHandler.SRV_LOGINDEV_ID);
				cw = writer.AddDataTag((int)RedundancyServiceTagIds.TagSynchService, ContentAlignment.Align40);
				cw.Write(RedundancyServiceHandler.SRV_LOGOUTDEV_GROUP);
				cw.Write(RedundancyServiceHandler.SRV_LOGOUTDEV_ID);
				cw = writer.AddDataTag((int)RedundancyServiceTagIds.TagSynchService, ContentAlignment.Align40);
				cw.Write(RedundancyServiceHandler.SRV_LOGINAPP_GROUP);
				cw.Write(RedundancyServiceHandler.SRV_LOGINAPP_ID);
				cw = writer.AddDataTag((int)RedundancyServiceTagIds.TagSynchService, ContentAlignment.Align40);
				cw.Write(RedundancyServiceHandler.SRV_LOGOUTAPP_GROUP);
				cw.Write(RedundancyServiceHandler.SRV_LOGOUTAPP_ID);

				// When the settings implement IRedundancySettings3 and TransmitSynchServices is
				// set, the caller's SynchServices list replaces the four default entries below. An
				// empty list then sends only the four login and logout entries. In every other
				// case the write-variable, force-variable, release-force-list and online-change
				// pairs are sent.
				if (settings is IRedundancySettings3 && ((IRedundancySettings3)settings).TransmitSynchServices)
				{
					foreach (IRedundancySynchService svc in settings.SynchServices)
					{
						cw = writer.AddDataTag((int)RedundancyServiceTagIds.TagSynchService, ContentAlignment.Align40);
						cw.Write(svc.ServiceGroup);
						cw.Write(svc.ServiceId);
					}
				}
				else
				{
					cw = writer.AddDataTag((int)RedundancyServiceTagIds.TagSynchService, ContentAlignment.Align40);
					cw.Write(RedundancyServiceHandler.SRV_WRITEVAR_GROUP);
					cw.Write(RedundancyServiceHandler.SRV_WRITEVAR_ID);
					cw = writer.AddDataTag((int)RedundancyServiceTagIds.TagSynchService, ContentAlignment.Align40);
					cw.Write(RedundancyServiceHandler.SRV_FORCEVAR_GROUP);
					cw.Write(RedundancyServiceHandler.SRV_FORCEVAR_ID);
                    cw                  = writer.AddDataTag((int)RedundancyServiceTagIds.TagSynchService, ContentAlignment.Align40);
                    cw.Write(RedundancyServiceHandler.SRV_RELEASEFORCELIST_GROUP);
                    cw.Write(RedundancyServiceHandler.SRV_RELEASEFORCELIST_ID);
					cw = writer.AddDataTag((int)RedundancyServiceTagIds.TagSynchService, ContentAlignment.Align40);
					cw.Write(RedundancyServiceHandler.SRV_ONLINECHANGE_GROUP);
					cw.Write(RedundancyServiceHandler.SRV_ONLINECHANGE_ID);
				}



				// TagUseEthernet carries two 16-bit flags in a fixed order: the Profibus flag
				// first, then the EtherCAT flag. CBReadRedundancySettings reads them in the same
				// order.
				cw = writer.AddDataTag((int)RedundancyServiceTagIds.TagUseEthernet, ContentAlignment.Align40);
				if (settings.Profibus)
					cw.Write((UInt16)1);
				else
					cw.Write((UInt16)0);

				if (settings.Ethercat)
					cw.Write((UInt16)1); // Use Ethercat
				else
					cw.Write((UInt16)0); // doesn't use ethercat

                // The EtherCAT NIC setting of the PLC chosen by bPlc1 is parsed as MAC address
                // text. It is written in the same six-times-16-bit form as the PLC MAC above.
                String ethercat;
                if (bPlc1)
                {
                    ethercat = settings.EthercatNICSettingPlc1;
                }
                else
                {
                    ethercat = settings.EthercatNICSettingPlc2;
                }
				cw = writer.AddDataTag((int)RedundancyServiceTagIds.TagMacAddressEthercat, ContentAlignment.Align40);
				MacAddress macAddr = new MacAddress(ethercat);
				byte[] aMacAdrbytes = macAddr.GetMacAddressArray;
				cw.Write((UInt16)aMacAdrbytes[0]);
				cw.Write((UInt16)aMacAdrbytes[1]);
				cw.Write((UInt16)aMacAdrbytes[2]);
				cw.Write((UInt16)aMacAdrbytes[3]);
				cw.Write((UInt16)aMacAdrbytes[4]);
				cw.Write((UInt16)aMacAdrbytes[5]);


				// The redundant EtherCAT NIC address exists only on IRedundancySettings4. Without
				// that interface, the tag is left out of the request.
				if (settings is IRedundancySettings4)
				{
					String ethercatRed;
					if (bPlc1)
					{
						ethercatRed = ((IRedundancySettings4)settings).EthercatNICSettingPlc1Redundancy;
					}
					else
					{
						ethercatRed = ((IRedundancySettings4)settings).EthercatNICSettingPlc2Redundancy;
					}
					cw = writer.AddDataTag((int)RedundancyServiceTagIds.TagMacAddressEthercatRed, ContentAlignment.Align40);
					MacAddress macAddrRed = new MacAddress(ethercatRed) { };
					byte[] aMacAdrRedbytes = macAddrRed.GetMacAddressArray;
					cw.Write((UInt16)aMacAdrRedbytes[0]);
					cw.Write((UInt16)aMacAdrRedbytes[1]);
					cw.Write((UInt16)aMacAdrRedbytes[2]);
					cw.Write((UInt16)aMacAdrRedbytes[3]);
					cw.Write((UInt16)aMacAdrRedbytes[4]);
					cw.Write((UInt16)aMacAdrRedbytes[5]);
				}


				// Each provider gets its own complex tag whose ID is TagCustomExtension plus the
				// provider's VendorSpecificTagID shifted left by 16 bits. A provider with ID 3,
				// for example, adds 0x30000. The provider writes the nested content itself and
				// receives bPlc1 so it can choose the values for the target PLC.
				foreach (ICustomRedundancyConnectionSettingsTagProvider prov in _customRedundancyConnectionSettingsTagProviders)
				{
					Int32 tagId = (Int32)(((Int32)RedundancyServiceTagIds.TagCustomExtension) + (prov.VendorSpecificTagID << 16));
					IComplexNodeWriter cw2 = writer.AddComplexTag(tagId);
					prov.WriteCustomRedundancyConnectionSettingsTags(cw2, settings, bPlc1);
				}


				// The handler is passed as the async state so that the CB callback can find it
				// again through AsyncState.
				IAsyncResult writeAsResult = _onlineDevice.BeginExecuteService
				(
					 writer,
					 new AsyncCallback(CBRedundancyService),
					 asHandler
				);
				// When the device finished the request inside BeginExecuteService, the callback
				// runs here, so the handler is completed before this method returns.
				if (writeAsResult.CompletedSynchronously)
					CBRedundancyService(writeAsResult);
			}
			catch (Exception ex)
			{
				// Failures while building or starting the request are not thrown to the caller.
				// Instead they complete the handler with the exception, and the End method
				// rethrows it.
				asHandler.Exception = ex;
				asHandler.Complete();
			}

			// Only a handler that is still pending is switched to asynchronous mode, which lets
			// the later Complete call invoke the caller's callback. A handler completed above
			// keeps CompletedSynchronously true.
			if (!asHandler.IsCompleted)
				asHandler.ResetCompletedSynchronously();

			return asHandler;
		}
		/// <summary>
		/// Blocks until the write finishes and returns whether the device reported
		/// TagServiceExecSuccess. A stored failure is rethrown instead.
		/// </summary>
		public bool EndWriteSettings(IAsyncResult result)
		{
			return EndRedundancyService(result);
		}





		/// <summary>
		/// Requests the settings stored on the device. The request body carries only the caller's
		/// session ID. The settings arrive as nested tags, which CBReadRedundancySettings parses
		/// into a fresh settings object.
		/// </summary>
		public IAsyncResult BeginReadSettings(AsyncCallback callback, object state)
		{
			ReadRedundancySettingsServiceAsyncHandler asHandler = new ReadRedundancySettingsServiceAsyncHandler(callback, state);
			try
			{

				ITaggedServiceWriter writer = _onlineDevice.CreateService(RedundancyService.RedundancyBaseSvcId, RedundancyService.CmdCodeReadRedundancySettings);
				IDataNodeWriter cw = writer.AddDataTag((int)RedundancyServiceTagIds.TagCallerSessionId, ContentAlignment.Align40);
				// the session id is needed because the async adapter is needed
				// this multiplexes other services and tags
				// the link to the connection is made by the session id
				cw.Write(_onlineDevice.SessionId);

				IAsyncResult readAsResult = _onlineDevice.BeginExecuteService
				(
					 writer,
					 new AsyncCallback(CBReadRedundancySettings),
					 asHandler
				);

				// As in BeginWriteSettings, a synchronous completion runs the callback directly,
				// before the mode switch below.
				if (readAsResult.CompletedSynchronously)
					CBReadRedundancySettings(readAsResult);
			}
			catch (Exception ex)
			{
				asHandler.Exception = ex;
				asHandler.Complete();
			}

			if (!asHandler.IsCompleted)
				asHandler.ResetCompletedSynchronously();
			return asHandler;
		}
		/// <summary>
		/// Validates the handler, waits for CBReadRedundancySettings, releases the wait handle, and
		/// then returns the parsed settings or rethrows the stored exception. Passing an
		/// IAsyncResult from a different Begin method throws ArgumentException. Calling it twice
		/// for one handler throws InvalidOperationException from Validate, because the wait handle
		/// is already closed.
		/// </summary>
		public IRedundancySettings EndReadSettings(IAsyncResult result)
		{
			if (result == null)
				throw new ArgumentNullException("result");
			ReadRedundancySettingsServiceAsyncHandler asHandler = result as ReadRedundancySettingsServiceAsyncHandler;
			if (asHandler == null)
				throw new ArgumentException("result");
			asHandler.Validate();
			// Blocks until the callback has called Complete. Only then are Settings and Exception
			// final.
			asHandler.AsyncWaitHandle.WaitOne();
			asHandler.CloseWaitHandle();
			if (asHandler.Exception != null)
				throw asHandler.Exception;
			return asHandler.Settings;
		}





		/// <summary>
		/// Queries the current redundancy state. Unlike the other Begin methods, it keeps the
		/// device's IAsyncResult on the handler and assigns it before the synchronous-completion
		/// check.
		/// </summary>
		public IAsyncResult BeginReadRedundancyState(AsyncCallback callback, object state)
		{
			ReadRedundancyStateServiceAsyncHandler asHandler = new ReadRedundancyStateServiceAsyncHandler(callback, state);
			try
			{

				ITaggedServiceWriter writer = _onlineDevice.CreateService(RedundancyService.RedundancyBaseSvcId, RedundancyService.CmdCodeReadRedundancyState);
				IDataNodeWriter cw = writer.AddDataTag((int)RedundancyServiceTagIds.TagCallerSessionId, ContentAlignment.Align40);
				// the session id is needed because the async adapter is needed
				// this multiplexes other services and tags
				// the link to the connection is made by the session id
				cw.Write(_onlineDevice.SessionId);

				IAsyncResult readAsResult = _onlineDevice.BeginExecuteService
				(
					 writer,
					 new AsyncCallback(CBReadRedundancyState),
					 asHandler
				);
				asHandler.ExecuteServiceAsyncResult = readAsResult;
				if (readAsResult.CompletedSynchronously)
					CBReadRedundancyState(readAsResult);
			}
			catch (Exception ex)
			{
				asHandler.Exception = ex;
				asHandler.Complete();
			}

			if (!asHandler.IsCompleted)
				asHandler.ResetCompletedSynchronously();
			return asHandler;
		}
		/// <summary>
		/// Returns the state parsed by CBReadRedundancyState. If the reply carried no defined state
		/// value, the result is the handler's initial (RedundancyState)(-1). A device that reports
		/// the service as not supported yields RsNotConfigured instead of an exception.
		/// </summary>
		public RedundancyState EndReadRedundancyState(IAsyncResult result)
		{
			if (result == null)
				throw new ArgumentNullException("result");
			ReadRedundancyStateServiceAsyncHandler asHandler = result as ReadRedundancyStateServiceAsyncHandler;
			if (asHandler == null)
				throw new ArgumentException("result");
			asHandler.Validate();
			asHandler.AsyncWaitHandle.WaitOne();
			asHandler.CloseWaitHandle();
			if (asHandler.Exception != null)
				throw asHandler.Exception;
			return asHandler.RedundancyState;
		}




		/// <summary>
		/// Asks the device to switch from active to standby. This method and the other command-only
		/// Begin methods below send just the caller's session ID and share CBRedundancyService and
		/// EndRedundancyService, so they differ only in their command code.
		/// </summary>
		public IAsyncResult BeginSwitchActiveToStandby(AsyncCallback callback, object state)
		{
			RedundancyServiceAsyncHandler asHandler = new RedundancyServiceAsyncHandler(callback, state);
			try
			{

				ITaggedServiceWriter writer = _onlineDevice.CreateService(RedundancyService.RedundancyBaseSvcId, RedundancyService.CmdCodeSwitchActive2Standby);
				IDataNodeWriter cw = writer.AddDataTag((int)RedundancyServiceTagIds.TagCallerSessionId, ContentAlignment.Align40);
				// the session id is needed because the async adapter is needed
				// this multiplexes other services and tags
				// the link to the connection is made by the session id
				cw.Write(_onlineDevice.SessionId);

				IAsyncResult writeAsResult = _onlineDevice.BeginExecuteService
				(
					 writer,
					 new AsyncCallback(CBRedundancyService),
					 asHandler
				);
				if (writeAsResult.CompletedSynchronously)
					CBRedundancyService(writeAsResult);
			}
			catch (Exception ex)
			{
				asHandler.Exception = ex;
				asHandler.Complete();
			}

			if (!asHandler.IsCompleted)
				asHandler.ResetCompletedSynchronously();
			return asHandler;
		}
		/// <summary>
		/// Returns true only when the reply contained TagServiceExecSuccess. It returns false when
		/// the reply had neither a success tag nor a failure tag.
		/// </summary>
		public bool EndSwitchActiveToStandby(IAsyncResult result)
		{
			return EndRedundancyService(result);
		}




		/// <summary>
		/// Sends the passive-to-simulation command, with the same request shape and result handling
		/// as BeginSwitchActiveToStandby.
		/// </summary>
		public IAsyncResult BeginSwitchPassiveToSimulation(AsyncCallback callback, object state)
		{
			RedundancyServiceAsyncHandler asHandler = new RedundancyServiceAsyncHandler(callback, state);
			try
			{

				ITaggedServiceWriter writer = _onlineDevice.CreateService(RedundancyService.RedundancyBaseSvcId, RedundancyService.CmdCodeSwitchPassive2Simulation);
				IDataNodeWriter cw = writer.AddDataTag((int)RedundancyServiceTagIds.TagCallerSessionId, ContentAlignment.Align40);
				// the session id is needed because the async adapter is needed
				// this multiplexes other services and tags
				// the link to the connection is made by the session id
				cw.Write(_onlineDevice.SessionId);

				IAsyncResult writeAsResult = _onlineDevice.BeginExecuteService
				(
					 writer,
					 new AsyncCallback(CBRedundancyService),
					 asHandler
				);
				if (writeAsResult.CompletedSynchronously)
					CBRedundancyService(writeAsResult);
			}
			catch (Exception ex)
			{
				asHandler.Exception = ex;
				asHandler.Complete();
			}

			if (!asHandler.IsCompleted)
				asHandler.ResetCompletedSynchronously();
			return asHandler;
		}
		public bool EndSwitchPassiveToSimulation(IAsyncResult result)
		{
			return EndRedundancyService(result);
		}



		/// <summary>
		/// Sends the synchronize command, with the same request shape and result handling as the
		/// switch commands.
		/// </summary>
		public IAsyncResult BeginSynchronize(AsyncCallback callback, object state)
		{
			RedundancyServiceAsyncHandler asHandler = new RedundancyServiceAsyncHandler(callback, state);
			try
			{

				ITaggedServiceWriter writer = _onlineDevice.CreateService(RedundancyService.RedundancyBaseSvcId, RedundancyService.CmdCodeSynchronize);
				IDataNodeWriter cw = writer.AddDataTag((int)RedundancyServiceTagIds.TagCallerSessionId, ContentAlignment.Align40);
				// the session id is needed because the async adapter is needed
				// this multiplexes other services and tags
				// the link to the connection is made by the session id
				cw.Write(_onlineDevice.SessionId);

				IAsyncResult writeAsResult = _onlineDevice.BeginExecuteService
				(
					 writer,
					 new AsyncCallback(CBRedundancyService),
					 asHandler
				);
				if (writeAsResult.CompletedSynchronously)
					CBRedundancyService(writeAsResult);
			}
			catch (Exception ex)
			{
				asHandler.Exception = ex;
				asHandler.Complete();
			}

			if (!asHandler.IsCompleted)
				asHandler.ResetCompletedSynchronously();
			return asHandler;
		}
		public bool EndSynchronize(IAsyncResult result)
		{
			return EndRedundancyService(result);
		}

		/// <summary>
		/// Sends the simulation-to-standalone command. EndSwitchSimulationToStandalone returns true
		/// only on TagServiceExecSuccess.
		/// </summary>
		public IAsyncResult BeginSwitchSimulationToStandalone(AsyncCallback callback, object state)
		{
			RedundancyServiceAsyncHandler asHandler = new RedundancyServiceAsyncHandler(callback, state);
			try
			{

				ITaggedServiceWriter writer = _onlineDevice.CreateService(RedundancyService.RedundancyBaseSvcId, RedundancyService.CmdCodeSwitchSimulation2Standalone);
				IDataNodeWriter cw = writer.AddDataTag((int)RedundancyServiceTagIds.TagCallerSessionId, ContentAlignment.Align40);
				// the session id is needed because the async adapter is needed
				// this multiplexes other services and tags
				// the link to the connection is made by the session id
				cw.Write(_onlineDevice.SessionId);

				IAsyncResult writeAsResult = _onlineDevice.BeginExecuteService
				(
					 writer,
					 new AsyncCallback(CBRedundancyService),
					 asHandler
				);
				if (writeAsResult.CompletedSynchronously)
					CBRedundancyService(writeAsResult);
			}
			catch (Exception ex)
			{
				asHandler.Exception = ex;
				asHandler.Complete();
			}

			if (!asHandler.IsCompleted)
				asHandler.ResetCompletedSynchronously();
			return asHandler;
		}
		public bool EndSwitchSimulationToStandalone(IAsyncResult result)
		{
			return EndRedundancyService(result);
		}



		/// <summary>
		/// Sends the simulation-to-active command, built and completed like the other command-only
		/// requests.
		/// </summary>
		public IAsyncResult BeginSwitchSimulationToActive(AsyncCallback callback, object state)
		{
			RedundancyServiceAsyncHandler asHandler = new RedundancyServiceAsyncHandler(callback, state);
			try
			{

				ITaggedServiceWriter writer = _onlineDevice.CreateService(RedundancyService.RedundancyBaseSvcId, RedundancyService.CmdCodeSwitchSimulation2Active);
				IDataNodeWriter cw = writer.AddDataTag((int)RedundancyServiceTagIds.TagCallerSessionId, ContentAlignment.Align40);
				// the session id is needed because the async adapter is needed
				// this multiplexes other services and tags
				// the link to the connection is made by the session id
				cw.Write(_onlineDevice.SessionId);

				IAsyncResult writeAsResult = _onlineDevice.BeginExecuteService
				(
					 writer,
					 new AsyncCallback(CBRedundancyService),
					 asHandler
				);
				if (writeAsResult.CompletedSynchronously)
					CBRedundancyService(writeAsResult);
			}
			catch (Exception ex)
			{
				asHandler.Exception = ex;
				asHandler.Complete();
			}

			if (!asHandler.IsCompleted)
				asHandler.ResetCompletedSynchronously();
			return asHandler;
		}
		public bool EndSwitchSimulationToActive(IAsyncResult result)
		{
			return EndRedundancyService(result);
		}

		/// <summary>
		/// Starts the finishing step of a seamless download. The three seamless Begin methods use
		/// SeamlessDownloadAsyncHandler, whose CallAgain, Progress and Error values
		/// CBSeamlessDownloadResult fills from a result tag specific to each step.
		/// </summary>
		public IAsyncResult BeginSeamlessDownloadFinishing(AsyncCallback callback, object state)
		{
			SeamlessDownloadAsyncHandler asHandler = new SeamlessDownloadAsyncHandler(callback, state);
			try
			{

				ITaggedServiceWriter writer = _onlineDevice.CreateService(RedundancyService.RedundancyBaseSvcId, RedundancyService.CmdCodeSeamlessDownloadFinishing);
				IDataNodeWriter cw = writer.AddDataTag((int)RedundancyServiceTagIds.TagCallerSessionId, ContentAlignment.Align40);
				// the session id is needed because the async adapter is needed
				// this multiplexes other services and tags
				// the link to the connection is made by the session id
				cw.Write(_onlineDevice.SessionId);

				IAsyncResult writeAsResult = _onlineDevice.BeginExecuteService
				(
					 writer,
					 new AsyncCallback(CBSeamlessDownloadFinishing),
					 asHandler
				);
				if (writeAsResult.CompletedSynchronously)
					CBSeamlessDownloadFinishing(writeAsResult);
			}
			catch (Exception ex)
			{
				asHandler.Exception = ex;
				asHandler.Complete();
			}

			if (!asHandler.IsCompleted)
				asHandler.ResetCompletedSynchronously();
			return asHandler;
		}

		/// <summary>
		/// Returns the handler itself as the result, so the caller reads CallAgain, Progress and
		/// Error from the same object that served as the IAsyncResult. These values stay readable
		/// after the wait handle is closed.
		/// </summary>
		public IRedundancySeamlessEventsResult EndSeamlessDownloadFinishing(IAsyncResult result)
		{
			if (result == null)
				throw new ArgumentNullException("result");
			SeamlessDownloadAsyncHandler asHandler = result as SeamlessDownloadAsyncHandler;
			if (asHandler == null)
				throw new ArgumentException("result");
			asHandler.Validate();
			asHandler.AsyncWaitHandle.WaitOne();
			asHandler.CloseWaitHandle();
			if (asHandler.Exception != null)
				throw asHandler.Exception;
			return asHandler;
		}

		/// <summary>
		/// Starts the starting step. Its reply is matched against
		/// TagSeamlessDownloadStartingResult.
		/// </summary>
		public IAsyncResult BeginSeamlessDownloadStarting(AsyncCallback callback, object state)
		{
			SeamlessDownloadAsyncHandler asHandler = new SeamlessDownloadAsyncHandler(callback, state);
			try
			{

				ITaggedServiceWriter writer = _onlineDevice.CreateService(RedundancyService.RedundancyBaseSvcId, RedundancyService.CmdCodeSeamlessDownloadStarting);
				IDataNodeWriter cw = writer.AddDataTag((int)RedundancyServiceTagIds.TagCallerSessionId, ContentAlignment.Align40);
				// the session id is needed because the async adapter is needed
				// this multiplexes other services and tags
				// the link to the connection is made by the session id
				cw.Write(_onlineDevice.SessionId);

				IAsyncResult writeAsResult = _onlineDevice.BeginExecuteService
				(
					 writer,
					 new AsyncCallback(CBSeamlessDownloadStarting),
					 asHandler
				);
				if (writeAsResult.CompletedSynchronously)
					CBSeamlessDownloadStarting(writeAsResult);
			}
			catch (Exception ex)
			{
				asHandler.Exception = ex;
				asHandler.Complete();
			}

			if (!asHandler.IsCompleted)
				asHandler.ResetCompletedSynchronously();
			return asHandler;
		}

		/// <summary>
		/// Runs the same checks and waiting as EndSeamlessDownloadFinishing and returns the handler
		/// as the result.
		/// </summary>
		public IRedundancySeamlessEventsResult EndSeamlessDownloadStarting(IAsyncResult result)
		{
			if (result == null)
				throw new ArgumentNullException("result");
			SeamlessDownloadAsyncHandler asHandler = result as SeamlessDownloadAsyncHandler;
			if (asHandler == null)
				throw new ArgumentException("result");
			asHandler.Validate();
			asHandler.AsyncWaitHandle.WaitOne();
			asHandler.CloseWaitHandle();
			if (asHandler.Exception != null)
				throw asHandler.Exception;
			return asHandler;
		}

		/// <summary>
		/// Starts the switched step. Its reply is matched against
		/// TagSeamlessDownloadSwitchedResult.
		/// </summary>
		public IAsyncResult BeginSeamlessDownloadSwitched(AsyncCallback callback, object state)
		{
			SeamlessDownloadAsyncHandler asHandler = new SeamlessDownloadAsyncHandler(callback, state);
			try
			{

				ITaggedServiceWriter writer = _onlineDevice.CreateService(RedundancyService.RedundancyBaseSvcId, RedundancyService.CmdCodeSeamlessDownloadSwitched);
				IDataNodeWriter cw = writer.AddDataTag((int)RedundancyServiceTagIds.TagCallerSessionId, ContentAlignment.Align40);
				// the session id is needed because the async adapter is needed
				// this multiplexes other services and tags
				// the link to the connection is made by the session id
				cw.Write(_onlineDevice.SessionId);

				IAsyncResult writeAsResult = _onlineDevice.BeginExecuteService
				(
					 writer,
					 new AsyncCallback(CBSeamlessDownloadSwitched),
					 asHandler
				);
				if (writeAsResult.CompletedSynchronously)
					CBSeamlessDownloadSwitched(writeAsResult);
			}
			catch (Exception ex)
			{
				asHandler.Exception = ex;
				asHandler.Complete();
			}

			if (!asHandler.IsCompleted)
				asHandler.ResetCompletedSynchronously();
			return asHandler;
		}

		/// <summary>
		/// Runs the same checks and waiting as EndSeamlessDownloadFinishing and returns the handler
		/// as the result.
		/// </summary>
		public IRedundancySeamlessEventsResult EndSeamlessDownloadSwitched(IAsyncResult result)
		{
			if (result == null)
				throw new ArgumentNullException("result");
			SeamlessDownloadAsyncHandler asHandler = result as SeamlessDownloadAsyncHandler;
			if (asHandler == null)
				throw new ArgumentException("result");
			asHandler.Validate();
			asHandler.AsyncWaitHandle.WaitOne();
			asHandler.CloseWaitHandle();
			if (asHandler.Exception != null)
				throw asHandler.Exception;
			return asHandler;
		}

		/// <summary>
		/// Each seamless callback only chooses which nested result tag CBSeamlessDownloadResult
		/// looks for.
		/// </summary>
		private void CBSeamlessDownloadStarting(IAsyncResult asRes)
		{
			this.CBSeamlessDownloadResult(asRes, RedundancyServiceTagIds.TagSeamlessDownloadStartingResult);
		}

		private void CBSeamlessDownloadFinishing(IAsyncResult asRes)
		{
			this.CBSeamlessDownloadResult(asRes, RedundancyServiceTagIds.TagSeamlessDownloadFinishingResult);
		}

		private void CBSeamlessDownloadSwitched(IAsyncResult asRes)
		{
			this.CBSeamlessDownloadResult(asRes, RedundancyServiceTagIds.TagSeamlessDownloadSwitchedResult);
		}

		/// <summary>
		/// Walks every top-level reply tag. A top-level tag 0x2b raises an exception, which is
		/// stored on the handler. Any other top-level tag is scanned for nested tags equal to
		/// tagId; each carries a CallAgain byte, a progress byte and a 16-bit error code, in that
		/// order. If several match, the last one wins. If none match, the handler keeps CallAgain
		/// false, progress 0 and error 0. The finally block completes the handler in every case.
		/// </summary>
		private void CBSeamlessDownloadResult(IAsyncResult asRes, RedundancyServiceTagIds tagId)
		{
			if (asRes == null)
				throw new ArgumentNullException("asRes");
			SeamlessDownloadAsyncHandler asHandler = asRes.AsyncState as SeamlessDownloadAsyncHandler;
			if (asHandler == null)
				throw new ArgumentException("asRes");
			try
			{
				IEnumerable<IServiceTagReader> readers = _onlineDevice.EndExecuteService(asRes).Tags();
				foreach (IServiceTagReader reader in readers)
				{
					switch (reader.TagId)
					{
						case 0x2b:
						{
							throw new Exception("Seamless Downloading finishing failed");
						}
						default:
						{
							foreach (IServiceTagReader resReader in reader)
							{

								if (resReader.TagId == (Int32)tagId)
								{
									// Any non-zero byte counts as true.
									asHandler.CallAgain = resReader.ReadByte() != 0;
									asHandler.AssignProgess(resReader.ReadByte());
									asHandler.Error = resReader.ReadUShort();
								}
							}
							break;
						}
					}

				}
			}
			catch (Exception ex)
			{
				asHandler.Exception = ex;
			}
			finally
			{
				asHandler.Complete();
			}
		}

		/// <summary>
		/// Parses the settings reply. The handler's settings are first replaced by a fresh object
		/// from APEnvironment, so only values present in the reply differ from that object's
		/// defaults. Top-level TagResultMask holds the setting tags. TagOnlineServiceError, and any
		/// other top-level tag, ends the parse with an exception.
		/// </summary>
		private void CBReadRedundancySettings(IAsyncResult asRes)
		{
			ReadRedundancySettingsServiceAsyncHandler asHandler =
				asRes.AsyncState as ReadRedundancySettingsServiceAsyncHandler;
			asHandler.Settings = APEnvironment.CreateRedundancySettings();
			try
			{
				IEnumerable<IServiceTagReader> readers = _onlineDevice.EndExecuteService(asRes).Tags();
				foreach (IServiceTagReader reader in readers)
				{


					switch (reader.TagId)
					{
						case (Int32)RedundancyServiceTagIds.TagResultMask:
						{
							foreach (IServiceTagReader resReader in reader)
							{


								// Only the low byte selects the case; higher bits are ignored
								// here. Only the TagCustomExtension case looks at bits 16 to 31.
								Int32 nTagId = (Int32)(resReader.TagId & 0xFF);
								switch (nTagId)
								{
									case (Int32)RedundancyServiceTagIds.TagIpAddressPlc1FirstLink:
									{
										asHandler.Settings.IpAddressPlc1FirstLink = resReader.ReadString(Encoding.ASCII);
										break;
									}
									case (Int32)RedundancyServiceTagIds.TagIpAddressPlc2FirstLink:
									{
										asHandler.Settings.IpAddressPlc2FirstLink = resReader.ReadString(Encoding.ASCII);
										break;
									}
									case (Int32)RedundancyServiceTagIds.TagPortFirstLink:
									{
										asHandler.Settings.PortFirstLink = resReader.ReadUShort();
										break;
									}
									case (Int32)RedundancyServiceTagIds.TagUseSecondLink:
									{
										// Any non-zero 16-bit value is read as true.
										asHandler.Settings.UseSecondLink = Convert.ToBoolean(resReader.ReadUShort());
										break;
									}
									case (Int32)RedundancyServiceTagIds.TagIpAddressPlc1SecondLink:
									{
										asHandler.Settings.IpAddressPlc1SecondLink = resReader.ReadString(Encoding.ASCII);
										break;
									}
									case (Int32)RedundancyServiceTagIds.TagIpAddressPlc2SecondLink:
									{
										asHandler.Settings.IpAddressPlc2SecondLink = resReader.ReadString(Encoding.ASCII);
										break;
									}
									case (Int32)RedundancyServiceTagIds.TagPortSecondLink:
									{
										asHandler.Settings.PortSecondLink = resReader.ReadUShort();
										break;
									}
									// The six 16-bit entries are narrowed back to bytes, so values
									// above 255 keep only their low byte. They are then formatted
									// as two-digit uppercase hex groups joined by dashes: entries
									// 0, 26, 43, 60, 77 and 94 become 00-1A-2B-3C-4D-5E. The text
									// is stored only when the settings implement
									// IRedundancySettings2.
									case (Int32)RedundancyServiceTagIds.TagMacAddressPlc1:
									{
										byte[] aMacAdrPlcbytes = new byte[6];

										aMacAdrPlcbytes[0] = (byte)resReader.ReadUShort();
										aMacAdrPlcbytes[1] = (byte)resReader.ReadUShort();
										aMacAdrPlcbytes[2] = (byte)resReader.ReadUShort();
										aMacAdrPlcbytes[3] = (byte)resReader.ReadUShort();
										aMacAdrPlcbytes[4] = (byte)resReader.ReadUShort();
										aMacAdrPlcbytes[5] = (byte)resReader.ReadUShort();

										if (asHandler.Settings is IRedundancySettings2)
										{
											((IRedundancySettings2)asHandler.Settings).MacAddressPlc1 = String.Format("{0:X02}-{1:X02}-{2:X02}-{3:X02}-{4:X02}-{5:X02}",
											aMacAdrPlcbytes[0],
											aMacAdrPlcbytes[1],
											aMacAdrPlcbytes[2],
											aMacAdrPlcbytes[3],
											aMacAdrPlcbytes[4],
											aMacAdrPlcbytes[5]
											);
										}
										break;
									}
									case (Int32)RedundancyServiceTagIds.TagStandbyWaitTime:
									{
										asHandler.Settings.StandbyWaitTime = resReader.ReadUInt();
										break;
									}
									// Settings objects without IRedundancySettings5 leave this
									// tag's content unread.
									case (Int32)RedundancyServiceTagIds.TagSyncWaitTime:
									{
										if (asHandler.Settings is IRedundancySettings5)
										{
											((IRedundancySettings5)asHandler.Settings).SyncWaitTime = resReader.ReadUInt();
										}
										break;
									}
									case (Int32)RedundancyServiceTagIds.TagTaskName:
									{
										asHandler.Settings.RedundancyTaskName = resReader.ReadString(Encoding.ASCII);
										break;
									}
									// A pair is added only when it matches none of the four login
									// and logout pairs that BeginWriteSettings always sends. For
									// example, (2, 6) is kept, while (1, 2) and (2, 2) are
									// dropped. Group and ID are compared together, because the
									// login and logout pairs share groups.
									case (Int32)RedundancyServiceTagIds.TagSynchService:
									{
										IRedundancySynchService synchService = APEnvironment.CreateRedundancySynchService();
										synchService.ServiceGroup = resReader.ReadUShort();
										synchService.ServiceId = resReader.ReadUShort();

										if (synchService.ServiceGroup != RedundancyServiceHandler.SRV_LOGINDEV_GROUP
											|| synchService.ServiceId != RedundancyServiceHandler.SRV_LOGINDEV_ID)
										{
											if (synchService.ServiceGroup != RedundancyServiceHandler.SRV_LOGOUTDEV_GROUP
												|| synchService.ServiceId != RedundancyServiceHandler.SRV_LOGOUTDEV_ID)
											{
												if (synchService.ServiceGroup != RedundancyServiceHandler.SRV_LOGINAPP_GROUP
													|| synchService.ServiceId != RedundancyServiceHandler.SRV_LOGINAPP_ID)
												{
													if (synchService.ServiceGroup != RedundancyServiceHandler.SRV_LOGOUTAPP_GROUP
														|| synchService.ServiceId != RedundancyServiceHandler.SRV_LOGOUTAPP_ID)
													{
														asHandler.Settings.SynchServices.Add(synchService);
													}
												}
											}
										}
										break;
									}
									// The EtherCAT MAC is always stored in EthercatNICSettingPlc1,
									// whichever PLC it came from. The conversion is the same as in
									// the PLC MAC case.
									case (Int32)RedundancyServiceTagIds.TagMacAddressEthercat:
									{
										byte[] aMacAdrEcbytes = new byte[6];

										aMacAdrEcbytes[0] = (byte)resReader.ReadUShort();
										aMacAdrEcbytes[1] = (byte)resReader.ReadUShort();
										aMacAdrEcbytes[2] = (byte)resReader.ReadUShort();
										aMacAdrEcbytes[3] = (byte)resReader.ReadUShort();
										aMacAdrEcbytes[4] = (byte)resReader.ReadUShort();
										aMacAdrEcbytes[5] = (byte)resReader.ReadUShort();

										asHandler.Settings.EthercatNICSettingPlc1 = String.Format("{0:X02}-{1:X02}-{2:X02}-{3:X02}-{4:X02}-{5:X02}",
											aMacAdrEcbytes[0],
											aMacAdrEcbytes[1],
											aMacAdrEcbytes[2],
											aMacAdrEcbytes[3],
											aMacAdrEcbytes[4],
											aMacAdrEcbytes[5]
											);
										break;
									}
								
									// Applies the same conversion to the redundant EtherCAT NIC
									// address. It is stored in the Plc1 field only when the
									// settings implement IRedundancySettings4.
									case (Int32)RedundancyServiceTagIds.TagMacAddressEthercatRed:
									{
										byte[] aMacAdrEcbytes = new byte[6];

										aMacAdrEcbytes[0] = (byte)resReader.ReadUShort();
										aMacAdrEcbytes[1] = (byte)resReader.ReadUShort();
										aMacAdrEcbytes[2] = (byte)resReader.ReadUShort();
										aMacAdrEcbytes[3] = (byte)resReader.ReadUShort();
										aMacAdrEcbytes[4] = (byte)resReader.ReadUShort();
										aMacAdrEcbytes[5] = (byte)resReader.ReadUShort();
										if (asHandler.Settings is IRedundancySettings4)
										{
											((IRedundancySettings4)asHandler.Settings).EthercatNICSettingPlc1Redundancy = String.Format("{0:X02}-{1:X02}-{2:X02}-{3:X02}-{4:X02}-{5:X02}",
																						aMacAdrEcbytes[0],
																						aMacAdrEcbytes[1],
																						aMacAdrEcbytes[2],
																						aMacAdrEcbytes[3],
																						aMacAdrEcbytes[4],
																						aMacAdrEcbytes[5]);

										}

										break;
									}
									case (Int32)RedundancyServiceTagIds.TagUseEthernet:
									{
										asHandler.Settings.Profibus = Convert.ToBoolean(resReader.ReadUShort());
										asHandler.Settings.Ethercat = Convert.ToBoolean(resReader.ReadUShort());
										break;
									}
									// Every provider whose VendorSpecificTagID equals bits 16 to
									// 31 of the tag ID reads the tag; a tag ID of the form
									// 0x0005xxxx goes to providers with ID 5. A provider may
									// replace the settings object through ref. A false return ends
									// parsing with ErrorServiceFailed.
									case (Int32)RedundancyServiceTagIds.TagCustomExtension:
									{
										foreach (ICustomRedundancyConnectionSettingsTagProvider prov in _customRedundancyConnectionSettingsTagProviders)
										{
											UInt32 vendorid = (UInt32)prov.VendorSpecificTagID;
											UInt32 uintResReadertagid = (UInt32)resReader.TagId;
											UInt32 uintResReadTaked = uintResReadertagid & 0xFFFF0000;
											if (vendorid == (uintResReadTaked >> 16))
											{
												IRedundancySettings settings = asHandler.Settings;
												if (!prov.ReadCustomRedundancyConnectionSettingsTags(resReader, ref settings))
												{
													asHandler.Exception = new Exception(Resources.ErrorServiceFailed);
													asHandler.Complete();
													return;
												}
												asHandler.Settings = settings;
											}

										}
										break;
									}
									// A nested failure tag aborts parsing at once. Settings read
									// up to this point stay on the handler, but EndReadSettings
									// throws.
									case (Int32)RedundancyServiceTagIds.TagServiceExecFailed:
									{
										asHandler.Exception = new Exception(Resources.ErrorServiceFailed);
										asHandler.Complete();
										return;
									}
									// Unknown nested tags have their content consumed and are
									// skipped.
									default:
									{
										resReader.ReadBytes();
										break;
									}
								}
							}
							break;
						}
						// A device without this service reports SvcNotSupported or
						// SvcCodeNotAvailable, which maps to a separate not-supported message. Any
						// other code gives the generic failure.
						case StdServiceTags.TagOnlineServiceError:
						{
							UInt16 uiResult = reader.ReadUShort();
							if (uiResult == StdServiceResults.SvcNotSupported || uiResult == StdServiceResults.SvcCodeNotAvailable)
								asHandler.Exception = new Exception(Resources.ErrorRedundancyServiceNotSupported);
							else
								asHandler.Exception = new Exception(Resources.ErrorServiceFailed);
							asHandler.Complete();
							return;
						}

						// Any other top-level tag is treated as a reply that cannot be parsed.
						default:
						{
							asHandler.Exception = new Exception(Resources.ErrorServiceFailed);
							asHandler.Complete();
							return;
						}

					}
				}
			}
			catch (Exception ex)
			{
				// Exceptions from EndExecuteService or from reading tags are stored, and
				// EndReadSettings rethrows them.
				asHandler.Exception = ex;
			}
			finally
			{
				asHandler.Complete();
			}
		}

		/// <summary>
		/// Parses the state reply. The first nested TagActualState ends parsing. Unlike the other
		/// callbacks, a not-supported or code-not-available service error completes with
		/// RsNotConfigured and no exception.
		/// </summary>
		private void CBReadRedundancyState(IAsyncResult asRes)
		{
			ReadRedundancyStateServiceAsyncHandler asHandler =
				asRes.AsyncState as ReadRedundancyStateServiceAsyncHandler;
			try
			{
				IEnumerable<IServiceTagReader> readers = _onlineDevice.EndExecuteService(asRes).Tags();
				foreach (IServiceTagReader reader in readers)
				{


					switch (reader.TagId)
					{
						case (Int32)RedundancyServiceTagIds.TagResultMask:
						{
							foreach (IServiceTagReader resReader in reader)
							{
								switch (resReader.TagId)
								{
									case (Int32)RedundancyServiceTagIds.TagServiceExecFailed:
									{
										asHandler.Exception = new Exception(Resources.ErrorServiceFailed);
										asHandler.Complete();
										return;
									}
									case (Int32)RedundancyServiceTagIds.TagActualState:
									{
										short uiTemp = resReader.ReadShort();
										// An undefined value is not an error. The handler keeps
										// its initial -1, and the call still completes.
										if (Enum.IsDefined(typeof(RedundancyState), uiTemp))
										{
											asHandler.RedundancyState = (RedundancyState)uiTemp;
										}
										asHandler.Complete();
										return;
									}
									default:
									{
										resReader.ReadBytes();
										break;
									}
								}
							}
							break;
						}
						case StdServiceTags.TagOnlineServiceError:
						{
							UInt16 uiResult = reader.ReadUShort();
							if (uiResult == StdServiceResults.SvcNotSupported || uiResult == StdServiceResults.SvcCodeNotAvailable)
								asHandler.RedundancyState = RedundancyState.RsNotConfigured;
							else
								asHandler.Exception = new Exception(Resources.ErrorServiceFailed);
							asHandler.Complete();
							return;
						}

						default:
						{
							asHandler.Exception = new Exception(Resources.ErrorServiceFailed);
							asHandler.Complete();
							return;
						}
					}
				}
			}
			catch (Exception ex)
			{
				asHandler.Exception = ex;
			}
			finally
			{
				asHandler.Complete();
			}
		}

		/// <summary>
		/// Parses the reply of the write-settings request and of every command-only request.
		/// TagServiceExecSuccess sets Success, TagServiceExecFailed stores an exception, and other
		/// nested tags are skipped. If the reply has neither tag, Success stays false without an
		/// exception, so the End method returns false.
		/// </summary>
		private void CBRedundancyService(IAsyncResult asRes)
		{
			RedundancyServiceAsyncHandler asHandler =
				asRes.AsyncState as RedundancyServiceAsyncHandler;
			try
			{
				IEnumerable<IServiceTagReader> readers = _onlineDevice.EndExecuteService(asRes).Tags();
				foreach (IServiceTagReader reader in readers)
				{


					switch (reader.TagId)
					{
						case (Int32)RedundancyServiceTagIds.TagResultMask:
						{
							foreach (IServiceTagReader resReader in reader)
							{
								switch (resReader.TagId)
								{
									case (Int32)RedundancyServiceTagIds.TagServiceExecSuccess:
									{
										asHandler.Success = true;
										asHandler.Complete();
										return;
									}
									case (Int32)RedundancyServiceTagIds.TagServiceExecFailed:
									{
										asHandler.Exception = new Exception(Resources.ErrorServiceFailed);
										asHandler.Complete();
										return;
									}
									default:
									{
										resReader.ReadBytes();
										break;
									}
								}
							}
							break;
						}
						// Service-error codes are mapped in the same way as in
						// CBReadRedundancySettings.
						case StdServiceTags.TagOnlineServiceError:
						{
							UInt16 uiResult = reader.ReadUShort();
							if (uiResult == StdServiceResults.SvcNotSupported || uiResult == StdServiceResults.SvcCodeNotAvailable)
								asHandler.Exception = new Exception(Resources.ErrorRedundancyServiceNotSupported);
							else
								asHandler.Exception = new Exception(Resources.ErrorServiceFailed);
							asHandler.Complete();
							return;
						}

						default:
						{
							asHandler.Exception = new Exception(Resources.ErrorServiceFailed);
							asHandler.Complete();
							return;
						}
					}
				}

			}
			catch (Exception ex)
			{
				asHandler.Exception = ex;
			}
			finally
			{
				asHandler.Complete();
			}
		}

		/// <summary>
		/// Shared End method for EndWriteSettings and the command-only requests. It checks that the
		/// result came from a RedundancyServiceAsyncHandler, waits, closes the wait handle, and
		/// then returns Success or rethrows the stored exception.
		/// </summary>
		private bool EndRedundancyService(IAsyncResult result)
		{
			if (result == null)
				throw new ArgumentNullException("result");
			RedundancyServiceAsyncHandler asHandler = result as RedundancyServiceAsyncHandler;
			if (asHandler == null)
				throw new ArgumentException("result");
			asHandler.Validate();
			asHandler.AsyncWaitHandle.WaitOne();
			asHandler.CloseWaitHandle();
			if (asHandler.Exception != null)
				throw asHandler.Exception;
			return asHandler.Success;
		}

		/// <summary>
		/// Base IAsyncResult shared by all request handlers. A ManualResetEvent created unset marks
		/// completion, and Exception carries any failure to the End method. The
		/// CompletedSynchronously flag stays true until the Begin method calls
		/// ResetCompletedSynchronously.
		/// </summary>
		internal abstract class AbstractRedundancyServiceAsyncHandler : IAsyncResult
		{
			private AsyncCallback _callback;
			private Object _state;
			private ManualResetEvent _waitHandle;
			private Exception _ex;
			private readonly Object _lockobject = new Object();
			/// <summary>
			/// Starts true, so a completion that happens during the Begin call counts as
			/// synchronous.
			/// </summary>
			private bool _bCompletedSynchronously = true;

			internal AbstractRedundancyServiceAsyncHandler(AsyncCallback callback, Object state)
			{
				_callback = callback;
				_state = state;
				_waitHandle = new ManualResetEvent(false);
			}

			internal Exception Exception
			{
				get { return _ex; }
				set { _ex = value; }
			}


			#region IAsyncResult Members

			public Object AsyncState
			{
				get { return _state; }
			}

			System.Threading.WaitHandle IAsyncResult.AsyncWaitHandle
			{
				get { return AsyncWaitHandle; }
			}

			public System.Threading.WaitHandle AsyncWaitHandle
			{
				get { return _waitHandle; }
			}

			public bool CompletedSynchronously
			{
				get { return _bCompletedSynchronously; }
			}

			/// <summary>
			/// Polls the event without blocking. It reads true once Complete has set the event.
			/// </summary>
			public bool IsCompleted
			{
				get { return _waitHandle.WaitOne(0, false); }
			}

			#endregion

			/// <summary>
			/// Sets the event and, for asynchronous completion, calls the caller's callback.
			/// Exceptions thrown by that callback are caught and discarded, so they never reach the
			/// thread that completed the request.
			/// </summary>
			internal void Complete()
			{
				try
				{
					if (_waitHandle != null)
					{
						_waitHandle.Set();
						// The callback is skipped while the operation counts as completed
						// synchronously. The Begin methods clear that flag only after the request
						// was sent, so a callback raised through Complete from inside a Begin call
						// is not invoked; the caller sees CompletedSynchronously instead.
						if (_callback != null && !_bCompletedSynchronously)
						{
							_callback(this);
						}
					}
				}
				catch
				{
				}
			}

			/// <summary>
			/// Releases the event and drops the state and callback references. Afterwards Validate
			/// throws, which is how a second End call is rejected. Calling this method again does
			/// nothing.
			/// </summary>
			internal void CloseWaitHandle()
			{
				if (_waitHandle != null)
				{
					_waitHandle.Close();
					_waitHandle = null;
					_state = null;
					_callback = null;
				}
			}

			/// <summary>
			/// Throws InvalidOperationException when an End call has already closed the wait
			/// handle.
			/// </summary>
			internal void Validate()
			{
				lock (_lockobject)
				{
					if (_waitHandle == null)
					{
						throw new InvalidOperationException();
					}
				}
			}

			/// <summary>
			/// Each Begin method calls this after starting the request, and only when the handler
			/// is still pending.
			/// </summary>
			internal void ResetCompletedSynchronously()
			{
				_bCompletedSynchronously = false;
			}
		}



		/// <summary>
		/// Result holder for BeginReadSettings. The settings start as an object from APEnvironment,
		/// and CBReadRedundancySettings replaces that object before parsing.
		/// </summary>
		internal class ReadRedundancySettingsServiceAsyncHandler : AbstractRedundancyServiceAsyncHandler
		{
			private IRedundancySettings _settings = APEnvironment.CreateRedundancySettings();
			internal ReadRedundancySettingsServiceAsyncHandler(AsyncCallback callback, Object state)
				: base(callback, state)
			{
			}

			internal IRedundancySettings Settings
			{
				get { return _settings; }
				set { _settings = value; }
			}

		}

		/// <summary>
		/// Result holder for an EtherCAT NIC address kept as a six-byte array.
		/// </summary>
		internal class ReadEthercatNICSettingsServiceAsyncHandler : AbstractRedundancyServiceAsyncHandler
		{
			private byte[] _abyEthercatNicSetting = new byte[6];
			internal ReadEthercatNICSettingsServiceAsyncHandler(AsyncCallback callback, Object state)
				: base(callback, state)
			{
			}

			internal byte[] EthercatNICSetting
			{
				get { return _abyEthercatNicSetting; }
				set { _abyEthercatNicSetting = value; }
			}

		}



		internal class ReadRedundancyStateServiceAsyncHandler : AbstractRedundancyServiceAsyncHandler
		{
			/// <summary>
			/// This initial value stays in place when the reply carries no defined state.
			/// </summary>
			private RedundancyState _redundancyState = (RedundancyState)(-1);
			private IAsyncResult _executeServiceAsyncResult;
			internal ReadRedundancyStateServiceAsyncHandler(AsyncCallback callback, Object state)
				: base(callback, state)
			{
			}

			internal RedundancyState RedundancyState
			{
				get { return _redundancyState; }
				set { _redundancyState = value; }
			}

			internal IAsyncResult ExecuteServiceAsyncResult
			{
				get { return _executeServiceAsyncResult; }
				set { _executeServiceAsyncResult = value; }
			}
		}

		/// <summary>
		/// Result holder for the write-settings and command-only requests. Success is set only by a
		/// TagServiceExecSuccess reply.
		/// </summary>
		internal class RedundancyServiceAsyncHandler : AbstractRedundancyServiceAsyncHandler
		{

			private bool _bSuccess = false;

			internal RedundancyServiceAsyncHandler(AsyncCallback callback, Object state)
				: base(callback, state)
			{
			}

			internal bool Success
			{
				get { return _bSuccess; }
				set { _bSuccess = value; }
			}
		}


		/// <summary>
		/// Result holder and public result for the seamless download steps. The End methods return
		/// the handler itself as IRedundancySeamlessEventsResult.
		/// </summary>
		class SeamlessDownloadAsyncHandler : AbstractRedundancyServiceAsyncHandler, IRedundancySeamlessEventsResult
		{
			bool _callAgain = false;
			byte _progress = 0x0;
			UInt16 _error = 0x0;

			internal SeamlessDownloadAsyncHandler(AsyncCallback callback, Object state) : base(callback, state) { }

			internal void AssignProgess(byte bt)
			{
				this._progress = bt;
			}

			public bool CallAgain
			{
				get { return this._callAgain; }
				set { this._callAgain = value; }
			}

			public UInt16 Error
			{
				get { return _error; }
				set { _error = value; }
			}

			/// <summary>
			/// Maps the raw progress byte to the range 0.0 to 1.0 by dividing by 255: 0 gives 0.0,
			/// 128 gives about 0.502, and 255 gives 1.0.
			/// </summary>
			public float Progress
			{
				get { return this._progress / 255.0f; }
			}

		}

	}
}
