using System;
using System.Security.Cryptography.X509Certificates;
using System.Drawing;

namespace PELTELOR.ElreVia.Redundancy.VisuRedundancy
{
    /// <summary>
    /// Helper class for a TreeView item. Handles display of certificate information in TreeView node.
    /// </summary>
    class CertificateItem
    {
        string _information;
        string _name;
        string _notBefore;
        string _notAfter;
        string _thumb;
        Bitmap _image;
        int _notAfterStatus;

        /// <summary>
        /// Initialize a new certificate item.
        /// <param name="cert">Certificate.</param>
        /// <param name="information">Specific information string.</param>
        /// <param name="image">Associated image.</param>
        /// </summary>
        public CertificateItem(X509Certificate2 cert, string information, Bitmap image)
        {
            // Two trailing spaces are appended to each display string, likely as padding between
            // tree list columns.
            _information = string.Format("{0}  ", information);
            _image = image;
            _name = string.Format("{0}  ", cert.GetNameInfo(X509NameType.SimpleName, false));
            _notBefore = string.Format("{0}  ", cert.GetEffectiveDateString());
            // The thumbprint is stored without padding, unlike the other text fields.
            _thumb = cert.Thumbprint;

            //check |NotAfter| -  0=ok, 1=expired, 2=expire soon
            _notAfterStatus = 0;

            // Ceiling rounds any remaining part of a day up to a whole day: 30 hours left gives 2
            // days, 1 hour left gives 1 day, and a certificate that expired 1 hour ago gives 0,
            // so expiry is judged from the unrounded remaining time.
            double remainingDays = (cert.NotAfter - DateTime.Now).TotalDays;
            int duration = (int)Math.Ceiling(remainingDays);
            string durationInfo = string.Empty;
            if (remainingDays < 0)
            {
                // A negative count is clamped to 0 so the text below shows zero days and never a
                // negative number; only this branch sets status 1.
                duration = 0;
                _notAfterStatus = 1;
            }

            // Only a count of exactly 1 sets status 2, so 0 and 2 to 365 remaining days keep the
            // status from above.
            if (duration > 365)
            {
                durationInfo = Properties.Resources.DurationInfo_MoreThanAYear;
            }  
            else if (duration == 1)
            {
                durationInfo = Properties.Resources.DurationInfo_OneDay;
                _notAfterStatus = 2;
            }
            else
            {
                durationInfo = string.Format(Properties.Resources.DurationInfo_Days_0, duration);
            } 

            _notAfter = string.Format("{0} ({1})  ", cert.GetExpirationDateString(), durationInfo);     
        }

        /// <summary>
        /// Gets associated image.
        /// </summary>
        public Bitmap Image
        {
            get { return _image; }
        }

        /// <summary>
        /// Gets specific information.
        /// </summary>
        public string Information
        {
            get { return _information; }
        }

        /// <summary>
        /// Gets certificate name.
        /// </summary>
        public string Name
        {
            get { return _name; }
        }


        /// <summary>
        /// Gets valid beginning date.
        /// </summary>
        public string NotBefore
        {
            get { return _notBefore; }
        }

        /// <summary>
        /// Gets valid ending date.
        /// </summary>
        public string NotAfter
        {
            get { return _notAfter; }
        }

        /// <summary>
        /// Gets |NotAfter| status.
        /// </summary>
        public int NotAfterStatus
        {
            get { return _notAfterStatus; }
        }

        /// <summary>
        /// Gets thumbprint.
        /// </summary>
        public string Thumbprint
        {
            get { return _thumb; }
        }
    }
}
