namespace ELREVIA.OpcUaClientEditor.Utilities
{
    /// <summary>Combines hash codes of the fields of a value.</summary>
    internal static class HashCodeCombiner
    {
        internal static int Combine(int first, int second)
        {
            unchecked
            {
                return (first * 397) ^ second;
            }
        }
    }
}
