/*
 * Carries out SACB transfers with one device through CANopen register requests. A package is sent
 * or requested by writing an access mode and a packed module and index word, then writing (send)
 * or reading (request) a data word, each at a configurable parameter address, and by optionally
 * polling an acknowledge address. All register accesses go through one private sequential
 * communicator, whose retry settings are exposed as DIN66019IIAutoRetrySettings. A separate
 * SACBAutoRetrySettings decides how often a nonzero acknowledge is polled again. DeviceReference
 * and the four Address_ properties must be set before any transfer, and the package methods lock
 * the instance so the steps of one package are not interleaved with another.
 */
using ALDARIO.Combivis.Base.Communication.Sequential;
using PELTELOR.ElreVia.Core.Components;
using ALDARIO.Utilities;

namespace ALDARIO.Combivis.Base.Communication.SACB
{
    /// <summary>
    /// Implementation of <see cref="ISACBCommunicator"/>
    /// </summary>
    [TypeGuidAttribute("{947DB127-3216-4129-943D-FD61BAD4548C}")]
    internal class SACBCommunicator : ISACBCommunicator
    {
        /// <summary>
        /// Default value for ignoring the SACB acknowledge.
        /// </summary>
        public const bool IGNORE_SACB_ACK_DEFAULTVALUE = true;

        #region private attributes
        /// <summary>
        /// Created in the constructor and used for every register read and write of this instance.
        /// </summary>
        private ISequentialCommunicator _sequentialComm = null;
        #endregion


        #region ctor


        /// <summary>
        /// Ctor.
        /// </summary>
        public SACBCommunicator()
        {
            // Acknowledge polling uses these settings, independent of the retry settings of the
            // register accesses.
            SACBAutoRetrySettings = CommErrorAutoRetryUtilities.CreateDefaultSettingsForSACB();

            _sequentialComm = SequentialCommHelper.CreateSequentialCommunicator();
            // Result code -10 gets a retry count of 0 on the register communicator; assigning
            // DIN66019IIAutoRetrySettings later replaces this settings object, so that entry does
            // not carry over.
            _sequentialComm.AutoRetrySettings.SetRetryCount(-10, 0);
        }
        #endregion

        #region ISACBCommunicator
        /// <inheritdoc />
        public ICommErrorAutoRetrySettings SACBAutoRetrySettings { get; set; }

        /// <inheritdoc />
        public ICommErrorAutoRetrySettings DIN66019IIAutoRetrySettings
        {
            get
            {
                // Pass-through that returns the live settings object, so changes made on it apply
                // to the next register access.
                return _sequentialComm.AutoRetrySettings;
            }
            set
            {
                _sequentialComm.AutoRetrySettings = value;
            }
        }

        /// <inheritdoc />
        public ushort DeviceReference { get; set; }

        /// <inheritdoc />
        public ushort Address_SACBAccessMode { get; set; }

        /// <inheritdoc />
        public ushort Address_SACBIndex { get; set; }

        /// <inheritdoc />
        public ushort Address_SACBData { get; set; }

        /// <inheritdoc />
        public ushort Address_SACBAcknowledge { get; set; }

        /// <inheritdoc />
        public int writeSACBAccessMode(SACBAccessMode mode)
        {
            // Each register helper returns the raw result code, 0 meaning success, and leaves the
            // throwing to the package methods.
            return _sequentialComm.SendRequest(Communication.ALDARIOCommScheduler.CommRequestFactory2.CreateCANopenWriteRequest(DeviceReference, Address_SACBAccessMode, 0, (int)mode)).ResultCode;
        }

        /// <inheritdoc />
        public int writeSACBIndex(int module_and_index)
        {
            return _sequentialComm.SendRequest(Communication.ALDARIOCommScheduler.CommRequestFactory2.CreateCANopenWriteRequest(DeviceReference, Address_SACBIndex, 0, module_and_index)).ResultCode;
        }

        /// <inheritdoc />
        public int writeSACBIndex(short sacbModule, short index)
        {
            // Puts the module in bits 8 and up and the index in the low bits: module 2, index 5
            // gives 0x0205 = 517. The ushort cast keeps a negative index from spreading its sign,
            // so index -1 contributes 0xFFFF, which overlaps the module bits because the two are
            // ORed.
            int module_and_index = ((int)sacbModule << 8) | (ushort)index;
            return writeSACBIndex(module_and_index);
        }


