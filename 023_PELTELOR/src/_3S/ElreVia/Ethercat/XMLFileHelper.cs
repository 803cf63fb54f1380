/*
 * Reads the EtherCAT device description attached to a device object and turns it into capability
 * flags, slot and distributed-clock settings, an object directory keyed by index, PDO lists and
 * localized diagnostic texts. The description is the main XML file, with optional separate
 * dictionary and diagnostics XML files, or a CANopen EDS file. ReadDescription parses the main
 * file once, caches the tree in _ethercatdevice and fills the per-device fields through
 * ReadDescriptionDevice; most accessors call it first, so callers need no set-up step.
 * CreateObjectDirectoryFromXML or CreateObjectDirectoryFromEDS builds _sdoarray, which the SDO and
 * IDN load and save methods then use to fill in data types, enum texts and limits. Configured SDO
 * and IDN lines move between connector host parameters and _sdoList and _idnList, with
 * ConvertSDOValueFromConfig and ConvertSDOValueToConfig translating values between the two
 * formats.
 */
namespace PELTELOR.ElreVia.Ethercat {
  using System;
  using System.Collections;
  using System.Collections.Generic;
  using System.ComponentModel;
  using System.IO;
  using System.Text;
  using System.Xml;
  using System.Xml.Serialization;
  using System.Linq;

  using PELTELOR.ElreVia.Core.ConnectionPoint;
  using PELTELOR.ElreVia.Core.LanguageModel;
  using PELTELOR.ElreVia.Core.Objects;
  using PELTELOR.ElreVia.DeviceObject;
  using PELTELOR.ElreVia.Engine;
  using PELTELOR.ElreVia.Engine.Definition;
  using PELTELOR.ElreVia.LibManObject;
  using PELTELOR.ElreVia.MessageService;
  using PELTELOR.ElreVia.MessageStorage;
  using PELTELOR.ElreVia.Utilities;
  using PELTELOR.ElreVia.EdsFiles;

  /// <summary>
  /// Helferklasse für Ethercat rund um EtherCAT XML
  /// </summary>
  public class XMLFileHelper
  {
    /// <summary>
    /// Path of the main XML file, filled by ReadDescription only when the repository reference is
    /// an IRepositoryFileReference2; a child helper compares it with its coupler's value to decide
    /// whether the coupler's parsed tree can be reused.
    /// </summary>
    string _stFileName = string.Empty;
    IDeviceObject _device = null;
    /// <summary>
    /// Helper of the parent device, set by the three-argument constructor; ReadDescription takes
    /// its parsed tree instead of parsing again when both files have the same file name and length.
    /// </summary>
    private XMLFileHelper _coupler = null;
    private bool _bXMLFileMissing = false;   //wenn true, dann verschwende keine Zeit mehr ein Repository zu kontaktieren
    private bool _bXMLDictFileMissing = false;   //wenn true, dann verschwende keine Zeit mehr ein Repository zu kontaktieren
    private bool _bXMLDiagFileMissing = false;   //wenn true, dann verschwende keine Zeit mehr ein Repository zu kontaktieren
    /// <summary>
    /// Unlike the three XML flags above, this one is static, so after one failed EDS open no
    /// instance of the class tries to open an EDS file again.
    /// </summary>
    private static bool _bEDSFileMissing = false;  //wenn true, dann verschwende keine Zeit mehr ein Repository zu kontaktieren
    /// <summary>
    /// Product code and revision of the configured slave, read lazily from the connector host
    /// parameters by DeviceFound; while both are still zero they are read again on every
    /// DeviceFound call.
    /// </summary>
    private uint uiProductcode = 0;
    private uint uiRevision = 0;
    /// <summary>
    /// Starts at 1 and is overwritten with the SoE ChannelCount when the description has an SoE
    /// mailbox; NbrSercosChannels still reports at least 1 for a Sercos device.
    /// </summary>
    private int _iNbrSoEChannels = 1;
    /// <summary>
    /// Parsed root of the main description; once non-null, ReadDescription returns at once, so a
    /// helper built from an EtherCATInfo object never reads a file or runs the device search.
    /// </summary>
    private EtherCATInfoClass.EtherCATInfo _ethercatdevice = null;
    /// <summary>
    /// Module description whose ModuleIdent equals the one stored on a connector of module type 68;
    /// when several modules match, the last one in file order is kept.
    /// </summary>
    private EtherCATInfoClass.EtherCATInfoDescriptionsModule _ethercatmodule = null;
    private bool _bHasCanOpen = false;
    private bool _bHasDistributedClock = false;
    private bool _bHasAssignToPdi = false;
    private bool _bHasSercos = false;
    private bool _bHasEoE = false;
    private bool _bHasDiagHistory = false;
    private bool _bNeedsEoEIPAddress = false;
    private bool _bHasFileOverEtherCAT = false;
    private bool _bHasSdoInfo = false;
    private bool _bHasVoE = false;
    private bool _bHasAoE = false;
    private bool _bIsSafetyMDP = false;
    /// <summary>
    /// Größe des EEProm
    /// </summary>
    private UInt32 _uiEEpromSize = 2048;
    /// <summary>
    /// EEPROM ConfigData bytes from the matched device; ConfigData returns an empty array while
    /// this is null.
    /// </summary>
    private byte[] _byConfigData = null;
    private bool _bIdentificationReg134 = false;
    /// <summary>
    /// Liste der Profilnummern der Kanäle des Devices
    /// </summary>
    private LList<EtherCATInfoClass.ProfileTypeChannelInfo> _liProfileNos = new LList<EtherCATInfoClass.ProfileTypeChannelInfo>();
    /// <summary>
    /// Liste mit FMMU-Einträgen
    /// </summary>
    private EtherCATInfoClass.DeviceTypeFmmu[] _fmmu;
    /// <summary>
    /// Diagnostics block embedded in a profile of this device or its module; a parent helper reads
    /// it from each child helper to tag the child's messages with its module number.
    /// </summary>
    private EtherCATInfoClass.DiagnosticsType _DiagnosticsType;
    /// <summary>
    /// Diagnostics from the separate diagnostics XML file, read by ReadDiagDescription;
    /// FindMessageText searches it before the embedded message lists.
    /// </summary>
    private EtherCATDiagClass.DiagnosticsType _DiagnosticsTypeFile;
    /// <summary>
    /// Physics des EtherCAT-Geräts
    /// </summary>
    private string _stPhysics = "YY";
    /// <summary>
    /// Liste mit den Einstellungen für Distributed Clock des Devices
    /// </summary>
    private List<DistributedClockItem> _listDistributedClockSettings = new List<DistributedClockItem>();
    /// <summary>
    /// Object directory: each index maps to all entries (sub-indices) with that index. Built by
    /// CreateObjectDirectoryFromXML or CreateObjectDirectoryFromEDS or set through SdoArray, and
    /// used by the SDO and IDN load and save code to look up types, enum texts and limits.
    /// </summary>
    private LDictionary<UInt32, LList<SDOITEM>> _sdoarray;
    /// <summary>
    /// EDS stream opened by OpenEdsFile and closed by CloseEdsFile.
    /// </summary>
    private System.IO.Stream _stream;
    private EdsFiles.CanEdsFile _edsFile;

    private System.Collections.Generic.List<ModulePdoGroup> _liModulePdoGroup = new System.Collections.Generic.List<ModulePdoGroup>();
    /// <summary>
    /// Device-level slot settings (maximum counts and index and PDO increments); each SlotData
    /// entry starts from these increments before its own values override them.
    /// </summary>
    private SlotsData _slotsData = new SlotsData();
    private System.Collections.Generic.List<SlotData> _liSlotData = new System.Collections.Generic.List<SlotData>();
    private System.Collections.Generic.List<SlotGroupData> _liSlotGroupData = new System.Collections.Generic.List<SlotGroupData>();
    private string _stIdentificationAdo = string.Empty;

    /// <summary>
    /// Diagnostic message lists with the module number they belong to: 0 for this device or its
    /// module, the running module number for child modules added by CreateObjectDirectoryFromXML.
    /// The list objects themselves are the keys, so every added list is a separate entry.
    /// </summary>
    private LDictionary<LList<EtherCATInfoClass.DiagnosticsTypeDiagMessage>, uint> _dictDiagMessages = new LDictionary<LList<EtherCATInfoClass.DiagnosticsTypeDiagMessage>, uint>();
    private bool _bHasSafetyParamMapping = false;
    private EtherCATInfoClass.EtherCATInfoDescriptionsModule _safetyModule;
    /// <summary>
    /// Safety parameter entries read from the safety module's dictionary and kept apart from
    /// _sdoarray; ReadDescriptionDevice marks the mapped ones with their bit positions.
    /// </summary>
    private LDictionary<UInt32, LList<SDOITEM>> _safetyParams;
    /// <summary>
    /// Byte length of the safety parameter mapping, rounded up from the mapped bit count.
    /// </summary>
    private UInt32 _uiSafetyParamLength = 0;
    private LList<PDOITEM> _pdoarray;
    /// <summary>
    /// SDO configuration lines as SDOITEM objects in line order, filled by LoadSDOFromConfig and
    /// written back by SaveSDOToConfig.
    /// </summary>
    private ArrayList _sdoList = new ArrayList();
    /// <summary>
    /// Sercos IDN lines, kept the same way as _sdoList by LoadIDNFromConfig and SaveIDNToConfig.
    /// </summary>
    private ArrayList _idnList = new ArrayList();

    /// <summary>
    /// public static Dictionary with HEX values (IEC-Format: 16#xxxx)
    /// </summary>
    internal static LDictionary<string, UInt32> _dictHexValues = new LDictionary<string, UInt32>();

    public IDeviceObject Device
    {
      get { return _device; }
      set { _device = value; }
    }

    /// <summary>
    /// Konstruktor
    /// </summary>
    /// <param name="device"></param>
    public XMLFileHelper(IDeviceObject device)
    {
      // Nothing is read here; parsing starts with the first call that needs the description.
      _device = device;
    }

    /// <summary>
    /// Konstruktor
    /// </summary>
    /// <param name="device"></param>
    public XMLFileHelper(EtherCATInfoClass.EtherCATInfo ethercatdevice)
    {
      // With the tree supplied, ReadDescription does nothing, so the device-specific fields
      // (capability flags, slots, distributed clock) keep their defaults and _device stays null.
      _ethercatdevice = ethercatdevice;
    }

    /// <summary>
    /// Konstruktor
    /// </summary>
    /// <param name="device"></param>
    public XMLFileHelper(IDeviceObject device, XMLFileHelper coupler)
    {
      _device = device;
      // The coupler is only read by ReadDescription, to share a parsed tree when the description
      // file is the same.
      _coupler = coupler;
    }

    /// <summary>
    /// öffnet den Stream auf die XML-Datei
    /// </summary>
    public Stream OpenXMLFile()
    {
      // Returns null when there is no device info or no reference under the common XML key; the
      // caller owns a returned stream and must close it.
      Stream stream = null;
      if (_device != null && _device.DeviceInfo != null)
      {
        IRepositoryFileReference refFile = _device.DeviceInfo.AdditionalFiles[ETCConstants.FILEKEY_COMMON_XML];
        if (refFile != null)
        {
          if (_bXMLFileMissing)  //nur einmal versuchen ein Repository zu öffnen
            return stream;

          // The flag is set before the open and cleared after it, so if OpenFileStream throws, the
          // flag stays true and every later call on this instance returns null without contacting
          // the repository again; the exception itself passes on to the caller.
          _bXMLFileMissing = true;
          stream = refFile.OpenFileStream();
          _bXMLFileMissing = false;
        }
      }
      return stream;
    }

    /// <summary>
    /// öffnet den Stream auf die XML-Datei mit der Language-Dictionary
    /// </summary>
    public Stream OpenDictXMLFile()
    {
      // Same one-try scheme as OpenXMLFile, for the separate dictionary file read by
      // ReadDictDescription.
      Stream stream = null;
      if (_device != null && _device.DeviceInfo != null)
      {
        IRepositoryFileReference refFile = _device.DeviceInfo.AdditionalFiles[ETCConstants.FILEKEY_COMMON_XML_DICT];
        if (refFile != null)
        {
          if (_bXMLDictFileMissing)  //nur einmal versuchen ein Repository zu öffnen
            return stream;

          _bXMLDictFileMissing = true;
          stream = refFile.OpenFileStream();
          _bXMLDictFileMissing = false;
        }
      }
      return stream;
    }

    /// <summary>
    /// öffnet den Stream auf die XML-Datei
    /// </summary>
    public Stream OpenDiagXMLFile()
    {
      // Same one-try scheme, for the separate diagnostics file read by ReadDiagDescription.
      Stream stream = null;
      if (_device != null && _device.DeviceInfo != null)
      {
        IRepositoryFileReference refFile = _device.DeviceInfo.AdditionalFiles[ETCConstants.FILEKEY_COMMON_XML_DIAG];
        if (refFile != null)
        {
          if (_bXMLDiagFileMissing)  //nur einmal versuchen ein Repository zu öffnen
            return stream;

          _bXMLDiagFileMissing = true;
          stream = refFile.OpenFileStream();
          _bXMLDiagFileMissing = false;
        }
      }
      return stream;
    }

    private bool DeviceFound(EtherCATInfoClass.EtherCATInfoDescriptionsDevice device, bool bWithHidden = false)
    {
      // The configured values come from every connector of module type 65 or 151 that carries
      // them, the last such connector winning; this block runs again on each call while both
      // values are still zero.
      if (uiProductcode == 0 && uiRevision == 0)
      {
        foreach (IConnector con in _device.Connectors)
        {
          if (con.ModuleType == 65 ||
              con.ModuleType == 151) {
            if (con.HostParameterSet.Contains(ETCConstants.ETC_PRODUCTCODESLAVE)) {
              ConvertHelper.ConvertToUInt32(APEnvironment.LanguageModelMgr.GetConverterFromIEC(), con.HostParameterSet.GetParameter(ETCConstants.ETC_PRODUCTCODESLAVE).Value, out uiProductcode);
            }
            if (con.HostParameterSet.Contains(ETCConstants.ETC_REVNUMBEROFSLAVE)) {
              ConvertHelper.ConvertToUInt32(APEnvironment.LanguageModelMgr.GetConverterFromIEC(), con.HostParameterSet.GetParameter(ETCConstants.ETC_REVNUMBEROFSLAVE).Value, out uiRevision);
            }
          }
        }
      }

      // File values in '#x' form are rewritten to IEC '16#' before conversion, and an empty field
      // counts as 0. Example: ProductCode '#x12345678' becomes '16#12345678' and converts to
      // 0x12345678.
      string stProductCode = "0";
      if (!string.IsNullOrEmpty(device.Type.ProductCode))
      {
        stProductCode = ConvertToIEC(device.Type.ProductCode);
      }

      string stRevisionNo = "0";
      if (!string.IsNullOrEmpty(device.Type.RevisionNo))
      {
        stRevisionNo = ConvertToIEC(device.Type.RevisionNo);
      }

      uint uiProductcodeInFile;
      uint uiRevisionInFile;
      ConvertHelper.ConvertToUInt32(APEnvironment.LanguageModelMgr.GetConverterFromIEC(), stProductCode, out uiProductcodeInFile);
      ConvertHelper.ConvertToUInt32(APEnvironment.LanguageModelMgr.GetConverterFromIEC(), stRevisionNo, out uiRevisionInFile);

      // A device matches when the product code and revision from the file both equal the
      // configured values; the device name is not required to match.
      if ((device.Name[0].Value == _device.DeviceInfo.Name && uiProductcode == uiProductcodeInFile && uiRevision == uiRevisionInFile)
        || (uiProductcode == uiProductcodeInFile && uiRevision == uiRevisionInFile))
      {
        return true;
      }

      // Second pass only: each HideType revision is tried as the file's revision while the product
      // code stays the device's own. Example: file revision 16#3 with a hidden revision 16#2 and
      // configured revision 2 matches here but not in the first pass.
      if (bWithHidden && device.HideType != null)
      {
        foreach (EtherCATInfoClass.DeviceTypeHideType hideType in device.HideType)
        {
          if (hideType.RevisionNo != null)
          {
            stRevisionNo = ConvertToIEC(hideType.RevisionNo);
            ConvertHelper.ConvertToUInt32(APEnvironment.LanguageModelMgr.GetConverterFromIEC(), stRevisionNo, out uiRevisionInFile);

            if ((device.Name[0].Value == _device.DeviceInfo.Name && uiProductcode == uiProductcodeInFile && uiRevision == uiRevisionInFile)
              || (uiProductcode == uiProductcodeInFile && uiRevision == uiRevisionInFile))
            {
              return true;
            }
          }
        }
      }

      return false;
    }

    /// <summary>
    /// Deserializes the separate diagnostics file into _DiagnosticsTypeFile. XmlResolver is null,
    /// so external references in the file are not resolved. A root that does not fit EtherCATDiag
    /// leaves the field as it was, and every exception is swallowed.
    /// </summary>
    internal void ReadDiagDescription()
    {
      try {
        Stream stream = OpenDiagXMLFile();
        if (stream != null) {
          XmlTextReader xmlReader = new XmlTextReader(stream);
          xmlReader.XmlResolver = null;
          XmlSerializer xmlSerializer = new XmlSerializer(typeof(EtherCATDiagClass.EtherCATDiag));

          if (xmlSerializer.CanDeserialize(xmlReader)) {
            object root = xmlSerializer.Deserialize(xmlReader);
            if ((root) is EtherCATDiagClass.EtherCATDiag) {
              EtherCATDiagClass.EtherCATDiag rootobj = (root) as EtherCATDiagClass.EtherCATDiag;
              if (rootobj != null) {
                _DiagnosticsTypeFile = rootobj.DiagMessages;
                
              }
            }
          }

          xmlReader.Close();
          stream.Close();
        }
      }
      catch {
        // ignorieren
      }
    }

    /// <summary>
    /// Loads the separate dictionary file and merges its objects into _sdoarray through
    /// ReadDictionary, so _sdoarray must exist before this runs; CreateObjectDirectoryFromXML
    /// creates it first. Errors are swallowed and keep the entries added before the failure.
    /// </summary>
    internal void ReadDictDescription()
    {
      try {
        Stream stream = OpenDictXMLFile();
        if (stream != null) {
          XmlTextReader xmlReader = new XmlTextReader(stream);
          xmlReader.XmlResolver = null;
          XmlSerializer xmlSerializer = new XmlSerializer(typeof(EtherCATInfoClass.EtherCATDict));

          if (xmlSerializer.CanDeserialize(xmlReader)) {
            object root = xmlSerializer.Deserialize(xmlReader);
            if ((root) is EtherCATInfoClass.EtherCATDict) {
              EtherCATInfoClass.EtherCATDict rootobj = (root) as EtherCATInfoClass.EtherCATDict;
              if (rootobj.Dictionary != null) {
                ReadDictionary(rootobj.Dictionary);
              }
            }
          }

          xmlReader.Close();
          stream.Close();

        }
      } catch {
        // ignorieren
      }
    }

