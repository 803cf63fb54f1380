/*
 * Adapts license records to the license-management ILicenseInfo interface through two read-only
 * wrappers. LicenseInfoWrapper sits over a CodeMeter license record and forwards each member,
 * translating only the license state and the network flag. WorkstationLicenseProvider builds one
 * for each license it lists, whether read from a dongle, from a server or taken from a required
 * license. VirtualLicenseInfoWrapper sits over an already adapted ILicenseInfo and keeps
 * everything except Name and Description, which come from its constructor. Neither wrapper caches
 * values, so every read goes to the wrapped object.
 */
using System;
using PELTELOR.ElreVia.LicenseManagement;
using PELTELOR.ElreVia.CodeMeter;
using PELTELOR.ElreVia.Core.Components;
using ILicenseInfo = PELTELOR.ElreVia.LicenseManagement.ILicenseInfo;
using ILicenseInfo2 = PELTELOR.ElreVia.CodeMeter.ILicenseInfo2;
using LicenseState = PELTELOR.ElreVia.LicenseManagement.LicenseState;

namespace LicenseManager
{   
    /// <summary>
    /// Implementierung des ILicenceInfo Interfaces: umwickelt
    /// die CodeMeterLicenceInfo Klasse
    /// </summary>
    public class LicenseInfoWrapper : ILicenseInfo
    {
        /// <summary>
        /// Wrapped CodeMeter record, set once in the constructor; it is never null afterwards
        /// because a null argument is rejected there with ArgumentNullException.
        /// </summary>
        private readonly PELTELOR.ElreVia.CodeMeter.ILicenseInfo _coderMeterInfo;

        public LicenseInfoWrapper(PELTELOR.ElreVia.CodeMeter.ILicenseInfo codeMeterInfo)
        {
            if (codeMeterInfo == null)
                throw new ArgumentNullException("codeMeterInfo");
            this._coderMeterInfo = codeMeterInfo;
        }

        #region ILicenceInfo Members
        public string ActivationMail
        {
            get { return this._coderMeterInfo.ActivationMail; }
        }

        public DateTime ActivationTime
        {
            get { return this._coderMeterInfo.ActivationTime; }
        }

        public string ActivationUrl
        {
            get { return this._coderMeterInfo.ActivationUrl; }
        }

        public bool AllowNetwork
        {
            get
            {
                // Network permission exists only on the extended CodeMeter ILicenseInfo2
                // interface; a record that implements just the base interface reports false
                // instead of failing the cast.
                ILicenseInfo2 licInfoV2 = _coderMeterInfo as ILicenseInfo2;
                return licInfoV2 != null && licInfoV2.AllowNetwork;
            }
        }

        public string Company
        {
            get { return this._coderMeterInfo.Company; }
        }

        public string Description
        {
            get { return this._coderMeterInfo.Description; }
        }

        public DateTime ExpirationTime
        {
            get { return this._coderMeterInfo.ExpirationTime; }
        }

        public UInt32 FeatureMap
        {
            get { return this._coderMeterInfo.FeatureMap; }
        }

        public UInt32 FirmCode
        {
            get { return this._coderMeterInfo.FirmCode; }
        }

        public Boolean IsAPLicense
        {
            get { return this._coderMeterInfo.IsAPLicense; }
        }

        public string Name
        {
            get { return this._coderMeterInfo.Name; }
        }

        public UInt32 ProductCode
        {
            get { return this._coderMeterInfo.ProductCode; }
        }

        public LicenseState State
        {
            get
            {
                // Maps the CodeMeter state onto the management enum: Valid and Expired carry over,
                // and every other CodeMeter state becomes Invalid.
                switch (this._coderMeterInfo.State)
                {
                    case PELTELOR.ElreVia.CodeMeter.LicenseState.Valid:
                        return LicenseState.Valid;
                    case PELTELOR.ElreVia.CodeMeter.LicenseState.Expired:
                        return LicenseState.Expired;
                    default:
                        return LicenseState.Invalid;
                }
            }
        }

