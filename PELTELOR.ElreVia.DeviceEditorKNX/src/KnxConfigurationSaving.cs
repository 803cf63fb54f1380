// Written for this build: 151's saving of a configuration back to the connector (KnxConfiguration.SaveConfiguration,
// called by the communication object page, was not shipped). It writes what KnxConfiguration.LoadConfiguration reads.
using System;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorKNX
{
    static class KnxConfigurationSaving
    {
        /// <summary>
        /// Writes the communication objects into the connector's host parameters, in channel order, one block of
        /// ten parameter ids each (channel, object, description), as LoadConfiguration reads them: the direction is
        /// the channel parameter's channel type, texts are stored as quoted literals. The blocks after the last
        /// object, up to the maximum count, are removed.
        /// </summary>
        internal static void SaveConfiguration(this KnxConfiguration config, IConnector con)
        {
            IParameterSet parameters = con.HostParameterSet;
            long lKey = KNXConstants.FIRSTCOMMUNICATIONOBJECT;
            uint uiSlot = 0;
            foreach (CommunicationObject obj in config.CommunicationObjecs.Values)
            {
                ChannelType channelType = obj.Direction == KNXType.Input ? ChannelType.Input : ChannelType.Output;
                IParameter parachannel = parameters.GetParameter(lKey + KNXConstants.COMMUNICATIONCHANNEL);
                if (parachannel == null || parachannel.ChannelType != channelType)
                    parachannel = parameters.AddParameter(lKey + KNXConstants.COMMUNICATIONCHANNEL, obj.Name, AccessRight.Read, AccessRight.ReadWrite, channelType, GetIecType(obj.KnxDataType));

                IParameter paraobject = parameters.GetParameter(lKey + KNXConstants.COMMUNICATIONOBJECT)
                    ?? parameters.AddParameter(lKey + KNXConstants.COMMUNICATIONOBJECT, "KNXObject", AccessRight.Read, AccessRight.ReadWrite, ChannelType.None, KNXConstants.KNXOBJECT);
                SetSubElement(paraobject, KNXConstants.CHANNELNUMBER, obj.ChannelNumber.ToString());
                SetSubElement(paraobject, KNXConstants.DATAPOINTTYPE, obj.KnxDataType.Type.ToString());
                SetSubElement(paraobject, KNXConstants.DATAPOINTSUBTYPE, obj.KnxDataType.SubType.ToString());

                IParameter paradescription = parameters.GetParameter(lKey + KNXConstants.COMMUNICATIONDESCRIPTION)
                    ?? parameters.AddParameter(lKey + KNXConstants.COMMUNICATIONDESCRIPTION, "KNXObjectDescription", AccessRight.Read, AccessRight.ReadWrite, ChannelType.None, KNXConstants.KNXOBJECTDESCRIPTION);
                SetSubElement(paradescription, KNXConstants.OBJECTNAME, Quote(obj.Name));
                SetSubElement(paradescription, KNXConstants.OBJECTFUNCTION, Quote(obj.ObjectFunction));
                SetSubElement(paradescription, KNXConstants.IDENTIFIER, Quote(obj.Identifier));

                lKey += KNXConstants.FIRSTCOMMUNICATIONOBJECTINCREMENT;
                uiSlot++;
            }
            for (; uiSlot < config.MaxCommunicationObjects; uiSlot++)
            {
                parameters.RemoveParameter(lKey + KNXConstants.COMMUNICATIONCHANNEL);
                parameters.RemoveParameter(lKey + KNXConstants.COMMUNICATIONOBJECT);
                parameters.RemoveParameter(lKey + KNXConstants.COMMUNICATIONDESCRIPTION);
                lKey += KNXConstants.FIRSTCOMMUNICATIONOBJECTINCREMENT;
            }
        }

        static void SetSubElement(IParameter parameter, string stName, string stValue)
        {
            IDataElement element = parameter.SubElements != null && parameter.SubElements.Contains(stName) ? parameter.SubElements[stName] : null;
            if (element != null)
                element.Value = stValue;
        }

        /// <summary>Single quotes are the literal's delimiters, so quotes within the text are left out (LoadConfiguration drops them too).</summary>
        static string Quote(string stText)
        {
            return "'" + (stText ?? string.Empty).Replace("'", "") + "'";
        }

        /// <summary>The IEC type of the channel: the data point type's IEC type without its value range, e.g. "USINT(0..100)" gives "USINT".</summary>
        static string GetIecType(KNXDatatype datatype)
        {
            DataPointType type = DataPointDictionary.GetDataPointType(datatype.Type, datatype.SubType);
            if (type == null)
                return null;
            int nRange = type.IECType.IndexOf('(');
            return nRange < 0 ? type.IECType : type.IECType.Substring(0, nRange);
        }
    }
}
