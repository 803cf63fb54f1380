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
    }
}
