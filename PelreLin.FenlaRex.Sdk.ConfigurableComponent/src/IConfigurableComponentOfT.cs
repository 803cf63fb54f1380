// Missing vendor code (PelreLin.FenlaRex.Sdk.ConfigurableComponent), written for part 055: a configuration item with
// a typed value.
namespace PelreLin.FenlaRex.Sdk.ConfigurableComponent
{
    /// <summary>
    /// A configuration item holding a value of type T.
    /// </summary>
    public interface IConfigurableComponent<T> : IConfigurableComponent
    {
        T Value { get; set; }

        /// <summary>The values the item may take (null: not limited).</summary>
        T[] Range { get; }

        /// <summary>Sets the value and writes it to the device.</summary>
        void SetValue(T newValue);

        /// <summary>Sets the value; written to the device only when isToCommit.</summary>
        void SetValue(T newValue, bool isToCommit);
    }
}
