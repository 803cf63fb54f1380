using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using PELTELOR.ElreVia.ProfinetIO.ExternalConverter;

using PELTELOR.ElreVia.SafetyUtilities;


namespace PELTELOR.ElreVia.SafetyGSDMLConverter.SK1
{
  /// <summary>
  /// List of the IO data items of one module.
  /// </summary>
  [ConditionalActivateMessages("AP.Safety")]
  internal class IODataList : List<IDataItem>, IDataItemList
  {
    #region construction

    internal IODataList()
    {
    }

    #endregion construction


    #region public IDataItemList Methods

    public IDataItem AddDataItem(IoDataType dataType, bool useAsBits, string textID)
    {
      IODataItem ioDataItemInfo = new IODataItem();
      ioDataItemInfo.DataType = dataType;
      ioDataItemInfo.UseAsBits = useAsBits;
      ioDataItemInfo.TextID = textID;

      Add(ioDataItemInfo);

      return ioDataItemInfo;
    }

    public IDataItem AddDataItem(IoDataType dataType, bool useAsBits, string textID, ushort length)
    {
      IODataItem ioDataItemInfo = new IODataItem();
      ioDataItemInfo.DataType = dataType;
      ioDataItemInfo.UseAsBits = useAsBits;
      ioDataItemInfo.TextID = textID;
      ioDataItemInfo.LengthSpecified = true;
      ioDataItemInfo.Length = length;

      Add(ioDataItemInfo);

      return ioDataItemInfo;
    }

    #endregion
  }


  /// <summary>
  /// Saves the information regarding process data.
  /// 
  /// To avoid compatibility problems this class has to be kept as it is.
  /// All later implementations have to be done on another classes.
  /// </summary>
  [ConditionalActivateMessages("AP.Safety")]
  internal class IOStructureDesc
  {
    #region additional fields

    private ushort _inAddressRange;

    private ushort _countInputBytesComposite;
    private ushort _countInputBytesU8U8;
    private ushort _countInputChannelsBoolMax;
    private ushort _countInputBytesBoolMax;
    private ushort _countInputChannelsInt;
    private ushort _countInputChannelsDInt;
    private ushort _countInputChannelsReal;

    private ushort _outAddressRange;

    private ushort _countOutputBytesComposite;
    private ushort _countOutputBytesU8U8;
    private ushort _countOutputChannelsBool;
    private ushort _countOutputBytesBool;
    private ushort _countOutputChannelsInt;
    private ushort _countOutputChannelsDInt;
    private ushort _countOutputChannelsReal;

    #endregion

    #region static const fields

    public static readonly byte VERSION_INVALID = 0;
    public static readonly byte VERSION1 = 1;
    public static readonly byte VERSION2 = 2;

    /// <summary>BITS</summary>
    private const int BITS = 8;

    #endregion

    #region public properties

    ///<summary>IoStructureDesc version.</summary>
    public byte Version
    {
      get { return _version; }
    }

    /// <summary>InAddressRange</summary>
    public ushort InAddressRange
    {
      get { return _inAddressRange; }
    }

    /// <summary>CountInputBytesComposite</summary>
    public ushort CountInputBytesComposite
    {
      get { return _countInputBytesComposite; }
    }

    /// <summary>CountInputBytesU8U8</summary>
    public ushort CountInputBytesU8U8
    {
      get { return _countInputBytesU8U8; }
    }

    /// <summary>CountInputChannelsBoolMax</summary>
    public ushort CountInputChannelsBoolMax
    {
      get { return _countInputChannelsBoolMax; }
    }

    /// <summary>CountInputBytesBoolMax</summary>
    public ushort CountInputBytesBoolMax
    {
      get { return _countInputBytesBoolMax; }
    }

    /// <summary>CountInputChannelsInt</summary>
    public ushort CountInputChannelsInt
    {
      get { return _countInputChannelsInt; }
    }

    /// <summary>CountInputChannelsDInt</summary>
    public ushort CountInputChannelsDInt
    {
      get { return _countInputChannelsDInt; }
    }

