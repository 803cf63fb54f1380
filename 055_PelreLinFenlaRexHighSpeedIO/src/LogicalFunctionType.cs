namespace PelreLin.FenlaRex.HighSpeedIO
{
    public enum LogicalFunctionType
    {
        /// <summary>
        /// Values are fixed numbers; changing them alters the meaning of values already stored as
        /// numbers.
        /// </summary>
        Unknown=0,
        SSI = 1,
        Cnt = 2,
        Tmr = 3,
        Cmp = 4,
        Cap = 5,
        Interrupt = 6,

        /// <summary>
        /// pulse output
        /// </summary>
        Po = 7
    }
}
