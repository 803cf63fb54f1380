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
    }
}
