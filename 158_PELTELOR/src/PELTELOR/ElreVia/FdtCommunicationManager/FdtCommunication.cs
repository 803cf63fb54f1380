/*
 * Sends FDT service requests to an online device as tagged services and interprets the replies.
 * SendAsyncService makes sure there is a connection, trying a shared connect through
 * IOnlineDevice3 before falling back to a direct Connect. It then builds a service with group 16
 * and command 1, holding a send header (module ID, instance, reference GUID, service type) and an
 * optional send-data tag filled by the writer callback, and starts asynchronous execution.
 * fdtCallback ends the execution, maps exception codes to results, schedules a resend for busy
 * replies, and passes receive data to the reader callback when the reply's GUID matches the
 * request. The last device and the connection mode are kept in fields that CloseService uses to
 * disconnect.
 */
using System;
using System.Threading;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.FdtCommunicationManager
{
    public class FDTServiceConstants
    {
        /// <summary>
        /// Tags for FDTService command
        /// </summary>
        public const uint TAG_FDTSERVICE = 0x0081;	// top
        public const uint TAG_FDTSENDHEADER = 0x0001;	// send header
        public const uint TAG_FDTSENDDATA = 0x0002;	// send data
        public const uint TAG_FDTRECEIVEHEADER = 0x0003;	// receive header
        public const uint TAG_FDTRECEIVEDATA = 0x0004;	// receive data

        /// <summary>
        /// Def for Service functionality
        /// </summary>
        public enum CommandGroup : ushort
        {
            /// <summary>
            /// Matches the literal group 16 that SendAsyncService passes to CreateService.
            /// </summary>
            FDTService = 16,
        }

        /// <summary>
        /// Def for Service command functionality
        /// </summary>
        public enum FDTCommands : ushort
        {
            /// <summary>
            /// Matches the literal command 1 that SendAsyncService passes to CreateService.
            /// </summary>
            FDTCommand = 1,
        }

    }
	[TypeGuid("{3D8C8972-DE43-4457-9EBD-4BA59F2AC6B0}")]
	public class FdtCommunication : IFdtAsyncService
    {
        /// <summary>
        /// Overwritten by each SendAsyncService call; the resend timer and CloseService act on
        /// whichever device was used last.
        /// </summary>
        private IOnlineDevice _onlineDevice = null;
        /// <summary>
        /// Starts true and is assigned only after a direct Connect, where it becomes false. Nothing
        /// here sets it back, so from then on CloseService does a direct Disconnect for this
        /// instance.
        /// </summary>
        private bool _bSharedConnect = true;
        /// <summary>
        /// Set after a successful connect. If a later call finds the device disconnected, the
        /// service is ended with a null result and false is returned instead of reconnecting, and
        /// the flag is cleared so the call after that will try to connect again.
        /// </summary>
        private bool _bConnectionEstablished = false;
        /// <summary>
        /// The token handed to SharedConnect; CloseService passes the same object to
        /// SharedDisconnect.
        /// </summary>
        private object _ConnectObject = null;

        public bool SendAsyncService(IOnlineDevice onlineDevice, IFdtService fdtservice)
        {
            if (onlineDevice != null)
            {
                try
                {
                    _onlineDevice = onlineDevice;
                    try
                    {
                        if (!_onlineDevice.IsConnected)
                        {
                            if (_bConnectionEstablished)
                            {
                                fdtservice.ServiceEndCallback(null);
                                _bConnectionEstablished = false;
                                return false;
                            }
                            IOnlineDevice3 onlineDevice3 = (_onlineDevice as IOnlineDevice3);
                            if (onlineDevice3 != null)
                            {
                                _ConnectObject = new object();
                                onlineDevice3.SharedConnect(_ConnectObject); //Do a managed connect (share connection)
                            }
                        }
                        // Reached when the shared connect did not connect or the device is not an
                        // IOnlineDevice3; a direct connection is then opened.
                        if (_onlineDevice.IsConnected == false)
                        {
                            _onlineDevice.Connect();
                            _bSharedConnect = false; //Do a direct connect (NOT share connection)
                        }
                    }
                    catch
                    {
                        // The service is ended with a null result, but execution continues to the
                        // IsConnected check below.
                        fdtservice.ServiceEndCallback(null);
                        _bConnectionEstablished = false;
                    }
                    if (_onlineDevice.IsConnected == true)
                    {
                        _bConnectionEstablished = true;

                        // Group 16 and command 1 correspond to CommandGroup.FDTService and
                        // FDTCommands.FDTCommand.
                        ITaggedServiceWriter fdtService = _onlineDevice.CreateService(16, 1);	// create FDTService=16, 1
                        IComplexNodeWriter top = ((IComplexNodeWriter)fdtService).AddComplexTag(FDTServiceConstants.TAG_FDTSERVICE);

                        // write module ID, module instance, reference number to header
                        IDataNodeWriter header = top.AddDataTag(FDTServiceConstants.TAG_FDTSENDHEADER, PELTELOR.ElreVia.Core.Online.ContentAlignment.Align40);
                        header.Write(fdtservice.ModuleID);
                        header.Write(fdtservice.ModuleInstance);
                        // Guid.ToByteArray gives 16 bytes. fdtCallback rebuilds a Guid from the
                        // receive header and compares it with ReferenceNumber to match the reply
                        // to this request.
                        header.Write(fdtservice.ReferenceNumber.ToByteArray());
                        header.Write((byte)fdtservice.ServiceType);
                        // The header is padded with zero bytes to the tag's alignment.
                        header.AlignWithFillByte(0);

                        // do optional user write
                        if (fdtservice.WriterCallback != null)
                        {
                            header = top.AddDataTag(FDTServiceConstants.TAG_FDTSENDDATA, PELTELOR.ElreVia.Core.Online.ContentAlignment.Align40);
                            fdtservice.WriterCallback(header, fdtservice);
                            header.AlignWithFillByte(0);
                        }

                        IAsyncResult cookie = null;

                        IOnlineDevice12 onlineDevice12 = onlineDevice as IOnlineDevice12;

                        System.Windows.Forms.Application.DoEvents();
                        // The threaded variant is used only when the device supports
                        // IOnlineDevice12 and the frame form reports InvokeRequired; it also
                        // passes the caller's managed thread ID.
                        if (onlineDevice12 != null && APEnvironment.FrameForm != null && APEnvironment.FrameForm.InvokeRequired)
						{
							cookie = ((IOnlineDevice12)_onlineDevice).BeginExecuteThreadedService(fdtService, new AsyncCallback(fdtCallback), (object)fdtservice, Thread.CurrentThread.ManagedThreadId);
						}
						else
						{
							cookie = _onlineDevice.BeginExecuteService(fdtService, new AsyncCallback(fdtCallback), (object)fdtservice);
						}
						if (cookie.CompletedSynchronously)	// handle mixed cases
						{
							fdtCallback(cookie);
						}
						// True means execution was started, not that the service finished; the
						// outcome is reported later through ServiceResult and ServiceEndCallback.
						return true;
					}
				}
				catch
				{
				}
			}
			// Reached when the device is null, when it is still not connected, or when an
			// exception was swallowed above.
			return false;
		}

		/// <summary>
		/// Runs once per busy reply. It disposes the one-shot timer and then resends the same
		/// FdtService, with the same reference GUID so reply matching still works, over the last
		/// device. If that device is no longer connected, it ends the service with a null result
		/// instead.
		/// </summary>
		private void OnResentTimer(object sender)
        {
			ResentTimerState state = sender as ResentTimerState;
			if (state != null)
			{
				FdtService fdtservice = state.ExecutingFdtService;
				if (fdtservice != null)
				{
					state.CleanUp();
					if (_onlineDevice.IsConnected == true)
						SendAsyncService(_onlineDevice, fdtservice);
					else
						fdtservice.ServiceEndCallback(null);
				}
			}
		}

        /// <summary>
        /// Completes one execution started by SendAsyncService. bKillService records whether the
        /// caller's ServiceEndCallback should fire; it is set by errors and by the reader
        /// callback's return value.
        /// </summary>
        private void fdtCallback(IAsyncResult result)
        {
            IServiceReader fdtService = null;
            // AsyncState is the FdtService that was passed to BeginExecuteService or
            // BeginExecuteThreadedService.
            FdtService fdtservice = result.AsyncState as FdtService;
			bool bKillService = false;
            try
            {
                fdtService = _onlineDevice.EndExecuteService(result);               // Catch ElreVia Exceptions that are thrown from EndExecuteService() 
            }
            catch
            {
                fdtservice.ServiceResult = FdtServiceResults.ConnectionFailed;
                bKillService = true;
            }

            if (fdtService != null)
            {
                Guid refnumber = Guid.Empty;
				
				// Tag 0xff7f is a data tag that carries a ushort exception code; each code it
				// knows sets a result and ends the service.
				foreach (IServiceTagReader tag in fdtService)
				{
					if (tag.IsDataTag && tag.TagId == 0xff7f) // test for exceptions
					{
						ushort ich = tag.ReadUShort();
						if (ich == 0x0302 || ich == 0x0301) // Feldbus Error / No end device
						{
							fdtservice.ServiceResult = FdtServiceResults.FieldbusError;
							bKillService = true;
						}
						if (ich == 0xb) // TooManyPendingRequests
						{
							fdtservice.ServiceResult = FdtServiceResults.Resource;
							bKillService = true;
						}
						if (ich == 0xc) // MIM not connected
						{
							fdtservice.ServiceResult = FdtServiceResults.NoData;
							bKillService = true;
						}
						if (ich == 0xd) // Service Not Found
						{
							fdtservice.ServiceResult = FdtServiceResults.UserAbort;
							bKillService = true;
						}
                        if (ich == 0xa) // Service Busy: Cannot Process Request
                        {
							// resend service
                            ResentTimerState timerstate=new ResentTimerState(fdtservice);
							// The timer is created disabled and is started by SetAndStartTimer.
							// The return skips ServiceEndCallback, so the service stays open until
							// the resend.
							Timer timer=new Timer(new TimerCallback(OnResentTimer), timerstate, Timeout.Infinite, Timeout.Infinite);
							timerstate.SetAndStartTimer(timer);
							return;
                        }
                    }
                    if (!tag.IsDataTag)
                    {
                        // Set once a receive-data tag is handled, stopping the scan of the
                        // remaining nested tags.
                        bool serviceTag2 = false;
						if (tag.TagId == FDTServiceConstants.TAG_FDTSERVICE)
                        {
                            foreach (IServiceTagReader receivetag in tag)
                            {
                                if (receivetag.IsDataTag)
                                {
									uint uiTag = (uint)receivetag.TagId;
									switch (uiTag)
									{
                                        case FDTServiceConstants.TAG_FDTRECEIVEHEADER:
                                            byte[] guidbytes = receivetag.ReadBytes();
                                            try
                                            {
                                                // Guid(byte[]) throws unless given exactly 16 bytes.
                                                // On failure refnumber keeps its earlier value,
                                                // Guid.Empty at first, so the data that follows is
                                                // not passed to the reader.
                                                refnumber = new Guid(guidbytes);
                                            }
                                            catch
                                            {
                                            }
                                            break;
                                        case FDTServiceConstants.TAG_FDTRECEIVEDATA:
                                            if (fdtservice.ReaderCallback != null)
                                            {
                                                if (fdtservice.ReferenceNumber == refnumber)
                                                {
                                                    // The reader's return value decides whether the
                                                    // service ends.
                                                    bKillService = fdtservice.ReaderCallback(receivetag, fdtservice);
                                                }
                                            }
                                            // Set to OK whether or not the reference matched or a
                                            // reader exists. In those cases bKillService keeps its
                                            // earlier value, so the end callback fires only if an
                                            // exception tag set it.
                                            fdtservice.ServiceResult = FdtServiceResults.OK;
                                            serviceTag2 = true;
                                            break;
                                    }
                                }
                                if (serviceTag2) break;
                            }
                        }
                    }
                }
            }
			// When neither an error nor the reader ended the service, no end callback is raised
			// for this reply.
			if (bKillService && fdtservice.ServiceEndCallback != null)
			{
				fdtservice.ServiceEndCallback(result);
			}
		}


        /// <summary>
        /// Uses the caller's GUID, so replies are matched against a reference the caller chooses.
        /// </summary>
        public IFdtService CreateService(uint uiModuleID, uint uiModuleInstance, Guid guidReferenceNumber, FdtServiceTypes ServiceType, FdtWriterCallback WriterCallback, FdtReaderCallback ReaderCallback, AsyncCallback ServiceEndCallback)
        {
            FdtService service = new FdtService(uiModuleID, uiModuleInstance, guidReferenceNumber, ServiceType, WriterCallback, ReaderCallback, ServiceEndCallback);
            return service;
        }

        public IFdtService CreateService(uint uiModuleID, uint uiModuleInstance, FdtServiceTypes ServiceType, FdtWriterCallback WriterCallback, FdtReaderCallback ReaderCallback, AsyncCallback ServiceEndCallback)
		{
			// A fresh GUID gives each service its own reference for matching replies.
			Guid guid = Guid.NewGuid();
			FdtService service = new FdtService(uiModuleID, uiModuleInstance, guid, ServiceType, WriterCallback, ReaderCallback, ServiceEndCallback);
			return service;
		}

		/// <summary>
		/// Shared mode releases only this instance's token through SharedDisconnect; direct mode
		/// disconnects the device at once. Any exception is swallowed.
		/// </summary>
		public void CloseService()
		{
			try
			{
                if (_bSharedConnect)
                {
                    IOnlineDevice3 onlineDevice3 = (_onlineDevice as IOnlineDevice3);
                    if (onlineDevice3 != null && _ConnectObject != null)
                    {
                        onlineDevice3.SharedDisconnect(_ConnectObject); //Do a managed disconnect (keep connection alive)
                    }
                }
                else
                {
                    _onlineDevice.Disconnect();     //Do a direct disconnect (do disconnect NOW!)
                }
            }
			catch
			{
			}
		}
    }

	/// <summary>
	/// Links a one-shot resend timer to the service being retried, so that OnResentTimer can reach
	/// the service and dispose the timer.
	/// </summary>
	internal class ResentTimerState
	{
		private Timer _timer;
		private FdtService _fdtService;

		internal ResentTimerState(FdtService fdtService)
		{
			_fdtService = fdtService;
		}

		internal void SetAndStartTimer(Timer timer)
		{
			_timer = timer;
			if (_timer != null)
			{
				// A due time of 5 ms with an infinite period makes the timer fire exactly once.
				_timer.Change(5, Timeout.Infinite);
			}
		}

		internal FdtService ExecutingFdtService
		{
			get{return _fdtService;}
		}
		internal Timer Timer
		{
			get{return _timer;}
		}

		internal void CleanUp()
		{
			// Called by OnResentTimer before the resend.
			if (_timer != null) _timer.Dispose();
		}
	}
}
