// Written for this build: 034's cell editor of an EtherCAT slave's identification mode (not shipped): the drop-down of
// the identification modes (the generic enumeration editor of the overview).
namespace PelreLin.FenlaRex.AXDeviceConfig.EtherCATMasterOverviewEditor.Controls
{
    internal class ECATSlaveIdentityEnumTreeTableViewEditor : EnumerationTreeTableViewEditor<Identifications>
    {
        public ECATSlaveIdentityEnumTreeTableViewEditor(bool bAllowEmptyValue)
            : base(bAllowEmptyValue)
        {
        }
    }
}
