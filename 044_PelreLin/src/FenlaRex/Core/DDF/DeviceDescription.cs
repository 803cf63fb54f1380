/*
 * Carries one device's identification, DDF parser and port list, which DeltaDDFReader fills after
 * reading a DDF. The three string properties query the parser on every access, each reading one
 * attribute of the product appearance element for the stored DDF version in US English, so nothing
 * is cached.
 */
using System.Collections.Generic;
using PelreLin.DranoVel.Configuration.CommonModel;
using PelreLin.DranoVel.Product.DDF;
using PelreLin.DranoVel.Product.DDF.Parser;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.Devices.Interface;

namespace PelreLin.FenlaRex.Core.DDF
{
    /// <summary>
    /// This class is used to contain the information of the DDF and <see cref="IDiaDeviceIdentification"/>.
    /// </summary>
    public class DeviceDescription : IDiaDeviceDescription
    {
        public IDiaDeviceIdentification Id { get; internal set; }
        public Parser Parser { get; set; }
        public List<IPort> PortList { get; set; } = new List<IPort>();

        internal DeviceDescription(IDiaDeviceIdentification id)
        {
            // Keeps the result of id.Clone() rather than the passed instance; a null id throws
            // here.
            Id = id.Clone();
        }

        /// <summary>
        /// XPath shared by all three properties below; only the attribute name differs between
        /// them.
        /// </summary>
        private static readonly string PRODUCT_APPEAR_PATH = "//Product//OrigVersion//ProdAppear";
        private static readonly string PRODUCT_WIDTH = "ProdWidth";
        private static readonly string PRODUCT_CURRENT_CONSUMPTION = "CurrentConsumption";
        private static readonly string PRODUCT_EXT_CURRENT_CONSUMPTION = "ExtCurrentConsumption";

        public string ModuleWidth
        {
            get
            {
                // Without a parser the getter yields an empty string; with one, the result is
                // whatever the out parameter holds, since the call's return value is ignored.
                if (Parser == null) return string.Empty;
                Parser.GetValueofAttrByXpath(Id.DDFVersion, PRODUCT_APPEAR_PATH, 
                    PRODUCT_WIDTH, out string result, LanguageType.en_us);
                return result;
            }
        }

        public string CurrentConsumption
        {
            get
            {
                if (Parser == null) return string.Empty;
                Parser.GetValueofAttrByXpath(Id.DDFVersion, PRODUCT_APPEAR_PATH,
                    PRODUCT_CURRENT_CONSUMPTION, out string result, LanguageType.en_us);
                return result;
            }
        }

        public string ExtCurrentConsumption
        {
            get
            {
                if (Parser == null) return string.Empty;
                Parser.GetValueofAttrByXpath(Id.DDFVersion, PRODUCT_APPEAR_PATH,
                    PRODUCT_EXT_CURRENT_CONSUMPTION, out string result, LanguageType.en_us);
                return result;
            }
        }
    }
}
