/*
 * Provides FDT communication for a Profibus device. It parses XML frames that arrive through
 * ConnectRequest, TransactionRequest and DisConnectRequest into fields, starts asynchronous bus
 * requests on ProfibusOnlineService, and answers through the IFdtCommunicationEvents callback once
 * ServiceFinished runs. ConnectRequest has to come first, because it creates the online service
 * and stores the callback that the other calls use. Only one bus request may be outstanding,
 * tracked by _bRequestPending. Requests that arrive meanwhile are queued in _RequestFifo and
 * replayed one at a time after each completion, or when a 10-second watchdog fires. Bus address,
 * api, slot, index and communication reference live in fields that both the parsing code and the
 * response builders read.
 */
using Jigfdt.Fdt100;
using PELTELOR.ElreVia.FdtCommunicationManager;
using PELTELOR.ElreVia.DeviceObject;
using System;
using System.IO;
using System.Xml;
using System.Collections;
using System.Windows.Forms;


namespace PELTELOR.ElreVia.DeviceEditorProfibus
{
    public class ProfibusFDTService : IFdtComService
    {
        /// <summary>
        /// Created anew by each ConnectRequest; DisConnectRequest and TransactionRequest call it
        /// without a null check, so they rely on a connect having happened first.
        /// </summary>
        private ProfibusOnlineService _onlineService = null;
        private IDeviceObject _device = null;

        /// <summary>
        /// Filled from ConnectRequest attributes and reused by later read, write and diagnosis
        /// requests and by the DPV0 connect and disconnect responses.
        /// </summary>
        private byte _uiBusAddress;
        private byte _uiApi;
 
        /// <summary>
        /// Starts as a fresh GUID per instance, is replaced by a communicationReference given in a
        /// DisconnectRequest, and is echoed in every response frame this class builds.
        /// </summary>
        private Guid _guidCommunicationReference = Guid.Empty;
        /// <summary>
        /// Set by ConnectRequest by casting the passed object; if the cast fails it is null, and
        /// each later response call then throws, which the surrounding catch blocks hide or report.
        /// </summary>
        private IFdtCommunicationEvents _callback;

        /// <summary>
        /// Keeps its last value when a later frame omits the attribute, so a request without slot
        /// reuses the previous slot.
        /// </summary>
        private byte _uiSlot;      //parameter of ReadRequest
        private byte _uiIndex;     //parameter of ReadRequest

        /// <summary>
        /// True from the moment the online service accepts a request until ServiceFinished or the
        /// watchdog tick clears it; while true, new bus requests go into the queue.
        /// </summary>
        private bool _bRequestPending = false;
        /// <summary>
        /// Guards TransactionRequest against being entered again while it is still running; the
        /// finally block there clears it.
        /// </summary>
        private bool _bPending = false;
      
        /// <summary>
        /// Invoke ID of the last connect or disconnect. TransactionRequest puts its own ID here only
        /// while ShowFdtError reports its error, and ServiceFinished falls back to
        /// it.
        /// </summary>
        private string _stInvokeID =  string.Empty;
        /// <summary>
        /// Read only by ShowFdtError to choose the namespace of the error frame.
        /// </summary>
        private bool _bIsDPV1 = true;

        /// <summary>
        /// Each entry is a two-element string array holding the invoke id and the full frame,
        /// replayed in arrival order.
        /// </summary>
        private ArrayList _RequestFifo = new ArrayList();

        /// <summary>
        /// Started with a 10-second interval whenever a request is queued; its tick forces the
        /// pending flag off and replays the oldest entry.
        /// </summary>
        Timer _watchdogTimer = new Timer();
      
        /// <summary>
        /// constructor
        /// </summary>
        public ProfibusFDTService(IDeviceObject device,bool bIsDPV1)
        {
            _bIsDPV1 = bIsDPV1;
            _device = device;
            _guidCommunicationReference = Guid.NewGuid();      
            _watchdogTimer.Tick += new EventHandler(resentTimer_Tick);
        }

		#region IFdtComService Members

