using System;

namespace CodeBaseUI.Grid
{
    /// <summary>
    /// Maximum elements of any array attribute
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class MaximumElementsAttribute : Attribute
    {
        /// <summary>
        /// Creates a new instance of the MaximumElementsAttribute class.
        /// </summary>
        /// <param name="maximumElements">Maximum required elements in the array.</param>
        public MaximumElementsAttribute(int maximumElements)
        {
            // Stored as given, with no range check, so zero or negative limits pass through
            // unchanged.
            MaximumElements = maximumElements;
        }

        /// <summary>
        /// Maximum Elements in the array
        /// </summary>
        public int MaximumElements { get; private set; }
    }
}