    /// <summary>CountInputChannelsREAL</summary>
    public ushort CountInputChannelsReal
    {
      get { return _countInputChannelsReal; }
    }

    /// <summary>OutAddressRange</summary>
    public ushort OutAddressRange
    {
      get { return _outAddressRange; }
    }

    /// <summary>CountOutputBytesComposite</summary>
    public ushort CountOutputBytesComposite
    {
      get { return _countOutputBytesComposite; }
    }

    /// <summary>CountOutputBytesU8U8</summary>
    public ushort CountOutputBytesU8U8
    {
      get { return _countOutputBytesU8U8; }
    }

    /// <summary>CountOutputChannelsBool</summary>
    public ushort CountOutputChannelsBool
    {
      get { return _countOutputChannelsBool; }
    }

    /// <summary>CountOutputBytesBool</summary>
    public ushort CountOutputBytesBool
    {
      get { return _countOutputBytesBool; }
    }

    /// <summary>CountOutputChannelsInt</summary>
    public ushort CountOutputChannelsInt
    {
      get { return _countOutputChannelsInt; }
    }

    /// <summary>CountOutputChannelsDInt</summary>
    public ushort CountOutputChannelsDInt
    {
      get { return _countOutputChannelsDInt; }
    }

    /// <summary>CountOutputChannelsReal</summary>
    public ushort CountOutputChannelsReal
    {
      get { return _countOutputChannelsReal; }
    }

    #endregion

    /// <summary>Feld für die Versionen</summary>
    private byte _version = VERSION_INVALID;

    /// <summary>Creates the structure description out of the given IO data.</summary>
    internal IOStructureDesc( IODataInternal ioData )
    {
      _version = ioData.IoStructureDescVersion;

      foreach (IODataItem item in ioData.Inputs)
      {
        // Every input item adds its byte length to the address range, including the BOOL8 items
        // that get no channel counter, so the range can be larger than the sum of the per-type
        // byte counters.
        ushort byteLength = IODataItem.GetByteLength(item); // determines the byte length of the item
        this._inAddressRange += byteLength; // the amount of bytes of the process data

        IoDataType dt = item.DataType;
        switch (dt)
        {
          case IoDataType.IOInputDt_COMPOSITE:
            // UINT8, UINT16, UINT8 = 5 byte
            this._countInputBytesComposite += 5;
            break;

          case IoDataType.IOInputDt_UNSIGNED8_UNSIGNED8:
            // UINT8, UINT8 = 2 byte
            this._countInputBytesU8U8 += 2;
            break;

          case IoDataType.IOInputDt_BIT:
          case IoDataType.IOInputDt_BITARR8:
          case IoDataType.IOInputDt_BITARR16:
            // The channel count is the byte length times 8, not the number of bits actually used.
            // For example, one item of 2 bytes counts as 16 channels and 2 bytes.
            this._countInputChannelsBoolMax += (ushort)(byteLength * BITS); // byteLength * 8 bits per byte
            this._countInputBytesBoolMax += byteLength; // byte length of bit types
            break;

          case IoDataType.IOInputDt_INT16:
            this._countInputChannelsInt++;
            break;

          case IoDataType.IOInputDt_INT32:
            this._countInputChannelsDInt++;
            break;

          case IoDataType.IOInputDt_REAL32:
            this._countInputChannelsReal++;
            break;

          case IoDataType.IOInputDt_BOOL8_IsInUse:
          case IoDataType.IOInputDt_BOOL8_IsOutUse:
            // no channel counter for these types
            break;
          
          // Any input data type not listed here, such as INT8, the arrays or the time types, stops
          // the conversion, even though the SDD builder can lay out channels for them.
          default:
            throw new GSDMLConverterInternalErrorException();
        }
      }

      // Outputs are counted the same way as inputs, and the output case labels reuse the
      // IOInputDt_ enum values. The CRC therefore depends on the two switches staying in step.
      foreach (IODataItem item in ioData.Outputs)
      {
        ushort byteLength = IODataItem.GetByteLength(item);
        this._outAddressRange += byteLength;

        switch (item.DataType)
        {
          case IoDataType.IOInputDt_COMPOSITE:
            // UINT8, UINT16, UINT8 = 5 byte
            this._countOutputBytesComposite += 5;
            break;

          case IoDataType.IOInputDt_UNSIGNED8_UNSIGNED8:
            // UINT8, UINT8 = 2 byte
            this._countOutputBytesU8U8 += 2;
            break;

          case IoDataType.IOInputDt_BIT:
          case IoDataType.IOInputDt_BITARR8:
          case IoDataType.IOInputDt_BITARR16:
            this._countOutputChannelsBool += (ushort)(byteLength * BITS);
            this._countOutputBytesBool += byteLength;
            break;

          case IoDataType.IOInputDt_INT16:
            this._countOutputChannelsInt++;
            break;

          case IoDataType.IOInputDt_INT32:
            this._countOutputChannelsDInt++;
            break;

          case IoDataType.IOInputDt_REAL32:
            this._countOutputChannelsReal++;
            break;

          case IoDataType.IOInputDt_BOOL8_IsInUse:
          case IoDataType.IOInputDt_BOOL8_IsOutUse:
            // no channel counter for these types
            break;
          
          // An unlisted output data type stops the conversion here in the same way as on the input
          // side.
          default:
            throw new GSDMLConverterInternalErrorException();
        }
      }
    }