        /// <inheritdoc />
        public int writeSACBData(int data)
        {
            return _sequentialComm.SendRequest(Communication.ALDARIOCommScheduler.CommRequestFactory2.CreateCANopenWriteRequest(DeviceReference, Address_SACBData, 0, data)).ResultCode;
        }

        /// <inheritdoc />
        public int readSACBAcknowledge(out int acknowledge)
        {
            IKEBCommResponse response = _sequentialComm.SendRequest(Communication.ALDARIOCommScheduler.CommRequestFactory2.CreateCANopenReadRequest(DeviceReference, Address_SACBAcknowledge, 0));
            if (response.ResultCode == 0)
            {
                // Only the first received word is used as the acknowledge value.
                acknowledge = response.ReceivedData[0];
            }
            else
            {
                // On a communication failure the result code is copied into the acknowledge, so
                // the acknowledge alone cannot tell a device answer from a link error; the return
                // value can.
                acknowledge = response.ResultCode; // leider muss ich hier den Fehlercode in den Ack mitteilen!!!!!!!!!!!
            }
            return response.ResultCode;
        }

        /// <inheritdoc />
        public int readSACBData(out int data)
        {
            IKEBCommResponse response = _sequentialComm.SendRequest(Communication.ALDARIOCommScheduler.CommRequestFactory2.CreateCANopenReadRequest(DeviceReference, Address_SACBData, 0));
            if (response.ResultCode == 0)
            {
                data = response.ReceivedData[0];
            }
            else
            {
                // -32768 fills data when the read failed; the package methods throw before they
                // would use it.
                data = -32768;  // leider muss ich hier immer auf den Fehlercode setzen!!!!!!!!!!!!!(-32768)
            }
            return response.ResultCode;
        }

        /// <inheritdoc />
        public void sendSACBPackage(short sacbModule, short index, int data)
        {
            // sacbModule is shifted here without an explicit int cast; C# promotes a short to int
            // for the shift, so the packed value matches writeSACBIndex.
            int module_and_index = (sacbModule << 8) | (ushort)index;
            sendSACBPackage(module_and_index, data);
        }

        /// <inheritdoc />
        public void sendSACBPackage(int module_and_index, int data)
        {
            // The two-argument forms ignore the acknowledge, the same as
            // IGNORE_SACB_ACK_DEFAULTVALUE.
            sendSACBPackage(module_and_index, data, true);
        }

        /// <inheritdoc />
        public void sendSACBPackage(short sacbModule, short index, int data, bool ignoreAck)
        {
            int module_and_index = (sacbModule << 8) | (ushort)index;
            sendSACBPackage(module_and_index, data, ignoreAck);
        }

        /// <inheritdoc />
        public void sendSACBPackage(int module_and_index, int data, bool ignoreAck)
        {
            // One lock per instance keeps the mode, index, data and acknowledge steps of this
            // package together against other package calls on the same object.
            lock (this)
            {
                // Order matters: access mode, then index, then data. The first failing step throws
                // SACBCommException with the communication code and SACB code 0, and the later
                // steps are not sent.
                int errorCode = writeSACBAccessMode(SACBAccessMode.Send_Cmdw_9bit);
                if (errorCode != 0)
                    throw new SACBCommException(errorCode, 0, CommErrorCodeHelper.GetErrorString(errorCode));

                errorCode = writeSACBIndex(module_and_index);
                if (errorCode != 0)
                    throw new SACBCommException(errorCode, 0, CommErrorCodeHelper.GetErrorString(errorCode));

                errorCode = writeSACBData(data);
                if (errorCode != 0)
                    throw new SACBCommException(errorCode, 0, CommErrorCodeHelper.GetErrorString(errorCode));

                // With ignoreAck the method returns as soon as the data write succeeds, whether or
                // not the device accepted the package.
                if (ignoreAck)
                {
                    return;
                }

                // use SACB's AutoRetry settings 
                ICommErrorAutoRetryHandler autoRetryHandler = CommErrorAutoRetryUtilities.CreateAutoRetryHandler(this.SACBAutoRetrySettings);

                int acknowledge = 0;
                do
                {
                    // Each pass reads only the acknowledge again; the package itself is not sent
                    // again.
                    errorCode = readSACBAcknowledge(out acknowledge);
                    if (errorCode != 0)
                    {
                        throw new SACBCommException(errorCode, 0, CommErrorCodeHelper.GetErrorString(errorCode));
                    }

                    // An acknowledge of 0 counts as success and ends the loop without asking the
                    // retry handler.
                    if (acknowledge == 0)
                        break;
                }
                while (acknowledge == 0 || autoRetryHandler.IsRetryRequired(acknowledge));

                // A nonzero acknowledge that the handler no longer retries is thrown as the SACB
                // code, with communication code 0, the reverse of the exceptions above.
                if (acknowledge != 0)
                    throw new SACBCommException(0, acknowledge, GetSACBErrorString(acknowledge));
            }
        }

