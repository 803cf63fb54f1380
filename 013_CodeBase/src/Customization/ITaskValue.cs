namespace CodeBase.Customization
{
    /// <summary>
    /// Describes a task setting whose text input is converted to T and checked against ValidValues.
    /// </summary>
    public interface ITaskValue<T>
    {
        T DefaultValue { get; }

        T[] ValidValues { get; }

        bool IsReadOnly { get; }

        /// <summary>
        /// False means DefaultValue should not be taken as a configured value.
        /// </summary>
        bool HasValue { get; }

        /// <summary>
        /// Converts value to type
        /// </summary>
        /// <param name="value">Value in string</param>
        T Convert(string value);

        /// <summary>
        /// Validates a value
        /// </summary>
        /// <param name="value">value to be validade</param>
        bool ValidadeValue(string value);

        /// <summary>
        /// Validates a value
        /// </summary>
        /// <param name="value">value to be validade</param>
        bool ValidadeValue(T value);
    }
}
