// Missing vendor code (Waa.Utilities), written for this build from its callers (194's start); not the vendor's own file.
namespace Waa.Utilities
{
    /// <summary>What the product library shows for this product.</summary>
    public static class ProductLibraryOEMCustomization
    {
        /// <summary>The ids of the categories shown (0 and -1: none).</summary>
        public static int[] CategoriesToShow { get; set; } = new int[0];
    }
}