        public bool ConnectRequest(object callback, string invokeId, string fieldbusFrame)
        {

        	// The schema is chosen by a case-insensitive substring search for the DPV1 schema name
        	// anywhere in the frame; any frame without it is treated as DPV0.
        	bool b_IsDPV0Schema = true;
        	
			_onlineService = new ProfibusOnlineService(_device);
            _callback = callback as IFdtCommunicationEvents;

           // Stored before the request is sent, because ServiceFinished falls back to this id when
           // the result carries no service.
           _stInvokeID = invokeId; 

			//*** scan frame to get parameters ***
			if(fieldbusFrame.ToLowerInvariant().Contains("fdtprofibusdpv1communicationschema.xml"))
			{
        		b_IsDPV0Schema = false;
			}
        	else
        	{
        		b_IsDPV0Schema = true;
        	}
			
            XmlReader reader = new XmlTextReader(new StringReader(fieldbusFrame)) { XmlResolver = null };

            // Only children of a non-empty FDT element are examined and other top-level elements
            // are skipped; the inner loop reads on to the end of the document.
            while (reader.Read())
            {
                if (!reader.IsEmptyElement && reader.NodeType == XmlNodeType.Element)
                    if (reader.Name.Equals("FDT"))
                        while (reader.Read())
                        {
                            if (reader.NodeType == XmlNodeType.Element)
                            {
                                if (reader.Name.Equals("ConnectRequest"))
                                {
                                    // A missing attribute leaves the previous address, while a
                                    // present but invalid one such as "300" makes TryParse write 0
                                    // into the field.
                                    String val = reader.GetAttribute("busAddress");
        							if(val != null)
        								Byte.TryParse(val,out _uiBusAddress);
									val = reader.GetAttribute("api");
        							if(val != null)
										Byte.TryParse(val,out _uiApi);  
                                }
                                else
                                    reader.Skip();
                            }
                        }
                    else
                        reader.Skip();
            }

        	bool bRetOK = false;
        	string strErr = string.Empty;
        	
        	try
        	{
	        	// DPV0 reads master state with the invoke id alone, while DPV1 also passes bus
	        	// address and api; both mark the request as pending only when the online service
	        	// accepts it.
	        	if(b_IsDPV0Schema)
	        	{   
	        		if(!_bRequestPending)
	        		{
		        		// A non-GUID invoke id throws a FormatException here, which is caught
		        		// below and answered through ShowFdtError.
		        		Guid call = new Guid(_stInvokeID);
		        		bRetOK = _onlineService.ProfibusReadMasterRequestDPV0(call, ServiceFinished);
						if(bRetOK == true)
		        			_bRequestPending = true;
	        		}
	        		else
	        			AddRequestInFifo(invokeId, fieldbusFrame);
	        	} 
	        	else
	        	{
	        		if(!_bRequestPending)
	        		{
		        		Guid call = new Guid(_stInvokeID);
						bRetOK = _onlineService.ProfibusReadMasterRequestDPV1(_uiBusAddress, _uiApi, call, ServiceFinished);
						if(bRetOK == true)
		        			_bRequestPending = true;
	        		}
	        		else
	        			AddRequestInFifo(invokeId, fieldbusFrame);
	        	}	
        	}
        	catch(SystemException ex)
        	{
        		bRetOK = false;
        		strErr = ex.Message;
        	}
        	// False is returned only when an exception was caught; a request the online service
        	// refused without an exception still yields true and sends no answer.
        	if(bRetOK == false && strErr != string.Empty)
        	{
        		ShowFdtError(strErr);
        		return false;
        	}
            return true;
        }