    /// <summary>
    /// Checks if the system can deal with this IOStructureDesc version. This only makes sense if we don't need an IOStructureDesc version but the IO data needs less than 248 bytes space.
    /// In this case we can use the version 1.
    /// </summary>
    /// <param name="version">The version.</param>
    /// <returns>True if the version is compatible with the system.</returns>
    internal bool CheckCompatible( byte version )
    {
      // Version 1 cannot describe U8U8 or DInt channels, because the 16-bit CRC leaves those
      // counters out. It is compatible only when all four of these counters are zero.
      if (version == VERSION1)
      {
        bool versionCanBeDowngraded =
          ( ( CountInputBytesU8U8 > 0 )
            || ( CountOutputBytesU8U8 > 0 )
            || ( CountInputChannelsDInt > 0 )
            || ( CountOutputChannelsDInt > 0 )
          );
        
        return !versionCanBeDowngraded;
      }
      
      // Any version other than 1 is accepted without checking the counters.
      return true;
    }
  }

  /// <summary>
  /// Class used to calculate the CRC value for the IO-Structure-Description.
  /// 
  /// To avoid compatibility problems this class has to be kept as it is.
  /// All later implementations have to be done on another classes.
  /// </summary>
  [ConditionalActivateMessages("AP.Safety")]
  internal static class IOStructureDescCRC
  {
    /// <summary>
    /// Calculates CRC for I/O structure description
    /// </summary>
    /// <param name="desc">information for which the CRC value has to be calculated.</param>
    /// <returns>Value of the CRC.</returns>
    internal static uint CreateCRC( IOStructureDesc desc )
    {
      // Both the CRC width and the set of fields fed into it depend on this flag. Any version
      // other than VERSION2, including VERSION_INVALID, produces a 16-bit CRC over the version 1
      // field set.
      bool b32bit = desc.Version == IOStructureDesc.VERSION2;
      
      // GSDML uses little endian, PROFIsafe uses big endian for CRC calculation
      ProfiSafeCRCCalculator profiSafeCRC = new ProfiSafeCRCCalculator( 0, b32bit, true );

      // The version is a single byte, so it goes in through the byte overload as one byte and is
      // not widened to a ushort.
      if (b32bit) // newer version needs the version in the CRC calculation
      {
        profiSafeCRC.AddData( desc.Version );
      }
      else
      {
        TestHelper.DoNothingButRespectCodingRules();
      }

      // The order and the set of fields make up the checksum contract. Reordering them, or adding
      // or dropping a field, changes every CRC produced.
      profiSafeCRC.AddData( desc.InAddressRange );
      profiSafeCRC.AddData( desc.CountInputBytesComposite );
      if (b32bit)
      {
        profiSafeCRC.AddData ( desc.CountInputBytesU8U8 );
      }
      else
      {
        TestHelper.DoNothingButRespectCodingRules();
      }
      profiSafeCRC.AddData( desc.CountInputChannelsBoolMax );
      profiSafeCRC.AddData( desc.CountInputBytesBoolMax );
      profiSafeCRC.AddData( desc.CountInputChannelsInt );
      if (b32bit)
      {
        profiSafeCRC.AddData( desc.CountInputChannelsDInt );
      } 
      else
      {
        TestHelper.DoNothingButRespectCodingRules();
      }
      profiSafeCRC.AddData( desc.CountInputChannelsReal );

      profiSafeCRC.AddData( desc.OutAddressRange );
      profiSafeCRC.AddData( desc.CountOutputBytesComposite );
      if (b32bit)
      {
        profiSafeCRC.AddData( desc.CountOutputBytesU8U8 );
      }
      else
      {
        TestHelper.DoNothingButRespectCodingRules();
      }
      profiSafeCRC.AddData( desc.CountOutputChannelsBool );
      profiSafeCRC.AddData( desc.CountOutputBytesBool );
      profiSafeCRC.AddData( desc.CountOutputChannelsInt );
      if (b32bit)
      {
        profiSafeCRC.AddData( desc.CountOutputChannelsDInt );
      }
      else
      {
        TestHelper.DoNothingButRespectCodingRules();
      }
      profiSafeCRC.AddData( desc.CountOutputChannelsReal );

      // Reading the property that does not match the width would trip the assertion in the
      // calculator, so the width checked here must match the one passed to the constructor.
      if (!b32bit)
      {
        return profiSafeCRC.Crc16;
      }
      
      return profiSafeCRC.Crc32;
    }
  }

