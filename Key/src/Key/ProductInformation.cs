// Missing vendor code (Key), written for this build with only the members that parts 190, 196 and 230 use; not the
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
            get { return string.IsNullOrEmpty(ProductName) ? OperationMode : ProductName + " " + OperationMode; }
        }
    }
}
