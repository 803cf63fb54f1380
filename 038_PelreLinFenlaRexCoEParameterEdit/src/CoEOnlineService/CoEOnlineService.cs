/*
 * Reads and writes object-dictionary entries of a device over CoE by filling one shared
 * ETCCoERequestResponse, handing it to ETCServices with CoeWriter, CoeReader and
 * CoEServiceFinished as callbacks, and polling until the Running flag drops. InitService must run
 * first, because every transfer returns false while _services is null. CoeWriter serialises each
 * outgoing request. CoeReader parses each reply and re-sends the same service to move through data
 * larger than one packet. CoEServiceFinished converts the final bytes into the CurrentValue of the
 * item held in _odObject. Only one transfer runs at a time, since _coeCommand and _odObject are
 * shared and Running guards every entry.
 */
using PelreLin.FenlaRex.CoEParameterEditor.Itf;
using PelreLin.FenlaRex.Core.Utilities;
using GalaSoft.MvvmLight.Messaging;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ObjectsWin;
using PelreLin.FenlaRex.CoEParameterEditor.Resources;
using PelreLin.FenlaRex.CommonUtilities;

namespace PelreLin.FenlaRex.CoEParameterEditor.CoEOnlineService
{
    /// <summary>
    /// Holds a single CoE SDO request or reply: the command, the object address, and the
    /// segmentation state used to move data of up to uiCompleteDataSize bytes in packets of at most
    /// 255 bytes.
    /// </summary>
    internal class ETCCoERequestResponse
    {
        internal enum CoeSdoCommands
        {
            SDO_READ = 0,
            SDO_WRITE = 1,
            SDO_READ_RESPONSE = 2,
            SDO_WRITE_RESPONSE = 3,
            SDO_ERROR = 4
        };

        public CoeSdoCommands bySDOCommand;
        public ushort uiIndex;
        public byte bySubIndex;
        /// <summary>
        /// Total payload length; on a reply, CoeReader overwrites it with the size the device
        /// reports.
        /// </summary>
        public ushort uiCompleteDataSize;
        /// <summary>
        /// Byte position of the current packet within byData; CoeReader advances it between
        /// segments.
        /// </summary>
        public ushort uiPacketOffset;
        /// <summary>
        /// Length of the current write packet, capped at 0xFF so that it fits in one byte.
        /// </summary>
        public byte byPacketSize;
        /// <summary>
        /// Holds the payload on writes, the reassembled payload on read responses, and the abort
        /// code bytes on SDO_ERROR.
        /// </summary>
        public byte[] byData;
    }

    internal static class ETCHelper
    {
        /// <summary>
        /// Turns an item's data type text into a compiled type, so that raw bytes can be sized. It
        /// upper-cases the text, maps any "STRING(...)" to plain "STRING" and anything starting
        /// with "BIT" to "BYTE", then parses the result. It returns null for null or empty input,
        /// and also returns null after logging a warning when parsing throws.
        /// </summary>
        public static ICompiledType GetCompiledType(string dataType)
        {
            if (string.IsNullOrEmpty(dataType))
            {
                return null;
            }

            try
            {
                var scanDataType = dataType.ToUpperInvariant();

                if (scanDataType.StartsWith("STRING(", StringComparison.OrdinalIgnoreCase))
                {
                    scanDataType = "STRING";
                }

                if (scanDataType.StartsWith("BIT", StringComparison.OrdinalIgnoreCase))
                {
                    scanDataType = "BYTE";
                }

                return APEnvironment.LanguageModelMgr.CreateParser(
                        APEnvironment.LanguageModelMgr.CreateScanner(scanDataType, false, false, false, false)).ParseTypeDeclaration();
            }
            catch (Exception ex)
            {
                APEnvironment.LogWrapper.Warn(string.Empty, ex.Message);
                return null;
            }
        }
    }

    [TypeGuid("8C13F469-E670-456C-B90C-D3A0BC1C26D8")]
    internal class CoEOnlineService : ICoEOnlineService, ICoEOnlineReadService
    {
        /// <summary>
        /// CoE Commands.
        /// </summary>
        private readonly ETCCoERequestResponse _coeCommand = new ETCCoERequestResponse();
        /// <summary>
        /// Compared against the Seconds component of the elapsed time in WaitService.
        /// </summary>
        private const int SERVICE_TIME_OUT = 5;
        /// <summary>
        /// The item whose value the finished callback updates. Public entry points set it, and the
        /// private transfer methods clear it in their finally blocks.
        /// </summary>
        private IODItemObject _odObject;
        public bool Running { get; set; }

