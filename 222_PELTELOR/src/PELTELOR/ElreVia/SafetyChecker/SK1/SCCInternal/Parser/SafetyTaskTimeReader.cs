namespace PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Parser
{
    /// <summary>
    /// Read the safety code's task interval section.
    /// Task Interval is mandatory in the code (but not needed in the checker).
    /// </summary>
    [ConditionalActivateMessagesAttribute("AP.Safety")]
    internal class SafetyTaskTimeReader : AbstractSafetyCodeSectionReader
    {
        internal SafetyTaskTimeReader(ObjectStreamReader scr)
            : base(scr)
        {
        }


        internal void ReadSection()
        {
            int nContentSize;
            // The section must be present and fully consumed even though its value is unused.
            bool bSectionExists = ReadMandatorySectionHead(CodeSectionTags.TaskParams, out nContentSize);
            if (!bSectionExists)
            {
                return;
            }

            // Read only to advance the stream to the section end.
            int nTaskTimeCycle = ReadInt32();
            //  (not needed in the checker)

            CloseSection();
        }
    }
}
