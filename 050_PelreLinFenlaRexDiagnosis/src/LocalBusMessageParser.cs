namespace PelreLin.FenlaRex.Diagnosis
{
    ///<summary> detailed table 
    /// < format detail > Error in IO Driver: [Slave ID : 0] ErrorCode: 0x2024 Short circuit setting value is restored to factory setting
    ///detailed table</summary>
    internal class LocalBusMessageParser : MessageParserBase
    {
        public const string CATEGORY_ID = "Delta:DeltaBus";

        /// <summary>
        /// Group 3 is the code because the optional "Error in IO Driver" prefix takes groups 1 and
        /// 2, and they are counted even when absent.
        /// </summary>
        public const int ERROR_ID_GROUP_ID = 3;

        /// <summary>
        /// Example: "ErrorCode: 0x2024 ..." gives group 3 = "2024", which is 8228.
        /// </summary>
        public const string MSG_PATTERN = @"^\s*(Error in IO Driver:\s*\[?\s*(?:Slave ID\s*:\s*)?([0-9]+)\s*\]?\s*)?ErrorCode:\s*0[x|X]([0-9a-fA-F]+)(.*)$";

        protected override string Pattern
        {
            get { return MSG_PATTERN; }
        }

        protected override string Category
        {
            get { return CATEGORY_ID; }
        }

        protected override int ErrorGroupId
        {
            get { return ERROR_ID_GROUP_ID; }
        }
    }
}
