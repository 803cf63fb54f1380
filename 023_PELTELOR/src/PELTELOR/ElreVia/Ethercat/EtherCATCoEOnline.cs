/*
 * Shows the CoE object dictionary of an EtherCAT slave in a tree table and reads and writes entry
 * values through the online services. The offline dictionary comes from the device description,
 * XML first and EDS if that is empty. The online dictionary is built by a chain of mailbox
 * SDO-information requests, where MailboxServiceFinished sends the next request from each response
 * until the index list is used up, then reads enumeration texts and fills the tree. Value reads
 * and writes wait in readWriteQueue, which a 10 ms timer drains one entry at a time while the
 * online application runs; _currentNode marks the request in flight, and CoEServiceFinished clears
 * it. IsHidden creates and removes the timers, and the first UpdateView builds the model that
 * FillNodes and the tree handlers use.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Buffer = System.Buffer;

using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceEditorEthercat;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Ethercat
{
    /// <summary>
    /// Editor to show and modify CoE Parameters of a device description.
    /// </summary>
    [AssociatedOnlineHelpTopic("core_EtherCAT_Configuration_Editor.chm::/_ecat_edt_slave_coe_online.htm")]
    public class EtherCATCoEOnline : UserControl, IEditorPage, IVisibleEditor, IEditorPageAppearance2, IEditorPageAppearance
    {
        /// <summary>
        /// Collects SDO-information fragments across mailbox responses; null means no fragmented
        /// response is in progress. The first fragment is held whole and each later one without its
        /// first 6 bytes.
        /// </summary>
        byte[] _responseData = null;
        /// <summary>
        /// Index list from the AllObjects OD list response. Objects are described in this order,
        /// and the number of entries in _dictDescriptions is the position of the next index to
        /// request.
        /// </summary>
        ETCStructCanSdoInfoODList _AllObjects = null;
        /// <summary>
        /// Object whose subindexes are being walked during the online upload; its CurrentSubIndex
        /// and MaxSubIndex decide the next entry request.
        /// </summary>
        ETCStructCanSdoInfoObjectDescription _currentDescription = null;
        /// <summary>
        /// Progress operation of the online upload, non-null while it runs. Timeout, the tick
        /// handler and MailboxServiceFinished check its Aborting flag.
        /// </summary>
        IProgressCallback _cb = null;
        /// <summary>
        /// Set while _readTimer_Tick runs, so a nested tick returns at once instead of dequeuing a
        /// second request.
        /// </summary>
        bool _bRecursion = false;
        /// <summary>
        /// Queue entry whose SDO read or write is in flight. The tick handler starts nothing new
        /// while it is set, and CoEServiceFinished clears it after updating the node.
        /// </summary>
        StackSdoObject _currentNode = null;
        EthercatSDOSelectModel _model = null;
        /// <summary>
        /// Set by the first UpdateView; later calls only queue missing values instead of rebuilding
        /// the model.
        /// </summary>
        bool _bFirstCreate = false;
        /// <summary>
        /// Sends CoE and mailbox requests. PrepareService creates it, and each request method calls
        /// PrepareNodes first while it is still null.
        /// </summary>
        IETCServices _services = null;
        bool _bIsHidden = false;
        /// <summary>
        /// True while the timers exist and the model's handlers are attached, so IsHidden creates
        /// them once per show; hiding and OnHandleDestroyed reset it.
        /// </summary>
        bool _bEventSet = false;
        /// <summary>
        /// Ticks every 10 ms to start the next queued SDO request.
        /// </summary>
        System.Windows.Forms.Timer _readTimer = null;
        /// <summary>
        /// 10 s limit for mailbox requests. MailboxWriter starts it and MailboxServiceFinished
        /// stops it, so a response that never arrives ends the upload through Timeout.
        /// </summary>
        System.Windows.Forms.Timer _watchdog = null;
        private IContainer components = null;
        private TreeTableView _parametersTree;
        public Button btnRead;
        private CheckBox _ckbAutoUpdate;
        private RadioButton _rbOffline;
        private RadioButton _rbOnline;
        /// <summary>
        /// Result of the online upload: each described object mapped to its entry descriptions in
        /// the order they arrived.
        /// </summary>
        LDictionary<ETCStructCanSdoInfoObjectDescription, LList<ETCStructCanSdoInfoEntryDescription>> _dictDescriptions = new LDictionary<ETCStructCanSdoInfoObjectDescription, LList<ETCStructCanSdoInfoEntryDescription>>();
        LList<SDOSelectNode> _liAllNodes = new LList<SDOSelectNode>();
        /// <summary>
        /// Pending value reads and writes, started one at a time by _readTimer_Tick.
        /// </summary>
        Queue<StackSdoObject> readWriteQueue = new Queue<StackSdoObject>();
        /// <summary>
        /// Enumeration entries still to read, each packed as data-type index shifted left 8 bits
        /// plus subindex; the head is the one in flight. Example: index 0x800, subindex 2 is stored
        /// as 0x80002.
        /// </summary>
        LList<UInt32> _liEnumsRead = new LList<uint>();
        /// <summary>
        /// Offline dictionary from the device description, keyed by object index. In each list the
        /// first item is the object root and the rest are its subindexes, which FillNodes relies
        /// on.
        /// </summary>
        LDictionary<UInt32, LList<SDOITEM>> _sdoOffline = new LDictionary<UInt32, LList<SDOITEM>>();
        /// <summary>
        /// Same layout, built from the online upload. It stays filled, so selecting online again
        /// reuses it without a new upload.
        /// </summary>
        LDictionary<UInt32, LList<SDOITEM>> _sdoOnline = new LDictionary<UInt32, LList<SDOITEM>>();
        /// <summary>
        /// One request object reused by every SDO read and write started here, so its fields are
        /// overwritten per request. The queue starts a new value request only after _currentNode
        /// has been cleared.
        /// </summary>
        ETCCoERequestResponse coeCommand = new ETCCoERequestResponse();
        
        /// <inheritdoc />
        public EtherCATCoEOnline()
        {
            // Only builds the controls; the model, dictionaries and timers are created later
            // through IsHidden and UpdateView.
            InitializeComponent();
        }

        ///<inheritdoc />
        protected override void OnHandleDestroyed(EventArgs e)
        {
            // Stops both timers and removes their handlers so no tick runs against a control
            // without a window. _bEventSet is reset so a later show creates them again.
            if (_readTimer != null)
            {
                _readTimer.Stop();
                _readTimer.Tick -= _readTimer_Tick;
            }
            if (_watchdog != null)
            {
                _watchdog.Stop();
                _watchdog.Tick -= new EventHandler(_watchdog_Tick);
            }
            if (_model != null)
                _model.DetachEventHandlers();
            _bEventSet = false;
            base.OnHandleDestroyed(e);
        }

        ////////////////////////////////interface IEditorPage//////////////////////////////

        /// <summary>
        /// The name of the page (normally used by a site for a tab title).
        /// </summary>
        /// <value>Page name.</value>
        public string PageName { get { return Strings.EtherCATCoEOnlinePageName; } }

        /// <summary>
        /// The icon that should be used in the Icon property in the tab page when EditorPage is used for
        /// a TabPage.
        /// </summary>
        /// <value>Page icon</value>
        public Icon Icon
        {
            get { return null; }
        }

        public Control Control => this;

        public bool HasOnlineMode => true;

        /// <summary>
        /// A page identifier that can be used by the editor to decide which page to show.
        /// </summary>
        public string PageIdentifier
        {
            get { return "EthercatCoEOnlinePage"; }
        }

        /// <summary>
        /// Provides access to the parent EticherCAT slave editor.
        /// </summary>
        internal EthercatSlaveConnectorEditor Editor { get; set; }

        /// <summary>
        /// Provides access to the parent EticherCAT slave editor.
        /// </summary>
        public IConnectorEditorFrame ConnectorEditorFrame { get; set; }

        /// <summary>
        /// ID of the connector used by this page.
        /// </summary>
        public int ConnectorId { get; set; }

        /// <summary>
        /// Notifies a editor page that the underlying device objects have changed.
        /// Not used by this editor.
        /// </summary>
        public void Reload()
        {
        }

        /// <summary>
        /// Rebuilds the tree from the online or the offline dictionary. Each non-empty list becomes
        /// one root node from item 0, with children from the remaining items. After sorting and
        /// fitting the columns, it queues reads for visible nodes that have no value yet.
        /// </summary>
        internal void FillNodes(bool bOnline)
        {
            LDictionary<uint, LList<SDOITEM>> sdos;
            if (bOnline)
                sdos = _sdoOnline;
            else
                sdos = _sdoOffline;
            // A null dictionary leaves the current tree untouched.
            if (sdos == null)
                return;

            _liAllNodes.Clear();

            _model.ClearAll();
			
            try
            {
                // BeginUpdate is paired with EndUpdate in finally, so the view repaints once and
                // is not left suspended if adding a node throws.
                _model.View.BeginUpdate();
                foreach (LList<SDOITEM> li in sdos.Values)
                {
                    if (li.Count == 0)
                        continue;

                    SDOSelectNode rootNode = null;
                    // first entry is the root item
                    for (int i = 0; i < li.Count; i++)
                    {
                        SDOITEM selItem = li[i];
                        if (i == 0)
                        {
                            // Children added in the else branch attach to this root, which works
                            // because item 0 is the object itself.
                            rootNode = _model.AddSDORootNode(li[0]);
                            // added for the value converter
                            rootNode.ConverterToIec = GlobalOptionsHelper.GetCurrentConverterToIEC();
                            _liAllNodes.Add(rootNode);
                        }
                        else
                        {
                            SDOSelectNode childNode = _model.AddSDOChild(selItem, rootNode);
                            childNode.ConverterToIec = GlobalOptionsHelper.GetCurrentConverterToIEC();
                            _liAllNodes.Add(childNode);
                        }
                    }
                }
                if (sdos.Count > 0)
                    _model.Sort(null, true, new SDOSourceComparer());
            }
            finally
            {
                _model.View.EndUpdate();
            }            
            AdjustColumnWidths();
            // Existing values are kept; with bRefresh false only nodes without a current value are
            // queued.
            CollectMissingOnlineValues(false);
        }

        /// <summary>
        /// Notifies the editor page that the underlying device objects have changed.
        /// </summary>
        /// <seealso cref="Reload"/>
        public void UpdateView()
        {
            // After the first call, showing the page again only queues reads for visible nodes
            // lacking a value; the dictionary and model are kept.
            if (_bFirstCreate)
            {
                CollectMissingOnlineValues(false);
                return;
            }
            _bFirstCreate = true;
            // Both source buttons are disabled when the description has no SDO information, which
            // leaves the offline default selected.
            bool hasSdoInfo = Editor.XmlHelper.HasSdoInfo();
            _rbOffline.Enabled = hasSdoInfo;
            _rbOnline.Enabled = hasSdoInfo;

            _model = new EthercatSDOSelectModel(this._parametersTree, true);

            _parametersTree.Model = _model;
            // The XML object directory is tried first, and an empty one falls back to the EDS
            // directory. A null result from either leaves the tree empty and skips PrepareNodes.
            _sdoOffline = Editor.XmlHelper.CreateObjectDirectoryFromXML();
            if (_sdoOffline == null)
                return;
            if (_sdoOffline.Count == 0)
            {
                _sdoOffline = Editor.XmlHelper.CreateObjectDirectoryFromEDS();
                if (_sdoOffline == null)
                    return;
            }
            PrepareNodes();
        }

        /// <summary>
        /// Creates the online service for the associated device and the master connector, starts
        /// the value timer, sets the slave address, and fills the tree for the selected source.
        /// Without a master connector device, no service is created here and the timer is not
        /// started.
        /// </summary>
        internal void PrepareNodes()
        {
            IDeviceObject slaveDevice = Editor.GetHost().Object as IDeviceObject;
            IDeviceObject hostDevice = ConnectorEditorFrame.GetAssociatedDeviceObject(false);

            IConnector headConnector = Editor.GetConnectorMaster();

            IMetaObject metaObjectMaster = null;
            if (headConnector != null)
                metaObjectMaster = headConnector.GetDeviceObject().MetaObject;
            if (metaObjectMaster != null)
            {
                // The associated device's GUID is passed as the slave and the master connector's
                // device GUID as the master. _readTimer must already exist, which IsHidden ensures
                // by creating it before UpdateView.
                PrepareService(hostDevice.MetaObject.ObjectGuid, metaObjectMaster.ObjectGuid, slaveDevice);
                _readTimer.Start();
            }
            // With no master connector, or no auto-config parameter on it, the slave address is
            // not set here.
            IParameter autoConfigEnabled = headConnector?.HostParameterSet.GetParameter((long)ETCConstants.ETC_AUTOCONFIG);
            if (autoConfigEnabled != null)
            {
                int iAutoConfig;
                int.TryParse(autoConfigEnabled.Value, out iAutoConfig);
                // Bit 0 of the auto-config value chooses the address source. A value that fails to
                // parse counts as 0, so the configured physical address is used.
                if ((iAutoConfig & 1) != 0 )                //AutoConfig active
                {
                    IMetaObject slaveMoMaster = ConnectorEditorFrame.GetAssociatedDeviceObject(false).MetaObject;
                    if (slaveMoMaster != null)
                    {
                        // Example: an auto address of 3 gives slave address 1004.
                        _services.SlaveAddress = (ushort)(ETCHelper.CalculateAutoAddress(slaveMoMaster.ObjectGuid, slaveMoMaster.ProjectHandle) + 1001);
                    }
                }
                else
                {
                    string strAddress = ConnectorEditorFrame.GetConnector(ConnectorId, false).HostParameterSet.GetParameter((long)ETCConstants.ETC_PHYSADRPARAADR)?.Value;
                    if (!string.IsNullOrEmpty(strAddress))
                    {
                        ushort uiAdr;
                        // A value that does not parse as a ushort leaves uiAdr at 0, and 0 is
                        // assigned.
                        ushort.TryParse(strAddress, out uiAdr);
                        _services.SlaveAddress = uiAdr;
                    }
                }
            }
            FillNodes(_rbOnline.Checked);
        }

        /// <summary>
        /// Notifies the editor page that the Save command is initiated.
        /// </summary>
        /// <inheritdoc cref="IEditorPage.Save"/>
        public void Save(bool bCommit)
        {
            // Modifications are made only online
        }

        /// <summary>
        /// Fits each column of the tree to its content.
        /// </summary>
        void AdjustColumnWidths()
        {
            for (int i = 0; i < _parametersTree.Columns.Count; ++i)
            {
                _parametersTree.AdjustColumnWidth(i, true);
            } 
        }

        /// <summary>
        /// Picks the service implementation: a custom class named in the device's online settings
        /// if one is defined, otherwise the standard ETCServices. ETCServices is also used when
        /// reading the setting throws OnlineSettingsException, which is reported first. Both GUIDs
        /// are then set on whichever service was chosen.
        /// </summary>
        public void PrepareService(Guid guidSlave, Guid GuidMaster, IDeviceObject hostDevice)
        {
            try
            {
                object customizedService = OnlineSettings.CreateCustomClassInstance("customized-etcservices", hostDevice);

                if (customizedService != null)
                {
                    _services = customizedService as IETCServices;
                }
                else
                {
                    _services = new ETCServices();
                }
            }
            catch (OnlineSettingsException ex)
            {
                APEnvironment.MessageService.Error("Created standard etc service because of error in device description '" + ex.m_dev.DeviceInfo.Name + "':\n" + ex.Message, "SafetyParameterOnlineException");
                _services = new ETCServices();
            }
            _services.SlaveGuid = guidSlave;
            _services.MasterGuid = GuidMaster;
        }

        /// <summary>
        /// Serializes a CoE request into the service tag in this order: command, reserved byte,
        /// index, subindex, reserved byte, total size and packet offset. A write then adds the
        /// packet length and data, and any other command adds a single zero length byte. CoeReader
        /// parses responses in the same field order.
        /// </summary>
        void CoeWriter(IDataNodeWriter writer, IETCOnlineService etcService)
        {
            ETCCoERequestResponse coeService = etcService.Service as ETCCoERequestResponse;
            if (coeService != null && writer != null)
            {
                writer.Write((byte)coeService.bySDOCommand);
                writer.Write((byte)0);                              //Reserved

                writer.Write(coeService.uiIndex);
                writer.Write(coeService.bySubIndex);
                writer.Write((byte)0);                              //Reserved

                writer.Write(coeService.uiCompleteDataSize);
                writer.Write(coeService.uiPacketOffset);
                if (coeService.bySDOCommand == ETCCoERequestResponse.ETCCoESDOCommands.SDOWRITE)
                {
                    writer.Write(coeService.byPacketSize);
                    if (coeService.byPacketSize > 0)
                    {
                        byte[] byActData = new byte[coeService.byPacketSize];
                        // Only the current segment is sent, taken from byData at uiPacketOffset.
                        // Example: 600 bytes at offset 255 with packet size 255 sends bytes 255 to
                        // 509.
                        Buffer.BlockCopy(coeService.byData, coeService.uiPacketOffset, byActData, 0, coeService.byPacketSize);
                        writer.Write(byActData);
                    }
                }
                else
                    writer.Write((byte)0);
            }
        }

        /// <summary>
        /// Parses a CoE response into the request object. Returns false when it has already sent
        /// the next segment of a segmented read or write, and true once the exchange ends with a
        /// result or an error. A parse exception turns the request into an SDOERROR with size 0.
        /// </summary>
        bool CoeReader(IServiceTagReader reader, IETCOnlineService etcService)
        {
            ETCCoERequestResponse coeService = etcService?.Service as ETCCoERequestResponse;
            if (coeService == null)
                return false;
            try
            {
                ETCCoERequestResponse.ETCCoESDOCommands sdoCommand = (ETCCoERequestResponse.ETCCoESDOCommands)reader.ReadByte();
                // Reserved byte, read and discarded to keep the field positions.
                reader.ReadByte();

                coeService.uiIndex = reader.ReadUShort();
                coeService.bySubIndex = reader.ReadByte();
                reader.ReadByte();

                uint uiCompleteSize = reader.ReadUShort();
                ushort uiOffset = reader.ReadUShort();
                byte byPackSize = reader.ReadByte();

                // All remaining bytes are read, but only byPackSize of them are copied below.
                byte[] byData = reader.ReadBytes();
                if (sdoCommand == ETCCoERequestResponse.ETCCoESDOCommands.SDOREADRESPONSE)
                {
                    // The buffer is allocated to the total size at the first segment, offset 0,
                    // and later segments fill it in place. A segment that would run past its end
                    // is not copied.
                    if (uiOffset == 0)
                        coeService.byData = new byte[uiCompleteSize];

                    if (coeService.byData.Length >= (uiOffset + byPackSize))
                        Buffer.BlockCopy(byData, 0, coeService.byData, uiOffset, byPackSize);

                    // Example: 600 bytes arrive as 255 at offset 0, 255 at offset 255, then 90 at
                    // offset 510. The first two responses re-send the request with the offset
                    // advanced, and the third ends the loop because 600 is not greater than 600.
                    if (uiCompleteSize > (uiOffset + byPackSize))
                    {
                        coeService.uiPacketOffset += byPackSize;
                        _services.SendAsyncService(etcService);
                        return false;
                    }
                }
                if (sdoCommand == ETCCoERequestResponse.ETCCoESDOCommands.SDOWRITERESPONSE)
                {

                    // Example: writing 600 bytes starts with 255 at offset 0. Responses move it to
                    // offset 255 with 255 bytes, then to offset 510 with 90 bytes. The response
                    // after that finishes because 510 plus 90 is not below 600.
                    if ((coeService.uiPacketOffset + coeService.byPacketSize) < coeService.uiCompleteDataSize)
                    {
                        coeService.uiPacketOffset += coeService.byPacketSize;

                        ushort uiRestData = (ushort)(coeService.uiCompleteDataSize - coeService.uiPacketOffset);
                        uiRestData = Math.Min(uiRestData, (ushort)255);   //max packetsize is 255
                        coeService.byPacketSize = (byte)uiRestData;

                        _services.SendAsyncService(etcService);
                        return false;
                    }

                }
                if (sdoCommand == ETCCoERequestResponse.ETCCoESDOCommands.SDOERROR)
                {
                    // An error payload is kept in a new buffer so CoEServiceFinished can read the
                    // abort code from its first 4 bytes.
                    coeService.byData = new byte[uiCompleteSize];
                    if (coeService.byData.Length >= (uiOffset + byPackSize))
                        Buffer.BlockCopy(byData, 0, coeService.byData, uiOffset, byPackSize);
                }
                // Written back so CoEServiceFinished sees the final command and total size.
                coeService.uiCompleteDataSize = (ushort)uiCompleteSize;
                coeService.bySDOCommand = sdoCommand;
            }
            catch
            {
                coeService.uiCompleteDataSize = 0;
                coeService.bySDOCommand = ETCCoERequestResponse.ETCCoESDOCommands.SDOERROR;
            }
            return true;
        }

        /// <summary>
        /// Completion handler for CoE reads and writes. It reports errors, continues the
        /// enumeration-text reads started after the online upload, and converts read data into the
        /// current node's value. At the end it refreshes that node and clears _currentNode so the
        /// timer can start the next queued request.
        /// </summary>
        void CoEServiceFinished(IAsyncResult result)
        {
            if (result == null)
                return;
            IETCOnlineService etcService = result.AsyncState as IETCOnlineService;
            if (etcService != null)
            {
                ETCCoERequestResponse resp = etcService.Service as ETCCoERequestResponse;
                if (resp != null)
                {
                    if (resp.bySDOCommand == ETCCoERequestResponse.ETCCoESDOCommands.SDOERROR)
                    {
                        // The message shows index, subindex and the abort code in hex; the abort
                        // code is the first 4 bytes of the error payload.
                        string errorMessage = string.Format(Strings.ErrorSdoService, resp.uiIndex.ToString("X"), resp.bySubIndex.ToString("X"), BitConverter.ToUInt32(resp.byData,0).ToString("X"));
                        IDeviceObject associatedDevice = ConnectorEditorFrame.GetAssociatedDeviceObject(false);

                        EtherCATMessage message = new EtherCATMessage(errorMessage, Severity.Warning, associatedDevice.MetaObject.ObjectGuid, 0);
                        APEnvironment.MessageStorage.AddMessage(EtherCATMessageCategory.Instance, message);

                        // A failed read shows "---" in place of a value; write-only nodes keep
                        // theirs.
                        if (_currentNode != null && !_currentNode.Node.WriteOnly)
                            _currentNode.Node.CurrentValue = "---";
 
                        // Indexes 0x800 to 0xFFF are the enumeration data types queued in
                        // _liEnumsRead. A failed read of one is dropped and the chain moves on,
                        // or, once none remain, fills the online tree and ends the progress.
                        if (resp.uiIndex >= 0x800 && resp.uiIndex <= 0xFFF)
                        {
                            _liEnumsRead.RemoveAt(0);
                            if (_liEnumsRead.Count > 0)
                            {
                                UInt32 uiValue = _liEnumsRead[0];
                                ReadOnlineValue((ushort)(uiValue >> 8), (byte)(uiValue & 0x00ff));
                            }
                            else
                            {
                                FillNodes(true);
                                FinishCallBack();
                            }
                        }
                    }
                    if (resp.bySDOCommand == ETCCoERequestResponse.ETCCoESDOCommands.SDOREADRESPONSE)
                    {
                        if (resp.uiIndex >= 0x800 && resp.uiIndex <= 0xFFF)
                        {
                            _liEnumsRead.RemoveAt(0);
                            // Subindex 0 holds the number of enumeration values, and subindexes 1
                            // to that number are queued behind the rest, skipping duplicates.
                            // Example: index 0x800 with a count of 3 queues 0x80001, 0x80002 and
                            // 0x80003.
                            if (resp.bySubIndex == 0)
                            {
                                if (resp.byData.Length > 0)
                                {
                                    byte totalWords = resp.byData[0];
                                    for (int i = 1; i <= totalWords; ++i)
                                    {
                                        UInt32 uiAdr = resp.uiIndex;
                                        uiAdr <<= 8;
                                        uiAdr += (UInt32)i;
                                        if (!_liEnumsRead.Contains(uiAdr))
                                            _liEnumsRead.Add(uiAdr);
                                    }
                                }
                            }
                            else
                            {
                                // A value entry is a 4-byte integer followed by ASCII text. The
                                // pair is added to the enum texts of each online item whose data
                                // type is this index.
                                if (resp.byData.Length > 4)
                                {
                                    int iValue = BitConverter.ToInt32(resp.byData, 0);
                                    string sEnum = ASCIIEncoding.ASCII.GetString(resp.byData, 4, resp.byData.Length - 4);
                                    foreach (LList<SDOITEM> li in _sdoOnline.Values)
                                    {
                                        foreach (SDOITEM item in li)
                                        {
                                            if (item.wDataType == resp.uiIndex)
                                                item.htEnumTexts.Add(iValue, sEnum);
                                        }
                                    }
                                }
                            }
                            if (_liEnumsRead.Count > 0)
                            {
                                UInt32 uiValue = _liEnumsRead[0];
                                ReadOnlineValue((ushort)(uiValue >> 8), (byte)(uiValue & 0x00ff));
                            }
                            else
                            {
                                FillNodes(true);
                                FinishCallBack();
                            }
                            // Enumeration reads return here and skip the node refresh below.
                            return;
                        }
                        if (_currentNode != null)
                        {
                            try
                            {
                                // Bit types are read as BYTE. The type name is parsed through the
                                // language model into a compiled type, whose class and size steer
                                // the conversion.
                                string sDataType = _currentNode.Node.ItemData.sDataType.ToUpperInvariant();
                                if (!string.IsNullOrEmpty(sDataType))
                                {
                                    if (sDataType.StartsWith("BIT"))
                                        sDataType = "BYTE";
                                    IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(sDataType, false, false, false, false);
                                    ICompiledType type = APEnvironment.LanguageModelMgr.CreateParser(scanner).ParseTypeDeclaration();

                                    byte[] rawData = resp.byData;

                                    object val = null;
                                    if (type != null)
                                    {
                                        // A trailing NULL is sometimes missing
                                        if (type.Class == TypeClass.String && rawData[rawData.Length - 1] != 0)
                                        {
                                            var newRawData = new byte[rawData.Length + 1];
                                            rawData.CopyTo(newRawData, 0);
                                            rawData = newRawData;
                                        }

                                        // Data is zero-padded or cut to the type's size. Example:
                                        // a UDINT of size 4 received as 2 bytes becomes 4 bytes
                                        // with the upper 2 zero; 6 bytes would be cut to 4.
                                        int exectedDataLength = type.Size(null);
                                        if (rawData.Length != exectedDataLength)
                                        {
                                            byte[] rest = new byte[exectedDataLength];
                                            exectedDataLength = Math.Min(rawData.Length, exectedDataLength);

                                            Buffer.BlockCopy(rawData, 0, rest, 0, exectedDataLength);
                                            rawData = rest;
                                        }
                                    }

                                    val = APEnvironment.LanguageModelMgr.ConvertRaw(rawData, type, Guid.Empty, ByteOrder.LittleEndian);

                                    // The compiled type stays on the node because _readTimer_Tick
                                    // uses it to turn an edited value back into raw bytes.
                                    _currentNode.Node.CompiledType = type;
                                    _currentNode.Node.CurrentValue = val;
                                }
                            }
                            catch (Exception ex)
                            {
                                // A failed conversion is only traced, and the node keeps its
                                // previous value.
                                Trace.TraceError(ex.Message);
                            }
                        }
                    }
                    if (resp.bySDOCommand == ETCCoERequestResponse.ETCCoESDOCommands.SDOERROR)
                        if (_currentNode != null && !_currentNode.Node.WriteOnly)
                            _currentNode.Node.ItemData.sValue = "---";
                }
            }
            // Refreshing the node and clearing _currentNode lets _readTimer_Tick dequeue the next
            // request. Columns are refitted once the queue is empty.
            if (_currentNode != null)
            {
                _model.RaiseChanged(_currentNode.Node);
                _currentNode = null;
                if (readWriteQueue.Count == 0)
                {
                    AdjustColumnWidths();
                }
            }
        }

        /// <summary>
        /// Starts an SDO read through the shared coeCommand; the result comes back through
        /// CoeReader and then CoEServiceFinished.
        /// </summary>
        void ReadOnlineValue(ushort uiIndex, byte bySubIndex)
        {
            if (_services == null)
            {
                PrepareNodes();
            }
            coeCommand.bySDOCommand = ETCCoERequestResponse.ETCCoESDOCommands.SDOREAD;
            coeCommand.uiIndex = uiIndex;
            coeCommand.bySubIndex = bySubIndex;
            // The offset starts at 0 for each read, and CoeReader advances it for later segments.
            coeCommand.uiPacketOffset = 0;
            _services.SendETCService(ETCOnlineServiceType.CoEService, coeCommand, CoeWriter, CoeReader, CoEServiceFinished);

        }

        /// <summary>
        /// Starts an SDO write whose first packet is capped at 255 bytes; CoeReader sends the rest.
        /// Example: 600 bytes start with a 255-byte packet at offset 0.
        /// </summary>
        void WriteOnlineValue(ushort uiIndex, byte bySubIndex, byte[] byData)
        {
            if (_services == null)
            {
                PrepareNodes();
            }
            coeCommand.bySDOCommand = ETCCoERequestResponse.ETCCoESDOCommands.SDOWRITE;
            coeCommand.uiIndex = uiIndex;
            coeCommand.bySubIndex = bySubIndex;
            coeCommand.uiCompleteDataSize = (ushort)byData.Length;
            coeCommand.byPacketSize = byData.Length > 255 ? (byte)255 : (byte)byData.Length;
            coeCommand.uiPacketOffset = 0;
            coeCommand.byData = byData;

            _services.SendETCService(ETCOnlineServiceType.CoEService, coeCommand, CoeWriter, CoeReader, CoEServiceFinished);
        }

        /// <summary>
        /// Serializes a mailbox request as type, a read-only flag byte, packet size and that many
        /// bytes of data. The watchdog is started here, so a request without an answer ends in
        /// Timeout.
        /// </summary>
        void MailboxWriter(IDataNodeWriter writer, IETCOnlineService etcService)
        {
            _watchdog.Start();
            ETCMailboxRequestResponse MailboxRequestResponse = etcService.Service as ETCMailboxRequestResponse;
            if (MailboxRequestResponse != null && writer != null)
            {
                writer.Write(MailboxRequestResponse.byMailboxType);
                writer.Write((byte)(MailboxRequestResponse.xReadOnlyMailbox ? 0x01 : 0x00));
                writer.Write(MailboxRequestResponse.uiPacketSize);

                byte[] byActData = new byte[MailboxRequestResponse.uiPacketSize];
                Buffer.BlockCopy(MailboxRequestResponse.abyData, 0, byActData, 0, MailboxRequestResponse.uiPacketSize);
                writer.Write(byActData);

            }
        }

        /// <summary>
        /// Parses a mailbox response into the request object, keeping the first uiPacketSize bytes
        /// of data. A parse failure is only traced, and the result is true in both cases.
        /// </summary>
        bool MailboxReader(IServiceTagReader reader, IETCOnlineService etcService)
        {
            ETCMailboxRequestResponse MailboxRequestResponse = etcService.Service as ETCMailboxRequestResponse;
            try
            {
                if (MailboxRequestResponse != null)
                {
                    byte byMailboxType = reader.ReadByte();
                    reader.ReadByte();
                    ushort uiPacketSize = reader.ReadUShort();
                    byte[] abyData = reader.ReadBytes();

                    MailboxRequestResponse.byMailboxType = byMailboxType;
                    MailboxRequestResponse.uiPacketSize = uiPacketSize;
                    // A new array is used, so the request's earlier data buffer is not
                    // overwritten.
                    MailboxRequestResponse.abyData = new byte[uiPacketSize];
                    Buffer.BlockCopy(abyData, 0, MailboxRequestResponse.abyData, 0, uiPacketSize);
                }
            }
            catch (Exception ex)
            {
                Trace.TraceError(ex.Message);
            }
            return true;
        }

        /// <summary>
        /// Ends the progress operation once. The field is cleared before Finish is called, so a
        /// nested or later call finds it null.
        /// </summary>
        void FinishCallBack()
        {
            if (_cb != null)
            {
                IProgressCallback cb = _cb;
                _cb = null;
                cb.Finish();
            }
        }

        /// <summary>
        /// Drives the online dictionary upload. Each response decides the next request: OD list,
        /// object description, each subindex entry, then the next object in _AllObjects. When the
        /// list is used up, the collected descriptions become _sdoOnline items, and then
        /// enumeration reads start or the tree is filled.
        /// </summary>
        void MailboxServiceFinished(IAsyncResult result)
        {
            if (_cb != null && _cb.Aborting == true)
            {
                Timeout();
                return;
            }

            // The watchdog is stopped for each response that arrives; the next mailbox send starts
            // it again.
            _watchdog.Stop();

            IETCOnlineService etcService = result.AsyncState as IETCOnlineService;
            if (etcService != null)
            {
                ETCMailboxRequestResponse MailboxRequestResponse = etcService.Service as ETCMailboxRequestResponse;

                // A response of mailbox type 0xff is handled the same as a watchdog timeout.
                if (MailboxRequestResponse.byMailboxType == 0xff)
                {
                    Timeout();
                    return;
                }

                ETCStructCanOpenHeader header = new ETCStructCanOpenHeader(MailboxRequestResponse.abyData, 0);
                bool bFinish = false;
                if (header.Service == 0x20)
                {
                    // When the abort code is the subindex-missing one, the gap is skipped: the
                    // next subindex is requested, or the next object once this one reaches
                    // MaxSubIndex. Any other abort code ends the upload with what has been
                    // collected.
                    if (MailboxRequestResponse.abyData[2] == 0x80)  //Abort
                    {
                        // The abort code sits at byte 6 of the response data.
                        UInt32 error = BitConverter.ToUInt32(MailboxRequestResponse.abyData, 6);
                        if (error == 0x06090011 /*Subindex does not exist*/)
                        {
                            if (_currentDescription.CurrentSubIndex < _currentDescription.MaxSubIndex)
                            {
                                _currentDescription.CurrentSubIndex++;
                                GetOnlineEntry(_currentDescription.Index, _currentDescription.CurrentSubIndex, 0x00);
                            }
                            else
                            {
                                if (_dictDescriptions.Count < _AllObjects.IndexList.Count)
                                {
                                    GetOnlineDescription(_AllObjects.IndexList[_dictDescriptions.Count]);
                                }
                                else
                                {
                                    bFinish = true;
                                }
                            }
                        }
                        else
                            bFinish = true;
                    }
                }
                if (header.Service == 128)
                {
                    ETCStructCanSdoInfoHeader sdoHeader = new ETCStructCanSdoInfoHeader(MailboxRequestResponse.abyData, 2);
                    // Fragments are joined before parsing. The first is kept whole with its
                    // header, and each later one drops its first 6 bytes; example: fragments of
                    // 100 and 50 bytes give 144 bytes. An empty read-only mailbox request then
                    // fetches the next fragment, and this call returns without parsing.
                    if (sdoHeader.FragmentsFollow)
                    {
                        if (_responseData == null)
                        {
                            _responseData = new byte[MailboxRequestResponse.abyData.Length];
                            MailboxRequestResponse.abyData.CopyTo(_responseData,0);                    
                        }
                        else
                        {
                            byte[] tmp = new byte[_responseData.Length + MailboxRequestResponse.abyData.Length - 6];
                            Buffer.BlockCopy(_responseData, 0, tmp, 0, _responseData.Length);
                            Buffer.BlockCopy(MailboxRequestResponse.abyData, 6, tmp, _responseData.Length, MailboxRequestResponse.abyData.Length - 6);
                            _responseData = tmp;
                        }
                        ETCMailboxRequestResponse request = new ETCMailboxRequestResponse();
                        request.byMailboxType = MailboxRequestResponse.byMailboxType;
                        request.xReadOnlyMailbox = true;
                        request.uiPacketSize = 0;
                        request.abyData = new byte[0];
                        _services.SendETCService(ETCOnlineServiceType.MailboxService, request, MailboxWriter, MailboxReader, MailboxServiceFinished);
                        return;
                    }
                    else
                    {
                        // The final fragment is appended the same way and replaces abyData, so the
                        // parsing below sees the whole response. _responseData is reset for the
                        // next one.
                        if (_responseData != null)
                        {
                            try
                            {
                                byte[] tmp = new byte[_responseData.Length + MailboxRequestResponse.abyData.Length - 6];
                                Buffer.BlockCopy(_responseData, 0, tmp, 0, _responseData.Length);
                                Buffer.BlockCopy(MailboxRequestResponse.abyData, 6, tmp, _responseData.Length, MailboxRequestResponse.abyData.Length - 6);
                                MailboxRequestResponse.abyData = tmp;
                                _responseData = null;
                            }
                            catch(Exception ex)
                            {
                                Trace.TraceError(ex.Message);
                            }
                        }
                    }
                    switch (sdoHeader.OpCode)
                    {
                        // An error reply to an entry request is skipped like a missing subindex.
                        case ETC_SDO_INFO_REQUESTRESPONSE.SDO_INFO_GET_ERROR_REQUEST:
                            {
                                if (_currentDescription.CurrentSubIndex < _currentDescription.MaxSubIndex)
                                {
                                    _currentDescription.CurrentSubIndex++;
                                    GetOnlineEntry(_currentDescription.Index, _currentDescription.CurrentSubIndex, 0x00);
                                }
                                else
                                {
                                    if (_dictDescriptions.Count < _AllObjects.IndexList.Count)
                                    {
                                        GetOnlineDescription(_AllObjects.IndexList[_dictDescriptions.Count]);
                                    }
                                    else
                                    {
                                        bFinish = true;
                                    }
                                }
                                break;
                            }
                        case ETC_SDO_INFO_REQUESTRESPONSE.SDO_INFO_GET_OD_LIST_RESPONSE:
                            {
                                // The index list starts at byte 6 and holds 2-byte indexes,
                                // counted as the length minus 8, halved. Example: a 40-byte
                                // response yields 16 indexes.
                                ETCStructCanSdoInfoODList odList = new ETCStructCanSdoInfoODList(MailboxRequestResponse.abyData, 6, ((MailboxRequestResponse.abyData.Length - 8) / 2));
                                switch (odList.ListType)
                                {
                                    // The first request only asks for the number of objects; its
                                    // reply triggers the request for the full list.
                                    case ETC_SDO_INFO_LIST_TYPE.GetNumberOfObjects:
                                        {
                                            GetOnlineDictionary(ETC_SDO_INFO_LIST_TYPE.AllObjects);
                                            break;
                                        }
                                    case ETC_SDO_INFO_LIST_TYPE.AllObjects:
                                        {
                                            _AllObjects = odList;
                                            // The progress is reset to one step per object to
                                            // describe.
                                            if (_cb != null)
                                                _cb.NextTask(Strings.ReadDictionary, _AllObjects.IndexList.Count, string.Empty);

                                            if (odList.IndexList.Count > 0)
                                                GetOnlineDescription(odList.IndexList[0]);
                                            break;
                                        }
                                }
                                break;
                            }
                        case ETC_SDO_INFO_REQUESTRESPONSE.SDO_INFO_GET_OBJECT_DESCRIPTION_RESPONSE:
                            {
                                // Each object description adds one dictionary entry and starts its
                                // walk at subindex 0. This keeps _dictDescriptions.Count equal to
                                // the position of the next object in _AllObjects.
                                ETCStructCanSdoInfoObjectDescription description = new ETCStructCanSdoInfoObjectDescription(MailboxRequestResponse.abyData, 6);
                                LList<ETCStructCanSdoInfoEntryDescription> li = new LList<ETCStructCanSdoInfoEntryDescription>();

                                _currentDescription = description;

                                _dictDescriptions.Add(_currentDescription, li);
                                GetOnlineEntry(description.Index, 0x00, 0x00);

                                if (_cb != null)
                                    _cb.TaskProgress(string.Empty);
                                break;
                            }
                        case ETC_SDO_INFO_REQUESTRESPONSE.SDO_INFO_GET_ENTRY_DESCRIPTION_RESPONSE:
                            {
                                ETCStructCanSdoInfoEntryDescription description = new ETCStructCanSdoInfoEntryDescription(MailboxRequestResponse.abyData, 6);
                                if (_currentDescription != null)
                                {
                                    // The entry is stored under the current object. The next
                                    // request is for the subindex after the one just received.
                                    _dictDescriptions[_currentDescription].Add(description);
                                    if (description.SubIndex < _currentDescription.MaxSubIndex)
                                    {
                                        _currentDescription.CurrentSubIndex = (byte)(description.SubIndex + 1);
                                        GetOnlineEntry(_currentDescription.Index, (byte)_currentDescription.CurrentSubIndex, 0x00);
                                    }
                                    else
                                    {
                                        // Example: after 3 objects are described, Count is 3 and
                                        // IndexList[3] is requested next.
                                        if (_dictDescriptions.Count < _AllObjects.IndexList.Count)
                                        {
                                            GetOnlineDescription(_AllObjects.IndexList[_dictDescriptions.Count]);
                                        }
                                        else
                                        {
                                            bFinish = true;
                                        }
                                    }
                                }
                                break;
                            }
                    }
                }

                // Converts the collected descriptions into SDOITEMs grouped by object index.
                // Entries with neither read nor write access, or with data type or bit length 0,
                // are left out.
                if (bFinish)
                {
                    foreach (KeyValuePair<ETCStructCanSdoInfoObjectDescription, LList<ETCStructCanSdoInfoEntryDescription>> pair in _dictDescriptions)
                    {
                        LList<SDOITEM> li = null;
                        // An index already present in _sdoOnline gets the new items appended to
                        // its list.
                        if (!_sdoOnline.TryGetValue(pair.Key.Index,out li))
                        {
                            li = new LList<SDOITEM>();
                            _sdoOnline.Add(pair.Key.Index, li);
                        }
                        foreach (ETCStructCanSdoInfoEntryDescription entryDescription in pair.Value)
                        {
                            // After masking with 0x2F, any of bits 0x07 marks the entry readable
                            // and any of bits 0x28 marks it writable. Example: 0x3F masks to 0x2F
                            // and gives RW, 0x07 gives RO, 0x28 gives WO.
                            int iObjectAccess = entryDescription.ObjectAccess & 0x2F; //see EtherCAT Protokoll p. 162
                            bool xRead = false;
                            bool xWrite = false;
                            if ((iObjectAccess & 0x07) != 0)
                                xRead = true;
                            if ((iObjectAccess & 0x28) != 0)
                                xWrite = true;

                            if (xWrite || xRead)
                            {
                                SDOITEM item = new SDOITEM();
                                string sDataType = string.Empty;
                                
                                if (entryDescription.DataType != 0 && entryDescription.BitLength != 0)
                                {
                                    string sFlags = null;
                                    if (xRead && xWrite)
                                        sFlags = "RW";
                                    else if (xRead)
                                        sFlags = "RO";
                                    else
                                        sFlags = "WO";

                                    // Data type codes map to IEC type names. Code 10 becomes a
                                    // byte array sized from the bit length, e.g. 64 bits gives
                                    // ARRAY[0..7] OF USINT.
                                    switch (entryDescription.DataType)
                                    {
                                        case 1:
                                            sDataType = "BOOL";
                                            break;
                                        case 2:
                                            sDataType = "SINT";
                                            break;
                                        case 3:
                                            sDataType = "INT";
                                            break;
                                        case 4:
                                            sDataType = "DINT";
                                            break;
                                        case 5:
                                            sDataType = "USINT";
                                            break;
                                        case 6:
                                            sDataType = "UINT";
                                            break;
                                        case 7:
                                            sDataType = "UDINT";
                                            break;
                                        case 8:
                                            sDataType = "REAL";
                                            break;
                                        case 9:
                                            sDataType = "STRING";
                                            break;
                                        case 10:
                                            sDataType = string.Format("ARRAY[0..{0}] OF USINT", (entryDescription.BitLength / 8) - 1);
                                            break;
                                        case 17:
                                            sDataType = "LREAL";
                                            break;
                                        case 48:
                                        case 49:
                                        case 50:
                                        case 51:
                                        case 52:
                                        case 53:
                                        case 54:
                                        case 55:
                                            sDataType = "BYTE";
                                            break;
                                        case 11: //Date
                                        case 12: //Time of day
                                        case 13: //Time difference        
                                        case 14: //reserved
                                        case 15: //reserved
                                        case 16: //reserved
                                        default:
                                            {
                                                // Data types 0x800 to 0xFFF are queued once each for
                                                // an enumeration read at subindex 0, packed as the
                                                // type shifted left 8 bits.
                                                if ((entryDescription.DataType >= 0x800) && (entryDescription.DataType <= 0xFFF))
                                                {
                                                    UInt32 uiValue = entryDescription.DataType;
                                                    uiValue <<= 8;
                                                    if (!_liEnumsRead.Contains(uiValue))
                                                    {
                                                        _liEnumsRead.Add(uiValue);
                                                    }
                                                }
                                                // Other types fall back to an unsigned integer
                                                // chosen by bit length: up to 8 gives USINT, up to
                                                // 16 gives UINT, up to 32 gives UDINT, anything else
                                                // gives ULINT. Example: 12 bits gives UINT.
                                                if (entryDescription.BitLength <= 8) {
                                                    sDataType = "USINT";
                                                }
                                                else if (entryDescription.BitLength <= 16)
                                                {
                                                    sDataType = "UINT";
                                                }
                                                else if (entryDescription.BitLength <= 32)
                                                {
                                                    sDataType = "UDINT";
                                                }
                                                else
                                                {
                                                    sDataType = "ULINT";
                                                }
                                                break;
                                            }
                                    }
                                    // Subindex 0 and unnamed entries show the object's name.
                                    if (!string.IsNullOrEmpty(entryDescription.Name) && entryDescription.SubIndex > 0)
                                    {
                                        item.sName = entryDescription.Name;
                                    }
                                    else
                                        item.sName = pair.Key.Name;
                                    item.uiIndex = entryDescription.Index;
                                    item.sDataType = sDataType;
                                    item.sFlags = sFlags;
                                    item.usSubIndex = entryDescription.SubIndex;
                                    item.wDataType = entryDescription.DataType;
                                    li.Add(item);
                                }
                            }
                        }
                    }
                    // Enumeration texts are read before the tree is built. In that case, the last
                    // one's completion in CoEServiceFinished calls FillNodes and FinishCallBack
                    // instead.
                    if (_liEnumsRead.Count > 0)
                    {
                        UInt32 uiValue = _liEnumsRead[0];
                        ReadOnlineValue((ushort)(uiValue >> 8), (byte)(uiValue & 0x00ff));
                    }
                    else
                    {
                        FillNodes(true);
                        FinishCallBack();
                    }
                }
            }
        }

        /// <summary>
        /// Starts an online upload with an OD list request of the given type. It opens an abortable
        /// progress operation if none is running and drops descriptions from an earlier upload;
        /// _sdoOnline is not cleared here.
        /// </summary>
        void GetOnlineDictionary(ETC_SDO_INFO_LIST_TYPE odType)
        {
            if (_services == null)
            {
                PrepareNodes();
            }
            if (_cb == null)
            {
                _cb = APEnvironment.Engine.StartLengthyOperation();
                _cb.Abortable = true;
                _cb.NextTask(Strings.ReadDictionary, 2, string.Empty);
            }

            _dictDescriptions.Clear();
            _AllObjects = null;

            ETCMailboxRequestResponse request = new ETCMailboxRequestResponse();
            request.byMailboxType = 0x03;
            request.xReadOnlyMailbox = false;


            LList<Byte> li = new LList<byte>();

            // The request body is the CANopen header, the SDO info header and the OD list part in
            // that order; the packet size is their total byte count.
            ETCStructCanOpenHeader CanOpenHeader = new ETCStructCanOpenHeader(0x00, 0x80);
            li.AddRange(CanOpenHeader.ToByteList);

            ETCStructCanSdoInfoHeader SdoHeader = new ETCStructCanSdoInfoHeader(ETC_SDO_INFO_REQUESTRESPONSE.SDO_INFO_GET_OD_LIST_REQUEST, 0);
            li.AddRange(SdoHeader.ToByteList);

            ETCStructCanSdoInfoODList SdoList = new ETCStructCanSdoInfoODList(odType);
            li.AddRange(SdoList.ToByteList);

            request.uiPacketSize = (ushort)li.Count;
            byte[] a = new byte[li.Count];
            li.CopyTo(a);
            request.abyData = a;

            _services.SendETCService(ETCOnlineServiceType.MailboxService, request, MailboxWriter, MailboxReader, MailboxServiceFinished);
        }

        /// <summary>
        /// Requests the description of one object; the reply is handled as
        /// SDO_INFO_GET_OBJECT_DESCRIPTION_RESPONSE in MailboxServiceFinished.
        /// </summary>
        void GetOnlineDescription(ushort wIndex)
        {
            if (_services == null)
            {
                PrepareNodes();
            }
            ETCMailboxRequestResponse request = new ETCMailboxRequestResponse();
            request.byMailboxType = 0x03;
            request.xReadOnlyMailbox = false;


            LList<Byte> li = new LList<byte>();

            ETCStructCanOpenHeader CanOpenHeader = new ETCStructCanOpenHeader(0x00, 0x80);
            li.AddRange(CanOpenHeader.ToByteList);

            ETCStructCanSdoInfoHeader SdoHeader = new ETCStructCanSdoInfoHeader(ETC_SDO_INFO_REQUESTRESPONSE.SDO_INFO_GET_OBJECT_DESCRIPTION_REQUEST, 0);
            li.AddRange(SdoHeader.ToByteList);

            ETCStructCanSdoInfoObjectDescription objDescription = new ETCStructCanSdoInfoObjectDescription(wIndex);
            li.AddRange(objDescription.ToByteList);

            request.uiPacketSize = (ushort)li.Count;
            byte[] a = new byte[li.Count];
            li.CopyTo(a);
            request.abyData = a;

            _services.SendETCService(ETCOnlineServiceType.MailboxService, request, MailboxWriter, MailboxReader, MailboxServiceFinished);
        }

        /// <summary>
        /// Requests the description of one subindex; each caller here passes byValueInfo as 0.
        /// </summary>
        void GetOnlineEntry(ushort wIndex, byte bySubIndex, byte byValueInfo)
        {
            if (_services == null)
            {
                PrepareNodes();
            }
            ETCMailboxRequestResponse request = new ETCMailboxRequestResponse();
            request.byMailboxType = 0x03;
            request.xReadOnlyMailbox = false;


            LList<Byte> li = new LList<byte>();

            ETCStructCanOpenHeader CanOpenHeader = new ETCStructCanOpenHeader(0x00, 0x80);
            li.AddRange(CanOpenHeader.ToByteList);

            ETCStructCanSdoInfoHeader SdoHeader = new ETCStructCanSdoInfoHeader(ETC_SDO_INFO_REQUESTRESPONSE.SDO_INFO_GET_ENTRY_DESCRIPTION_REQUEST, 0);
            li.AddRange(SdoHeader.ToByteList);

            ETCStructCanSdoInfoEntryDescription entryDescription = new ETCStructCanSdoInfoEntryDescription(wIndex, bySubIndex, byValueInfo);
            li.AddRange(entryDescription.ToByteList);

            request.uiPacketSize = (ushort)li.Count;
            byte[] a = new byte[li.Count];
            li.CopyTo(a);
            request.abyData = a;

            _services.SendETCService(ETCOnlineServiceType.MailboxService, request, MailboxWriter, MailboxReader, MailboxServiceFinished);
        }

        /// <inheritdoc />
        public bool IsHidden
        {
            get
            {
                return _bIsHidden;
            }
            // Showing the page the first time creates the timers, builds the view and attaches the
            // model's handlers; later shows only call UpdateView.
            set
            {
                _bIsHidden = value;
                if (!_bIsHidden)
                {
                    if (!_bEventSet)
                    {
                        _bEventSet = true;
                        // The timers are created before UpdateView because PrepareNodes starts
                        // _readTimer. The handlers are attached afterwards because the first
                        // UpdateView creates _model.
                        _readTimer = new System.Windows.Forms.Timer();
                        _readTimer.Tick += _readTimer_Tick;
                        _readTimer.Interval = 10;
                        _readTimer.Start();
                        _watchdog = new System.Windows.Forms.Timer();
                        _watchdog.Tick += new EventHandler(_watchdog_Tick);
                        // The watchdog is not started here; MailboxWriter starts it.
                        _watchdog.Interval = 10000;
                        UpdateView();
                        if (_model != null)
                            _model.AttachEventHandlers();
                    }
                    else
                        UpdateView();
                }
                else
                {
                    // Hiding stops and unhooks the timers, detaches the model's handlers and drops
                    // queued requests. _bEventSet is reset, so the next show creates new timers.
                    _bEventSet = false;
                    if (_readTimer != null)
                    {
                        _readTimer.Stop();
                        _readTimer.Tick -= _readTimer_Tick;
                    }
                    if (_watchdog != null)
                    {
                        _watchdog.Stop();
                        _watchdog.Tick -= new EventHandler(_watchdog_Tick);
                    }
                    if (_model != null)
                        _model.DetachEventHandlers();
                    readWriteQueue.Clear();
                }
            }
        }
        /// <summary>
        /// Ends a running upload: it stops the watchdog, reports an error unless the user aborted,
        /// and finishes the progress. It then checks the offline button, whose handler refills the
        /// tree from the offline dictionary. Does nothing while no progress operation is active.
        /// </summary>
        void Timeout()
        {
            if (_cb != null)
            {
                _watchdog.Stop();
                if (!_cb.Aborting)
                {
                    var deviceObject = ConnectorEditorFrame.GetAssociatedDeviceObject(false);
                    EtherCATMessage message = new EtherCATMessage(Strings.ErrorECATFoE_201, Severity.Error, deviceObject.MetaObject.ObjectGuid, 0);
                    APEnvironment.MessageStorage.AddMessage(EtherCATMessageCategory.Instance, message);
                }
                FinishCallBack();
                _rbOffline.Checked = true;
            }
        }
        void _watchdog_Tick(object sender, EventArgs e)
        {
            Timeout();
        }
        /// <summary>
        /// Runs the queue. It starts at most one request per tick, none while _currentNode is set,
        /// and only while the online application is in run state.
        /// </summary>
        void _readTimer_Tick(object sender, EventArgs e)
        {
            if (_bRecursion)
                return;
            try
            {
                _bRecursion = true;
                // An abort requested from the progress dialog is handled here.
                if (_cb != null && _cb.Aborting)
                {
                    Timeout();
                    return;
                }

                if (readWriteQueue.Count == 0 || _currentNode != null)
                    return;

                bool isAppcLogged_in = false;
                Guid applicationGuid = Guid.Empty;
                if (Editor != null)
                    applicationGuid = Editor.OnlineState.OnlineApplication;
                if (applicationGuid != Guid.Empty)
                    isAppcLogged_in = APEnvironment.OnlineMgr.GetApplication(applicationGuid).ApplicationState == ApplicationState.run;
                if (!isAppcLogged_in)
                    return;

                StackSdoObject readWrite = readWriteQueue.Dequeue();
                if (readWrite == null)
                    return;

                _currentNode = readWrite;

                // A read uses the node's index and subindex; a write first converts the edited
                // value with the compiled type stored by an earlier read.
                if (!readWrite.Write)
                {
                    ReadOnlineValue((ushort)readWrite.Node.ItemData.uiIndex, (byte)readWrite.Node.ItemData.usSubIndex);
                }
                else
                {
                    try
                    {
                        byte[] writeValue = APEnvironment.LanguageModelMgr.ConvertToRaw(readWrite.Node.WriteValue, readWrite.Node.CompiledType, Guid.Empty, ByteOrder.LittleEndian);
                        WriteOnlineValue((ushort)readWrite.Node.ItemData.uiIndex, (byte)readWrite.Node.ItemData.usSubIndex, writeValue);
                    }
                    catch
                    {
                        // If converting or sending throws, _currentNode is cleared so the next
                        // tick continues with the queue.
                        _currentNode = null;
                    }
                }
            }
            finally
            {
                // With auto update checked, an empty idle queue is refilled with fresh reads of
                // each visible readable node, which gives continuous polling.
                if ((readWriteQueue.Count == 0) && (_currentNode == null) && (_ckbAutoUpdate.Checked))
                    CollectMissingOnlineValues(true);

                _bRecursion = false;
            }
        }

        /// <summary>
        /// Queues reads for nodes on screen, only while the online application runs. With bRefresh
        /// false only nodes without a value are queued; with true, all are. Write-only nodes ("wo"
        /// flag in any case) and nodes already queued are skipped.
        /// </summary>
        internal void CollectMissingOnlineValues(bool bRefresh)
        {
            bool isAppcLogged_in = false;
            Guid applicationGuid = Guid.Empty;
            if (Editor != null)
                applicationGuid = Editor.OnlineState.OnlineApplication;
            if (applicationGuid != Guid.Empty)
                isAppcLogged_in = APEnvironment.OnlineMgr.GetApplication(applicationGuid).ApplicationState == ApplicationState.run;
            if (!isAppcLogged_in)
                return;

            // The walk starts at the top visible row and stops at the first row that is not
            // displayed.
            for (TreeTableViewNode node = this._parametersTree.TopNode; node != null && node.Displayed; node = node.NextVisibleNode)
            {
                SDOSelectNode sdo = this._parametersTree.GetModelNode(node) as SDOSelectNode;
                if (sdo != null
                    && (sdo.CurrentValue == null || bRefresh)
                    && sdo.ItemData.sFlags.ToLowerInvariant() != "wo" /*write only*/
                    && Enumerable.ToLList(readWriteQueue).Find(item => item.Node == sdo) == null)
                {
                    readWriteQueue.Enqueue(new StackSdoObject(sdo, false));
                }
            }
        }

        #region UI events

        void _parametersTree_AfterExpand(object sender, TreeTableViewEventArgs e)
        {
            // Expanding, scrolling and resizing reveal rows, so their values are queued when
            // missing.
            CollectMissingOnlineValues(false);
        }

        void _parametersTree_Scroll(object sender, EventArgs e)
        {
            CollectMissingOnlineValues(false);
        }

        void btnRead_Click(object sender, EventArgs e)
        {
            // Queues fresh reads for all visible readable nodes, including those that already have
            // a value.
            CollectMissingOnlineValues(true);
        }

        void _ckbAutoUpdate_CheckedChanged(object sender, EventArgs e)
        {
            if (_ckbAutoUpdate.Checked)
                CollectMissingOnlineValues(true);
        }

        void _rbOffline_CheckedChanged(object sender, EventArgs e)
        {
            // CheckedChanged fires for both buttons, and each handler acts only for the one
            // becoming checked. Both buttons share this control, so here the online button is
            // unchecked and FillNodes gets false.
            if (_rbOffline.Checked)
                FillNodes(_rbOnline.Checked);
        }

        void _rbOnline_CheckedChanged(object sender, EventArgs e)
        {
            if (_rbOnline.Checked)
            {
                // The online dictionary is uploaded the first time only; later selections reuse
                // _sdoOnline.
                if (_sdoOnline.Count == 0)
                    GetOnlineDictionary(ETC_SDO_INFO_LIST_TYPE.GetNumberOfObjects);
                else
                    FillNodes(_rbOnline.Checked);
            }
        }

        void _parametersTree_AfterEditAccepted(object sender, TreeTableViewEditEventArgs e)
        {
            SDOSelectNode node = this._parametersTree.GetModelNode(e.Node) as SDOSelectNode;
            if (node != null)
            {
                try
                {
                    // A write is queued first, then a read-back unless the node is write-only, so
                    // the tree shows the value the device then holds.
                    readWriteQueue.Enqueue(new StackSdoObject(node, true));
                    if (!node.WriteOnly)
                        readWriteQueue.Enqueue(new StackSdoObject(node, false));
                }
                catch (Exception ex)
                {
                    Trace.TraceError(ex.Message);
                }
            }
        }

        #endregion UI events

        /// <inheritdoc />
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(EtherCATCoEOnline));
            this._parametersTree = new TreeTableView();
            this.btnRead = new Button();
            this._ckbAutoUpdate = new CheckBox();
            this._rbOffline = new RadioButton();
            this._rbOnline = new RadioButton();
            this.SuspendLayout();
            // 
            // _parametersTree
            // 
            this._parametersTree.AllowColumnReorder = false;
            resources.ApplyResources(this._parametersTree, "_parametersTree");
            this._parametersTree.AutoRestoreSelection = false;
            this._parametersTree.BackColor = SystemColors.Window;
            this._parametersTree.BorderStyle = BorderStyle.Fixed3D;
            this._parametersTree.DoNotShrinkColumnsAutomatically = true;
            this._parametersTree.ForceFocusOnClick = false;
            this._parametersTree.GridLines = true;
            this._parametersTree.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            this._parametersTree.HideSelection = false;
            this._parametersTree.ImmediateEdit = true;
            this._parametersTree.Indent = 20;
            this._parametersTree.KeepColumnWidthsAdjusted = false;
            this._parametersTree.Model = null;
            this._parametersTree.MultiSelect = true;
            this._parametersTree.Name = "_parametersTree";
            this._parametersTree.NoSearchStrings = false;
            this._parametersTree.OnlyWhenFocused = false;
            this._parametersTree.OpenEditOnDblClk = true;
            this._parametersTree.ReadOnly = false;
            this._parametersTree.Scrollable = true;
            this._parametersTree.ShowLines = true;
            this._parametersTree.ShowPlusMinus = true;
            this._parametersTree.ShowRootLines = true;
            this._parametersTree.ToggleOnDblClk = false;
            this._parametersTree.AfterEditAccepted += new TreeTableViewEditEventHandler(this._parametersTree_AfterEditAccepted);
            this._parametersTree.AfterExpand += new TreeTableViewEventHandler(this._parametersTree_AfterExpand);
            this._parametersTree.Scroll += new EventHandler(this._parametersTree_Scroll);
            this._parametersTree.SizeChanged += new EventHandler(this._parametersTree_Scroll);
            // 
            // btnRead
            // 
            this.btnRead.BackColor = Color.FromArgb(128, 255, 255, 255);
            this.btnRead.FlatAppearance.BorderColor = SystemColors.ControlDark;
            this.btnRead.FlatAppearance.MouseDownBackColor = Color.FromArgb(120, 185, 255);
            this.btnRead.FlatAppearance.MouseOverBackColor = Color.FromArgb(120, 185, 255);
            resources.ApplyResources(this.btnRead, "btnRead");
            this.btnRead.Name = "btnRead";
            this.btnRead.UseVisualStyleBackColor = false;
            this.btnRead.Click += new EventHandler(this.btnRead_Click);
            // 
            // _ckbAutoUpdate
            // 
            resources.ApplyResources(this._ckbAutoUpdate, "_ckbAutoUpdate");
            this._ckbAutoUpdate.Name = "_ckbAutoUpdate";
            this._ckbAutoUpdate.UseVisualStyleBackColor = true;
            this._ckbAutoUpdate.CheckedChanged += new EventHandler(this._ckbAutoUpdate_CheckedChanged);
            // 
            // _rbOffline
            // 
            resources.ApplyResources(this._rbOffline, "_rbOffline");
            this._rbOffline.Checked = true;
            this._rbOffline.Name = "_rbOffline";
            this._rbOffline.TabStop = true;
            this._rbOffline.UseVisualStyleBackColor = true;
            this._rbOffline.CheckedChanged += new EventHandler(this._rbOffline_CheckedChanged);
            // 
            // _rbOnline
            // 
            resources.ApplyResources(this._rbOnline, "_rbOnline");
            this._rbOnline.Name = "_rbOnline";
            this._rbOnline.UseVisualStyleBackColor = true;
            this._rbOnline.CheckedChanged += new EventHandler(this._rbOnline_CheckedChanged);
            // 
            // EtherCATCoEOnline
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this._rbOnline);
            this.Controls.Add(this._rbOffline);
            this.Controls.Add(this._ckbAutoUpdate);
            this.Controls.Add(this.btnRead);
            this.Controls.Add(this._parametersTree);
            this.Name = "EtherCATCoEOnline";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