        /// <summary>
        /// Null until an InitService overload succeeds; both transfer methods refuse to run without
        /// it.
        /// </summary>
        private ETCServices _services;
        /// <summary>
        /// Builds the services object from the connector's EtherCAT master and the associated
        /// drive. If auto-configured addressing yields a slave address, it is stored as well. It
        /// returns without change when the connector has no master.
        /// </summary>
        public void InitService(IConnectorEditorFrame parentFrame, int connectorId)
        {
            var driver = parentFrame.GetAssociatedDriveDeviceObject();
            var connector = parentFrame.GetConnector(connectorId, false);
            var connectorMaster = APEnvironment.EtherCATDeviceHelper.GetConnectorECATMaster(connector);
            if (connectorMaster == null)
            {
                return;
            }

            var masterObject = connectorMaster.GetDeviceObject().MetaObject;
            if (masterObject != null)
            {
                _services = new ETCServices
                {
                    SlaveGuid = driver.MetaObject.ObjectGuid,
                    MasterGuid = masterObject.ObjectGuid
                };
            }

            if (APEnvironment.DeviceObjectHelper.IsEtherCATAddressAutoConfig(connectorMaster.GetDeviceObject(), out var portConnector,
                out var bIsThroughGateway)
                && APEnvironment.DeviceObjectHelper.GetEtherCATSlaveAddress(bIsThroughGateway,
                    portConnector, driver, out var wSlaveAddress))
            {
                _services.SlaveAddress = (ushort)wSlaveAddress;
            }
        }

        /// <summary>
        /// Sets up the services directly from known master and slave identifiers and the slave
        /// address.
        /// </summary>
        public void InitService(Guid masterGuid, Guid slaveGuid, ushort SlaveAddress)
        {
            _services = new ETCServices { SlaveGuid = slaveGuid, MasterGuid = masterGuid, SlaveAddress = SlaveAddress };
        }

        /// <summary>
        /// Refuses to close while a transfer is running and returns false. Otherwise it closes and
        /// drops the services and returns true.
        /// </summary>
        public bool CloseService()
        {
            if (Running)
            {
                return false;
            }

            _services?.CloseService();
            _services = null;
            return true;
        }

        /// <summary>
        /// Reads one item into its CurrentValue through ReadOnlineValue. It returns false for a
        /// null item or a null Item, and abortCode holds the hex abort code when the device rejects
        /// the read.
        /// </summary>
        public bool TryReadOnlineValue(ref IODItemObject odObject, IProgressCallback2 progressCallback, out string abortCode)
        {
            abortCode = string.Empty;
            if (odObject == null || odObject.Item == null)
            {
                return false;
            }

            _odObject = odObject;

            return ReadOnlineValue((ushort)_odObject.Item.Index, (byte)_odObject.Item.SubIndex,
                progressCallback, out abortCode);
        }

        /// <summary>
        /// Reads each item in turn. For every failed read, the abort code is prepended to the
        /// tuple's string, e.g. "" plus abort "5030000" gives "5030000". It returns false only for
        /// a null list or a user abort, so failures of single items still give true. With 4 items,
        /// progress reports PROGRESS_TOTAL_ITEMS*1/4 through PROGRESS_TOTAL_ITEMS*4/4.
        /// </summary>
        public bool ReadOnlineValues(ref IList<Tuple<IODItemObject, string>> odObjects,
            IProgressCallback2 progressCallback)
        {
            if (odObjects == null)
            {
                return false;
            }

            var converter = APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true,
                DisplayMode.Hexadecimal);
            var count = 1;
            for (var i = 0; i < odObjects.Count; i++)
            {
                var odObject = odObjects[i];
                var item = odObject.Item1;
                if (progressCallback != null)
                {
                    if (progressCallback.Abortable && progressCallback.Aborting)
                    {
                        return false;
                    }

                    // Index and subindex are converted only to format the progress text.
                    var index = converter.GetInteger(item.Item.Index, TypeClass.T_INT);
                    var subIndex = converter.GetInteger(item.Item.SubIndex, TypeClass.T_SINT);
                    progressCallback.TaskProgressAbsolute(string.Format(CultureInfo.InvariantCulture,
                        Resource.PROGRESS_STEP_CONTENT, index, subIndex), Constants.PROGRESS_TOTAL_ITEMS * count++ / odObjects.Count);
                }

                _odObject = item;
                if (!ReadOnlineValue((ushort) _odObject.Item.Index, (byte) _odObject.Item.SubIndex,
                    progressCallback, out var abortCode))
                {
                    odObjects[i] = Tuple.Create(odObject.Item1, odObject.Item2.Insert(0, abortCode));
                }
            }

