using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.LicenseManagement;
using PELTELOR.ElreVia.Utilities;

namespace LicenseManager
{
    /// <summary>
    /// Implements the interface ILicenseActivationContext.
    /// This class stores a list of LicenseIds, an OptionFileName, an url from where to retrieve updates for a specific license, and related license information (firmcode, codemeteractid)
    /// </summary>
    public class LicenseActivationContext :  ILicenseActivationContext
    {
        #region Properties
        /// <summary>
        /// Gets a reference to the url from where to retrieve updates for a specific license
        /// </summary>
        public string Url { get; internal set; }
        /// <summary>
        /// Gets a reference to the OptionFileName
        /// </summary>
        public string TicketId { get; internal set; }
        /// <summary>
        /// Gets a reference to the firm code of the license
        /// </summary>
        public uint FirmCode { get; internal set; }
        /// <summary>
        /// CodeMeter specific: Gets a reference to the codemeter license activation id of the license
        /// </summary>
        public string CodeMeterActId { get; internal set; }
        #endregion

        internal LicenseActivationContext(string stUrl, string stTicketId, uint nFirmCode, string stCodeMeterActId) : this()
        {
            FirmCode = nFirmCode;
            CodeMeterActId = stCodeMeterActId;

            // Ticket ID and activation ID are set to empty when null, so Equals and GetHashCode
            // can call them without a check; Url is stored as passed.
            if (CodeMeterActId == null)
                CodeMeterActId = string.Empty;

            if (stTicketId == null)
                TicketId = string.Empty;
            else
                TicketId = stTicketId;

            Url = stUrl;
        }


        internal LList<int> InternalList = new LList<int>();
        internal LicenseActivationContext() { }

        public IEnumerable<Int32> LicenseIds
        {
            get { return InternalList; }
            // Setting LicenseIds copies the sequence into a new list, replacing the earlier one.
            set { InternalList = new LList<int>(value); }
        }

        public override bool Equals(object obj)
        {
            LicenseActivationContext other = obj as LicenseActivationContext;
            if (other != null)
            {
                // License IDs are not part of equality, so two contexts that differ only in IDs
                // compare equal; a null Url throws here.
                if (FirmCode.Equals(other.FirmCode) &&
                    TicketId.Equals(other.TicketId) &&
                    Url.Equals(other.Url) &&
                    CodeMeterActId.Equals(other.CodeMeterActId))
                {
                    return true;
                }
            }
            return false;
        }

        public override int GetHashCode()
        {
            // Example: firm code 10, act ID "a", ticket "t", url "u" hash the string "10atu"; the
            // parts are joined without a separator, so different splits of the same text get the
            // same hash.
            return string.Format("{0}{1}{2}{3}", FirmCode, CodeMeterActId, TicketId, Url).GetHashCode();
        }
    }
}