  /// <summary>ProfiSafe cyclic redundancy check</summary>
  [ConditionalActivateMessages("AP.Safety")]
  internal class ProfiSafeCRCCalculator
  {
    #region static const fields

    /// <summary>Polynom PROFIsafe</summary>
    public const ushort CRC_POLYNOM16 = 20139;

    /// <summary>Polynom PROFIsafe 32</summary>
    public const uint CRC_POLYNOM32 = 4104977171;

    #endregion static const fields


    #region fields

    /// <summary>
    /// This holds the running CRC. In 16-bit mode only the low 16 bits matter, because each step
    /// truncates the value to ushort.
    /// </summary>
    uint _uiCrc;

    bool _bigEndian;
    bool _b32bit;

    #endregion fields


    #region construction

    /// <summary>Erstellt ein neues CRCCalculator-Objekt</summary>
    internal ProfiSafeCRCCalculator( uint uiCrc, bool b32bit, bool bigEndian )
    {
      _uiCrc = uiCrc;
      _bigEndian = bigEndian;
      _b32bit = b32bit;
    }

    /// <summary>
    /// This constructor leaves both flags false, so it gives a 16-bit CRC that feeds integers
    /// little endian.
    /// </summary>
    internal ProfiSafeCRCCalculator( uint uiCrc )
    {
      _uiCrc = uiCrc;
    }

    #endregion construction

    #region properties

    /// <summary>
    /// This may be read only on a 32-bit instance. The assertion guards against returning a value
    /// computed with the wrong polynomial.
    /// </summary>
    public uint Crc32
    {
      get
        {
          ExceptionFactory.Assert( _b32bit );
          return _uiCrc;
        }
    }

    public ushort Crc16
    {
      get
        {
          ExceptionFactory.Assert( !_b32bit );
          return (ushort)_uiCrc;
        }
    }

    #endregion properties


    #region methods

