// Stand-in of the host (IDE core) type IOEMCustomization: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core
{
    /// <summary>Customization values of the installed product, by category (section) and key.</summary>
    public interface IOEMCustomization
    {
        bool HasValue(string stCategory, string stKey);

        string GetStringValue(string stCategory, string stKey);

        /// <summary>The value of the first provider that has it; null when none has.</summary>
        object GetValue(string stCategory, string stKey);

        bool GetBoolValue(string stCategory, string stKey);

        /// <summary>The product's folder name in per-product paths (e.g. below the common application data).</summary>
        string ProductPathComponent { get; }

        /// <summary>The product's name (the value "Product"/"Name" of a customization provider, else the stand-in's own).</summary>
        string ProductName { get; }
    }
}