            progressCallback?.TaskProgressAbsolute(Resource.PROGRESS_FINISHED_CONTENT, Constants.PROGRESS_TOTAL_ITEMS);
            return true;
        }

        /// <summary>
        /// Sends one SDO read and blocks in WaitService until CoEServiceFinished clears Running. It
        /// returns true only for a completed non-error reply. On SDO_ERROR it reports the first
        /// four bytes of the reply as hex and marks the item with INVALID_VALUE. A timeout or abort
        /// gives false with an empty abortCode.
        /// </summary>
        private bool ReadOnlineValue(ushort uiIndex, byte bySubIndex,
            IProgressCallback progressCallback, out string abortCode)
        {
            abortCode = string.Empty;
            if (_services == null || Running)
            {
                return false;
            }

            try
            {
                _coeCommand.bySDOCommand = ETCCoERequestResponse.CoeSdoCommands.SDO_READ;
                _coeCommand.uiIndex = uiIndex;
                _coeCommand.bySubIndex = bySubIndex;
                // Reset so that CoeReader starts reassembling at offset 0.
                _coeCommand.uiPacketOffset = 0;

                // Set before sending, because the completion callback clears it and WaitService
                // treats the cleared flag as done.
                Running = true;
                var startTime = DateTime.Now;
                if (!_services.SendETCService(
                    OnlineServiceTypes.COE_CMD, _coeCommand,
                    new ETCWriterCallback(CoeWriter), new ETCReaderCallback(CoeReader), CoEServiceFinished))
                {
                    Running = false;
                    return false;
                }

                if (WaitService(startTime, progressCallback))
                {
                    if (_coeCommand.bySDOCommand == ETCCoERequestResponse.CoeSdoCommands.SDO_ERROR)
                    {
                        // BitConverter reads the four bytes in machine byte order; a value of
                        // 0x12345678 becomes the text "12345678".
                        var errorCode = BitConverter.ToUInt32(_coeCommand.byData, 0);
                        abortCode = errorCode.ToString("X", CultureInfo.InvariantCulture);
                        _odObject.CurrentValue = Constants.INVALID_VALUE;
                    }
                    else
                    {
                        return true;
                    }
                }

                return false;
            }
            catch (NoGateWayException)
            {
                // Gateway errors pass through unchanged, while every other exception is wrapped as
                // a communication failure.
                throw;
            }
            catch (Exception ex) when (ex != null)
            {
                throw new CommunicationFailedException(ex.Message, ex);
            }
            finally
            {
                // Clears shared state even on exceptions, so the next call is not blocked by a
                // stale Running flag.
                _odObject = null;
                Running = false;
            }
        }

        /// <summary>
        /// Converts the item's Value to raw bytes and writes them. It returns false for a null
        /// item, a read-only item or an empty conversion.
        /// </summary>
        public bool WriteOnlineValue(IODItemObject odObject, IProgressCallback2 progressCallback,
            out string abortCode)
        {
            abortCode = string.Empty;
            if (odObject == null || odObject.Item == null || !odObject.Item.IsWritable)
            {
                return false;
            }

            _odObject = odObject;

            var buffer = Utility.ConvertToRawData(_odObject.Item.DataType, _odObject.Value);
            if (buffer.Length == 0)
            {
                return false;
            }

            return WriteOnlineValue((ushort)_odObject.Item.Index, (byte)_odObject.Item.SubIndex, buffer, progressCallback, out abortCode);
        }

