/*
 * Creates generic bit-field channels for a connection. Inputs get one channel per byte or per two
 * bytes, and outputs one byte channel per byte. The caller's ref counters give the parameter ids
 * and advance by one per channel. Channel names number from the counter's low 16 bits.
 */
using PELTELOR.ElreVia.DeviceEditorCIP.EtherNetIP;
using PELTELOR.ElreVia.DeviceObject;
using System;
using System.Xml.Serialization;
using PELTELOR.ElreVia.DeviceEditorCIP;

namespace PELTELOR.ElreVia.DeviceEditorCIP.Mapping
{
    public class SingleTypeMappingCreator : BaseMappingCreator
    {
        public SingleTypeMappingCreator(IConnector connector) : base(connector)
        {
        }

        public ChannelMappingType MappingType { get; set; } = ChannelMappingType.BYTE;

        public override void CreateMapping(EthernetIpConnection connection, ref long lLastInputChannel, ref long lLastOutputChannel)
        {
            String strChannel;
            String strDataType;

            GenericDeviceOptions genericDeviceOptions = new GenericDeviceOptions();
            genericDeviceOptions.ReadGenericeDeviceOptions(Connector);

            //Create Inputs
            for (int i = 0; i < connection.ToSize;)
            {
                // The name uses the low 16 bits plus one: a counter of 0x10004 gives "Input5".
                strChannel = "Input" + ((lLastInputChannel & 0xFFFF) + 1)
                    .ToString();
                if (MappingType == ChannelMappingType.BYTE)
                {
                    // Word channels need BYTE mode, at least two bytes left and OnlyByteChannels
                    // off. For example, ToSize 5 gives word, word, byte: three channels covering
                    // bytes 0–1, 2–3 and 4.
                    if (i <= connection.ToSize - 2 && connection.ToSize >= 2 && !genericDeviceOptions.OnlyByteChannels)
                    {
                        strDataType = "localTypes:TBitFieldWord";
                        i += 2;
                    }
                    else
                    {
                        strDataType = "localTypes:TBitFieldByte";
                        i++;
                    }
                }
                else
                {
                    strDataType = "localTypes:TBitFieldByte";
                    i++;
                }

                AddParameter(lLastInputChannel, strDataType, strChannel, ChannelType.Input, AccessRight.ReadWrite, connection);

                lLastInputChannel++;
            }

            //Create Outputs
            for (int i = 0; i < connection.OtSize;)
            {
                // Outputs are always byte channels, whatever MappingType or the device options
                // say.
                strChannel = "Output" + ((lLastOutputChannel & 0xFFFF) + 1).ToString();
                strDataType = "localTypes:TBitFieldByte";
                i++;
                AddParameter(lLastOutputChannel, strDataType, strChannel, ChannelType.Output, AccessRight.ReadWrite, connection);

                lLastOutputChannel++;
            }
        }
    }
}
