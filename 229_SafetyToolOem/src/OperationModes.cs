/*
 * Maps the two operation mode strings to localized display text from Strings; any other string
 * throws NotImplementedException.
 */
namespace SafetyToolOem
{
    public static class OperationModesToString
    {
        public static string ToString(object value)
        {
            // A non-string value fails this cast, while null passes and falls to default.
            string operationMode = ((string)value);

            switch (operationMode)
            {
                case OperationModes.Professional:
                    return Strings.OperationModes_Professional;

                case OperationModes.Lite:
                    return Strings.OperationModes_Lite;

                default:
                    throw new System.NotImplementedException();
            }
        }
    }

    public static class OperationModes
    {
        /// <summary>
        /// These must stay const to serve as case labels above.
        /// </summary>
        public const string Professional = "Professional";
        public const string Lite = "Lite";
    }
}
