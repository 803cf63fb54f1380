/*
 * Represents one local CodeMeter dongle, hard or soft, as a license container and routes
 * activation, update-file installation, context-file creation, license return and blinking to the
 * CodeMeter library. Each operation that needs the device opens a fresh CodeMeterDongle by serial
 * number and disposes it before returning, so no device handle is held between calls. CodeMeter
 * failures surface as exceptions, except in Blink, which reports them through the message service.
 * The hard-dongle flag decides whether blinking and license return are offered.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.CodeMeter;
using PELTELOR.ElreVia.LicenseManagement;

namespace LicenseManager
{
    /// <summary>
    /// Implementierung des ILicenseContainer Interfaces: Von der CodeMeter
    /// assembly abhängiger Code.
    /// </summary>
    public class WorkstationLicenseContainer : ILicenseContainer
    {
        private readonly CodeMeterDongleInfo _dongleInfo;

        public WorkstationLicenseContainer(CodeMeterDongleInfo dongleInfo)
        {
            if (dongleInfo == null)
                throw new ArgumentNullException("dongleInfo");
            _dongleInfo = dongleInfo;
            long result;
            // Handle is the dongle ID parsed as a long; an ID that is null, not purely numeric or
            // too large leaves Handle at 0. Example: "1234567" gives 1234567, "3-1234567" gives 0.
            if (!long.TryParse(_dongleInfo.ID, out result))
                result = 0;  // Dongle Id
            Handle = result;
        }

        #region ILicenseContainer Members

        public bool CanBlink
        {
            get { return this._dongleInfo.IsHardDongle; }
        }

        // Einen USB-Dongle können wir verändern.
        public bool CanUpdateLicenses
        {
            get
            {
                return true;
            }
        }

        public string DisplayName
        {
            get { return this._dongleInfo.DisplayName; }
        }

        public bool Activate(string stUrl, string stTicketId, IEnumerable<UInt32> firmCodes, IEnumerable<Int32> licenseIds)
        {
            // Copies the caller's firm codes into a set so that the fixed extra firm code added
            // next appears exactly once, whether or not the caller listed it; a null firmCodes
            // makes the HashSet constructor throw.
            HashSet<uint> newFirmCodes = new HashSet<uint>(firmCodes);
            newFirmCodes.Add(6000437);

            // With explicit license IDs the ticket goes through the web communication manager,
            // which is first initialised with the URL and a temporary-file name provider; without
            // IDs the whole ticket is applied by CodeMeterDongle.Update.
            if (licenseIds != null)
            {
                CodeMeterWebCommunicationManager.Initialize(stUrl, LicenseHelper.GetTemporaryAbsoluteFilename);
                CodeMeterWebCommunicationManager.ActivateRegularTicketOnLocalDongle(stTicketId, newFirmCodes, licenseIds, this._dongleInfo);
            }
            else
            {
                // Update reports failure as a non-empty message, which is turned into an exception
                // here; the method returns true whenever nothing has thrown.
                string error = CodeMeterDongle.Update(stTicketId, stUrl, newFirmCodes, this._dongleInfo);
                if (!String.IsNullOrEmpty(error))
                    throw new Exception(error);
            }
            return true;
        }

        public void CreateContextFile(IEnumerable<uint> firmCodes, string stFileName)
        {
            using (var dongle = CodeMeterDongle.CreateBySerialNumber(_dongleInfo.SerialNumber, true))
            {
                // The dongle stays open only for this call; the firm codes are copied into an
                // array for the dongle API.
                dongle.CreateContextFile(firmCodes.ToArray(), stFileName);
            }
        }

        public Int64 Handle { get; private set; }

        public string SerialNumber
        {
            get { return this._dongleInfo.SerialNumber; }
        }

        public void Blink()
        {
            // Soft containers skip the device entirely; for hard dongles any exception is shown
            // under the ExceptionOnBlink id and is not rethrown.
            if (CanBlink)
            {
                try
                {
                    using (var dongle = CodeMeterDongle.CreateBySerialNumber(_dongleInfo.SerialNumber, true))
                    {
                        dongle.Blink();
                    }
                }
                catch (Exception ex)
                {
                    APEnvironment.MessageService.Error(ex.Message, "ExceptionOnBlink");
                }
            }
        }

        public bool CanReturnLicense
        {
            get { return this._dongleInfo.IsHardDongle; }
        }

        public bool CanRestoreLicense
        {
            get { return false; }
        }

        public bool CanBorrowLicense // #54258
        {
            get
            {
                // Each read builds a new BorrowManager and repeats the container query, so the
                // value reflects the state at that moment; it is true as soon as one container is
                // returned.
                BorrowManager borrowManager = new BorrowManager();
                return borrowManager.ListAllCmContainers(BorrowLicenseDialog.BorrowClientIds, false, this).Any();
            }
        }

        public override string ToString()
        {
            return Properties.Resources.DongleItem_Prefix + _dongleInfo.DisplayName;
        }
        #endregion

        public bool InstallUpdateFile(string stFilename)
        {
            using (var dongle = CodeMeterDongle.CreateBySerialNumber(_dongleInfo.SerialNumber, true))
            {
                return dongle.InstallUpdateFile(stFilename);
            }
        }

        public bool ReturnLicense(string stTicketId, UInt32 nFirmCode, string stUrl, IEnumerable<int> licenseIds)
        {
            // The IDs are materialised into a list for the call; a non-empty message from
            // CodeMeter becomes an ApplicationException, so true is the only value ever returned.
            string errorMessage = CodeMeterDongle.ReturnLicense(stTicketId, nFirmCode, stUrl, licenseIds.ToList(), this._dongleInfo);
            if (!string.IsNullOrEmpty(errorMessage))
            {
                throw new ApplicationException(errorMessage);
            }
            return true;
        }

        #region Not Implemented methods

        public void CreateLicenseBackup(string lizensePath, string ticketId, PELTELOR.ElreVia.Core.Online.IOnlineDevice device)
        {
            throw new NotImplementedException();
        }

        public void RestoreLicense(string deviceSerial, string ticketId)
        {
            throw new NotImplementedException();
        }

        public bool ActivateMixedTicket(IEnumerable<ILicenseActivationContext> activationContexts, IEnumerable<int> uncheckedLicenseIds)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
