// Stand-in of the host (IDE core) type StandardDtmCommands: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.FdtIntegration
{
    /// <summary>The standard commands that other plug-ins run on a device's DTM.</summary>
    public enum StandardDtmCommands
    {
        DtmDownload,
        DtmDownloadPartial,
        DtmUpload,
        DtmUploadPartial,
        DtmParametersReadXML,
        DtmParametersWriteXML,
        DtmInstanceDataRead,
        DtmInstanceDataWrite,
        DtmInstanceDataSave,
        DtmDeviceIdentification,
        DtmScanNetwork,
        DtmTopologyScan,
        DtmRemoveInstance,
        DtmDisposeInstance
    }
}
