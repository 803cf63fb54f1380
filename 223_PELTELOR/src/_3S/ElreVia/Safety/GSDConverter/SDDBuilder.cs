/*
 * Builds the object tree for a safety device description from parsed device data. CreateSafeXML
 * fills in the name and info block, a fail-safe protocol header, and two blob sections that split
 * the F-parameter block into header and parameter parts. It also adds the I/O structure, one
 * parameter set and that set's CRC description. It finds the F_Source_Add, F_Dest_Add, F_Par_CRC
 * and optional F_iPar_CRC reference parameters by case-insensitive name. CreateXML produces the
 * same info and I/O structure with a non-fail-safe protocol and no parameters. Both use
 * CreateIoStructure, which recurses through channels via CreateIOChannels; unsupported channel
 * types or invalid parameter data raise an exception created by the converter.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml.Serialization;
using PELTELOR.ElreVia.Safety.GSDConverter.Test;
using PELTELOR.ElreVia.DeviceEditorProfibus.Controls;
using PELTELOR.ElreVia.DeviceEditorProfibus.ExternalConverter;

namespace PELTELOR.ElreVia.Safety.GSDConverter
{
	[ConditionalActivateMessages("AP.Safety")]
	internal class SDDBuilder
	{
		/// <summary>
		/// Used here only to create the application exceptions thrown on invalid data.
		/// </summary>
		private GSD2SDDConverter _converter;
		private const int BITS = 8;

		internal SDDBuilder(GSD2SDDConverter converter)
		{
			ExceptionFactory.Assert(converter);
			this._converter = converter;
		}

		/// <summary>
		/// F_Source_Add, F_Dest_Add and F_Par_CRC must be among the reference parameters, or
		/// GSDDataInvalidError is thrown before any offsets are computed. The parameter set comes
		/// from CreateParameters and receives its crc_info afterwards.
		/// </summary>
		internal safety_device_facet CreateSafeXML(string stDeviceName, string fileID, string deviceInfo, string creatorInfo, IGSDData gsdData)
		{
			safety_device_facet sddData = new safety_device_facet();
			sddData.name = stDeviceName;
			sddData.info = new safety_device_facetInfo();
			sddData.info.file_id = fileID;
			sddData.info.device_info = deviceInfo;
			sddData.info.creator_info = creatorInfo;
			safety_device_facetProtocol_info protocolInfo = new safety_device_facetProtocol_info();
			protocolInfo.name="PROFIsafe SDD V1.0";
			protocolInfo.protocol_type = new safety_device_facetProtocol_infoProtocol_type();
			protocolInfo.protocol_type.Value=257;
			protocolInfo.protocol_type.fail_safe=true;
			protocolInfo.protocol_params_facet=0;
			sddData.protocol_info = protocolInfo;
			IRefData fSrcAdr  = gsdData.GetFParameterInfo().GetRefParameters().Find(delegate(IRefData match) { return string.Equals("F_Source_Add", match.GetName(), StringComparison.InvariantCultureIgnoreCase); });
			IRefData fDestAdr = gsdData.GetFParameterInfo().GetRefParameters().Find(delegate(IRefData match) { return string.Equals("F_Dest_Add", match.GetName(), StringComparison.InvariantCultureIgnoreCase); });
			IRefData fCRC = gsdData.GetFParameterInfo().GetRefParameters().Find(delegate(IRefData match) { return string.Equals("F_Par_CRC", match.GetName(), StringComparison.InvariantCultureIgnoreCase); });
			// In CreateParameters, the id numbering covers const parameters before reference
			// parameters, so this count is added to the F_Dest_Add index below.
			int countConstParam = gsdData.GetFParameterInfo().GetConstParameters().Count;
			if (fSrcAdr == null
				|| fCRC == null
				|| fDestAdr == null)
				throw this._converter.CreateAppEx(ErrorID.GSDDataInvalidError);
			UInt32 fParamLength = gsdData.GetFParameterInfo().GetParameterLength();
			// Example: an F_Source_Add offset of 5 gives a 3-byte header (24 bits). With a 14-byte
			// parameter block, the F-parameter section is then 11 bytes long and starts at bit 24.
			UInt32 fProtocolParamLength = fSrcAdr.GetOffset() - 2;
			UInt32 fParamLength1 = fParamLength - fProtocolParamLength;
			safety_device_facetProtocol_infoBlob_section blobHeader = new safety_device_facetProtocol_infoBlob_section();
			blobHeader.bit_offset=0;
			// Section offsets and lengths are in bits, hence the factor 8 on byte values.
			blobHeader.bit_length=fProtocolParamLength*8;
			blobHeader.name="F-Block Header";
			blobHeader.type="header";
			safety_device_facetProtocol_infoBlob_section blobParam = new safety_device_facetProtocol_infoBlob_section();
			blobParam.bit_offset=fProtocolParamLength*8;
			blobParam.bit_length= fParamLength1*8;
			blobParam.name="F-Parameter";
			blobParam.type="protocol_config";
			sddData.protocol_info.stack_params_info=new safety_device_facetProtocol_infoBlob_section[]
				{ 
					blobHeader,
					blobParam
				};
			Int32 iFDestAdrIndex = gsdData.GetFParameterInfo().GetRefParameters().IndexOf(fDestAdr);
			// Equals the id that F_Dest_Add receives in CreateParameters. With 2 const parameters
			// (ids 0 and 1) and F_Dest_Add at index 1 among the references, the id is 3.
			sddData.protocol_info.module_adr_param = (uint)(iFDestAdrIndex + countConstParam);
			sddData.io_structure = this.CreateIoStructure(gsdData.GetIOChannnelInfo());
			params_facetType parameter = this.CreateParameters(gsdData.GetFParameterInfo(), deviceInfo, creatorInfo);
			sddData.parameters=new params_facetType[]{ parameter };
			UInt32 iFCRCOffset=fCRC.GetOffset();
			params_facetTypeCrc_info crcInfo = new params_facetTypeCrc_info();
			crcInfo.start_value=0;
			crcInfo.polynom=20139;
			// The CRC value is 16 bits wide and sits at the F_Par_CRC byte offset, converted to
			// bits.
			crcInfo.bit_offset=iFCRCOffset*8;
			crcInfo.bit_length=16;
			crcInfo.null_substitute=1;
			crcInfo.modification=params_facetTypeCrc_infoModification.none;
			crcInfo.xor_mask=0;
			crcInfo.direction=params_facetTypeCrc_infoDirection.forward;
			IRefData fIParCRC = gsdData.GetFParameterInfo().GetRefParameters().Find(delegate(IRefData match) { return string.Equals("F_iPar_CRC", match.GetName(), StringComparison.InvariantCultureIgnoreCase); });
			// Without F_iPar_CRC, a single CRC section covers the F-parameter section minus its
			// last 2 bytes; with the numbers above, that is 72 bits starting at bit 24.
			if (fIParCRC == null)
			{
				params_facetTypeCrc_infoBlob_section blobSection1 = new params_facetTypeCrc_infoBlob_section();
				blobSection1.bit_offset=fProtocolParamLength*8;
				blobSection1.bit_length=(fParamLength1-2)*8;
				crcInfo.blob_section=new params_facetTypeCrc_infoBlob_section[]{ blobSection1};
			}
			else
			{
				// With F_iPar_CRC, that parameter's own bits form a first CRC section, listed
				// before the F-parameter section, and the same bit count is subtracted from the
				// F-parameter section's length. For example, a 4-byte F_iPar_CRC shortens 72 bits
				// to 40.
				params_facetTypeCrc_infoBlob_section blobSection2 = new params_facetTypeCrc_infoBlob_section();
				blobSection2.bit_offset=fIParCRC.GetOffset()*8;
				uint uLengthIParCRC=fIParCRC.GetInteger().GetSize()*8;
				blobSection2.bit_length=uLengthIParCRC;
				params_facetTypeCrc_infoBlob_section blobSection1 = new params_facetTypeCrc_infoBlob_section();
				blobSection1.bit_offset=fProtocolParamLength*8;
				blobSection1.bit_length=(fParamLength1-2)*8-uLengthIParCRC;
    			crcInfo.blob_section = new params_facetTypeCrc_infoBlob_section[] { blobSection2, blobSection1 };
			}
			parameter.crc_info=crcInfo;
			return sddData;
		}

		/// <summary>
		/// Non-fail-safe variant: it sets no stack sections, parameters or CRC, only
		/// identification, protocol name and type, and the I/O structure.
		/// </summary>
		internal safety_device_facet CreateXML(string stDeviceName, string fileID, string deviceInfo, string creatorInfo, IGSDData gsdData)
		{
			safety_device_facet sddData = new safety_device_facet();
			sddData.name = stDeviceName;
			sddData.info = new safety_device_facetInfo();
			sddData.info.file_id = fileID;
			sddData.info.device_info = deviceInfo;
			sddData.info.creator_info = creatorInfo;
			safety_device_facetProtocol_info protocolInfo = new safety_device_facetProtocol_info();
			protocolInfo.name="Unsafe SDD V1.0";
			protocolInfo.protocol_type = new safety_device_facetProtocol_infoProtocol_type();
			protocolInfo.protocol_type.Value=0xFF00;
			protocolInfo.protocol_type.fail_safe=false;
			sddData.protocol_info = protocolInfo;
			sddData.io_structure = this.CreateIoStructure(gsdData.GetIOChannnelInfo());
			return sddData;
		}

		/// <summary>
		/// For inputs and outputs, builds the channel tree from CreateIOChannels and takes the
		/// total bit length from the channel info.
		/// </summary>
		private safety_device_facetIo_structure CreateIoStructure(IIOChannelInfo channelInfo)
		{
			safety_device_facetIo_structure io = new safety_device_facetIo_structure();
			io.motorola = true;
			io_sectionType iosType = new io_sectionType();
			List<channelType> channels = this.CreateIOChannels(channelInfo.GetInChannels());
			iosType.channel = channels.ToArray();
			iosType.bit_length = channelInfo.GetInputLength();
			io.inputs = iosType;
			iosType = new io_sectionType();
			channels = this.CreateIOChannels(channelInfo.GetOutChannels());
			iosType.channel = channels.ToArray();
			iosType.bit_length = channelInfo.GetOutputLength();
			io.outputs = iosType;
			return io;
		}

		/// <summary>
		/// Ids form one running sequence: const parameters first, then reference parameters, then
		/// the two implicit text entries. For example, 2 const and 5 reference parameters give ids
		/// 0–1, then 2–6, then 7 and 8.
		/// </summary>
		private params_facetType CreateParameters(IParameterInfo parameterInfo, string deviceInfo, string creatorInfo)
		{
			params_facetType parameter = new params_facetType();
			parameter.name = "F-Parameter";
			parameter.blob_size=parameterInfo.GetParameterLength();
			parameter.motorola=true;
			uint paramId = 0;
			List<params_facetTypeParam> paramList = new List<params_facetTypeParam>();
			List<IConstData> constData = parameterInfo.GetConstParameters();
			ExceptionFactory.Assert(constData);
			foreach (IConstData constDatum in constData)
			{
				params_facetTypeParam constPara = new params_facetTypeParam();
				constPara.id=paramId++;
				constPara.type=params_facetTypeParamType.blob;
				// Const data become hidden blobs whose default value is their bytes as a
				// comma-separated decimal list; for example, {1, 2, 255} becomes "1,2,255".
				constPara.bit_offset=constDatum.GetOffset()*8;
				constPara.bit_length=(uint)constDatum.GetData().Length*8;
				constPara.default_value=CreateCSV(constDatum.GetData());
				constPara.hide=true;
				paramList.Add(constPara);
			}
			List<IRefData> refData = parameterInfo.GetRefParameters();
			ExceptionFactory.Assert(refData);
			foreach (IRefData refDatum in refData)
			{
				params_facetTypeParam para = new params_facetTypeParam();
				para.id=paramId++;
				para.name=refDatum.GetName();
				para.hide=!refDatum.IsVisible();
				para.read_only=!refDatum.IsEditable();
				para.description=refDatum.GetRangeText();
				para.default_value=refDatum.GetDefault().ToString();
				// Signedness is set only when the reference has integer info; otherwise the field
				// keeps its default.
				IInteger intPara = refDatum.GetInteger();
				if (intPara!=null)
					para.signed=intPara.IsSigned();
				else
					TestHelper.DoNothingButRespectCodingRules();
				// A bit field narrows the parameter to bits First..Last counted from its byte
				// offset. For example, offset 4, First 2 and Last 5 give bit_offset 34 and
				// bit_length 4; without a bit field, the whole integer size in bytes is used.
				IBitField bf = refDatum.GetBitField();
				if (bf!=null)
				{
					para.bit_offset=refDatum.GetOffset()*8+bf.GetFirst();
					para.bit_length=bf.GetLast()-bf.GetFirst()+1;
				}
				else
				{
					para.bit_offset=refDatum.GetOffset()*8;
					para.bit_length=intPara.GetSize()*8;
				}
				// A parameter becomes an enum when it has enum values or no range. Enum values are
				// filtered through CRCCalculator.GetValidEnumValues; failing that, a plain value
				// list is used with each number's text as its name. With neither, the data are
				// rejected.
				if (refDatum.GetEnumValues()!=null || refDatum.GetRange()==null)
				{
					// IEnumValue
					para.type=params_facetTypeParamType.@enum;
					List<params_facetTypeParamEnum_value> enumValues = new List<params_facetTypeParamEnum_value>();
					if (refDatum.GetEnumValues()!=null)
					{
						foreach (IEnumValue enumValue in CRCCalculator.GetValidEnumValues(refDatum))
						{
							params_facetTypeParamEnum_value newEnumValue = new params_facetTypeParamEnum_value();
							newEnumValue.name=enumValue.GetSymbol();
							newEnumValue.value=enumValue.GetValue();
							enumValues.Add(newEnumValue);
						}
					}
					else if (refDatum.GetValues()!=null)
					{
						foreach (long value in refDatum.GetValues())
						{
							params_facetTypeParamEnum_value newEnumValue = new params_facetTypeParamEnum_value();
							newEnumValue.name=value.ToString();
							newEnumValue.value=value;
							enumValues.Add(newEnumValue);
						}
					}
					else
					{
						throw this._converter.CreateAppEx(ErrorID.GSDDataInvalidError);
					}
					para.Items=enumValues.ToArray();
				}
				else
				{
					// IRange
					para.type=params_facetTypeParamType.int_32;
					ExceptionFactory.Assert(refDatum.GetRange());
					// Reached only when a range exists; its min and max become the int_32 bounds.
					params_facetTypeParamRange range = new params_facetTypeParamRange();
					range.lower=refDatum.GetRange().GetMin();
					range.upper=refDatum.GetRange().GetMax();
					para.Items=new object[]{range};
				}
				paramList.Add(para);
			}
			// The two implicit entries carry the deviceInfo and creatorInfo strings and take the
			// next two ids after the reference parameters.
			params_facetTypeParam param = this.CreateImplicitParam(paramId++,"Device Info",deviceInfo);	// add device info
			paramList.Add(param);
			param = this.CreateImplicitParam(paramId++,"Creator Info",creatorInfo);	// add creator info
			paramList.Add(param);
			parameter.param_list=paramList.ToArray();
			return parameter;
		}

		/// <summary>
		/// Builds a visible, read-only text parameter that occupies no bits in the blob (offset and
		/// length 0) and holds infoTxt as its default.
		/// </summary>
		private params_facetTypeParam CreateImplicitParam(uint id, string name, string infoTxt)
		{
			params_facetTypeParam param = new params_facetTypeParam() { 
				id = id,
				type = params_facetTypeParamType.text, 
				bit_offset = 0, 
				bit_length = 0,
				name = name, 
				description = string.Empty, 
				hide = false, 
				read_only = true,
				default_value = infoTxt
			};
			return param;
		}

		/// <summary>
		/// Joins bytes as decimal numbers with commas and no trailing separator; an empty array
		/// gives an empty string.
		/// </summary>
		private static string CreateCSV(byte[] data)
		{
			StringBuilder list = new StringBuilder();
			for (int i=0; i<data.Length; i++)
			{
				list.Append(data[i]);
				if (i<data.Length-1)
					list.Append(",");
				else
					TestHelper.DoNothingButRespectCodingRules();
			}
			return list.ToString();
		}

		/// <summary>
		/// Copies each channel's bit length and offset and recurses into sub-channels, so nested
		/// structs and arrays become nested channel arrays. For an ARRAY, the element count is its
		/// bit length divided by the first sub-channel's, so 64 bits of 16-bit elements give 4.
		/// Other channels recurse only when they have a non-empty sub-channel list.
		/// </summary>
		private List<channelType> CreateIOChannels(List<IChannelData> channelDatas)
		{
			List<channelType> ioChannels = new List<channelType>();
			foreach (IChannelData channelData in channelDatas)
			{
				channelType ioChannel = new channelType();
				ioChannel.bit_length = channelData.GetLength();
				ioChannel.bit_offset = channelData.GetOffset();
				ioChannel.type = this.ConvertChannelType(channelData.GetChannelType());
				if (channelData.GetChannelType() == ChannelType.ARRAY)
				{
					IChannelData tmpChannel = channelData.GetSubChannels()[0];
					ioChannel.elements = channelData.GetLength() / tmpChannel.GetLength();
					ioChannel.channel = this.CreateIOChannels(channelData.GetSubChannels()).ToArray();
				}
				else if (channelData.GetSubChannels()!=null && channelData.GetSubChannels().Count>0)
				{
					ioChannel.channel = this.CreateIOChannels(channelData.GetSubChannels()).ToArray();
				}
				else
					TestHelper.DoNothingButRespectCodingRules();
				ioChannels.Add(ioChannel);
			}
			return ioChannels;
		}

		/// <summary>
		/// Maps the six supported channel types one to one; any other value throws
		/// GSDDataInvalidError.
		/// </summary>
		private channelTypeType ConvertChannelType(ChannelType channelType)
		{
			switch(channelType)
			{
				case ChannelType.BOOL: 
					return channelTypeType.bits;
				case ChannelType.REAL32: 
					return channelTypeType.@float;
				case ChannelType.INT: 
					return channelTypeType.@int;
				case ChannelType.STRUCT:
					return channelTypeType.@struct;
				case ChannelType.UINT: 
					return channelTypeType.@uint;
				case ChannelType.ARRAY: 
					return channelTypeType.array;
				default:
					throw this._converter.CreateAppEx(ErrorID.GSDDataInvalidError);
			}
		}
	}
}
