using System;

namespace PelreLin.FenlaRex.Commission
{
    /// <summary>
    /// Entity that contains information about online variable that is used for commissioning
    /// </summary>
    internal class OnlineVarParameter : IOnlineVarParameter
    {
        /// <summary>
        /// Entity that contains information about online variable that is used for commissioning
        /// </summary>
        /// <param name="appGuid">GUID of application defining variable for commissioning</param>
        /// <param name="instPath">Path to instance defining variable for commissioning</param>
        /// <param name="var">Variable name (symbol) for commissioning</param>
        /// <param name="value">Value for commissioning</param>
        public OnlineVarParameter(Guid appGuid, string instPath, string var, object value)
        {
            // All values are set once here and cannot be changed afterwards, because the setters
            // are private.
            AppGuid = appGuid;
            InstancePath = instPath;
            VarName = var;
            // The value is stored as an untyped object, so the reader has to know which type the
            // variable expects.
            Value = value;
        }

        /// <summary>
        /// Gets GUID of application defining variable for commissioning
        /// </summary>
        public Guid AppGuid { get; private set; }

        /// <summary>
        /// Gets path to instance defining variable for commissioning
        /// </summary>
        public string InstancePath { get; private set; }

        /// <summary>
        /// Gets variable name (symbol) for commissioning
        /// </summary>
        public string VarName { get; private set; }

        /// <summary>
        /// Gets value for commissioning
        /// </summary>
        public object Value { get; private set; }

    }
}