        /// <summary>
        /// Writes each item in turn and skips items whose value converts to no bytes. A successful
        /// write copies Value into CurrentValue, and a failed one prepends the abort code to the
        /// tuple's string. Return values and progress work as in ReadOnlineValues.
        /// </summary>
        public bool WriteOnlineValues(IList<Tuple<IODItemObject, string>> odObjects,
            IProgressCallback2 progressCallback)
        {
            if (odObjects == null)
            {
                return false;
            }

            var converter = APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true,
                DisplayMode.Hexadecimal);
            var count = 1;
            for (var i = 0; i < odObjects.Count; i++)
            {
                var odObject = odObjects[i];
                var item = odObject.Item1;
                if (progressCallback != null)
                {
                    if (progressCallback.Abortable && progressCallback.Aborting)
                    {
                        return false;
                    }

                    var index = converter.GetInteger(item.Item.Index, TypeClass.T_INT);
                    var subIndex = converter.GetInteger(item.Item.SubIndex, TypeClass.T_SINT);
                    progressCallback.TaskProgressAbsolute(string.Format(CultureInfo.InvariantCulture,
                        Resource.PROGRESS_STEP_CONTENT, index, subIndex), Constants.PROGRESS_TOTAL_ITEMS * count++ / odObjects.Count);
                }

                _odObject = item;
                var byData = Utility.ConvertToRawData(_odObject.Item.DataType, _odObject.Value);
                if (byData.Length != 0)
                {
                    if (!WriteOnlineValue((ushort) _odObject.Item.Index, (byte) _odObject.Item.SubIndex, byData,
                        progressCallback, out var abortCode))
                    {
                        odObjects[i] = Tuple.Create(odObject.Item1, odObject.Item2.Insert(0, abortCode));
                    }
                    else
                    {
                        item.CurrentValue = item.Value;
                    }
                }
            }

            progressCallback?.TaskProgressAbsolute(Resource.PROGRESS_FINISHED_CONTENT, Constants.PROGRESS_TOTAL_ITEMS);

