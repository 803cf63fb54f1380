/*
 * Represents one category node read from XML: its Id, its ParentId and its localized names. Load
 * fills these from attributes and direct Name children, while SubCategories and IsModuleCategory
 * are left for callers to fill.
 */
namespace PelreLin.FenlaRex.CoEParameterEditor.CoEODManager
{
    using System.Collections.Generic;
    using System.Xml;
    using Itf;

    public class ODCategory : IODCategory
    {
        /// <summary>
        /// int.MinValue marks an Id or ParentId that has not been set. Load keeps that value when
        /// the attribute is missing or not an integer.
        /// </summary>
        public ODCategory()
        {
            Id = int.MinValue;
            ParentId = int.MinValue;
        }

        public ICategoryName[] Names { get; set; } = new ICategoryName[] { };
        public int Id { get; set; }
        public int ParentId { get; set; }
        public bool IsModuleCategory { get; set; }

        public IList<IODCategory> SubCategories { get; } = new List<IODCategory>();

        public void Load(XmlElement categoryElement)
        {
            if (categoryElement == null)
            {
                return;
            }

            var idStr = categoryElement.GetAttribute("Id");
            if (!string.IsNullOrEmpty(idStr) && int.TryParse(idStr, out var id))
            {
                Id = id;
            }

            var parentIdStr = categoryElement.GetAttribute("ParentId");
            if (!string.IsNullOrEmpty(parentIdStr) && int.TryParse(parentIdStr, out var parentId))
            {
                ParentId = parentId;
            }

            // Only direct children named Name are read. Names is replaced on every Load, so an
            // element without Name children leaves an empty array, and each name is parsed by
            // CategoryName.Load.
            var nameList = categoryElement.SelectNodes("Name");
            Names = new ICategoryName[nameList.Count];
            for (var i = 0; i < nameList.Count; ++i)
            {
                var categoryName = new CategoryName();
                categoryName.Load(nameList[i] as XmlElement);
                Names[i] = categoryName;
            }
        }
    }
}