        public bool DisConnectRequest(string invokeId, string fieldbusFrame)
        {
       		bool b_IsDPV0Schema = true;
                    	
            // Parsed only to check the id; a non-GUID id throws to the caller before the frame is
            // read or the bus is disconnected.
            Guid call = new Guid(invokeId);
           _stInvokeID = invokeId;

            XmlReader reader = new XmlTextReader(new StringReader(fieldbusFrame)) { XmlResolver = null };

			if(fieldbusFrame.ToLowerInvariant().Contains("fdtprofibusdpv1communicationschema.xml"))
			{
        		b_IsDPV0Schema = false;
			}
        	else
        	{
        		b_IsDPV0Schema = true;
        	}
            while (reader.Read())
            {
                if (!reader.IsEmptyElement && reader.NodeType == XmlNodeType.Element)
                    if (reader.Name.Equals("FDT"))
                        while (reader.Read())
                        {
                            if (reader.NodeType == XmlNodeType.Element)
                            {
                                if (reader.Name.Equals("DisconnectRequest"))
                                {
                                    String val = reader.GetAttribute("communicationReference");
                                    // Replaces the reference for this and all later responses of
                                    // this instance.
                                    if (!String.IsNullOrEmpty(val))
                                        _guidCommunicationReference = new Guid(val);
                                }
                                else
                                    reader.Skip();
                            }
                        }
                    else
                        reader.Skip();
            }

            // The bus is disconnected before the response is built, so a failure while building
            // the frame still leaves the service disconnected.
            _onlineService.Disconnect();

            try
            {
                StringWriter sw = new StringWriter();
                XmlTextWriter xml = new XmlTextWriter(sw);
                xml.Formatting = Formatting.Indented;
                xml.WriteStartDocument();

                xml.WriteStartElement("FDT"); // <FDT>
                // The DPV0 response carries busAddress and the reference, while the DPV1 one adds
                // api and an errorCode built from four zero bytes.
                if(b_IsDPV0Schema)
                {
                    xml.WriteAttributeString("xmlns","x-schema:FDTProfibusDPV0CommunicationSchema.xml");
                    xml.WriteAttributeString("xmlns:fdt", "x-schema:FDTDataTypesSchema.xml");

                    xml.WriteStartElement("DisconnectResponse");
                    xml.WriteAttributeString("busAddress", _uiBusAddress.ToString());
            		xml.WriteAttributeString("communicationReference", _guidCommunicationReference.ToString());
                    xml.WriteEndElement(); // DisconnectResponse
                }
                else
                {
                    xml.WriteAttributeString("xmlns","x-schema:FDTProfibusDPV1CommunicationSchema.xml");
                    xml.WriteAttributeString("xmlns:fdt", "x-schema:FDTDataTypesSchema.xml");
                    xml.WriteStartElement("DisconnectResponse");
                    xml.WriteAttributeString("api", _uiApi.ToString());
                    xml.WriteAttributeString("busAddress", _uiBusAddress.ToString());
            		xml.WriteAttributeString("errorCode", ConvertHelper.ToBinHexString(new byte[4]));
            		xml.WriteAttributeString("communicationReference", _guidCommunicationReference.ToString());
                	xml.WriteEndElement(); // DisconnectResponse
                }
        		xml.WriteEndElement();// </FDT>

                xml.WriteEndDocument();
                
                // The response is packed as "invokeId=frame" into the timer Tag and delivered on a
                // 50 ms Windows Forms timer tick, so the callback fires after DisConnectRequest
                // has already returned.
                string stResp = invokeId + "=" + sw.ToString();
                Timer tim = new Timer();
                tim.Interval = 50;
                tim.Tick += new EventHandler(OnDisconnectTimerElapsed);
                tim.Tag = stResp;
                tim.Start();   
            }
            catch
            {
                // Any exception while writing the frame ends with false and no disconnect response
                // is ever sent.
                return false;
            }

            return true;
        }

