/*
 * Stores a text parameter unchanged in both directions. The read-only variant reports commit
 * success without writing.
 */
namespace PelreLin.FenlaRex.Sdk.ConfigurableComponent
{
    /// <summary>
    /// string parameter component
    /// </summary>
    public class StringComponent : ConfigurableComponent<string>
    {
        public StringComponent(IParameterProvider parameterProvider)
          : base(parameterProvider)
        { }

        protected override string ParseValue(string value)
        {
            return value;
        }

        protected override bool TryParseValue(string value, out string result)
        {
            // Every text, null included, is accepted, so loading a string component never sets the
            // ParseValueFailed status.
            result = value;
            return true;
        }
    }

    public class ReadonlyStringComponent : StringComponent
    {
        public ReadonlyStringComponent(IParameterProvider parameterProvider) : base(parameterProvider) { }

        public override bool CommitChange()
        {
            return true;
        }
    }
}
