// Missing vendor code (ALDARIO.ParameterModel.ViewModel), written for part 086: the loaded parameter descriptions.
using System.Collections.Generic;

namespace ALDARIO.ParameterModel.ViewModel
{
    /// <summary>All loaded parameter descriptions: the device configurations.</summary>
    public interface IXML_LibraryRootViewModel
    {
        IList<IXML_DeviceViewModel> Devices { get; }
    }
}
