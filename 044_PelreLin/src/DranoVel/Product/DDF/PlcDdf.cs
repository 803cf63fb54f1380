/*
 * Extends DeviceDescription for PLC products; the (path, version) constructor, which DDFManager's
 * reflection call uses, also reads the product axis count.
 */
namespace PelreLin.DranoVel.Product.DDF
{
    using PelreLin.DranoVel.Product.DDF.Parser;
    /// <summary>
    /// PLC 類型的 Ddf
    /// </summary>
    public class PlcDdf : DeviceDescription
    {
        /// <summary>
        /// Set only by the two-argument constructor; stays null after the path-only one.
        /// </summary>
        public string ProductAxisNum { get; private set; }

        public PlcDdf(string path) : base(path) 
        {
        }

        public PlcDdf(string path, string version) : base(path, version) 
        {
            string productAxisNum = null;
            this.Parser.GetValueofAttrByXpath(CurrentVersion, "//Product//OrigVersion//ProdDescr", "ProdAxisNum", out productAxisNum, LanguageType.en_us);
            ProductAxisNum = productAxisNum;
        }
    }
}
