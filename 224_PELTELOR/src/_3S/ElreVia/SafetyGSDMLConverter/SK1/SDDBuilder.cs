/*
 * Builds the in-memory safety device description (SDD) object tree for one submodule from data
 * taken out of GSDML. CreateSafeXML builds the fail-safe variant: device info, the PROFIsafe
 * protocol block, the F-Parameter blob layout, the IO structure, a parameter facet and the CRC
 * description of the F-Parameter record. CreateXML builds the non-safe variant with only info,
 * protocol and IO structure. Both share CreateIoStructure, which walks inputs and outputs through
 * CreateIOChannels and GetChannelType. The only shared state is the converter, used to turn text
 * IDs into default texts.
 */
using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.ProfinetIO.ExternalConverter;
using PELTELOR.ElreVia.SafetyUtilities;

namespace PELTELOR.ElreVia.SafetyGSDMLConverter.SK1
{
  /// <summary>
  /// Instances of this class create the security description document (sdd)
  /// out of the data extracted from GSDML.
  /// </summary>
  [ConditionalActivateMessages("AP.Safety")]
  internal class SDDBuilder
  {
    #region private const fields

    private const ushort BITS = 8;
    /// <summary>
    /// Length in bytes of an F-Parameter record without iPar_CRC: one byte each for the two flag
    /// bytes, two bytes each for source address, destination address, watchdog time and the
    /// parameter CRC, so 1+1+2+2+2+2 = 10.
    /// </summary>
    private const uint MIN_F_PARAM_LENGTH = 10;

    // see "PROFINET safetyXML Design Specification", section "F-Device XML-Schema", "parameter.facet"
    // the offset is in units of mem_units byte
    private const uint F_PRM_FLAG1_OFFSET = 0;
    private const uint F_PRM_FLAG2_OFFSET = F_PRM_FLAG1_OFFSET + 1;
    private const uint F_SOURCE_ADD_OFFSET = F_PRM_FLAG2_OFFSET + 1;
    private const uint F_DEST_ADD_OFFSET = F_SOURCE_ADD_OFFSET + 2;
    private const uint F_WD_TIME_OFFSET = F_DEST_ADD_OFFSET + 2;
    /// <summary>
    /// The chain gives byte offsets 0, 1, 2, 4 and 6 for flag1, flag2, source address, destination
    /// address and watchdog time, so the parameter CRC sits at byte 8 when no iPar_CRC is present.
    /// </summary>
    private const uint DEFAULT_F_PAR_CRC_OFFSET = F_WD_TIME_OFFSET + 2;

    /// <summary>
    /// When present, the 4-byte iPar_CRC is placed at byte 8, which moves the parameter CRC to byte
    /// 12 and grows the record from 10 to 14 bytes.
    /// </summary>
    private const uint IPAR_CRC_LENGTH = 4;

    #endregion private const fields

    /// <summary>
    /// Used only to look up default texts for channel and bit descriptions in CreateIOChannels and
    /// GetChannelType.
    /// </summary>
    private readonly GSDMLConverter _converter;

    internal SDDBuilder( GSDMLConverter converter )
    {
      // The converter is dereferenced later while channels are built, so a null converter is
      // rejected here rather than failing in the middle of building a description.
      ExceptionFactory.Assert( converter != null );

      _converter = converter;
    }

