using System;
using System.Collections.Generic;
using System.Net;
using PELTELOR.ElreVia.LicenseManagement;

namespace LicenseManager
{
    /// <summary>
    /// Implementierung des ILicenseContainer Interfaces: Von der CodeMeter
    /// assembly abhängiger Code.
    /// </summary>
    public class ServerLicenseContainer : ILicenseContainer
    {
        private readonly IPAddress _address;

        public ServerLicenseContainer(IPAddress address)
        {
            if (address == null)
                throw new ArgumentNullException("address");
            _address = address;
        }

        #region ILicenseContainer Members

        public bool CanBlink
        {
            get { return false; }
        }

        // Auf dem RemoteServer imo der noch "normale" RTE, kann man nicht an den lizenzen arbeiten. 
        public bool CanUpdateLicenses
        {
            get
            {
                return false;
            }
        }

        public string DisplayName
        {
            get { return SerialNumber; }
        }

        public Boolean Activate(string stUrl, string stTicketId, IEnumerable<UInt32> firmCodes, IEnumerable<Int32> licenseIds)
        {
            // Bugfix #17623  Wenn das nicht auf true gesetzt wird dann färbt sich die das icon schon orange und es wird 
            //                auch schon als defektlizenz gezählt. Da man es ein paar mal trotzdem aktiviert hatte sind die 
            //                ja auch da und bleiben so.
            return true;
        }

        public Int64 Handle
        {
            // Servers have no numeric ID, so every server container has handle 0 and handles
            // cannot tell servers apart.
            get { return 0; }
        }

        public string SerialNumber
        {
            // The address text doubles as the serial number; GetAllLicenses parses it back into an
            // IPAddress.
            get { return _address.ToString(); }
        }

        public bool CanReturnLicense
        {
            get { return false; }
        }

        public bool CanRestoreLicense
        {
            get { return false; }
        }

        public bool CanBorrowLicense // #54258
        {
            get { return false; }
        }

        public void Blink()
        {
            // not implemented
        }

        public override string ToString()
        {
            return Properties.Resources.ServerItem_Prefix + _address.ToString();
        }
        #endregion

        public void CreateContextFile(IEnumerable<uint> firmCodes, string stFileName)
        {
            // Eine ContextID auf dem Remote-Server lässt sich auf diesem Wege nicht erstellen.
        }

        public bool InstallUpdateFile(string stFilename)
        {
            return false; //Lizenzenübertrag auf Remote-Server ist noch nicht möglich.
        }

        public bool ReturnLicense(string stTicketId, UInt32 nFirmCode, string stUrl, IEnumerable<int> licenseIds)
        {
            return false;
        }

        #region Not Implemented methods

        public void CreateLicenseBackup(string lizensePath, string ticketId, PELTELOR.ElreVia.Core.Online.IOnlineDevice device)
        {
            throw new NotImplementedException();
        }

        public void RestoreLicense(string deviceSerial, string ticketId)
        {
            //Not implementiert
        }

        public bool ActivateMixedTicket(IEnumerable<ILicenseActivationContext> activationContexts, IEnumerable<int> uncheckedLicenseIds)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