        private void OnDisconnectTimerElapsed(object sender, EventArgs e)
        {
            // Each disconnect creates its own timer, and the handler stops it so the response is
            // delivered only once.
            Timer tim = sender as Timer;
            if (tim != null)
            {
                tim.Stop();

                string stResp = tim.Tag as string;
                try
                {
                    // The split uses the first '=' only, because the XML part contains '=' in its
                    // attributes; for a Tag "id=<FDT a='1'/>" this gives "id" and "<FDT a='1'/>".
                    string stInvoke = stResp.Substring(0, stResp.IndexOf("="));
                    // Parsing checks that the prefix is a GUID; if it is not, the catch below
                    // reports the error through the message service instead of the callback.
                    Guid call = new Guid(stInvoke);

                    stResp = stResp.Substring(stResp.IndexOf("=") + 1);

                    _callback.OnDisconnectResponse(stInvoke, stResp);
                }
                catch (Exception ex)
                {
                    APEnvironment.MessageService.Error(Strings.Error_DisconnectRequest + " " + ex.Message, "ErrorFDTDisconnectRequest");
                }
            }
        }
        /// <summary>
        /// Every queued request restarts the watchdog with a 10-second interval, so a stalled
        /// outstanding request is given up at most that long after the last queued one.
        /// </summary>
        private void AddRequestInFifo(string invokeId, string fieldbusFrame)
        {
        	_RequestFifo.Add(new string[]{invokeId, fieldbusFrame});
        	_watchdogTimer.Interval = 10000;
            _watchdogTimer.Start();
        }
        
        /// <summary>
        /// Clears the pending flag before replaying, so the replayed request can reach the bus even
        /// though no ServiceFinished arrived.
        /// </summary>
        private void resentTimer_Tick(object sender, EventArgs e)
        {
            _bRequestPending = false;
            ResendFromQueue();
        }

