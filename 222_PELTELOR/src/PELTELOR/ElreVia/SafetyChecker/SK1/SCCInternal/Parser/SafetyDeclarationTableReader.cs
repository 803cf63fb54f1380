/*
 * Reads the mandatory declaration table section into a list of DeclarationEntry objects, one for
 * each pair of 32-bit words, and reports scope codes or predefined type codes it does not know. An
 * entry with an unknown code is reported but still kept, so reading continues to the end of the
 * section. GetDeclarations2 returns the reader's own list, so a call made before ReadSection sees
 * an empty list.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Diagnosis;


namespace PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Parser
{
    /// <summary>
    /// Read the safety code's declaration table.
    /// That table is part of the evaluator's output, used by the safety checker as input.
    /// </summary>
    [ConditionalActivateMessagesAttribute("AP.Safety")]
    internal class SafetyDeclarationTableReader : AbstractSafetyCodeSectionReader
    {
        private List<DeclarationEntry> _declarations2 = new List<DeclarationEntry>();


        internal SafetyDeclarationTableReader(ObjectStreamReader scr)
            : base(scr)
        {
        }


        internal void ReadSection()
        {
            int nContentSize;
            bool bSectionExists = ReadMandatorySectionHead(CodeSectionTags.DeclarationTable, out nContentSize);
            if (!bSectionExists)
            {
                return;
            }
            // Entry count from the stream; zero or a negative count reads no entries.
            int nSizeCountDWORD = ReadInt32();

			for (int i = 0; i < nSizeCountDWORD; i++)
            {
                DeclarationEntry declEntry = new DeclarationEntry(ReadUInt32(), ReadUInt32());
                _declarations2.Add(declEntry);


                if (!FormatRules.IsKnownScopeBase(declEntry.Scope.BaseScope) ||
                    !FormatRules.IsKnownScopeModifier(declEntry.Scope.Modifier))
                {
                    ReportUnknownCode(CodesClass.Scopes);
                }
                else
                {
                }


                //  regarding declaration types: predef types seen here must be known ones
                if (!declEntry.HasValueRef && declEntry.TypenameOrInitvalID != 0xFFFF &&
                    0x8100 == (0x8100 & declEntry.TypenameOrInitvalID))
                {
                    // Only type ids that are not value references, are not 0xFFFF and have both
                    // bit 15 and bit 8 set get checked. Their low byte is the type class, so
                    // 0x8190 is checked as class 0x90.
                    int nPredefTc = 0xFF & declEntry.TypenameOrInitvalID;
                    if (!FormatRules.IsKnownAndPredefType((TypeClass)nPredefTc))
                    {
                        ReportUnknownCode(CodesClass.PredefTypes);
                    }
                    else
                    {
                    }
                }
                else
                {
                }
            }
            CloseSection();
        }


        //  ACCESS TO THE ABSTRACT SYNTAX

        internal List<DeclarationEntry> GetDeclarations2()
        {
            List<DeclarationEntry> listOfAllDecls = _declarations2;
            return listOfAllDecls;
        }
    }
}
