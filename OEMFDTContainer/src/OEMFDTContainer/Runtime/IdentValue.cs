// Missing vendor code (FDT container runtime), written for this build with only the members the callers use; not the vendor library.
namespace OEMFDTContainer.Runtime
{
    /// <summary>An identification value (as text).</summary>
    public class IdentValue
    {
        public IdentValue(string value)
        {
            Value = value ?? string.Empty;
        }

        public string Value { get; private set; }

        public override string ToString()
        {
            return Value;
        }
    }
}
