/*
 * Carries the parameters of one FDT service request: module ID and instance, reference GUID,
 * service type, and the writer, reader and end callbacks, all fixed at construction. Only
 * ServiceResult and FieldbusService can be changed afterwards. FdtCommunication reads these fields
 * to build the request and sets ServiceResult while it parses the reply.
 */
using System;
using Jigfdt.Fdt100;

namespace PELTELOR.ElreVia.FdtCommunicationManager
{
    public class FdtService : IFdtService
    {
        // private elements
        private uint _uiModuleID;
        private uint _uiModuleInstance;
        /// <summary>
        /// Written into the send header; a reply's data reaches the reader callback only when the
        /// reply's header GUID equals this value.
        /// </summary>
        private Guid _guidReferenceNumber;
        private FdtServiceTypes _ServiceType;
        /// <summary>
        /// FdtCommunication calls this with null when the connection fails, and with the async
        /// result when the reply ends the service.
        /// </summary>
        private System.AsyncCallback _ServiceEndCallback;
        /// <summary>
        /// Optional. When it is null, no send-data tag is written.
        /// </summary>
        private FdtWriterCallback _WriterCallback;
        private object _FieldbusService;
        /// <summary>
        /// Optional. When it is null, received data is skipped, but the result is still set to OK.
        /// </summary>
        private FdtReaderCallback _ReaderCallback;
        /// <summary>
        /// Holds the default enum value until FdtCommunication assigns a result.
        /// </summary>
        private FdtServiceResults _ServiceResult;

        public FdtService(uint uiModuleID, uint uiModuleInstance, Guid guidReferenceNumber, FdtServiceTypes ServiceType, FdtWriterCallback WriterCallback, FdtReaderCallback ReaderCallback, System.AsyncCallback ServiceEndCallback)
        {
            _uiModuleID = uiModuleID;
            _uiModuleInstance = uiModuleInstance;
            _guidReferenceNumber = guidReferenceNumber;
            _ServiceType = ServiceType;
            _WriterCallback = WriterCallback;
            _ReaderCallback = ReaderCallback;
            _ServiceEndCallback = ServiceEndCallback;
        }

        public uint ModuleID
        {
            get { return _uiModuleID; }
        }

        public uint ModuleInstance
        {
            get { return _uiModuleInstance; }
        }

        public Guid ReferenceNumber
        {
            get { return _guidReferenceNumber; }
        }

        public FdtServiceTypes ServiceType
        {
            get { return _ServiceType; }
        }

        public System.AsyncCallback ServiceEndCallback
        {
            get { return _ServiceEndCallback; }
        }

        public FdtWriterCallback WriterCallback
        {
            get { return _WriterCallback; }
        }

		public object FieldbusService
		{
			get { return _FieldbusService; }
			set { _FieldbusService = value; }
		}

        public FdtReaderCallback ReaderCallback
        {
            get { return _ReaderCallback; }
        }

        public FdtServiceResults ServiceResult
        {
            get { return _ServiceResult; }
            set { _ServiceResult = value; }
        }
    }
}
