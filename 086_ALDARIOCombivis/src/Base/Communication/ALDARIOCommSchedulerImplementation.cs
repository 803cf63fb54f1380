using Aldario.Com;
using Aldario.Com.DIN66019II;
using Aldario.Common.Collections;
using Aldario.Common.SerialPorts;
using static ALDARIO.Combivis.Options.OptionAccess;
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using System.Timers;
using System.Threading;

namespace ALDARIO.Combivis.Base.Communication
{
    /// <summary>
    /// Passes itself to the driver's OpenChannel, so the driver reports every result for its
    /// channels back through ServiceResponse.
    /// </summary>
    [TypeGuid("{F75C3CA8-38EE-4333-B11A-A5EBC622B87A}")]
    [SystemInterface("ALDARIO.Combivis.Base.Communication.IKEBCommScheduler")]
    public class ALDARIOCommSchedulerImplementation : IKEBCommScheduler3, IKEBCommScheduler2, IKEBCommScheduler, IServicesCallback
    {

        /// <summary>
        /// Short pause used when no request is waiting, after a failed request and before waking
        /// the waiting thread, so the scheduler loop does not spin.
        /// </summary>
        private const int SCHEDULER_TIMER_PERIOD = 1; //[ms] 

        /// <summary>
        /// Static, so it is shared by every instance, as is the driver below; it guards the channel
        /// list, the close queue, the pending transactions and the reopen lists.
        /// </summary>
        private static readonly object COMM_THREAD_LOCK = new Object();
        /// <summary>
        /// One driver instance obtained from a singleton and shared by all schedulers.
        /// </summary>
        private static readonly Services _aldarioComDriver = ALDARIOComDriverSingleton.ALDARIOComDriver;
        /// <summary>
        /// Null whenever no scheduler thread is running; runScheduler clears it on exit, and
        /// tryStartScheduler uses that to decide whether to start a new thread.
        /// </summary>
        private Thread _commSchedulerThread;
        /// <summary>
        /// One-shot timer that calls reOpenSerialChannels 750 ms after a baud-rate change; each new
        /// change disposes it and creates a fresh one.
        /// </summary>
        private System.Threading.Timer _reOpenTimer;
        /// <summary>
        /// Set only by the finalizer; checkReOpenChannel disposes its polling timer once it sees
        /// this set.
        /// </summary>
        private bool _destroyed;

        /// <summary>
        /// Registered clients keyed by the ID that AddItem returns; GetNextItem supplies the
        /// round-robin order used in getNextRequest.
        /// </summary>
        private ThreadSafeIDCollection<ScheduledClient> _clients = new ThreadSafeIDCollection<ScheduledClient>();
        /// <summary>
        /// ID of the client whose request is being processed, or -1 while none is; both
        /// processRequest and ServiceResponse use it to choose which client gets the response.
        /// </summary>
        private int _currentClientId = -1;
        /// <summary>
        /// Transaction ID returned by the driver mapped to its request. An entry lives from the
        /// start of a request until either ServiceResponse or the timeout path in processRequest
        /// removes it, and whichever removes it sends the response.
        /// </summary>
        private Dictionary<int, IKEBCommRequest> _pendingTransactions = new Dictionary<int, IKEBCommRequest>();
        /// <summary>
        /// Set by ServiceResponse once a pending transaction has been answered; processRequest
        /// waits on it. Auto-reset, so each Set releases at most one wait.
        /// </summary>
        private System.Threading.AutoResetEvent _driverResponseWaitHandle = new System.Threading.AutoResetEvent(false);
        /// <summary>
        /// Open channels. OpenNewChannel closes and removes an existing entry for a device
        /// reference before adding a new one, and getChannel returns the first match.
        /// </summary>
        private List<DeviceChannel> _commChannels = new List<DeviceChannel>();
        /// <summary>
        /// Device references waiting to be closed. The scheduler thread does the actual driver
        /// close at the top of its next loop pass, between requests.
        /// </summary>
        private List<ushort> _channelsToClose = new List<ushort>();
        /// <summary>
        /// Client given first choice in getNextRequest, or -1 when no exclusive session is active.
        /// </summary>
        private int _exclusiveCommunicationClientId = -1;
        /// <summary>
        /// Channels whose serial port was lost and are being polled for reopening. Removing an
        /// entry makes its polling timer stop at its next tick.
        /// </summary>
        private List<DeviceChannel> _usbHotPlugCheckReOpenChannels = new List<DeviceChannel>();
        /// <summary>
        /// New serial settings, keyed by device reference, for channels closed because their port
        /// changed baud rate; reOpenSerialChannels consumes them.
        /// </summary>
        private Dictionary<ushort, IKEBChannelSettingsSERIAL> _serialBaudrateChangedReOpenInfo = new Dictionary<ushort, IKEBChannelSettingsSERIAL>();
        /// <summary>
        /// Channels closed by ReleaseSerialPort, keyed by COM port number; ReOpenSerialPort reopens
        /// them and removes the key.
        /// </summary>
        private Dictionary<int, List<DeviceChannel>> _suspendedSerialChannels = new Dictionary<int, List<DeviceChannel>>();
        /// <summary>
        /// Number of running scope or up/download processes; suspension while minimized waits until
        /// it returns to zero.
        /// </summary>
        private volatile int _scopeOrUpDownloadCount;
        /// <summary>
        /// Set by InformMinimized and cleared by InformMaximized; one of the three conditions
        /// checked in checkSuspendCommunication.
        /// </summary>
        private bool _minimized;
        /// <summary>
        /// Channels closed by suspendCommunication and reopened by resumeCommunication; a non-empty
        /// list is what IsCommunicationSuspended reports as suspended.
        /// </summary>
        private List<DeviceChannel> _channelsToResume = new List<DeviceChannel>();
        /// <summary>
        /// Raised when StartExclusiveCommunicationSession succeeds, and when the exclusive session
        /// ends through FinishExclusiveCommunicationSession or UnRegisterClient.
        /// </summary>
        public event EventHandler ExclusiveCommunicationSessionStarted;
        public event EventHandler ExclusiveCommunicationSessionFinished;

        #region Constructor / Finalize

        /// <summary>
        /// Does no work; the scheduler thread is started lazily by registering a client, opening a
        /// channel or queuing a close.
        /// </summary>
        public ALDARIOCommSchedulerImplementation()
        {
            
        }

        ~ALDARIOCommSchedulerImplementation()
        {
            // Only marks the object; running reopen timers notice the flag at their next tick and
            // dispose themselves.
            _destroyed = true;
        }

        #endregion
        
