/*
 * Builds the DeviceInfo element. The constructor appends Name, Description, Vendor, OrderNumber,
 * Image and Icon in that order. Category, Family and the AdditionalFiles container are placed with
 * InsertChild, while SubCategory is attached with AddStringRef. Custom entries go through a helper
 * bound to this builder.
 */
using System.Xml;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
    internal class DeviceInfoBuilder : BuilderBase, IBuilderDeviceInfo2
    {
        /// <summary>
        /// Child names given to the base constructor; Category, Family and AdditionalFiles are the
        /// ones this class inserts through InsertChild.
        /// </summary>
        private static string[] s_childNames = { "Category", "Family", "AdditionalFiles", "Custom" };
        private CustomTypeHelper _customTypeHelper;
        /// <summary>
        /// Created on the first AddFileRef call and reused afterwards, so all additional files
        /// share one container.
        /// </summary>
        private NodeBuilder _xmlAdditionalFiles;

        /// <summary>
        /// Runs the shorter constructor first, so DefaultInstanceName comes after Icon.
        /// </summary>
        public DeviceInfoBuilder(BuilderContext context, IBuilderStringRef name, IBuilderStringRef description, IBuilderStringRef vendor, string stOrderNumber, IBuilderFileRef image, IBuilderFileRef icon, IBuilderStringRef defaultInstanceName): this(context, name, description, vendor, stOrderNumber, image, icon)
        {
            AddStringRef(_xmlElement, "DefaultInstanceName", defaultInstanceName);            
        }

        public DeviceInfoBuilder(BuilderContext context, IBuilderStringRef name, IBuilderStringRef description, IBuilderStringRef vendor, string stOrderNumber, IBuilderFileRef image, IBuilderFileRef icon) : base(context, s_childNames)
        {
            _xmlElement = new NodeBuilder("DeviceInfo");
            AddStringRef(_xmlElement, "Name", name);
            AddStringRef(_xmlElement, "Description", description);
            AddStringRef(_xmlElement, "Vendor", vendor);
            _xmlElement.AppendChild("OrderNumber", stOrderNumber);
            AddFileRef(_xmlElement, "Image", image);
            AddFileRef(_xmlElement, "Icon", icon);

            _customTypeHelper = new CustomTypeHelper(this);
        }
        
        public void AddCategory(int nCategory)
        {
            NodeBuilder cat = new NodeBuilder("Category", nCategory.ToString());
            InsertChild(cat);
        }

        public void AddFamily(string stFamily)
        {
            NodeBuilder fam = new NodeBuilder("Family", stFamily);
            InsertChild(fam);
        }

        /// <summary>
        /// The file reference is added under the AdditionalFiles container with a key attribute.
        /// </summary>
        public void AddFileRef(string stKey, IBuilderFileRef file)
        {
            if (_xmlAdditionalFiles == null)
            {
                _xmlAdditionalFiles = new NodeBuilder("AdditionalFiles");
                InsertChild(_xmlAdditionalFiles);
            }

            // Calls the base helper with a parent node; this class's two-argument AddFileRef is a
            // separate overload.
            NodeBuilder node = base.AddFileRef(_xmlAdditionalFiles, "File", file);
            node.AddStringAttribute("key", stKey);
        }

        public void AddCustomType(XmlElement xmlCustomType)
        {
            _customTypeHelper.AddCustomType(xmlCustomType);
        }

        public void AddCustomType(string stCustomType)
        {
            _customTypeHelper.AddCustomType(stCustomType);
        }
        
        /// <summary>
        /// The SubCategory node is attached to DeviceInfo through AddStringRef, not InsertChild.
        /// The node it returns then gets a TypeCategory attribute.
        /// </summary>
        public void AddSubCategory(IBuilderStringRef subCategory, string stTypeCategory)
        {
            NodeBuilder node = AddStringRef(_xmlElement, "SubCategory", subCategory);
            node.AddStringAttribute("TypeCategory", stTypeCategory);
        }
    }
}