    /// <summary>
    /// Creates the safety device description of a fail-safe submodule.
    /// </summary>
    internal safety_device_facet CreateSafeXML( string nativeDesc, string submoduleID, string deviceName, string sddFileName
                                              , string creatorInfo, FParameterRecordDataInternal fParamData, IODataInternal ioData
                                              )
    {
      safety_device_facet sddDeviceFacet = new safety_device_facet();

      sddDeviceFacet.name = deviceName;

      // The same deviceInfo string is later stored as the default value of the implicit "Device
      // Info" parameter, so both CRCs end up in the description twice.
      object[] paramList = new object[] { nativeDesc, submoduleID, fParamData.ParamDescCRC, ioData.IoStructureDescCRC };
      string deviceInfo = string.Format("{0}, {1}, F_ParamDescCRC={2}, F_IO_StructureDescCRC={3}"
                                          , paramList
                                        );

      sddDeviceFacet.info = new safety_device_facetInfo();
      sddDeviceFacet.info.file_id = sddFileName;
      sddDeviceFacet.info.device_info = deviceInfo;
      sddDeviceFacet.info.creator_info = creatorInfo;

      safety_device_facetProtocol_info safetyProtocol = new safety_device_facetProtocol_info();                  
      safetyProtocol.name = "PROFIsafe SDD V1.0";
      safetyProtocol.protocol_type = new safety_device_facetProtocol_infoProtocol_type();
      safetyProtocol.protocol_type.Value = 0x0101; // SID; // see MT636401 "Common Table of Assignment of the PROFIsafe-Telegram Identifiers"
      safetyProtocol.protocol_type.fail_safe = true;
      safetyProtocol.protocol_params_facet = 0; // for the time being version '.0' is assumed
      sddDeviceFacet.protocol_info = safetyProtocol;

      // Start from the layout without iPar_CRC: 10 bytes, CRC at byte 8.
      uint fParamLength = MIN_F_PARAM_LENGTH;
      uint fParamCrcOffset = DEFAULT_F_PAR_CRC_OFFSET;

      // if BlockID indicates iPar_CRC, it must be specified in F-Parameter record data
      bool crcIsPartOfFPar = FParameterRecordDataInternal.IParCRCInBlockId(fParamData);
      // With iPar_CRC the record becomes 14 bytes and the CRC offset 12; the assert requires the
      // iPar_CRC value to be set whenever BlockID says it is present.
      if (crcIsPartOfFPar)
      {
        ExceptionFactory.Assert(fParamData.iParCRCSpecified);
        fParamLength += IPAR_CRC_LENGTH;
        fParamCrcOffset += IPAR_CRC_LENGTH;
      }
      else
      {TestHelper.DoNothingButRespectCodingRules();}

      // One blob section covers the whole F-Parameter record from bit 0, for example 10 * 8 = 80
      // bits, or 112 bits with iPar_CRC.
      safety_device_facetProtocol_infoBlob_section paramParamInfo = new safety_device_facetProtocol_infoBlob_section();
      paramParamInfo.bit_offset = 0; 
      // F-Parameter record data size without iPar_CRC (10 bytes) + iPar_CRC (4 bytes) if present
      paramParamInfo.bit_length = fParamLength * BITS; 
      paramParamInfo.name = "F-Parameter"; 
      paramParamInfo.type = "protocol_config";
      sddDeviceFacet.protocol_info.stack_params_info = new[] { paramParamInfo };

      // The value 6 matches the id CreateParameters gives the destination address: ids are
      // assigned in order 0 to 7 for CheckiPar, SIL, CRC length, BlockID, ParVersion, source
      // address, destination address and watchdog time, so reordering those entries breaks this
      // reference.
      sddDeviceFacet.protocol_info.module_adr_param = 6; // id of the destination address parameter
      sddDeviceFacet.protocol_info.module_adr_paramSpecified = true;

      sddDeviceFacet.io_structure = this.CreateIoStructure( ioData );
      // fParamLength is passed on so that blob_size in the parameter facet agrees with the stack
      // parameter blob length set above.
      params_facetType parameterType = this.CreateParameters( fParamData, fParamLength, deviceName, deviceInfo, creatorInfo );

      sddDeviceFacet.parameters = new [] { parameterType };
      // Describes the 16-bit parameter CRC with start value 0 and the same polynomial constant
      // that ProfiSafeCRCCalculator uses for its 16-bit mode.
      params_facetTypeCrc_info crcInfo = new params_facetTypeCrc_info();
      crcInfo.start_value = 0x0;
      crcInfo.polynom = ProfiSafeCRCCalculator.CRC_POLYNOM16;
      // Gives bit 64 without iPar_CRC and bit 96 with it.
      crcInfo.bit_offset = fParamCrcOffset * BITS; // CRC is always located at the end of F-Parameter
      crcInfo.bit_length = 16; // 2 bytes, CRC16
      crcInfo.null_substitute = 0x1;
      crcInfo.modification = params_facetTypeCrc_infoModification.none;
      crcInfo.xor_mask = 0x0;
      crcInfo.direction = params_facetTypeCrc_infoDirection.forward;
      // This section covers bits 0 to 63, the 8 bytes from flag1 through the watchdog time.
      params_facetTypeCrc_infoBlob_section bsect = new params_facetTypeCrc_infoBlob_section();
      bsect.bit_offset = 0x0;
      bsect.bit_length = 0x40;
      if (!crcIsPartOfFPar)
      {
        crcInfo.blob_section = new[] { bsect }; // CRC is calculated over first 8 bytes of F-Parameter
      }
      else
      {
        ExceptionFactory.Assert(fParamData.iParCRCSpecified);
        // This section covers bits 64 to 95, the 4 iPar_CRC bytes; it is listed ahead of the
        // first-8-bytes section in the array.
        params_facetTypeCrc_infoBlob_section bsect1 = new params_facetTypeCrc_infoBlob_section();
        bsect1.bit_offset = 0x40;
        bsect1.bit_length = 0x20;
        crcInfo.blob_section = new[] { bsect1, bsect }; // CRC is calculated over first 12 bytes of F-Parameter
      }

      // crc_info is set on the same object already placed in sddDeviceFacet.parameters, so the
      // description picks it up even though it is assigned afterwards.
      parameterType.crc_info = crcInfo;

      return sddDeviceFacet;
    }