        /// <summary>
        /// Scheduler thread body. Each pass flushes the close queue, then either processes one
        /// request, blocking until it is answered or times out, or sleeps 1 ms. Every exception
        /// inside a pass is swallowed so that one bad request or channel does not end the thread.
        /// </summary>
        private void runScheduler()
        {
            try
            {
                // Checked before each pass. The thread ends once no client is registered and no
                // close is queued, even if channels remain open, and the methods that change
                // either condition restart it.
                while (_clients.HasItems() || _channelsToClose.Count > 0)
                {
                    try
                    {
                        //------------------------
                        // close device channels
                        //------------------------
                        try
                        {
                            // Holds the lock so OpenNewChannel and the callback cannot change the
                            // channel list while it is being edited.
                            lock (COMM_THREAD_LOCK)
                            {
                                foreach (ushort closeDeviceRef in _channelsToClose)
                                {
                                    DeviceChannel deviceChannel = getChannel(closeDeviceRef);
                                    if (deviceChannel != null)
                                    {
                                        try
                                        {
                                            // Driver errors on close are ignored, and the channel
                                            // is still removed from the list, so the reference
                                            // counts as closed either way.
                                            _aldarioComDriver.CloseChannel(deviceChannel.ChannelID);
                                        }
                                        catch (Exception) { }

                                        _commChannels.Remove(deviceChannel);
                                    }
                                }
                                // The queue is emptied even for references that had no channel, so
                                // stale entries do not linger.
                                _channelsToClose.Clear();
                            }
                        }
                        catch (Exception) { }

                        IKEBCommRequest nextRequest = null;
                        try
                        {
                            nextRequest = getNextRequest();
                        }
                        catch (Exception)
                        {
                        }

                        if (nextRequest != null)
                        {
                            // Blocks for the full round trip, so at most one request is in flight
                            // on the driver at a time.
                            processRequest(nextRequest);
                        }
                        else
                        {
                            // No client had a request; pause briefly before polling again.
                            Thread.Sleep(SCHEDULER_TIMER_PERIOD);
                        }
                    }
                    catch (Exception)
                    {
                        // Any failure in the pass is absorbed here, and the loop simply tries
                        // again after the pause.
                        Thread.Sleep(SCHEDULER_TIMER_PERIOD);
                    }
                }
         
            }
            catch (Exception e)
            {
                return;
            }
            finally
            {
                // Runs however the loop ends, so tryStartScheduler can start a fresh thread later.
                _commSchedulerThread = null;
            }
        }

        /// <summary>
        /// Callers hold COM_THREAD_LOCK, so two callers cannot both see null and start two threads.
        /// </summary>
        private void tryStartScheduler()
        {
            if (_commSchedulerThread == null)
            {
                startScheduler();
            }
        }

        /// <summary>
        /// Creates a background thread, so it does not keep the process alive on exit.
        /// </summary>
        private void startScheduler()
        {
            if (_commSchedulerThread != null)
            {
                _commSchedulerThread.Abort();
            }
            _commSchedulerThread = new Thread(new ThreadStart(runScheduler));
            _commSchedulerThread.IsBackground = true;
            _commSchedulerThread.Priority = ThreadPriority.Normal;
            _commSchedulerThread.Name = "ALDARIOCommScheduler_Thread";
            _commSchedulerThread.Start();
        }

        /// <summary>
        /// Linear search of the open channels; returns the first channel with this device
        /// reference, or null if there is none.
        /// </summary>
        private DeviceChannel getChannel(ushort deviceReference)
        {
            foreach (DeviceChannel channel in _commChannels)
            {
                if (channel.DeviceReference == deviceReference)
                {
                    return channel;
                }
            }
            return null;
        }

        /// <summary>
        /// Chooses the next request and records its owner in _currentClientId, which is reset to -1
        /// first so a null result leaves no owner set.
        /// </summary>
        private IKEBCommRequest getNextRequest()
        {
            _currentClientId = -1;
            if (!_clients.HasItems())
                return null;

            IKEBCommRequest nextRequest = null;

            //---------------------------------------------
            // if there is a (thread-)exclusive client try
            // to get the next request only from this client
            //---------------------------------------------
            if (_exclusiveCommunicationClientId >= 0)
            {
                // The exclusive client only gets priority. If it has nothing to send, control
                // falls through to the round-robin below, where other clients can still be served.
                ScheduledClient client = _clients.GetItem(_exclusiveCommunicationClientId);
                if (client != null)
                {
                    try
                    {
                        nextRequest = client.CommClient.GetNextRequest();
                    }
                    catch (Exception e)
                    {
                    }
                    if (nextRequest != null)
                    {
                        _currentClientId = _exclusiveCommunicationClientId;
                        return nextRequest;
                    }
                }
            }

            //-------------------------------
            // take requests from all clients
            //-------------------------------
            ScheduledClient firstClient = _clients.GetNextItem();
            // Walks the clients with GetNextItem starting from the first one it returns, and stops
            // once that same client comes round again, so each client is asked at most once per
            // call.
            ScheduledClient curClient = firstClient;
            do
            {
                try
                {
                    // A null first item means the collection has no clients.
                    if (curClient == null)
                        return null;
                    // An exception from a client is ignored and the walk moves on to the next
                    // client.
                    nextRequest = curClient.CommClient.GetNextRequest();
                }
                catch (Exception e)
                {
                }
                if (nextRequest != null)
                {
                    // Stored so the response, whether built here or in ServiceResponse, reaches
                    // the client that issued the request.
                    _currentClientId = curClient.ID;
                    return nextRequest;
                }
                curClient = _clients.GetNextItem();
            } while (curClient != firstClient);
            
            return null;
        }
        