        /// <summary>
        /// Called after each completion and each watchdog tick, it replays at most one entry; if
        /// that replay finds the bus busy again, it is re-queued and the watchdog restarts.
        /// </summary>
        private void ResendFromQueue()
        {
        	// Stopping first keeps the watchdog from firing for a request that has just finished;
        	// a new queue entry starts it again.
        	if(_watchdogTimer.Enabled)
				_watchdogTimer.Stop();
            if(_RequestFifo.Count > 0)
        	{
        		string[] str = _RequestFifo[0] as string[];
	        	_RequestFifo.RemoveAt(0);
	        	// A queued connect is replayed through ConnectRequest, every other entry through
	        	// TransactionRequest. It is removed first, so a refused replay is not retried.
	        	if(str[1].Contains("<ConnectRequest"))
	        		ConnectRequest(_callback, str[0], str[1]);
	        	else
	        		TransactionRequest(str[0], str[1]);
        	}
        }
        /// <summary>
        /// Parses one transaction frame into request flags, slot, index and data, then starts,
        /// queues or refuses the matching bus request; the answer comes later through
        /// ServiceFinished.
        /// </summary>
        public bool TransactionRequest(string invokeId, string fieldbusFrame)
        {
        	// A nested call that arrives while this method is still running is turned away with
        	// false at once.
        	if(_bPending == true)
        		return false;
        	
        	try{
        		_bPending = true;
	        	bool bWrite = false;
	            bool bRead = false;
	            bool bAbort = false;
	            bool bReadDignosisData = false;
	            byte[] abyData = new byte[0];
	            
	            XmlReader reader = new XmlTextReader(new StringReader(fieldbusFrame)) { XmlResolver = null };
	
	            string invokeIDString = invokeId;
	            // A non-GUID invoke id throws here and propagates to the caller, after the finally
	            // block has cleared _bPending.
	            Guid call = new Guid(invokeIDString);
	            Guid requestid = Guid.Empty;
	
	            bool b_IsDPV0Schema = true;
	        	
	            while (reader.Read())
	            {
	                if (!reader.IsEmptyElement && reader.NodeType == XmlNodeType.Element)
	                    if (reader.Name.Equals("FDT"))
	                        while (reader.Read())
	                        {
	                            if (reader.NodeType == XmlNodeType.Element)
	                            {
	                                // Read and write frames update the shared slot and index
	                                // fields, which the bus calls and any replay read later.
	                                if (reader.Name.Equals("ReadRequest"))
	                                {
	        		        			string val = reader.GetAttribute("slot");
	        							if(val != null)
	        								Byte.TryParse(val,out _uiSlot);
										val = reader.GetAttribute("index");
	        							if(val != null)
											Byte.TryParse(val,out _uiIndex);
	        							val = reader.GetAttribute("communicationReference");
	        							if(val != null && val != string.Empty)
	                                    	requestid = new Guid(val);
	                                    bRead = true;
	                                }
	                                else if (reader.Name.Equals("WriteRequest"))
	                                {
	        		        			string val = reader.GetAttribute("slot");
	        							if(val != null)
	        								Byte.TryParse(val,out _uiSlot);
										val = reader.GetAttribute("index");
	        							if(val != null)
											Byte.TryParse(val,out _uiIndex);
	        							val = reader.GetAttribute("communicationReference");
	        							if(val != null && val != string.Empty)
	                                    	requestid = new Guid(val);
	                                    
	                                    // This loop reads to the end of the frame and keeps the
	                                    // byteArray of the last CommunicationData found; with
	                                    // none, an empty data array is written.
	                                    while (reader.Read()) // search for CommunicationData
	                                    {
	                                        if (reader.NodeType == XmlNodeType.Element)
	                                        {
	                                            if (reader.Name.Equals("fdt:CommunicationData"))
	                                            {
	                                                val = reader.GetAttribute("byteArray");
	                                                if (val != null && val != string.Empty)
	                                                    abyData = ConvertHelper.FromBinHexString(val);
	                                            }
	                                            else
	                                                reader.Skip();
	                                        }
	                                    }
	
	                                    bWrite = true;
	                                }
	                                else if (reader.Name.Equals("ReadDiagnosisDataRequest"))
	                                {
	                                    string val = reader.GetAttribute("communicationReference");
	                                    if (val != null && val != string.Empty)
	                                        requestid = new Guid(val);
	
	                                    bReadDignosisData = true;
	                                }
	                                else if (reader.Name.Equals("Abort"))
	                                {
	                                    string val = reader.GetAttribute("communicationReference");
	                                    if (val != null && val != string.Empty)
	                                        requestid = new Guid(val);
	                                    bAbort = true;
	                                }
	                                else
	                                    reader.Skip();
	                                
	                            }
	                        }
	                    else
	                        reader.Skip();
	            }
	        	bool bRetOK = false;
	        	string strErr = string.Empty;
	        	try
	        	{
		            // The request kinds are handled in order write, read, diagnosis. Once one has
		            // been accepted, any later kind in the same frame sees _bRequestPending and
		            // queues the whole frame again.
		            if (bWrite)
		            {
			            if (!_bRequestPending)
				        {
		                	bRetOK = _onlineService.ProfibusWriteRequest(_uiBusAddress, _uiApi, call, _uiSlot, _uiIndex, abyData, ServiceFinished);
							if(bRetOK == true)
			        			_bRequestPending = true;
		        		}
		        		else
		        			AddRequestInFifo(invokeId, fieldbusFrame);
		            }
		
		            if (bRead)
		            {
		            	if(!_bRequestPending)
		        		{
			                bRetOK = _onlineService.ProfibusReadRequest(_uiBusAddress, _uiApi, call, _uiSlot, _uiIndex, ServiceFinished);
							if(bRetOK == true)
			        			_bRequestPending = true;
		        		}
		        		else
		        			AddRequestInFifo(invokeId, fieldbusFrame);
		            }
		

		
		            if (bReadDignosisData)
		            {
			            if (!_bRequestPending)
			            {
			            	// The diagnosis request passes only the bus address, with no api, slot
			            	// or index.
			            	bRetOK = _onlineService.ProfibusReadRequestDiagnosis(_uiBusAddress, call, ServiceFinished);
							if(bRetOK == true)
			        			_bRequestPending = true;
		        		}
		        		else
		        			AddRequestInFifo(invokeId, fieldbusFrame);
		            }
	        	}
	        	catch(SystemException ex)
	        	{
	        		bRetOK = false;
	        		strErr = ex.Message;
	        	}
	        	// An error frame goes out only for a caught exception; a refusal without an
	        	// exception produces no answer to the invoke id.
	        	if(bRetOK == false)
	        	{
	        		if(strErr != string.Empty)
	        		{
	        			// ShowFdtError answers the id held in _stInvokeID, so this call's id is
	        			// swapped in and the connect id restored afterwards for ServiceFinished.
	        			string stSavedInvokeID = _stInvokeID;
	        			_stInvokeID = invokeId;
	        			ShowFdtError(strErr);
	        			_stInvokeID = stSavedInvokeID;
	        		}
	        	}
	        	
	            // True is returned whether the request was started, queued or refused, unless an
	            // exception escaped above.
	            return true;
        	}
        	finally
        	{
        		_bPending = false;
        	}
        }
        public void Abort(string fieldbusFrame)
        {
        }

