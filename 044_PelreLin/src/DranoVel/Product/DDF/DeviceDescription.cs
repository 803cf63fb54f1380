/*
 * Reads a device description file through a Parser and fixes one version of it at construction.
 * The constructor picks that version, then copies the product identity and description attributes
 * into fields, always in en_us. Later Read* calls ask the same parser for communication,
 * parameter, oscilloscope or monitor content of that version, in a chosen language that defaults
 * to en_us. The parser is owned by the instance and released by Dispose. AsdDdf and VfdDdf only
 * forward their constructors.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using PelreLin.DranoVel.Product.DDF.Parser;

namespace PelreLin.DranoVel.Product.DDF
{
    public class DeviceDescription : IDeviceDescription, IDisposable
    {
        #region string define
        private static readonly string PRODUCT_DESCRIPTION_NAME = "ProdDescrName";
        private static readonly string PRODUCT_BRIEF_NAME = "ProdBriefName";
        private static readonly string PRODUCT_FUNCTION_NAME = "ProdFuncName";
        private static readonly string PRODUCT_CATEGORY = "ProdCate";
        private static readonly string PRODUCT_SERIES = "ProdSeries";
        private static readonly string PRODUCT_SUBSERIES = "ProdSubseries";
        private static readonly string PRODUCT_TYPE = "ProdType";
        private static readonly string PRODUCT_CODE = "ProdCode";
        private static readonly string SERIAL_NUMBER = "SerialNumber";

        //<ddfdoc>
        //  <Product>
        //      <OrigVersion>
        //          <ProdDescr>
        //          <ProdIdent>
        private static readonly string PRODDESCR_XPATH = "//Product//OrigVersion//ProdDescr";
        private static readonly string PRODIDENT_XPATH = "//Product//OrigVersion//ProdIdent";
        //              <ProdFunSup>
        //                  <Monitor>
        // <ddfdoc><Product><OrigVersion><ProdFunSup><Monitor>
        private static readonly string MONITOR_XPATH = "//Product//OrigVersion//ProdFunSup//Monitor";
        //                  <Oscilloscope>
        // <ddfdoc><Product><OrigVersion><ProdFunSup><Oscilloscope>
        private static readonly string OSCILLOSCOPE_XPATH = "//Product//OrigVersion//ProdFunSup//Oscilloscope";
        //          <Communication>
        // <ddfdoc><Communication>
        private static readonly string COMMUNICATION_XPATH = "//Communication";

        /// <summary>
        /// Public placeholder that stays in a field whenever no real value has been assigned to it.
        /// </summary>
        public const string UNKNOWN = "Unknown";
        #endregion

        #region Variable
        /// <summary>
        /// Only the path constructors set this, so it drives HavePath.
        /// </summary>
        private string filePath;
        protected string prodCode;
        protected string prodClass;
        protected string prodSeries;
        private string prodSubseries;
        protected string currentVersion;
        protected int locationType;
        protected string prodType;
        private string serialNumber;
        private string prodDescrName;
        private string prodBriefName;
        private ProductFunction prodFuncName;
        protected ProductCategory prodCate;
        private bool disposedValue;
        #endregion

        /// <summary>
        /// Fills placeholder values without reading any file. Parser stays null here, so the Read
        /// methods cannot be used on such an instance. QIPCode and prodSubseries stay null and
        /// locationType stays 0.
        /// </summary>
        public DeviceDescription()
        {
            this.prodClass = "0000";
            this.prodCode = "0x000000000000";
            this.currentVersion = "01.00.00";
            this.prodSeries = UNKNOWN;
            this.prodType = UNKNOWN;
            this.serialNumber = "0xffff";
            this.prodCate = ProductCategory.Unknown;
            this.prodFuncName = ProductFunction.Unknown;
            this.prodDescrName = UNKNOWN;
            this.prodBriefName = UNKNOWN;
        }
        /// <summary>
        /// False for an instance from the parameterless constructor, or when a null path was passed
        /// in.
        /// </summary>
        public bool HavePath
        {
            get
            {
                return filePath != null;
            }
        }
        public ProductCategory ProductCategory
        {
            get { return this.prodCate; }
        }
        public string ProductClass
        {
            get { return this.prodClass; }
        }
        public string ProductSeries
        {
            get { return this.prodSeries; }
        }
        public string ProductSubseries
        {
            get { return this.prodSubseries; }
        }
        public string QIPCode { get; private set; }
        public string ProductCode
        {
            get { return this.prodCode; }
        }
        public string SerialNumber
        {
            get { return this.serialNumber; }
        }
        public string CurrentVersion
        {
            get { return this.currentVersion; }
        }
        public int LocationType
        {
            get { return this.locationType; }
        }
        public string ProductType
        {
            get { return this.prodType; }
        }
        public ProductFunction ProductFunction
        {
            get { return this.prodFuncName; }
        }
        public string ProductDescription
        {
            get { return this.prodDescrName; }
        }
        public string ProductBriefDescription
        {
            get { return this.prodBriefName; }
        }
        public Parser.Parser Parser { get; private set; }
        /// <summary>
        /// Passes an empty version, which matches only if the file lists an empty version string,
        /// so in practice the newest version is used.
        /// </summary>
        public DeviceDescription(string path) : this(path, "")
        {

        }
        /// <summary>
        /// Does not chain to the parameterless constructor, so any field the parser does not fill
        /// keeps its language default (null or zero), not the placeholders.
        /// </summary>
        public DeviceDescription(string path, string version)
        {
            
            this.filePath = path;
            this.Parser = new Parser.Parser(path);
            List<string> versionList;
            this.Parser.GetAllVersionList(out versionList);
            // Each non-matching entry sets currentVersion to the newest version, and a match
            // overwrites it and stops the loop. Example: the list is ["01.00.00","02.00.00"] and
            // "02.00.00" is requested; the first pass sets the newest, then the second pass
            // matches and breaks. If nothing matches, the newest version is kept. With an empty
            // list the loop never runs and currentVersion stays null.
            foreach (string v in versionList)
            {
                if(v == version)
                {
                    this.currentVersion = version;
                    break;
                }
                else     //  preparation for "v != version"
                {
                    this.Parser.GetNewestVersion(out this.currentVersion);
                }
            }
            // Every read below takes currentVersion, so the version must be chosen before any of
            // them.
            this.Parser.GetProdClassCode(this.currentVersion, out this.prodClass);
            // PRODIDENT Info
            this.Parser.GetValueofAttrByXpath(this.currentVersion,
                                    PRODIDENT_XPATH,
                                    PRODUCT_CODE,
                                    out this.prodCode,
                                    LanguageType.en_us);
            // A local is needed because an auto-property cannot be passed as an out argument.
            string prodQipCode;
            this.Parser.GetQIPCode(this.currentVersion, out prodQipCode);
            this.QIPCode = prodQipCode;
            this.Parser.GetLocationType(this.currentVersion, out this.locationType);
            this.Parser.GetValueofAttrByXpath(this.currentVersion,
                                    PRODIDENT_XPATH, 
                                    SERIAL_NUMBER, 
                                    out this.serialNumber, 
                                    LanguageType.en_us);
            this.Parser.GetValueofAttrByXpath(this.currentVersion,
                                    PRODIDENT_XPATH, 
                                    PRODUCT_TYPE, 
                                    out this.prodType,
                                    LanguageType.en_us);

            // PRODDESCR Info
            this.Parser.GetValueofAttrByXpath(this.currentVersion,
                                    PRODDESCR_XPATH,
                                    PRODUCT_DESCRIPTION_NAME,
                                    out this.prodDescrName,
                                    LanguageType.en_us);
            this.Parser.GetValueofAttrByXpath(this.currentVersion,
                                    PRODDESCR_XPATH,
                                    PRODUCT_BRIEF_NAME,
                                    out this.prodBriefName,
                                    LanguageType.en_us);
            string prodFunc;
            this.Parser.GetValueofAttrByXpath(this.currentVersion,
                                    PRODDESCR_XPATH,
                                    PRODUCT_FUNCTION_NAME,
                                    out prodFunc,
                                    LanguageType.en_us);
            // A null value skips both branches, so prodFuncName keeps the enum value zero.
            if (prodFunc != null)
            {
                // Any text containing "CPU" maps to CPU before normalisation, so extra words
                // around it do not matter.
                if (prodFunc.Contains("CPU"))
                {
                    this.prodFuncName = ProductFunction.CPU;
                }
                else
                {
                    // Normalises the text toward an enum member name. Example: " a b.c " becomes
                    // "ab_c", which is then parsed ignoring case.
                    prodFunc = prodFunc.Trim().Replace(" ", "").Replace(".", "_");
                    // On failure TryParse writes the default value into the field, so the ternary
                    // replaces it with Unknown.
                    this.prodFuncName =
                        Enum.TryParse(prodFunc, true, out this.prodFuncName) == true ?
                        this.prodFuncName : ProductFunction.Unknown;
                }
            }

            string prodFuncCate;
            Parser.GetValueofAttrByXpath(this.currentVersion,
                                        PRODIDENT_XPATH,
                                        PRODUCT_CATEGORY,
                                        out prodFuncCate,
                                        LanguageType.en_us);
            // The order is: dots to underscores, then spaces removed, then ampersands removed.
            // Example: "A & B.C" becomes "A & B_C", then "A&B_C", then "AB_C". A null value stays
            // null through the ?. chain, TryParse returns false, and the result is Unknown.
            this.prodCate = Enum.TryParse(prodFuncCate?.Replace(".", "_")?.Replace(" ", "")?.Replace("&", ""), true, out this.prodCate) == true ?
                            this.prodCate : ProductCategory.Unknown;
            Parser.GetValueofAttrByXpath(this.currentVersion,
                                        PRODIDENT_XPATH,
                                        PRODUCT_SERIES,
                                        out this.prodSeries,
                                        LanguageType.en_us);

            // Get ProdSubseries
            Parser.GetValueofAttrByXpath(this.currentVersion,
                                         PRODIDENT_XPATH,
                                         PRODUCT_SUBSERIES,
                                         out this.prodSubseries,
                                         LanguageType.en_us);
        }
        /// <summary>
        /// Returns the raw Communication element, while ReadCommunicationInfo returns the parser's
        /// structured form.
        /// </summary>
        public XElement ReadCommunicationData()
        {
            return ReadCommunicationData(LanguageType.en_us);
        }
        public XElement ReadCommunicationData(LanguageType languageType)
        {
            XElement content;
            // The version is fixed at construction, so only the language can change between calls.
            Parser.GetNodeContentByXpath(this.currentVersion,
                    COMMUNICATION_XPATH,
                    out content,
                    languageType);
            return content;
        }

        public CommunicationInfo ReadCommunicationInfo()
        {
            return ReadCommunicationInfo(LanguageType.en_us);
        }

        /// <summary>
        /// Goes through a dedicated parser method instead of an XPath.
        /// </summary>
        public CommunicationInfo ReadCommunicationInfo(LanguageType languageType)
        {
            CommunicationInfo content;
            Parser.GetCommunicationInfo(currentVersion,
                    out content, 
                    languageType);
            return content;
        }

        public XElement ReadParameterData()
        {
            return ReadParameterData(LanguageType.en_us);
        }
        /// <summary>
        /// Collects parameter content through the parser's group method, not through a stored
        /// XPath.
        /// </summary>
        public XElement ReadParameterData(LanguageType languageType)
        {
            XElement content;
            Parser.GetAllParamofGroupContent(this.currentVersion, out content, languageType);
            return content;
        }
        public XElement ReadOscilloscopeData()
        {
            return ReadOscilloscopeData(LanguageType.en_us);
        }
        public XElement ReadOscilloscopeData(LanguageType languageType)
        {
            XElement content;
            Parser.GetNodeContentByXpath(this.currentVersion,
                                            OSCILLOSCOPE_XPATH,
                                            out content,
                                            languageType);
            return content;
        }

        public XElement ReadMonitorData()
        {
            return ReadMonitorData(LanguageType.en_us);
        }
        public XElement ReadMonitorData(LanguageType languageType)
        {
            XElement content;
            Parser.GetNodeContentByXpath(this.currentVersion,
                                            MONITOR_XPATH,
                                            out content,
                                            languageType);
            return content;
        }

        #region IDisposable Support
        /// <summary>
        /// disposedValue makes a repeated call do nothing. The parser is released only when
        /// disposing is true and is then set to null, so Read methods must be called before
        /// Dispose.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposedValue)
            {
                if (disposing)
                {
                    if (this.Parser != null)
                    {
                        this.Parser.Dispose();
                        this.Parser = null;
                    }
                }
                this.disposedValue = true;
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            // Tells the garbage collector to skip finalization for this object.
            GC.SuppressFinalize(this);
        }
        #endregion
    }

    /// <summary>
    /// Both constructors end in the base constructor that takes a version. The single-argument one
    /// goes through the base's empty-version overload.
    /// </summary>
    public class AsdDdf : DeviceDescription
    {
        public AsdDdf(string path) : base(path)
        {

        }
        public AsdDdf(string path, string version) : base(path, version)
        {

        }
    }

    public class VfdDdf : DeviceDescription
    {
        /// <summary>
        /// Forwards an empty version through its own two-argument constructor, which ends at the
        /// same base constructor that AsdDdf reaches.
        /// </summary>
        public VfdDdf(string path) : this(path, "")
        {

        }
        public VfdDdf(string path, string version):base(path, version)
        {

        }
    }
}
