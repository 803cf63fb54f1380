// Written for this build: part of the CANopen device editor's object dictionary (family code not shipped with 113).
using System;
using System.Globalization;

namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice.ObjectDictionary
{
    /// <summary>Reads the values of entries as written in a device description.</summary>
    public static class ODValueConverter
    {
        private const string NODEID = "$NODEID";

        public static uint GetUIntValue(ISimpleObject obj, uint uiDefault)
        {
            bool bIsFormula;
            return GetUIntValue(obj, uiDefault, out bIsFormula);
        }

        /// <summary>
        /// The value of the entry: decimal or 0x hexadecimal; a formula "$NODEID+n" gives n and sets
        /// <paramref name="bIsFormula"/> (the node id is added when the device is configured). An
        /// entry without a readable value gives <paramref name="uiDefault"/>.
        /// </summary>
        public static uint GetUIntValue(ISimpleObject obj, uint uiDefault, out bool bIsFormula)
        {
            bIsFormula = false;
            string stValue = obj != null && obj.DefaultValue != null ? obj.DefaultValue.Trim() : string.Empty;
            if (stValue.StartsWith(NODEID, StringComparison.OrdinalIgnoreCase))
            {
                bIsFormula = true;
                stValue = stValue.Substring(NODEID.Length).TrimStart();
                if (stValue.StartsWith("+"))
                    stValue = stValue.Substring(1).TrimStart();
                if (stValue.Length == 0)
                    return 0;
            }
            uint uiValue;
            bool bOk = stValue.StartsWith("0x", StringComparison.OrdinalIgnoreCase)
                ? uint.TryParse(stValue.Substring(2), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out uiValue)
                : uint.TryParse(stValue, NumberStyles.None, CultureInfo.InvariantCulture, out uiValue);
            return bOk ? uiValue : uiDefault;
        }
    }
}
