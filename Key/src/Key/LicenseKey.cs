// Missing vendor code (Key), written for this build with only the members that parts 190, 196 and 230 use; not the
// vendor's own library. The vendor's key check is not known here: no key is ever accepted.
using System;

namespace Key
{
    /// <summary>
    /// A software licence key: company, serial number and key. A key is valid when the key check
    /// accepts it; the key check of this build accepts none, so no key is ever valid.
    /// </summary>
    public class LicenseKey
    {
        static ProductInformation s_defaultProduct = new ProductInformation(string.Empty, string.Empty, "Lite");

        bool? _bValid;

        public LicenseKey()
        {
        }

        /// <summary>A copy of the key (the fields only).</summary>
        public LicenseKey(LicenseKey key)
        {
            if (key == null)
                throw new ArgumentNullException("key");
            Company = key.Company;
            SerialNumber = key.SerialNumber;
            SoftwareKey = key.SoftwareKey;
        }

        /// <summary>The product of a key that unlocks none (the edition that needs no key).</summary>
        public static void SetDefaultProduct(ProductInformation product)
        {
            if (product == null)
                throw new ArgumentNullException("product");
            s_defaultProduct = product;
        }

        public string Company { get; set; }

        public string SerialNumber { get; set; }

        public string SoftwareKey { get; set; }

        /// <summary>True when the key check accepts the key (never, in this build).</summary>
        public bool IsValid
        {
            get
            {
                if (!_bValid.HasValue)
                {
                    try
                    {
                        SoftwareInformation.ValidateKey(this);
                        _bValid = true;
                    }
                    catch (VeltebexInvalidLicenseKeyException)
                    {
                        _bValid = false;
                    }
                }
                return _bValid.Value;
            }
        }

        /// <summary>Forgets the result of the last key check (after a field changed).</summary>
        public void ResetValidLicense()
        {
            _bValid = null;
        }

        /// <summary>The product the key unlocks; the default product when it unlocks none.</summary>
        public ProductInformation ProductCode
        {
            get { return s_defaultProduct; }
        }

        /// <summary>A key that unlocks nothing has no term.</summary>
        public bool NeverExpires
        {
            get { return false; }
        }

        public DateTime? ExpirationDate
        {
            get { return null; }
        }

        /// <summary>The software version the key was issued for; none for a key that unlocks nothing.</summary>
        public SoftwareVersion SoftwareVersion
        {
            get { return null; }
        }

        /// <summary>Removes the stored licence of the program.</summary>
        public void ClearFromRegistry()
        {
            SoftwareInformation.Instance.ClearStoredLicense();
        }

        public override bool Equals(object obj)
        {
            var other = obj as LicenseKey;
            return other != null
                && string.Equals(Company ?? string.Empty, other.Company ?? string.Empty, StringComparison.Ordinal)
                && string.Equals(SerialNumber ?? string.Empty, other.SerialNumber ?? string.Empty, StringComparison.Ordinal)
                && string.Equals(SoftwareKey ?? string.Empty, other.SoftwareKey ?? string.Empty, StringComparison.Ordinal);
        }

        public override int GetHashCode()
        {
            return (Company ?? string.Empty).GetHashCode() ^ (SerialNumber ?? string.Empty).GetHashCode() ^ (SoftwareKey ?? string.Empty).GetHashCode();
        }
    }
}
