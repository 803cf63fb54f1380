namespace PelreLin.FenlaRex.ControlLib
{
    public enum ValidatorMethodIdentifier
    {
        /// <summary>
        /// Values are implicit; the trailing comments give them.
        /// </summary>
        INVALID_VALUE    //0
        ,CONTROLLER_NODE_COMPILE    //1
        ,FIELDBUS_NODE_COMPILE   //2
        // The names the validators and the config compiler of parts 034 and 044 use (another version of this enum);
        // added for this build after the three above, so their values stay.
        ,UNKNOWN = INVALID_VALUE
        ,ValidateAfterCompile = 3
        ,AfterCompileOnline = 4
        ,METHOD_IDENTIFIER_2011_09 = 5
    }
}
