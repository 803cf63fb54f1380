/*
 * Holds one slave's address, parameter byte and 16-bit profile, split into four 4-bit codes, and
 * moves them between this object and the connector's host parameter set. LoadData records the
 * device object's GUID and name; LoadAsiData then reads the Address, Parameter and Profile
 * sub-elements, and ApplyValues splits the profile into codes. SaveData packs the codes back and
 * writes them as decimal strings, creating the structured parameter when it is missing.
 * AdjustIOChannel reshapes the input and output parameters to fit the profile, with a separate
 * path for IO code 7 with ID code 3. The two comparison helpers separate an address or parameter
 * change from a profile change.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceEditorASInterface.Util;
using ChannelType = PELTELOR.ElreVia.DeviceObject.ChannelType;

namespace PELTELOR.ElreVia.DeviceEditorASInterface
{
	class SlaveConfig
	{
		#region member fields
		
		private string _stDeviceID = string.Empty;
		private Guid _objectGuid = Guid.Empty;
        /// <summary>
        /// These hold the same values as ParamIDs.Inputs and ParamIDs.Outputs. The bit-field
        /// parameters use these IDs, and the IO assemblies use each ID plus one.
        /// </summary>
        private static long InParamID = 1000;
        private static long OutParamID = 2000;

        // from parameter
        private byte _byAddress;            // A..A
        private byte _byIoCode;             // A..C
        private byte _byIdCode0;            // D..D
        private byte _byIdCode1;            // E..E
        private byte _byIdCode2;            // F..F
        private byte _byParameter;          // G..G

        #endregion member fields

        #region properties
        internal string DeviceID
		{
			get
			{
				return _stDeviceID;
			}
			set
			{
				_stDeviceID = value;
			}
		}

		internal Guid ObjectGuid
		{
			get
			{
				return _objectGuid;
			}
			set
			{
				_objectGuid = value;
			}
		}

        public Byte Address
        {
            get { return _byAddress; }
            set { _byAddress = value; }
        }
        public Byte IoCode
        {
            get { return _byIoCode; }
            set { _byIoCode = value; }
        }
        public Byte IdCode0
        {
            get { return _byIdCode0; }
            set { _byIdCode0 = value; }
        }
        public Byte IdCode1
        {
            get { return _byIdCode1; }
            set { _byIdCode1 = value; }
        }
        public Byte IdCode2
        {
            get { return _byIdCode2; }
            set { _byIdCode2 = value; }
        }
        public Byte Parameter
        {
            get { return _byParameter; }
            set { _byParameter = value; }
        }
        #endregion properties

        #region public methods

        /// <summary>
        /// Reads the device object through the connector twice, once for its GUID and once for its
        /// name, before loading the slave values.
        /// </summary>
        internal void LoadData(IConnector con)
        {
            ObjectGuid = con.GetDeviceObject().MetaObject.ObjectGuid;
            DeviceID = con.GetDeviceObject().MetaObject.Name;
            LoadAsiData(con);
        }

        internal void LoadAsiData(IConnector con)
        {
            // The host parameter set must implement IParameterSet2. When the slave parameter is
            // absent, all fields keep their previous values.
            IParameter asiParam2 = ((con.HostParameterSet as IParameterSet2).GetParameter(ParamIDs.SlaveConfig) as IParameter);
            if (asiParam2 != null)
            {
                IDataElement addr = asiParam2.SubElements["Address"];
                IDataElement param = asiParam2.SubElements["Parameter"];
                IDataElement configAsi = asiParam2.SubElements["Profile"];

                byte byAddress;
                ConvertIEC.TryParseNumeric(addr.Value, out byAddress);
                byte byParameter;
                ConvertIEC.TryParseNumeric(param.Value, out byParameter);
                ushort usiProfile;
                ConvertIEC.TryParseNumeric(configAsi.Value, out usiProfile);

                ApplyValues(byAddress, byParameter, usiProfile);
            }
        }

        internal void ApplyValues(byte byAddress, byte byParameter, ushort uiProfile)
        {
            Address = byAddress;
            Parameter = byParameter;
            // Example: profile 0x7A35 gives IoCode 7, IdCode0 0xA, IdCode1 3 and IdCode2 5.
            // CombinedTransaction reads only IoCode, IdCode0 and IdCode2 of these.
            IoCode = (byte)((uiProfile & 0xf000) >> 12);
            IdCode0 = (byte)((uiProfile & 0x0f00) >> 8);
            IdCode1 = (byte)((uiProfile & 0x00f0) >> 4);
            IdCode2 = (byte)((uiProfile & 0x000f));
        }

        public void SaveData(IConnector con)
        {
            IParameterSet2 pset = con.HostParameterSet as IParameterSet2;
            IParameter asiParam2 = pset.GetParameter(ParamIDs.SlaveConfig);

            // A missing parameter, or one without sub-elements, is removed and added again with
            // the ASISlaveParameters type before its sub-elements are written.
            if (asiParam2 == null || !asiParam2.HasSubElements)
            {
                if (pset != null)
                {
                    pset.RemoveParameter(ParamIDs.SlaveConfig);
                    asiParam2 = pset.AddParameter(ParamIDs.SlaveConfig, "ASISlave", AccessRight.ReadWrite, AccessRight.ReadWrite, ChannelType.NoChannel, "localTypes:ASISlaveParameters");
                }
            }

            IDataElement addr = asiParam2.SubElements["Address"];
            IDataElement param = asiParam2.SubElements["Parameter"];
            IDataElement configAsi = asiParam2.SubElements["Profile"];

            addr.Value = _byAddress.ToString();
            
            param.Value = Parameter.ToString();

            // This is the inverse of ApplyValues: codes 7, 0xA, 3 and 5 give 0x7A35, which is
            // written as the decimal string "31285".
            int profile = ((IoCode * 0x1000) + (IdCode0 * 0x0100) + (IdCode1 * 0x10) + IdCode2);
            configAsi.Value = profile.ToString();
        }

        #endregion public methods

        #region private methods

        /// <summary>
        /// Exceptions thrown during the adjustment are caught and discarded. The caller gets no
        /// signal, and the parameter set may be left partly adjusted.
        /// </summary>
        internal void AdjustIOChannel(IConnector con)
        {
            try
            {
                IParameterSet2 aParamSet = con.HostParameterSet as IParameterSet2;
                if (aParamSet != null)
                {
                    // For S.7.3 the bit-field parameters are removed and only the IO assemblies
                    // are sized from the profile. Every other profile gets assemblies of size 0
                    // plus four-bit input and output bit fields.
                    if (IoCode == 7 && IdCode0 == 3)    //S73 dynam. I/O
                    {
                        //different handling for Slave S.7.3 - dynamic IO
                        aParamSet.RemoveParameter(InParamID);
                        aParamSet.RemoveParameter(OutParamID);
                        AdjustIOChannels73(aParamSet);
                    }
                    else
                    {
                        String baseType = "localTypes:TBitFieldWord";
                        String stPrefix = "Channel ";
                        //inputs
                        IOParameterUtil.AdjustIOAssemblySize(aParamSet, InParamID + 1, 0, ChannelType.InputChannel, baseType, stPrefix);
                        //outputs
                        IOParameterUtil.AdjustIOAssemblySize(aParamSet, OutParamID + 1, 0, ChannelType.OutputChannel, baseType, stPrefix);
                        //inputs/outputs
                        AdjustBitField(aParamSet, InParamID, ChannelType.InputChannel);
                        AdjustBitField(aParamSet, OutParamID, ChannelType.OutputChannel);
                    }
                }
            }
            catch { }
        }

        void AdjustIOChannels73(IParameterSet2 pset)
        {
            Byte byBitCount = 0;
            // The low two bits of IdCode2 choose 1, 2 or 4 bits, and bit 3 chooses the direction.
            // For example, IdCode2 0x0A gives a 4-bit input assembly and an empty output assembly.
            switch (IdCode2 & 0x3)
            {
                case 0x0: byBitCount = 1; break;
                case 0x1: byBitCount = 2; break;
                case 0x2:
                case 0x3: byBitCount = 4; break;
            }

            bool bInputBits = (IdCode2 & 0x8) == 0x8;   // 1 - input, 0 - output

            String baseType = "localTypes:TBitFieldWord";
            String stPrefix = "Channel ";

            if (bInputBits)
            {
                IOParameterUtil.AdjustIOAssemblySize(pset, InParamID + 1, byBitCount, ChannelType.InputChannel, baseType, stPrefix);
                IOParameterUtil.AdjustIOAssemblySize(pset, OutParamID + 1, 0, ChannelType.OutputChannel, baseType, stPrefix);
            }
            else
            {
                IOParameterUtil.AdjustIOAssemblySize(pset, InParamID + 1, 0, ChannelType.InputChannel, baseType, stPrefix);
                IOParameterUtil.AdjustIOAssemblySize(pset, OutParamID + 1, byBitCount, ChannelType.OutputChannel, baseType, stPrefix);
            }
        }

        /// <summary>
        /// Ensures the parameter exists as a bit field of uiBits one-bit elements. An existing
        /// parameter is replaced when its elements don't all qualify or their count differs. Each
        /// element is then named after the matching IoConfig bit when this slave lists that bit,
        /// and Strings.UnusedBit otherwise.
        /// </summary>
        void AdjustBitField(IParameterSet2 pset, long paramID, ChannelType channelType)
        {
            uint uiBits = 4; //all
            String stInOut = string.Empty;
            if (channelType == ChannelType.InputChannel)
            {
                stInOut = "Inputs";
            }
            else if (channelType == ChannelType.OutputChannel)
            {
                stInOut = "Outputs";
            }

            IParameter param = pset.GetParameter(paramID);
            // parameter doesn't exist
            if (param == null && uiBits > 0)
            {
                // The type name is built from the bit count, which here gives
                // "localTypes:TBitField4".
                param = pset.AddParameter(paramID, stInOut, AccessRight.ReadWrite, AccessRight.ReadWrite, channelType, "localTypes:TBitField" + uiBits);
            }
            // parameter isn't required
            else if (param != null && uiBits == 0)
            {
                pset.RemoveParameter(paramID);
            }
            // check if existing fits to required
            else if (param != null && uiBits > 0)
            {
                int i = 0;
                if (!CheckBitElements(param, out i) || i != uiBits)
                {
                    pset.RemoveParameter(paramID);
                    param = pset.AddParameter(paramID, stInOut, AccessRight.ReadWrite, AccessRight.ReadWrite, channelType, "localTypes:TBitField" + uiBits);
                }
            }
            if (param != null)
            {
                string stBitName;
                List<IOBits> _slaveBits = (channelType == ChannelType.InputChannel) ? IoConfig.GetInputBits(this) : IoConfig.GetOutputBits(this);


                int iIndex = 0;
                foreach (IDataElement bit in param.SubElements)
                {
                    // Elements are matched to IoConfig.InputBits or IoConfig.OutputBits by
                    // position, so the parameter must not have more elements than that list.
                    IOBits curIOBit = (channelType == ChannelType.InputChannel) ? IoConfig.InputBits[iIndex++] : IoConfig.OutputBits[iIndex++];
                    stBitName = string.Empty;
                    if (_slaveBits.Contains(curIOBit))
                    {
                        stBitName = curIOBit.ToString();
                    }
                    else
                    {
                        stBitName = Strings.UnusedBit;
                    }

                    // Renames an element only when its visible name differs, creating a new
                    // string-table entry for the new name.
                    if (bit.VisibleName != stBitName)
                    {
                        IDataElement4 elem = bit as IDataElement4;
                        if (elem != null)
                        {
                            IStringRef sr = pset.StringTable.CreateStringRef("", stBitName, stBitName);
                            elem.SetName(sr);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns true, with the element count, only when the parameter has sub-elements and each
        /// of them has a base type and a bit size of 1. Otherwise it returns false with a count of
        /// 0.
        /// </summary>
        private bool CheckBitElements(IParameter p, out int bits)
        {
            bits = 0;
            if (p != null && p.HasSubElements)
            {
                p.GetBitSize();
                foreach (IDataElement elem in p.SubElements)
                {
                    IDataElement4 de = elem as IDataElement4;
                    if (de != null && de.HasBaseType && de.GetBitSize() == 1)
                    {
                        bits++;
                    }
                    else
                    {
                        bits = 0;
                        return false;
                    }
                }
                return true;
            }
            bits = 0;
            return false;
        }

        /// <summary>
        /// Example: 3 gives "localTypes:TBitField3", while 0 or 5 give null.
        /// </summary>
        private String GetBaseType(uint bits)
        {
            if (bits >= 1 && bits <= 4)
                return "localTypes:TBitField" + bits;
            else
                return null;
        }

        #endregion private methods

        #region overrides

        /// <summary>
        /// Compares the address, the parameter byte and all four profile codes. IsProfileEqual
        /// below leaves out address and parameter, so two slaves at different addresses with the
        /// same profile match there.
        /// </summary>
        internal bool IsAsiConfigEqual(SlaveConfig config)
        {
            return this.Address.Equals(config.Address)
                && this.IoCode.Equals(config.IoCode)
                && this.IdCode0.Equals(config.IdCode0)
                && this.IdCode1.Equals(config.IdCode1)
                && this.IdCode2.Equals(config.IdCode2)
                && this.Parameter.Equals(config.Parameter)
                ;
        }

        internal bool IsProfileEqual(SlaveConfig config)
        {
            return this.IoCode.Equals(config.IoCode)
                && this.IdCode0.Equals(config.IdCode0)
                && this.IdCode1.Equals(config.IdCode1)
                && this.IdCode2.Equals(config.IdCode2)
                ;
        }

        /// <summary>
        /// Reads the boolean at parameter ID 100 of the device's own parameter set, not the
        /// connector's host set.
        /// </summary>
        internal bool CheckGenericDevice(IDeviceObject dev)
        {
            ParameterSetAdapter psa = new ParameterSetAdapter(dev.DeviceParameterSet as IParameterSet2);
            return psa.ReadBool(100).BooleanValue;
        }
        
        #endregion overrides
    }
}