		#endregion

        /// <summary>
        /// Answers the invoke ID held in _stInvokeID with fdt:CommunicationError, using
        /// communicationError "notSupportedFeature" and the message in tag. Any failure while
        /// building or sending it, including a null callback, is ignored.
        /// </summary>
        private void ShowFdtError(string stError)
        {
            // The frame has a single CommunicationError element whose tag attribute carries the
            // message text, and it is delivered as a transaction response.
            try
            {
                StringWriter writer = new StringWriter();

                XmlTextWriter xml = new XmlTextWriter(writer);
                xml.Formatting = Formatting.Indented;
                xml.WriteStartDocument();

                //Teil der XML-Datei erstellen
                xml.WriteStartElement("FDT"); // <FDT>
                if (_bIsDPV1)
                    xml.WriteAttributeString("xmlns", "x-schema:FDTDPV1CommunicationSchema.xml");
                else
                    xml.WriteAttributeString("xmlns", "x-schema:FDTDPV0CommunicationSchema.xml");
                xml.WriteAttributeString("xmlns:fdt", "x-schema:FDTDataTypesSchema.xml");

                xml.WriteStartElement("fdt:CommunicationError");
                xml.WriteAttributeString("communicationError", "notSupportedFeature");
                xml.WriteAttributeString("tag", stError);

                //Ende <fdt:CommunicationError>
                xml.WriteEndElement();

                // </FDT>
                xml.WriteEndElement();

                xml.WriteEndDocument();

                string stFrame = writer.ToString();

                _callback.OnTransactionResponse(_stInvokeID, stFrame);
            }
            catch
            {

            }
        }

		#region IFdtComService Members

