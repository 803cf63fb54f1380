// The converter class of the part, which was not shipped with it: written for this build around the part's
// adapter, builder and CRC calculators.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml.Serialization;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceEditorProfibus.Controls;
using PELTELOR.ElreVia.DeviceEditorProfibus.ExternalConverter;

namespace PELTELOR.ElreVia.Safety.GSDConverter
{
    /// <summary>
    /// The safety converter of the PROFIBUS device import: turns the GSD data of a slave into its
    /// safety device description (SDD). A fail-safe slave (one with F-parameters) is converted only
    /// when the CRCs that its GSD file states for the parameter descriptions and for the IO
    /// structure description match the ones computed from the data.
    /// </summary>
    [ConditionalActivateMessages("AP.Safety")]
    [TypeGuid("{1D1322F9-8815-412C-83E9-FAF7B08FE216}")]
    public class GSD2SDDConverter : IGSDConverter
    {
        public byte[] ConvertToSDD(string stNativeDesc, string stDeviceName, string stSDDFile, IGSDData gsdData)
        {
            if (string.IsNullOrEmpty(stDeviceName))
            {
                throw CreateArgEx("stDeviceName");
            }
            if (string.IsNullOrEmpty(stSDDFile))
            {
                throw CreateArgEx("stSDDFile");
            }
            GSDAdapter adapter = new GSDAdapter(this, gsdData);
            adapter.CheckGSD();
            return adapter.CreateXmlData(stNativeDesc, stDeviceName, stSDDFile);
        }

        /// <summary>Every array channel needs sub-channels, the first of a length above zero.</summary>
        internal void CheckGSD(IGSDData gsdData)
        {
            IIOChannelInfo channelInfo = gsdData.GetIOChannnelInfo();
            CheckChannels(channelInfo.GetInChannels());
            CheckChannels(channelInfo.GetOutChannels());
        }

        /// <summary>
        /// Also checks the F-parameter description CRC, the IO structure description version (1
        /// or 2; version 1 has no U8U8 and no DInt channels) and its CRC.
        /// </summary>
        internal void CheckSafeGSD(IGSDData gsdData)
        {
            CheckGSD(gsdData);
            CRCCalculator crcCalculator = new CRCCalculator(this);
            IParameterInfo parameterInfo = gsdData.GetFParameterInfo();
            if (crcCalculator.CreateCRC(parameterInfo) != parameterInfo.GetParamDescCRC())
            {
                throw CreateAppEx(ErrorID.FParameterDescCRCError);
            }

            IIOChannelInfo2 channelInfo = (IIOChannelInfo2)gsdData.GetIOChannnelInfo();
            IOStructureDesc desc = new IOStructureDesc(channelInfo);
            if (desc.Version != IOStructureDesc.VERSION1 && desc.Version != IOStructureDesc.VERSION2)
            {
                throw CreateAppEx(ErrorID.FIOStructureDescVersionError);
            }
            if (desc.Version == IOStructureDesc.VERSION1
                && (desc.CountInputBytesU8U8 > 0 || desc.CountOutputBytesU8U8 > 0 || desc.CountInputChannelsDInt > 0 || desc.CountOutputChannelsDInt > 0))
            {
                throw CreateAppEx(ErrorID.GSDDataVersionInvalidChannelError);
            }
            if (crcCalculator.CreateCRC(desc) != channelInfo.GetIOStructureDescCRC())
            {
                throw CreateAppEx(ErrorID.FIOStructureDescCRCError);
            }
        }

        internal byte[] CreateXmlData(string stNativeDesc, string stDeviceName, string stSDDFile, IGSDData gsdData)
        {
            SDDBuilder builder = new SDDBuilder(this);
            return Serialize(builder.CreateXML(stDeviceName, Path.GetFileName(stSDDFile), stNativeDesc, GetCreatorInfo(), gsdData));
        }

        internal byte[] CreateSafeXmlData(string stNativeDesc, string stDeviceName, string stSDDFile, IGSDData gsdData)
        {
            SDDBuilder builder = new SDDBuilder(this);
            return Serialize(builder.CreateSafeXML(stDeviceName, Path.GetFileName(stSDDFile), stNativeDesc, GetCreatorInfo(), gsdData));
        }

        internal GSDConverterArgException CreateArgEx(string stParamName)
        {
            return new GSDConverterArgException(stParamName);
        }

        internal GSDConverterAppException CreateAppEx(ErrorID errorID)
        {
            return new GSDConverterAppException(errorID);
        }

        private void CheckChannels(List<IChannelData> channels)
        {
            foreach (IChannelData channel in channels)
            {
                List<IChannelData> subChannels = channel.GetSubChannels();
                if (channel.GetChannelType() == ChannelType.ARRAY
                    && (subChannels == null || subChannels.Count == 0 || subChannels[0].GetLength() == 0))
                {
                    throw CreateAppEx(ErrorID.GSDDataInvalidError);
                }
                if (subChannels != null)
                {
                    CheckChannels(subChannels);
                }
            }
        }

        private byte[] Serialize(safety_device_facet sddData)
        {
            try
            {
                using (MemoryStream stream = new MemoryStream())
                {
                    new XmlSerializer(typeof(safety_device_facet)).Serialize(stream, sddData);
                    return stream.ToArray();
                }
            }
            catch (InvalidOperationException)
            {
                throw CreateAppEx(ErrorID.XMLError);
            }
        }

        /// <summary>Name and version of this plug-in, e.g. "223_PELTELOR, V1.0.0.0".</summary>
        private string GetCreatorInfo()
        {
            AssemblyName assemblyName = GetType().Assembly.GetName();
            return string.Format("{0}, V{1}", assemblyName.Name, assemblyName.Version);
        }
    }
}