        /// <summary>
        /// Starts a request and sees it through to a response. A thrown DIN66019IIException or a
        /// non-zero errorCode yields an immediate error response. A non-negative transaction ID
        /// waits for the driver callback or a timeout. Any other negative transaction ID is
        /// returned to the client as the result code. Each response is delivered through
        /// BeginInvoke so the client's handler runs off the scheduler thread.
        /// </summary>
        private void processRequest(IKEBCommRequest request)
        {
            int transactionId = -1;
            int errorCode = 0;

            try
            {
                // Starting the request and registering it share one lock hold. ServiceResponse
                // takes the same lock, so a fast driver callback cannot look up the transaction
                // before it is in the dictionary.
                lock (COMM_THREAD_LOCK)
                {
                    startRequest(request, out transactionId, out errorCode);

                    if (transactionId >= 0)
                    {
                        _pendingTransactions.Add(transactionId, request);
                    }
                }
            }
            catch (DIN66019IIException e)
            {
                // The result code comes from the exception; startRequest wraps every failure as
                // -200.
                ALDARIOCommResponse response = new ALDARIOCommResponse(request, e.ErrorCode, string.Empty);
                ScheduledClient currentClient = _clients.GetItem(_currentClientId);
                if (currentClient != null)
                {
                    try
                    {
                        // Asynchronous delegate invocation; exceptions raised while queuing it are
                        // ignored.
                        new Action<IKEBCommResponse>(currentClient.CommClient.HandleResponse).BeginInvoke(response, null, null);
                    }
                    catch (Exception ee)
                    {
                    }
                }
                Thread.Sleep(SCHEDULER_TIMER_PERIOD);
                return;
            }
            // startRequest reported a validation or driver error, for example -100 (no channel),
            // -108 (locked by another client), 3, 7 or -104.
            if (errorCode != 0)
            {
                //------------------------------------
                // error occurred while starting the request
                //------------------------------------
                ALDARIOCommResponse response = new ALDARIOCommResponse(request, errorCode, string.Empty);
                ScheduledClient currentClient = _clients.GetItem(_currentClientId);
                if (currentClient != null)
                {
                    try
                    {
                        new Action<IKEBCommResponse>(currentClient.CommClient.HandleResponse).BeginInvoke(response, null, null);
                    }
                    catch (Exception e)
                    {
                    }
                }
                Thread.Sleep(SCHEDULER_TIMER_PERIOD);
                return;
            }
            else if (transactionId >= 0)
            {
                //------------------------------------
                // wait for response
                // (wait a little longer than the communication timeout
                //  to get response errors in other cases, e.g. response buffer full)
                //------------------------------------
                _driverResponseWaitHandle.WaitOne(BaseOptions.CommunicationTimeout * 3);

                //------------------------------------
                // check that response was processed
                // if not simulate a response
                //------------------------------------
                if (_pendingTransactions.ContainsKey(transactionId))
                {
                    // The transaction is still pending, so no callback came within three times the
                    // communication timeout; with a 500 ms timeout, for example, the wait lasts up
                    // to 1500 ms.
                    bool channelLost = false;
                    lock (COMM_THREAD_LOCK)
                    {
                        // Checks whether the device's channel still exists, for example after a
                        // -109 response or a CloseChannel removed it, to choose between the two
                        // synthetic codes below.
                        channelLost = !_commChannels.Exists(c => c.DeviceReference == _pendingTransactions[transactionId].DeviceReference);
                    }

                    // Once removed, a late callback for this ID finds no entry in ServiceResponse
                    // and is ignored without setting the wait handle.
                    _pendingTransactions.Remove(transactionId);

                    ScheduledClient currentClient = _clients.GetItem(_currentClientId);
                    if (currentClient != null)
                    {
                        // -100: no channel for the device reference, -200: unspecified error
                        IKEBCommResponse response = new ALDARIOCommResponse(request, channelLost ? -100 : -200, string.Empty);
                        // Synthetic response with -100 if the channel disappeared, otherwise -200.
                        new Action<IKEBCommResponse>(currentClient.CommClient.HandleResponse).BeginInvoke(response, null, null);
                    }
                }
            }

            else
            {
                //------------------------------------
                // a request which itself has no response
                // is started with a negative transaction id
                //------------------------------------
                ScheduledClient currentClient = _clients.GetItem(_currentClientId);
                // The negative ID itself becomes the result code. A service-23 write whose driver
                // call returns 0 leaves transactionId at its initial -200, so the client receives
                // -200 here.
                if (currentClient != null)
                {
                    IKEBCommResponse response = new ALDARIOCommResponse(request, transactionId, string.Empty);
                    new Action<IKEBCommResponse>(currentClient.CommClient.HandleResponse).BeginInvoke(response, null, null);
                }

                Thread.Sleep(SCHEDULER_TIMER_PERIOD);
            }
        }

