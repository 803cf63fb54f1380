/*
 * Read-only view model that turns the current state of the CV_FULL license into display values: a
 * validity flag, a state text and extra information. Nothing is cached, so every read of
 * LicenseIsValid, LicenseStateDisplayText or AdditionalInformation asks the license checker again
 * through LicenseState.
 */
using ALDARIO.Combivis.AddOns.Studio.Properties;
using ALDARIO.Security.Licensing;
using ALDARIO.Utilities.NotifyPropertyChanged;
using System;

namespace ALDARIO.Combivis.AddOns.Studio.Licensing
{
    public class LicenseInfoViewModel : NPCBase
    {
        public bool LicenseIsValid
        {
            get
            {
                return this.LicenseState == LICENSE_STATE.VALID;
            }
        }

        public LICENSE_STATE LicenseState
        {
            get
            {
                return ALDARIO_LicenseChecker.SINGLETON.CheckLicense("CV_FULL");
            }
        }

        public string LicenseStateDisplayText
        {
            get
            {
                // Any state not listed here, such as a later enum value, falls back to the same
                // text as a missing license file.
                switch(this.LicenseState)
                {
                    case LICENSE_STATE.VALID:
                        return Resources.rsLicenseStateValid;
                    case LICENSE_STATE.INVALID_NO_FILE:
                        return Resources.rsLicenseStateNoFile;
                    case LICENSE_STATE.INVALID_FILE:
                        return Resources.rsLicenseStateFileInvalid;
                    case LICENSE_STATE.INVALID_FILE_FOR_SYSTEM:
                        return Resources.rsLicenseStateFileNotValidForSystem;
                    default:
                        return Resources.rsLicenseStateNoFile;
                }
            }
        }

        public string AdditionalInformation
        {
            get
            {
                // Only a valid license shows the customer name, filled into a resource format
                // string. Only a license that is not valid for this system shows the list of
                // possible reasons. A missing file, an invalid file and any other state give an
                // empty string.
                switch(this.LicenseState)
                {
                    case LICENSE_STATE.VALID:
                        return string.Format(Resources.rsLicenseCustomer_0, ALDARIO_LicenseChecker.SINGLETON.GetLicensedCustomer("CV_FULL"));
                    case LICENSE_STATE.INVALID_FILE_FOR_SYSTEM:
                        return Resources.rsInvalidLicenseReasons;
                    case LICENSE_STATE.INVALID_NO_FILE:
                    default:
                        return String.Empty;
                }
            }
        }
    }
}
