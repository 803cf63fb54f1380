// Missing vendor code (Key), written for this build with only the members that parts 190, 194, 196 and 230 use; not the
// vendor's own library. The vendor's key check is not known here: no key is ever accepted.
namespace Key
{
    /// <summary>A product (edition) that a licence key can unlock.</summary>
    public class ProductInformation
    {
        public ProductInformation(string orderCode, string productName, string operationMode)
        {
            OrderCode = orderCode;
            ProductName = productName;
            OperationMode = operationMode;
        }

        /// <summary>
        /// A product whose licence name is computed on first use (added for 194, which names its editions this way).
        /// </summary>
        public ProductInformation(string orderCode, string productName, string operationMode, System.Func<string> licenseNameInitializer)
            : this(orderCode, productName, operationMode)
        {
            _licenseNameInitializer = licenseNameInitializer;
        }

        readonly System.Func<string> _licenseNameInitializer;
        string _licenseName;

        /// <summary>The products a key of this program may unlock.</summary>
        public static ProductInformation[] Produtos { get; set; } = new ProductInformation[0];

        /// <summary>The order code; empty for the edition that needs no key.</summary>
        public string OrderCode { get; }

        public string ProductName { get; }

        /// <summary>The edition (operation mode), e.g. "Lite" or "Professional".</summary>
        public string OperationMode { get; }

        /// <summary>The name of the licence: product and edition, e.g. "Tool Lite".</summary>
        public string LicenseName
        {
            get
            {
                if (_licenseNameInitializer != null)
                    return _licenseName ?? (_licenseName = _licenseNameInitializer());
                return string.IsNullOrEmpty(ProductName) ? OperationMode : ProductName + " " + OperationMode;
            }
        }
    }
}
