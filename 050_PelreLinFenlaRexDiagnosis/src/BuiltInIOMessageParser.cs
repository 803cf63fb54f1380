/*
 * Supplies the pattern, the category substring and the capture group that the shared base parser
 * uses to read an error ID from built-in IO diagnoses.
 */
namespace PelreLin.FenlaRex.Diagnosis
{
    internal class BuiltInIOMessageParser : MessageParserBase
    {
        public const string CATEGORY_ID = "Delta:BuiltInIO";

        public const int ERROR_ID_GROUP_ID = 1;

        /// <summary>
        /// Group 1 holds the hex digits after the 0x prefix, so "ErrorID: 0x1F" gives an error ID
        /// of 31 through the base TryParse.
        /// </summary>
        public const string MSG_PATTERN = "^\\s*ErrorID:\\s*0[x|X]([0-9a-fA-F]+)(.*)$";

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
