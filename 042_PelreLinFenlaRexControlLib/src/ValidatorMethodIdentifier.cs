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
        // The names 034's validators tag their ValidateAfterCompile with (one per group of validators that must run
        // once per device); added for this build after the three above, so their values stay.
        ,ValidateAfterCompile = 3
        ,AfterCompileOnline = 4
        ,METHOD_IDENTIFIER_2011_09 = 5
    }
}
