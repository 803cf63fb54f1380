namespace ALDARIO.Combivis.Base.ParameterList.ImExport.CVXPL
{
    using ALDARIO.Combivis.Base.DeviceCommSettings;
    using static ALDARIO.Combivis.Utilities.ALDARIOUtilities;
    using ALDARIO.ParameterModel;
    using ALDARIO.Combivis.ParameterModel.Utilities;
    using System;
    using System.Collections.Generic;
    using System.Xml.Serialization;
    using ALDARIO.Combivis.Base.ParameterList.Utilities;

    /// <summary>
    /// Base Entry as element of a parameterList
    /// </summary>
    public abstract class CVXPLEntryBase
    {
        /// <summary>
        /// deviceAssignment may be null, which means device references are kept as stored in the
        /// file.
        /// </summary>
        public abstract IParameterListEntry GenerateParameterListEntry(Dictionary<ushort, ushort> deviceAssignment);

        /// <summary>
        /// Empty lines and delays share one XML type, and real parameters use the other. Any
        /// further entry type is rejected with an ArgumentException.
        /// </summary>
        public static CVXPLEntryBase GenerateCVXPLEntryFromParameterListEntry(IParameterListEntry parameterListEntry)
        {
            switch (parameterListEntry.Type)
            {
                case SpecialListParameterType.EmptyLine:
                    return new SpecialListParameter(parameterListEntry);
                case SpecialListParameterType.Delay:
                    return new SpecialListParameter(parameterListEntry);
                case SpecialListParameterType.Default:
                    return new ALDARIOListParameter(parameterListEntry);
                default:
                    throw new ArgumentException("Invalid entry type: " + parameterListEntry.Type);
            }
        }

        /// <summary>
        /// Gets or sets the user defined name of a parameter
        /// </summary>
        [XmlElement("UserDefinedName")]
        public string UserDefinedName { get; set; }
        /// <summary>
        /// XmlSerializer finds ShouldSerializeX methods by name, so renaming this method or its
        /// property silently changes what gets written. Null and empty names are left out of the
        /// file.
        /// </summary>
        public bool ShouldSerializeUserDefinedName()
        {
            return (!string.IsNullOrEmpty(UserDefinedName));
        }

        /// <summary>
        /// Gets or sets a possible value for this entry
        /// It might be the organized value for the modbus-register or the deprecated value and the line type is delay
        ///
        /// optional for empty line as the use of this for an empty line is deprecated
        /// </summary>
        [XmlElement("PreparedValue")]
        public int PreparedValue { get; set; }
        /// <summary>
        /// PreparedValue is never written for empty lines. When read back, such entries keep the
        /// default value 0.
        /// </summary>
        public bool ShouldSerializePreparedValue()
        {
            return (Type != SpecialListParameterType.EmptyLine);
        }

        /// <summary>
        /// Gets or sets a value for entrys comment
        /// </summary>
        [XmlElement("Comment")]
        public string Comment { get; set; }
        public bool ShouldSerializeComment()
        {
            return (!string.IsNullOrEmpty(Comment));
        }

        // ReSharper disable once MemberHidesStaticFromOuterClass
        [XmlElement("Type")]
        public SpecialListParameterType Type { get; set; }
    }



    public class ALDARIOListParameter : CVXPLEntryBase
    {
        /// <summary>
        /// Only for serialization!
        /// </summary>
        [Obsolete("Empty Constructor! Only for XML-deserialization", true)]
        public ALDARIOListParameter()
        {
        }

        /// <summary>
        /// Create new CVXPLEntry based on a parameter from current deviceconfig
        ///
        /// all neccessary values are set
        /// any other values that should be stored can be initialized later
        /// </summary>
        /// <param name="listEntry"></param>
        public ALDARIOListParameter(IParameterListEntry listEntry)
        {
            // Only default parameter entries carry an address, a set code and access flags, so any
            // other kind is rejected here.
            var impl_listEntry = listEntry as IDefaultParameterListEntry;
            if (impl_listEntry == null)
            {
                throw new ArgumentException("listEntry must be a 'IDefaultParameterListEntry'", "listEntry");
            }

            PreparedValue = impl_listEntry.OfflineValue;
            Comment = impl_listEntry.Comment;

            UserDefinedName = listEntry.ShouldSerializeUserDefinedName() ? listEntry.UserDefinedName : null;

            ReadWriteFlags = (int)impl_listEntry.AccessMode;
            Type = SpecialListParameterType.Default;
            Address = impl_listEntry.Address;
            // The device config ID is stored for display only; GetDeviceInfos groups entries with
            // it. Import looks the config ID up again from the device reference.
            ConfigId = impl_listEntry.ListParameter.XML_Parameter.Device.ConfigID;
            DeviceReference = impl_listEntry.DeviceReference;
            // A DeviceComponent of 2 marks an operator parameter and 1 marks a device parameter.
            // Import uses this value to pick the config ID, and other values only appear in older
            // files.
            DeviceComponent = impl_listEntry.ListParameter.XML_Parameter.IsOperatorParameter ? 2 : 1;
            SetCode = impl_listEntry.SetCode;
            SubIndex = impl_listEntry.SubIndex;
            UseCANopenMode = impl_listEntry.UseCANopenMode;
        }

        public override IParameterListEntry GenerateParameterListEntry(Dictionary<ushort, ushort> deviceAssignment)
        {
            // Get new DeviceReference
            var newDevRef = deviceAssignment != null ? deviceAssignment[(ushort)DeviceReference] : (ushort)DeviceReference;

            // Get parameter for entry
            var param = ParameterListUtilities.CreateParameterEntry(
                ParameterModelUtilities.GetDeviceInfo(DeviceComponent == 2 ? ObjectAndDeviceTreeHelper.GetOperatorCfgIdForDeviceReference(newDevRef, PELTELOR.ElreVia.Core.SystemInstances.Engine.Projects.PrimaryProject.Handle) : ObjectAndDeviceTreeHelper.GetCfgIdForDeviceReference(newDevRef, PELTELOR.ElreVia.Core.SystemInstances.Engine.Projects.PrimaryProject.Handle)).GetParameter(Address),
                newDevRef,
                PreparedValue,
                Comment
            );

            param.UserDefinedName = UserDefinedName;

            // to be backwards compatible we need to take the device defined values if we do not have some.
            // usually this should not be a problem because all entries supply these values.

            if (UseCANopenMode != null)
            {
                // Files that store the CANopen flag are taken as written. A missing sub-index
                // becomes 0.
                param.UseCANopenMode = (bool)UseCANopenMode;
                param.SetCode = SetCode;
                param.SubIndex = SubIndex ?? 0;
            }
            else
            {
                param.SetCode = SetCode;
                // Older files have no CANopen data. Their sub-index falls back to the set code
                // truncated to a byte, so 512 becomes 0. The CANopen default is then read from the
                // device's explicit service settings.
                param.SubIndex = SubIndex ?? (byte)SetCode;
                IExplicitServiceSettings explicitService = DeviceCommSettingsHelper.ServiceHelper.GetDefaultExplicitServiceSettings(param.ListParameter);
                // This assigns the device default to the generated entry.
                param.UseCANopenMode = explicitService.UseCANopenMode;
            }

            param.AccessMode = (ParameterAccessModes)ReadWriteFlags;
            return param;
        }

        [XmlElement("ReadWriteFlags")]
        public int ReadWriteFlags { get; set; }

        [XmlElement("Address")]
        public int Address { get; set; }

        [XmlElement("ConfigId")]
        public int ConfigId { get; set; }

        [XmlElement("DeviceReference")]
        public int DeviceReference { get; set; }

        [XmlElement("DeviceComponent")]
        public int DeviceComponent { get; set; }

        [XmlElement("SetCode")]
        public int SetCode { get; set; }
        [XmlElement("UseCANopenMode")]
        public bool? UseCANopenMode { get; set; }
        [XmlElement("SubIndex")]
        public byte? SubIndex { get; set; }
    }

}