        /// <summary>
        /// Completion callback handed to every online-service request. It clears the pending flag,
        /// builds the response for the finished service type, and then replays the next queued
        /// request.
        /// </summary>
        public void ServiceFinished(IAsyncResult result)
        {
        	// The default reference comes from the last connect or disconnect id and is used only
        	// when the result carries no IFdtService; a non-GUID id throws here before anything
        	// else runs.
        	Guid refNumber = new Guid(_stInvokeID);
        	
        	
        	// Cleared before any response is sent, so that ResendFromQueue at the end, or a
        	// request made from inside the callback, can reach the bus.
        	_bRequestPending = false;
        	IFdtService service = null;
            if (result != null)
            {
            	
                if (result.AsyncState is IFdtService)
                {
                    service = (IFdtService)result.AsyncState;

                    // From here on, the service's reference number is the invoke id of the answer.
                    refNumber = service.ReferenceNumber;

                    #region ServiceFinished
                    
               
                	// These two results send an error frame and return before ResendFromQueue, so
                	// queued requests then wait for the watchdog tick.
                	if(service.ServiceResult == FdtServiceResults.UnknownService)
                	{
                		ShowFdtError(Strings.Error_Unkown_service);
                		return;
                	}
                	
                	if(service.ServiceResult == FdtServiceResults.NoLicense)
                	{
                		ShowFdtError(Strings.Error_NoLicense);
                		return;
                	}

                    // Only a Finished result produces a connect or transaction response; any other
                    // result leads straight to the resend at the end.
                    if (service.ServiceResult == FdtServiceResults.Finished)
                    {
						if(service.FieldbusService is ProfibusMasterServiceDPV0)
						{
							ProfibusMasterServiceDPV0 srv = (ProfibusMasterServiceDPV0)service.FieldbusService;
							// A connect response is built only when the service type code is 7;
							// other DPV0 master codes send nothing.
							if(srv.byServiceType == 7)
							{
		                        StringWriter writer = new StringWriter();
		
		                        XmlTextWriter xml = new XmlTextWriter(writer);
		                        xml.Formatting = Formatting.Indented;
		                        xml.WriteStartDocument();
		
		                        //Teil der XML-Datei erstellen
		                        xml.WriteStartElement("FDT"); // <FDT>
		                        xml.WriteAttributeString("xmlns","x-schema:FDTProfibusDPV0CommunicationSchema.xml");
		                        xml.WriteAttributeString("xmlns:fdt", "x-schema:FDTDataTypesSchema.xml");
		
		                        xml.WriteStartElement("ConnectResponse");
		                        xml.WriteAttributeString("busAddress", _uiBusAddress.ToString());
		                        xml.WriteAttributeString("communicationReference", _guidCommunicationReference.ToString());
		                        // A master state not named in this switch leaves the connectStatus
		                        // attribute out of the response.
		                        switch((ProfibusMasterState) srv.ProfibusMasterState)
		                        {
		                        	case ProfibusMasterState.DEVICEATLIFELIST:
		                         		xml.WriteAttributeString("connectStatus", "deviceAtLifeList");
		                        		break;
		                        	case ProfibusMasterState.MASTERCONNECTEDONLY:
				                         xml.WriteAttributeString("connectStatus", "masterConnectedOnly");
		                        		break;
		                        	case ProfibusMasterState.DEVICEINDATAEXCHANGE:
				                         xml.WriteAttributeString("connectStatus", "deviceInDataExchange");
		                        		break;
		                        }
				                xml.WriteEndElement();

				                xml.WriteEndElement(); // </FDT>

				                xml.WriteEndDocument();
				                string stFrame = writer.ToString();
				                string stInvoke = refNumber.ToString();
				                _callback.OnConnectResponse(stInvoke, stFrame);
							}
						}
						if(service.FieldbusService is ProfibusMasterServiceDPV1)
						{
							ProfibusMasterServiceDPV1 srv = (ProfibusMasterServiceDPV1)service.FieldbusService;
				           // Only service type code 9 produces the DPV1 connect response; its api
				           // and bus address come from the service object, not from the fields
				           // parsed at connect time.
				           if(srv.byServiceType == 9)
							{
		                        StringWriter writer = new StringWriter();
		                        XmlTextWriter xml = new XmlTextWriter(writer){Formatting = Formatting.Indented};
		                        xml.WriteStartDocument();
		
		                        //Teil der XML-Datei erstellen
		                        xml.WriteStartElement("FDT"); // <FDT>
		                        xml.WriteAttributeString("xmlns", "x-schema:FDTProfibusDPV1CommunicationSchema.xml");
		                        xml.WriteAttributeString("xmlns:fdt", "x-schema:FDTDataTypesSchema.xml");
		
		                        xml.WriteStartElement("ConnectResponse");
		                        xml.WriteAttributeString("api", srv.byApi.ToString());
		            			xml.WriteAttributeString("busAddress", srv.byBusAddress.ToString());
		            			xml.WriteAttributeString("communicationReference", _guidCommunicationReference.ToString());
		            			xml.WriteAttributeString("errorCode", ConvertHelper.ToBinHexString(srv.abyErrorCode));
				                xml.WriteEndElement();

				                xml.WriteEndElement(); // </FDT>
				                xml.WriteEndDocument();
				                string stFrame = writer.ToString();
				                string stInvoke = refNumber.ToString();
				                _callback.OnConnectResponse(stInvoke, stFrame);
							}
						}
						// The data-service branch runs independently of the master checks above
						// and picks the response by type code: 5 gives a diagnosis response, 1 a
						// read response and 3 a write response.
						ProfibusService dataService =service.FieldbusService as ProfibusService;
	                	if (dataService != null)
	                   	{
	                   		if(dataService.byServiceType == 5)
	                   		{
			                        // Any exception while building or sending the diagnosis
			                        // response is swallowed, so the caller gets no answer for that
			                        // invoke id.
			                        try
			                        {
			                            StringWriter writer = new StringWriter();
			
			                            XmlTextWriter xml = new XmlTextWriter(writer){Formatting = Formatting.Indented};
			                            xml.WriteStartDocument();
			
			                            //Teil der XML-Datei erstellen
			                            xml.WriteStartElement("FDT"); // <FDT>
			                            xml.WriteAttributeString("xmlns","x-schema:FDTProfibusDPV0CommunicationSchema.xml");
			                            xml.WriteAttributeString("xmlns:fdt", "x-schema:FDTDataTypesSchema.xml");
			
			                            xml.WriteStartElement("ReadDiagnosisDataResponse");
			                            xml.WriteAttributeString("communicationReference", _guidCommunicationReference.ToString());
			                            xml.WriteAttributeString("errorCode", ConvertHelper.ToBinHexString(dataService.abyErrorCode));
			
			                            xml.WriteStartElement("fdt:CommunicationData");
			                            xml.WriteAttributeString("byteArray", ConvertHelper.ToBinHexString(dataService.abyData));
			                            xml.WriteEndElement();
			                            xml.WriteEndElement();
			
			                            xml.WriteEndElement(); // </FDT>
			                            xml.WriteEndDocument();
			                            string stFrame = writer.ToString();
			                            // Transaction responses use the reference in upper case,
			                            // while connect responses use the lower-case form that
			                            // Guid.ToString returns.
			                            string stInvoke = refNumber.ToString().ToUpperInvariant();
			
			                            _callback.OnTransactionResponse(stInvoke, stFrame);
			                        }
			                        catch
			                        {

			                        }
		                   		
		                        }
	                   		if(dataService.byServiceType == 1 || dataService.byServiceType == 3)
	                   		{
			                        try
			                        {
			                            StringWriter writer = new StringWriter();
			
			                            XmlTextWriter xml = new XmlTextWriter(writer);
			                            xml.Formatting = Formatting.Indented;
			                            xml.WriteStartDocument();
			
			                            //Teil der XML-Datei erstellen
			                            xml.WriteStartElement("FDT"); // <FDT>
                                        xml.WriteAttributeString("xmlns", "x-schema:FDTProfibusDPV1CommunicationSchema.xml");
			                            xml.WriteAttributeString("xmlns:fdt", "x-schema:FDTDataTypesSchema.xml");
			
			                            // Type 1 gets a ReadResponse with CommunicationData, and
			                            // type 3 a WriteResponse that has no data element.
			                            if (dataService.byServiceType == 1)
			                            {
			                                xml.WriteStartElement("ReadResponse");
			                                xml.WriteAttributeString("slot", dataService.bySlot.ToString());
			                                xml.WriteAttributeString("index", dataService.byIndex.ToString());
			
			                                xml.WriteAttributeString("communicationReference", _guidCommunicationReference.ToString());
			                                xml.WriteAttributeString("errorCode", ConvertHelper.ToBinHexString(dataService.abyErrorCode));
			
			                                xml.WriteStartElement("fdt:CommunicationData");
			                                xml.WriteAttributeString("byteArray", ConvertHelper.ToBinHexString(dataService.abyData));

			                                xml.WriteEndElement();
			                                xml.WriteEndElement();
			                            }
			                            else
			                            {
			                                xml.WriteStartElement("WriteResponse");
			                                xml.WriteAttributeString("slot", dataService.bySlot.ToString());
			                                xml.WriteAttributeString("index", dataService.byIndex.ToString());
			
			                                xml.WriteAttributeString("communicationReference", _guidCommunicationReference.ToString());
			                                xml.WriteAttributeString("errorCode", ConvertHelper.ToBinHexString(dataService.abyErrorCode));

                                            xml.WriteEndElement();
			                            }

			                            xml.WriteEndElement(); // </FDT>
			                            xml.WriteEndDocument();
			                            string stFrame = writer.ToString();
			                            string stInvoke = refNumber.ToString().ToUpperInvariant();
			                            _callback.OnTransactionResponse(stInvoke, stFrame);
			                        }
			                        catch
			                        {

			                        }
	        						
	                        
	                   		}
	                    }
                    }
                    #endregion
                }
            }
            // Reached on every path except the UnknownService and NoLicense returns, so each other
            // completion frees the bus for the oldest queued request.
            ResendFromQueue();
        }
		#endregion	
    }
}