        /// <summary>
        /// Validates the channel and lock, then maps request.Service and request.Type to one driver
        /// call. Either transactionId is set from the driver or errorCode is set to a non-zero
        /// code. transactionId starts at -200, so any path that sets neither reports -200. Every
        /// exception is rethrown as DIN66019IIException with code -200.
        /// </summary>
        private void startRequest(IKEBCommRequest request, out int transactionId, out int errorCode)
        {
            try
            {
                transactionId = -200; // unspecified error
                errorCode = 0;

                DeviceChannel channel = getChannel(request.DeviceReference);
                if (channel == null)
                {
                    // Pauses briefly before reporting that no channel exists for the request's
                    // device reference.
                    Thread.Sleep(SCHEDULER_TIMER_PERIOD);
                    errorCode = -100; // no channel exist for the request.DeviceReference
                    return;
                }
                // A channel passes if it is unlocked (-1) or locked by the client currently being
                // served.
                if (channel.LockedFromClient >= 0 && channel.LockedFromClient != _currentClientId)
                {
                    errorCode = -108; // channel is locked from another client
                    return;
                }

                // Service numbers select the driver call. Each case passes the channel's driver ID
                // and the node address from its settings.
                switch (request.Service)
                {
                    case -1: // parameter object
                        {
                            switch (request.Type)
                            {
                                case TransactionType.ReadRequest:
                                    // The parameter address is narrowed to short in every case
                                    // below.
                                    transactionId = _aldarioComDriver.ValueReadRequest(channel.ChannelID, channel.ChannelSettings.NodeAddress, (short)request.ParameterAddress);
                                    break;
                                case TransactionType.WriteRequest:
                                    {
                                        // Plain writes take a 16-bit value. Round-tripping through
                                        // the string form passes only values from -32768 to 32767:
                                        // for example 1200 becomes 1200 and is written, while
                                        // 40000 fails and yields error code 3.
                                        int tmpVal = request.ParameterValue;
                                        short shortPVal = 0;
                                        if (!(Int16.TryParse(tmpVal.ToString(), out shortPVal)))
                                        {
                                            errorCode = 3; // value conversion failed for request.ParameterValue
                                            return;
                                        }
                                        transactionId = _aldarioComDriver.ValueWriteRequest(channel.ChannelID, channel.ChannelSettings.NodeAddress, (short)request.ParameterAddress, shortPVal);
                                    }
                                    break;
                            }
                        } 
                        break;

                    case 0: // parameter object with set code
                        {
                            switch (request.Type)
                            {
                                case TransactionType.ReadRequest:
                                    // Same as the plain read, with the set code or sub-index
                                    // added.
                                    transactionId = _aldarioComDriver.ValueReadRequest(channel.ChannelID, channel.ChannelSettings.NodeAddress, (short)request.ParameterAddress, request.SetCodeOrSubIndex);
                                    break;
                                case TransactionType.WriteRequest:
                                    transactionId = _aldarioComDriver.ValueWriteRequest(channel.ChannelID, channel.ChannelSettings.NodeAddress, (short)request.ParameterAddress, request.ParameterValue, request.SetCodeOrSubIndex);
                                    break;
                            }
                        } 
                        break;

                    case 1: // parameter object with individually selectable set
                        {
                            switch (request.Type)
                            {
                                case TransactionType.ReadRequest:
                                    // Uses IndirectSet instead of SetCodeOrSubIndex to choose the
                                    // set.
                                    transactionId = _aldarioComDriver.ValueReadRequest(channel.ChannelID, channel.ChannelSettings.NodeAddress, (short)request.ParameterAddress, request.IndirectSet);
                                    break;
                                case TransactionType.WriteRequest:
                                    transactionId = _aldarioComDriver.ValueWriteRequest(channel.ChannelID, channel.ChannelSettings.NodeAddress,(short) request.ParameterAddress, request.ParameterValue, request.IndirectSet);
                                    break;
                            }
                        }
                        break;

                    case 14: // CANopen parameter object
                        {
                            switch (request.Type)
                            {
                                case TransactionType.ReadRequest:
                                    // CANopen variants take SetCodeOrSubIndex as the sub-index.
                                    transactionId = _aldarioComDriver.CANopenValueReadRequest(channel.ChannelID, channel.ChannelSettings.NodeAddress, (short)request.ParameterAddress, request.SetCodeOrSubIndex);
                                    break;
                                case TransactionType.WriteRequest:
                                    transactionId = _aldarioComDriver.CANopenValueWriteRequest(channel.ChannelID, channel.ChannelSettings.NodeAddress, (short)request.ParameterAddress, request.ParameterValue , request.SetCodeOrSubIndex);
                                    break;
                            }
                        }
                        break;

                    case 18: // text value object
                        {
                            switch (request.Type)
                            {
                                case TransactionType.ReadRequest:
                                    // Passes the service number 18 to ProcessDataReadRequest; the
                                    // parameter address is not used for this service.
                                    transactionId = _aldarioComDriver.ProcessDataReadRequest(channel.ChannelID, channel.ChannelSettings.NodeAddress, 18);
                                    break;
                                case TransactionType.WriteRequest:
                                    errorCode = 7; // this service can only be used to READ
                                    return;
                            }
                        }
                        break;

                    case 21: // configurable parameter object
                        // Mode and Index exist only on the extended request interface; a request
                        // without it is rejected with -104.
                        IKEBCommRequest_Service21 service21 = request as IKEBCommRequest_Service21;
                        if (service21 == null)
                        {
                            errorCode = -104; // invalid data in request object
                            return;
                        }
                        switch (request.Type)
                        {
                            case TransactionType.ReadRequest:
                                transactionId = _aldarioComDriver.ProcessData21ReadRequest(channel.ChannelID, channel.ChannelSettings.NodeAddress, service21.Mode, service21.Index);
                                break;
                            case TransactionType.WriteRequest:
                                errorCode = 7; // this service can only be used to READ
                                return;
                        }
                        break;

                    case 23: // text value with display format object
                        // Service 23 needs the extended interface for TextValue; without it the
                        // request is rejected with -104.
                        IKEBCommRequest_Service23 service23 = request as IKEBCommRequest_Service23;
                        if(service23 == null)
                        {
                            errorCode = -104; // invalid data in request object
                            return;
                        }
                        switch ((request as IKEBCommRequest_Service23).Type)
                        {
                            case TransactionType.ReadRequest:
                                transactionId = _aldarioComDriver.TextValueReadRequest(channel.ChannelID, channel.ChannelSettings.NodeAddress, (short)service23.ParameterAddress, service23.SetCodeOrSubIndex);
                                break;
                            case TransactionType.WriteRequest:
                                // The write's driver result goes into errorCode rather than
                                // transactionId: non-zero is sent as an error, and zero leaves
                                // transactionId at -200.
                                errorCode = _aldarioComDriver.TextValueWriteRequest(channel.ChannelID, channel.ChannelSettings.NodeAddress, (short)service23.ParameterAddress, service23.SetCodeOrSubIndex, service23.TextValue);
                                break ;
                        } 
                        break ;

                    default:
                        // Unknown service numbers get code 7 without calling the driver.
                        errorCode = 7; // service not supported
                        break;
                }
            }
            catch (Exception e)
            {
                // processRequest catches this type and turns it into an error response for the
                // current client.
                throw new DIN66019IIException(-200, e);
            }
        }

        /// <summary>
        /// Starts polling a lost channel for reopening. The one-shot timer fires after 2 s and
        /// queues checkReOpenChannel on the thread pool, which either disposes the timer or starts
        /// it again. The result is a check roughly every 2 s until the channel reopens, is closed,
        /// or the scheduler is finalized.
        /// </summary>
        private void startCheckReOpenChannelTimer(DeviceChannel channel)
        {
            lock (COMM_THREAD_LOCK) 
            {
                _usbHotPlugCheckReOpenChannels.Add(channel);
            }
            System.Timers.Timer t = new System.Timers.Timer();
            // Not auto-resetting, so the next tick comes only after checkReOpenChannel restarts
            // the timer, and checks for one channel never overlap.
            t.AutoReset = false;
            t.Interval = 2000d;
            t.Elapsed += delegate (object sender, ElapsedEventArgs ea) 
            {
                // Runs the check on the thread pool, since it may sleep and open a port.
                ThreadPool.QueueUserWorkItem((dummy) => 
                { 
                    checkReOpenChannel(channel, t); 
                }  );
            };
            t.Start();
        }

