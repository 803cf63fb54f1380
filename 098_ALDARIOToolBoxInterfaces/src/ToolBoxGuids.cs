/*
 * Holds fixed Guid keys that identify plug-in types; the helper passes the data-access key to the
 * component manager to find and create that plug-in.
 */
using System;

namespace ALDARIO.ToolBox.Interfaces
{
    public static class ToolBoxGuids
    {
        /// <summary>
        /// Key shared by the availability check and the instance creation in the helper.
        /// </summary>
        public static readonly Guid GUID_TOOLBOXDATAACCESS = new Guid("{C1B6392F-5BDD-43B5-944F-13AD094F9BAB}");
        public static readonly Guid GUID_TOOLBOXVIEWFACTORY = new Guid("{DBF35134-6B7D-454C-8D1D-CB9D0C530D8F}");
        public static readonly Guid GUID_TOOLBOXVIEW = new Guid("{5E450F64-9F2E-4D3B-8E34-20DF48BCEEED}");
        public static readonly Guid GUID_PROPERTYEDITORVIEWFACTORY = new Guid("{CDE8B143-8704-4A7B-A66B-15F29CC2A06F}");
        public static readonly Guid GUID_PROPERTYEDITORVIEW = new Guid("{C21C38F4-A82A-485E-B36D-4D9285C9A4FC}");


    }
}