    /// <summary>
    /// Builds the non-safe description: device info holds only the native description and submodule
    /// ID, and no parameters, stack parameters or CRC description are created.
    /// </summary>
    internal safety_device_facet CreateXML( string nativeDesc, string submoduleID, string deviceName, string sddFileName, string creatorInfo, IODataInternal ioData )
    {
      safety_device_facet sddDeviceFacet = new safety_device_facet();

      sddDeviceFacet.name = deviceName;

      object[] paramList = new object[] { nativeDesc, submoduleID };
      string deviceInfo = string.Format( "{0}, {1}", paramList );

      sddDeviceFacet.info = new safety_device_facetInfo();
      sddDeviceFacet.info.file_id = sddFileName;
      sddDeviceFacet.info.device_info = deviceInfo;
      sddDeviceFacet.info.creator_info = creatorInfo;

      safety_device_facetProtocol_info unsafeProtocol = new safety_device_facetProtocol_info();
      // protocol_params_facet is not set here, unlike the fail-safe variant.
      unsafeProtocol.name = "Unsafe SDD V1.0";
      unsafeProtocol.protocol_type = new safety_device_facetProtocol_infoProtocol_type();
      unsafeProtocol.protocol_type.Value = 0xFF00; // SID, see MT636401 "Common Table of Assignment of the PROFIsafe-Telegram Identifiers"
      unsafeProtocol.protocol_type.fail_safe = false;
      sddDeviceFacet.protocol_info = unsafeProtocol;

      // Uses the same channel layout code as the fail-safe variant.
      sddDeviceFacet.io_structure = CreateIoStructure(ioData);

      return sddDeviceFacet;
    }

