// Written for this build: part of the device repository plug-in's code that was not shipped with 176 (a row of the repository dialog's tree).
namespace PELTELOR.ElreVia.DeviceRepository
{
    /// <summary>The row of a sub-category that device descriptions name.</summary>
    internal class SubCategoryNode : AbstractDeviceGroupNode
    {
        public SubCategoryNode(AbstractDeviceGroupNode parent, string stSubCategory)
            : base(parent)
        {
            SubCategory = stSubCategory;
        }

        public string SubCategory { get; }

        public override string Name
        {
            get { return SubCategory; }
        }
    }
}