            return true;
        }

        /// <summary>
        /// Sends one SDO write, which may span several packets, and waits for it to complete. Its
        /// results and cleanup match ReadOnlineValue, except that the item is not marked invalid on
        /// error.
        /// </summary>
        private bool WriteOnlineValue(ushort uiIndex, byte bySubIndex, byte[] byData,
            IProgressCallback progressCallback, out string abortCode)
        {
            abortCode = string.Empty;
            if (_services == null || Running)
            {
                return false;
            }

            try
            {
                _coeCommand.bySDOCommand = ETCCoERequestResponse.CoeSdoCommands.SDO_WRITE;
                _coeCommand.uiIndex = uiIndex;
                _coeCommand.bySubIndex = bySubIndex;
                _coeCommand.uiCompleteDataSize = (ushort) byData.Length;
                // The first packet carries at most 255 bytes; CoeReader sizes the rest. For 600
                // bytes, this sends 255 now and 255 and 90 later.
                _coeCommand.byPacketSize = byData.Length > 0xFF ? (byte) 0xFF : (byte) byData.Length;
                _coeCommand.uiPacketOffset = 0;
                _coeCommand.byData = byData;

                Running = true;
                var startTime = DateTime.Now;
                if (!_services.SendETCService(
                    OnlineServiceTypes.COE_CMD, _coeCommand,
                    new ETCWriterCallback(CoeWriter), new ETCReaderCallback(CoeReader), CoEServiceFinished))
                {
                    Running = false;
                    return false;
                }

                if (WaitService(startTime, progressCallback))
                {
                    if (_coeCommand.bySDOCommand == ETCCoERequestResponse.CoeSdoCommands.SDO_ERROR)
                    {
                        var errorCode = BitConverter.ToUInt32(_coeCommand.byData, 0);
                        abortCode = errorCode.ToString("X", CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        return true;
                    }
                }

                return false;
            }
            catch (NoGateWayException)
            {
                throw;
            }
            catch (Exception ex) when (ex != null)
            {
                throw new CommunicationFailedException(ex.Message, ex);
            }
            finally
            {
                _odObject = null;
                Running = false;
            }
        }

        /// <summary>
        /// Serialises the request as: command, a zero byte, index, subindex, a zero byte, total
        /// size and packet offset. Writes then add the packet size and that slice of byData, and
        /// other commands add a single zero byte. It is called for the first send and for each
        /// re-send from CoeReader.
        /// </summary>
        private void CoeWriter(IDataNodeWriter writer, ETCOnlineService etcService)
        {
            if (!(etcService.Service is ETCCoERequestResponse) || writer == null)
            {
                return;
            }

            var command = etcService.Service as ETCCoERequestResponse;
            writer.Write((byte)command.bySDOCommand);
            writer.Write((byte)0);
            writer.Write(command.uiIndex);
            writer.Write(command.bySubIndex);
            writer.Write((byte)0);
            writer.Write(command.uiCompleteDataSize);
            writer.Write(command.uiPacketOffset);
            if (command.bySDOCommand == ETCCoERequestResponse.CoeSdoCommands.SDO_WRITE)
            {
                writer.Write(command.byPacketSize);
                if (command.byPacketSize > 0)
                {
                    writer.Write(command.byData, (int)command.uiPacketOffset, (int)command.byPacketSize);
                }
            }
            else
            {
                writer.Write((byte)0);
            }
        }

        /// <summary>
        /// Parses a reply in the same layout CoeWriter uses. When more data remains, it advances
        /// the request's offset, re-sends the same service and returns false. Otherwise it stores
        /// the final command and size and returns true. Any parse exception turns the request into
        /// SDO_ERROR with size 0.
        /// </summary>
        private bool CoeReader(IServiceTagReader reader, ETCOnlineService etcService)
        {
            if (!(etcService.Service is ETCCoERequestResponse command))
            {
                return false;
            }

            try
            {
                // The reply command and offsets stay in locals, so the request's own offset and
                // packet size still describe what was sent.
                var bySDOCommand =
                    (ETCCoERequestResponse.CoeSdoCommands)reader.ReadByte();
                reader.ReadByte();
                command.uiIndex = reader.ReadUShort();
                command.bySubIndex = reader.ReadByte();
                reader.ReadByte();
                var uiCompleteDataSize = reader.ReadUShort();
                var uiPacketOffset = reader.ReadUShort();
                var byPacketSize = reader.ReadByte();
                // Reads whatever remains after the fixed header as packet data.
                var byData = reader.ReadBytes();
                if (bySDOCommand == ETCCoERequestResponse.CoeSdoCommands.SDO_READ_RESPONSE)
                {
                    // The first segment allocates the full buffer. Later segments fill the same
                    // array, which relies on segments arriving in offset order.
                    if(uiPacketOffset == 0)
                    {
                        command.byData = new byte[uiCompleteDataSize];
                    }

                    // A segment that would overrun the buffer is skipped instead of copied.
                    if (command.byData.Length >= uiPacketOffset + byPacketSize)
                    {
                        Buffer.BlockCopy(byData, 0, command.byData, uiPacketOffset, byPacketSize);
                    }

                    // Example for 300 bytes: the reply at offset 0 with 255 bytes requests offset
                    // 255, and the reply at offset 255 with 45 bytes reaches 300, so the loop
                    // stops.
                    if (uiCompleteDataSize > uiPacketOffset + byPacketSize)
                    {
                        command.uiPacketOffset += byPacketSize;
                        _services.SendAsyncService(etcService);
                        return false;
                    }
                }

                if (bySDOCommand == ETCCoERequestResponse.CoeSdoCommands.SDO_WRITE_RESPONSE)
                {
                    // Uses the request's own offset and packet size to decide whether more data
                    // remains to send. For 600 bytes: 0+255<600 gives offset 255 with size 255,
                    // 255+255<600 gives offset 510 with size 90, and 510+90 stops.
                    if (command.uiPacketOffset + command.byPacketSize < command.uiCompleteDataSize)
                    {
                        command.uiPacketOffset += command.byPacketSize;
                        var size = (ushort) (command.uiCompleteDataSize - command.uiPacketOffset);
                        if (size > 0xFF)
                        {
                            size = 0xFF;
                        }

                        command.byPacketSize = (byte) size;
                        _services.SendAsyncService(etcService);
                        return false;
                    }
                }

                // The error payload is copied into byData so that the waiting method can decode
                // the abort code from its first four bytes.
                if (bySDOCommand == ETCCoERequestResponse.CoeSdoCommands.SDO_ERROR)
                {
                    command.byData = new byte[uiCompleteDataSize];
                    if (command.byData.Length >= uiPacketOffset + byPacketSize)
                    {
                        Buffer.BlockCopy(byData, 0, command.byData, uiPacketOffset, byPacketSize);
                    }
                }

                // Updated last, so that the waiting method sees the final command only after
                // segmentation has finished.
                command.uiCompleteDataSize = uiCompleteDataSize;
                command.bySDOCommand = bySDOCommand;
            }
            catch (Exception ex) when (ex != null)
            {
                // With SDO_ERROR set here, the waiting method reads byData as an abort code.
                command.uiCompleteDataSize = 0;
                command.bySDOCommand = ETCCoERequestResponse.CoeSdoCommands.SDO_ERROR;
            }

            return true;
        }

        /// <summary>
        /// Runs when the service ends. For read or write responses it converts byData into text in
        /// _odObject.CurrentValue, and conversion errors are logged without being thrown. It always
        /// clears Running when the result carries a CoE request, and that releases WaitService.
        /// </summary>
        private void CoEServiceFinished(IAsyncResult result)
        {
            if(result == null || !(result.AsyncState is ETCOnlineService etcService))
            {
                return;
            }

            if (!(etcService.Service is ETCCoERequestResponse command))
            {
                return;
            }

            if (command.bySDOCommand == ETCCoERequestResponse.CoeSdoCommands.SDO_READ_RESPONSE
                || command.bySDOCommand == ETCCoERequestResponse.CoeSdoCommands.SDO_WRITE_RESPONSE)
            {
                if (_odObject != null)
                {
                    try
                    {
                        if (!string.IsNullOrEmpty(_odObject.Item.DataType))
                        {
                            var iType = ETCHelper.GetCompiledType(_odObject.Item.DataType);
                            var buffer = command.byData;
                            if (iType != null)
                            {
                                // Appends a terminating zero to strings that lack one before the
                                // buffer is resized below.
                                if (iType.Class == TypeClass.T_STRING && buffer[buffer.Length - 1] != 0)
                                {
                                    var tmpBuffer = new byte[buffer.Length + 1];
                                    buffer.CopyTo(tmpBuffer, 0);
                                    buffer = tmpBuffer;
                                }

                                //Validate the data size
                                var tmpSize = iType.Size(null);
                                // Pads with zeros or truncates the buffer to the compiled type's
                                // size, so the conversion gets the byte count it expects.
                                if (buffer.Length != tmpSize)
                                {
                                    var tmpBuffer = new byte[tmpSize];
                                    var len = Math.Min(buffer.Length, tmpSize);
                                    Buffer.BlockCopy(buffer, 0, tmpBuffer, 0, len);
                                    buffer = tmpBuffer;
                                }
                            }

                            var value = Utility.ConvertRawData(_odObject.Item.DataType, buffer, true);
                            // Non-string results are formatted with the invariant culture, so the
                            // stored text does not depend on the user's locale.
                            _odObject.CurrentValue = value is string ? value as string : Convert.ToString(value, CultureInfo.InvariantCulture);
                        }
                    }
                    catch (Exception ex) when (ex != null)
                    {
                        APEnvironment.LogWrapper.Error(this.ToTypeFullName(), ex.Message);
                    }
                }
            }

            Running = false;
        }

        /// <summary>
        /// Pumps the message loop while polling Running, which keeps the UI responsive without a
        /// separate thread. It returns true when the callback has cleared Running. It returns false
        /// when the user aborts or when the Seconds component of the elapsed time exceeds
        /// SERVICE_TIME_OUT.
        /// </summary>
        private bool WaitService(DateTime startTime, IProgressCallback progressCallback)
        {
            while (true)
            {
                // Callbacks that are marshalled to the UI thread can only run while messages are
                // pumped here.
                Application.DoEvents();
                if (progressCallback != null && progressCallback.Abortable && progressCallback.Aborting)
                {
                    break;
                }

                if ((DateTime.Now - startTime).Seconds > SERVICE_TIME_OUT)
                {
                    break;
                }

                if (!Running)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