    /// <summary>
    /// Lists the F-Parameters in record order with ids counted up from 0, followed by two text-only
    /// parameters; parameters sharing a byte are told apart by their BitField.FirstBit inside
    /// CreateParamType.
    /// </summary>
    private params_facetType CreateParameters(   FParameterRecordDataInternal fParamData
                                               , uint fParamLength
                                               , string deviceName
                                               , string deviceInfo
                                               , string creatorInfo
                                             )
    {
      params_facetType paramFacet = new params_facetType();

      paramFacet.name = "F-Parameter";

      // Gets the same byte count as the stack parameter blob, 10 or 14.
      paramFacet.blob_size = fParamLength;

      // always store in order MSB->LSB
      paramFacet.motorola = true;

      // don't use units
      paramFacet.has_unit = false;

      /**
       * list of F-Parameters in order of appearance in the F-Parameter record
       */ 
      uint paramID = 0;
      List<params_facetTypeParam> fParameterParameters = new List<params_facetTypeParam>();

      uint byteOffset = F_PRM_FLAG1_OFFSET;
      // Which CreateParamType overload runs depends on the static type of each fParamData
      // property: range parameters or enum parameters.
      params_facetTypeParam checkIParParam = CreateParamType<FCheckiParValue>(byteOffset, fParamData.CheckiPar);
      checkIParParam.id = paramID++;
      fParameterParameters.Add(checkIParParam);

      params_facetTypeParam silParam = CreateParamType<FSILValue>(byteOffset, fParamData.Sil);
      silParam.id = paramID++;
      fParameterParameters.Add(silParam);

      params_facetTypeParam crcLengthParam = CreateParamType<FCRCLengthValue>(byteOffset, fParamData.CrcLength);
      crcLengthParam.id = paramID++;
      fParameterParameters.Add(crcLengthParam);

      // BlockID and ParVersion both live in the second flag byte and differ only by their bit
      // fields.
      byteOffset = F_PRM_FLAG2_OFFSET;
      params_facetTypeParam blockIDParam = CreateParamType<ushort>(byteOffset, fParamData.BlockID);
      blockIDParam.id = paramID++;
      fParameterParameters.Add(blockIDParam);

      params_facetTypeParam parVersionParam = CreateParamType<ushort>(byteOffset, fParamData.ParVersion);
      parVersionParam.id = paramID++;
      fParameterParameters.Add(parVersionParam);

      byteOffset = F_SOURCE_ADD_OFFSET;
      params_facetTypeParam sourceAddParam = CreateParamType<ushort>(byteOffset, fParamData.SourceAdd);
      sourceAddParam.id = paramID++;
      fParameterParameters.Add(sourceAddParam);

      byteOffset = F_DEST_ADD_OFFSET;
      params_facetTypeParam destAddParam = CreateParamType<ushort>(byteOffset, fParamData.DestAdd);
      destAddParam.id = paramID++;
      fParameterParameters.Add(destAddParam);

      byteOffset = F_WD_TIME_OFFSET;
      params_facetTypeParam wdTimeParam = CreateParamType<ushort>(byteOffset, fParamData.WdTime);
      wdTimeParam.id = paramID++;
      fParameterParameters.Add(wdTimeParam);

      // iPar_CRC, when present, takes bytes 8 to 11, and the offset then moves to 12 so the
      // parameter CRC follows it.
      byteOffset = DEFAULT_F_PAR_CRC_OFFSET;
      if (FParameterRecordDataInternal.IParCRCInBlockId(fParamData))
      {
        ExceptionFactory.Assert(fParamData.iParCRCSpecified);
        params_facetTypeParam iParCRCParam = CreateParamType<uint>(byteOffset, fParamData.iParCRC);
        iParCRCParam.id = paramID++;
        fParameterParameters.Add(iParCRCParam);
        byteOffset += IPAR_CRC_LENGTH;
      }
      else
      {TestHelper.DoNothingButRespectCodingRules();}

      // The parameter CRC lands at byte 8 or 12, the same offset CreateSafeXML uses for crc_info.
      params_facetTypeParam crcInfoParam = CreateParamType<ushort>(byteOffset, fParamData.ParCRC);
      crcInfoParam.id = paramID++;
      fParameterParameters.Add(crcInfoParam);

      // The text parameters take the next ids: ParCRC has id 8 and these two ids 9 and 10 without
      // iPar_CRC, or 9, 10 and 11 with it.
      params_facetTypeParam deviceParam = CreateImplicitParam( paramID++, "Device Info", deviceInfo );
      deviceParam.description = deviceName;
      fParameterParameters.Add( deviceParam );

      // additional parameters by specification
      params_facetTypeParam creatorParam = CreateImplicitParam( paramID++, "Creator Info", creatorInfo );
      fParameterParameters.Add( creatorParam );

      paramFacet.param_list = fParameterParameters.ToArray();

      return paramFacet;
    }

    /// <summary>
    /// Maps a range parameter to an int_32 entry whatever T is; the bounds go through
    /// Convert.ToInt64, so T must convert to a long.
    /// </summary>
    private params_facetTypeParam CreateParamType<T>( uint byteOffset, RangeParameter<T> rangeParameter )
    {
      params_facetTypeParam param = new params_facetTypeParam();
      param.name        = rangeParameter.Name;
      param.hide        = ! rangeParameter.Visible;
      param.read_only   = ! rangeParameter.Changeable;
      // The description text shows the allowed range as "min..max".
      param.description = String.Format("{0}..{1}", rangeParameter.Min, rangeParameter.Max);
      // Hidden parameters get "0" as default instead of their real default value.
      if (rangeParameter.Visible)
      { param.default_value = rangeParameter.DefaultValue.ToString(); }
      else
      { param.default_value = "0"; }
      // Without a bit field the parameter starts on a byte boundary, for example byte offset 6
      // gives bit 48; with one, FirstBit is added to that.
      if (rangeParameter.BitField != null)
      { param.bit_offset  = byteOffset * BITS + rangeParameter.BitField.FirstBit; }
      else
      { param.bit_offset  = byteOffset * BITS; }
      param.bit_length  = rangeParameter.BitLength;
      param.type        = params_facetTypeParamType.int_32;

      params_facetTypeParamRange range = new params_facetTypeParamRange();
      range.lower = Convert.ToInt64( rangeParameter.Min );
      range.upper = Convert.ToInt64( rangeParameter.Max );

      param.Items = new object[] { range };
      return param;
    }

