/*
 * Collects the element names, attribute names and XPath strings used to read a product description
 * XML, such as the Communication section, its OrigVersion child and the product identity fields.
 * The XPath constants use the descendant axis at each step, so "//Product//OrigVersion//ProdIdent"
 * finds ProdIdent at any depth below those elements. The class has no access modifier, so it is
 * internal to the assembly.
 */
using System;

namespace PelreLin.DranoVel.Product.DDF.Parser
{
    class DDFDefine
    {
        public static readonly string PRODUCT = "Product";
        public static readonly string PARAMETER = "Parameter";
        public static readonly string COMMUNICATION = "Communication";
        public static readonly string REGISTER = "Register";
        public static readonly string EXCEPTION = "Exception";
        public static readonly string USER_DEFINE = "UserDefine";

        public static readonly string ORIGINAL_VERSION = "OrigVersion";
        public static readonly string VERSION = "Version";
        public static readonly string INSTALL_LIMIT = "InstallLimit";
        public static readonly string PRODUCT_IDENTITY = "ProdIdent";
        public static readonly string FIRMWARE_VERSION = "FWVer";
        public static readonly string CURRENT_FIRMWARE_VERSION = "CurrentFWVer";
        public static readonly string PRODUCT_CLASS = "ProdClass";
        public static readonly string PRODUCT_CODE = "ProdCode";

        public static readonly string PRODIDENT_XPATH = "//Product//OrigVersion//ProdIdent";
        public static readonly string COMMUNICATION_XPATH = "//Communication";
    }
}
