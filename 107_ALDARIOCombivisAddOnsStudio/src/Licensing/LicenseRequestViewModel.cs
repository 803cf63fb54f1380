/*
 * Holds the inputs of a license request form and formats them into the request text. The
 * constructor loads the adapters a license can be bound to and preselects the first one. The form
 * binds company, user, serial number and adapter. GetEmailBody checks that all four are present,
 * then fills them into a fixed template together with the product name and the active version
 * profile.
 */
using ALDARIO.Utilities.NotifyPropertyChanged;
using System;
using System.Collections.Generic;
using System.Linq;
using ALDARIO.Security.Licensing;
using ALDARIO.Combivis.AddOns.Studio.Properties;

using PELTELOR.ElreVia.Core.Components;

namespace ALDARIO.Combivis.AddOns.Studio.Licensing
{
    public class LicenseRequestViewModel : NPCBase
    {
        public LicenseRequestViewModel()
        {
            // Loading available adapters
            _adapters = LicenseAdapterInfo.GetLicenseBindableAdapters().ToList();

            // Setting default adapter
            this.Adapter = _adapters.FirstOrDefault();
        }

        /// <summary>
        /// Placeholders in order: {0} product name, {1} active profile name, {2} the adapter's
        /// ToString text under the MAC address label, {3} company, {4} user, {5} serial number;
        /// every line ends in CRLF.
        /// </summary>
        private static readonly string EMAILFORMATSTRING =
            "Licence request: {0}\r\n" +
            "----------------------------------------------------------------------------\r\n" +
            "\r\n" +
            "Version profile:  {1}\r\n" +
            "\r\n" +
            "Work station MAC address:  {2}\r\n" +
            "\r\n" +
            "\r\n" +
            "Company:  {3}\r\n" +
            "\r\n" +
            "User:  {4}\r\n" +
            "\r\n" +
            "Serial No.: {5}\r\n" +
            "\r\n";

        private string _userName;
        private string _serialNo;
        private string _companyName;
        private LicenseAdapterInfo _adapter;
        private List<LicenseAdapterInfo> _adapters;

        public string CompanyName
        {
            get
            {
                return _companyName;
            }
            set
            {
                this.SetProperty(ref _companyName, value);
            }
        }

        public string UserName
        {
            get
            {
                return _userName;
            }
            set
            {
                this.SetProperty(ref _userName, value);
            }
        }

        public string SerialNo
        {
            get
            {
                return _serialNo;
            }
            set
            {
                this.SetProperty(ref _serialNo, value);
            }
        }

        public List<LicenseAdapterInfo> Adapters
        {
            get
            {
                return _adapters;
            }
        }

        public LicenseAdapterInfo Adapter
        {
            get
            {
                return _adapter;
            }
            set
            {
                this.SetProperty(ref _adapter, value);
            }
        }

        public string GetEmailBody()
        {
            // checking if request parameters are complete
            if (string.IsNullOrWhiteSpace(this.CompanyName) ||
                string.IsNullOrWhiteSpace(this.UserName) ||
                string.IsNullOrWhiteSpace(this.SerialNo) ||
                this.Adapter == null)
            {
                // The request dialog catches this exception and shows its message as a warning.
                throw new ArgumentException(Resources.rsRequestFormIncompleteErrorMessage);
            }

            return string.Format(
                EMAILFORMATSTRING,
                "ALDARIO COMBIVIS studio 6",
                ComponentManager.Singleton.ActiveProfileName,
                this.Adapter.ToString(),
                this.CompanyName,
                this.UserName,
                this.SerialNo);
        }
    }
}
