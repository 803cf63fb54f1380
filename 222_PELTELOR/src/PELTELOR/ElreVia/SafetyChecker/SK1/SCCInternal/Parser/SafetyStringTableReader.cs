/*
 * Reads a string table section into two dictionaries keyed by id and resolves ids back to text
 * through GetString. Plain entries hold their own UTF-8 text; double entries refer to two earlier
 * ids and are stored as those two strings joined by a dot. The constructor preloads id 0xFFFF and
 * a fixed set of ids that map to predefined type names, so those resolve without any section. A
 * repeated id is reported and the older value removed, so the last entry read wins.
 */
using System.Collections.Generic;
using System.Text;
using PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Diagnosis;


namespace PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Parser
{
    /// <summary>
    /// Read the compiler's string table.
    /// That table is part of the evaluator's output, used by the safety checker as input.
    /// </summary>
    [ConditionalActivateMessagesAttribute("AP.Safety")]
    internal class SafetyStringTableReader : AbstractSafetyCodeSectionReader, IStringTable
    {
        private const char CH_FILL = '\0';
        private const string ST_DOT = ".";

        private Dictionary<int, string> _stringTable2 = new Dictionary<int, string>();
        private Dictionary<int, string> _compoAccessTable = new Dictionary<int, string>();


        internal SafetyStringTableReader(ObjectStreamReader scr)
            : base(scr)
        {
            // Seeded entries also count in the duplicate checks: a section entry that reuses one
            // of these ids is reported and replaces it.
            _stringTable2.Add(0x0000FFFF, string.Empty);
            _stringTable2.Add(0x00008101, ((TypeClass)TypeClass.SAFEBOOL).ToString());
            _stringTable2.Add(0x00008161, ((TypeClass)TypeClass.SAFEBYTE).ToString());
            _stringTable2.Add(0x00008191, ((TypeClass)TypeClass.SAFEINT).ToString());
            _stringTable2.Add(0x00008181, ((TypeClass)TypeClass.SAFEWORD).ToString());
            _stringTable2.Add(0x000081A1, ((TypeClass)TypeClass.SAFEDWORD).ToString());
            _stringTable2.Add(0x000081B3, ((TypeClass)TypeClass.SAFEDINT).ToString());
            _stringTable2.Add(0x000081A5, ((TypeClass)TypeClass.SAFETIME).ToString());
            _stringTable2.Add(0x00008100, ((TypeClass)TypeClass.BOOL).ToString());
            _stringTable2.Add(0x00008160, ((TypeClass)TypeClass.BYTE).ToString());
            _stringTable2.Add(0x00008190, ((TypeClass)TypeClass.INT).ToString());
            _stringTable2.Add(0x00008180, ((TypeClass)TypeClass.WORD).ToString());
            _stringTable2.Add(0x000081A0, ((TypeClass)TypeClass.DWORD).ToString());
            _stringTable2.Add(0x000081B2, ((TypeClass)TypeClass.DINT).ToString());
            _stringTable2.Add(0x000081A4, ((TypeClass)TypeClass.TIME).ToString());
            //  all other entries are read from the section
        }


        internal void ReadSection(CodeSectionTags tag)
        {
            int nContentSize;
            bool bSectionExists = ReadMandatorySectionHead(tag, out nContentSize);
            if (!bSectionExists)
            {
                return;
            }


            // Entry count; a zero or negative count reads only the head and closes the section.
            int nSizeCountDWORD = ReadInt32();
            for (int i = 0; i < nSizeCountDWORD; i++)
            {
                MyReadStringEntry();
            }


            CloseSection();
        }


        private void MyReadStringEntry()
        {
            // Header word: bit 31 marks a double string, bits 16 to 25 give the entry length in
            // bytes including this 4-byte header, and the low 16 bits give the id. Example:
            // 0x000C0007 is a plain entry with id 7 and length 12, so 8 bytes of text follow.
            int nDWORD1 = ReadInt32();
            bool bIsDoubleString = (0 != (nDWORD1 & 0x80000000));
            int nStringEntryLength = (nDWORD1 & 0x03FF0000) >> 16;
            int nId = 0x0000FFFF & nDWORD1;


            //  Identifiers have to be unique
            if (_compoAccessTable.ContainsKey(nId))
            {
                ReportSpecificMalformatAndContinue(Encode.ParseDupIdTableEntry, nId.ToString());
                // The id is removed from both tables, so the new entry takes it in whichever table
                // it belongs to and no id lives in both.
                _compoAccessTable.Remove(nId);
            }
            else
            {
            }
            if (_stringTable2.ContainsKey(nId))
            {
                ReportSpecificMalformatAndContinue(Encode.ParseDupIdTableEntry, nId.ToString());
                _stringTable2.Remove(nId);
            }
            else
            {
            }


            if (bIsDoubleString)
            {
                // The second word packs the base id in its high 16 bits and the part id in its low
                // 16 bits. Both go through GetString, which throws for an id not yet defined, so
                // the referenced entries must come earlier in the section.
                int nSDWORD1 = ReadInt32();
                int nBaseId = 0x0000FFFF & (nSDWORD1 >> 16);
                int nPartId = 0x0000FFFF & nSDWORD1;


                //  base id and part id must be known strings
                string stDoubleString = GetString(nBaseId) + ST_DOT + GetString(nPartId);
                _compoAccessTable[nId] = stDoubleString;
            }
            else
            {
                string stString = ReadString(nStringEntryLength - 4);
                _stringTable2.Add(nId, stString);
            }
        }

        private string ReadString(int nContentSize)
        {
            // Decodes the bytes as UTF-8 and strips trailing NUL padding: the bytes 'A', 'B', 0, 0
            // give "AB", and content made only of NULs gives an empty string.
            byte[] abyteASCII = Read(nContentSize);
            UTF8Encoding uni = new UTF8Encoding();
            string stSource = uni.GetString(abyteASCII);

            if (stSource.Length > 0)
            {
                while (stSource.Length > 0 && CH_FILL == stSource[stSource.Length - 1])
                {
                    stSource = stSource.Substring(0, stSource.Length - 1);
                }
            }
            else
            {
            }

            string stDest = stSource;
            return stDest;
        }


        public string GetString(int nStringId)
        {
            string stValue;
            // Plain strings are looked up before composite ones; an id in neither table raises
            // ObjectEncodingException carrying the id.
            if (_stringTable2.ContainsKey(nStringId))
            {
                stValue = _stringTable2[nStringId];
            }
            else
            {
                if (_compoAccessTable.ContainsKey(nStringId))
                {
                    stValue = _compoAccessTable[nStringId];
                }
                else
                {
                    throw new ObjectEncodingException(Encode.UndefinedStringId, nStringId);
                }
            }
            return stValue;
        }
    }
}