    /// <summary>
    /// Loads the main description at most once per instance: after _ethercatdevice is set, every
    /// call returns at once, which lets the capability accessors call it freely. The first
    /// successful load also picks the matching module and runs ReadDescriptionDevice for the
    /// matching device, so the list fields are filled once. Errors are swallowed; a failed parse
    /// leaves _ethercatdevice null and a later call tries again, unless the repository open itself
    /// failed.
    /// </summary>
    internal void ReadDescription()
    {
      if (_ethercatdevice == null)
      {
        try
        {
          Stream stream = OpenXMLFile();
          if (stream != null)
          {
            PELTELOR.ElreVia.DeviceObject.IRepositoryFileReference refFile = _device?.DeviceInfo?.AdditionalFiles[ETCConstants.FILEKEY_COMMON_XML];
            if (refFile is PELTELOR.ElreVia.DeviceObject.IRepositoryFileReference2)
            {
              // Only references that expose a file path take part in sharing the parsed tree with
              // the coupler.
              _stFileName = (refFile as PELTELOR.ElreVia.DeviceObject.IRepositoryFileReference2).GetFilePath;
              if (_coupler != null && !string.IsNullOrEmpty(_coupler._stFileName) && !string.IsNullOrEmpty(_stFileName))
              {
                // find out, whether the files are identical
                try
                {
                  System.IO.FileInfo fi1 = new FileInfo(_stFileName);
                  System.IO.FileInfo fi2 = new FileInfo(_coupler._stFileName);
                  // Files count as identical when their file names and byte lengths match; the
                  // coupler's tree is then reused as is. If the coupler has not parsed yet, its
                  // tree is null and parsing proceeds below.
                  if (fi1 != null && fi2 != null && fi1.Length == fi2.Length && (LongPath.GetFileName(_stFileName) == LongPath.GetFileName(_coupler._stFileName)))
                  {
                    _ethercatdevice = _coupler._ethercatdevice;
                  }
                }
                catch
                {
                }
              }
            }

            if (_ethercatdevice == null)
            {
              // Comments are skipped by the reader, and the serializer only deserializes when the
              // root element fits EtherCATInfo.
              XmlReaderSettings settings = new XmlReaderSettings();
              settings.IgnoreComments = true;
              XmlReader xmlReader = System.Xml.XmlReader.Create(stream, settings);
              XmlSerializer xmlSerializer1 = new XmlSerializer(typeof(EtherCATInfoClass.EtherCATInfo));
              if (xmlSerializer1.CanDeserialize(xmlReader))
              {
                object root = xmlSerializer1.Deserialize(xmlReader);
                Type test = root.GetType();
                if ((root) is EtherCATInfoClass.EtherCATInfo)
                {
                  _ethercatdevice = (EtherCATInfoClass.EtherCATInfo) root;
                }
              }

              ///// the files AX8206-overload.xml and AX8216-overload.xml look as follows:
              /////<EtherCATModule xmlns="http://www.ethercat.org/XMLSchema">
              /////  <Modules>
              /////  ....
              if (_ethercatdevice == null)
              {
                // Fallback for a file whose root is EtherCATModule: the rest of the document is
                // loaded, its Modules element is wrapped in a new EtherCATInfo and Descriptions
                // envelope in memory, and the result is deserialized as a description with modules
                // only. A missing Modules element throws and ends up in the outer catch.
                XmlDocument xmlDocument = new XmlDocument();
                xmlDocument.Load(xmlReader);
                MemoryStream mem = new MemoryStream();
                XmlTextWriter wr = new XmlTextWriter(mem, System.Text.Encoding.UTF8);
                wr.Formatting = Formatting.Indented;
                wr.WriteStartDocument(false);
                wr.WriteStartElement("EtherCATInfo");
                XmlNode node = xmlDocument["EtherCATModule"];
                wr.WriteStartElement("Descriptions");
                wr.WriteRaw(node["Modules"].OuterXml);
                wr.WriteEndElement();
                wr.WriteEndElement();
                wr.WriteEndDocument();
                wr.Flush();
                // Only the written part is read back: GetBuffer returns the whole internal array,
                // which can be longer than the data, and Position marks the end after Flush.
                MemoryStream memoryStream = new System.IO.MemoryStream(mem.GetBuffer(), 0, (int)mem.Position);
                XmlReader xmlReader1 = System.Xml.XmlReader.Create(memoryStream, settings);
                XmlSerializer xmlSerializer = new XmlSerializer(typeof(EtherCATInfoClass.EtherCATInfo));
                if (xmlSerializer1.CanDeserialize(xmlReader1))
                {
                  object root = xmlSerializer.Deserialize(xmlReader1);
                  Type test = root.GetType();
                  if ((root) is EtherCATInfoClass.EtherCATInfo)
                  {
                    _ethercatdevice = (EtherCATInfoClass.EtherCATInfo) root;
                  }
                }
              }
              // read the module-data
              xmlReader.Close();
            }

            // Module and device data are taken only once a tree exists, whether parsed here or
            // taken from the coupler.
            if ((_ethercatdevice != null) && (_ethercatdevice.Descriptions != null))
            {
              if (_ethercatdevice.Descriptions.Modules != null) {
                // The configured module ident comes from connectors of module type 68; without one
                // it stays 0 and can only match a module whose ident converts to 0.
                UInt32 uiModuleIdent = 0;
                IConverterFromIEC converterFromIec = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
                foreach (PELTELOR.ElreVia.DeviceObject.IConnector rcon in _device.Connectors) {
                  if ((rcon.ModuleType == 68) && (rcon.HostParameterSet.Contains(ETCConstants.ETC_MODULE_MODULEIDENT))) {
                    ConvertHelper.ConvertToUInt32(converterFromIec, rcon.HostParameterSet.GetParameter(ETCConstants.ETC_MODULE_MODULEIDENT).Value, out uiModuleIdent);
                  }
                }

                foreach (EtherCATInfoClass.EtherCATInfoDescriptionsModule ethDeviceModule in _ethercatdevice.Descriptions.Modules) {
                  if (ethDeviceModule.Type != null) {
                    // ModuleIdent is upper-cased and '#X' rewritten to '16#', so '#x1A' converts
                    // as 16#1A; modules without a Type are skipped, and a later match replaces an
                    // earlier one.
                    string stModuleIdent = ethDeviceModule.Type.ModuleIdent.ToUpperInvariant().Replace("#X", "16#");
                    UInt32 uiModuleIdentInFile;
                    ConvertHelper.ConvertToUInt32(converterFromIec, stModuleIdent, out uiModuleIdentInFile);

                    if (uiModuleIdent == uiModuleIdentInFile) {
                      _ethercatmodule = ethDeviceModule;
                    }
                  }
                }
              }
              if ((_ethercatdevice.Descriptions.Devices != null) && (_ethercatdevice.Descriptions.Devices.Length > 0))
              {
                // At most two passes over the devices: first by product code and revision only,
                // then again accepting the revisions listed in HideType. The first match is read
                // by ReadDescriptionDevice and ends the search; with no match the device fields
                // keep their defaults.
                bool bFound = false;
                bool bWithHidden = false;
                while (!bFound)
                {
                  foreach (EtherCATInfoClass.EtherCATInfoDescriptionsDevice device in _ethercatdevice.Descriptions.Devices)
                  {
                    if (DeviceFound(device, bWithHidden))
                    {
                      ReadDescriptionDevice(device);
                      bFound = true;
                      break;
                    }
                  }

                  if (bWithHidden || bFound)
                  {
                    break;
                  }
                  bWithHidden = true;
                }
              }
            }

            stream.Close();
          }
        }
        catch
        {
          // ignorieren
        }
      }
    }

    /// <summary>
    /// Only the low 16 bits of the ident are compared with a fixed set of values and one two-value
    /// range; a hit sets _bIsSafetyMDP, and nothing here clears it. Example: ident 0x00120316 has
    /// low word 0x0316, which lies in the range, so the flag is set.
    /// </summary>
    internal void CheckSafetyMDP(uint uiModuleIdentModule)
    {
      uint uiLowWord = (uiModuleIdentModule & 0x0000FFFF);
      if ((uiLowWord == 0x000000BE) // Compact Safety Modul mit Sicherheitsparametern
        || (uiLowWord == 0x000000C3)
        || (uiLowWord == 0x00000122)
        || ((uiLowWord >= 0x00000316) && (uiLowWord <= 0x00000317))
        || (uiLowWord == 0x00001AF4))
      {
        _bIsSafetyMDP = true;
      }
    }

    /// <summary>
    /// Copies what later calls need from the matched device node into fields: FMMU list, safety
    /// parameter mapping of slotted safety modules, physics and identification settings, slot
    /// definitions, mailbox protocol flags, EEPROM data and distributed-clock modes. Slot, slot
    /// group and module PDO group lists are appended to, not cleared, while the distributed-clock
    /// list is cleared first; ReadDescription calls this once per instance.
    /// </summary>
    internal void ReadDescriptionDevice(EtherCATInfoClass.EtherCATInfoDescriptionsDevice device)
    {
      // save the FMMU-array
      _fmmu = device.Fmmu;

      // slots
      if (device.Slots != null)
      {
        if (device.Slots.Slot != null)
        {
          foreach (EtherCATInfoClass.SlotType slotsType in device.Slots.Slot)
          {
            if (slotsType.Items != null)
            {
              for (int i = 0; i < slotsType.Items.Length; i++)
              {
                // Each ModuleIdent choice inside a slot is matched against the module list; other
                // item kinds in the slot are ignored here.
                if (slotsType.Items[i] is EtherCATInfoClass.SlotTypeModuleIdent)
                {
                  IConverterFromIEC converterFromIec = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
                  string stModuleIdent = (slotsType.Items[i] as EtherCATInfoClass.SlotTypeModuleIdent).Value.ToUpperInvariant().Replace("#X", "16#");
                  UInt32 uiModuleIdent = 0;
                  ConvertHelper.ConvertToUInt32(converterFromIec, stModuleIdent, out uiModuleIdent);

                  // find corresponding module and safety param mapping
                  if (_ethercatdevice.Descriptions.Modules != null)
                  {
                    foreach (EtherCATInfoClass.EtherCATInfoDescriptionsModule module in _ethercatdevice.Descriptions.Modules)
                    {
                      if (module.Type != null)
                      {
                        string stModuleIdentModule = module.Type.ModuleIdent.ToUpperInvariant().Replace("#X", "16#");
                        UInt32 uiModuleIdentModule;
                        ConvertHelper.ConvertToUInt32(converterFromIec, stModuleIdentModule, out uiModuleIdentModule);

                        if (uiModuleIdent == uiModuleIdentModule)
                        {
                          // The low-word check runs for every matching module, also for one
                          // without a safety parameter mapping.
                          CheckSafetyMDP(uiModuleIdentModule);
                          if (module.SafetyParaMapping != null)
                          {
                            _bIsSafetyMDP = true;
                            _safetyModule = module;

                            if ((_safetyModule.Profile != null) && (_safetyModule.Profile.Item != null) && module.Profile.Item is EtherCATInfoClass.DictionaryType)
                            {
                              // ReadDictionary always writes into _sdoarray, so a fresh dictionary
                              // is swapped in while the safety module's dictionary is read, the
                              // result is kept as _safetyParams, and the finally block puts the
                              // original back even if reading throws.
                              var backupSdoArray = _sdoarray;
                              try
                              {
                                _sdoarray = new LDictionary<uint, LList<SDOITEM>>();  // create own instance to avoid messing with existing data
                                EtherCATInfoClass.DictionaryType dictionary = (EtherCATInfoClass.DictionaryType)_safetyModule.Profile.Item;
                                ReadDictionary(dictionary);

                                _safetyParams = _sdoarray;
                              }
                              finally
                              {
                                _sdoarray = backupSdoArray;
                              }
                             }


                            // Bit layout of the safety parameter block: each mapped entry follows
                            // the previous one. Example: entries of 16 and 8 bits get bits 0..15
                            // and 16..23, so _uiSafetyParamLength = (24 + 7) / 8 = 3 bytes.
                            // Entries with index 16#9000 or higher, and all entries when no safety
                            // dictionary was read, do not advance the bit position.
                            int iStartBit = 0;
                            if (_safetyModule.SafetyParaMapping != null)
                            {
                              foreach (EtherCATInfoClass.PdoType pdoType in _safetyModule.SafetyParaMapping)
                              {
                                if (pdoType.Entry != null)
                                {
                                  foreach (EtherCATInfoClass.PdoTypeEntry pdoEntry in pdoType.Entry)
                                  {
                                    UInt32 uiIndex = 0;
                                    UInt16 usIndex = 0;
                                    string stIndex = ConvertToIEC(pdoEntry.Index.Value);
                                    ConvertHelper.ConvertToUInt32(converterFromIec, stIndex, out uiIndex);

                                    if (!string.IsNullOrEmpty(pdoEntry.SubIndex))
                                    {
                                      string stSubIndex = ConvertToIEC(pdoEntry.SubIndex);
                                      ConvertHelper.ConvertToUInt16(converterFromIec, stSubIndex, out usIndex);
                                    }

                                    if (uiIndex < 0x9000)
                                    {
                                      // find item in sdo-array
                                      if (_safetyParams != null)
                                      {
                                        LList<SDOITEM> liSdoItems = null;
                                        // Only dictionary entries with the same index and
                                        // sub-index are marked; a mapped entry missing from the
                                        // dictionary still takes up its bits.
                                        if (_safetyParams.TryGetValue(uiIndex, out liSdoItems))
                                        {
                                          foreach (SDOITEM sdo in liSdoItems)
                                          {
                                            if ((sdo.uiIndex == uiIndex) && (sdo.usSubIndex == usIndex))
                                            {
                                              sdo.uiStartBit = (uint)iStartBit;
                                              sdo.uiEndBit = (uint)((iStartBit + pdoEntry.BitLen) - 1);
                                              sdo.bIsSafetyMapping = true;
                                              _bHasSafetyParamMapping = true;
                                            }
                                          }
                                        }

                                        iStartBit += pdoEntry.BitLen;
                                      }
                                    }
                                  }
                                }
                              }
                            }

                            // Set for each matching safety module, so with several such modules
                            // the last one's length is kept.
                            _uiSafetyParamLength = (uint)((iStartBit + 7) / 8);
                          }
                        }
                      }
                    }
                  }
                }
              }
            }
          }
        }
      }


      // Settings below come from the matched device node.
      _listDistributedClockSettings.Clear();
      _stPhysics = device.Physics;
      if (device.Info != null)
      {
        // The Specified flags tell an attribute missing from the file apart from one set to false,
        // so only present values replace the defaults.
        if (device.Info.IdentificationReg134Specified)
        {
          _bIdentificationReg134 = device.Info.IdentificationReg134;
        }
        if (!string.IsNullOrEmpty(device.Info.IdentificationAdo))
        {
          _stIdentificationAdo = device.Info.IdentificationAdo;
        }
      }

      if (device.Slots != null) {
        UInt32 uiVal;
        // GetHexValue accepts decimal or '#x' hex; a missing or unparsable attribute keeps the
        // previous value. Example: SlotIndexIncrement '#x10' sets 16.
        if (GetHexValue(device.Slots.MaxSlotCount, out uiVal)) {
          _slotsData.uiMaxSlotCount = uiVal;
        }

        if (GetHexValue(device.Slots.MaxSlotGroupCount, out uiVal)) {
          _slotsData.uiMaxSlotGroupCount = uiVal;
        }

        if (GetHexValue(device.Slots.SlotPdoIncrement, out uiVal)) {
          _slotsData.uiSlotPdoIncrement = uiVal;
        }

        if (GetHexValue(device.Slots.SlotGroupPdoIncrement, out uiVal)) {
          _slotsData.uiSlotGroupPdoIncrement = uiVal;
        }

        if (GetHexValue(device.Slots.SlotIndexIncrement, out uiVal)) {
          _slotsData.uiSlotIndexIncrement = uiVal;
        }

        if (GetHexValue(device.Slots.SlotGroupIndexIncrement, out uiVal)) {
          _slotsData.uiSlotGroupIndexIncrement = uiVal;
        }

        if (device.Slots.Slot != null) {
          foreach (EtherCATInfoClass.SlotType slot in device.Slots.Slot) {
            SlotData _slotData = new SlotData();

            // Each slot starts from the device-level increments and overrides only those it sets
            // itself, so one slot can use a different step than the others.
            _slotData.uiSlotPdoIncrement = _slotsData.uiSlotPdoIncrement;
            _slotData.uiSlotGroupPdoIncrement = _slotsData.uiSlotGroupPdoIncrement;
            _slotData.uiSlotIndexIncrement = _slotsData.uiSlotIndexIncrement;
            _slotData.uiSlotGroupIndexIncrement = _slotsData.uiSlotGroupIndexIncrement;

            if (GetHexValue(slot.MinInstances, out uiVal)) {
              _slotData.uiMinInstances = uiVal;
            }

            if (GetHexValue(slot.MaxInstances, out uiVal)) {
              _slotData.uiMaxInstances = uiVal;
            }

            if (GetHexValue(slot.SlotPdoIncrement, out uiVal)) {
              _slotData.uiSlotPdoIncrement = uiVal;
            }

            if (GetHexValue(slot.SlotGroupPdoIncrement, out uiVal)) {
              _slotData.uiSlotGroupPdoIncrement = uiVal;
            }

            if (GetHexValue(slot.SlotIndexIncrement, out uiVal)) {
              _slotData.uiSlotIndexIncrement = uiVal;
            }

            if (GetHexValue(slot.SlotGroupIndexIncrement, out uiVal)) {
              _slotData.uiSlotGroupIndexIncrement = uiVal;
            }

            if (GetHexValue(slot.SlotGroup, out uiVal)) {
              _slotData.uiSlotGroup = uiVal;
            }

            if (slot.Name != null && slot.Name.Length > 0) {
              _slotData.stSlotName = slot.Name[0].Value;
            }

            _liSlotData.Add(_slotData);
          }
        }

        if (device.Slots.ModulePdoGroup != null) {
          foreach (EtherCATInfoClass.DeviceTypeSlotsModulePdoGroup modulePdoGroup in device.Slots.ModulePdoGroup) {
            ModulePdoGroup _modulePdoGroup = new ModulePdoGroup();

            if (modulePdoGroup.AlignmentSpecified) {
              _modulePdoGroup.uiAlignment = (uint)modulePdoGroup.Alignment;
            }

            int iPdoVal;
            // The int overload of GetHexValue is used here and the result truncated to 16 bits.
            if (GetHexValue(modulePdoGroup.RxPdo, out iPdoVal)) {
              _modulePdoGroup.usRxPdo = (ushort) iPdoVal;
            }

            if (GetHexValue(modulePdoGroup.TxPdo, out iPdoVal)) {
              _modulePdoGroup.usTxPdo = (ushort) iPdoVal;
            }

            _liModulePdoGroup.Add(_modulePdoGroup);
          }
        }

        if (device.Slots.SlotGroupData != null) {
          foreach (EtherCATInfoClass.DeviceTypeSlotsSlotGroupData slotGroupData in device.Slots.SlotGroupData) {
            SlotGroupData _slotGroupData = new SlotGroupData();
            if (GetHexValue(slotGroupData.SlotGroup, out uiVal)) {
              _slotGroupData.uiSlotGroup = uiVal;
            }

            if (slotGroupData.Name != null && slotGroupData.Name.Length > 0) {
              _slotGroupData.stSlotName = slotGroupData.Name[0].Value;
            }

            _liSlotGroupData.Add(_slotGroupData);
          }
        }
      }

      // mailbox
      if (device.Mailbox != null)
      {
        // A CoE element alone marks the device as CANopen-capable; SdoInfo and DiagHistory are
        // copied only when the file states them.
        if (device.Mailbox.CoE != null)
        {
          _bHasCanOpen = true;
          if (device.Mailbox.CoE.SdoInfoSpecified)
          {
            _bHasSdoInfo = device.Mailbox.CoE.SdoInfo;
          }

          if (device.Mailbox.CoE.DiagHistorySpecified)
          {
            _bHasDiagHistory = device.Mailbox.CoE.DiagHistory;
          }
        }

        if (device.Mailbox.SoE != null)
        {
          _bHasSercos = true;
          // ChannelCount is copied as given, 0 included; NbrSercosChannels raises 0 to 1.
          _iNbrSoEChannels = device.Mailbox.SoE.ChannelCount;
        }

        if (device.Mailbox.FoE != null)
        {
          _bHasFileOverEtherCAT = true;
        }

        if (device.Mailbox.EoE != null)
        {
          _bHasEoE = true;
          if (device.Mailbox.EoE.IP)
          {
            _bNeedsEoEIPAddress = true;
          }
        }

        if (device.Mailbox.VoE != null)
        {
          _bHasVoE = true;
        }

        if (device.Mailbox.AoE != null)
        {
          _bHasAoE = true;
        }
      }

      if (device.Eeprom != null)
      {
        // Items and ItemsElementName are parallel arrays: the name at position i says how to read
        // item i. ByteSize is parsed from its text, and a failed parse sets _uiEEpromSize to 0
        // rather than keeping 2048; ConfigData is kept only when the item is a byte array.
        for (int i = 0; i < device.Eeprom.Items.Length; i++)
        {
          switch (device.Eeprom.ItemsElementName[i])
          {
            case EtherCATInfoClass.ItemsChoiceType2.ByteSize:
              UInt32.TryParse(device.Eeprom.Items[i].ToString(), out _uiEEpromSize);
              break;
            case EtherCATInfoClass.ItemsChoiceType2.ConfigData:
              _byConfigData = device.Eeprom.Items[i] as byte[];
              break;
          }
        }

        if (device.Eeprom.AssignToPdiSpecified)
        {
          _bHasAssignToPdi = device.Eeprom.AssignToPdi;
        }
      }

      // distributed clock
      if (device.Dc != null)
      {
        // Any Dc element sets the flag; each OpMode becomes one DistributedClockItem, and OpMode
        // must not be null here.
        _bHasDistributedClock = true;

        // use distributed clock modes defined by device
        foreach (EtherCATInfoClass.DeviceTypeDCOpMode deviceTypeDcOpMode in device.Dc.OpMode)
        {
          DistributedClockItem distributedClockItem = new DistributedClockItem();

          if (deviceTypeDcOpMode.Name != null)
          {
            distributedClockItem.stName = deviceTypeDcOpMode.Name;
          }

          if (deviceTypeDcOpMode.Desc != null)
          {
            distributedClockItem.stDescription = deviceTypeDcOpMode.Desc;
          }

          if (deviceTypeDcOpMode.CycleTimeSync0 != null)
          {
            // The Specified flags are copied next to the factors so users of the item can tell an
            // absent factor from 0; the plain values are copied whenever the element exists.
            if (deviceTypeDcOpMode.CycleTimeSync0.FactorSpecified)
            {
              distributedClockItem.iCycleTimeSync0Factor = deviceTypeDcOpMode.CycleTimeSync0.Factor;
              distributedClockItem.bSync0FactorSpecified = true;
            }
            distributedClockItem.iSync0Factor = deviceTypeDcOpMode.CycleTimeSync0.Value;
          }

          if (deviceTypeDcOpMode.CycleTimeSync1 != null)
          {
            if (deviceTypeDcOpMode.CycleTimeSync1.FactorSpecified)
            {
              distributedClockItem.iCycleTimeSync1Factor = deviceTypeDcOpMode.CycleTimeSync1.Factor;
              distributedClockItem.bSync1FactorSpecified = true;
            }
            distributedClockItem.iSync1Factor = deviceTypeDcOpMode.CycleTimeSync1.Value;
          }

          if (deviceTypeDcOpMode.ShiftTimeSync0 != null)
          {
            if (deviceTypeDcOpMode.ShiftTimeSync0.FactorSpecified)
            {
              distributedClockItem.iShiftTimeSync0Factor = deviceTypeDcOpMode.ShiftTimeSync0.Factor;
              distributedClockItem.bShiftTime0FactorSpecified = true;
            }

            if (deviceTypeDcOpMode.ShiftTimeSync0.Input)
            {
              distributedClockItem.bShiftTimeSync0InputBase = deviceTypeDcOpMode.ShiftTimeSync0.Input;
            }
            distributedClockItem.iShiftTimeSync0 = deviceTypeDcOpMode.ShiftTimeSync0.Value;
          }

          if (deviceTypeDcOpMode.ShiftTimeSync1 != null)
          {
            if (deviceTypeDcOpMode.ShiftTimeSync1.FactorSpecified)
            {
              distributedClockItem.iShiftTimeSync1Factor = deviceTypeDcOpMode.ShiftTimeSync1.Factor;
              distributedClockItem.bShiftTime1FactorSpecified = true;
            }
            distributedClockItem.iShiftTimeSync1 = deviceTypeDcOpMode.ShiftTimeSync1.Value;
          }

          if (deviceTypeDcOpMode.AssignActivate != null)
          {
            // AssignActivate bits as read here: 0x100 DC enabled, 0x200 Sync0, 0x400 Sync1, and
            // the low byte the cyclic unit control. Example: '#x0300' gives DC on, Sync0 on, Sync1
            // off and control byte 0.
            string stAssignActivateVal = ConvertToIEC(deviceTypeDcOpMode.AssignActivate);

            UInt32 uiAssignActivateValInDevice;
            ConvertHelper.ConvertToUInt32(APEnvironment.LanguageModelMgr.GetConverterFromIEC(), stAssignActivateVal, out uiAssignActivateValInDevice);

            distributedClockItem.bDCEnabled = (uiAssignActivateValInDevice & 0x100u) > 0;
            distributedClockItem.bSync0Enabled = (uiAssignActivateValInDevice & 0x200u) > 0;
            distributedClockItem.bSync1Enabled = (uiAssignActivateValInDevice & 0x400u) > 0;
            distributedClockItem.byCyclicUnitControl = (byte)(uiAssignActivateValInDevice & 0xFFu);
          }

          if (deviceTypeDcOpMode.Sm != null)
          {
            // array of synchronous syncmanagers (standard syncmanagers should be synchronous, too, but they are not mentioned here!)
            foreach (EtherCATInfoClass.DeviceTypeDCOpModeSM sm in deviceTypeDcOpMode.Sm)
            {
              // Each synchronous sync manager keeps its PDO list; FindRxTxForSm copies
              // oversampling limits from the Tx or Rx PDO with the same index, and OSFac is set
              // only when the file states it.
              DistributedClockSm distributedClockSm = new DistributedClockSm();
              distributedClockSm.iNumber = sm.No;
              if (sm.Pdo != null) {
                foreach (EtherCATInfoClass.DeviceTypeDCOpModeSMPdo sMPdo in sm.Pdo) {
                  DistributedClockSmPdo distributedClockSmPdo = new DistributedClockSmPdo();
                  int iPdoVal = 0;
                  // A PDO value that does not parse leaves iPdo at 0.
                  GetHexValue(sMPdo.Value, out iPdoVal);
                  distributedClockSmPdo.iPdo = iPdoVal;

                  FindRxTxForSm(distributedClockSmPdo, device.TxPdo);
                  FindRxTxForSm(distributedClockSmPdo, device.RxPdo);

                  if (sMPdo.OSFacSpecified) {
                    distributedClockSmPdo.iPdoOsFac = sMPdo.OSFac;
                  }

                  distributedClockSm.liSmPdo.Add(distributedClockSmPdo);

                }

              }
              distributedClockItem.liSm.Add(distributedClockSm);

            }
          }

          _listDistributedClockSettings.Add(distributedClockItem);
        }
      }
    }

