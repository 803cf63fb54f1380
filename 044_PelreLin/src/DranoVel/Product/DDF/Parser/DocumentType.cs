using System.Xml.XPath;

namespace PelreLin.DranoVel.Product.DDF.Parser
{
    /// <summary>
    /// Unknown is -1, so a cast from any of the known values 0 to 3 never gives Unknown.
    /// </summary>
    public enum DocumentType
    {
        /// <summary>
        /// Product specification files, with extension of .help.xml
        /// </summary>
        Productspecification,

        /// <summary>
        /// Document with .esi.xml extention
        /// </summary>
        Esi,

        /// <summary>
        /// ODVA EDS file with extension of .eds.inc
        /// </summary>
        Eds,

        /// <summary>
        /// ODVA GSD file with extension .gsd.inc
        /// </summary>
        Gsd,

        Unknown = -1
    }
}
