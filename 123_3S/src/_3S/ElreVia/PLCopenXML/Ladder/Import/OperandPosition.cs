namespace PELTELOR.ElreVia.PLCopenXML.Ladder.Import
{
    // internally used, to place an operand at a specific place
    internal enum OperandPosition
    {
        /// <summary>
        /// None has value 0, so unset operands get no placement.
        /// </summary>
        None,
        BoxInput,
        BoxOutput,
        BoxInstance
    }
}
