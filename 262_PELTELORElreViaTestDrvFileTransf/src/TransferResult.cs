/*
 * Holds the outcome of one transfer between a host path and a target path and renders it as an
 * escaped HTML table row, in the column order of HtmlTableHeader. Instances come only from the two
 * factory methods, which fix the direction label. A null or empty error counts as success.
 */
using System;
using System.IO;
using System.Xml;

namespace PELTELOR.ElreVia.TestDrvFileTransfer
{
    class TransferResult
    {
        internal readonly string TransferDirection;
        internal readonly string HostPath;
        internal readonly string TargetPath;
        internal readonly string Error;

        private TransferResult(string transferDirection, string hostPath, string targetPath, string error = null)
        {
            this.TransferDirection = transferDirection;
            this.HostPath = hostPath;
            this.TargetPath = targetPath;
            this.Error = error;
        }

        internal static TransferResult CreateDownloadResult(string hostPath, string targetPath, string error = null)
        {
            return new TransferResult("Download", hostPath, targetPath, error);
        }

        internal static TransferResult CreateUploadResult(string hostPath, string targetPath, string error = null)
        {
            return new TransferResult("Upload", hostPath, targetPath, error);
        }

        /// <summary>
        /// Null and empty both count as no error, so the factories' default null means success.
        /// </summary>
        internal bool HasError => !String.IsNullOrEmpty(Error);

        internal string AsHtmlTableRow
        {
            get
            {
                // The Result cell shows the error text, or "Succeeded" when there is none; every
                // cell passes through the escaper.
                return "<tr><td>" + EscapeXmlSpecialChars(TransferDirection)
                    + "</td><td>" + EscapeXmlSpecialChars(HostPath)
                    + "</td><td>" + EscapeXmlSpecialChars(TargetPath)
                    + "</td><td>" + EscapeXmlSpecialChars(HasError ? Error : "Succeeded")
                    + "</td></tr>";
            }
        }

        internal static string HtmlTableHeader
        {
            get
            {
                return "<tr><th>Transfer direction</th>"
                    + "<th>Host path</th>"
                    + "<th>Target path</th>"
                    + "<th>Result</th></tr>";
            }
        }

        /// <summary>
        /// XmlTextWriter.WriteString escapes markup characters, for example a&lt;b becomes
        /// a&amp;lt;b. The flush is needed before reading the StringWriter, or buffered text would
        /// be missing.
        /// </summary>
        private static string EscapeXmlSpecialChars(string st)
        {
            using (StringWriter stringWriter = new StringWriter())
            using (XmlTextWriter xmlWriter = new XmlTextWriter(stringWriter))
            {
                xmlWriter.WriteString(st);
                xmlWriter.Flush();
                return stringWriter.ToString();
            }
        }
    }
}