        /// <summary>
        /// One polling step. It stops if the scheduler was finalized or the channel was closed or
        /// dropped from the reopen list. It postpones while communication is suspended. Otherwise
        /// it reopens the channel once its COM port shows up among the available ports.
        /// </summary>
        private void checkReOpenChannel(DeviceChannel channel, System.Timers.Timer timer)
        {
            if (_destroyed)
            {
                timer.Dispose();
                return;
            }
            lock (COMM_THREAD_LOCK)
            {
                // A queued close or a missing list entry (CloseChannel or InformProjectClosed
                // removed it) both end the polling.
                if (_channelsToClose.Contains(channel.DeviceReference) || !_usbHotPlugCheckReOpenChannels.Contains(channel))
                {
                    //--------------------------------------------------
                    // it seems the channel was closed in the meantime --> stop the timer
                    //--------------------------------------------------
                    timer.Dispose();
                    return;
                }
            }
            // Keeps polling without opening anything while suspended; resumeCommunication reopens
            // channels itself.
            if (IsCommunicationSuspended)
            {
                //-----------------------------------
                // communication is suspended
                // don't reopen port now - return
                // reopening takes place when communication is resumed
                //-----------------------------------
                timer.Start();
                return;
            }
            bool reOpenSucceeded = false;
            try
            {
                // Only serial settings are tried; for other settings reOpenSucceeded stays false
                // and the timer restarts.
                if (channel.ChannelSettings is IKEBChannelSettingsSERIAL)
                {
                    // Builds the port name from the number, for example 3 becomes "COM3", and
                    // requires it to be listed as available.
                    if (new ComPortInfo().GetAvailableComPorts().Contains("COM" + ((IKEBChannelSettingsSERIAL)channel.ChannelSettings).ComPort))
                    {
                        // Waits 2 s after the port appears before opening it.
                        Thread.Sleep(2000);
                        //-----------------------------------
                        // check port can be opened
                        //-----------------------------------
                        reOpenSucceeded = OpenNewChannel(channel.DeviceReference, channel.ChannelSettings);
                    }
                }
            }
            catch (Exception e)
            {
            }

            // On success the channel leaves the reopen list and the timer is released; otherwise
            // the next tick is scheduled.
            if (reOpenSucceeded)
            {
                lock (COMM_THREAD_LOCK)
                {
                    _usbHotPlugCheckReOpenChannels.Remove(channel);
                }
                timer.Dispose();
            }
            else
            {
                timer.Start();
            }
        }
        /// <summary>
        /// removes the channel from the scheduler with respect to the lock
        /// </summary>
        /// <param name="deviceReference"></param>
        private void closeChannelInternal(ushort deviceReference)
        {
            // Only queues the close; the driver close happens on the scheduler thread. The thread
            // is started if needed, because a queued close alone keeps the loop running even with
            // no clients.
            lock (COMM_THREAD_LOCK)
            {
                if (!_channelsToClose.Contains(deviceReference))
                {
                    _channelsToClose.Add(deviceReference);
                }
                tryStartScheduler();
            }
        }

        /// <summary>
        /// Timer callback for baud-rate changes. It first disposes the timer that fired, then
        /// reopens each stored channel with its new settings. It iterates over a copy so entries
        /// can be removed as it goes; each entry is removed before its open, and a failed open is
        /// not retried here.
        /// </summary>
        private void reOpenSerialChannels(object nothing)
        {
            //-----------------
            // dispose old timer
            //-----------------
            try
            {
                _reOpenTimer.Dispose();
                _reOpenTimer = null;
            }
            catch
            {
            }
            if (_serialBaudrateChangedReOpenInfo == null || _serialBaudrateChangedReOpenInfo.Count == 0)
            {
                return;
            }

            foreach (KeyValuePair<ushort, IKEBChannelSettingsSERIAL> item in new Dictionary<ushort, IKEBChannelSettingsSERIAL>(_serialBaudrateChangedReOpenInfo))
            {
                lock (COMM_THREAD_LOCK)
                {
                    _serialBaudrateChangedReOpenInfo.Remove(item.Key);
                }
                // Called outside this lock hold; OpenNewChannel takes the lock itself.
                OpenNewChannel(item.Key, item.Value);
            }
        }

        /// <summary>
        /// Suspends only while minimized, with no scope or up/download running, and with the
        /// CloseChannelsWhenMinimized option enabled.
        /// </summary>
        private void checkSuspendCommunication()
        {
            if (_minimized && _scopeOrUpDownloadCount == 0 && BaseOptions.CloseChannelsWhenMinimized)
            {
                suspendCommunication();
            }
        }
        /// <summary>
        /// Queues a close for every open channel and remembers it for resumeCommunication. Iterates
        /// a copy of the list. With no open channels nothing is stored, so IsCommunicationSuspended
        /// stays false.
        /// </summary>
        private void suspendCommunication()
        {
            foreach (DeviceChannel channel in new List<DeviceChannel>(_commChannels))
            {
                closeChannelInternal(channel.DeviceReference);
                _channelsToResume.Add(channel);
            }
        }
        /// <summary>
        /// Reopens every channel closed by suspension. A channel that fails to open is handed to
        /// reopen polling. The list is cleared afterwards, which ends the suspended state.
        /// </summary>
        private void resumeCommunication()
        {
            foreach (DeviceChannel channel in _channelsToResume)
            {
                if (!OpenNewChannel(channel.DeviceReference, channel.ChannelSettings))
                {
                    startCheckReOpenChannelTimer(channel);
                }
            }
            _channelsToResume.Clear();
        }
        /// <summary>
        /// Raised synchronously on the caller's thread; UnRegisterClient raises it while holding
        /// the lock.
        /// </summary>
        private void OnExclusiveCommunicationSessionStarted()
        {            
            if(ExclusiveCommunicationSessionStarted != null)
            {
                ExclusiveCommunicationSessionStarted(this, EventArgs.Empty);
            }
        }
        private void OnExclusiveCommunicationSessionFinished()
        {
            if (ExclusiveCommunicationSessionFinished != null)
            {
                ExclusiveCommunicationSessionFinished(this, EventArgs.Empty);
            }
        }

        #region IKEBCommScheduler Members

