// Stand-in of the host (IDE core) type IIEC61850Customization: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.DeviceEditorIEC61850
{
    /// <summary>
    /// A vendor's customization of the IEC 61850 device editor, handed out by an OEM customization
    /// provider under section "IEC61850", key "Customization".
    /// </summary>
    public interface IIEC61850Customization
    {
        /// <summary>True when the property of the selected tree node is to be hidden.</summary>
        bool HideNodeProperty(string stPropertyName, object tnCurrentAuswahlNodeR);

        /// <summary>The code generator the editor uses.</summary>
        Guid CodeGenerator { get; }

        /// <summary>The default multicast address of a new Ethernet port.</summary>
        string DefaultEthernetPort { get; }
    }
}