        public UInt32 UnitCounter
        {
            get { return this._coderMeterInfo.UnitCounter; }
        }

        public UInt32 UsagePeriod
        {
            get { return this._coderMeterInfo.UsagePeriod; }
        }

        /// <summary>
        /// Both out parameters and the boolean result come unchanged from the wrapped CodeMeter
        /// record.
        /// </summary>
        public Boolean GetQuantity(out UInt32 nQuantity, out string stAddition)
        {
            return this._coderMeterInfo.GetQuantity(out nQuantity, out stAddition);
        }

        #endregion
    }
    
    /// <summary>
    /// Implementierung des ILicenceInfo Interfaces: umwickelt
    /// eine ILicenseInfo und ersetzt Name und Beschreibung
    /// </summary>
    internal class VirtualLicenseInfoWrapper : ILicenseInfo
    {
        /// <summary>
        /// Wrapped license that supplies every member except Name and Description.
        /// </summary>
        private readonly ILicenseInfo _licInfoOriginal;
        private readonly string _stName;
        private readonly string _stDescription;

        /// <summary>
        /// Stores the three arguments as given, without checks; Name and Description later return
        /// these strings verbatim.
        /// </summary>
        public VirtualLicenseInfoWrapper(ILicenseInfo licInfoOriginal, string stName, string stDescription)
        {
            this._licInfoOriginal = licInfoOriginal;
            this._stName = stName;
            this._stDescription = stDescription;
        }

        #region ILicenceInfo Members
        public string ActivationMail
        {
            get { return this._licInfoOriginal.ActivationMail; }
        }

        public DateTime ActivationTime
        {
            get { return this._licInfoOriginal.ActivationTime; }
        }

        public string ActivationUrl
        {
            get { return this._licInfoOriginal.ActivationUrl; }
        }

        public bool AllowNetwork
        {
            get
            {
                // Same rule as in LicenseInfoWrapper: the wrapped object must implement the
                // CodeMeter ILicenseInfo2 interface, otherwise network use reads as false.
                ILicenseInfo2 licInfoV2 = _licInfoOriginal as ILicenseInfo2;
                return licInfoV2 != null && licInfoV2.AllowNetwork;
            }
        }

        public string Company
        {
            get { return this._licInfoOriginal.Company; }
        }

        public string Description
        {
            get { return this._stDescription; }
        }

        public DateTime ExpirationTime
        {
            get { return this._licInfoOriginal.ExpirationTime; }
        }

        public UInt32 FeatureMap
        {
            get { return this._licInfoOriginal.FeatureMap; }
        }

        public UInt32 FirmCode
        {
            get { return this._licInfoOriginal.FirmCode; }
        }

        public Boolean IsAPLicense
        {
            get { return this._licInfoOriginal.IsAPLicense; }
        }

        /// <summary>
        /// Returns the name passed to the constructor, not the wrapped license's name; Description
        /// is replaced the same way.
        /// </summary>
        public string Name
        {
            get { return this._stName; }
        }

        public UInt32 ProductCode
        {
            get { return this._licInfoOriginal.ProductCode; }
        }

        public LicenseState State
        {
            get
            {
                // The wrapped state is already the management enum, so it passes through without
                // the mapping that LicenseInfoWrapper applies.
                return this._licInfoOriginal.State;
            }
        }

        public UInt32 UnitCounter
        {
            get { return this._licInfoOriginal.UnitCounter; }
        }

        public UInt32 UsagePeriod
        {
            get { return this._licInfoOriginal.UsagePeriod; }
        }

        public Boolean GetQuantity(out UInt32 nQuantity, out string stAddition)
        {
            return this._licInfoOriginal.GetQuantity(out nQuantity, out stAddition);
        }
        #endregion
    }
}
