/*
 * Maps a tree table column name to the validator its edits go through, comparing against resource
 * strings by ordinal equality. The alias address and new alias address columns get their
 * range-checking validators, and both enable columns get AlwaysAllowValidator. Any other name
 * returns false with a null validator. A new instance is created per call, and the private
 * constructor leaves only the static method usable.
 */
using PELTELOR.ElreVia.DeviceScan.Controls;
using PelreLin.FenlaRex.HarmonyExtension.DeviceScanPatch.Interfaces;
using System;

namespace PelreLin.FenlaRex.HarmonyExtension.DeviceScanPatch.TreeTablePatch
{
    internal class TreeTableEditorValidatorFactory
    {
        private TreeTableEditorValidatorFactory()
        {
        }

        public static bool TryCreateValidator(string columnName, out ITreeTableEditorValidator validator)
        {
            validator = null;
            if (string.Equals(columnName, Resource.ALIASADDRESS, StringComparison.Ordinal))
            {
                validator = new AliasAddressValidator();
                return true;
            }
            else if (string.Equals(columnName, Resource.ALIASADDRESS_NEW, StringComparison.Ordinal))
            {
                validator = new NewAliasAddressValidator();
                return true;
            }
            else if (string.Equals(columnName, Resource.ENABLEALIASADDRESS, StringComparison.Ordinal)
                || string.Equals(columnName, Resource.ENABLE_WRITE_ALIAS, StringComparison.Ordinal))
            {
                validator = new AlwaysAllowValidator();
                return true;
            }
            return false;
        }
    }
}
