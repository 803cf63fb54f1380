// Stand-in of the host (IDE core) type ECATPdoType: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceEditorEthercat
{
    /// <summary>The direction of an EtherCAT process-data object.</summary>
    public enum ECATPdoType
    {
        /// <summary>Received by the slave (outputs).</summary>
        RxPDO,
        /// <summary>Sent by the slave (inputs).</summary>
        TxPDO
    }
}
