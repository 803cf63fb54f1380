namespace PELTELOR.ElreVia.PLCopenXML.Ladder.Import
{
    // provides the display modes, required for supporting IL too
    // this can be used to limit the displayed positions in LD and to choose specific structures to split a network into
    public enum DisplayMode
    {
        /// <summary>
        /// LD has value 0, so an unset DisplayMode field means LD.
        /// </summary>
        LD,
        FBD,
        IL
    }
}
