// Missing file of this part (not shipped), written for this build with only the members its callers use.
namespace License
{
    /// <summary>The product (name and version) a project was last saved with.</summary>
    public interface IOccuranceRegistry
    {
        string ProductName { get; set; }

        string ProductVersion { get; set; }
    }
}
