/*
 * Stores per-object editor settings in the application options. A fixed sub key holds one child
 * key per object GUID string, and that child key holds the table column string.
 */
using System;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Options;

using Drawing = System.Drawing;

namespace PELTELOR.ElreVia.TestTableEditor
{
    abstract class OptionsHelper
    {
        public const string SUB_KEY = "{6EA49DFA-2253-46F3-B325-3DC122E3E3EF}";

        public const string TABLE_COLUMNS = "TableColumns";

        public static IOptionKey OptionKey
        {
            get
            {
                // Each read goes through CreateSubKey, so the key is obtained afresh on every
                // access.
                return APEnvironment.OptionStorage
                    .GetRootKey(OptionRoot.ApplicationOptions)
                    .CreateSubKey(SUB_KEY);
            }
        }

        private static string GetStringValue(Guid objectGuid, string stName)
        {
            IOptionKey objectKey = OptionKey.CreateSubKey(objectGuid.ToString());

            // A missing value, or a value not stored as a string, reads as empty text.
            if (objectKey.HasValue(stName, typeof(string)))
                return objectKey[stName] as string;

            return "";
        }

        private static void SetStringValue(Guid objectGuid, string stName, string stValue)
        {
            // Null is stored as empty text, which matches what the getter returns for a missing
            // value.
            OptionKey.CreateSubKey(objectGuid.ToString())[stName] = stValue ?? "";
        }

        public static void RemoveObject(Guid objectGuid)
        {
            // Deleting the object's child key drops every value stored for it, including the table
            // columns.
            OptionKey.DeleteSubKey(objectGuid.ToString());
        }

        public static string GetTableColumns(Guid objectGuid)
        {
            return GetStringValue(objectGuid, TABLE_COLUMNS);
        }

        public static void SetTableColumns(Guid objectGuid, string stValue)
        {
            SetStringValue(objectGuid, TABLE_COLUMNS, stValue);
        }
    }
}
