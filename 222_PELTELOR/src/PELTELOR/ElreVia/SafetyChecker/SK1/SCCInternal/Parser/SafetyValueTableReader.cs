/*
 * Reads the optional value table into a dictionary of Constant objects keyed by id, and serves
 * lookups of a constant's binary value, type class and ST literal text. If the section is absent
 * the table stays empty and every lookup throws. A repeated id is reported and replaced, so the
 * last entry read wins. An entry whose type class is not a known predefined type is reported but
 * kept.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Diagnosis;


namespace PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Parser
{
    /// <summary>
    /// Read the compiler's value table.
    /// That table is part of the evaluator's output, used by the safety checker as input.
    /// </summary>
    [ConditionalActivateMessagesAttribute("AP.Safety")]
    internal class SafetyValueTableReader : AbstractSafetyCodeSectionReader, IValueTable
    {
        private Dictionary<int, Constant> _valueTable = new Dictionary<int, Constant>();


        internal SafetyValueTableReader(ObjectStreamReader scr)
            : base(scr)
        {
        }


        internal void ReadSection()
        {
            int nContentSize;
            bool bSectionExists = ReadOptionalSectionHead(CodeSectionTags.ValueTable, out nContentSize);
            if (!bSectionExists)
            {
                return;
            }

            int nValueTableSize = ReadInt32();
            int nCount = 0;

            while (nCount < nValueTableSize)
            {
                // Each entry is four 32-bit words: the id, then three words passed to Constant in
                // stream order.
                int nID = ReadInt32();

                //  value contents
                Constant newConstant = new Constant(ReadInt32(), ReadInt32(), ReadInt32());

                //  Identifiers have to be unique
                if (_valueTable.ContainsKey(nID))
                {
                    ReportSpecificMalformatAndContinue(Encode.ParseDupIdTableEntry, nID.ToString());
                    _valueTable.Remove(nID);
                }

                _valueTable.Add(nID, newConstant);


                // Runs after the entry is stored, because GetValueType looks the id up in the
                // table.
                if (!FormatRules.IsKnownAndPredefType(GetValueType(nID)))
                {
                    ReportUnknownCode(CodesClass.PredefTypes);
                }
                else
                {
                }

                ++nCount;
            }

            CloseSection();
        }


        public int GetValueBinary(int nValueId)
        {
            if (!_valueTable.ContainsKey(nValueId))
            {
                throw new ObjectEncodingException(Encode.UndefinedValueId, nValueId);
            }
            int nBinaryValue = _valueTable[nValueId].BinaryVal;
            return nBinaryValue;
        }


        public string GetValueStringRepresentation(int nValueId)
        {
            if (!_valueTable.ContainsKey(nValueId))
            {
                // An unknown id throws InternalLogicErrorException here, while the other two
                // lookups throw ObjectEncodingException carrying the id.
                throw new InternalLogicErrorException();
            }
            Constant cnstVal = _valueTable[nValueId];
            string stLiteral = SafetyValueDecoder.DecodeLiteralFormat(cnstVal.BinaryVal, cnstVal.ValueInfo, cnstVal.LayoutInfo);
            return stLiteral;
        }


        public TypeClass GetValueType(int nValueId)
        {
            if (!_valueTable.ContainsKey(nValueId))
            {
                throw new ObjectEncodingException(Encode.UndefinedValueId, nValueId);
            }
            Constant cnstVal = _valueTable[nValueId];
            // The type class is the low byte of the value info.
            TypeClass tc = (TypeClass)(0xFF & cnstVal.ValueInfo);
            return tc;
        }
    }
}