    /// <summary>
    /// Maps an enum parameter to an enum entry with one name/value pair per allowed value, keeping
    /// the order of AllowedValues.
    /// </summary>
    private params_facetTypeParam CreateParamType<T>( uint byteOffset, AbstractEnumParameter<T> enumParameter )
    {
      params_facetTypeParam param = new params_facetTypeParam();
      param.name        = enumParameter.Name;
      param.hide        = ! enumParameter.Visible;
      param.read_only   = ! enumParameter.Changeable;
      if (enumParameter.Visible)
      { param.default_value = enumParameter.GetValue( enumParameter.DefaultValue ).ToString(); }
      else
      { param.default_value = "0"; }

      // Enum parameters always sit inside a flag byte, so a bit field is required to place them.
      ExceptionFactory.Assert( enumParameter.BitField != null );

      param.bit_offset = byteOffset * BITS + enumParameter.BitField.FirstBit;
      param.bit_length = enumParameter.BitLength;
      param.type = params_facetTypeParamType.@enum;
      List<params_facetTypeParamEnum_value> valueList = new List<params_facetTypeParamEnum_value>();
      string valueText = String.Empty;
      foreach ( T allowedValue in enumParameter.AllowedValues  )
      {
        // A single space is put between symbols, but not before the first, so the description is
        // the symbols joined by spaces.
        if (valueText.Length > 0)
        { valueText += " "; }
        else
        {TestHelper.DoNothingButRespectCodingRules();}
        params_facetTypeParamEnum_value valueEntry = new params_facetTypeParamEnum_value();
        valueEntry.name = enumParameter.GetSymbol( allowedValue );
        valueEntry.value = enumParameter.GetValue( allowedValue );
        valueList.Add ( valueEntry);
        valueText += valueEntry.name;
      }
      param.Items = valueList.ToArray();
      param.description = valueText;
      return param;
    }

    /// <summary>
    /// Text-only parameters have zero bit offset and length, so they take no space in the binary
    /// blob; their text is carried in default_value and they are read-only.
    /// </summary>
    private params_facetTypeParam CreateImplicitParam( uint id, string name, string infoTxt )
    {
      return new params_facetTypeParam() { id = id,
                                           type = params_facetTypeParamType.text,
                                           bit_offset = 0,
                                           bit_length = 0,
                                           name = name,
                                           description = String.Empty,
                                           hide = false,
                                           read_only = true,
                                           default_value = infoTxt
                                         };
    }

    /// <summary>
    /// Inputs and outputs are laid out separately, so bit offsets start again at 0 for the outputs.
    /// </summary>
    private safety_device_facetIo_structure CreateIoStructure(IODataInternal ioData)
    {
      safety_device_facetIo_structure ios = new safety_device_facetIo_structure();
      ios.motorola = true;

      io_sectionType inputs = new io_sectionType();
      uint inputLength = 0;
      List<channelType> channelsIn = CreateIOChannels( ioData.Inputs, out inputLength );
      inputs.channel = channelsIn.ToArray();
      inputs.bit_length = inputLength;
      ios.inputs = inputs;

      io_sectionType outputs = new io_sectionType();
      uint outputLength = 0;
      List<channelType> channelsOut = CreateIOChannels( ioData.Outputs, out outputLength );
      outputs.channel = channelsOut.ToArray();
      outputs.bit_length = outputLength;
      ios.outputs = outputs;

      return ios;
    }

