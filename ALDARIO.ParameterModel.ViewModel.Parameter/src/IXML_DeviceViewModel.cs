// Missing vendor code (ALDARIO.ParameterModel.ViewModel.Parameter), written for part 107: the device type of a parameter.
namespace ALDARIO.ParameterModel.ViewModel.Parameter
{
    /// <summary>A device type of the parameter descriptions: its configuration id and type name.</summary>
    public interface IXML_DeviceViewModel
    {
        int ConfigID { get; }
        string TypeName { get; }
    }
}
