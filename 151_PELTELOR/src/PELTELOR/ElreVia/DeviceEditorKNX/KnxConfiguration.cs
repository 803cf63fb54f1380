/*
 * Reads a KNX connector's host parameters into memory: the maximum object count, the device
 * identification, and one CommunicationObject for each complete parameter slot. The objects are
 * stored in a sorted list keyed by channel number. KNXEditor creates a new instance on each Reload
 * and then calls LoadConfiguration once.
 */
using System;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.DeviceEditorKNX
{
    class KnxConfiguration
    {

        /// <summary>
        /// Keyed by each object's ChannelNumber. An object whose channel number is missing or
        /// unparsable is stored under key 0.
        /// </summary>
        LSortedList<uint, CommunicationObject> _liObjects = new LSortedList<uint, CommunicationObject>();
        internal LSortedList<uint, CommunicationObject> CommunicationObjecs { get { return _liObjects; } }
        
        internal void LoadConfiguration(IConnector con)
        {
            long lKey;
            IParameter para = null;

            #region MaxCommunicationObjekts
            para = con.HostParameterSet.GetParameter(KNXConstants.MAXOBJECTSCOUNT);
            // If the parameter is missing or empty, the field keeps its current value, which is 0
            // on a new instance, and the loop below then runs zero times. A failed TryParse also
            // sets the value to 0.
            if (!String.IsNullOrEmpty(para != null ?  para.Value : null))
                UInt32.TryParse(para.Value, out _nMaxCommunicationObjects);
            #endregion

            #region Identification
            para = con.HostParameterSet.GetParameter(KNXConstants.IDENTIFICATION);
            if (!String.IsNullOrEmpty(para != null ? para.Value : null))
                UInt64.TryParse(para.Value, out _nIdentification);
            #endregion

            #region Communication Objects
            // Slot ui reads keys 10000 + 10 * ui, plus 1 and plus 2. For example, ui = 1 reads
            // 10010, 10011 and 10012.
            lKey = KNXConstants.FIRSTCOMMUNICATIONOBJECT;
            for (uint ui = 0; ui < _nMaxCommunicationObjects; ui++ )
            {
                IParameter parachannel = con.HostParameterSet.GetParameter(lKey);
                IParameter paraobject = con.HostParameterSet.GetParameter(lKey + KNXConstants.COMMUNICATIONOBJECT);
                IParameter paradescription = con.HostParameterSet.GetParameter(lKey + KNXConstants.COMMUNICATIONDESCRIPTION);
                // A slot is used only when all three of its parameters exist. The key still
                // advances for a skipped slot, so later slots keep their positions.
                if (parachannel != null && paraobject != null && paradescription != null)
                {
                    CommunicationObject obj = new CommunicationObject();
                    // Any channel type other than Input is treated as Output.
                    if (parachannel.ChannelType == ChannelType.Input)
                    {
                        obj.Direction = KNXType.Input;
                    }
                    else
                    {
                        obj.Direction = KNXType.Output;
                    }
                    IDataElement element = paraobject.SubElements[KNXConstants.CHANNELNUMBER];
                    uint uiChannelNumber;
                    if (element != null && UInt32.TryParse(element.Value, out uiChannelNumber))
                        obj.ChannelNumber = uiChannelNumber;

                    element = paraobject.SubElements[KNXConstants.DATAPOINTTYPE];
                    ushort usType;
                    if (element != null && UInt16.TryParse(element.Value, out usType))
                        obj.KnxDataType.Type = usType;

                    element = paraobject.SubElements[KNXConstants.DATAPOINTSUBTYPE];
                    ushort usSubType;
                    if (element != null && UInt16.TryParse(element.Value, out usSubType))
                        obj.KnxDataType.SubType = usSubType;

                    element = paradescription.SubElements[KNXConstants.OBJECTNAME];
                    // Single quotes are removed from the name, the object function and the
                    // identifier.
                    if (element != null)
                        obj.Name = element.Value.Replace("'","");

                    element = paradescription.SubElements[KNXConstants.OBJECTFUNCTION];
                    if (element != null)
                        obj.ObjectFunction = element.Value.Replace("'","");

                    element = paradescription.SubElements[KNXConstants.IDENTIFIER];
                    if (element != null)
                        obj.Identifier = element.Value.Replace("'", "");

                    // The key is the parsed channel number, not the slot index, so the list's
                    // order follows channel numbers.
                    _liObjects.Add(obj.ChannelNumber,obj);
                }
                lKey = lKey + KNXConstants.FIRSTCOMMUNICATIONOBJECTINCREMENT;
            }
            #endregion Communication Objects
        
        }

        uint _nMaxCommunicationObjects;
        internal uint MaxCommunicationObjects { get { return _nMaxCommunicationObjects; } }
        ulong _nIdentification;
        internal ulong Identification { get { return _nIdentification; } }
    }
}