    /// <summary>
    /// Places channels one after another by keeping a running bit count, which also becomes the
    /// total bit length of the section.
    /// </summary>
    private List<channelType> CreateIOChannels( IODataList items, out uint bitLength )
    {
      bitLength = 0;
      List<channelType> channels = new List<channelType>();
      channelType channel;
      foreach (IODataItem item in items)
      {
        // IsInUse and IsOutUse items get no channel, but their bits still advance the offset so
        // later channels keep their positions; if such an item reports 8 bits and an INT16 item
        // reports 16, the INT16 channel gets offset 8 and the section length is 24.
        if (item.DataType != IoDataType.IOInputDt_BOOL8_IsInUse
            && item.DataType != IoDataType.IOInputDt_BOOL8_IsOutUse)
        {
          channel = GetChannelType( item );
            // The offset is taken before the channel's own length is added.
            channel.bit_offset = bitLength;
          bitLength += channel.bit_length;
          channel.description = _converter.GetDefaultText( item.TextID );
          channels.Add( channel );
        }
        else
        {
          bitLength += item.BitLength;
        }
      }

      return channels;
    }
    
    /// <summary>
    /// Takes bit_length from the item and picks the channel type, plus sub-channels for structured
    /// types, from the data type; data types not handled here throw.
    /// </summary>
    private channelType GetChannelType( IODataItem ioDataItem )
    {
      channelType type = new channelType();
      type.bit_length = ioDataItem.BitLength;
      bool useAsBits  = ioDataItem.UseAsBits;
      bool hasBitItems  = ioDataItem.BitItems.Count > 0;

      IoDataType dt = ioDataItem.DataType;
      switch (dt)
      {
        case IoDataType.IOInputDt_INT8:
        case IoDataType.IOInputDt_INT16:
        case IoDataType.IOInputDt_INT32:
        case IoDataType.IOInputDt_INT64:
          type.type = channelTypeType.@int;
          break;
        case IoDataType.IOInputDt_BIT:
        case IoDataType.IOInputDt_BITARR8:
        case IoDataType.IOInputDt_BITARR16:
        case IoDataType.IOInputDt_BITARR64:
          // Bit types become a struct of single-bit sub-channels when used as bits and at least
          // one bit has its own text, plain bits when used as bits without texts, and an unsigned
          // integer otherwise.
          if (useAsBits)
          {
            if (hasBitItems)
            {
              type.type = channelTypeType.@struct;
              type.logical_type = GetLogicalTypeOfUnsignedInt( dt );
              List<channelType> bits = new List<channelType>();
              // One sub-channel per bit of the item, each 1 bit long at its own index.
              for (byte i = 0; i < ioDataItem.BitLength; i++)
              {
                string description = null;
                string textID = null;
                // BitItems is keyed by bit index; bits without an entry are named by index, for
                // example "Bit3".
                if (ioDataItem.BitItems.TryGetValue( i, out textID ))
                { description = _converter.GetDefaultText( textID ); }
                else
                { description = String.Format( "Bit{0}", i ); }

                channelType vb = new channelType();
                vb.bit_length = 0x1;
                vb.bit_offset = i;
                vb.description = description;
                vb.type = channelTypeType.bits;
                bits.Add( vb );
              }
              type.channel = bits.ToArray();
            }
            else
            {
              type.type = channelTypeType.bits;
            }
          }
          else
          {
            type.type = channelTypeType.@uint;
          }
          break;
        case IoDataType.IOInputDt_REAL32:
        case IoDataType.IOInputDt_REAL64:
          type.type = channelTypeType.@float;
          break;
        // Two 8-bit unsigned fields at bits 0 and 8, 16 bits in all.
        case IoDataType.IOInputDt_UNSIGNED8_UNSIGNED8: // 2 byte
          type.type = channelTypeType.@struct;
          channelType fsValueByte = new channelType();
          fsValueByte.type = channelTypeType.@uint;
          fsValueByte.bit_offset = 0;
          fsValueByte.bit_length = 8;
          channelType fsControlByte = new channelType();
          fsControlByte.type = channelTypeType.@uint;
          fsControlByte.bit_offset = 8;
          fsControlByte.bit_length = 8;
          type.channel = new[] { fsValueByte, fsControlByte };
          break;
        // A 32-bit float at bit 0 and an 8-bit unsigned field at bit 32, 40 bits or 5 bytes in
        // all.
        case IoDataType.IOInputDt_COMPOSITE: // 5 byte
          type.type = channelTypeType.@struct;
          channelType fsValueWord = new channelType();
          fsValueWord.type = channelTypeType.@float;
          fsValueWord.bit_offset = 0;
          fsValueWord.bit_length = 32;
          channelType fsControlByte2 = new channelType();
          fsControlByte2.type = channelTypeType.@uint;
          fsControlByte2.bit_offset = 32;
          fsControlByte2.bit_length = 8;
          type.channel = new[] { fsValueWord, fsControlByte2 };
          break;
        // An array with item.Length elements, each 8 bits for bytes or 16 bits for words.
        case IoDataType.IOInputDt_UNSIGNED8_Array: // bytes
        case IoDataType.IOInputDt_UNSIGNED16_Array: // words
          type.type = channelTypeType.array;
          type.elements = ioDataItem.Length;
          type.elementsSpecified = true;
          channelType channel = new channelType();
          channel.type = channelTypeType.@uint;
          channel.bit_length = 8;
          if (dt == IoDataType.IOInputDt_UNSIGNED16_Array)
          { channel.bit_length = 16; }
          type.channel = new[] { channel };
          break;
        // Six unsigned fields at bits 0, 16, 24, 32, 40 and 48 with lengths 16, 8, 8, 8, 8 and 8,
        // 56 bits in all.
        case IoDataType.IOInputDt_TIME:
          type.type = channelTypeType.@struct;
          channelType channelTime = new channelType();
          channelTime.type = channelTypeType.@uint;
          channelTime.bit_offset = 0;
          channelTime.bit_length = 16;
          channelType channelTimeDay = new channelType();
          channelTimeDay.type = channelTypeType.@uint;
          channelTimeDay.bit_offset = 16;
          channelTimeDay.bit_length = 8;
          channelType channelTimeMS = new channelType();
          channelTimeMS.type = channelTypeType.@uint;
          channelTimeMS.bit_offset = 24;
          channelTimeMS.bit_length = 8;
          channelType channelTimeMin = new channelType();
          channelTimeMin.type = channelTypeType.@uint;
          channelTimeMin.bit_offset = 32;
          channelTimeMin.bit_length = 8;
          channelType channelTimeSec = new channelType();
          channelTimeSec.type = channelTypeType.@uint;
          channelTimeSec.bit_offset = 40;
          channelTimeSec.bit_length = 8;
          channelType channelTimeHour = new channelType();
          channelTimeHour.type = channelTypeType.@uint;
          channelTimeHour.bit_offset = 48;
          channelTimeHour.bit_length = 8;
          type.channel = new[] { channelTime, channelTimeDay, channelTimeMS, channelTimeMin, channelTimeSec, channelTimeHour };
          break;
        // Both types use the same layout: 32 bits at bit 0 and 16 bits at bit 32, 48 bits in all.
        case IoDataType.IOInputDt_TIMEDATE:
        case IoDataType.IOInputDt_TIMEOFDAY:
          type.type = channelTypeType.@struct;
          channelType channelDate = new channelType();
          channelDate.type = channelTypeType.@uint;
          channelDate.bit_offset = 0;
          channelDate.bit_length = 32;
          channelType channelDays = new channelType();
          channelDays.type = channelTypeType.@uint;
          channelDays.bit_offset = 32;
          channelDays.bit_length = 16;
          type.channel = new[] { channelDate, channelDays };
          break;
        case IoDataType.IOInputDt_MAC_ADDR:
          type.type = channelTypeType.@uint;
          break;
        case IoDataType.IOInputDt_SECONDS:
          type.type = channelTypeType.@uint;
          break;
        case IoDataType.IOInputDt_Version:
          type.type = channelTypeType.@uint;
          break;
        case IoDataType.IOInputDt_SLOT_NUMBER:
          type.type = channelTypeType.@int;
          break;

        default:
          throw new GSDMLConverterInternalErrorException();
      }
      return type;
    }

    /// <summary>
    /// Gives the logical type name for the four bit types that GetChannelType can pass here; any
    /// other value throws.
    /// </summary>
    private string GetLogicalTypeOfUnsignedInt( IoDataType dataType )
    {
      switch (dataType)
      {
        case IoDataType.IOInputDt_BIT:
          return "BYTE";
        case IoDataType.IOInputDt_BITARR8:
          return "WORD";
        case IoDataType.IOInputDt_BITARR16:
          return "DWORD";
        case IoDataType.IOInputDt_BITARR64:
          return "LWORD";

        default:
          throw new GSDMLConverterInternalErrorException();
      }
    }
  }
}
