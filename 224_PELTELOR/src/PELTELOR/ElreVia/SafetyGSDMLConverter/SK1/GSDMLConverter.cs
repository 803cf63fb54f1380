/*
 * Turns the IO data and F-parameters collected for one submodule into a serialized safety
 * description XML file and a file holding its 32-bit CRC, and returns an MD5 hex string over the
 * configuration. Callers fill IoData, FParamRecordData and language texts on GSDMLConverter and
 * then call GenerateDevice. CreateSDD copies that data into IODataInternal and
 * FParameterRecordDataInternal snapshots, validates them, builds the XML through SDDBuilder and
 * writes both files into a GUID-named directory under the system temp folder. Safe submodules get
 * F-parameter, channel type and IO-structure checks, while non-safe ones only get a channel type
 * check. The directory path is kept in _tempPath across calls and is removed by CleanUp or after
 * any failure in GenerateDevice.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Reflection;
using PELTELOR.ElreVia.ProfinetIO.ExternalConverter;
using PELTELOR.ElreVia.SafetyUtilities.SK1.Checksums;
using System.Text;
using System.Xml.Serialization;
using System.Security.Cryptography;

namespace PELTELOR.ElreVia.SafetyGSDMLConverter.SK1
{
    /// <summary>
    /// Konverter für (sichere) Sub-Module, der eine Safety-Description-Datei samt CRC-Datei erzeugt.
    /// </summary>
    [ConditionalActivateMessages("AP.Safety")]
    class GSDMLConverter : ISafeSubmoduleConverter
    {
        #region const strings

        /// <summary>
        /// Keys of the fileRefs dictionary that GenerateDevice fills. The description and mapping
        /// keys are given the same XML path, and the two CRC keys are given the same CRC path.
        /// </summary>
        private static readonly string FILEID_SAFETYDESCRIPTION = "SafetyDescription";
        private static readonly string FILEID_SAFETYDESCRIPTION_CRC = "SafetyDescriptionCRC";
        private static readonly string FILEID_SAFETYMAPPING = "SafetyMapping";
        private static readonly string FILEID_SAFETYMAPPING_CRC = "SafetyMappingCRC";
        /// <summary>
        /// Final suffix of every generated XML name. CreateFiles appends ".crc" on its own and does
        /// not use EXT_CRC, so the two literals must stay in step.
        /// </summary>
        private static readonly string EXT_SDDXML = "sdd.xml";
        private static readonly string EXT_CRC = "crc";

        #endregion
        #region constants and fields

        /// <summary>
        /// Used by CheckBitField to limit a bit field to fewer than 16 bits.
        /// </summary>
        private const int BITS = 8; // number of bits in a byte
        /// <summary>
        /// Directory shared by all GenerateDevice calls on this instance. It is created lazily on
        /// the first call and reset to null by DeleteTempDirectory, so the next call after a
        /// cleanup or failure creates a fresh directory.
        /// </summary>
        private string _tempPath;
        /// <summary>
        /// Fixed at construction. It selects the safe path (F-parameter and IO-structure
        /// validation, then XML generation) or the plain path in CreateSDD.
        /// </summary>
        private bool _safe;
        /// <summary>
        /// Mutable objects handed out through FParamRecordData and IoData. CreateSDD reads them
        /// only once, through InitData copies, so changes made after that copy do not reach the
        /// generated file.
        /// </summary>
        private FParameterRecordData _fParameterRecordData = new FParameterRecordData();
        private IOData _ioData = new IOData();
        /// <summary>
        /// Maps each language key to a map from text ID to text. GetDefaultText reads only the
        /// "en-en" entry.
        /// </summary>
        private Dictionary<string, Dictionary<string, string>> _langRes = new Dictionary<string, Dictionary<string, string>>(); 

        #endregion
        #region internalMethods

        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="safe">true wenn es sich um ein sicheres Sub-Modul handelt.</param>
        internal GSDMLConverter(bool safe)
        {
            _safe = safe;
        }

        /// <summary>
        /// Erzeugt einen zufälligen Ordner im Temp-Ordner.
        /// </summary>
        /// <returns>Pfad des erzeugten Temp-Ordners.</returns>
        private string GetTempDirectory()
        {            
            // A new GUID per call keeps directories from separate converter instances apart inside
            // the shared temp folder.
            string guid = Guid.NewGuid().ToString();
            string path = Path.Combine(Path.GetTempPath(), guid);
            Directory.CreateDirectory(path);

            return path;
        }

        /// <summary>
        /// Ersetzt im Dateinamen unzulässige Zeichen durch ihren hexadezimalen Code mit vorangestelltem '%'.
        /// </summary>
        private string EscapeFileName(string filename)
        {
            // Makes a file-name component out of the submodule ID. Characters that are illegal in
            // Windows file names become '%' followed by two upper-case hex digits; for example
            // "12:3" becomes "12%3A3".
            StringBuilder sb = new StringBuilder();
            foreach (char current in filename)
            {
                // '%' is in the set as well, so a literal percent becomes "%25" and cannot be
                // confused with an escape produced here.
                if ("<>?:|\\/*\"%".Contains(current.ToString()))
                {
                    sb.AppendFormat("%{0:X2}", (int)current);
                }
                else
                {
                    sb.Append(current.ToString());
                }
            }

            return sb.ToString();
        }

        #endregion
        #region implemented methods of interface ISubmoduleConverter

        /// <summary>gibt ein Datenklasse für Fparameterdaten zureück</summary>
        /// <returns>IFParameterRecordData</returns>
        public IFParameterRecordData FParamRecordData
        {
            get { return _fParameterRecordData; }
        }

        /// <summary>gibt ein Datenklasse für IO-Daten zureück</summary>
        /// <returns>IIoData</returns>
        public IIoData IoData
        {
            get { return _ioData; }
        }

        /// <summary>
        /// Hinterlegt einen Text zu einer Text-ID für die angegebene Sprache.
        /// </summary>
        /// <param name="langKey">Sprachschlüssel.</param>
        /// <param name="textID">ID des Textes.</param>
        /// <param name="txt">Text zur ID.</param>
        public void AddLangResource(string langKey, string textID, string txt)
        {
            // Null language keys, IDs or texts are rejected with the argument exception. Empty
            // strings are accepted.
            if (langKey == null)
                throw CreateArgEx();

            if (textID == null)
                throw CreateArgEx();

            if(txt == null)
                throw CreateArgEx();

            Dictionary<string, string> textDictionary = null;

            // The dictionary for a language is created the first time that language is used.
            if (!_langRes.TryGetValue(langKey, out textDictionary))
            {
                textDictionary = new Dictionary<string, string>();
                _langRes[langKey] = textDictionary;
            }
            else
                TestHelper.DoNothingButRespectCodingRules();


            // A text ID may be registered only once per language. A second AddLangResource with
            // the same language and ID throws, and the first text is kept.
            if (textDictionary.ContainsKey(textID))
                throw CreateArgEx();

            textDictionary[textID] = txt;
        }
        #endregion
        #region implemented methods of interface ISafeSubmoduleConverter

        /// <summary>
        /// liefert für die gegebene Textid des Sprachenmoduls den zugeordneten Text 
        /// </summary>
        /// <param name="textID">ID des Text für das Sprachenmodul</param>
        /// <returns>der Text für das Sprachenmodul, wenn es ihn gibt, sonst String.Empty</returns>
        internal string GetDefaultText(string textID)
        {
            Dictionary<string, string> dictionary = null;

            // Only the "en-en" dictionary serves as the source of default texts. A missing
            // language, a null ID, an unknown ID or a null stored text all give string.Empty,
            // never null.
            if (_langRes.TryGetValue("en-en", out dictionary))
            {
                if (dictionary != null)
                {
                    string defaultString = null;
                    if (textID != null && dictionary.TryGetValue(textID, out defaultString))
                    {
                        if (defaultString != null)
                            return defaultString;
                    }

                }
                // no default String given, return empty string
                return string.Empty;

            }
            else
                return string.Empty;

        }

        /// <summary>
        /// Erzeugt die Safety-Description-Datei samt CRC-Datei zum nativen IO-Description-File.
        /// </summary>
        /// <param name="nativeDesc">Name des File, welches die nativen IO-Description-Dateien enthält.</param>
        /// <param name="deviceName">Device-Name zur Darstellung in der GSDML.</param>
        /// <param name="submoduleID">Sub-Modul-ID.</param>
        /// <param name="fileRefs">Referenzen der erzeugen Dateien.</param>
        /// <returns>den MD5-Hashwert der Konfiguration.</returns>
        public string GenerateDevice(string nativeDesc, string deviceName, string submoduleID, out Dictionary<string, string> fileRefs)
        {
            try
            {
                // nativeDesc must be a bare file name. It must be non-empty, accepted by FileInfo
                // and have no directory part, because Path.GetFileName would shorten "dir\a.xml"
                // to "a.xml" and so fail the equality test.
                if (!(CheckValidFileName(nativeDesc)) || Path.GetFileName(nativeDesc) != nativeDesc)
                {
                    throw CreateArgEx();
                }

                if (string.IsNullOrEmpty(deviceName))
                {
                    throw CreateArgEx();
                }
                
                // Erzeugt das Zielverzeichnis im Temp-Ordner
                if (String.IsNullOrEmpty(_tempPath))
                {
                    
                    // Any failure while creating the directory is reported as FileCreateError.
                    // _tempPath then stays empty, so the next call tries again.
                    try
                    {
                        _tempPath = GetTempDirectory();
                    }
                    catch(Exception)
                    {
                        throw CreateAppEx(ErrorID.FileCreateError);
                    }
                }
                else
                    TestHelper.DoNothingButRespectCodingRules();


                // Initialisiert den Namen der SafetydescriptionFile
                string xmlFile = Path.Combine(_tempPath, Path.GetFileNameWithoutExtension(nativeDesc)) + ".";

                // Fügt die Sub-Modul-ID zu dem Dateinamen hinzu.
                if (!String.IsNullOrEmpty(submoduleID))
                {
                    // Builds the XML name as "<native name without extension>.<escaped
                    // ID>.sdd.xml". For example, nativeDesc "dev.xml" with ID "12:3" gives
                    // "<temp>\dev.12%3A3.sdd.xml", and the CRC file is that name plus ".crc".
                    xmlFile += EscapeFileName(submoduleID) + ".";
                }
                else
                {
                    // A null or empty submodule ID is rejected only after the temp directory
                    // exists. The catch block below then deletes that directory again.
                    throw CreateArgEx();
                }

                xmlFile += EXT_SDDXML;

                // Initialisiert den Namen der SafetydescriptionCRCFile
                string crcFile = xmlFile + "." + EXT_CRC;

                // All validation, XML generation and file writing happen here. The name checks
                // above run before the temp directory is created, so those rejections create and
                // delete nothing.
                string md5Hash = CreateSDD(nativeDesc, submoduleID, deviceName, xmlFile);

                // Initialisiert das Dictionary mit den erzeugten Dateinamen.
                fileRefs = new Dictionary<string, string>();
                // Description and mapping entries intentionally share the same two paths, because
                // a single XML file carries both.
                fileRefs.Add(FILEID_SAFETYDESCRIPTION, xmlFile);
                fileRefs.Add(FILEID_SAFETYDESCRIPTION_CRC, crcFile);
                fileRefs.Add(FILEID_SAFETYMAPPING, xmlFile);
                fileRefs.Add(FILEID_SAFETYMAPPING_CRC, crcFile);
                
                // Rückgabe des MD5-Hashwerts der Konfiguration.
                return md5Hash;
            }
            catch (Exception e)
            {
                // Any failure, including the argument checks above, deletes the whole temp
                // directory. Files written by earlier successful calls on this instance are
                // deleted with it, and _tempPath is cleared.
                try
                {
                    if (TestHelper.DataManipulationManager != null)
                        TestHelper.DataManipulationManager.ManipulateIncomingObject(this, "GSDMLConverterUnprotectFiles");
                    else
                        TestHelper.DoNothingButRespectCodingRules();

                    DeleteTempDirectory();
                }
                catch(Exception)
                {
                    // If the cleanup itself fails, FileDeleteError replaces the original exception
                    // and that exception is lost.
                    throw CreateAppEx(ErrorID.FileDeleteError);
                }

                // The original exception is passed on after a successful cleanup.
                throw e;
            }
        }


        /// <summary>
        /// Bildet die Xml-Datei aus den internen Properties und
        /// gibt den MD5-Hashwert (32 Zeichen) zum Generieren einer XML-Datei zurück.
        /// </summary>
        /// <param name="nativeDesc">Pfad und Name der NativeDescription-Datei.</param>
        /// <param name="submoduleID">Sub-Modul-ID.</param>
        /// <param name="deviceName">Name des X-Safe-Submoduls außerhalb einer XML-Datei.</param>
        /// <param name="sddPath">Zielpfad der SafetydescriptionFile.</param>
        private string CreateSDD(string nativeDesc, string submoduleID, string deviceName, string sddPath)
        {
            // Generates the XML in memory, computes its CRC with CalculateEther32Crc starting at
            // 0, writes both files and returns the MD5 hex string from ValidateSafe or Validate.
            // Only the file name, not the temp path, is passed into the XML.
            SafetyCrcCalculator crcCalculator = new SafetyCrcCalculator();
            string sddFileName = Path.GetFileName(sddPath);

            string md5Hash;
            if (_safe)
            {
                string outMd5;
                // The caller's data is first copied into internal snapshots. Validation and both
                // XML builds below therefore all work on the same values, even if the public
                // objects change meanwhile.
                FParameterRecordDataInternal fParamData = new FParameterRecordDataInternal();
                fParamData.InitData(FParamRecordData);
                IODataInternal ioData = new IODataInternal();
                ioData.InitData(IoData);

                // Validation runs before any XML is built, so invalid parameters never reach
                // SDDBuilder. The hash from this first run is discarded.
                ValidateSafe(fParamData, ioData, out outMd5);

                byte[] xmlData = CreateSafeXmlData(nativeDesc, submoduleID, deviceName, sddFileName, fParamData, ioData);
                uint crc = crcCalculator.CalculateEther32Crc(0, xmlData);

                // A second validation pass on the same snapshots supplies the hash that is
                // returned.
                ValidateSafe(fParamData, ioData, out md5Hash);

                // The optional TestHelper hooks run between the two XML builds and can change
                // deviceName and this object. Any effect they have shows up in the comparison
                // below.
                if (TestHelper.DataManipulationManager != null)
                {
                    deviceName = (string)TestHelper.DataManipulationManager.ManipulateIncomingObject(deviceName, "GSDMLConverterDeviceName");
                    TestHelper.DataManipulationManager.ManipulateIncomingObject(this, "GSDMLConverterContent");
                    TestHelper.DataManipulationManager.ManipulateIncomingObject(this, "GSDMLConverterProtectFiles");
                }
                else
                    TestHelper.DoNothingButRespectCodingRules();


                // The XML is built a second time from the same inputs and its CRC compared with
                // the first. The files are written only when both CRCs match, otherwise XMLError
                // is raised, and it is the first build that gets written.
                byte[] xmlDataManip = CreateSafeXmlData(nativeDesc, submoduleID, deviceName, sddFileName, fParamData, ioData);
                uint crcManip = crcCalculator.CalculateEther32Crc(0, xmlDataManip);

                if (crc == crcManip)
                {
                    CreateFiles(sddPath, xmlData, crc);
                }
                else
                {
                    throw CreateAppEx(ErrorID.XMLError);   
                }
            }
            else
            {

                // Non-safe submodules skip the F-parameters completely. Only the channel types are
                // checked, and the hash covers only the type bytes.
                IODataInternal ioData = new IODataInternal();
                ioData.InitData(IoData);

                Validate(ioData, out md5Hash);

                byte[] xmlData = CreateXmlData(nativeDesc, submoduleID, deviceName, sddFileName, ioData);
                uint crc = crcCalculator.CalculateEther32Crc(0, xmlData);

                CreateFiles(sddPath, xmlData, crc);
            }

            return md5Hash;
        }

        /// <summary>
        /// Überprüft einen String auf eine gültigen Dateinamen
        /// </summary>
        /// <param name="filename">Zeichenkette die auf gültigen Dateinamen überprüft wird</param>
        /// <returns>liefert wahr wenn ein gültiger Dateiname ist</returns>
        private bool CheckValidFileName(string filename)
        {
            // Any exception from the FileInfo constructor, for example one caused by illegal path
            // characters, marks the string as invalid. Null or empty input is invalid without
            // trying it.
            bool result;
            if (!String.IsNullOrEmpty(filename))
            {

                try
                {
                    new FileInfo(filename);
                    result = true;
                }
                catch (Exception)
                {
                    result = false;
                }
            }
            else
            {
                return false;
            }

            return result;
        }

        /// <summary>
        /// All argument and application errors of this class are created through ExceptionFactory.
        /// </summary>
        internal GSDMLConverterArgException CreateArgEx()
        {
            return ExceptionFactory.CreateArgEx();
        }

        internal GSDMLConverterAppException CreateAppEx(ErrorID errorID)
        {
            return ExceptionFactory.CreateAppEx(errorID);
        }

        #endregion

        #region Xml-Serialisierung methods

        /// <summary>
        /// Schreibt die XML-Daten nach sddFileName
        /// und eine CRC Datei dazu.
        /// </summary>
        /// <param name="sddFileName">Zielpfad der SafetyDescriptionFile.</param>
        /// <param name="xmlData">XML-Daten im sddFileNme.</param>
        /// <param name="fileCRC">Checksumme von sddFileName.</param>
        private void CreateFiles(string sddFileName, byte[] xmlData, uint fileCRC)
        {

            // CRC file handling: both files get the same base path, the XML is written first and
            // then the CRC file. Any exception from either step becomes FileCreateError, and the
            // whole directory is then removed by GenerateDevice's handler.
            try
            {
                // SDD-File erzeugen
                using (FileStream sddFile = new FileStream(sddFileName, FileMode.Create, FileAccess.Write))
                {
                    // FileMode.Create replaces an XML file left by an earlier call with the same
                    // name.
                    sddFile.Write(xmlData, 0, xmlData.Length);
                    sddFile.Flush();
                    sddFile.Close();
                }
                
                // CRC-File erzeugen
                using (FileStream crcFile = new FileStream(sddFileName + ".crc", FileMode.OpenOrCreate, FileAccess.Write))
                using (BinaryWriter writer = new BinaryWriter(crcFile))
                {
                    // BinaryWriter writes the uint as exactly 4 bytes, little-endian.
                    writer.Write(fileCRC);
                    writer.Flush();
                    writer.Close();
                }
            }
            catch
            {
                throw CreateAppEx(ErrorID.FileCreateError);   
            }
        }

        /// <summary>
        /// Der XmlSerializer serialisiert das XML anhand seiner Attribute aus dem XmlUserData.
        /// </summary>
        /// <param name="nativeDesc">Pfad und Name der NativeDescription-Datei.</param>
        /// <param name="submoduleID">Sub-Modul-ID.</param>
        /// <param name="deviceName">Name des Safe-Submoduls außerhalb einer Datei.</param>
        /// <param name="fParamData">Parameterdaten</param>
        /// <param name="ioData">Konfigurationsdaten.</param>
        /// <returns>die Daten im Xml-Format als Bytearray.</returns>
        internal byte[] CreateSafeXmlData(string nativeDesc, string submoduleID, string deviceName, string sddFileName, FParameterRecordDataInternal fParamData, IODataInternal ioData)
        {
            // Safe variant: SDDBuilder also receives this converter and the F-parameter snapshot
            // besides the IO snapshot, and the result is serialized by the overload below.
            string creatorInfo = GetCreatorInfo();

            SDDBuilder sddBuilder = new SDDBuilder(this);

            var safetyFacet = sddBuilder.CreateSafeXML(nativeDesc, submoduleID, deviceName, sddFileName, creatorInfo, fParamData, ioData);

            return CreateXmlData(safetyFacet);
        }


        /// <summary>
        /// Der XmlSerializer serialisiert das XML anhand seiner Attribute aus dem XmlUserData.
        /// </summary>
        /// <param name="nativeDesc">Pfad und Name der NativeDescription-Datei.</param>
        /// <param name="submoduleID">Sub-Modul-ID.</param>
        /// <param name="deviceName">Name des Safe-Submoduls außerhalb einer Datei.</param>
        /// <param name="ioData">Konfigurationsdaten.</param>
        /// <returns>die Daten im Xml-Format als Bytearray.</returns>
        internal byte[] CreateXmlData(string nativeDesc, string submoduleID, string deviceName, string sddFileName, IODataInternal ioData)
        {
            // Plain variant: the same as the safe one, but SDDBuilder.CreateXML gets no
            // F-parameters.
            string creatorInfo = GetCreatorInfo();

            SDDBuilder sddBuilder = new SDDBuilder(this);

            var safetyFacet = sddBuilder.CreateXML(nativeDesc, submoduleID, deviceName, sddFileName, creatorInfo, ioData);

            return CreateXmlData(safetyFacet);
            
        }

        /// <summary>
        /// Erzeugt ein Byte-Array aus dem übergebenen Xml-Objekt.
        /// </summary>
        /// <param name="safetyFacet">Xml-Objekt</param>
        /// <returns>Das serialisierte Xml-Objekt.</returns>
        internal byte[] CreateXmlData(safety_device_facet safetyFacet)
        {
            // XmlSerializer writes the object graph of safety_device_facet to memory. The
            // resulting bytes are both what gets hashed by CRC and what goes to disk, so they must
            // not be re-encoded afterwards.
            MemoryStream memStream = new MemoryStream();
            XmlSerializer xmlSerializer = new XmlSerializer(typeof(safety_device_facet));
            xmlSerializer.Serialize(memStream, safetyFacet);

            byte[] xmlData = memStream.ToArray();


            return xmlData;
        }

        /// <summary>
        /// Retourniert die Versions-Info des Creators.
        /// </summary>
        private string GetCreatorInfo()
        {
            Assembly assembly = Assembly.GetAssembly(this.GetType());
            AssemblyName assemblyName = assembly.GetName();

            string creatorInfo = String.Format("{0}, V{1}", assemblyName.Name, assemblyName.Version);
            return creatorInfo;
        }

        #endregion

        #region Check methods

        /// <summary>
        /// Berechnet MD5Hash aus IO-Config
        /// </summary>
        /// <param name="md5Hash">MD5Hash der IO-Config</param>
        private void Validate(IODataInternal ioData, out string md5Hash)
        {
            // Non-safe hash input: one byte per channel type, inputs then outputs. For example,
            // two inputs and one output give 3 bytes, which CreateMD5String turns into 32 hex
            // characters. Each channel is checked before hashing, and the first invalid one
            // throws.
            List<byte> allBytes = ioData.GetIOConfigBytes();

            foreach (IODataItem ioDataItem in ioData.Inputs)
            {
                CheckIODataItem(ioDataItem);
            }
            foreach (IODataItem ioDataItem in ioData.Outputs)
            {
                CheckIODataItem(ioDataItem);
            }

            md5Hash = CreateMD5String(allBytes.ToArray());
        }

        /// <summary>
        /// Überprüft die Werte von ItemDataItem
        /// </summary>
        /// <param name="item">der zu prüfende ItemDataItem</param>
        private void CheckIODataItem(IODataItem item)
        {
            // Only the listed fixed-size types and the two string types are accepted for non-safe
            // channels. Any other value, including the F-message trailers, throws
            // GSDDataVersionInvalidChannelError.
            switch (item.DataType)
            {
                case IoDataType.Integer8:
                case IoDataType.Integer16:
                case IoDataType.Integer32:
                case IoDataType.Unsigned8:
                case IoDataType.Unsigned16:
                case IoDataType.Unsigned32:
                case IoDataType.FloatingPoint32:
                case IoDataType.TimeOfDayWithDateIndication:
                case IoDataType.FloatingPoint64:
                case IoDataType.Date:
                case IoDataType.TimeOfDayWithoutDateIndication:
                case IoDataType.TimeDifferenceWithDateIndication:
                case IoDataType.TimeDifferenceWithoutDateIndication:
                case IoDataType.Integer64:
                case IoDataType.Unsigned64:
                case IoDataType.NetworkTime:
                case IoDataType.NetworkTimeDifference:
                case IoDataType.FloatingPoint32Unsigned8:
                case IoDataType.Unsigned8Unsigned8:
                    break;

                case IoDataType.VisibleString:
                case IoDataType.OctetString:
                    // Strings have no fixed size, so they need an explicit, non-zero Length.
                    // GetByteLength returns that Length for them.
                    if (!item.LengthSpecified || item.Length == 0)
                    {
                        throw CreateAppEx(ErrorID.GSDDataVersionInvalidChannelError);
                    }
                    break;

                default:
                    throw CreateAppEx(ErrorID.GSDDataVersionInvalidChannelError);
            }
        }

        /// <summary>
        /// Überprüft die Werte von ItemDataItem
        /// </summary>
        /// <param name="item">der zu prüfende ItemDataItem</param>
        private void CheckSafeIODataItem(IODataItem item)
        {
            // Safe channels allow a narrower set: for example, Integer8, the 64-bit and the time
            // types are refused, while the two F-message trailer types are allowed.
            switch (item.DataType)
            {
                case IoDataType.Integer16:
                case IoDataType.Integer32:
                case IoDataType.Unsigned8:
                case IoDataType.Unsigned16:
                case IoDataType.Unsigned32:
                case IoDataType.FloatingPoint32:
                case IoDataType.FloatingPoint32Unsigned8:
                case IoDataType.Unsigned8Unsigned8:
                case IoDataType.FMessageTrailer4Byte:
                case IoDataType.FMessageTrailer5Byte:
                    TestHelper.DoNothingButRespectCodingRules();
                    break;
                
                default:
                    throw CreateAppEx(ErrorID.GSDDataVersionInvalidChannelError);
            }

            // Unsigned8, Unsigned16 and Unsigned32 are valid on a safe channel only as bit fields,
            // and every other accepted type only as a plain value. So Unsigned8 without UseAsBits
            // throws, and so does Integer16 with it.
            if(item.UseAsBits)
            {
                switch (item.DataType)
                {
                    case (IoDataType.Unsigned8):
                    case (IoDataType.Unsigned16):
                    case (IoDataType.Unsigned32):
                        TestHelper.DoNothingButRespectCodingRules();
                        break;

                    default:
                        throw CreateAppEx(ErrorID.GSDDataVersionInvalidChannelError);
                }
            }
            else
            {
                switch (item.DataType)
                {
                    case (IoDataType.Unsigned8):
                    case (IoDataType.Unsigned16):
                    case (IoDataType.Unsigned32):
                        throw CreateAppEx(ErrorID.GSDDataVersionInvalidChannelError);
                    default:
                        TestHelper.DoNothingButRespectCodingRules();
                        break;
                }
            }
        }

        /// <summary>
        /// Überprüft die Werte von fParams und ioData
        /// </summary>
        /// <param name="fParams">FParameterRecordDataInternal</param>
        /// <param name="ioData">IODataInternal</param>
        /// <param name="md5Hash">md5Hash der IO-Config</param>
        private void ValidateSafe(FParameterRecordDataInternal fParams, IODataInternal ioData, out string md5Hash)
        {
            // FParameterRecordData validieren   
            CheckFParam(fParams.CheckiPar);
            // Each F-parameter must pass its range or enum check, otherwise InvalidProperty is
            // raised. The overload called depends on whether the property is a RangeParameter or
            // an AbstractEnumParameter.
            CheckFParam(fParams.Sil);
            CheckFParam(fParams.CrcLength);
            CheckFParam(fParams.BlockID);
            CheckFParam(fParams.SourceAdd);
            CheckFParam(fParams.DestAdd);
            CheckFParam(fParams.WdTime);
            CheckFParam(fParams.ParCRC);
            CheckFParam(fParams.ParVersion);
            // iParCRC is range-checked only when it is specified. When it is not, IParCRCInBlockId
            // must be false, otherwise FBlockIdIParCRCError is raised.
            if (fParams.iParCRCSpecified)
            {
                CheckFParam(fParams.iParCRC);
            }
            else
            {
                if (FParameterRecordDataInternal.IParCRCInBlockId(fParams))
                {
                    throw CreateAppEx(ErrorID.FBlockIdIParCRCError);
                }
                else
                    TestHelper.DoNothingButRespectCodingRules();
            }

            // BlockID and ParVersion are bit fields, so their Max must also fit into their
            // declared bit length.
            CheckBitField(fParams.BlockID);
            CheckBitField(fParams.ParVersion);

            #region Checksummen der F-Parameter
            
            // The descriptor CRC computed from the snapshot must equal the ParamDescCRC it
            // carries, and CRC1 over the values must equal ParCRC's default value. Either mismatch
            // aborts before the IO data is examined.
            ushort fParamDescCrc = FParameterCRC.CreateFParameterDescCRC(fParams);
            if (fParamDescCrc != fParams.ParamDescCRC)
            {
                throw CreateAppEx(ErrorID.FParameterDescCRCError);
            }

            ushort fParamValueCrc = FParameterCRC.CreateCRC1(fParams);
            if (fParamValueCrc != fParams.ParCRC.DefaultValue)
            {
                throw CreateAppEx(ErrorID.FParameterCRCError);
            }
            #endregion
            // IO-Daten validieren
            foreach (IODataItem ioDataItem in ioData.Inputs)
            {
                CheckSafeIODataItem(ioDataItem);
            }
            foreach (IODataItem ioDataItem in ioData.Outputs)
            {
                CheckSafeIODataItem(ioDataItem);
            }

            #region Prüfung der IOStructureDesc
            // Only structure-description versions 1 and 2 are accepted. With version 1 the stored
            // CRC must fit into 16 bits, so 0x10000 fails while 0xFFFF passes.
            if (ioData.IoStructureDescVersion != IOStructureDesc.VERSION1 && ioData.IoStructureDescVersion != IOStructureDesc.VERSION2)
            {
                throw CreateAppEx(ErrorID.FIOStructureDescVersionError);
            }

            if ((ioData.IoStructureDescVersion == IOStructureDesc.VERSION1) && (ioData.IoStructureDescCRC > 0xffff))
            {
                throw CreateAppEx(ErrorID.FIOStructureDescCRCValueRange);
            }

            IOStructureDesc ioStructDesc = new IOStructureDesc(ioData);

            // The description built from the IO data must be compatible with its own version,
            // otherwise the channel error is raised.
            if (!ioStructDesc.CheckCompatible(ioStructDesc.Version))
                throw CreateAppEx(ErrorID.GSDDataVersionInvalidChannelError);

            // Checksumme berechnen und Vergleich mit ioData.IOStructureDescCRC
            uint ioStructDescCRC = IOStructureDescCRC.CreateCRC(ioStructDesc);
            // The CRC recomputed from the IO structure must equal the one supplied with the IO
            // data. That recomputed value is also hashed below.
            if (ioStructDescCRC != ioData.IoStructureDescCRC)
            {
                throw CreateAppEx(ErrorID.FIOStructureDescCRCError);
            }

            #endregion

            // Safe hash input is the type bytes followed by the descriptor CRC (2 bytes), the
            // value CRC (2 bytes) and the structure CRC (4 bytes), each in the machine's byte
            // order from BitConverter. Two inputs and one output therefore give 3 + 8 = 11 bytes.
            List<Byte> allBytes = ioData.GetIOConfigBytes();

            // Fügt die F-Parameter in die Liste
            allBytes.AddRange(BitConverter.GetBytes(fParamDescCrc));
            // Changing the order or the width of these appended values changes every hash
            // produced.
            allBytes.AddRange(BitConverter.GetBytes(fParamValueCrc));
            allBytes.AddRange(BitConverter.GetBytes(ioStructDescCRC));

            md5Hash = CreateMD5String(allBytes.ToArray());
        }

        private void CheckBitField(RangeParameter<UInt16> rangeParameter)
        {
            // The conditions passed to ExceptionFactory.Assert require a bit field with fewer than
            // 16 bits and Min <= DefaultValue <= Max.
            ExceptionFactory.Assert(rangeParameter.BitField != null && rangeParameter.BitLength < 2 * BITS);
            ExceptionFactory.Assert(rangeParameter.Min <= rangeParameter.DefaultValue && rangeParameter.DefaultValue <= rangeParameter.Max);
            ExceptionFactory.Assert(rangeParameter.Min <= rangeParameter.Max);
            // The largest value the bit field can hold. For example, BitLength 3 gives (1 << 3) -
            // 1 = 7, so Max 8 raises InvalidProperty while Max 7 passes.
            int maxBitValue = (1 << (int)rangeParameter.BitLength) - 1;
            if(rangeParameter.Max > maxBitValue)
                throw CreateAppEx(ErrorID.InvalidProperty);
        }

        private void CheckFParam<T>(RangeParameter<T> rangeParameter) where T : IComparable<T>, IConvertible
        {
            // A range parameter is valid when Min <= Max and DefaultValue lies in [Min, Max], both
            // ends included. Equal Min, Max and default are allowed.
            if(rangeParameter.Min.CompareTo(rangeParameter.Max) <= 0
                && rangeParameter.DefaultValue.CompareTo(rangeParameter.Min) >= 0
                && rangeParameter.DefaultValue.CompareTo(rangeParameter.Max) <= 0)
            {
                return;
            }
            else
                throw CreateAppEx(ErrorID.InvalidProperty);
        }

        private void CheckFParam<T>(AbstractEnumParameter<T> enumParameter) where T : struct, IComparable, IFormattable, IConvertible
        {
            // An enum parameter needs a non-empty list of allowed values that contains the
            // default, and every allowed value must have a non-null symbol.
            if (enumParameter.AllowedValues == null || enumParameter.AllowedValues.Count <= 0 || !enumParameter.AllowedValues.Contains(enumParameter.DefaultValue))
                throw CreateAppEx(ErrorID.InvalidProperty);
            
            foreach (T current in enumParameter.AllowedValues)
            {
                if (enumParameter.GetSymbol(current) == null)
                    throw CreateAppEx(ErrorID.InvalidProperty);
            }
        }
        #endregion

        /// <summary>
        /// Berechnet md5Hash des übergebenen byte-Arrays und gibt ihn als hexadezimal-String zurück.
        /// </summary>
        /// <param name="bytes">übergebenes byte-Array</param>
        /// <returns>md5Hash des byte-Arrays</returns>
        static internal string CreateMD5String(byte[] bytes)
        {
            // MD5 gives 16 bytes, and "X2" formats each as two upper-case hex digits, so the
            // result is always 32 characters.
            MD5 md5 = MD5.Create();
            byte[] byteHash = md5.ComputeHash(bytes);
            StringBuilder strBuilder = new StringBuilder();

            foreach (byte b in byteHash)
            {
                strBuilder.AppendFormat("{0:X2}", b);
            }

            string md5Hash = strBuilder.ToString();

            return md5Hash;
        }

        public void CleanUp()
        {
            // Removes the temp directory and every file generated by this instance, so paths
            // handed out through fileRefs no longer exist afterwards.
            DeleteTempDirectory();
        }

        private void DeleteTempDirectory()
        {
            // The finally block clears _tempPath even when Directory.Delete throws, so the next
            // GenerateDevice creates a new directory instead of reusing a half-deleted one. A path
            // that no longer exists is simply forgotten.
            if (!String.IsNullOrEmpty(_tempPath))
            {
                try
                {
                    if (Directory.Exists(_tempPath))
                    {
                        Directory.Delete(_tempPath, true);
                    }
                    else
                        TestHelper.DoNothingButRespectCodingRules();
                }
                finally
                {
                    _tempPath = null;
                }
            }
            else
                TestHelper.DoNothingButRespectCodingRules();
        }
    }

    /// <summary>
    /// implementiert IIoData
    /// </summary>
    [ConditionalActivateMessages("AP.Safety")]
    class IOData : IIoData
    {
        /// <summary>
        /// Public, mutable container that callers fill. Its lists are created once and cannot be
        /// replaced, only modified.
        /// </summary>
        public uint IoStructureDescCRC { get; set; }

        public byte IoStructureDescVersion { get; set; }

        public IDataItemList Inputs { get; private set; }

        public IDataItemList Outputs { get; private set; }


        /// <summary>constructor </summary>
        internal IOData()
        {
            // Both lists start empty. IODataInternal.InitData later expects each of their entries
            // to be an IODataItem, and an entry of another type would fail the foreach cast.
            Inputs = new IODataList();
            Outputs = new IODataList();
        }
    }

    /// <summary>
    /// Datenklasse zu den IO-Daten für GSD
    /// </summary>
    [ConditionalActivateMessages("AP.Safety")]
    class IODataInternal
    {
        /// <summary>
        /// Internal snapshot used for validation, hashing and XML building. It gets its values only
        /// through InitData.
        /// </summary>
        public uint IoStructureDescCRC { get; set; }

        public byte IoStructureDescVersion { get; set; }

        /// <summary>
        /// IO-Daten vom Master-Channel
        /// </summary>
        public IODataList Inputs { get; private set; }

        /// <summary>
        /// IO-Daten zum Master-Channel
        /// </summary>
        public IODataList Outputs { get; private set; }

        /// <summary>constructor </summary>
        internal IODataInternal()
        {
            Inputs = new IODataList();
            Outputs = new IODataList();
        }
                    
        /// <summary>
        /// Generiert die Bytes der im IOData definierten ItemsDataItems.
        /// </summary>
        /// <returns>IOConfigBytes</returns>
        internal List<Byte> GetIOConfigBytes()
        {
            // The cast takes the numeric value of each IoDataType as one byte, inputs first and
            // then outputs. This list is the common start of both hash inputs.
            List<Byte> allBytes = new List<byte>();

            foreach (IODataItem item in Inputs)
            {
                allBytes.Add((byte)item.DataType);
            }
            foreach (IODataItem item in Outputs)
            {
                allBytes.Add((byte)item.DataType);
            }

            return allBytes;

        }

        /// <summary>
        /// Initialisiert das Objekt
        /// </summary>
        /// <param name="other">die Quelle für die Daten</param>
        internal void InitData(IIoData other)
        {
            // Copies the structure values and builds new IODataItem instances for every channel,
            // keeping their order, so the snapshot shares no item objects with the source.
            IoStructureDescCRC = other.IoStructureDescCRC;
            IoStructureDescVersion = other.IoStructureDescVersion;
            foreach (IODataItem dataItem in other.Inputs)
            {
                IODataItem newDataItem = new IODataItem();
                newDataItem.InitData(dataItem);

                Inputs.Add(newDataItem);
            }
            foreach (IODataItem dataItem in other.Outputs)
            {
                IODataItem newDataItem = new IODataItem();
                newDataItem.InitData(dataItem);
                Outputs.Add(newDataItem);
            }
        }
    }

    /// <summary>
    /// Datenklasse zu einer IO-Data Einheit für GSD
    /// </summary>
    [ConditionalActivateMessages("AP.Safety")]
    class IODataItem : IDataItem
    {
        /// <summary>
        /// uint here, so BitLength multiplies without a signed conversion.
        /// </summary>
        private const uint BITS = 8; // number of bits in a byte

        public IoDataType DataType { get; internal set; }
        public bool UseAsBits { get; internal set; }
        public string TextID { get; internal set; }
        public bool LengthSpecified { get; internal set; }
        public ushort Length { get; internal set; }

        /// <summary>
        /// Maps a bit offset to a text ID. Entries are added through AddBitDataItem.
        /// </summary>
        internal Dictionary<Byte, String> BitItems { get; private set; }

        internal IODataItem()
        {
            BitItems = new Dictionary<Byte, String>();
        }

        /// <summary>
        /// Initialisiert das Objekt
        /// </summary>
        /// <param name="other">die Quelle</param>
        public void InitData(IODataItem other)
        {
            DataType = other.DataType;
            UseAsBits = other.UseAsBits;
            TextID = other.TextID;
            LengthSpecified = other.LengthSpecified;
            Length = other.Length;
            // The dictionary is copied, so later AddBitDataItem calls on the source leave this
            // copy unchanged.
            BitItems = new Dictionary<Byte, String>(other.BitItems);
        }

        /// <summary>
        /// Trägt in die BitItems den Bitindex und die textID ein.
        /// </summary>
        /// <param name="bitOffset">Bitoffset des Bits innerhalb des Bitarrays.</param>
        /// <param name="textID">TextID des Bits</param>
        public void AddBitDataItem(byte bitOffset, string textID)
        {
            // The indexer overwrites, so a second text for the same offset replaces the first
            // without an error.
            BitItems[bitOffset] = textID;
        }

        /// <summary>
        /// Die Bitlänge des IODataItem.
        /// </summary>
        internal uint BitLength
        {
            // For example, Unsigned16 is 2 bytes and so gives 16 bits, and an OctetString of
            // Length 3 gives 24 bits. Types without a size throw through GetByteLength.
            get { return GetByteLength(this) * BITS; }
        }

        /// <summary>
        /// Liefert die Bytelänge bzw den default-Wert der Bytelänge des IODataItem.
        /// </summary>
        /// <param name="ioDataItem"></param>
        /// <returns>Die Bytelänge des IODataItem.</returns>
        internal static ushort GetByteLength(IODataItem ioDataItem)
        {
            // Fixed sizes in bytes per type. Only the string types take their size from Length,
            // and any type not listed raises the internal error exception.
            switch (ioDataItem.DataType)
            {
                case IoDataType.Integer8:
                case IoDataType.Unsigned8:
                    return 1;

                case IoDataType.Integer16:
                case IoDataType.Unsigned16:
                case IoDataType.Unsigned8Unsigned8:
                    return 2;

                case IoDataType.FloatingPoint32:
                case IoDataType.Integer32:
                case IoDataType.Unsigned32:
                case IoDataType.TimeOfDayWithoutDateIndication:
                case IoDataType.TimeDifferenceWithoutDateIndication:
                case IoDataType.FMessageTrailer4Byte:
                    return 4;

                case IoDataType.FloatingPoint32Unsigned8:
                case IoDataType.FMessageTrailer5Byte:
                    return 5;

                case IoDataType.TimeOfDayWithDateIndication:
                case IoDataType.TimeDifferenceWithDateIndication:
                    return 6;

                case IoDataType.Date:
                    return 7;

                case IoDataType.FloatingPoint64:
                case IoDataType.Integer64:
                case IoDataType.Unsigned64:
                case IoDataType.NetworkTime:
                case IoDataType.NetworkTimeDifference:
                    return 8;

                case IoDataType.VisibleString:
                case IoDataType.OctetString:
                    // For strings this is the caller-supplied Length. CheckIODataItem ensures it
                    // is specified and non-zero on the non-safe path.
                    return (ushort)ioDataItem.Length;

                default:
                    throw new GSDMLConverterInternalErrorException();
            }
        }
    }

}
