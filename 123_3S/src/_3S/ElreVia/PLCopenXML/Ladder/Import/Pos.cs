namespace PELTELOR.ElreVia.PLCopenXML.Ladder.Import
{
    // to place a position, the different positions have to be provided
    public enum Pos 
    {
        /// <summary>
        /// Powers of two so directions can be combined, e.g. Left | Up = 5; None = 0 means no
        /// direction.
        /// </summary>
        None = 0,
        Left = 1,
        Right = 2,
        Up = 4,
        Down = 8,
        Begin = 16,
        End = 32,
        Inside = 64
    }

}
