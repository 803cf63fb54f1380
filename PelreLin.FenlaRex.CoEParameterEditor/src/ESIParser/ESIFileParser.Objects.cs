// Written for this build: the missing half of the part's ESIFileParser (partial): an object of the description's
// dictionary read into an object dictionary entry (CreateItem, called by ReadDictionary).
namespace PelreLin.FenlaRex.CoEParameterEditor.ESIParser
{
    using System.Collections.Generic;
    using System.Linq;
    using PELTELOR.ElreVia.Core.LanguageModel;

    public partial class ESIFileParser
    {
        /// <summary>
        /// The entry of one object: index (and whether it moves with the module's slot), name, comment, type, size,
        /// access, categories; a record or array type gives its sub items, an enumeration type its texts and base type;
        /// then the default, minimum and maximum of the object's info. A type name left as a data type ("DT...") is no
        /// type that a value can be shown in: it is blanked.
        /// </summary>
        private ODItem CreateItem(ObjectType obj, IDictionary<string, DataTypeType> dataTypes, IConverterFromIEC converterFromIec)
        {
            var item = new ODItem();
            if (obj.Index != null)
            {
                uint index;
                if (obj.Index.Value != null && ConvertHelper.TryConvertToUInt32(converterFromIec, ConvertHelper.ConvertToIEC(obj.Index.Value), out index))
                {
                    item.Index = index;
                }

                item.DependsOnSlot = obj.Index.DependOnSlot;
                item.DependsOnSlotGroup = obj.Index.DependOnSlotGroup;
            }

            item.DefaultIndex = item.Index;
            if (obj.Name != null && obj.Name.Length > 0)
            {
                item.Name = GetLocalizationText(obj.Name);
            }

            if (obj.Comment != null && obj.Comment.Length > 0)
            {
                GetComment(item, obj.Comment);
            }

            if (obj.Type != null)
            {
                item.DataType = obj.Type;
            }

            item.Size = (uint)obj.BitSize;
            if (obj.Flags != null)
            {
                if (obj.Flags.Access != null && obj.Flags.Access.Value != null)
                {
                    item.Flags = obj.Flags.Access.Value.ToUpperInvariant();
                }

                item.IsWritable = item.Flags.Contains(@"W");
                item.IsMappable = obj.Flags.PdoMappingSpecified;
            }

            if (obj.Properties != null)
            {
                GetCategoryIdProperty(obj.Properties, item);
            }

            DataTypeType dataType;
            bool hasSubItems = false;
            if (!string.IsNullOrEmpty(item.DataType) && dataTypes.TryGetValue(item.DataType, out dataType))
            {
                hasSubItems = dataType.Items != null && dataType.Items.Any(dtItem => dtItem is SubItemType);
                if (hasSubItems)
                {
                    BuildDataTypeSubItems(item, obj, dataType, dataTypes, converterFromIec);
                }
                else
                {
                    if (dataType.Items != null)
                    {
                        foreach (var enumInfo in dataType.Items.OfType<EnumInfoType>())
                        {
                            if (!item.EnumTextList.ContainsKey(enumInfo.Enum) && enumInfo.Text != null && enumInfo.Text.Length > 0)
                            {
                                item.EnumTextList.Add(enumInfo.Enum, GetLocalizationText(enumInfo.Text));
                            }
                        }
                    }

                    if (dataType.BaseType != null)
                    {
                        item.DataType = dataType.BaseType;
                    }
                }
            }

            if (!hasSubItems && obj.Info != null)
            {
                bool hasDefault;
                GetObjectInfoType(obj.Info.Items, obj.Info.ItemsElementName, item, out hasDefault);
            }

            if (item.DataType.StartsWith(@"DT", System.StringComparison.OrdinalIgnoreCase))
            {
                item.DataType = string.Empty;
            }

            return item;
        }
    }
}