        /// <inheritdoc />
        public int readSACBPackage(int module_and_index)
        {
            // The single-argument read also ignores the acknowledge and returns the data read
            // right after the index write.
            return readSACBPackage(module_and_index, true);
        }

        /// <inheritdoc />
        public int readSACBPackage(short sacbModule, short index)
        {
            int module_and_index = (sacbModule << 8) | (ushort)index;
            return readSACBPackage(module_and_index);
        }

        /// <inheritdoc />
        public int readSACBPackage(short sacbModule, short index, bool ignoreAck)
        {
            int module_and_index = (sacbModule << 8) | (ushort)index;
            return readSACBPackage(module_and_index, ignoreAck);
        }

        /// <inheritdoc />
        public int readSACBPackage(int module_and_index, bool ignoreAck)
        {
            lock (this)
            {
                // Same sequence as sending, but with the request access mode and a data read in
                // place of the data write.
                int errorCode = writeSACBAccessMode(SACBAccessMode.Request_Cmdr_9bit);
                if (errorCode != 0)
                    throw new SACBCommException(errorCode, 0, CommErrorCodeHelper.GetErrorString(errorCode));

                errorCode = writeSACBIndex(module_and_index);
                if (errorCode != 0)
                    throw new SACBCommException(errorCode, 0, CommErrorCodeHelper.GetErrorString(errorCode));

                int result;

                // The data is read before the acknowledge is checked. If the ack later fails, the
                // value already read is discarded by the throw; once the ack turns zero after a
                // retry, the data is read again so that the value reflects the finished request.
                errorCode = readSACBData(out result);
                if (errorCode != 0)
                    throw new SACBCommException(errorCode, 0, CommErrorCodeHelper.GetErrorString(errorCode));

                if (ignoreAck)
                {
                    return result;
                }

                // use SACB's AutoRetry settings 
                ICommErrorAutoRetryHandler autoRetryHandler = CommErrorAutoRetryUtilities.CreateAutoRetryHandler(this.SACBAutoRetrySettings);
                
                int acknowledge = 0;
                // Records that at least one nonzero acknowledge was seen, which is what forces the
                // second data read.
                bool retried = false;
                do
                {
                    errorCode = readSACBAcknowledge(out acknowledge);
                    if (errorCode != 0)
                    {
                        throw new SACBCommException(errorCode, 0, CommErrorCodeHelper.GetErrorString(errorCode));
                    }

                    if (acknowledge == 0)
                    {
                        // The short-circuit skips the second read when the first acknowledge was
                        // already 0; in that case the data read before the loop is returned.
                        if (retried && (errorCode = readSACBData(out result)) != 0)
                            throw new SACBCommException(errorCode, 0, CommErrorCodeHelper.GetErrorString(errorCode));
                        return result;
                    }
                    retried = true;
                }
                while (acknowledge == 0 || autoRetryHandler.IsRetryRequired(acknowledge));

                // Reached once the handler stops retrying a nonzero acknowledge; the data read
                // earlier is discarded.
                throw new SACBCommException(0, acknowledge, GetSACBErrorString(acknowledge));
            }
        }

        /// <summary>
        /// Gibt die SACB-Fehlermeldung zurück.
        /// </summary>
        /// <param name="sacbErrorCode">SACB-Fehlercode  (DIN66019II)</param>
        /// <returns>Fehlermeldung</returns>
        public static string GetSACBErrorString(int sacbErrorCode)
        {
            // The SACB code is first converted to a DIN66019II code, so the same
            // CommErrorCodeHelper lookup used for communication errors applies.
            return CommErrorCodeHelper.GetErrorString(SACBErrorCodes.ConvertToDIN66019IIErrorCode(sacbErrorCode));
        }

        #endregion ISACBCommunicator
    }
}
