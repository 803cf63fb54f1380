/*
 * Supplies a DeviceDescription with fixed identity values for devices whose DDF is not resolved,
 * and reads no file.
 */
namespace PelreLin.DranoVel.Product.DDF
{
    using PelreLin.FenlaRex.Core.Interface;

    public class UnknownDdf : DeviceDescription
    {
        public UnknownDdf() 
        {
            this.prodClass = FenlaRexConst.UNKOWN_DDF_PRODUCT_CLASS;
            this.prodCode = FenlaRexConst.UNKOWN_DDF_PRODUCT_CODE;
            this.currentVersion = FenlaRexConst.UNKOWN_DDF_VERSION;
            this.prodSeries = UNKNOWN;
            this.locationType = 0;
            this.prodType = "Unknown Device";
            this.prodCate = PelreLin.DranoVel.Product.DDF.ProductCategory.Unknown;
        }

        /// <summary>
        /// Ignores both arguments and reuses the parameterless setup, which lets DDFManager build
        /// the Unknown class by reflection.
        /// </summary>
        public UnknownDdf(string path, string version) : this()
        {
        }
    }
}
