// Missing vendor code (ALDARIO.ParameterModel.ViewModel), written for part 163: the documentation setting of a device configuration.
namespace ALDARIO.ParameterModel.ViewModel
{
    /// <summary>
    /// Where the documentation of a device configuration is found. The document database
    /// (IDocumentDatabaseAccessor, part 163) returns it per configuration id; its callers use no
    /// member of it.
    /// </summary>
    public interface IXML_DocumentationSettingViewModel
    {
    }
}
