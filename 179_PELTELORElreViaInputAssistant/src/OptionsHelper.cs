/*
 * Persists the input assistant's user settings as named values under one option subkey of the
 * local-machine-user root. When a value is missing or stored with another type, the property falls
 * back to a default. Every property and method goes through the private OptionKey property, which
 * fetches the subkey anew on each access, so no key handle is kept between calls. View flags, the
 * selected category, item, tab and filter, the sort state and the dialog size are single values.
 * Column widths live in a nested subkey, and per-category filters use value names built from the
 * category's type GUID.
 */
using System;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.InputAssistant
{
    /// <summary>
    /// Holds only static members; being abstract keeps it from being instantiated.
    /// </summary>
    internal abstract class OptionsHelper
    {
        /// <summary>
        /// These are the only tab indices SelectedTab accepts; any other index is replaced by
        /// nTABINDEX_CATEGORIES on both read and write.
        /// </summary>
        public static readonly int nTABINDEX_TEXTSEARCH = 0;
        public static readonly int nTABINDEX_CATEGORIES = 1;
        
        private static readonly string
            SUB_KEY = @"{92174B9E-275F-4a68-99F6-2EEA68E17CC2}";

        /// <summary>
        /// These are the value names under the subkey. WITH_ARGUMENTS backs
        /// WithArgumentsInImplementation, so the stored name differs from the property name.
        /// Renaming any of these strings leaves values already stored unreachable.
        /// </summary>
        private static readonly string
            STRUCTURED_VIEW = "StructuredView",
            SHOW_DOCUMENTATION = "ShowDocumentation",
            INSERTWITHNAMESPACE = "InsertWithNamespace",
            WITH_ARGUMENTS = "WithArguments",
            WITH_ARGUMENTS_INDECLARATION = "WithArgumentsInDeclaration",
            SHOWORIGIN_COLUMN = "ShowOriginColumn",
            SHOWADDRESS_COLUMN = "ShowAddressColumn",
            SHOWTYPE_COLUMN = "ShowTypeColumn",
            SELECTED_CATEGORY = "SelectedCategory",
            SELECTED_CATEGORY_NAME = "SelectedCategoryName",
            SELECTED_ITEM = "SelectedItem",
            SELECTED_TAB = "SelectedTab",
            SELECTED_TEXTSEARCHFILTER = "SelectedTextSearchFilter",
            SORTED_COLUMN = "SortedColumn",
            SORT_ASCENDING = "SortAscending",
            DIALOG_SIZE = "DialogSize",
            COLUMN_WIDTHS = "ColumnWidths";

        /// <summary>
        /// Shared scratch value for packing and unpacking DialogSize. Both accessors assign its
        /// fields before reading them, so nothing carries over from an earlier call.
        /// </summary>
        private static Int64Union s_union64 = new Int64Union();

        public static bool StructuredView
        {
            get
            {
                bool returnValue = true;
                // Checking HasValue with typeof(bool) first means a missing value, or one stored
                // with another type, yields the default true instead of a failing cast. The other
                // flag properties follow the same pattern.
                if (OptionKey.HasValue(STRUCTURED_VIEW, typeof(bool)))
                {
                    returnValue = (bool) OptionKey[STRUCTURED_VIEW];
                }
                return returnValue;
            }
            set
            {
                OptionKey[STRUCTURED_VIEW] = value;
            }
        }

        public static bool ShowDocumentation
        {
            get
            {
                bool returnValue = true;
                if (OptionKey.HasValue(SHOW_DOCUMENTATION, typeof(bool)))
                {
                    returnValue = (bool) OptionKey[SHOW_DOCUMENTATION];
                }
                return returnValue;
            }
            set
            {
                OptionKey[SHOW_DOCUMENTATION] = value;
            }
        }
      
        /// <summary>
        /// Callers need this check before reading DialogSize, whose getter casts the stored value
        /// without testing that it exists.
        /// </summary>
        public static bool HasDialogSize()
        {
            return OptionKey.HasValue(DIALOG_SIZE, typeof(ulong));
        }

        public static System.Drawing.Size DialogSize
        {
            get
            {
                // The size is stored as one ulong. For example, a saved 800 x 600 size comes back
                // with m_int0 = 800 as Width and m_int1 = 600 as Height.
                s_union64.m_ulong = (ulong) OptionKey[DIALOG_SIZE];
                System.Drawing.Size size = new System.Drawing.Size(s_union64.m_int0, s_union64.m_int1);
                return size;
            }
            set
            {
                // Width goes into m_int0 and Height into m_int1, then the m_ulong field is
                // written, so both dimensions persist under the single DialogSize value.
                s_union64.m_int0 = value.Width;
                s_union64.m_int1 = value.Height;
                OptionKey[DIALOG_SIZE] = s_union64.m_ulong;
            }
        }

        public static bool InsertWithNamespace
        {
            get
            {
                // Unlike most flags here, this one defaults to false when nothing usable is
                // stored.
                bool returnValue = false;
                if (OptionKey.HasValue(INSERTWITHNAMESPACE, typeof(bool)))
                {
                    returnValue = (bool) OptionKey[INSERTWITHNAMESPACE];
                }
                return returnValue;
            }
            set
            {
                OptionKey[INSERTWITHNAMESPACE] = value;
            }
        }

        public static bool WithArgumentsInImplementation
        {
            get
            {
                // Stored under the WithArguments value name and defaults to true.
                bool returnValue = true;
                if (OptionKey.HasValue(WITH_ARGUMENTS, typeof(bool)))
                {
                    returnValue = (bool) OptionKey[WITH_ARGUMENTS];
                }
                return returnValue;
            }
            set
            {
                OptionKey[WITH_ARGUMENTS] = value;
            }
        }

        public static bool WithArgumentsInDeclaration
        {
            get
            {
                // Defaults to false, unlike its counterpart for implementations, which defaults to
                // true.
                bool returnValue = false;
                if (OptionKey.HasValue(WITH_ARGUMENTS_INDECLARATION, typeof(bool)))
                {
                    returnValue = (bool) OptionKey[WITH_ARGUMENTS_INDECLARATION];
                }
                return returnValue;
            }
            set
            {
                OptionKey[WITH_ARGUMENTS_INDECLARATION] = value;
            }
        }

        public static bool ShowAddressColumn
        {
            get
            {
                bool returnValue = true;
                if (OptionKey.HasValue(SHOWADDRESS_COLUMN, typeof(bool)))
                {
                    returnValue = (bool) OptionKey[SHOWADDRESS_COLUMN];
                }
                return returnValue;
            }
            set
            {
                OptionKey[SHOWADDRESS_COLUMN] = value;
            }
        }

        public static bool ShowOriginColumn
        {
            get
            {
                bool returnValue = true;
                if (OptionKey.HasValue(SHOWORIGIN_COLUMN, typeof(bool)))
                {
                    returnValue = (bool) OptionKey[SHOWORIGIN_COLUMN];
                }
                return returnValue;
            }
            set
            {
                OptionKey[SHOWORIGIN_COLUMN] = value;
            }
        }

        public static bool ShowTypeColumn
        {
            get
            {
                bool returnValue = true;
                if (OptionKey.HasValue(SHOWTYPE_COLUMN, typeof(bool)))
                {
                    returnValue = (bool) OptionKey[SHOWTYPE_COLUMN];
                }
                return returnValue;
            }
            set
            {
                OptionKey[SHOWTYPE_COLUMN] = value;
            }
        }

        public static void SaveColumnWidth(InputAssistantItemModel.Columns column, int nWidth)
        {
            IOptionKey ColWidthKey;
            // Widths live in a ColumnWidths subkey that is created on the first save. Each
            // column's value name is its enum member name, so renaming a Columns member loses its
            // saved width.
            if (!OptionKey.HasSubKey(COLUMN_WIDTHS))
            {
                ColWidthKey = OptionKey.CreateSubKey(COLUMN_WIDTHS);
            }
            else
            {
                ColWidthKey = OptionKey.OpenSubKey(COLUMN_WIDTHS);
            }
            ColWidthKey[column.ToString()] = nWidth;   
        }

        public static int ReadColumnWidth(InputAssistantItemModel.Columns column)
        {
            // Returns -1 when either the subkey or the column's int value is missing, so callers
            // can tell a width never saved from a real one.
            if (OptionKey.HasSubKey(COLUMN_WIDTHS))
            {
                IOptionKey ColWidthKey = OptionKey.OpenSubKey(COLUMN_WIDTHS);
                if (ColWidthKey.HasValue(column.ToString(), typeof(int)))
                {
                    return ((int) ColWidthKey[column.ToString()]);
                }
                else
                    return -1;
            }
            else
                return -1;
        }

        public static Guid SelectedCategory
        {
            get
            {
                if (OptionKey.HasValue(SELECTED_CATEGORY, typeof(Guid)))
                {
                    return (Guid) OptionKey[SELECTED_CATEGORY];
                }
                // Guid.Empty stands for no saved category.
                return Guid.Empty;
            }
            set
            {
                OptionKey[SELECTED_CATEGORY] = value;
            }
        }

        public static string SelectedCategoryName
        {
            get
            {
                if (OptionKey.HasValue(SELECTED_CATEGORY_NAME, typeof(string)))
                {
                    return (string) OptionKey[SELECTED_CATEGORY_NAME];
                }
                return string.Empty;
            }
            set
            {
                // A null name is stored as an empty string, which matches the string.Empty the
                // getter returns when nothing is stored.
                if (value == null)
                    value = "";
                OptionKey[SELECTED_CATEGORY_NAME] = value;
            }
        }

        public static Guid SelectedTextSearchFilter
        {
            get
            {
                if (OptionKey.HasValue(SELECTED_TEXTSEARCHFILTER, typeof(Guid)))
                {
                    return (Guid) OptionKey[SELECTED_TEXTSEARCHFILTER];
                }
                return Guid.Empty;
            }
            set
            {
                OptionKey[SELECTED_TEXTSEARCHFILTER] = value;
            }
        }


        /// <summary>
        /// Filters are kept per category type: a category whose TypeGuid attribute carries GUID G
        /// is stored under "G_Filter". A null category, a missing attribute or an empty GUID yields
        /// Filter.none. So does a value that is absent or not of type Filter.
        /// </summary>
        public static Filter GetCategoryFilter(IInputAssistantCategory category)
        {
            if (category == null)
                return Filter.none;

            TypeGuidAttribute typeAttribute = TypeGuidAttribute.FromObject(category);
            if (typeAttribute != null && typeAttribute.Guid != Guid.Empty)
            {
                string key = typeAttribute.Guid.ToString() + "_Filter";
                if (OptionKey.HasValue(key, typeof(Filter)))
                {
                    return (Filter) OptionKey[key];
                }
            }
            return Filter.none;
        }

        public static void SetCategoryFilter(IInputAssistantCategory category, Filter filter)
        {
            if (category == null)
                return;

            TypeGuidAttribute typeAttribute = TypeGuidAttribute.FromObject(category);
            // A category without a usable TypeGuid is ignored without error, so GetCategoryFilter
            // keeps returning Filter.none for it.
            if (typeAttribute != null && typeAttribute.Guid != Guid.Empty)
            {
                string key = typeAttribute.Guid.ToString() + "_Filter";
                OptionKey[key] = filter;
            }
        }

        public static string SelectedItem
        {
            get
            {
                if (OptionKey.HasValue(SELECTED_ITEM, typeof(string)))
                {
                    return (string) OptionKey[SELECTED_ITEM];
                }
                // Returns null when nothing is stored. The setter, however, writes an empty string
                // for null, so after SelectedItem = null this reads back as "".
                return null;
            }
            set
            {
                if (value == null)
                    value = "";
                OptionKey[SELECTED_ITEM] = value;
            }
        }

        public static int SelectedTab
        {
            get
            {
                if (OptionKey.HasValue(SELECTED_TAB, typeof(int)))
                {
                    int nTabIndex = (int)OptionKey[SELECTED_TAB];
                    // Only the two known tab indices are honoured. For example, a stored 5 reads
                    // as nTABINDEX_CATEGORIES, the same default used when no value exists.
                    if (nTabIndex == nTABINDEX_CATEGORIES || nTabIndex == nTABINDEX_TEXTSEARCH)
                        return nTabIndex;
                }
                return nTABINDEX_CATEGORIES;
            }
            set
            {
                // Indices are normalised before storing, so assigning 5 persists
                // nTABINDEX_CATEGORIES.
                if (value != nTABINDEX_CATEGORIES && value != nTABINDEX_TEXTSEARCH)
                    value = nTABINDEX_CATEGORIES;
                OptionKey[SELECTED_TAB] = value;
            }
        }

        public static InputAssistantItemModel.Columns SortedColumn
        {
            get
            {
                // A stored value is used only if it exists, has the Columns type and is not null.
                // Otherwise sorting falls back to the NAME column.
                if (OptionKey.HasValue(SORTED_COLUMN, typeof(InputAssistantItemModel.Columns)) && OptionKey[SORTED_COLUMN] != null)
                {
                    return (InputAssistantItemModel.Columns) OptionKey[SORTED_COLUMN];
                }
                return InputAssistantItemModel.Columns.NAME;
            }
            set
            {
                OptionKey[SORTED_COLUMN] = value;
            }
        }

        public static bool SortAscending
        {
            get
            {
                bool returnValue = true;
                // Sorting is ascending unless a bool false has been stored.
                if (OptionKey.HasValue(SORT_ASCENDING, typeof(bool)))
                {
                    returnValue = (bool) OptionKey[SORT_ASCENDING];
                }
                return returnValue;
            }
            set
            {
                OptionKey[SORT_ASCENDING] = value;
            }
        }

        private static IOptionKey OptionKey
        {
            get
            {
                // The key is looked up through APEnvironment.OptionStorage on every access, with
                // CreateSubKey used for reads as well as writes.
                return APEnvironment.OptionStorage.GetRootKey(OptionRoot.LOCAL_MACHINE_USER).CreateSubKey(SUB_KEY);
            }
        }
    }
}
