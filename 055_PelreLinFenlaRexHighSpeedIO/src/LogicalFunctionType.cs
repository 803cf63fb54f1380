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
        Po = 7,

        // Added for this build: function kinds that part 056 names and that none above means (its other names for
        // the kinds above were pointed at the names above).
        Trigger = 8,
        PoToggle = 9,
        PoDirection = 10,
        PWM2 = 11
    }
}