    /// <summary>
    /// Adds the given string value to the crc calculation.
    /// </summary>
    /// <param name="stValue">The string to add.</param>
    internal void AddData( string stValue )
    {
      // A string is fed as its UTF-8 bytes, with no length prefix and no terminator.
      Byte[] byData = Encoding.UTF8.GetBytes( stValue );

      AddData( byData ); // call the same function with all single bytes
    }

    /// <summary>
    /// Adds the given byte to the crc calculation.
    /// </summary>
    /// <param name="data">The data.</param>
    internal void AddData( byte data )
    {
      _uiCrc = CalcCRC( this._uiCrc, data );
    }

    /// <summary>
    /// Adds the given byte array to the crc calculation.
    /// </summary>
    /// <param name="data">The data.</param>
    internal void AddData( byte[] data )
    {
      foreach (byte byData in data)
      {
        _uiCrc = CalcCRC( this._uiCrc, byData );
      }
    }

    /// <summary>
    /// Adds the given ushort value to the crc calculation.
    /// </summary>
    /// <param name="sValue">The s value.</param>
    internal void AddData( ushort sValue )
    {
      // BitConverter returns bytes in machine order. The reverse assumes a little-endian host, so
      // that the bytes come out most significant first.
      byte[] byData = BitConverter.GetBytes( sValue );

      if (_bigEndian)
      {
        Array.Reverse( byData );
      }
      else
      {
        TestHelper.DoNothingButRespectCodingRules();
      }

      // call the same function with all single bytes
      AddData( byData );
    }

    /// <summary>
    /// Adds the given UInt value to the crc calculation.
    /// </summary>
    /// <param name="uiValue"></param>
    internal void AddData( uint uiValue )
    {
      byte[] byData = BitConverter.GetBytes( uiValue );

      if (_bigEndian)
      {
        Array.Reverse( byData );
      }
      else
      {
        TestHelper.DoNothingButRespectCodingRules();
      }

      // call the same function with all single bytes
      AddData( byData );
    }

    #endregion methods


    #region help functions

    /// <summary>
    /// Dispatches to 16bit/32bit
    /// </summary>
    /// <param name="uiCrc"></param>
    /// <param name="byData"></param>
    /// <returns></returns>
    private uint CalcCRC( uint uiCrc, byte byData )
    {
      if (_b32bit)
      { return CalcCRC32( uiCrc, byData ); }
      else
      { return CalcCRC16( (ushort)uiCrc, byData ); }
    }

    /// <summary>
    /// 32bit CRC
    /// </summary>
    private uint CalcCRC32( uint uiCrc, byte byData )
    {
      // This is an MSB-first shift without a lookup table. Whenever the top CRC bit differs from
      // the current data bit, the CRC is shifted and then XORed with the polynomial, once for each
      // of the 8 data bits.
      for (int i = 1; i <= 8; i++)
      {
        if (( ( uiCrc & 0x80000000 ) == 0x80000000 ) != ( ( byData & 0x80 ) == 0x80 ))
        {
          // The bit shifted out above bit 31 is dropped by the uint width, which keeps the
          // register at exactly 32 bits.
          uiCrc = (uint)( ( uiCrc << 1 ) ^ CRC_POLYNOM32 );
        }
        else
        {
          uiCrc <<= 1;
        }

        byData <<= 1;
      }

      return uiCrc;
    }


    /// <summary>
    /// 16bit CRC
    /// </summary>
    /// <param name="usCrc"></param>
    /// <param name="byData"></param>
    /// <returns></returns>
    private ushort CalcCRC16( ushort usCrc, byte byData )
    {
      for (int i = 1; i <= 8; i++)
      {
        if (( ( usCrc & 0x8000 ) == 0x8000 ) != ( ( byData & 0x80 ) == 0x80 ))
        {
          // The cast back to ushort drops the bit shifted out above bit 15.
          usCrc = (ushort)( ( usCrc << 1 ) ^ CRC_POLYNOM16 );
        }
        else
        {
          usCrc <<= 1;
        }

        byData <<= 1;
      }

      return usCrc;
    }

    #endregion help functions
  }
}