    /// <summary>
    /// Scans one PDO array for entries whose index equals smPdo.iPdo and copies their OSMin and
    /// OSMax when specified; a later match overwrites an earlier one, and a null array is ignored.
    /// </summary>
    private void FindRxTxForSm(DistributedClockSmPdo smPdo, EtherCATInfoClass.PdoType[] RxTxPdo) {
      if (RxTxPdo != null) {
        foreach (EtherCATInfoClass.PdoType pdoType in RxTxPdo) {
          if (pdoType.Index != null) {
            int iPdoType = 0;
            GetHexValue(pdoType.Index.Value, out iPdoType);
            if (iPdoType == smPdo.iPdo) {
              if (pdoType.OSMinSpecified) {
                smPdo.iPdoOsMin = pdoType.OSMin;
              }
              if (pdoType.OSMaxSpecified) {
                smPdo.iPdoOsMax = pdoType.OSMax;
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// Upper-cases the whole text and rewrites '#X' to the IEC '16#' prefix. Example: '#x1a2b'
    /// becomes '16#1A2B'; decimal text such as '42' comes back unchanged. A null argument throws.
    /// </summary>
    internal static string ConvertToIEC(string stValue)
    {
      stValue = stValue.ToUpperInvariant().Replace("#X", "16#");
      return stValue;
    }

    /// <summary>
    /// '#x' marks hex: the marker is removed and the rest parsed as hex, so '#x1F' gives 31;
    /// anything else is parsed as decimal, so '31' gives 31 and '16#1F' fails. Empty input or a
    /// failed parse returns false with iValue 0. Nothing is cached here.
    /// </summary>
    internal static bool GetHexValue(string stValue, out int iValue)  
    {
      iValue = 0;
      if(!string.IsNullOrEmpty(stValue))
      {
        stValue = stValue.ToUpperInvariant();
        if(stValue.Contains("#X"))
        {
          stValue = stValue.Replace("#X","");
          return int.TryParse(stValue, System.Globalization.NumberStyles.HexNumber, null, out iValue);
        }
        return int.TryParse(stValue, out iValue);
      }

      return false;
    }

    /// <summary>
    /// Same parsing as the int overload but for UInt32, with the static _dictHexValues cache keyed
    /// by the exact input text, so '#x10' and '#X10' are cached separately. Only successful results
    /// are cached, so bad input is parsed again on every call. Example: '#xFFFFFFFF' gives
    /// 4294967295.
    /// </summary>
    internal static bool GetHexValue(string stValue, out UInt32 uiValue)
    {
      if (string.IsNullOrEmpty(stValue)) {
        uiValue = 0;
        return false;
      }

      //try to find UInt32-Value in Hex-Dictionary
      if (_dictHexValues.TryGetValue(stValue, out uiValue))
      {
        return true;
      }

      string stKey = stValue;
      stValue = stValue.ToUpperInvariant();
      bool bSucc;
      if (stValue.Contains("#X")) {
        stValue = stValue.Replace("#X", "");
        bSucc =  UInt32.TryParse(stValue, System.Globalization.NumberStyles.HexNumber, null, out uiValue);
      } else {
        bSucc = UInt32.TryParse(stValue, out uiValue);
      }

      //save UInt32-Value in Hex-Dictionary
      if (bSucc) {
        _dictHexValues[stKey] = uiValue;
      }

      return bSucc;
    }

    /// <summary>
    /// Loads the description first, so the flag reflects the matched device.
    /// </summary>
    public bool HasCanOpen()
    {
      ReadDescription();
      return _bHasCanOpen;
    }

    /// <summary>
    /// Filled by CreateObjectDirectoryFromXML, not by ReadDescription, so it stays empty until the
    /// object directory has been built; each build appends again.
    /// </summary>
    internal LList<EtherCATInfoClass.ProfileTypeChannelInfo> ProfileChannelInfos {
      get { return _liProfileNos; }
    }

    /// <summary>
    /// Loads the description before returning, but the message lists are added by
    /// CreateObjectDirectoryFromXML.
    /// </summary>
    public LDictionary<LList<EtherCATInfoClass.DiagnosticsTypeDiagMessage>, uint> DiagMessages {
      get
      {
        ReadDescription();
        return _dictDiagMessages;
      }
    }

    public bool HasSercos()
    {
      ReadDescription();
      return _bHasSercos;
    }

    public bool HasEoE()
    {
      ReadDescription();
      return _bHasEoE;
    }

    public bool HasDiagHistory()
    {
      ReadDescription();
      return _bHasDiagHistory;
    }

    public bool NeedsEoEIPAddress()
    {
      ReadDescription();
      return _bNeedsEoEIPAddress;
    }

    /// <summary>
    /// 0 without an SoE mailbox, otherwise the channel count with 1 as the minimum; the flag is
    /// read without calling ReadDescription.
    /// </summary>
    public int NbrSercosChannels
    {
      get {
        if (_bHasSercos) {
          if (_iNbrSoEChannels > 0) {
            return _iNbrSoEChannels;
          }
          return 1;
        }
        return 0;
      }
    }

    public bool HasIdentificationReg134
    {
      get { return _bIdentificationReg134; }
    }

    public string IdentificationAdo
    {
      get { return _stIdentificationAdo; }
    }

    /// <summary>
    /// Never returns null: an empty array stands for no EEPROM config data.
    /// </summary>
    public byte[] ConfigData
    {
      get
      {
        if (_byConfigData != null)
        {
          return _byConfigData;
        }
        else
        {
          return new byte[0];
        }
      }
    }

    /// <summary>
    /// Unlike HasCanOpen, this and the VoE and AoE checks do not call ReadDescription; they return
    /// false until another call has loaded the description.
    /// </summary>
    public bool HasFoE()
    {
      return _bHasFileOverEtherCAT;
    }

    public bool HasVoE()
    {
      return _bHasVoE;
    }

    public bool HasAoE()
    {
      return _bHasAoE;
    }

    /// <summary>
    /// Set by ReadDescriptionDevice and by CreateObjectDirectoryFromXML (vendor and product check,
    /// profile AddInfo, child modules), so its value depends on which of them has run.
    /// </summary>
    public bool IsSafetyMDP
    {
      get { return _bIsSafetyMDP; }
    }

    public bool AssignToPdi()
    {
      ReadDescription();
      return _bHasAssignToPdi;
    }

    public bool HasSdoInfo()
    {
      ReadDescription();
      return _bHasSdoInfo;
    }

    public bool HasDistributedClock()
    {
      ReadDescription();
      return _bHasDistributedClock;
    }

    public UInt32 EEpromSize
    {
      get { return _uiEEpromSize; }
    }

    public List<DistributedClockItem> DistributedClockSettings
    {
      get { return _listDistributedClockSettings; }
    }

    /// <summary>
    /// Loads the description and reports whether any module PDO group was found in it.
    /// </summary>
    public bool HasModulePdoGroup() {
      ReadDescription();
      return _liModulePdoGroup.Count > 0;
    }

    public System.Collections.Generic.List<ModulePdoGroup> ModulePdoGroup {
      get { return _liModulePdoGroup; }
    }

    public SlotsData SlotsData {
      get {
        return _slotsData;
      }
    }

    public System.Collections.Generic.List<SlotData> SlotData {
      get {
        return _liSlotData;
      }
    }

    public System.Collections.Generic.List<SlotGroupData> SlotGroupData {
      get {
        return _liSlotGroupData;
      }
    }

    /// <summary>
    /// Lets a caller read or supply the directory; a non-empty dictionary set here is what
    /// CreateObjectDirectoryFromXML and CreateObjectDirectoryFromEDS return without rebuilding.
    /// </summary>
    internal LDictionary<UInt32, LList<SDOITEM>> SdoArray
    {
      get { return _sdoarray; }
      set { _sdoarray = value; }
    }

    /// <summary>
    /// Sucht nach Items im Verzeichnis, die mit dem vorhandenen Index übereinstimmen
    /// </summary>
    /// <param name="uiIndex"></param>
    /// <returns></returns>
    private LList<SDOITEM> FindItemsInArray(UInt32 uiIndex)
    {
      // Returns the list stored for the index, or null if there is none; _sdoarray must not be
      // null.
      LList<SDOITEM> liSdoItems;
      if (_sdoarray.TryGetValue(uiIndex, out liSdoItems))
      {
        return liSdoItems;
      }
      return null;
    }

    /// <summary>
    /// Fügt ein Item dem Objekt-Verzeichnis hinzu
    /// </summary>
    /// <param name="item"></param>
    private void AddSDOItem(SDOITEM item)
    {
      // Appends to the list for the item's index, creating the list on first use; an existing
      // entry with the same sub-index is not checked for.
      LList<SDOITEM> list = FindItemsInArray(item.uiIndex);
      if (list == null)
      {
        list = new LList<SDOITEM>();
        _sdoarray.Add(item.uiIndex, list);
      }
      list.Add(item);
    }

    /// <summary>
    /// Reverses the byte order of a hex string and adds the IEC prefix: each two-character pair is
    /// put in front of the pairs before it. Example: '3412' gives pairs '34' and '12', then '1234',
    /// then '16#1234'. The length must be even or Substring throws on the last pair; GetDefaultData
    /// always supplies an even length.
    /// </summary>
    private string GetDefaultValue(string stDefaultValue)
    {
      string stReturn = "16#";
      string stArray = "";
      for (int j = 0; j < stDefaultValue.Length; j += 2)
      {
        stArray = stDefaultValue.Substring(j, 2) + stArray;
      }

      stReturn = stReturn + stArray;
      return stReturn;
    }

    /// <summary>
    /// For STRING types each byte becomes one character and the text is stored as is; otherwise
    /// every byte becomes two lowercase hex digits and GetDefaultValue turns the little-endian
    /// bytes into one IEC number. Example: bytes 0x34, 0x12 give '3412' and then '16#1234'. An
    /// empty array yields '16#'.
    /// </summary>
    private void GetDefaultData(byte[] byDataArray, SDOITEM item)
    {
      string stHexValue = string.Empty;
      if (item.sDataType.ToUpperInvariant().Contains("STRING"))
      {
        foreach (var b in byDataArray)
        {
          stHexValue += ((char) b).ToString();
        }

        item.sDefault = stHexValue;
        return;
      }
      foreach (var b in byDataArray)
      {
        stHexValue += b.ToString("x").PadLeft(2, '0');
      }
      item.sDefault = GetDefaultValue(stHexValue);
    }

    /// <summary>
    /// Walks the Info items together with ItemsElementName, whose entry at the same position names
    /// each item's kind. DefaultData and DefaultValue set sDefault and report bHasDefault; MinValue
    /// and MaxValue are stored in IEC form. A SubItem whose Name equals the item's name may rename
    /// it via DisplayName and applies its own Info recursively; defaults found there are applied
    /// but do not set bHasDefault for the caller.
    /// </summary>
    private void GetObjectInfoType(object[] items, EtherCATInfoClass.ItemsChoiceType1[] ItemInfo, SDOITEM item, out bool bHasDefault)
    {
      bHasDefault = false;
      if (items != null)
      {
        for (int i = 0; i < items.Length; i++)
        {
          switch (ItemInfo[i])
          {
            case EtherCATInfoClass.ItemsChoiceType1.DefaultData:
              byte[] byDataArray = (byte[]) items[i];
              GetDefaultData(byDataArray, item);
              bHasDefault = true;
              break;
            case EtherCATInfoClass.ItemsChoiceType1.SubItem:
              EtherCATInfoClass.ObjectInfoTypeSubItem ObjectInfoSubItem = (EtherCATInfoClass.ObjectInfoTypeSubItem) items[i];
              if (ObjectInfoSubItem.Name == item.sName) // SubItem belongs to the item
              {
                if (ObjectInfoSubItem.Info != null)
                {
                  if (!string.IsNullOrEmpty(ObjectInfoSubItem.Info.DisplayName))
                  {
                    item.sName = ObjectInfoSubItem.Info.DisplayName;
                  }

                  bool bDefSubIdx;
                  GetObjectInfoType(ObjectInfoSubItem.Info.Items, ObjectInfoSubItem.Info.ItemsElementName, item, out bDefSubIdx);
                }
              }
              break;
            case EtherCATInfoClass.ItemsChoiceType1.DefaultValue:
              item.sDefault = (string) items[i];
              item.sDefault = ConvertToIEC(item.sDefault);
              bHasDefault = true;
              break;
            case EtherCATInfoClass.ItemsChoiceType1.MinValue:
              item.stMinValue = ConvertToIEC((string) items[i]);
              break;
            case EtherCATInfoClass.ItemsChoiceType1.MaxValue:
              item.stMaxValue = ConvertToIEC((string) items[i]);
              break;
          }
        }
      }
    }

    /// <summary>
    /// Same handling for the ItemsChoiceType variant used by sub-items, without sub-item recursion
    /// and without reporting a default; value kinds that are not strings are skipped.
    /// </summary>
    private void GetObjectInfoType(object[] items, EtherCATInfoClass.ItemsChoiceType[] ItemInfo, SDOITEM item)
    {
      if (items != null)
      {
        for (int i = 0; i < items.Length; i++)
        {
          switch (ItemInfo[i])
          {
            case EtherCATInfoClass.ItemsChoiceType.DefaultValue:
              if (!(items[i] is string)) continue;
              item.sDefault = (string) items[i];
              item.sDefault = ConvertToIEC(item.sDefault);
              break;
            case EtherCATInfoClass.ItemsChoiceType.MinValue:
              if (!(items[i] is string)) continue;
              string stMinVal = (string) items[i];
              item.stMinValue = ConvertToIEC(stMinVal);
              break;
            case EtherCATInfoClass.ItemsChoiceType.MaxValue:
              if (!(items[i] is string)) continue;
              string stMaxVal= (string) items[i];
              item.stMaxValue = ConvertToIEC(stMaxVal);
              break;
            case EtherCATInfoClass.ItemsChoiceType.DefaultData:
              byte[] byDataArray = (byte[]) items[i];
              GetDefaultData(byDataArray, item);
              break;
          }
        }
      }
    }

    /// <summary>
    /// Fills placeholders in a name: '[SG]' becomes the name of the first slot group with number
    /// uiSlotGroup that has a name, '[SL]' the device name of the uiSlot-th sub-object of this
    /// device, counted from 1. Example: uiSlot 2 uses SubObjectGuids[1]. A placeholder stays when
    /// its lookup fails; the result tells whether at least one was replaced, and errors in the slot
    /// lookup are swallowed.
    /// </summary>
    public bool ChangeSGSL(ref string stName, uint uiSlotGroup, uint uiSlot) {
      bool bSGReplaced = false;
      if (stName.Contains("[SG]")) {
        foreach (var sg in _liSlotGroupData) {
          if (sg.uiSlotGroup == uiSlotGroup && !string.IsNullOrEmpty(sg.stSlotName)) {
            stName = stName.Replace("[SG]", sg.stSlotName);
            bSGReplaced = true;
            break;
          }
        }
      }

      bool bSLReplaced = false;
      if (stName.Contains("[SL]")) {
        // Zugriff auf Slot im CANopenChildrenManager
        if ((_device.MetaObject.SubObjectGuids.Length >= uiSlot) && uiSlot > 0) {
          try {
            Guid guid = _device.MetaObject.SubObjectGuids[uiSlot - 1];

            if (APEnvironment.ObjectMgr.ExistsObject(_device.MetaObject.ProjectHandle, guid)) {
              IMetaObject child = APEnvironment.ObjectMgr.GetObjectToRead(_device.MetaObject.ProjectHandle, guid);
              IDeviceObject device = child?.Object as IDeviceObject;
              if (device != null) {
                stName = stName.Replace("[SL]", device.DeviceInfo.Name);
                bSLReplaced = true;
              }
            }
          }catch { }
        }
      }

      return bSLReplaced || bSGReplaced;
    }

    /// <summary>
    /// Only profile number 5001 with an AddInfo value counts here: AddInfo is checked like a module
    /// ident by CheckSafetyMDP.
    /// </summary>
    private void CheckProfile(EtherCATInfoClass.ProfileType profile)
    {
      if (!profile.ProfileNoSpecified)
      {
        return;
      }

      if ((profile.ProfileNo == 5001) && profile.AddInfoSpecified)
      {
        CheckSafetyMDP((uint)profile.AddInfo);
      }
    }

    /// <summary>
    /// Builds the object directory in three stages: the profile dictionaries of the first matching
    /// device (embedded or from the separate dictionary file), the dictionary of the matched
    /// module, then the directories of the child modules under parent connectors of module type 67,
    /// shifted by slot and slot group increments. A non-empty result is cached; an empty one is
    /// rebuilt on the next call. An exception in the first two stages returns null and leaves the
    /// partly filled _sdoarray in place.
    /// </summary>
    public LDictionary<UInt32, LList<SDOITEM>> CreateObjectDirectoryFromXML()
    {
      if ((_sdoarray != null) && (_sdoarray.Count > 0))
      {
        return _sdoarray;
      }

      ReadDescription();
      // A new dictionary must exist before any ReadDictionary or ReadDictDescription call, because
      // both add into _sdoarray.
      _sdoarray = new LDictionary<UInt32, LList<SDOITEM>>();
      try
      {
        if ((_ethercatdevice != null) && (_ethercatdevice.Descriptions != null))
        {
          if (_ethercatdevice.Descriptions.Devices != null)
          {
            foreach (EtherCATInfoClass.EtherCATInfoDescriptionsDevice device in _ethercatdevice.Descriptions.Devices)
            {
              // Only the first device that matches product code and revision and has profiles is
              // read; hidden revisions are not tried here.
              if (DeviceFound(device) && device.Profile != null)
              {
                if (device != null) {
                  if (device.Type?.ProductCode != null) {
                    if (_ethercatdevice?.Vendor?.Id != null) {
                      IConverterFromIEC converterFromIec = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
                      UInt32 uiVendorID;
                      UInt32 uiProductCode;
                      if (ConvertHelper.ConvertToUInt32(converterFromIec, device.Type.ProductCode.ToUpperInvariant().Replace("#X", "16#"), out uiProductCode)) {
                        if (ConvertHelper.ConvertToUInt32(converterFromIec, _ethercatdevice.Vendor.Id.ToUpperInvariant().Replace("#X", "16#"), out uiVendorID)) {
                          // Vendor ID 2 with a product code whose high 16 bits are 1960 or 6910
                          // marks the device as safety MDP. Example: product code (1960 << 16) | 5
                          // has high word 1960.
                          if (uiVendorID == 2u) {
                            uint uiProductCodeHigh = uiProductCode >> 16;
                            if (uiProductCodeHigh == 1960u ||
                                uiProductCodeHigh == 6910u) {
                              _bIsSafetyMDP = true;
                            }
                          }
                        }
                      }
                    }
                  }
                }

                // Each profile adds channel entries: an integer item adds that many references to
                // one shared channel info built from ProfileNo and AddInfo, ChannelInfo items are
                // added as they are, and a profile without items but with a ProfileNo adds one
                // entry. Example: ProfileNo 100 with item 2 adds the same object twice.
                foreach (EtherCATInfoClass.DeviceTypeProfile profile in device.Profile)
                {
                  CheckProfile(profile);

                  if (profile.Items != null)
                  {
                    foreach (object itemprofile in profile.Items)
                    {
                      if (itemprofile is int)
                      {
                        if (profile.ProfileNoSpecified)
                        {
                          EtherCATInfoClass.ProfileTypeChannelInfo profileTypeChannelInfo = new EtherCATInfoClass.ProfileTypeChannelInfo();
                          profileTypeChannelInfo.ProfileNo = profile.ProfileNo;
                          profileTypeChannelInfo.AddInfoSpecified = profile.AddInfoSpecified;
                          if (profile.AddInfoSpecified) {
                            profileTypeChannelInfo.AddInfo = profile.AddInfo;
                          }
                          for (int i = 0; i < (int) itemprofile; i++) {
                            _liProfileNos.Add(profileTypeChannelInfo);
                          }
                        }
                      }

                      if (itemprofile is EtherCATInfoClass.ProfileTypeChannelInfo)
                      {
                        _liProfileNos.Add(itemprofile as EtherCATInfoClass.ProfileTypeChannelInfo);
                      }
                    }
                  }
                  else if (profile.ProfileNoSpecified)
                  {
                    EtherCATInfoClass.ProfileTypeChannelInfo profileTypeChannelInfo = new EtherCATInfoClass.ProfileTypeChannelInfo();
                    profileTypeChannelInfo.ProfileNo = profile.ProfileNo;
                    profileTypeChannelInfo.AddInfoSpecified = profile.AddInfoSpecified;
                    if (profile.AddInfoSpecified) {
                      profileTypeChannelInfo.AddInfo = profile.AddInfo;
                    }
                    _liProfileNos.Add(profileTypeChannelInfo);
                  }

                  // An embedded diagnostics block is stored and its messages registered under
                  // module 0; a string item makes the helper read the separate diagnostics file
                  // instead.
                  if (profile.Items1 != null)
                  {
                    foreach (object itemFile in profile.Items1)
                    {
                      if (itemFile is EtherCATInfoClass.DiagnosticsType)
                      {
                        _DiagnosticsType = itemFile as EtherCATInfoClass.DiagnosticsType;
                        LList<EtherCATInfoClass.DiagnosticsTypeDiagMessage> messages = new LList<EtherCATInfoClass.DiagnosticsTypeDiagMessage>();
                        messages.AddRange(_DiagnosticsType.DiagMessage);
                        _dictDiagMessages.Add(messages, 0);
                      }
                      if (itemFile is string)
                      {
                        ReadDiagDescription();
                      }
                    }
                  }
                  // A string item loads the separate dictionary file; an embedded DictionaryType
                  // is read directly. Both add into _sdoarray.
                  if (profile.Item is string)
                  {
                    ReadDictDescription();
                  }
                  if (profile.Item is EtherCATInfoClass.DictionaryType)
                  {
                    EtherCATInfoClass.DictionaryType dictionary = (EtherCATInfoClass.DictionaryType) profile.Item;
                    ReadDictionary(dictionary);
                  }
                }

                break;
              }
            }
          }

          // The module matched in ReadDescription adds its dictionary and diagnostics in the same
          // way, after the device's entries.
          if (_ethercatmodule?.Profile != null)
          {
            CheckProfile(_ethercatmodule.Profile);

            if (_ethercatmodule.Profile.Item is string)
            {
              ReadDictDescription();
            }

            if (_ethercatmodule.Profile.Item is EtherCATInfoClass.DictionaryType)
            {
              EtherCATInfoClass.DictionaryType dictionary = _ethercatmodule.Profile.Item as EtherCATInfoClass.DictionaryType;
              ReadDictionary(dictionary);
            }

            if (_ethercatmodule.Profile?.Items1 != null)
            {
              foreach (object itemFile in _ethercatmodule.Profile.Items1) {
                if (itemFile is EtherCATInfoClass.DiagnosticsType) {
                  _DiagnosticsType = itemFile as EtherCATInfoClass.DiagnosticsType;
                  LList<EtherCATInfoClass.DiagnosticsTypeDiagMessage> messages = new LList<EtherCATInfoClass.DiagnosticsTypeDiagMessage>();
                  messages.AddRange(_DiagnosticsType.DiagMessage);
                  _dictDiagMessages.Add(messages, 0);
                }
              }
            }
          }
        }
      }
      catch
      {
        return null;
      }

      // The child merge runs only for devices with module PDO groups or slot definitions.
      if (HasModulePdoGroup() || SlotData.Count > 0) {
        uint uiModPdoGroup = 0;
        uint uiChildCount = 0;
        uint uiSlotGroupMax = 0;
        foreach (var slotData in SlotData) {
          // Slot group UInt32.MaxValue is left out when sizing the per-group counters and is never
          // chosen as a module's group below. Example: slot groups 0 and 2 give an array of 3
          // counters.
          if (slotData.uiSlotGroup > uiSlotGroupMax && slotData.uiSlotGroup != UInt32.MaxValue) {
            uiSlotGroupMax = slotData.uiSlotGroup;
          }
        }

        uint[] arUiSlotGroupCount = new UInt32[uiSlotGroupMax + 1];
        bool bHasSlot = false;
        uint uiTmpSlot = 0;


        // Dictionaries von Child-Modulen einfuegen
        foreach (IConnector connector in _device.Connectors) {
          // Modules are numbered in connector, adapter and guid order: uiTmpSlot counts every
          // non-empty guid from 1, while SlotData is indexed by uiChildCount, which advances once
          // per parent connector of type 67. Without applicable slot data, uiModPdoGroup keeps the
          // previous module's group, starting at 0.
          if (connector.ConnectorRole == ConnectorRole.Parent &&
                      connector.ModuleType == 67) {
            foreach (IAdapter adapter in connector.Adapters) {
              foreach (Guid guid in adapter.Modules) {
                if (guid != Guid.Empty) {
                  uiTmpSlot++;
                  // The counter of the module's slot group is bumped after uiModPdoGroup has been
                  // set for this module.
                  SlotData _slotData = null;
                  if (SlotData.Count > uiChildCount && SlotData[(int)uiChildCount].uiSlotGroup != UInt32.MaxValue) {
                    _slotData = SlotData[(int)uiChildCount];
                    uiModPdoGroup = _slotData.uiSlotGroup;
                    bHasSlot = true;
                  }
                  arUiSlotGroupCount[uiModPdoGroup]++;

                  IMetaObject moChild = APEnvironment.ObjectMgr.GetObjectToRead(_device.MetaObject.ProjectHandle, guid);
                  if (moChild != null && moChild.Object is IDeviceObject) {
                    // The child helper gets this helper as coupler, so an identical description
                    // file is not parsed again; its safety flag is merged into this one.
                    XMLFileHelper helper = new XMLFileHelper(moChild.Object as IDeviceObject, this);
                    var childArray = helper.CreateObjectDirectoryFromXML();
                    _bIsSafetyMDP |= helper._bIsSafetyMDP;
                    foreach (KeyValuePair<UInt32, LList<SDOITEM>> keyValue in childArray ?? new LDictionary<UInt32, LList<SDOITEM>>())
                    {
                      // These flags are gathered across the entries of one index and not reset
                      // between them, so once one entry depends on the slot, every later entry
                      // with that index is shifted the same way.
                      bool bDependOnSlot = false;
                      bool bDependOnSlotGroup = false;

                      foreach (var sdoItem in keyValue.Value)
                      {
                        if (sdoItem.bDependsOnSlot) {
                          bDependOnSlot = true;
                        }
                        if (sdoItem.bDependsOnSlotGroup) {
                          bDependOnSlotGroup = true;
                        }

                        if (bHasSlot) {
                          if (bDependOnSlotGroup) {
                            // Indices from 16#1600 to 16#1BFF use the PDO increments, all others
                            // the index increments. Example: group 1 with group index increment
                            // 16#100 moves 16#6000 to 16#6100; if the entry also depends on the
                            // slot and this is the second module in the group with slot index
                            // increment 16#10, it ends at 16#6110.
                            if (sdoItem.uiIndex > 0x1BFF || sdoItem.uiIndex < 0x1600) {
                              sdoItem.uiIndex = sdoItem.uiIndex + uiModPdoGroup * _slotData.uiSlotGroupIndexIncrement;
                            } 
                            else {
                              sdoItem.uiIndex = sdoItem.uiIndex + uiModPdoGroup * _slotData.uiSlotGroupPdoIncrement;
                            }
                            if (bDependOnSlot) {
                              if (sdoItem.uiIndex > 0x1BFF || sdoItem.uiIndex < 0x1600) {
                                sdoItem.uiIndex = sdoItem.uiIndex + (arUiSlotGroupCount[uiModPdoGroup] - 1) * _slotData.uiSlotIndexIncrement;
                              } else {
                                sdoItem.uiIndex = sdoItem.uiIndex + (arUiSlotGroupCount[uiModPdoGroup] - 1) * _slotData.uiSlotPdoIncrement;
                              }
                            }
                          }
                          else if (bDependOnSlot) {
                            // Slot-only entries use the running module number. Example: third
                            // module with slot index increment 16#10 moves 16#6000 to 16#6000 + 2
                            // × 16#10 = 16#6020.
                            if (sdoItem.uiIndex > 0x1BFF || sdoItem.uiIndex < 0x1600) {
                              sdoItem.uiIndex = sdoItem.uiIndex + (uiTmpSlot - 1) * _slotData.uiSlotIndexIncrement;
                            } else {
                              sdoItem.uiIndex = sdoItem.uiIndex + (uiTmpSlot - 1) * _slotData.uiSlotPdoIncrement;
                            }
                          }

                          if (_slotData != null) {
                            // Slot group and slot names are put into the placeholders of the entry
                            // name.
                            ChangeSGSL(ref sdoItem.sName, _slotData.uiSlotGroup, uiTmpSlot);
                          }

                          
                        } 
                        else if (bDependOnSlot) {
                          //Fallback fuer modulare Mapping-Module
                          if (sdoItem.uiIndex > 0x1BFF || sdoItem.uiIndex < 0x1600) {
                            // Without slot data for this module, the device-level increments from
                            // _slotsData are used.
                            sdoItem.uiIndex = sdoItem.uiIndex + (uiTmpSlot - 1) * _slotsData.uiSlotIndexIncrement;
                          } else {
                            sdoItem.uiIndex = sdoItem.uiIndex + (uiTmpSlot - 1) * _slotsData.uiSlotPdoIncrement;
                          }
                        }

                        // An entry is added only if no entry with the same index and sub-index
                        // exists yet, so entries already present, including those of earlier
                        // modules, win over later ones.
                        LList<SDOITEM> besitzList;
                        if (_sdoarray.TryGetValue(sdoItem.uiIndex, out besitzList)) {
                          bool bContainsSubIndex = false;
                          foreach (var item2 in besitzList) {
                            if (item2.usSubIndex == sdoItem.usSubIndex) {
                              bContainsSubIndex = true;
                              break;
                            }
                          }

                          if (!bContainsSubIndex) {
                            besitzList.Add(sdoItem);
                          }
                        }
                        else {
                          besitzList = new LList<SDOITEM>();
                          besitzList.Add(sdoItem);
                          _sdoarray.Add(sdoItem.uiIndex, besitzList);
                        }
                      }
                    }

                    if (helper._DiagnosticsType != null) {
                      LList< EtherCATInfoClass.DiagnosticsTypeDiagMessage> messages = new LList<EtherCATInfoClass.DiagnosticsTypeDiagMessage>();
                      messages.AddRange(helper._DiagnosticsType.DiagMessage);
                      // Each child's messages are tagged with its module number, which
                      // FindMessageText compares with the module from a diagnosis record.
                      _dictDiagMessages.Add(messages, uiTmpSlot);
                    }

                  }
                } // if != Guid.Empty
              } // foreach Guid
            } // foreach Adapter
            uiChildCount++;
          } // if == parent && ==ethercat.sc
        } // foreach connector
      }

      return _sdoarray;
    }
    


    /// <summary>
    /// Matches only the low byte of the LCID (the primary language) against the current UI culture,
    /// and the first hit wins; otherwise the last name whose low byte is 9 is used, else the empty
    /// string. Example: UI culture 0x0809 matches LcId 1033 (0x0409), since both low bytes are
    /// 0x09. Entries whose LcId is not a decimal number are ignored.
    /// </summary>
    internal string GetStringName(EtherCATInfoClass.NameType[] names)
    {
      string stName = string.Empty;
      if (names == null) {
        return stName;
      }

      System.Globalization.CultureInfo culture = System.Threading.Thread.CurrentThread.CurrentUICulture;
      string stUsEnglishName = string.Empty;
      foreach (EtherCATInfoClass.NameType name in names)
      {
        int iLcId;
        if (int.TryParse(name.LcId, out iLcId))
        {          
          if ((iLcId & 0xFF) == (culture.LCID & 0xFF))
          {            
            stName = name.Value;
            break;
          }          
          
          if ((iLcId & 0xFF) == 0x9) // neutral english locale id
          {
            stUsEnglishName = name.Value;
          }
        }
      }

      if (string.IsNullOrEmpty(stName))
      {
        stName = stUsEnglishName;
      }

      return stName;
    }

    /// <summary>
    /// Turns the objects of a dictionary into SDOITEM entries in _sdoarray: one for each object
    /// and, for structured types, one per sub-item or array element. Each entry gets index, slot
    /// dependence, name, access and PDO-mapping flags, size, type, comment and default, and 'DT'
    /// type names are resolved through DataTypes to a base or fallback IEC type. For Sercos devices
    /// objects wider than 32 bits are left out.
    /// </summary>
    internal void ReadDictionary(EtherCATInfoClass.DictionaryType dictionary)
    {
      IConverterFromIEC converterFromIec = APEnvironment.LanguageModelMgr.GetConverterFromIEC();

      if (dictionary != null)
      {
        if (dictionary.Objects != null)
        {
          foreach (EtherCATInfoClass.ObjectType ObjectType in dictionary.Objects)
          {
            if (ObjectType.BitSize <= 32 || !_bHasSercos)
            {
              SDOITEM item = new SDOITEM(); //data from Dictionary
              if (_bHasSercos)
              {
                item.bIsSercos3 = true;
              }

              if (ObjectType.Index != null)
              {
                string stIndex = ConvertToIEC(ObjectType.Index.Value);
                ConvertHelper.ConvertToUInt32(converterFromIec, stIndex, out item.uiIndex);
                if (ObjectType.Index.DependOnSlotSpecified)
                {
                  item.bDependsOnSlot = ObjectType.Index.DependOnSlot;
                }

                if (ObjectType.Index.DependOnSlotGroupSpecified)
                {
                  item.bDependsOnSlotGroup = ObjectType.Index.DependOnSlotGroup;
                }
              }

              string stName = GetStringName(ObjectType.Name);
              if (!string.IsNullOrEmpty(stName))
              {
                item.sName = stName;
              }

              if (ObjectType.Flags != null)
              {
                if (_bHasSercos)
                {
                  UInt32 uiFlag = 0;
                  string stFlag = ConvertToIEC(ObjectType.Flags.Attribute);
                  ConvertHelper.ConvertToUInt32(converterFromIec, stFlag, out uiFlag);

                  item.bIsReadable = true;
                  // Sercos objects are readable and also writable unless all three bits of
                  // 0x70000000 are set in Attribute. Example: 16#30000000 is writable, 16#70000000
                  // read-only.
                  if ((uiFlag & 0x70000000) != 0x70000000)
                  {
                    item.bIsWritable = true;
                    item.sFlags = "W";
                  }
                  if (ObjectType.Flags.PdoMappingSpecified)
                  {
                    EtherCATInfoClass.ObjectTypeFlagsPdoMapping pdomapping = ObjectType.Flags.PdoMapping;
                    // The PDO-mapping value is tested by the letters of its enum name: R marks
                    // receive mapping, T transmit mapping, and a name with both sets both.
                    string stPdoMapping = pdomapping.ToString();
                    if (stPdoMapping.ToUpperInvariant().Contains("R"))
                    {
                      item.bIsMappable = true;
                      item.bIsReceivePDO = true;
                    }
                    if (stPdoMapping.ToUpperInvariant().Contains("T"))
                    {
                      item.bIsMappable = true;
                      item.bIsTransmitPDO = true;
                    }
                  }
                }
                else
                {
                  if (ObjectType.Flags.Access != null)
                  {
                    if (ObjectType.Flags.Access.Value != null)
                    {
                      // The access text is upper-cased and searched for R and W, so 'ro' gives
                      // readable only and 'rw' both.
                      item.sFlags = ObjectType.Flags.Access.Value.ToUpperInvariant();
                      item.bIsWritable = item.sFlags.Contains("W");
                      item.bIsReadable = item.sFlags.Contains("R");
                    }
                  }

                  if (ObjectType.Flags.PdoMappingSpecified)
                  {
                    EtherCATInfoClass.ObjectTypeFlagsPdoMapping pdomapping = ObjectType.Flags.PdoMapping;
                    string stPdoMapping = pdomapping.ToString();
                    if (stPdoMapping.ToUpperInvariant().Contains("R"))
                    {
                      item.bIsMappable = true;
                      item.bIsReceivePDO = true;
                    }

                    if (stPdoMapping.ToUpperInvariant().Contains("T"))
                    {
                      item.bIsMappable = true;
                      item.bIsTransmitPDO = true;
                    }
                  }

                  if (ObjectType.Flags.SdoAccessSpecified)
                  {
                    // Complete access counts as possible only when SdoAccess equals
                    // CompleteAccess.
                    item.bCompleteAccessPossible = (ObjectType.Flags.SdoAccess == EtherCATInfoClass.ObjectTypeFlagsSdoAccess.CompleteAccess);
                  }
                }
              }

              item.uiSize = (uint)ObjectType.BitSize;

              if (ObjectType.Type != null)
              {
                item.sDataType = ObjectType.Type;
              }

              string stComment = GetStringName(ObjectType.Comment);
              if (!string.IsNullOrEmpty(stComment))
              {
                item.sComment = stComment;
              }

              // search for data type definiton
              bool bTypeFound = false;
              EtherCATInfoClass.DataTypeType dataType = null;

              // The type definition is looked up only when sFlags is not the empty string; with
              // several definitions of the same name the last one is kept.
              if ((dictionary.DataTypes != null) && (item.sFlags != string.Empty))
              {
                foreach (EtherCATInfoClass.DataTypeType dt in dictionary.DataTypes) {
                  if (dt.Name == item.sDataType)
                  {
                    dataType = dt;
                    bTypeFound = true;
                  }
                }
              }

              if (ObjectType.Info != null)
              {
                if (!string.IsNullOrEmpty(ObjectType.Info.DisplayName))
                {
                  item.sName = ObjectType.Info.DisplayName;
                }

                bool bHasDefault;
                GetObjectInfoType(ObjectType.Info.Items, ObjectType.Info.ItemsElementName, item, out bHasDefault);
                // When the object has a default but its type has sub-items, the object-level
                // default is cleared; the PDO branch below cuts each sub-item's share out of the
                // same DefaultData.
                if (bHasDefault && bTypeFound) {
                  if (dataType.Items != null) {
                    bool bHasItem = false;
                    foreach (object itemType in dataType.Items) {
                      if (itemType is EtherCATInfoClass.SubItemType) {
                        bHasItem = true;
                        break;
                      }
                    }

                    if (bHasItem) {
                      item.sDefault = string.Empty;
                    }
                  }
                }
              }

              // Taken for any resolved type, and for a 'DT' name whenever DataTypes exist, even if
              // the lookup above was skipped.
              if (bTypeFound || (item.sDataType.ToUpperInvariant().StartsWith("DT") && (dictionary.DataTypes != null)))
              {
                string stType = item.sDataType;

                if (item.sFlags != string.Empty)
                {
                  // try to find basetype from definition
                  foreach (EtherCATInfoClass.DataTypeType dtType in dictionary.DataTypes)
                  {
                    if (dtType.Name == stType)
                    {
                      if (dtType.BaseType != null)
                      {
                        item.sDataType = dtType.BaseType;
                      }
                      else
                      {
                        // Without BaseType the name is parsed as an IEC type and kept if the
                        // parser returns the same name. Otherwise the bit size decides: 8, 16, 32
                        // and 64 give USINT, UINT, UDINT and ULINT and continue with the next data
                        // type; other sizes give USINT when the type has items, else a byte array.
                        // Example: 48 bits without items give 'ARRAY [0..5] OF USINT'.
                        IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(dtType.Name, false, false, false, false);
                        IParser parser = APEnvironment.LanguageModelMgr.CreateParser(scanner) as IParser2;
                        ICompiledType compiledType = parser.ParseTypeDeclaration();

                        if ((compiledType != null) && (string.Compare(dtType.Name, compiledType.ToString(), System.StringComparison.InvariantCultureIgnoreCase) == 0)) {
                          item.sDataType = item.sDataType;
                        } else {
                          // identify by size
                          switch (item.uiSize)
                          {
                            case 8:
                              item.sDataType = "USINT";
                              continue;
                            case 16:
                              item.sDataType = "UINT";
                              continue;
                            case 32:
                              item.sDataType = "UDINT";
                              continue;
                            case 64:
                              item.sDataType = "ULINT";
                              continue;
                          }

                          if ((dtType.Items != null) && (dtType.Items.Length > 0))
                          {
                            item.sDataType = "USINT";
                          }
                          else
                          {
                            item.sDataType = string.Format("ARRAY [0..{0}] OF USINT", item.uiSize / 8 - 1);
                          }
                        }
                      }
                    }
                  }
                }

                // Entries without access flags, or whose type is still a 'DT' name, get empty
                // flags, type and default and size 0 before being added.
                if ((item.sFlags == string.Empty) || item.sDataType.ToUpperInvariant().StartsWith("DT"))  // sflags is emtpy -> it is only a UI-Dialog-item
                {
                  item.sFlags = "";
                  item.sDataType = "";
                  item.uiSize = 0;
                  item.sDefault = "";
                }

                // The object entry is added before its sub-items, so it comes first in the index's
                // list; the stored entry's size is still filled from the type's BitSize below when
                // it is 0.
                AddSDOItem(item);

                foreach (EtherCATInfoClass.DataTypeType dtType in dictionary.DataTypes)
                {
                  if (dtType.Name == stType)
                  {
                    int iSub = 0;
                    if (item.uiSize == 0)
                    {
                      item.uiSize = (uint)dtType.BitSize;
                    }
                    if (dtType.Items != null)
                    {
                      foreach (object oItem in dtType.Items)
                      {
                        if (oItem is EtherCATInfoClass.EnumInfoType)
                        {
                          EtherCATInfoClass.EnumInfoType EnumInfoType = (EtherCATInfoClass.EnumInfoType)oItem;
                          int iEnumValue;
                          if (int.TryParse(EnumInfoType.Enum, out iEnumValue))
                          {
                            // Only the first text per enum value is kept; values that are not
                            // decimal integers are skipped, and the text list needs at least one
                            // entry.
                            if (!item.htEnumTexts.ContainsKey(iEnumValue))
                            {
                              item.htEnumTexts.Add(iEnumValue, EnumInfoType.Text[0].Value);
                            }
                          }
                        }

                        if (oItem is EtherCATInfoClass.SubItemType)
                        {
                          EtherCATInfoClass.SubItemType subItemType = (EtherCATInfoClass.SubItemType)oItem;

                          // Each SubItem definition gives one entry with the object's index; iSub
                          // counts sub-item definitions and array elements and becomes the
                          // sub-index of array elements.
                          SDOITEM subItem = new SDOITEM(); //data from Dictionary
                          subItem.uiIndex = item.uiIndex;

                          if (subItemType.SubIdx != null)
                          {
                            string stSubIdx = subItemType.SubIdx;
                            stSubIdx = ConvertToIEC(stSubIdx);
                            ConvertHelper.ConvertToUInt16(converterFromIec, stSubIdx, out subItem.usSubIndex);
                          }

                          if (subItemType.Name != null)
                          {
                            subItem.sName = subItemType.Name;
                          }

                          string stSubItemName = GetStringName(subItemType.DisplayName);
                          if (!string.IsNullOrEmpty(stSubItemName))
                          {
                            subItem.sName = stSubItemName;
                          }

                          string stComment2 = GetStringName(subItemType.Comment);
                          if (!string.IsNullOrEmpty(stComment2))
                          {
                            subItem.sComment = stComment2;
                          }

                          // Flags come from the sub-item when it has any; otherwise access and PDO
                          // mapping are taken from the object.
                          if (subItemType.Flags != null)
                          {
                            if (subItemType.Flags.Access != null)
                            {
                              if (subItemType.Flags.Access.Value != null)
                              {
                                subItem.sFlags = subItemType.Flags.Access.Value.ToUpperInvariant();
                                subItem.bIsWritable = subItem.sFlags.Contains("W");
                                subItem.bIsReadable = subItem.sFlags.Contains("R");
                              }
                            }

                            if (subItemType.Flags.PdoMappingSpecified)
                            {
                              EtherCATInfoClass.SubItemTypeFlagsPdoMapping pdoMapping = subItemType.Flags.PdoMapping;
                              string stPdoMapping = pdoMapping.ToString().ToUpperInvariant();
                              if (stPdoMapping.Contains("R"))
                              {
                                subItem.bIsMappable = true;
                                subItem.bIsReceivePDO = true;
                              }

                              if (stPdoMapping.Contains("T"))
                              {
                                subItem.bIsMappable = true;
                                subItem.bIsTransmitPDO = true;
                              }
                            }
                          }
                          else if (ObjectType.Flags != null)
                          {
                            if (ObjectType.Flags.Access != null && ObjectType.Flags.Access.Value != null)
                            {
                              subItem.sFlags = ObjectType.Flags.Access.Value.ToUpperInvariant();
                              subItem.bIsWritable = subItem.sFlags.Contains("W");
                              subItem.bIsReadable = subItem.sFlags.Contains("R");
                            }

                            if (ObjectType.Flags.PdoMappingSpecified)
                            {
                              EtherCATInfoClass.ObjectTypeFlagsPdoMapping pdomapping = ObjectType.Flags.PdoMapping;
                              string stPdoMapping = pdomapping.ToString();
                              if (stPdoMapping.ToUpperInvariant().Contains("R"))
                              {
                                subItem.bIsMappable = true;
                                subItem.bIsReceivePDO = true;
                              }

                              if (stPdoMapping.ToUpperInvariant().Contains("T"))
                              {
                                subItem.bIsMappable = true;
                                subItem.bIsTransmitPDO = true;
                              }
                            }
                          }
                          
                          string stPhysicalValue = string.Empty;

                          subItem.uiSize = (uint)subItemType.BitSize;
                          subItem.uiBitOffs = (uint)subItemType.BitOffs;
                          if (subItemType.Type != null)
                          {
                            subItem.sDataType = subItemType.Type;
                          }

                          // A 'DT...ARR' sub-item is expanded into one entry per element: element
                          // size is the array bit size divided by the element count, the sub-index
                          // comes from iSub, and names and defaults may come from the object's
                          // Info item at the same position. Example: BitSize 64 with Elements 4
                          // gives four 16-bit entries. Without Elements one entry is made.
                          if (subItem.sDataType.ToUpperInvariant().StartsWith("DT") && subItem.sDataType.ToUpperInvariant().EndsWith("ARR"))
                          //Array of USINTS
                          {
                            foreach (EtherCATInfoClass.DataTypeType dt in dictionary.DataTypes) {
                              if (dt.Name == subItem.sDataType) {
                                // Read CompleteAccess Array
                                UInt32 uiCompleteArraySize = 0;
                                UInt32 uiArraySize = 1;
                                string stArrayType = string.Empty;

                                uiCompleteArraySize = (uint)dt.BitSize;
                                if (dt.BaseType != null)
                                {
                                  stArrayType = dt.BaseType;
                                }

                                foreach (object dtItem in dt.Items)
                                {
                                  if (dtItem is EtherCATInfoClass.ArrayInfoType)
                                  {
                                    EtherCATInfoClass.ArrayInfoType arrayInfo = (EtherCATInfoClass.ArrayInfoType)dtItem;
                                    if (arrayInfo.Elements != null)
                                    {
                                      stPhysicalValue = arrayInfo.Elements;
                                      stPhysicalValue = ConvertToIEC(stPhysicalValue);
                                      ConvertHelper.ConvertToUInt32(converterFromIec, stPhysicalValue, out uiArraySize);
                                    }

                                    for (int j = 0; j < uiArraySize; j++)
                                    {
                                      SDOITEM arraySubItem = new SDOITEM();               //Create Array Items

                                      arraySubItem.uiIndex = subItem.uiIndex;
                                      arraySubItem.sName = subItem.sName;
                                      arraySubItem.sFlags = subItem.sFlags;
                                      arraySubItem.sDataType = stArrayType;
                                      arraySubItem.bIsWritable = subItem.bIsWritable;
                                      arraySubItem.bIsMappable = subItem.bIsMappable;
                                      arraySubItem.bIsReadable = subItem.bIsReadable;
                                      arraySubItem.bIsTransmitPDO = subItem.bIsTransmitPDO;
                                      arraySubItem.bIsReceivePDO = subItem.bIsReceivePDO;

                                      arraySubItem.uiSize = uiCompleteArraySize / uiArraySize;
                                      arraySubItem.usSubIndex = (UInt16)iSub;

                                      if (ObjectType.Info != null)
                                      {
                                        // Info items are addressed by the element's sub-index, so
                                        // Info item 0 belongs to the element with sub-index 0.
                                        if (ObjectType.Info.Items.Length > arraySubItem.usSubIndex)
                                        {
                                          object Itemobj = ObjectType.Info.Items[arraySubItem.usSubIndex];

                                          if (Itemobj is EtherCATInfoClass.ObjectInfoTypeSubItem)
                                          {
                                            EtherCATInfoClass.ObjectInfoTypeSubItem subitem = (EtherCATInfoClass.ObjectInfoTypeSubItem)Itemobj;
                                            arraySubItem.sName = subitem.Name;
                                            if (subitem.Info != null)
                                            {
                                              bool bHasDefault;
                                              GetObjectInfoType(subitem.Info.Items, subitem.Info.ItemsElementName, arraySubItem, out bHasDefault);
                                            }
                                          }
                                        }
                                      }

                                      if (arraySubItem.sName == "Elements")
                                      {
                                        // Elements still named 'Elements' get 'SubIndex' plus
                                        // three hex digits: sub-index 10 becomes 'SubIndex 00A'.
                                        string stElementName = string.Format("SubIndex {0:X03}", arraySubItem.usSubIndex);
                                        arraySubItem.sName = stElementName;
                                      }

                                      AddSDOItem(arraySubItem);
                                      iSub++;
                                    }
                                  }
                                }
                                break;
                              }
                            }
                          }
                          else // PDO-data ?
                          {
                            //Import PDO Description
                            if (subItem.usSubIndex > 0) {
                              // Reached only for sub-indices above 0; sub-index 0 is not added in
                              // this branch.
                              if (subItemType.Items != null) {
                                GetObjectInfoType(subItemType.Items, subItemType.ItemsElementName, subItem);
                              }

                              if (ObjectType.Info != null) {
                                bool bHasDefault;
                                GetObjectInfoType(ObjectType.Info.Items, ObjectType.Info.ItemsElementName, subItem, out bHasDefault);
                                if (bHasDefault && bTypeFound) {
                                  if (dataType.Items != null) {
                                    bool bHasItem = false;
                                    foreach (object itemType in dataType.Items) {
                                      if (itemType is EtherCATInfoClass.SubItemType) {
                                        bHasItem = true;
                                        break;
                                      }
                                    }

                                    if (bHasItem) {
                                      for (int i = 0; i < ObjectType.Info.Items.Length; i++) {
                                        if (ObjectType.Info.ItemsElementName[i] == EtherCATInfoClass.ItemsChoiceType1.DefaultData) {
                                          byte[] byDataArray = (byte[]) ObjectType.Info.Items[i];
                                          
                                          // The object default spans all sub-items, so this
                                          // sub-item's bits are cut out: bit j of the value is bit
                                          // BitOffs + j of DefaultData, lowest bit first. Example:
                                          // BitOffs 16, BitSize 8 and DefaultData 01 00 7F give
                                          // the byte 7F, stored as '16#7F'. Bits past the end of
                                          // the data read as 0.
                                          byte[] byVal = new byte[(subItemType.BitSize + 7) / 8];
                                          for (int j = 0; j < subItemType.BitSize; j++) {
                                            int iValByte = j / 8;
                                            
                                            int kBit = j + subItemType.BitOffs;
                                            int kByte = kBit / 8;
                                            int iBit = 1 << kBit % 8;
                                            if (byDataArray.Length > kByte) {
                                              if ((byDataArray[kByte] & iBit) != 0) {
                                                byVal[iValByte] |= (byte)(1 << (j % 8));
                                              }
                                            }
                                          }

                                          GetDefaultData(byVal, subItem);
                                        }
                                      }
                                    }
                                  }
                                }
                                
                              }

                              // A 'DT' sub-item type adds its enum texts and is replaced by its
                              // BaseType; without a base type it is blanked below.
                              if (subItem.sDataType.ToUpperInvariant().StartsWith("DT")) {
                                foreach (EtherCATInfoClass.DataTypeType dt in dictionary.DataTypes) {
                                  if (dt.Name == subItem.sDataType) {
                                    if (dt.Items != null) {
                                      foreach (object dtItem in dt.Items) {
                                        if (dtItem is EtherCATInfoClass.EnumInfoType) {
                                          EtherCATInfoClass.EnumInfoType EnumInfoType = (EtherCATInfoClass.EnumInfoType)dtItem;
                                          int iEnumValue;
                                          if (int.TryParse(EnumInfoType.Enum, out iEnumValue)) {
                                            if (!subItem.htEnumTexts.ContainsKey(iEnumValue)) {
                                              subItem.htEnumTexts.Add(iEnumValue, EnumInfoType.Text[0].Value);
                                            }
                                          }
                                        }
                                      }
                                    }
                                    if (dt.BaseType != null) {
                                      subItem.sDataType = dt.BaseType;
                                      break;
                                    }
                                  }
                                }
                              }

                              // falls der Entry auch noch ein eigenständiger DataType war, diesen entfernen
                              if (subItem.sDataType.ToUpperInvariant().StartsWith("DT")) {
                                subItem.sDataType = string.Empty;
                              }

                              AddSDOItem(subItem);
                            }
                          }

                          // iSub also advances after a sub-item whose array elements already
                          // advanced it, so numbering after an array goes on one higher.
                          iSub++;
                        }
                      }
                    }
                  }
                }
              }
              else
              {
                // Objects without a structured type are added as read.
                AddSDOItem(item);
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// Lädt SDO-Werte aus dem Config bzw. Overlay
    /// </summary>
    public void LoadSDOFromConfig()
    {
      // Loads the SDO lines of each connector of module type 65 or 68; because each per-connector
      // call clears _sdoList first, the list ends up holding the lines of the last such connector
      // that has host parameters.
      foreach (IConnector con in _device.Connectors)
      {
        if ((con.ModuleType == 65) ||
            (con.ModuleType == 68))
        {
          LoadSDOFromConfig(con);
        }
      }
    }

    /// <summary>
    /// Lädt SDO-Werte für einen Connector aus dem Config bzw. Overlay
    /// </summary>
    /// <param name="con">Der Datenquell-Connector</param>
    public void LoadSDOFromConfig(IConnector con)
    {
      // A connector without host parameters is skipped and leaves _sdoList as it was.
      if (con.HostParameterSet.Count == 0)
      {
        return;
      }

      IConverterFromIEC converterFromIec = APEnvironment.LanguageModelMgr.GetConverterFromIEC();

      int iNumberOfSDO = 0;

      _sdoList.Clear();

      if (con.HostParameterSet.Contains(ETCConstants.ETC_NUMBER_OF_SDO_ADDRESS))
      {
        string stNumberOfSDO = con.HostParameterSet.GetParameter(ETCConstants.ETC_NUMBER_OF_SDO_ADDRESS).Value;
        if ((stNumberOfSDO != null) && (stNumberOfSDO != ""))
        {
          Int32.TryParse(stNumberOfSDO, out iNumberOfSDO);
        }
      }

      int iLine = 1;
      int iMasterParamLinesBeforeSdo = 0;
      bool bMasterParamFound = false;

      for (int i = 0; i < iNumberOfSDO; i++)
      {
        long lSDOStartAddress1 = ETCConstants.ETC_SDO_START_ADDRESS + i;
        IParameter param1 = con.HostParameterSet.GetParameter(lSDOStartAddress1);

        if (param1?.Section != null && (param1.Section.Name == ETCConstants.ETC_PARAMETERSECTION_SDO) && (!bMasterParamFound)) {
          bMasterParamFound = true;
          iMasterParamLinesBeforeSdo = i;
        }

        try
        {
          // Parameters that are neither readable nor writable are skipped; a line is read-only
          // when its right is exactly IsReadable.
          if ((param1 != null) && ((param1.GetAccessRight(false) & (AccessRight.IsReadable | AccessRight.IsWritable)) != 0))
          {
            // Lese Param aus
            AccessRight eAccessRight = param1.GetAccessRight(false);

            SDOITEM item = new SDOITEM();
            item.bReadOnly = (eAccessRight == AccessRight.IsReadable);
            string stItem = param1.SubElements[ETCConstants.CAN_PARAMETER_SDO_INDEX].Value;
            if ((stItem != null) && (stItem != ""))
            {
              ConvertHelper.ConvertToUInt32(converterFromIec, stItem, out item.uiIndex);
            }

            stItem = param1.SubElements[ETCConstants.CAN_PARAMETER_SDO_SUBINDEX].Value;
            if ((stItem != null) && (stItem != ""))
            {
              ConvertHelper.ConvertToUInt16(converterFromIec, stItem, out item.usSubIndex);
            }

            // find datatype for item
            if (_sdoarray != null)
            {
              // Type and enum texts come from the directory entry with the same index and
              // sub-index if the directory exists; the value description overrides the type below
              // when ETCHelper.CheckDataType accepts it.
              LList<SDOITEM> liSdoItems = FindItemsInArray(item.uiIndex);
              if (liSdoItems != null)
              {
                for (int j = 0; j < liSdoItems.Count; j++)
                {
                  SDOITEM sdo = liSdoItems[j];
                  if ((sdo.uiIndex == item.uiIndex) && (sdo.usSubIndex == item.usSubIndex))
                  {
                    item.htEnumTexts = sdo.htEnumTexts;
                    item.sDataType = sdo.sDataType;
                  }
                }
              }
            }

            UInt16 usSize;
            stItem = param1.SubElements[ETCConstants.CAN_PARAMETER_SDO_SIZE].Value;
            if ((stItem != null) && (stItem != ""))
            {
              ConvertHelper.ConvertToUInt16(converterFromIec, stItem, out usSize);
              item.uiSize = usSize;
            }

            IDataElement parm = param1.SubElements[ETCConstants.CAN_PARAMETER_SDO_VALUE];
            if (ETCHelper.CheckDataType(parm.Description))
            {
              item.sDataType = parm.Description;
            }

            if (!string.IsNullOrEmpty(parm?.Value))
            {
              stItem = parm.Value;
              // The stored value is converted back to IEC form for the item's type, for example
              // from the unsigned form of a negative number.
              item.sValue = ConvertSDOValueFromConfig(item, stItem);
            }

            stItem = param1.SubElements[ETCConstants.CAN_PARAMETER_SDO_VALUE].DefaultValue;
            if (!string.IsNullOrEmpty(stItem))
            {
              item.sDefaultValue = stItem;
            }

            stItem = param1.SubElements[ETCConstants.CAN_PARAMETER_SDO_ABORTIFERROR].Value;
            if ((stItem != null) && (stItem != ""))
            {
              item.bAbortWhenError = converterFromIec.GetBoolean(stItem);
            }

            stItem = param1.SubElements[ETCConstants.CAN_PARAMETER_SDO_JUMPTOLINE].Value;
            if ((stItem != null) && (stItem != ""))
            {
              item.bJumpLineWhenError = converterFromIec.GetBoolean(stItem);
            }

            stItem = param1.SubElements[ETCConstants.CAN_PARAMETER_SDO_LINE].Value;
            if ((stItem != null) && (stItem != ""))
            {
              ConvertHelper.ConvertToUInt16(converterFromIec, stItem, out usSize);
              item.uiJumpLine = usSize;
              if (item.bJumpLineWhenError)
              {
                // Only jump targets are shifted; a line number without jump is kept.
                item.uiJumpLine = item.uiJumpLine - (uint)iMasterParamLinesBeforeSdo;
              }
            }

            if (param1.SubElements.Contains(ETCConstants.CAN_PARAMETER_SDO_TRANSITION))
            {
              IDataElement de = param1.SubElements[ETCConstants.CAN_PARAMETER_SDO_TRANSITION];
              if (de.IsEnumeration)
              {
                item.sTransition = de.EnumerationValue.VisibleName;
              }
            }

            if (param1.SubElements.Contains(ETCConstants.CAN_PARAMETER_SDO_COMPLETE))
            {
              bool.TryParse(param1.SubElements[ETCConstants.CAN_PARAMETER_SDO_COMPLETE].Value, out item.bCompleteAccess);
            }

            if (param1.SubElements.Contains(ETCConstants.ETC_PARAMETER_ENTRY_DEPENDONSLOT))
            {
              bool.TryParse(param1.SubElements[ETCConstants.ETC_PARAMETER_ENTRY_DEPENDONSLOT].Value, out item.bDependsOnSlot);
            }

            if (param1.SubElements.Contains(ETCConstants.ETC_PARAMETER_ENTRY_DEPENDONSLOTGROUP))
            {
              bool.TryParse(param1.SubElements[ETCConstants.ETC_PARAMETER_ENTRY_DEPENDONSLOTGROUP].Value, out item.bDependsOnSlotGroup);
            }

            item.uiLine = (uint) (iLine++);
            item.sName = param1.VisibleName;
            item.sComment = param1.Description;

            // add data from sdo-list
            GetAdditionalSdoItemData(item);
            // The extended parameter, written by SaveSDOItem for arrays, complete access, REAL
            // values and values wider than 32 bits, holds the actual value; brackets are stripped,
            // so '[1,2,3]' becomes '1,2,3', and it replaces the value read above.
            long lSDOStartAddress2 = ETCConstants.ETC_SDO_START_ADDRESS_EXTENDED + i;
            if (con.HostParameterSet.Contains(lSDOStartAddress2))
            {
              IParameter param2 = con.HostParameterSet.GetParameter(lSDOStartAddress2);
              if (!string.IsNullOrEmpty(param2.Value))
              {
                item.sValue = param2.Value.Replace("[", string.Empty).Replace("]", string.Empty);
              }
              if (!string.IsNullOrEmpty(param2.DefaultValue))
              {
                item.sDefaultValue = param2.DefaultValue.Replace("[", string.Empty).Replace("]", string.Empty);
              }

              if (param2 is IDataElement2 && ((param2 as IDataElement2).HasBaseType))
              {
                item.sDataType = param2.BaseType;
              }
            }

            // A line whose reading throws is dropped alone; the loop goes on with the next one.
            _sdoList.Add(item);
          }
        }
        catch
        {
          //avoid catastrophic failure as reading of parameter failed
        }
      }
    }

    /// <summary>
    /// Copies min and max from the first directory entry with the same index and sub-index; nothing
    /// changes when the directory or the entry is missing.
    /// </summary>
    internal void GetAdditionalSdoItemData(SDOITEM item) {
      LList<SDOITEM> liSdoItems;
      if ((_sdoarray != null) && (_sdoarray.TryGetValue(item.uiIndex, out liSdoItems))) {
        var matchingItem = liSdoItems.FirstOrDefault(x => x.usSubIndex == item.usSubIndex);
        if (matchingItem != null) {
          item.stMaxValue = matchingItem.stMaxValue;
          item.stMinValue = matchingItem.stMinValue;
        }
      }
    }

    /// <summary>
    /// Prüft, ob die übergebenen Werte auch wirklich im der Datentyp passen
    /// </summary>
    /// <param name="stDatatype">Datentyp</param>
    /// <param name="stValues">Werte. Bei Arrays getrennt durch ,</param>
    /// <returns></returns>
    internal static bool CheckValues(string stDatatype, string stValues)
    {
      // Checks a value list against an IEC type by building typed literals and scanning them.
      // Example: 'DINT' and '5, 0x10' become 'DINT#5,DINT#16#10'. The count of values may not
      // exceed the type size divided by the base type size, so ARRAY[0..3] OF INT takes up to
      // four. String literals, floats for non-REAL types and overflowing numbers fail, as do an
      // empty type and any exception.
      try
      {
        stValues = stValues.ToUpperInvariant().Replace("0X", "16#");
        if (!string.IsNullOrWhiteSpace(stDatatype))
        {
          IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(stDatatype, false, false, false, false);
          IParser parser = APEnvironment.LanguageModelMgr.CreateParser(scanner) as IParser2;
          ICompiledType type = parser.ParseTypeDeclaration();
          int iTargetSize = type.Size(null);
          int iBaseTypeSize = type.BaseType.Size(null);

          IToken tok;
          bool bWithPrefix;
          Operator op;
          bool bOverflow;
          ulong iValue;
          double lfValue;

          int iNbrVals = 0;
          string stValNew = type.BaseType.ToString() + "#" + stValues.Replace(" ", "").Replace(",", "," + type.BaseType.ToString() + "#");
          // For BIT and BOOL the typed prefix becomes BOOL and '16#' is removed from the values.
          if ((stDatatype.ToUpperInvariant() == "BIT") || (stDatatype.ToUpperInvariant() == "BOOL"))
          {
            // order of replacement is important!
            stValNew = stValNew.Replace("BIT", "BOOL");
            stValNew = stValNew.Replace("16#", "");
          }
          scanner.Initialize(stValNew);
          scanner.GetNext(out tok);
          do
          {
            if (tok.Type == TokenType.Integer)
            {
              scanner.GetInteger(tok, out iValue, out bWithPrefix, out op, out bOverflow);

              if (bOverflow)
              {
                // A hex literal that overflows still passes when every byte beyond the type size
                // is 0. Example: for a 2-byte type, 8-byte form FF FF 00 00 00 00 00 00 passes and
                // FF FF 01 00 00 00 00 00 fails; a decimal overflow always fails.
                if ((op != Operator.Invalid) && stValNew.Substring(tok.SourceOffset, tok.Length).Contains("16#"))
                {
                  APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.Dec);
                  byte[] iExtVal = System.BitConverter.GetBytes(iValue);
                  for (int jBytCnt = type.Size(null); jBytCnt < iExtVal.Length; jBytCnt++)
                  {
                    if (iExtVal[jBytCnt] != 0)
                    {
                      return false;
                    }
                  }
                }
                else {
                  return false;
                }
              }
            }
            else if (tok.Type == TokenType.True) //BOOL
            {
              bool bValue = scanner.GetBoolean(tok);
            }
            else if (tok.Type == TokenType.FloatLiteral) {
              if (((IType) type.BaseType).Class != TypeClass.Real && ((IType) type.BaseType).Class != TypeClass.LReal) {
                return false;
              }

              scanner.GetReal(tok, out lfValue, out op, out bOverflow);
              if (bOverflow) {
                return false;
              }
            }
            else if (tok.Type == TokenType.StringLiteral) {
              return false;
            }

            if (tok.Type != TokenType.Comma) {
              iNbrVals++;
            }

            // Every token other than a comma counts as one value.
            if (iNbrVals > iTargetSize / iBaseTypeSize) {
              return false;
            }

            scanner.GetNext(out tok);
          } while (tok.Type != TokenType.Eos); // until End of Scan
          return true;
        }
      }
      catch
      {
        // wenn der Datentyp falsch ist, kann die Prüfung nicht stattfinden
      }
      return false;
    }

    /// <summary>
    /// Umwandlung eines SDO-Wertes von IEC-Format in ETC-Format (
    /// </summary>
    /// <param name="item">Item</param>
    /// <returns>String mit dem ETC-Wert</returns>
    internal static string ConvertSDOValueToConfig(SDOITEM item)
    {
      // Prepares a value for the connector parameters: '0x' becomes '16#', BOOL and BIT 'true' or
      // 'false' become '1' or '0', and a negative integer becomes the unsigned number with the
      // same raw bytes, limited to 4 bytes. Example: INT -1 gives raw bytes FF FF, padded to FF FF
      // 00 00, stored as 65535. Other values and failed conversions return the upper-cased text.
      string stVal = item.sValue.ToUpperInvariant().Replace("0X", "16#");
      if (!string.IsNullOrEmpty(item.sDataType))
      {
        if (item.sDataType.ToLowerInvariant() == "bool" || item.sDataType.ToLowerInvariant() == "bit")
        {
          bool bValue = false;
          if (Boolean.TryParse(stVal, out bValue))
          {
            if (!bValue)
              return "0";
            return "1";
          }
        }

        // handle negative integers -> make them unsigned (configtool does not support signed)
        try {
          object oValue;
          TypeClass tc;
          APEnvironment.LanguageModelMgr.GetConverterFromIEC().GetInteger(item.sValue, out oValue, out tc);
          if ((oValue is Int64) && ((Int64)oValue < 0))
          {
            IScanner scanType = APEnvironment.LanguageModelMgr.CreateScanner(item.sDataType, false, false, false, false);
            IParser parser = APEnvironment.LanguageModelMgr.CreateParser(scanType) as IParser2;
            ICompiledType target = parser.ParseTypeDeclaration();

            byte[] rg_byNewVal = APEnvironment.LanguageModelMgr.ConvertToRaw(oValue, target, Guid.Empty, ByteOrder.Intel);
            byte[] rg_byUshortVal = new byte[4];
            for (int i = 0; ((i < rg_byNewVal.Length) && (i < rg_byUshortVal.Length)); i++) {
              rg_byUshortVal[i] = rg_byNewVal[i];
            }

            stVal = System.BitConverter.ToUInt32(rg_byUshortVal, 0).ToString();
          }
        }
        catch {
        }
      }

      return stVal;
    }

    /// <summary>
    /// Umwandlung eines SDO-Wertes von ETC-Format in IEC-Format
    /// </summary>
    /// <param name="item">Item</param>
    /// <param name="stValue">string mit Wert im ETC-Format</param>
    /// <returns>string mit IEC-Formatierten Wert</returns>
    internal static string ConvertSDOValueFromConfig(SDOITEM item, string stValue)
    {
      // Reverse of ConvertSDOValueToConfig: the stored integer becomes 4 little-endian bytes
      // (signed if negative), cut or zero-padded to the size of the item's type, and read back as
      // that type. Example: '65535' for INT gives FF FF, read as -1. Array types give their
      // elements joined by commas. Without a type, or when a step throws (such as a number outside
      // 32 bits), the input comes back unchanged.
      String stVal = stValue;
      if (!string.IsNullOrEmpty(item.sDataType))
      {
        try
        {
          object oValue;
          TypeClass tc;
          APEnvironment.LanguageModelMgr.GetConverterFromIEC().GetInteger(stValue, out oValue, out tc);
          byte[] rg_byVal;
          if ((oValue is Int64) && (Int64) oValue < 0) {
            rg_byVal = System.BitConverter.GetBytes(System.Convert.ToInt32(oValue));
          }
          else {
            rg_byVal = System.BitConverter.GetBytes(System.Convert.ToUInt32(oValue));
          }
          IScanner scanType = APEnvironment.LanguageModelMgr.CreateScanner(item.sDataType, false, false, false, false);
          IParser parser = APEnvironment.LanguageModelMgr.CreateParser(scanType) as IParser2;
          ICompiledType target = parser.ParseTypeDeclaration();

          byte[] rg_byNewVal = new byte[target.Size(null)];
          for (int i = 0; i < rg_byNewVal.Length && i < rg_byVal.Length; i++)
          {
            rg_byNewVal[i] = rg_byVal[i];
          }

          if (target.Class == TypeClass.Array)  {
            object oData = (APEnvironment.LanguageModelMgr.ConvertRaw(rg_byNewVal, target, Guid.Empty, ByteOrder.Intel));
            StringBuilder sbNewArray = new StringBuilder();
            bool bFirst = true;
            foreach (var arrayel in oData as object[]) {
              if (!bFirst) {
                sbNewArray.Append(",");
              }
              sbNewArray.Append(Convert.ToString(arrayel, System.Globalization.CultureInfo.InvariantCulture));
              bFirst = false;
            }
            stVal = sbNewArray.ToString();
          }
          else {
            stVal = System.Convert.ToString(APEnvironment.LanguageModelMgr.ConvertRaw(rg_byNewVal, target, Guid.Empty, ByteOrder.Intel), System.Globalization.CultureInfo.InvariantCulture);
          }
        }
        catch
        { }
      }
      return stVal;
    }

    /// <summary>
    /// Lädt SDO-Werte aus dem Config
    /// </summary>
    public void LoadIDNFromConfig()
    {
      // IDN counterpart of LoadSDOFromConfig, only for connectors that carry an IDN count; each
      // per-connector call clears _idnList, so the last such connector's lines remain.
      foreach (IConnector con in _device.Connectors)
      {
        if ((con.ModuleType == 65) ||
            (con.ModuleType == 68))
        {
          if (con.HostParameterSet.Contains(ETCConstants.ETC_NUMBER_OF_IDN_ADDRESS))
          {
            LoadIDNFromConfig(con);
          }
        }
      }
    }

    /// <summary>
    /// Lädt SDO-Werte für einen Connector
    /// </summary>
    /// <param name="con">Der Datenquell-Connector</param>
    public void LoadIDNFromConfig(IConnector con)
    {
      IConverterFromIEC converterFromIec = APEnvironment.LanguageModelMgr.GetConverterFromIEC();

      int iNumberOfIDN = 0;

      _idnList.Clear();

      if (con.HostParameterSet.Contains(ETCConstants.ETC_NUMBER_OF_IDN_ADDRESS))
      {
        string stNumberOfIDN = con.HostParameterSet.GetParameter(ETCConstants.ETC_NUMBER_OF_IDN_ADDRESS).Value;
        if (!string.IsNullOrEmpty(stNumberOfIDN))
        {
          Int32.TryParse(stNumberOfIDN, out iNumberOfIDN);
        }
      }

      int iLine = 1;
      int iMasterParamLinesBeforeIdn = 0;
      bool bMasterParamFound = false;

      for (int i = 0; i < iNumberOfIDN; i++)
      {
        long lIDNStartAddress = ETCConstants.ETC_IDN_START_ADDRESS + i;
        IParameter param = con.HostParameterSet.GetParameter(lIDNStartAddress);
        if ((param != null) && (param.Section.Name == ETCConstants.ETC_PARAMETERSECTION_IDN) && (!bMasterParamFound)) {
          bMasterParamFound = true;
          iMasterParamLinesBeforeIdn = i;
        }

        try
        {
          // IDN lines need exactly read and write rights; they are always marked Sercos and
          // writable.
          if ((param != null) && (param.GetAccessRight(false) == (AccessRight.IsReadable | AccessRight.IsWritable)))
          {
            // Lese Param aus
            SDOITEM item = new SDOITEM();
            item.bIsSercos3 = true;
            item.bReadOnly = false;
            string stItem = param.SubElements[ETCConstants.SERCOS_PARAMETER_SOE_IDN].Value;
            if (!string.IsNullOrEmpty(stItem))
            {
              ConvertHelper.ConvertToUInt32(converterFromIec, stItem, out item.uiIndex);
            }

            stItem = param.SubElements[ETCConstants.SERCOS_PARAMETER_SOE_SIZE].Value;
            if (!string.IsNullOrEmpty(stItem))
            {
              UInt16 usSize;
              ConvertHelper.ConvertToUInt16(converterFromIec, stItem, out usSize);
              item.uiSize = usSize;
            }

            // search for datatype information
            if (_sdoarray != null)
            {
              LList<SDOITEM> liSdoItems = FindItemsInArray(item.uiIndex);
              if (liSdoItems != null)
              {
                for (int j = 0; j < liSdoItems.Count; j++)
                {
                  SDOITEM sdo = liSdoItems[j];
                  if ((sdo.uiIndex == item.uiIndex) && (sdo.usSubIndex == item.usSubIndex))
                  {
                    item.htEnumTexts = sdo.htEnumTexts;
                    // The directory type goes through ETCHelper.CheckDataType with the entry size
                    // before it is used.
                    item.sDataType = ETCHelper.CheckDataType(sdo.sDataType, sdo.uiSize);
                  }
                }
              }
            }

            IDataElement parm = param.SubElements[ETCConstants.SERCOS_PARAMETER_SOE_VALUE];
            if (ETCHelper.CheckDataType(parm.Description))
            {
              item.sDataType = parm.Description;
            }

            if (!string.IsNullOrEmpty(parm?.Value))
            {
              stItem = parm.Value;
              item.sValue = ConvertSDOValueFromConfig(item, stItem);
            }

            stItem = param.SubElements[ETCConstants.SERCOS_PARAMETER_SOE_ABORTIFERROR].Value;
            if (!string.IsNullOrEmpty(stItem))
            {
              item.bAbortWhenError = converterFromIec.GetBoolean(stItem);
            }

            stItem = param.SubElements[ETCConstants.SERCOS_PARAMETER_SOE_JUMPTOLINE].Value;
            if (!string.IsNullOrEmpty(stItem))
            {
              item.bJumpLineWhenError = converterFromIec.GetBoolean(stItem);
            }

            stItem = param.SubElements[ETCConstants.SERCOS_PARAMETER_SOE_LINE].Value;
            if (!string.IsNullOrEmpty(stItem))
            {
              UInt16 usSize;
              ConvertHelper.ConvertToUInt16(converterFromIec, stItem, out usSize);
              item.uiJumpLine = usSize;
              
              if (item.bJumpLineWhenError)
              {
                item.uiJumpLine = item.uiJumpLine - (uint) iMasterParamLinesBeforeIdn;
              }
            }

            if (param.SubElements.Contains(ETCConstants.SERCOS_PARAMETER_SOE_TRANSITION))
            {
              IDataElement de = param.SubElements[ETCConstants.CAN_PARAMETER_SDO_TRANSITION];
              if (de.IsEnumeration)
              {
                item.sTransition = de.EnumerationValue.VisibleName;
              }
            }

            if (param.SubElements.Contains(ETCConstants.SERCOS_PARAMETER_SOE_CHN))
            {
              Int32.TryParse(param.SubElements[ETCConstants.SERCOS_PARAMETER_SOE_CHN].Value, out item.iSercosChannel);
            }

            item.uiLine = (uint) (iLine++);
            item.sName = param.VisibleName;
            item.sComment = param.Description;

            // add the missing data from original sdo-array
            if (_sdoarray != null)
            {
              LList<SDOITEM> liSdoItems = FindItemsInArray(item.uiIndex);
              if (liSdoItems != null)
              {
                for (int j = 0; j < liSdoItems.Count; j++)
                {
                  SDOITEM sdo = liSdoItems[j];
                  if ((sdo.uiIndex == item.uiIndex) && (sdo.usSubIndex == item.usSubIndex))
                  {
                    item.htEnumTexts = sdo.htEnumTexts;
                  }
                }
              }
            }

            // An extended parameter marks the line as complete access and supplies the value
            // without brackets.
            long lIDNStartAddress2 = ETCConstants.ETC_IDN_START_ADDRESS_EXTENDED + i;
            if (con.HostParameterSet.Contains(lIDNStartAddress2))
            {
              item.bCompleteAccess = true;
              stItem = con.HostParameterSet.GetParameter(lIDNStartAddress2).Value;
              item.sValue = stItem.Replace("[", string.Empty).Replace("]", string.Empty);
            }

            _idnList.Add(item);
          }
        }
        catch
        {
          //avoid catastrophic failure as reading of parameter failed
        }
      }
    }

    /// <summary>
    /// Speichert SDO-Werte au einen Overlay ab
    /// </summary>
    private void SaveSDOItem(SDOITEM item, int iAddress, IParameterSet2 paramset, IParameterSection2 section)
    {
      // Writes one SDO line at position iAddress: a structured parameter at the SDO start address
      // plus iAddress and, for values that do not fit it, a second parameter at the extended
      // address. An existing parameter is reused unless its name, comment or access right changed;
      // then it is removed and created again so new strings and rights apply.
      IConverterToIEC converterToIec = APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.Hex);
      IStringTable st = paramset.StringTable;

      string stName = item.sName;

      // An unnamed item gets 'index:subindex' in IEC hex as its name.
      if (stName == "")
      {
        string stIndex = converterToIec.GetInteger(item.uiIndex, TypeClass.UInt);
        string stSubIndex = converterToIec.GetInteger(item.usSubIndex, TypeClass.USInt);

        stName = stIndex + ":" + stSubIndex;
      }
      IStringRef refName = st.CreateStringRef("", "", stName);
      IStringRef refDesc = st.CreateStringRef("", "", item.sComment);

      bool bVal2Required = false;
      // For array types the size is set from the element count, 8 bits each. Example: '1,2,3'
      // gives 24 bits.
      if (item.sDataType.ToLowerInvariant().Contains("array"))
      {
        string[] arVal = item.sValue.Split(',');
        item.uiSize = (uint) arVal.Length * 8;
        bVal2Required = true;
      }

      long lAdressBase = ETCConstants.ETC_SDO_START_ADDRESS + iAddress;
      bool bCutValue = item.sDataType.ToLowerInvariant().Contains("real");

      AccessRight access = AccessRight.IsReadable | AccessRight.IsWritable;
      if (item.bReadOnly)
      {
        access = AccessRight.IsReadable;
      }

      try
      {
        IParameter param1 = null;

        if (paramset.Contains(lAdressBase))
        {
          param1 = paramset.GetParameter(lAdressBase);

          AccessRight otherAccess = param1.GetAccessRight(false);
          bool bAccessChanged = (otherAccess != AccessRight.IsReadable && item.bReadOnly) || (otherAccess == AccessRight.IsReadable && !item.bReadOnly);

          if ((param1.VisibleName != stName) || (param1.Description != item.sComment) || bAccessChanged)
          {
            paramset.RemoveParameter(lAdressBase);
            param1 = null;
          }
        }

        if (param1 == null)
        {
          param1 = paramset.AddParameter(lAdressBase, refName, refDesc, AccessRight.IsReadable, access, ChannelType.NotSeparated, "localTypes:" + ETCConstants.CAN_STRUCT_SDO, section);
        }

        string stIndex = converterToIec.GetInteger(item.uiIndex, TypeClass.UInt);
        param1.SubElements[ETCConstants.CAN_PARAMETER_SDO_INDEX].Value = stIndex;

        string stSubIndex = converterToIec.GetInteger(item.usSubIndex, TypeClass.USInt);
        param1.SubElements[ETCConstants.CAN_PARAMETER_SDO_SUBINDEX].Value = stSubIndex;

        param1.SubElements[ETCConstants.CAN_PARAMETER_SDO_SIZE].Value = item.uiSize.ToString();

        IDataElement parm = param1.SubElements[ETCConstants.CAN_PARAMETER_SDO_VALUE];
        if (!string.IsNullOrEmpty(item.sDataType))
        {
          IStringRef str = st.CreateStringRef("", "", item.sDataType);
          (parm as IDataElement4).SetDescription(str);
        }

        // The main value field gets the converted value only for plain scalars; complete access,
        // REAL and array values leave it empty and go to the extended parameter.
        if ((item.bCompleteAccess == false) && (bCutValue == false) && (bVal2Required == false))
        {
          parm.Value = ConvertSDOValueToConfig(item);
        }
        else
        {
          parm.Value = string.Empty;
        }

        param1.SubElements[ETCConstants.CAN_PARAMETER_SDO_ABORTIFERROR].Value = item.bAbortWhenError.ToString().ToUpperInvariant();
        param1.SubElements[ETCConstants.CAN_PARAMETER_SDO_JUMPTOLINE].Value = item.bJumpLineWhenError.ToString().ToUpperInvariant();
        param1.SubElements[ETCConstants.CAN_PARAMETER_SDO_LINE].Value = item.uiJumpLine.ToString();

        if (param1.SubElements.Contains(ETCConstants.CAN_PARAMETER_SDO_TRANSITION))
        {
          IDataElement de = param1.SubElements[ETCConstants.CAN_PARAMETER_SDO_TRANSITION];
          if (de.IsEnumeration)
          {
            foreach (IEnumerationValue v in (de as IEnumerationDataElement).EnumerationValues)
            {
              if (v.VisibleName == item.sTransition)
              {
                de.EnumerationValue = v;
                break;
              }
            }
          }
        }

        if (param1.SubElements.Contains(ETCConstants.CAN_PARAMETER_SDO_COMPLETE))
        {
          param1.SubElements[ETCConstants.CAN_PARAMETER_SDO_COMPLETE].Value = item.bCompleteAccess.ToString();
        }

        if (param1.SubElements.Contains(ETCConstants.ETC_PARAMETER_ENTRY_DEPENDONSLOT))
        {
          param1.SubElements[ETCConstants.ETC_PARAMETER_ENTRY_DEPENDONSLOT].Value = item.bDependsOnSlot.ToString();
        }

        if (param1.SubElements.Contains(ETCConstants.ETC_PARAMETER_ENTRY_DEPENDONSLOTGROUP))
        {
          param1.SubElements[ETCConstants.ETC_PARAMETER_ENTRY_DEPENDONSLOTGROUP].Value = item.bDependsOnSlotGroup.ToString();
        }
      }
      catch
      {
        //avoid catastrophic failure as setting of parameter failed
      }

      // VIP859667
      // reference data is saved in overlay only if a parameter is related to an array or is modified by sdo complete access
      if (item.bCompleteAccess || bCutValue || bVal2Required || item.uiSize > 32)
      {
        // Also written for values wider than 32 bits. Complete access and arrays use a byte array
        // of uiSize / 8 elements, e.g. 24 bits give 'std:ARRAY[0..2] OF BYTE', with the value in
        // brackets; REAL32 and REAL64 names map to REAL and LREAL, other types keep their name.
        IParameter param2 = null;
        lAdressBase = ETCConstants.ETC_SDO_START_ADDRESS_EXTENDED + iAddress;

        string stDataType = string.Empty;
        if (item.bCompleteAccess || bVal2Required)
        {
          stDataType = string.Format("std:ARRAY[0..{0}] OF BYTE", item.uiSize/8-1);
        }
        else
        {
          switch (item.sDataType.ToLowerInvariant())
          {
            case "real":
            case "real32":
              stDataType = "std:REAL";
              break;
            case "real64":
            case "lreal":
              stDataType = "std:LREAL";
              break;
            default:
              stDataType = "std:" + item.sDataType;
              break;
          }
        }

        if (paramset.Contains(lAdressBase))
        {
          param2 = paramset.GetParameter(lAdressBase);

          string stCurrentDataType = "std:" + param2.GetTypeString();

          // if name, comment or datatype has changed, the value must also be removed
          if ((param2.VisibleName != stName) || (param2.Description != item.sComment) || (stCurrentDataType != stDataType))
          {
            paramset.RemoveParameter(lAdressBase);
            param2 = null;
          }
        }

        if (param2 == null)
        {
          param2 = paramset.AddParameter(lAdressBase, refName, refDesc, AccessRight.IsReadable, access, ChannelType.NotSeparated, stDataType, section);
        }

        if (param2 != null)
        {
          if (item.bCompleteAccess || bVal2Required)
          {
            param2.Value = "[" + item.sValue + "]";
          }
          else
          {
            param2.Value = item.sValue;
          }
        }
      }
      else
      {
        // A line that needs no extended parameter loses any left over, since LoadSDOFromConfig
        // would otherwise take its value over the main one.
        lAdressBase = ETCConstants.ETC_SDO_START_ADDRESS_EXTENDED + iAddress;

        if (paramset.Contains(lAdressBase))
        {
          paramset.RemoveParameter(lAdressBase);
        }
      }
    }

    /// <summary>
    /// Liste mit allen SDO-Items
    /// </summary>
    public ArrayList GetSDOList
    {
      get { return _sdoList; }
    }

    /// <summary>
    /// Liste mit allen IDN-Items
    /// </summary>
    public ArrayList GetIDNList
    {
      get { return _idnList; }
    }

    /// <summary>
    /// Speichert die geänderten SDO-Werte an alle EtherCat-Slaves
    /// </summary>
    public void SaveSDOToConfig()
    {
      // Writes the same _sdoList to every child connector of module type 65 or 68.
      foreach (IConnector con in _device.Connectors)
      {
        if ((con.ModuleType == 65) ||
            (con.ModuleType == 68))
        {
          if (con.ConnectorRole == ConnectorRole.Child)
          {
            SaveSDOToConfig(con);
          }
        }
      }
    }

    /// <summary>
    /// Löscht alle SDO-Konfigurationen an einem Connector, falls eine Änderung an der SDO-Liste vorgenommen wurde
    /// </summary>
    /// <param name="con">Connector</param>
    /// <param name="bDeleteAll">true; lösche die gesamte SDO-Konfiguration</param>
    public void DeleteSDOConfig(IConnector con, bool bDeleteAll)
    {
      // Removes the count parameter and the main and extended parameters from iStart up to the old
      // count. With bDeleteAll false, iStart is the current _sdoList length, so only surplus lines
      // go and the rest are overwritten later. Example: old count 5 and list length 3 remove
      // positions 3 and 4.
      int iNumberOfSDO = 0;

      if (con.HostParameterSet.Contains(ETCConstants.ETC_NUMBER_OF_SDO_ADDRESS))
      {
        string stNumberOfSDO = con.HostParameterSet.GetParameter(ETCConstants.ETC_NUMBER_OF_SDO_ADDRESS).Value;
        if ((stNumberOfSDO != null) && (stNumberOfSDO != ""))
        {
          Int32.TryParse(stNumberOfSDO, out iNumberOfSDO);
        }
        con.HostParameterSet.RemoveParameter(ETCConstants.ETC_NUMBER_OF_SDO_ADDRESS);
      }

      int iStart = _sdoList.Count;
      if (bDeleteAll)
      {
        iStart = 0;
      }

      for (int i = iStart; i < iNumberOfSDO; i++)
      {
        long lSDOAddress = ETCConstants.ETC_SDO_START_ADDRESS + i;
        if (con.HostParameterSet.Contains(lSDOAddress))
        {
          con.HostParameterSet.RemoveParameter(lSDOAddress);
        }
        lSDOAddress = ETCConstants.ETC_SDO_START_ADDRESS_EXTENDED + i;
        if (con.HostParameterSet.Contains(lSDOAddress))
        {
          con.HostParameterSet.RemoveParameter(lSDOAddress);
        }
      }
    }

    /// <summary>
    /// Speichert die geänderten SDO-Werte
    /// </summary>
    /// <param name="con">Der Ziel-Connector</param>
    public void SaveSDOToConfig(IConnector con)
    {
      // Writes _sdoList to one connector: surplus old lines are removed first, then the count is
      // written and each item is stored at its list position. Items without a type take it from
      // the object directory, which is built first if missing.
      DeleteSDOConfig(con, false); 

      IParameterSet2 paramset = null;
      IStringTable st = null;
      try
      {
        paramset = (IParameterSet2) con.HostParameterSet;
        st = paramset.StringTable;
      }
      catch
      {
        //avoid catastrophic failure as retrieval of parameter failed
      }

      if (paramset != null)
      {
        IParameterSection2 section = SectionHelper.GetOrCreateSection(paramset, null, ETCConstants.ETC_PARAMETERSECTION_SDO);

        if (section != null)
        {
          IStringRef strDesc = st.CreateStringRef("", "", "");
          IStringRef strEmpty = st.CreateStringRef("", "", ETCConstants.ETC_NAME_NUMBER_OF_SDO_CONFIGS);

          IParameter param;
          if (!paramset.Contains(ETCConstants.ETC_NUMBER_OF_SDO_ADDRESS))
          {
            param = paramset.AddParameter(ETCConstants.ETC_NUMBER_OF_SDO_ADDRESS, strEmpty, strDesc, AccessRight.IsReadable, AccessRight.IsReadable | AccessRight.IsWritable, ChannelType.NotSeparated, "std:UINT", section);
            
          }
          else
          {
            param = paramset.GetParameter(ETCConstants.ETC_NUMBER_OF_SDO_ADDRESS);
          }
          param.Value = _sdoList.Count.ToString();

          uint uiLineOffset = 0;
          int i = 0;

          if (_sdoarray == null)
          {
            CreateObjectDirectoryFromXML();
          }

          for (int j = 0; j < _sdoList.Count; j++)
          {
            SDOITEM item = (SDOITEM) _sdoList[j];
            if ((string.IsNullOrEmpty(item.sDataType)) && (_sdoarray != null))
            {
              LList<SDOITEM> liSdoItems = FindItemsInArray(item.uiIndex);
              if (liSdoItems != null)
              {
                for (int k = 0; k < liSdoItems.Count; k++)
                {
                  SDOITEM sdo = liSdoItems[k];
                  if ((sdo.uiIndex == item.uiIndex) && (sdo.usSubIndex == item.usSubIndex))
                  {
                    item.htEnumTexts = sdo.htEnumTexts;
                    item.sDataType = sdo.sDataType;
                    
                    // An array value without commas is still one integer and is split into
                    // elements by ConvertSDOValueFromConfig.
                    if (item.sDataType.ToLowerInvariant().Contains("array") && !item.sValue.Contains(","))
                    {
                      item.sValue = ConvertSDOValueFromConfig(item, item.sValue);
                    }
                  }
                }
              }
            }
            if (item.bJumpLineWhenError)
            {
              item.uiJumpLine += uiLineOffset;
            }

            SaveSDOItem(item, i++, paramset, section);
          }
        }
      }
    }

    /// <summary>
    /// Speichert IDN-Werte ab einen Overlay ab
    /// </summary>
    private void SaveIDNItem(SDOITEM item, int iAddress, IParameterSet2 paramset, IParameterSection2 section)
    {
      // IDN counterpart of SaveSDOItem: the parameter is created again when name or comment
      // changed (the access right is not compared), the channel number is written too, and values
      // under complete access or wider than 32 bits go to the extended parameter.
      IConverterToIEC converterToIec = APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.Hex);
      IStringTable st = paramset.StringTable;

      string stName = item.sName;

      if (stName == "")
      {
        string stIndex = converterToIec.GetInteger(item.uiIndex, TypeClass.UInt);
        string stSubIndex = converterToIec.GetInteger(item.usSubIndex, TypeClass.USInt);

        stName = stIndex + ":" + stSubIndex;
      }

      long lAdressBase = ETCConstants.ETC_IDN_START_ADDRESS + iAddress;

      IStringRef refName = st.CreateStringRef("", "", stName);
      IStringRef refDesc = st.CreateStringRef("", "", item.sComment);

      AccessRight access = AccessRight.IsReadable | AccessRight.IsWritable;
      if (item.bReadOnly)
      {
        access = AccessRight.IsReadable;
      }

      try
      {
        IParameter param1 = null;
        if (paramset.Contains(lAdressBase))
        {
          param1 = paramset.GetParameter(lAdressBase);
          if ((param1.VisibleName != stName) || (param1.Description != item.sComment))
          {
            paramset.RemoveParameter(lAdressBase);
            param1 = null;
          }
        }

        if (param1 == null)
        {
          param1 = paramset.AddParameter(lAdressBase, refName, refDesc, AccessRight.IsReadable, access, ChannelType.NotSeparated, "localTypes:" + ETCConstants.SERCOS_STRUCT_IDN, section);
        }

        string stIndex = converterToIec.GetInteger(item.uiIndex, TypeClass.UInt);

        param1.SubElements[ETCConstants.SERCOS_PARAMETER_SOE_IDN].Value = stIndex;

        param1.SubElements[ETCConstants.SERCOS_PARAMETER_SOE_SIZE].Value = item.uiSize.ToString();

        IDataElement parm = param1.SubElements[ETCConstants.SERCOS_PARAMETER_SOE_VALUE];
        if (!string.IsNullOrEmpty(item.sDataType))
        {
          IStringRef str = st.CreateStringRef("", "", item.sDataType);
          (parm as IDataElement4).SetDescription(str);
        }

        if (item.bCompleteAccess || item.uiSize > 32)
        {
          parm.Value = string.Empty;
        }
        else
        {
          parm.Value = ConvertSDOValueToConfig(item);
        }

        param1.SubElements[ETCConstants.SERCOS_PARAMETER_SOE_ABORTIFERROR].Value = item.bAbortWhenError.ToString().ToUpperInvariant();
        param1.SubElements[ETCConstants.SERCOS_PARAMETER_SOE_JUMPTOLINE].Value = item.bJumpLineWhenError.ToString().ToUpperInvariant();
        param1.SubElements[ETCConstants.SERCOS_PARAMETER_SOE_LINE].Value = item.uiJumpLine.ToString();

        param1.SubElements[ETCConstants.SERCOS_PARAMETER_SOE_CHN].Value = item.iSercosChannel.ToString();

        if (param1.SubElements.Contains(ETCConstants.SERCOS_PARAMETER_SOE_TRANSITION))
        {
          IDataElement de = param1.SubElements[ETCConstants.SERCOS_PARAMETER_SOE_TRANSITION];
          if (de.IsEnumeration)
          {
            foreach (IEnumerationValue v in (de as IEnumerationDataElement).EnumerationValues)
            {
              if (v.VisibleName == item.sTransition)
              {
                de.EnumerationValue = v;
                break;
              }
            }
          }
        }

        if (item.bCompleteAccess || item.uiSize > 32)
        {
          param1 = null;
          lAdressBase = ETCConstants.ETC_IDN_START_ADDRESS_EXTENDED + iAddress;

          string stDataType = string.Empty;
          // A byte array type is used for complete access or an unknown type. An array value
          // without commas is first expanded: the type without its 'std:' prefix becomes the
          // item's type for ConvertSDOValueFromConfig.
          if (item.bCompleteAccess || string.IsNullOrEmpty(item.sDataType))
          {
            stDataType = string.Format("std:ARRAY[0..{0}] OF BYTE", item.uiSize / 8 - 1);
          }
          else
          {
            stDataType = "std:" + item.sDataType;
          }

          if (paramset.Contains(lAdressBase))
          {
            param1 = paramset.GetParameter(lAdressBase);

            string stCurrentDataType = "std:" + param1.GetTypeString();

            // if name, comment or datatype has changed, the value must also be removed
            if ((param1.VisibleName != stName) || (param1.Description != item.sComment) || (stCurrentDataType != stDataType))
            {
              paramset.RemoveParameter(lAdressBase);
              param1 = null;
            }
          }

          if (param1 == null)
          {
            param1 = paramset.AddParameter(lAdressBase, refName, refDesc, AccessRight.IsReadable, access, ChannelType.NotSeparated, stDataType, section);
          }

          if (param1 != null)
          {
            if (stDataType.ToLowerInvariant().Contains("array"))
            {
              if (!item.sValue.Contains(","))
              {
                item.sDataType = stDataType.Substring(4);
                item.sValue = ConvertSDOValueFromConfig(item, item.sValue);
              }
              param1.Value = "[" + item.sValue + "]";
            }
            else
            {
              param1.Value = item.sValue;
            }
          }
        }
        else
        {
          lAdressBase = ETCConstants.ETC_IDN_START_ADDRESS_EXTENDED + iAddress;
          if (paramset.Contains(lAdressBase))
          {
            paramset.RemoveParameter(lAdressBase);
          }
        }
      }
      catch
      {
        //avoid catastrophic failure as setting of parameter failed
      }
    }

    /// <summary>
    /// Speichert die geänderten IDN-Werte an alle EtherCat-Slaves
    /// </summary>
    public void SaveIDNToConfig()
    {
      foreach (IConnector con in _device.Connectors)
      {
        if ((con.ModuleType == 65) ||
            (con.ModuleType == 68))
        {
          if (con.ConnectorRole == ConnectorRole.Child)
          {
            SaveIDNToConfig(con);
          }
        }
      }
    }

    /// <summary>
    /// Löscht alle SDO-Konfigurationen an einem Connector, falls eine Änderung an der SDO-Liste vorgenommen wurde
    /// </summary>
    /// <param name="con">Connector</param>
    /// <param name="bDeleteAll">true; lösche die gesamte SDO-Konfiguration</param>
    public void DeleteIDNConfig(IConnector con, bool bDeleteAll)
    {
      // Same trimming as DeleteSDOConfig, for the IDN parameters and against the length of
      // _idnList.
      int iNumberOfIDN = 0;

      if (con.HostParameterSet.Contains(ETCConstants.ETC_NUMBER_OF_IDN_ADDRESS))
      {
        string stNumberOfSDO = con.HostParameterSet.GetParameter(ETCConstants.ETC_NUMBER_OF_IDN_ADDRESS).Value;
        if (!string.IsNullOrEmpty(stNumberOfSDO))
        {
          Int32.TryParse(stNumberOfSDO, out iNumberOfIDN);
        }

        con.HostParameterSet.RemoveParameter(ETCConstants.ETC_NUMBER_OF_IDN_ADDRESS);
      }

      int iStart = _idnList.Count;
      if (bDeleteAll)
      {
        iStart = 0;
      }

      for (int i = iStart; i < iNumberOfIDN; i++)
      {
        long lIDNAddress = ETCConstants.ETC_IDN_START_ADDRESS + i;
        if (con.HostParameterSet.Contains(lIDNAddress))
        {
          con.HostParameterSet.RemoveParameter(lIDNAddress);
        }
        lIDNAddress = ETCConstants.ETC_IDN_START_ADDRESS_EXTENDED + i;
        if (con.HostParameterSet.Contains(lIDNAddress))
        {
          con.HostParameterSet.RemoveParameter(lIDNAddress);
        }
      }
    }

    /// <summary>
    /// Speichert die geänderten IDN-Werte an alle EtherCat-Slaves
    /// </summary>
    public void SaveIDNToConfig(IConnector con)
    {
      // Same order as the SDO save: remove surplus lines, write the count, then write each item at
      // its position.
      DeleteIDNConfig(con, false);

      IParameterSet2 paramset = null;
      IStringTable st = null;
      try
      {
        paramset = (IParameterSet2) con.HostParameterSet;
        st = paramset.StringTable;
      }
      catch
      {
        //avoid catastrophic failure as retrieval of parameter failed
      }

      if (paramset != null)
      {
        IParameterSection2 section = SectionHelper.GetOrCreateSection(paramset, null, ETCConstants.ETC_PARAMETERSECTION_IDN);

        if (section != null)
        {
          IStringRef strDesc = st.CreateStringRef("", "", "");
          IStringRef strEmpty = st.CreateStringRef("", "", ETCConstants.ETC_NAME_NUMBER_OF_IDN_CONFIGS);

          IParameter param;
          if (!paramset.Contains(ETCConstants.ETC_NUMBER_OF_IDN_ADDRESS))
          {
            param = paramset.AddParameter(ETCConstants.ETC_NUMBER_OF_IDN_ADDRESS, strEmpty, strDesc, AccessRight.IsReadable, AccessRight.IsReadable | AccessRight.IsWritable, ChannelType.NotSeparated, "std:UINT", section);
          }
          else
          {
            param = paramset.GetParameter(ETCConstants.ETC_NUMBER_OF_IDN_ADDRESS);
          }
          if (param != null)
          {
            param.Value = _idnList.Count.ToString();
          }

          uint uiLineOffset = 0;
          int i = 0;

          for (int j = 0; j < _idnList.Count; j++)
          {
            SDOITEM item = (SDOITEM) _idnList[j];
            if (item.bJumpLineWhenError)
            {
              item.uiJumpLine += uiLineOffset;
            }

            SaveIDNItem(item, i++, paramset, section);
          }
        }
      }
    }

    /// <summary>
    /// öffnet den polymorphischen Stream
    /// </summary>
    public EdsFiles.CanEdsFile OpenEdsFile()
    {
      // Opens the EDS stream and parses it into _edsFile; after any failure the static flag stops
      // further tries in every instance, and the last file opened, or null, is returned. Each
      // successful call opens a new stream, and CloseEdsFile closes only the latest one.
      if (_device != null && _device.DeviceInfo != null)
      {
        IRepositoryFileReference refFile = _device.DeviceInfo.AdditionalFiles[ETCConstants.FILEKEY_COMMON_EDS];
        if (refFile != null)
        {
          try
          {
            if (!_bEDSFileMissing) 
            {
              _stream = refFile.OpenFileStream();
              _edsFile = new CanEdsFile(_stream, refFile.Name + ".eds");
            }
          }
          catch
          {
            _bEDSFileMissing = true;
          }
        }
      }
      return _edsFile;
    }

    public void CloseEdsFile()
    {
      if (_stream != null)
      {
        _stream.Close();
      }
    }

    /// <summary>
    /// Builds one entry from the EDS. For objects with sub-indices, sub-index 0 is queried as -1
    /// and gets no type, default or value; single objects and higher sub-indices get size and IEC
    /// type from the EDS type code 1 to 8, other codes size 0 and no type. The default, with '0x'
    /// turned into '16#', is also the initial value; access text '0' means no flags, and -1 is
    /// stored as sub-index 0.
    /// </summary>
    private SDOITEM GetItemData(int iIndex, int iSubIndex, int iMaxSub)
    {
      SDOITEM item = new SDOITEM();

      item.uiIndex = (uint)iIndex;
      if (iMaxSub > 0 && iSubIndex == 0)
      {
        iSubIndex = -1;
      }
      
      item.bIsMappable = _edsFile.GetPDOMapping(iIndex, iSubIndex);
      item.bIsWritable = _edsFile.GetAccessTypeString(iIndex, iSubIndex).ToUpperInvariant().Contains("W");
      item.bIsReadable = _edsFile.GetAccessTypeString(iIndex, iSubIndex).ToUpperInvariant().Contains("R");

      if (iMaxSub == 0 || iSubIndex > 0)
      {
        int iDataType = _edsFile.GetDataTypeIndex(iIndex, iSubIndex);
        switch (iDataType)
        {
          case 1: //BOOL
            item.uiSize = 1;
            item.sDataType = "BOOL";
            break;
          case 2: //INTEGER8
            item.uiSize = 8;
            item.sDataType = "SINT";
            break;
          case 3: //INTEGER16
            item.uiSize = 16;
            item.sDataType = "INT";
            break;
          case 4: //INTEGER32
            item.uiSize = 32;
            item.sDataType = "DINT";
            break;
          case 5: //UNSIGNED8
            item.uiSize = 8;
            item.sDataType = "USINT";
            break;
          case 6: //UNSIGNED16
            item.uiSize = 16;
            item.sDataType = "UINT";
            break;
          case 7: //UNSIGNED32
            item.uiSize = 32;
            item.sDataType = "UDINT";
            break;
          case 8: //Real32
            item.uiSize = 32;
            item.sDataType = "REAL";
            break;
          default:
            item.uiSize = 0;
            item.sDataType = "";
            break;
        }

        string stDefaultVal = _edsFile.GetDefaultValue(iIndex, iSubIndex);
        stDefaultVal = stDefaultVal.ToUpperInvariant().Replace("0X", "16#");
        item.sDefault = stDefaultVal;
        item.sValue = stDefaultVal;
      }
      else
      {
        item.sDataType = "";
        item.sDefault = "";
        item.sValue = "";
      }

      item.sFlags = _edsFile.GetAccessTypeString(iIndex, iSubIndex).ToUpperInvariant();
      if (item.sFlags == "0")
      {
        item.sFlags = "";
      }
      item.sName = _edsFile.GetParameterName(iIndex, iSubIndex);

      if (iSubIndex == -1)
      {
        iSubIndex = 0;
      }
      item.usSubIndex = (UInt16)iSubIndex;

      return item;
    }

    private void AddSDOItem(int iIndex, int iSubIndex, int iMaxSub)
    {
      SDOITEM item = GetItemData(iIndex, iSubIndex, iMaxSub);

      LList<SDOITEM> besitzList = FindItemsInArray((uint)iIndex);
      if (besitzList == null)
      {
        besitzList = new LList<SDOITEM>();
        _sdoarray.Add((uint)iIndex, besitzList);
      }
      besitzList.Add(item);
    }

    /// <summary>
    /// Builds _sdoarray from the EDS when it is empty, one entry per present sub-index and a single
    /// entry under -1 for objects without sub-indices. Returns null when no EDS can be opened; the
    /// EDS is opened even when the cached directory is returned.
    /// </summary>
    public LDictionary<UInt32, LList<SDOITEM>> CreateObjectDirectoryFromEDS()
    {
      _edsFile = OpenEdsFile();
      if (_edsFile == null)
      {
        return null;
      }

      if ((_sdoarray != null) && (_sdoarray.Count > 0))
        return _sdoarray;

      _sdoarray = new LDictionary<uint, LList<SDOITEM>>();

      // Objects are numbered from 1 to nSupportedObjects and mapped to their index in the full
      // 16-bit range.
      for (int i = 1; i <= _edsFile.nSupportedObjects; i++)
      {
        int iIndex = (int)_edsFile.GetObjectIndexInRange(0, 65535, i);
        if (iIndex != 0x1027)   //Hack: TwinCAT CanOpen Manager Tool Generierung
        {
          int iMaxNumSubs = _edsFile.GetSubNumber(iIndex, true);

          for (int j = 0; j < iMaxNumSubs; j++)
          {
            if (_edsFile.HasObject(iIndex, j))
            {
              AddSDOItem(iIndex, j, iMaxNumSubs);
            }
          }

          if ((iMaxNumSubs == 0) && (_edsFile.HasObject(iIndex, -1)))
          {
            AddSDOItem(iIndex, -1, iMaxNumSubs);
          }
        }
      }
      CloseEdsFile();

      return _sdoarray;
    }

    /// <summary>
    /// Loads the description first, so the value comes from the device instead of the initial
    /// default.
    /// </summary>
    public string DevicePhysics
    {
      get
      {
        ReadDescription();
        return _stPhysics;
      }
    }

    public bool HasSafetyParams
    {
      get
      {
        ReadDescription();
        return _bHasSafetyParamMapping;
      }
    }

    /// <summary>
    /// Loads the description first; GetSafetyParamsNoReadDescription returns the field as it
    /// stands, null until a safety module has been read.
    /// </summary>
    public LDictionary<UInt32, LList<SDOITEM>> GetSafetyParams
    {
      get
      {
        ReadDescription();
        return _safetyParams;
      }
    }

    public LDictionary<UInt32, LList<SDOITEM>> GetSafetyParamsNoReadDescription
    {
      get
      {
        return _safetyParams;
      }
    }

    public uint GetSafetyParamLength
    {
      get
      {
        return _uiSafetyParamLength;
      }
    }

    /// <summary>
    /// Formats a raw diagnosis record: bytes 0-1 message type, 2-3 module, high byte of 4-5 the
    /// argument count, 6-7 text ID, arguments from byte 16. Each argument starts with a 16-bit
    /// marker whose top nibble gives the kind and whose low 12 bits the integer code or byte
    /// length. Example: marker 0x2005 reads a 5-byte ASCII string, 0x0006 a UINT16. Any exception,
    /// such as reading past the buffer, returns the generic error text.
    /// </summary>
    internal string CreateDiagMessage(byte[] byCoeData, IConverterToIEC Converter) {
      try {
        UInt16 uiCoeType;
        UInt16 uiTextId;
        UInt16 uiModule = 0;

        uiCoeType = System.BitConverter.ToUInt16(byCoeData, 0);
        uiModule = System.BitConverter.ToUInt16(byCoeData, 2);
        uiTextId = System.BitConverter.ToUInt16(byCoeData, 6);
        int iFlags = System.BitConverter.ToUInt16(byCoeData, 4) >> 8 & 0xFF;
        byte bFlags = (byte)iFlags;

        int iOffset = 16; // Startpunkt der Daten
        uint uiMessageModule = 0;
        // The module narrows the text search only for type 0xE802; other records search with
        // module 0.
        if (uiCoeType == 0xE802) {
          uiMessageModule = uiModule;
        }

        List<object> arguments = new List<object>();
        for (int i = 0; i < bFlags && iOffset < byCoeData.Length; i++) {
          if (byCoeData.Length < iOffset + 2) {
            break;
          }
          UInt16 uiMarker = System.BitConverter.ToUInt16(byCoeData, iOffset);
          iOffset += 2;

          object arg = null;

          // An unknown integer code or top nibble adds no argument and does not advance the
          // offset, so the next bytes are read as the following marker.
          int iMarkerType = (int)(uiMarker & 0xF000);
          switch (iMarkerType) {
            case 0x0000: // Integer / Unsigned Integer
              switch (uiMarker & 0x0FFF) {
                case 1: // BOOL
                  arg = System.BitConverter.ToBoolean(byCoeData, iOffset);
                  iOffset += 1;
                  break;
                case 2: // INT8
                  arg = (sbyte)byCoeData[iOffset];
                  iOffset += 1;
                  break;
                case 3: // INT16
                  arg = System.BitConverter.ToInt16(byCoeData, iOffset);
                  iOffset += 2;
                  break;
                case 4: // INT32
                  arg = System.BitConverter.ToInt32(byCoeData, iOffset);
                  iOffset += 4;
                  break;
                case 5: // UINT8
                  arg = byCoeData[iOffset];
                  iOffset += 1;
                  break;
                case 6: // UINT16
                  arg = System.BitConverter.ToUInt16(byCoeData, iOffset);
                  iOffset += 2;
                  break;
                case 7: // UINT32
                  arg = System.BitConverter.ToUInt32(byCoeData, iOffset);
                  iOffset += 4;
                  break;
              }
              break;
            case 0x1000:  // Byte Array
              arg = System.BitConverter.ToString(byCoeData, iOffset, uiMarker & 0x0FFF);
              iOffset += uiMarker & 0x0FFF;
              break;
            case 0x2000:  // ASCII String
              arg = System.Text.ASCIIEncoding.ASCII.GetString(byCoeData, iOffset, uiMarker & 0x0FFF);
              iOffset += uiMarker & 0x0FFF;
              break;
            case 0x3000:  // UTF-16 String
              arg = System.Text.Encoding.Unicode.GetString(byCoeData, iOffset, uiMarker & 0x0FFF);
              iOffset += uiMarker & 0x0FFF;
              break;
            case 0x4000:  // TextReference
              UInt16 uiLocalTextId = System.BitConverter.ToUInt16(byCoeData, iOffset);
              arg = FindMessageText(uiLocalTextId, uiMessageModule, Converter);
              iOffset += 2;
              break;
          }

          if (arg != null) {
            arguments.Add(arg);
          }
        }

        string stNull = FindMessageText(uiTextId, uiMessageModule, Converter);
        // '%D' is lowered to '%d' for the printf formatter. For type 59394 (0xE802) with a module
        // between 1 and the slot count, slot and slot group placeholders in the text are filled
        // from that module's slot.
        stNull = stNull.Replace("%D", "%d");
        if (!string.IsNullOrEmpty(stNull)) {
          if (uiCoeType == 59394 && _liSlotData.Count >= uiModule && uiModule > 0) {
            var slot = _liSlotData[(int)uiModule - 1];
            ChangeSGSL(ref stNull, slot.uiSlotGroup, uiModule);
          }

          PELTELOR.ElreVia.Utilities.PrintFImplementation pf = new PELTELOR.ElreVia.Utilities.PrintFImplementation(stNull);
          if (arguments.Count > 0) {
            return pf.Printf(arguments.ToArray());
          }
          return stNull;
        }
        else {
          // Wenn es keinen Meldungstext gibt, die Parameter einzeln ausgeben
          StringBuilder stTestMsg = new StringBuilder();
          foreach (object arg in arguments) {
            stTestMsg.Append(arg);
            stTestMsg.Append(" ");
          }
          return stTestMsg.ToString();
        }
      }
      catch {
        return Strings.ErrorParsingMessage;
      }
    }

    /// <summary>
    /// Finds the text for an ID in one list; a later message with the same ID overwrites an earlier
    /// result. With several languages, a text whose culture equals the UI culture, or whose
    /// specific culture has the UI culture as parent, wins (the last such one), then US English
    /// 1033, then the first text. An LcId that CultureInfo.GetCultureInfo does not know throws to
    /// the caller.
    /// </summary>
    internal string FindMessageText(LList<EtherCATInfoClass.DiagnosticsTypeDiagMessage> messages, uint uiTextId)
    {
      // Localisierten Meldungstext heraussuchen
      System.Globalization.CultureInfo locale = System.Threading.Thread.CurrentThread.CurrentUICulture;
      string stText = string.Empty;
      foreach (EtherCATInfoClass.DiagnosticsTypeDiagMessage dgNull in messages)
      {
        UInt32 uiMessageId;
        if (GetHexValue(dgNull.TextId, out uiMessageId))
        {
          if (uiMessageId == uiTextId)
          {
            // Meldungstext in der gewünschten Sprache suchen
            if (dgNull.MessageText.Length > 1)
            {
              foreach (EtherCATInfoClass.NameType msgnull in dgNull.MessageText)
              {
                int value;
                if (int.TryParse(msgnull.LcId, out value))
                {
                  // Example: UI culture 'de' matches LcId 1031 (de-DE), whose parent culture is
                  // 'de'.
                  System.Globalization.CultureInfo msgloc = System.Globalization.CultureInfo.GetCultureInfo(value);
                  // u.U. auch nach einer neutralen culture fragen und deren Rückfallsprache verwenden
                  if (locale.Equals(msgloc) || (!msgloc.IsNeutralCulture && locale.Equals(msgloc.Parent)))
                  {
                    stText = msgnull.Value;
                  }
                }
              }
              // Falls der Text in der gewünschten Sprache nicht vorhanden ist, wird der Text nach US-Englisch oder, falls
              // nicht vorhanden, halt der erste Text genehmigt.
              if (stText == string.Empty)
              {
                foreach (EtherCATInfoClass.NameType msgnull in dgNull.MessageText)
                {
                  int value;
                  if (int.TryParse(msgnull.LcId, out value))
                  {
                    if (1033 == value)
                    {
                      stText = msgnull.Value;
                    }
                  }
                }
              }
              if (stText == string.Empty)
              {
                stText = dgNull.MessageText[0].Value;
              }
            }
            else
            {
              stText = dgNull.MessageText[0].Value;
            }
          }
        }
      }
      return stText;
    }

    /// <summary>
    /// Searches the separate diagnostics file first, then the embedded lists: those tagged with
    /// uiModule, then all lists until one has the text. An unknown ID gets the generic unknown-ID
    /// text, and the result is prefixed with the ID, formatted as WORD by the given converter, in
    /// parentheses.
    /// </summary>
    internal string FindMessageText(UInt32 uiTextId, UInt32 uiModule, IConverterToIEC Converter)
    {
      // Localisierten Meldungstext heraussuchen
      System.Globalization.CultureInfo locale = System.Threading.Thread.CurrentThread.CurrentUICulture;
      string stText = string.Empty;

      if (_DiagnosticsTypeFile != null) {
        if (_DiagnosticsTypeFile.DiagMessage != null) {
          foreach (EtherCATDiagClass.DiagnosticsTypeDiagMessage dgNull in _DiagnosticsTypeFile.DiagMessage) {
            UInt32 uiMessageId;
            if (GetHexValue(dgNull.TextId, out uiMessageId)) {
              if (uiMessageId == uiTextId) {
                // Meldungstext in der gewünschten Sprache suchen
                if (dgNull.MessageText.Length > 1) {
                  foreach (EtherCATDiagClass.NameType msgnull in dgNull.MessageText) {
                    int value;
                    if (int.TryParse(msgnull.LcId, out value)) {
                      System.Globalization.CultureInfo msgloc = System.Globalization.CultureInfo.GetCultureInfo(value);
                      // u.U. auch nach einer neutralen culture fragen und deren Rückfallsprache verwenden
                      if (locale.Equals(msgloc) || (!msgloc.IsNeutralCulture && locale.Equals(msgloc.Parent))) {
                        stText = msgnull.Value;
                      }
                    }
                  }
                  // Falls der Text in der gewünschten Sprache nicht vorhanden ist, wird der Text nach US-Englisch oder, falls
                  // nicht vorhanden, halt der erste Text genehmigt.
                  if (stText == string.Empty) {
                    foreach (EtherCATDiagClass.NameType msgnull in dgNull.MessageText) {
                      int value;
                      if (int.TryParse(msgnull.LcId, out value)) {
                        if (1033 == value) {
                          stText = msgnull.Value;
                        }
                      }
                    }
                  }
                  if (stText == string.Empty) {
                    stText = dgNull.MessageText[0].Value;
                  }
                }
                else {
                  stText = dgNull.MessageText[0].Value;
                }
              }
            }
          }
        }
      }

      // The property access loads the description; the dictionary it returns is never null, so
      // this block always runs.
      if (DiagMessages != null) {
        foreach (KeyValuePair<LList<EtherCATInfoClass.DiagnosticsTypeDiagMessage>, uint> kvp in _dictDiagMessages) {
          if (kvp.Value == uiModule) {
            stText = FindMessageText(kvp.Key, uiTextId);
          }
        }
        if (string.IsNullOrEmpty(stText)) {
          foreach (KeyValuePair<LList<EtherCATInfoClass.DiagnosticsTypeDiagMessage>, uint> kvp in _dictDiagMessages) {
            stText = FindMessageText(kvp.Key, uiTextId);
            if (!string.IsNullOrEmpty(stText)) {
              break;
            }
          }
        }
      }

      if (stText == string.Empty)
      {
        stText = Strings.ErrorUnknownTextID;
      }
      stText = "(" + Converter.GetInteger(uiTextId, TypeClass.Word) + ") " + stText;
      return stText;
    }

    /// <summary>
    /// Loads the description on first access; a device without FMMU entries keeps the field null
    /// and calls ReadDescription on each access, which returns at once after the first load.
    /// </summary>
    internal EtherCATInfoClass.DeviceTypeFmmu[] FMMU
    {
      get
      {
        if (_fmmu == null)
        {
          this.ReadDescription();
        }
        
        return _fmmu;
      }
    }

    /// <summary>
    /// Builds the Rx and then the Tx PDOs of the first matching device and caches them; an empty
    /// list is rebuilt on the next call.
    /// </summary>
    internal LList<PDOITEM> CreatePdoListFromXML()
     {
      if ((_pdoarray != null) && (_pdoarray.Count > 0))
      {
        return _pdoarray;
      }

      ReadDescription();
      _pdoarray = new LList<PDOITEM>();

      if (_ethercatdevice?.Descriptions?.Devices != null)
      {
        foreach (EtherCATInfoClass.EtherCATInfoDescriptionsDevice device in _ethercatdevice.Descriptions.Devices)
        {
          if (DeviceFound(device))
          {
            ReadPdoType(device, device.RxPdo, _pdoarray, PDOTYPE.RX);
            ReadPdoType(device, device.TxPdo, _pdoarray, PDOTYPE.TX);
            break;
          }
        }
      }
      return _pdoarray;
    }

    /// <summary>
    /// Adds one PDOITEM per PDO whose index parses, with flags false unless the file specifies
    /// them. A PDO with OSMax above 0 becomes OSMax copies: copy i gets index + i, name suffix '
    /// i', sync manager -1 for i above 0, and entry indices shifted by i × OSIndexInc. Example:
    /// OSMax 2, index 16#1A00, OSIndexInc 16#10 give 16#1A00 'Name 0' and 16#1A01 'Name 1', with
    /// entry 16#6000 moved to 16#6010 in the second.
    /// </summary>
    internal void ReadPdoType(EtherCATInfoClass.EtherCATInfoDescriptionsDevice device, EtherCATInfoClass.PdoType[] pdoTypes, LList<PDOITEM> pdoArray, PDOTYPE type)
    {
      if (pdoTypes != null)
      {
        foreach (EtherCATInfoClass.PdoType pdoType in pdoTypes)
        {
          PDOITEM pdoItem = new PDOITEM();
          if (GetHexValue(pdoType.Index.Value, out pdoItem.uiIndex))
          {
            if (pdoType.Name.Length != 0) {
              pdoItem.sName = pdoType.Name[0].Value;
            }

            pdoItem.bFixed = (pdoType.FixedSpecified && pdoType.Fixed);
            pdoItem.bMandatory = (pdoType.MandatorySpecified && pdoType.Mandatory);
            pdoItem.bVirtual = (pdoType.VirtualSpecified && pdoType.Virtual);
            if (pdoType.SmSpecified)
            {
              pdoItem.iSm = pdoType.Sm;
            }
            if (pdoType.SuSpecified)
            {
              pdoItem.iSyncUnit = pdoType.Su;
            }
            pdoItem.Type = type;
            pdoItem.bDependOnSlot = (pdoType.Index.DependOnSlotSpecified && pdoType.Index.DependOnSlot);
            pdoItem.bDependOnSlotGroup = (pdoType.Index.DependOnSlotGroupSpecified && pdoType.Index.DependOnSlotGroup);
            // The Defined flag records whether the attribute was in the file, since
            // OverwrittenByModule alone cannot tell false from absent.
            pdoItem.bOverwrittenByModuleDefined = (pdoType.OverwrittenByModuleSpecified);
            pdoItem.bOverwrittenByModule = pdoType.OverwrittenByModule;

            ReadPdoEntries(device, pdoType, pdoItem);
            ReadPdoExcludes(pdoType, pdoItem);

            if (pdoType.OSMaxSpecified && pdoType.OSMax > 0)
            {
              for (int i =0; i < pdoType.OSMax;i++)
              {
                PDOITEM pdoItem2 = new PDOITEM();
                pdoItem2.Clone(pdoItem);
                pdoItem2.uiIndex = pdoItem2.uiIndex + (uint)i;
                pdoItem2.sName = pdoItem2.sName + " " + i.ToString();
                if (i > 0)
                {
                  pdoItem2.iSm = -1;
                }
                foreach(PDOITEMENTRY entry in pdoItem2.Entry)
                {
                  entry.uiIndex = (UInt32) entry.uiIndex + (UInt32)(i * pdoType.OSIndexInc);
                  entry.sName = entry.sName + " " + i.ToString();
                }
                pdoArray.Add(pdoItem2);
              }
            }
            else
            {
              pdoArray.Add(pdoItem);
            }
          }
        }
      }
    }

    /// <summary>
    /// Adds each exclude index that parses; others are skipped.
    /// </summary>
    internal void ReadPdoExcludes(EtherCATInfoClass.PdoType pdoType, PDOITEM pdoItem)
    {
      if (pdoType != null)
      {
        if (pdoType.Exclude != null)
        {
          foreach (EtherCATInfoClass.PdoTypeExclude stExclude in pdoType.Exclude)
          {
            UInt32 uiExclude;
            if (GetHexValue(stExclude.Value, out uiExclude))
            {
              pdoItem.Exclude.Add(uiExclude);
            }
          }
        }
      }
    }

    /// <summary>
    /// Converts each entry whose index parses; name and sub-index are optional. 'DT' types are
    /// resolved to their base type through FindDataType and become empty when none is found. The
    /// entry count is stored after the loop.
    /// </summary>
    internal void ReadPdoEntries(EtherCATInfoClass.EtherCATInfoDescriptionsDevice device, EtherCATInfoClass.PdoType pdoType, PDOITEM pdoItem)
    {
      if (pdoType != null)
      {
        if (pdoType.Entry != null)
        {
          foreach (EtherCATInfoClass.PdoTypeEntry pdoTypeEntry in pdoType.Entry)
          {
            PDOITEMENTRY pdoItemEntry = new PDOITEMENTRY();
            if (GetHexValue(pdoTypeEntry.Index.Value, out pdoItemEntry.uiIndex))
            {
              if (pdoTypeEntry.Name != null && pdoTypeEntry.Name.Length != 0) {
                pdoItemEntry.sName = pdoTypeEntry.Name[0].Value;
              }

              UInt32 usIndex;
              if (GetHexValue(pdoTypeEntry.SubIndex, out usIndex)) {
                pdoItemEntry.usSubIndex = (UInt16) usIndex;
              }

              pdoItemEntry.uiSize = (UInt32)pdoTypeEntry.BitLen;

              if (pdoTypeEntry.DataType?.Value != null)
              {
                pdoItemEntry.sDataType = pdoTypeEntry.DataType.Value;
                if (pdoTypeEntry.DataType.Value.ToUpperInvariant().StartsWith("DT"))
                {
                  pdoItemEntry.sDataType = FindDataType(device, pdoTypeEntry.DataType.Value);
                }
                else
                {
                  pdoItemEntry.sDataType = pdoTypeEntry.DataType.Value;
                }
              }

              pdoItemEntry.bDependOnSlot = (pdoTypeEntry.Index.DependOnSlotSpecified && pdoTypeEntry.Index.DependOnSlot);
              pdoItemEntry.bDependOnSlotGroup = (pdoTypeEntry.Index.DependOnSlotGroupSpecified && pdoTypeEntry.Index.DependOnSlotGroup);
              pdoItem.Entry.Add(pdoItemEntry);
            }
          }
          pdoItem.iPdoEntryCount = pdoItem.Entry.Count;
        }
      }
    }

    /// <summary>
    /// Searches the data types of the device's embedded profile dictionaries and returns the
    /// BaseType of the first same-named type that has one, else the empty string.
    /// </summary>
    internal string FindDataType(EtherCATInfoClass.EtherCATInfoDescriptionsDevice device, string stDataType)
    {
      if (device != null)
      {
        if (device.Profile != null)
        {
          foreach (EtherCATInfoClass.DeviceTypeProfile profile in device.Profile)
          {
            EtherCATInfoClass.DictionaryType dictionary = profile.Item as EtherCATInfoClass.DictionaryType;

            if (dictionary != null)
            {
              if (dictionary.DataTypes != null)
              {
                foreach (EtherCATInfoClass.DataTypeType datatype in dictionary.DataTypes)
                {
                  if (datatype.Name == stDataType)
                  {
                    if (datatype.BaseType != null)
                    {
                      return datatype.BaseType;
                    }
                  }
                }
              }
            }
          }
        }
      }

      return string.Empty;
    }

    /// <summary>
    /// Keeps the description's order: for each PDO there, the configured item with the same index
    /// is used if present, else a clone with sync manager -1; configured PDOs without counterpart
    /// are appended. Example: description 16#1600, 16#1601 and configuration 16#1601, 16#1700 give
    /// the clone of 16#1600, then the configured 16#1601 and 16#1700.
    /// </summary>
    internal ArrayList MergePdoList(LList<PDOITEM> pdoArrayFromEsi, ArrayList pdoItemsFromConfig)
    {
      ArrayList arPdoItems = new ArrayList();

      foreach (PDOITEM pdoItem in pdoArrayFromEsi)
      {
        PDOITEM pdoItem2 = FindItemInList(pdoItem.uiIndex, pdoItemsFromConfig);
        if (pdoItem2 != null)
        {
          arPdoItems.Add(pdoItem2);
        }
        else
        {
          PDOITEM pdoItemNew = pdoItem.Clone();
          pdoItemNew.iSm = -1; // reset sm, as it is only stored in device not in module
          arPdoItems.Add(pdoItemNew);
        }
      }

      foreach (PDOITEM pdoItem in pdoItemsFromConfig)
      {
        if (FindItemInList(pdoItem.uiIndex, arPdoItems) == null)
        {
          arPdoItems.Add(pdoItem);
        }
      }

      return arPdoItems;
    }

    /// <summary>
    /// Linear search by index returning the first match or null; every element must be a PDOITEM,
    /// since the loop casts each one.
    /// </summary>
    internal PDOITEM FindItemInList(UInt32 uiIndex, ArrayList pdoItems)
    {
      foreach (PDOITEM pdo in pdoItems)
      {
        if (pdo.uiIndex == uiIndex)
        {
          return pdo;
        }
      }

      return null;
    }
  }
}
