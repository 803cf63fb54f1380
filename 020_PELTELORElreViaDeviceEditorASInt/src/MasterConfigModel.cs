/*
 * Holds the master connector's settings for the editor: an auto-addressing flag, a module number
 * with its allowed range, and a master profile. LoadData reads them from the connector's host and
 * device parameter sets, SaveData writes the flag and module number back, and the indexer checks
 * the module number against the range for data binding.
 */
using System;
using PELTELOR.ElreVia.DeviceObject;
using System.ComponentModel;
using PELTELOR.ElreVia.DeviceEditorASInterface.Util;

namespace PELTELOR.ElreVia.DeviceEditorASInterface
{
    internal class MasterConfigModel : AbstractViewModel, IDataErrorInfo
    {
        /// <summary>
        /// Upper bound for ModuleNumber validation; stays 100 unless LoadData finds a range-typed
        /// module number parameter.
        /// </summary>
        private byte _nMasterNrMax = 100;

        #region Properties
        /// <summary>
        /// Parameter IDs in the connector's host parameter set; ConfigManager.GetDefaultDeviceID
        /// reads 258.
        /// </summary>
        internal const long EnableAutoAddressingID = 256;
        internal const long ModuleNumberID = 257;
        internal const long ScanImportDeviceIdentifierID = 258;
  
        
        public bool EnableAutoAddressing
        { 
            get { return _bEnableAutoAddressing; }
            set 
            { 
                _bEnableAutoAddressing = value;
                NotifyPropertyChanged("EnableAutoAddressing");
            }
        }
        private bool _bEnableAutoAddressing = false;
        
        
        
        public byte ModuleNumber
        { 
            get { return _byModuleNumber; }
            set 
            { 
                _byModuleNumber = value;
                NotifyPropertyChanged("ModuleNumber");
            }
        }
        private byte _byModuleNumber = 0;
        
        
        /// <summary>
        /// True only when the module number parameter exists with an access right other than None
        /// and Read; only LoadData sets it.
        /// </summary>
        public bool ModuleNumberExists
        {
            get { return _bModuleNumberExists; }
            private set
            {
                _bModuleNumberExists = value;
            }
        }
        private bool _bModuleNumberExists = false;


        internal MasterProfile MasterProfile
        {
            get { return _masterProfile;}
            set { _masterProfile = value;}
        }
        private MasterProfile _masterProfile;
        #endregion

        #region Constructor
        public MasterConfigModel()
        {
        }
        #endregion

        #region Set/Get-Methods

        /// <summary>
        /// The MasterNrMin of the master
        /// </summary>
        public byte MasterNrMin
        {
            get { return _nMasterNrMin; }
            set { _nMasterNrMin = value; }
        }
        private byte _nMasterNrMin = 0;

        /// <summary>
        /// The MasterNrMax of the master
        /// </summary>
        public byte MasterNrMax
        {
            get { return _nMasterNrMax; }
            set { _nMasterNrMax = value; }
        }
        #endregion

        #region methods
        public override void LoadData(IConnector con)
        {
            var caAdapter = new ParameterSetAdapter(con.HostParameterSet as IParameterSet2);

            this.EnableAutoAddressing = caAdapter.ReadBool(EnableAutoAddressingID).BooleanValue;

            var modNumberPara = caAdapter.ReadRange<byte>(ModuleNumberID);
            this.ModuleNumber = modNumberPara.NumericValue;
            if (modNumberPara.Exists)
            {
                var right = modNumberPara.Parameter.GetAccessRight(false);
                this.ModuleNumberExists = (right != AccessRight.None) && (right != AccessRight.Read);
            }
            else
                this.ModuleNumberExists = false;

            // Range bounds are taken only from a range-typed parameter; otherwise the previous
            // values, by default 0 and 100, remain.
            if (modNumberPara.Exists && modNumberPara.Parameter.IsRangeType)
            {
                this.MasterNrMax = modNumberPara.Maximum;
                this.MasterNrMin = modNumberPara.Minimum;
            }

            var masterAdapter = new ParameterSetAdapter(con.GetDeviceObject().DeviceParameterSet as IParameterSet2);
            // MasterProfile is set only for the value "M4" of device parameter 300; other values
            // leave it unchanged.
            if (masterAdapter.ReadString(300L).Value == "M4")
                this.MasterProfile = MasterProfile.M4;
        }

        /// <summary>
        /// Writes the module number as a string and only when that parameter exists; range, profile
        /// and ModuleNumberExists are never saved.
        /// </summary>
        public override void SaveData(IConnector con)
        {
            var caAdapter = new ParameterSetAdapter(con.HostParameterSet as IParameterSet2);

            caAdapter.Write(EnableAutoAddressingID, this.EnableAutoAddressing);

            var modNumberPara = caAdapter.ReadNumber<byte>(ModuleNumberID);
            if (modNumberPara.Exists)
            {
                caAdapter.Write(ModuleNumberID, ModuleNumber.ToString());
            }
        }
        #endregion

        #region IDataErrorInfo implementation
        public string Error
        {
            get { return String.Empty; }
        }

        /// <summary>
        /// Only "ModuleNumber" is validated: with bounds 0 and 100, a value of 120 returns the
        /// range message filled with 0 and 100; every other column returns an empty string.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                if (columnName == "ModuleNumber")
                {
                    if (ModuleNumber < MasterNrMin || ModuleNumber > MasterNrMax)
                    {
                        return String.Format(DeviceEditorASInterface.Util.Res.ErrorValueNotInRange, 
                            MasterNrMin, MasterNrMax);
                    }
                }
                return String.Empty;
            }
        }
        #endregion
    }
}
