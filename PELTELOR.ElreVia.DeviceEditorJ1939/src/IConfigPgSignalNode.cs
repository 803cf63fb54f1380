// Written for this build: part of the J1939 device editor's code that was not shipped with 024 (what a row of the group/signal table adds to its text).
namespace PELTELOR.ElreVia.DeviceEditorJ1939
{
    internal interface IConfigPgSignalNode
    {
        /// <summary>The unit shown after the column's value (empty: none).</summary>
        string GetUnit(int nModelColumnIndex);

        /// <summary>True when the column's value is also shown in hexadecimal.</summary>
        bool ShowAdditionalHexadecimalInfo(int nModelColumnIndex);
    }
}
