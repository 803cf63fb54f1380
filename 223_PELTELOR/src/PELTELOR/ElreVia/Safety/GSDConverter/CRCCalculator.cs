/*
 * Computes CRC values for safety device descriptions: one over an I/O structure description and
 * one over the safety parameter list. Both feed fields in a fixed order into a
 * ProfiSafeCRCCalculator, so the result depends on that order. The I/O structure CRC is 16 or 32
 * bits wide depending on the structure version. The parameter CRC is always 16 bits and is chained
 * across parameters, with each parameter starting a fresh calculator seeded with the previous
 * result. In this class the converter given to the constructor is used only to build the
 * exceptions thrown for invalid GSD data.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Safety.GSDConverter.Test;
using PELTELOR.ElreVia.DeviceEditorProfibus.ExternalConverter;
using PELTELOR.ElreVia.Safety;

namespace PELTELOR.ElreVia.Safety.GSDConverter
{
    [ConditionalActivateMessages("AP.Safety")]
    class CRCCalculator
    {
        private GSD2SDDConverter _converter;
        internal CRCCalculator(GSD2SDDConverter converter)
        {
            ExceptionFactory.Assert(converter);
            _converter = converter;
        }

        /// <summary>
        /// S.a. Spezifikation ProfiSafe_Common_V29, S. 234
        /// </summary>
        internal uint CreateCRC(IOStructureDesc desc)
        {
            // Only VERSION2 structures use the 32-bit CRC and also include the version and the
            // U8U8 and DInt counts; any other version gets a 16-bit CRC over the remaining fields.
            bool b32 = (desc.Version == IOStructureDesc.VERSION2);
            // Start value 0 with big-endian mode on; that flag limits which AddData overloads may
            // be used, since the long overload asserts it is off and the ushort overload asserts
            // it is on.
            ProfiSafeCRCCalculator calc = new ProfiSafeCRCCalculator(0, b32,true);

            // Structure-Version
            if (b32)
            {
                calc.AddData(desc.Version);
            }
            else
            {
                TestHelper.DoNothingButRespectCodingRules();
            }
            // Input fields come first, then output fields, each in a fixed sequence; reordering
            // these calls changes the resulting CRC.
            calc.AddData(desc.InAddressRange);
            calc.AddData(desc.CountInputBytesComposite);
            if (b32)
            {
                calc.AddData(desc.CountInputBytesU8U8);
            }
            else
            {
                TestHelper.DoNothingButRespectCodingRules();
            }
            calc.AddData(desc.CountInputChannelsBoolMax);
            calc.AddData(desc.CountInputBytesBoolMax);
            calc.AddData(desc.CountInputChannelsInt);
            if (b32)
            {
                calc.AddData(desc.CountInputChannelsDInt);
            }
            else
            {
                TestHelper.DoNothingButRespectCodingRules();
            }
            calc.AddData(desc.CountInputChannelsReal);

            calc.AddData(desc.OutAddressRange);
            calc.AddData(desc.CountOutputBytesComposite);
            if (b32)
            {
                calc.AddData(desc.CountOutputBytesU8U8);
            }
            else
            {
                TestHelper.DoNothingButRespectCodingRules();
            }
            calc.AddData(desc.CountOutputChannelsBool);
            calc.AddData(desc.CountOutputBytesBool);
            calc.AddData(desc.CountOutputChannelsInt);
            if (b32)
            {
                calc.AddData(desc.CountOutputChannelsDInt);
            }
            else
            {
                TestHelper.DoNothingButRespectCodingRules();
            }
            calc.AddData(desc.CountOutputChannelsReal);

            uint uiCrc;
            // The property must match the calculator's width, because Crc16 and Crc32 each assert
            // the mode.
            if (!b32)
            {
                uiCrc = calc.Crc16;
            }
            else
            {
                uiCrc = calc.Crc32;
            }
            return uiCrc;
        }

        /// <summary>
        /// Vergleicht zwei RefData-Elemente anhand ihrer Position in der Parameterliste
        /// </summary>
        private int CompareRefDataIndex(KeyValuePair<int, IRefData> x, KeyValuePair<int, IRefData> y)
        {
            // Ties in offset and first bit fall back to the original list position, which gives a
            // total order; List.Sort is not stable, so without this tie-break equal entries could
            // come out in any order and change the chained CRC.
            int iCompRef = CompareRefData(x.Value, y.Value);
            int iCompIndex;

            if (iCompRef != 0)
            {
                iCompIndex = iCompRef;
            }
            else
            {
                iCompIndex = x.Key.CompareTo(y.Key);
            }

            return iCompIndex;
        }

        /// <summary>
        /// Vergleicht zwei RefData-Elemente, wobei zu erst der vordere Offset verglichen wird
        /// und falls dieser jeweils gleich das erste Bit
        /// </summary>
        private int CompareRefData(IRefData x, IRefData y)
        {
            int iComp;

            // The same instance compares equal without reading offsets.
            if (ReferenceEquals(x, y))
            {
                iComp = 0;
            }
            else
            {
                // Parameters are ordered by byte offset, then by first bit, and one without a bit
                // field counts as bit 0; at offset 4, a bit field starting at bit 3 therefore
                // sorts after a plain parameter.
                iComp = x.GetOffset().CompareTo(y.GetOffset());

                if (iComp != 0)
                {
                    iComp = iComp;
                }
                else
                {
                    uint uiFirstBitX;
                    if (x.GetBitField() != null)
                    {
                        uiFirstBitX = x.GetBitField().GetFirst();
                    }
                    else
                    {
                        uiFirstBitX = 0;
                    }

                    uint uiFirstBitY = 0;
                    if (y.GetBitField() != null)
                    {
                        uiFirstBitY = y.GetBitField().GetFirst();
                    }
                    else
                    {
                        uiFirstBitY = 0;
                    }
                    iComp = uiFirstBitX.CompareTo(uiFirstBitY);
                }
            }

            return iComp;
        }

        /// <summary>
        /// Sorts the parameters by position, then chains a 16-bit CRC, starting from 0, across
        /// those that fall inside the CRC window.
        /// </summary>
        internal ushort CreateCRC(IParameterInfo parameterInfo)
        {
            ExceptionFactory.Assert(parameterInfo.GetRefParameters());
            List<KeyValuePair<int, IRefData>> refList = new List<KeyValuePair<int, IRefData>>();

            // Each parameter is paired with its original index so the sort can break ties by input
            // order.
            int i = 0;
            foreach (IRefData refData in parameterInfo.GetRefParameters())
            {
                refList.Add(new KeyValuePair<int, IRefData>(i++, refData));
            }
            refList.Sort(CompareRefDataIndex);

            List<IRefData> sortedRef = new List<IRefData>();

            foreach (KeyValuePair<int, IRefData> pair in refList)
            {
                sortedRef.Add(pair.Value);
            }

            ushort usCrc = 0;

            IRefData sourceAddrData = parameterInfo.GetRefParameters().Find(delegate(IRefData match) 
            { 
                return String.Equals("F_Source_Add", match.GetName(), StringComparison.InvariantCultureIgnoreCase); 
            });

            uint uiParamTotalLength = parameterInfo.GetParameterLength();
            uint uiCrcStart = sourceAddrData.GetOffset() - 2; // 'n-1' (n=1) + source-address
            // The window runs from two bytes before F_Source_Add to the end of the parameter
            // block. For example, F_Source_Add at offset 6 with a total length of 10 gives start 4
            // and length 6, so offsets 4 to 9 count and earlier ones are skipped.
            uint uiLengthRelevantForCrc = uiParamTotalLength - uiCrcStart;
            foreach( IRefData refData in sortedRef )
            {
                if (refData.GetOffset() >= uiCrcStart && refData.GetOffset() < uiCrcStart + uiLengthRelevantForCrc)
                {
                    // Each call seeds a new calculator with the running CRC, so the result depends
                    // on the sorted order.
                    usCrc = CalcCRC16(usCrc, refData);
                }
                else
                { 
                    // Parameter was not tested for relevance for CRC...this can't happen, because ParameterInfo has already 
                    // excluded some parameters e.g. "COM_reserved" and "F_Info_Text"...
                    TestHelper.DoNothingButRespectCodingRules();
                }
            }

            return usCrc;
        }

        /// <summary>
        /// Adds one parameter to the running CRC: its name as UTF-8, its format byte, its bit
        /// offset and its default value, then either its enum entries or its min and max. All
        /// numeric values are written as uiDataLen bytes.
        /// </summary>
        private ushort CalcCRC16(ushort usCrc, IRefData refData)
        {
            ProfiSafeCRCCalculator calc = new ProfiSafeCRCCalculator(usCrc);
            //    name: string:utf8 data only
            calc.AddData(refData.GetName());

            //    data format: unsigned8
            byte byFormat = GetDataFormat(refData);
            calc.AddData(byFormat);

            //    bit offset: unsigned8
            uint uiBitOffset = GetBitOffset(refData);
            // The bit offset is cast to a byte, so only its low eight bits enter the CRC.
            calc.AddData((byte)uiBitOffset);

            //    data length bit offset: unsigned32
            uint uiDataLen = GetDataLength(refData);

            //    default : signed32  / unsigned32
            calc.AddData(refData.GetDefault(), uiDataLen);

            IEnumValue[] validEnumValues = GetValidEnumValues(refData);
            // The enum branch is taken when at least two enum values lie inside the range or value
            // list. That count only chooses the branch: the loop below hashes every enum value,
            // valid or not.
            if (validEnumValues.Length >= 2)
            {
                IEnumValue[] enums = refData.GetEnumValues();
                foreach (IEnumValue theEnum in enums)
                {
                    long lValue = theEnum.GetValue();

                    //        constant name: string:utf8 list of data ,/ full list /
                    calc.AddData(theEnum.GetSymbol());

                    //        constant value: unsigned32
                    calc.AddData(theEnum.GetValue(), uiDataLen);
                }
            }
            else
            {
                long lMin = 0;
                long lMax = 0;
                // A range takes precedence over a value list; with neither, the data is rejected
                // as invalid GSD.
                if (refData.GetRange() != null)
                {
                    lMin = refData.GetRange().GetMin();
                    lMax = refData.GetRange().GetMax();
                }
                else if (refData.GetValues() != null && refData.GetValues().Length > 0)
                {
                    // With an explicit value list and no range, the first listed value serves as
                    // min and the last as max, e.g. values {3, 5} give min 3 and max 5.
                    long[] values = refData.GetValues();
                    lMin = values[0];
                    lMax = values[values.Length - 1];
                }
                else
                {
                    throw _converter.CreateAppEx(ErrorID.GSDDataInvalidError);
                }
                //        min value: signed32 / unsigned32
                calc.AddData(lMin, uiDataLen);

                //        max value: signed32 / unsigned32
                calc.AddData(lMax, uiDataLen);
            }
            return calc.Crc16;
        }

        /// <summary>
        /// Keeps the enum values allowed by the parameter's range or, when there is no range, by
        /// its explicit value list; returns an empty array when the parameter has no enum values.
        /// </summary>
        internal static IEnumValue[] GetValidEnumValues(IRefData refData)
        {
            IEnumValue[] validEnumValues;
            if (refData.GetEnumValues() != null)
            {
                long[] values = refData.GetValues();
                IRange range = refData.GetRange();
                validEnumValues = Array.FindAll(refData.GetEnumValues(),
                    delegate(IEnumValue matchEnum) 
                    {
                        return CheckEnumValue(matchEnum,values,range);
                    }
                );
            }
            else
            {
                validEnumValues = new IEnumValue[0];
            }
            return validEnumValues;
        }

        private static bool CheckEnumValue(IEnumValue matchEnum, long[] values, IRange range)
        {
            long lValue = matchEnum.GetValue();
            bool bContained;
            if (range != null)
            {
                // Range bounds are inclusive: with min 1 and max 3, the values 1, 2 and 3 all
                // pass.
                bContained = range.GetMin() <= lValue && range.GetMax() >= lValue;
            }
            else if( values != null )
            {
                bContained = Array.Exists(values, delegate(long match) { return match == lValue; });
            }
            else
            {
                // With neither a range nor a value list, no enum value counts as valid.
                bContained = false;
            }
            return bContained;
        }

        /// <summary>
        /// Byte length used for default, enum and range values: the integer size raised to at least
        /// 2, and always 2 for bit fields. Size 1 gives 2, size 4 gives 4, a bit field gives 2
        /// whatever its integer size, and missing integer info gives 2.
        /// </summary>
        private uint GetDataLength(IRefData refData)
        {
            uint iReturn = 0;
            if (refData.GetInteger() != null)
            {
                iReturn = refData.GetInteger().GetSize();
            }
            else
            {
                TestHelper.DoNothingButRespectCodingRules();
            }
            if (iReturn < 2 || refData.GetBitField() != null)
            {
                iReturn = 2;
            }
            else
            {
                TestHelper.DoNothingButRespectCodingRules();
            }
            return iReturn;
        }

        private uint GetBitOffset(IRefData refData)
        {
            uint uiOffset;
            IBitField bitfield = refData.GetBitField();
            if (bitfield != null)
            {
                uiOffset = bitfield.GetFirst();
            }
            else
            {
                uiOffset = 0;
            }
            return uiOffset;
        }

        private byte GetDataFormat(IRefData refData)
        {
            uint uiTypeSize;
            byte byFormat;
            if (refData.GetBitField() == null)
            {
                uiTypeSize = refData.GetInteger().GetSize();
                // Integer sizes of 1, 2 and 4 bytes map to format codes 1, 2 and 3; bit fields
                // give 0, and any other size is rejected as invalid GSD.
                switch (uiTypeSize)
                {
                    //9.3.3.1.2.3 unsigned8 C0 --> 1
                    //9.3.3.1.2.3 unsigned16 C1 --> 2
                    //9.3.3.1.2.4 unsigned32 C2 --> 3
                    case 1:
                        byFormat = 1;
                        break;
                    case 2:
                        byFormat = 2;
                        break;
                    case 4:
                        byFormat = 3;
                        break;
                    default:
                        throw _converter.CreateAppEx(ErrorID.GSDDataInvalidError);
                }
            }
            else
            {
                //BitArr --> 0
                byFormat = 0;
            }
            return byFormat;
        }
    }
}