        /// <summary>
        /// Returns true when an equivalent channel already exists or a new one was opened.
        /// Otherwise an existing channel for the reference is closed and replaced, unless it is
        /// locked, in which case false is returned. The whole method runs under the lock, so it is
        /// serialized with the scheduler's close step and the driver callback.
        /// </summary>
        public bool OpenNewChannel(ushort deviceReference, IKEBChannelSettingsBase channelSettings)
        {
            lock (COMM_THREAD_LOCK)
            {
                //--------------------------------------------------
                // it seems the channel was closed after it was open -> remove it from channelsToClose
                //--------------------------------------------------
                if(_channelsToClose.Contains(deviceReference) && getChannel(deviceReference).ChannelSettings.Equals(channelSettings))
                {
                    // Cancels a queued close when the same settings are requested again, so the
                    // still-open channel is kept and matched by the comparison below.
                    _channelsToClose.Remove(deviceReference);
                }
                //--------------------------------------------------
                // check if channel already exists with same settings
                // and don't open new channel if this is the case.
                // Otherwise open new channel.
                //--------------------------------------------------
                DeviceChannel channel = getChannel(deviceReference);
                // At most one of these is non-null, depending on the settings' runtime type.
                IKEBChannelSettingsUDP udpSettings = channelSettings as IKEBChannelSettingsUDP;
                IKEBChannelSettingsSERIAL serialSettings = channelSettings as IKEBChannelSettingsSERIAL;
                
                if (channel != null)
                { 
                    // Common fields first, then the type-specific ones. For example, the same COM
                    // port at a different baud rate does not match, and the channel is reopened.
                    if(channel.ChannelSettings.Type == channelSettings.Type &&
                       channel.ChannelSettings.NodeAddress == channelSettings.NodeAddress &&
                       channel.ChannelSettings.Timeout == channelSettings.Timeout)
                    {
                        switch (channel.ChannelSettings.Type)
                        {
                            case ProtocolType.UDP:
                        {
                                IKEBChannelSettingsUDP channel_udpSettings = channel.ChannelSettings as IKEBChannelSettingsUDP;
                            // Compares host and port against the requested UDP settings; a match
                            // returns true without reopening.
                            if (channel_udpSettings.Host.Equals(udpSettings.Host) &&
                                    channel_udpSettings.Port == udpSettings.Port)
                            {
                                return true;
                            }
                        }
                                break;
                            case ProtocolType.SERIAL:
                        {
                                // Compares baud rate and COM port against the requested serial
                                // settings.
                                IKEBChannelSettingsSERIAL channel_serialSettings = channel.ChannelSettings as IKEBChannelSettingsSERIAL;
                                if (channel_serialSettings.BaudRate == serialSettings.BaudRate &&
                                    channel_serialSettings.ComPort == serialSettings.ComPort)
                                {
                                    return true;
                        }
                    }
                                break;
                            default:
                                break;
                        }
                    }

                    
                    //--------------------------------------------------
                    // if channel exists it may not be locked with an other clientId, or in any other way
                    //--------------------------------------------------
                    if (channel.LockedFromClient >= 0)
                    {
                        // A locked channel is never replaced; the old channel stays open and the
                        // caller gets false.
                        return false;
                    }
                    
                    //--------------------------------------------------
                    // otherwise the channel is closed and removed
                    //--------------------------------------------------
                    _aldarioComDriver.CloseChannel(channel.ChannelID);
                    // Closed directly under the lock here, not through the close queue.
                    _commChannels.Remove(channel);
                }




                //--------------------------------------------------
                // open new channel and remove channel ok exists
                //--------------------------------------------------

                int channelID = -1;
                // Only UDP and serial settings can be opened; any other settings leave channelID
                // at -1.
                if (udpSettings != null)
                {
                    // Passing this object makes the driver report responses for the channel to
                    // ServiceResponse.
                    channelID = _aldarioComDriver.OpenChannel(udpSettings.Host, udpSettings.Port, udpSettings.Timeout, this);
                }
                else if (serialSettings != null)
                {
                    channelID = _aldarioComDriver.OpenChannel(serialSettings.ComPort, serialSettings.BaudRate, serialSettings.Timeout, this);
                }

                // Driver channel IDs must be positive; zero or negative means the open failed and
                // nothing is recorded.
                if (channelID > 0)
                {
                    DeviceChannel newChannel = new DeviceChannel();
                    newChannel.ChannelID = channelID;
                    newChannel.ChannelSettings = channelSettings;
                    newChannel.DeviceReference = deviceReference;
                    _commChannels.Add(newChannel);

                    // A new channel may need the scheduler thread if it had stopped.
                    tryStartScheduler();
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Queues the close and also drops the reference from reopen polling and from the resume
        /// list, so neither a timer nor maximizing opens it again.
        /// </summary>
        public void CloseChannel(ushort deviceReference)
        {
            closeChannelInternal(deviceReference);
            lock (COMM_THREAD_LOCK)
            {
                //-------------------------
                // remove channel from list of reopen channels
                //-------------------------
                for (int i = _usbHotPlugCheckReOpenChannels.Count - 1; i >= 0; i--)
                {
                    if (_usbHotPlugCheckReOpenChannels[i].DeviceReference == deviceReference)
                    {
                        _usbHotPlugCheckReOpenChannels.RemoveAt(i);
                    }
                }
                for (int i = _channelsToResume.Count - 1; i >= 0; i--)
                {
                    if (_channelsToResume[i].DeviceReference == deviceReference)
                    {
                        _channelsToResume.RemoveAt(i);
                    }
                }
            }
        }

        /// <summary>
        /// Wraps the client, stores the ID the collection assigns both in the wrapper and as the
        /// return value, and makes sure the scheduler thread is running.
        /// </summary>
        public int RegisterClient(IKEBCommClient client)
        {
            lock (COMM_THREAD_LOCK)
            {
                ScheduledClient newClient = new ScheduledClient(client);
                newClient.ID = _clients.AddItem(newClient);
                tryStartScheduler();
                return newClient.ID;
            }
        }

        /// <summary>
        /// Ends the client's exclusive session if it holds one, removes it, and releases every
        /// channel it had locked, both in the driver and in the channel list. Indexes of 0 or below
        /// are rejected with ArgumentException.
        /// </summary>
        public void UnRegisterClient(int clientIndex)
        {
            if (clientIndex <= 0)
                throw new ArgumentException("ClientIndex must be > 0", "clientIndex");
            lock (COMM_THREAD_LOCK)
            {
                if (clientIndex == _exclusiveCommunicationClientId)
                {
                    _exclusiveCommunicationClientId = -1;
                    OnExclusiveCommunicationSessionFinished();
                }

                ScheduledClient client = _clients.GetItem(clientIndex);
                _clients.RemoveItem(clientIndex);
                if (client != null)
                {
                    //------------------------------------------
                    // unlock all locked channels of respective client
                    //------------------------------------------
                    foreach (int lockedChannelID in client.LockedChannels)
                    {
                        // The driver is unlocked per stored channel ID. Then every channel marked
                        // as locked by this client is cleared; this inner pass repeats for each
                        // stored ID.
                        _aldarioComDriver.UnlockChannel(lockedChannelID);
                        foreach (DeviceChannel channel in _commChannels)
                        {
                            if (channel.LockedFromClient == clientIndex)
                            {
                                channel.LockedFromClient = -1;
                            }
                        }
                    }
                } 
                // Lets the thread restart or wind down; with no clients left and nothing queued it
                // exits on its next check.
                tryStartScheduler();
            }
        }

        /// <summary>
        /// Returns false if the channel or client is unknown, or the channel is held by another
        /// client. Locking again by the same client succeeds without duplicating the entry. The
        /// client records the driver channel ID, not the device reference.
        /// </summary>
        public bool LockChannel(int clientIndex, ushort deviceReference)
        {
            lock (COMM_THREAD_LOCK)
            {
                DeviceChannel channel = getChannel(deviceReference);
                if (channel == null)
                {
                    return false;
                }

                ScheduledClient client = _clients.GetItem(clientIndex);
                if (client == null)
                {
                    return false;
                }

                if (channel.LockedFromClient != -1 && channel.LockedFromClient != clientIndex)
                {
                    return false;
                }

                channel.LockedFromClient = clientIndex;
                if (!client.LockedChannels.Contains(channel.ChannelID))
                {
                    client.LockedChannels.Add(channel.ChannelID);
                }
                return true;
            }
        }

        /// <summary>
        /// Does nothing for an unknown client or channel, or a channel that this client does not
        /// hold.
        /// </summary>
        public void UnlockChannel(int clientIndex, ushort deviceReference)
        {
            lock (COMM_THREAD_LOCK)
            {
                ScheduledClient client = _clients.GetItem(clientIndex);
                if (client == null)
                {
                    return;
                }

                DeviceChannel channel = getChannel(deviceReference);
                if (channel != null)
                {
                    if (channel.LockedFromClient != clientIndex)
                    {
                        return;
                    }
                    channel.LockedFromClient = -1;
                    client.LockedChannels.Remove(channel.ChannelID);
                }
            }
        }
        /// <summary>
        /// Closes every serial channel on the given port whose baud rate differs, and stores its
        /// settings with the new rate for reopening. It also updates pending reopen entries, then
        /// arms a 750 ms timer that reopens them. Example: a device on COM3 at 38400 when COM3
        /// changes to 115200 is queued for close, stored as COM3/115200, and reopened about 750 ms
        /// later.
        /// </summary>
        public void InformBaudrateChanged(int comPort, int newBaudRate)
        {

            //---------------------------
            // close settins serial channel that has changed baudrate
            //---------------------------
            List<DeviceChannel> changedBaudRateChannels = new List<DeviceChannel>();
            // Channels already at the new baud rate are left open.
            foreach (DeviceChannel channel in _commChannels)
            {
                if (channel.ChannelSettings.Type == ProtocolType.SERIAL)
                {
                    IKEBChannelSettingsSERIAL serialSettings = channel.ChannelSettings as IKEBChannelSettingsSERIAL;
                    if (serialSettings.ComPort == comPort && serialSettings.BaudRate != newBaudRate)
                    {
                        changedBaudRateChannels.Add(channel);
                    }
                }
            }

            lock (COMM_THREAD_LOCK)
            {
                for (int i = 0; i < changedBaudRateChannels.Count; i++)
                {
                    DeviceChannel channel = changedBaudRateChannels[i];
                    IKEBChannelSettingsSERIAL serialSettingsOld = channel.ChannelSettings as IKEBChannelSettingsSERIAL;
                    // The new settings copy the port, node address and timeout, and change only
                    // the baud rate.
                    IKEBChannelSettingsSERIAL serialSettingsNew = new ALDARIOChannelSettingsSERIAL(newBaudRate, serialSettingsOld.ComPort, serialSettingsOld.NodeAddress, serialSettingsOld.Timeout);
                    //-------------------------
                    // store settings with new baudrate so that the channels
                    // can be  reopened with the new baudrate when a timer expires
                    //-------------------------
                    closeChannelInternal(channel.DeviceReference);
                    // Replaces any entry left from an earlier change that has not been reopened
                    // yet.
                    if (_serialBaudrateChangedReOpenInfo.ContainsKey(channel.DeviceReference))
                    {
                        _serialBaudrateChangedReOpenInfo.Remove(channel.DeviceReference);
                    }
                    _serialBaudrateChangedReOpenInfo.Add(channel.DeviceReference, serialSettingsNew);
                }

                //-------------------------
                // change baudrate of usbhotplug channels so that the channels
                // are reopened with the new baudrate
                //-------------------------
                foreach (DeviceChannel channel in _usbHotPlugCheckReOpenChannels)
                {
                    // Updates the settings object in place, so channels still being polled after
                    // port loss reopen at the new rate.
                    if (channel.ChannelSettings is IKEBChannelSettingsSERIAL &&
                        ((IKEBChannelSettingsSERIAL)channel.ChannelSettings).ComPort == comPort)
                    {
                        ((IKEBChannelSettingsSERIAL)channel.ChannelSettings).BaudRate = newBaudRate;
                    }
                }

                // Entries stored by earlier changes on this port also get the new rate.
                foreach (KeyValuePair<ushort, IKEBChannelSettingsSERIAL> item in _serialBaudrateChangedReOpenInfo)
                {
                    if(item.Value.ComPort == comPort)
                    {
                        item.Value.BaudRate = newBaudRate;
                    }
                }
            }

            //-----------------
            // dispose old timer
            //-----------------
            try
            {
                // Replacing the timer restarts the 750 ms delay, so several quick changes lead to
                // one reopen 750 ms after the last. Dispose on a null timer throws and is ignored.
                _reOpenTimer.Dispose();
                _reOpenTimer = null;
            }
            catch
            {
            }
            //-------------------------
            // start timer so that serial port are reopened with new baudrate
            // after communication drivers have dealt with changed port baudrate
            //-------------------------
            _reOpenTimer = new System.Threading.Timer(new TimerCallback(reOpenSerialChannels), null, 750, Timeout.Infinite);
        }
        /// <summary>
        /// Allows one exclusive session at a time, and only for a registered client. The session
        /// gives that client first pick in getNextRequest; other clients are still served when it
        /// has nothing to send.
        /// </summary>
        public bool StartExclusiveCommunicationSession(int commClientIndex)
        {
            if(_exclusiveCommunicationClientId >= 0)
            {
                //---------------------------
                // only one exclusive session is allowed
                //---------------------------
                return false;
            }
            if(!_clients.ExistsItem(commClientIndex))
            {
                return false;
            }
            _exclusiveCommunicationClientId = commClientIndex;
            OnExclusiveCommunicationSessionStarted();
            return true;
        }

        /// <summary>
        /// Only the client that owns the session can finish it; other indexes are ignored.
        /// </summary>
        public void FinishExclusiveCommunicationSession(int commClientIndex)
        {
            if (commClientIndex == _exclusiveCommunicationClientId)
            {
                _exclusiveCommunicationClientId = -1;
                OnExclusiveCommunicationSessionFinished();
            }
        }

        #endregion

        #region IKEBCommScheduler2 members
        public void InformMinimized()
        {
            // Suspension also depends on running scope/up-downloads and the option.
            _minimized = true;
            checkSuspendCommunication();
        }
        public void InformMaximized()
        {
            // Reopens whatever suspension closed; with nothing stored this does nothing.
            _minimized = false;
            resumeCommunication();
        }
        public void InformScopeOrUpDownloadStart()
        {
            // Counted while running so that minimizing does not close channels a scope or
            // up/download needs.
            _scopeOrUpDownloadCount++;
        }
        public void InformScopeOrUpDownloadEnd()
        {
            // The process ending last while minimized triggers suspension.
            _scopeOrUpDownloadCount--;
            checkSuspendCommunication();
        }
        /// <summary>
        /// the number of currently running scope or updownload processes relevant
        /// for communication suspending between channels
        /// (volatile/threadsafe int)
        /// </summary>
        public int RunningScopeOrUpDownloads
        {
            get { return _scopeOrUpDownloadCount; }
        }
        /// <summary>
        /// indicates if communication with attached devices is suspended at the moment
        /// </summary>
        public bool IsCommunicationSuspended
        {
            // True while channels closed by suspension await reopening.
            get {  return _channelsToResume.Count > 0; }
        }
        /// <summary>
        /// close all open channels and stop usbhotplug reopening 
        /// because the project was closed
        /// </summary>
        public void InformProjectClosed()
        {
            // Iterates a copy, since CloseChannel changes the lists. CloseChannel takes the same
            // lock again, which Monitor allows on the same thread. Clearing the reopen list ends
            // all polling at each timer's next tick.
            lock (COMM_THREAD_LOCK)
            {
                foreach (DeviceChannel channel in new List<DeviceChannel>(_commChannels))
                {
                    CloseChannel(channel.DeviceReference);
                }
                _usbHotPlugCheckReOpenChannels.Clear();
            }
        }
        /// <summary>
        /// releases a serial port for use outside the communication support (e.g. for serial licensing)
        /// </summary>
        /// <param name="comPortNr"></param>
        public void ReleaseSerialPort(int comPortNr)
        {
            //------------------
            // don't release ports that have already been released
            //------------------
            if(_suspendedSerialChannels.ContainsKey(comPortNr))
            {
                // The port is already released; a second call keeps the original list.
                return;
            }
            //-----------------------
            // find all settings channels of this port that are currently active
            // and close them, remembering them for reopening with ReOpenSerialPort
            //-----------------------
            List<DeviceChannel> suspendedChannels = _commChannels.FindAll(
                                                        c => c.ChannelSettings.Type == ProtocolType.SERIAL && 
                                                       ((IKEBChannelSettingsSERIAL)c.ChannelSettings).ComPort == comPortNr);
            // Queues closes for every open serial channel on the port and remembers them. The
            // entry is stored even when the list is empty, which marks the port as released.
            foreach(DeviceChannel channel in suspendedChannels)
            {
                closeChannelInternal(channel.DeviceReference);
            }
            _suspendedSerialChannels.Add(comPortNr, suspendedChannels);
        }
        /// <summary>
        /// reopens the channels suspended with ReleaseSerialPort
        /// </summary>
        /// <param name="comPortNr"></param>
        public void ReOpenSerialPort(int comPortNr)
        {
            // Ignored unless the port was released with ReleaseSerialPort.
            if (!_suspendedSerialChannels.ContainsKey(comPortNr))
            {
                return;
            }
            List<DeviceChannel> resumeChannels = _suspendedSerialChannels[comPortNr];
            // Removed before reopening, so the port can be released again afterwards.
            _suspendedSerialChannels.Remove(comPortNr);

            foreach (DeviceChannel channel in resumeChannels)
            {
                // A channel that cannot be opened yet is handed to reopen polling.
                if (!OpenNewChannel(channel.DeviceReference, channel.ChannelSettings))
                {
                    startCheckReOpenChannelTimer(channel);
                }
            } 
        }
        #endregion



        #region IServicesCallback Members

        /// <summary>
        /// Driver callback for every channel opened by this scheduler. It matches the transaction
        /// ID against the pending requests and builds the response. On a -109 result for a serial
        /// channel it closes the channel and starts reopen polling. It then delivers the response
        /// asynchronously to the current client and wakes processRequest.
        /// </summary>
        public void ServiceResponse(ReqEntry rsp, string text, params int[] data)
        {
            bool driverWaitForResponseShallEnd = true;

            try
            {
                lock (COMM_THREAD_LOCK)
                {

                    // Unknown IDs, including answers that arrive after processRequest timed out,
                    // are dropped without signaling the waiting thread.
                    if (!_pendingTransactions.ContainsKey(rsp.transactionId))
                    {
                        driverWaitForResponseShallEnd = false;
                        return;
                    }
                    // Pairs the original request with the driver's result code, text and data
                    // values.
                    ALDARIOCommResponse response = new ALDARIOCommResponse(_pendingTransactions[rsp.transactionId], rsp.result, text, data);

                    //-----------------------------
                    // if serial port was lost because of usb hot plug 
                    // start process that checks in an interval if an available 
                    // comport is the one that was in use when the port was lost
                    //-----------------------------
                    if (response.ResultCode == -109) // port not accessible
                    {
                        DeviceChannel channel = getChannel(response.Request.DeviceReference);
                        if (channel.ChannelSettings is IKEBChannelSettingsSERIAL)
                        {
                            //-----------------------------
                            // close channel - remove from scheduler - instead of waiting for error
                            // otherwise scheduler would switch to other channels while driver hasn't closed port yet
                            // which would mean that no channels are open at all and hence the scheduler stops
                            //-----------------------------
                            CloseChannel(channel.DeviceReference);
                            // Polls for the port to come back so the same device can be reopened.
                            startCheckReOpenChannelTimer(channel);
                        }
                    }

                    // Removing the entry tells processRequest, after it wakes, that the response
                    // was already delivered.
                    _pendingTransactions.Remove(rsp.transactionId);

                    // processRequest is still blocked for this transaction, so _currentClientId
                    // still names the client that sent the request.
                    ScheduledClient currentClient = _clients.GetItem(_currentClientId);
                    if (currentClient != null)
                    {
                        try
                        {
                            new Action<IKEBCommResponse>(r => { currentClient.CommClient.HandleResponse(r); }).BeginInvoke(response, null, null);
                        }
                        catch (Exception e)
                        {
                     
                        }
                    }
                }
            }
            catch (KeyNotFoundException e)
            {
                
            }
            catch (Exception e)
            {
                
            }
            // Short pause before releasing the scheduler thread to start its next request.
            Thread.Sleep(SCHEDULER_TIMER_PERIOD);
            if (driverWaitForResponseShallEnd)
            {
                // Wakes processRequest only when a pending transaction was answered here.
                _driverResponseWaitHandle.Set();
            }
        }

        #endregion

        /// <summary>
        /// Calls to these are dropped unless DEBUG is defined, and the bodies are empty in any
        /// build.
        /// </summary>
        [System.Diagnostics.Conditional("DEBUG")]
        static void WriteDebugLog(string message)
        {
        }

        [System.Diagnostics.Conditional("DEBUG")]
        static void WriteDebugLogFormat(string messageFormat, params object[] content)
        {
        }



    }

    /// <summary>
    /// Registration entry for one client. ID stays -1 until RegisterClient assigns the collection's
    /// ID. LockedChannels holds driver channel IDs, which UnRegisterClient unlocks.
    /// </summary>
    class ScheduledClient
    {
        public ScheduledClient(IKEBCommClient client)
        {
            CommClient = client;
            ID = -1;
            LockedChannels = new List<int>();
        }

        public IKEBCommClient CommClient { get; private set; }
        public int ID { get; set; }
        public List<int> LockedChannels { get; private set; }
    }
}
